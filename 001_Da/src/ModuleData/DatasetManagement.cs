using System;
using System.Diagnostics;
using System.IO;
using Da.Cs;
using Da.Shared;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;


namespace Da.ModuleData
{
  internal static class DatasetManagement
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly global::Da.DatasetManagement.NodeStats emptySnapshotInfo;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly global::Da.DatasetManagement.OpenProjectModel emptyOpenProjectModel;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Tuple<string, string> snapshotNotFoundMsgs;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Tuple<string, string> fileNotFoundMsgs;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Tuple<string, string> folderNotFoundMsgs;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly string directorySeparatorString;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly char directorySeparatorChar;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static char altDirectorySeparatorChar;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly char[] pathSepChars;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly TaskDebouncer<global::Da.DatasetManagement.OpenProjectModel> loadDatasetsDebouncer;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly TaskDebouncer<global::Da.DatasetManagement.OpenProjectModel> openStoredDatasetDebouncer;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly TaskDebouncerByKey<Unit, Guid> saveStoredDatasetDebouncer;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly TaskDebouncerByKey<Unit, Guid> saveDatasetDebouncer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int boe;

    static DatasetManagement()
    {
      emptySnapshotInfo = new global::Da.DatasetManagement.NodeStats(0, 0, 0, SetModule.Empty<int>(), SetModule.Empty<int>(), "[New Analysis Set]");
      emptyOpenProjectModel = new global::Da.DatasetManagement.OpenProjectModel(new IOpenedDatasetNode[0], SetModule.Empty<int>(), 0, MapModule.Empty<int, System.Tuple<string, string>>(), MapModule.Empty<int, System.Tuple<string, string>>(), false, "", false, false, null, global::Da.DatasetManagement.emptySnapshotInfo, new global::Da.DatasetManagement.StoredDataset[0], null);
      snapshotNotFoundMsgs = new Tuple<string, string>("Snapshot not found", "This snapshot has been removed since the file was first imported. If this is acceptable, remove it by clicking the [remove snapshot] link.");
      fileNotFoundMsgs = new Tuple<string, string>("File not found (or inaccessible)", "This file has been removed since it was first imported. If this is acceptable, remove it by clicking the [remove] link.");
      folderNotFoundMsgs = new Tuple<string, string>("Folder not found (or inaccessible)", "This folder has been removed since it was first imported. If this is acceptable, remove it by clicking the [remove] link.");
      directorySeparatorChar = Path.DirectorySeparatorChar;
      altDirectorySeparatorChar = Path.AltDirectorySeparatorChar;
      directorySeparatorString = directorySeparatorChar.ToString();
      pathSepChars = new char[2]
      {
        Path.DirectorySeparatorChar,
        Path.AltDirectorySeparatorChar
      };
      loadDatasetsDebouncer = new TaskDebouncer<global::Da.DatasetManagement.OpenProjectModel>();
      openStoredDatasetDebouncer = new TaskDebouncer<global::Da.DatasetManagement.OpenProjectModel>();
      saveStoredDatasetDebouncer = new TaskDebouncerByKey<Unit, Guid>();
      saveDatasetDebouncer = new TaskDebouncerByKey<Unit, Guid>();
    }
    }
}

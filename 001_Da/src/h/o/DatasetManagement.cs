using System;
using System.Diagnostics;
using System.IO;
using Da.Cs;
using Da.Shared;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;


namespace h.o
{
  internal static class DatasetManagement
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly global::Da.DatasetManagement.NodeStats bnr;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly global::Da.DatasetManagement.OpenProjectModel bns;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Tuple<string, string> bnt;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Tuple<string, string> bnu;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Tuple<string, string> bnv;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly string bnw;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly char bnx;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static char bny;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly char[] bnz;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly TaskDebouncer<global::Da.DatasetManagement.OpenProjectModel> boa;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly TaskDebouncer<global::Da.DatasetManagement.OpenProjectModel> bob;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly TaskDebouncerByKey<Unit, Guid> boc;
        
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly TaskDebouncerByKey<Unit, Guid> bod;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int boe;

    static DatasetManagement()
    {
      bnr = new global::Da.DatasetManagement.NodeStats(0, 0, 0, SetModule.Empty<int>(), SetModule.Empty<int>(), "[New Analysis Set]");
      bns = new global::Da.DatasetManagement.OpenProjectModel(new IOpenedDatasetNode[0], SetModule.Empty<int>(), 0, MapModule.Empty<int, System.Tuple<string, string>>(), MapModule.Empty<int, System.Tuple<string, string>>(), false, "", false, false, null, global::Da.DatasetManagement.emptySnapshotInfo, new global::Da.DatasetManagement.StoredDataset[0], null);
      bnt = new Tuple<string, string>("Snapshot not found", "This snapshot has been removed since the file was first imported. If this is acceptable, remove it by clicking the [remove snapshot] link.");
      bnu = new Tuple<string, string>("File not found (or inaccessible)", "This file has been removed since it was first imported. If this is acceptable, remove it by clicking the [remove] link.");
      bnv = new Tuple<string, string>("Folder not found (or inaccessible)", "This folder has been removed since it was first imported. If this is acceptable, remove it by clicking the [remove] link.");
      bnx = Path.DirectorySeparatorChar;
      bny = Path.AltDirectorySeparatorChar;
      bnw = bnx.ToString();
      bnz = new char[2]
      {
        Path.DirectorySeparatorChar,
        Path.AltDirectorySeparatorChar
      };
      boa = new TaskDebouncer<global::Da.DatasetManagement.OpenProjectModel>();
      bob = new TaskDebouncer<global::Da.DatasetManagement.OpenProjectModel>();
      boc = new TaskDebouncerByKey<Unit, Guid>();
      bod = new TaskDebouncerByKey<Unit, Guid>();
    }
    }
}

/*
 * Builds the task-builder steps that save, create or promote, and archive stored datasets for an
 * open project model; each step is a function object the task builder invokes and chains. Saving
 * walks every root node to fill four shared lists, then passes those same lists to the
 * file-writing step. Creating or promoting builds a new record and writes its files, or refreshes
 * the selected record's timestamp, then saves the record and moves it to the front of the model's
 * list. Archiving moves the dataset folder on the thread pool, then hands the index and model to
 * removeArchivedDataset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Timers;
using FSharp.Collections.ParallelSeq;
using FSharp.Control.Tasks;
using static FSharp.Control.Tasks.TaskBuilder;
using Da.Cs;
using Da.Shared;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;


namespace Da
{
  public static partial class DatasetManagement
  {
    public static partial class Persistence
    {
      /// <summary>
      /// Entry step for saving a dataset's contents: it collects what the root nodes hold, then
      /// writes it under the given stored dataset.
      /// </summary>
      [Serializable]
      internal sealed class SaveDatasetStart : FSharpFunc<Unit, Step<Unit>>
      {
        public StoredDataset storedDataset;
        public OpenProjectModel openProjectModel;

        [DebuggerNonUserCode]
        internal SaveDatasetStart(StoredDataset storedDataset, OpenProjectModel openProjectModel)
        {
          this.storedDataset = storedDataset;
          this.openProjectModel = openProjectModel;
          
        }

        public override Step<Unit> Invoke(Unit unitVar)
        {
          // Fresh lists are made on each invocation, so every save starts empty and shares no
          // entries with earlier saves.
          List<string> RefOpenedFiles = new List<string>();
          List<(string, Persistence.SerializedSnapshot[])> RefOpenedFolders = new List<(string, Persistence.SerializedSnapshot[])>();
          List<(string, bool?, Persistence.SerializedSnapshot[])> RefOpenedVsts = new List<(string, bool?, Persistence.SerializedSnapshot[])>();
          List<string> RefMissingFiles = new List<string>();
          OpenProjectModel openProjectModel = this.openProjectModel;
          // These aliases point at the same list objects, so entries that CollectNodeStep adds
          // during the loop are exactly what SaveDatasetFilesStep later reads.
          List<string> RefOpenedFilesRef = RefOpenedFiles;
          List<(string, Persistence.SerializedSnapshot[])> RefOpenedFoldersRef = RefOpenedFolders;
          List<(string, bool?, Persistence.SerializedSnapshot[])> RefOpenedVstsRef = RefOpenedVsts;
          List<string> RefMissingFilesRef = RefMissingFiles;

          // combine finishes the whole loop before SaveDatasetFilesStep runs, so the lists are
          // complete when saving starts; with no root nodes the save step receives four empty
          // lists.
          return FSharp.Control.Tasks.TaskBuilder.combine(FSharp.Control.Tasks.TaskBuilder.forLoop<IOpenedDatasetNode>(openProjectModel.rootNodes, new  Persistence.CollectNodeStep(openProjectModel, RefOpenedFilesRef, RefOpenedFoldersRef, RefOpenedVstsRef, RefMissingFilesRef)),
new  Persistence.SaveDatasetFilesStep(storedDataset, RefOpenedFiles, RefOpenedFolders, RefOpenedVsts, RefMissingFiles));
        }
      }

      /// <summary>
      /// Terminal step that just returns unit; it holds no state, so the single shared Instance is
      /// reused.
      /// </summary>
      [Serializable]
      internal sealed class ReturnUnitStep : FSharpFunc<Unit, Step<Unit>>
      {
        [DebuggerNonUserCode]
        internal ReturnUnitStep()
        {
          
        }

        public override Step<Unit> Invoke(Unit _arg1)
        {
          return Step<Unit>.NewReturn((Unit)null);
        }

        internal static readonly ReturnUnitStep Instance =
          new ReturnUnitStep();
      }

      /// <summary>
      /// Final step after a stored dataset is saved: puts that record first in the model's list and
      /// selects it.
      /// </summary>
      [Serializable]
      internal sealed class PromoteStoredDatasetStep : FSharpFunc<Unit, Step<OpenProjectModel>>
      {

        public OpenProjectModel openProjectModel;
        public StoredDataset storedDataset;

        [DebuggerNonUserCode]
        internal PromoteStoredDatasetStep(OpenProjectModel openProjectModel, StoredDataset storedDataset)
        {
          this.openProjectModel = openProjectModel;
          this.storedDataset = storedDataset;
        }
        

        public override Step<OpenProjectModel> Invoke(Unit _arg2)
        {
          StoredDataset[] _members0;
      
          {
            FSharpOption<int> _sw0 = openProjectModel.selectedStoredDatasetIdx;

            StoredDataset[] _vr2;
      
            {
              // With nothing selected the record is simply prepended. With a selection the old
              // entry goes first, e.g. list [A,B,C] with index 2 becomes [A,B] and then [C',A,B],
              // so the record is not duplicated.
              if (_sw0 == null)
                _vr2 = insertAt(0, storedDataset, openProjectModel.storedDatasets);
              else
              {
                FSharpOption<int> _swTempVarAssignAlias0 = _sw0;
                int i = _swTempVarAssignAlias0.Value;
                _vr2 = insertAt(0, storedDataset, removeAt(i, openProjectModel.storedDatasets));
              }

              _members0 = _vr2;
            }
          }
          // Every other model field is copied unchanged; the selected index becomes Some(0) to
          // match the promoted record's new position.
          return Step<OpenProjectModel>.NewReturn(new OpenProjectModel(openProjectModel.rootNodes,
            openProjectModel.inactiveNodes, openProjectModel.nextNodeId, openProjectModel.storageErrors, openProjectModel.dataErrors, openProjectModel.hasNameBeenEdited, openProjectModel.analysisSetName,
            openProjectModel.isBusy, openProjectModel.isQuickLoadRequested, openProjectModel.processingMessage, openProjectModel.nodeStats, _members0, FSharpOption<int>.Some(0)));
        }
      }

      /// <summary>
      /// Saves the stored dataset record, then continues with PromoteStoredDatasetStep.
      /// </summary>
      [Serializable]
      internal sealed class SaveStoredDatasetStep : FSharpFunc<Unit, Step<OpenProjectModel>>
      {

        public OpenProjectModel openProjectModel;
        public StoredDataset storedDataset;

        [DebuggerNonUserCode]
        internal SaveStoredDatasetStep(OpenProjectModel openProjectModel, StoredDataset storedDataset)
        {
          this.openProjectModel = openProjectModel;
          this.storedDataset = storedDataset;
        }
       

        public override Step<OpenProjectModel> Invoke(Unit unitVar)
        {
          Task<Unit> _arg4 = saveStoredDataset(storedDataset);
          FSharpFunc<Unit, Step<OpenProjectModel>> continuation12 = new PromoteStoredDatasetStep(openProjectModel, storedDataset);
          
          // The bind waits for saveStoredDataset to finish before running the promotion, so the
          // model is only rebuilt after that task completes.
          return BindS.op_GreaterGreaterEquals<Unit, OpenProjectModel>(BindS.Priority1, _arg4).Invoke(continuation12);
        }
      }

      /// <summary>
      /// Entry step that either creates a new stored dataset or refreshes the selected one, then
      /// saves and promotes it.
      /// </summary>
      [Serializable]
      internal sealed class CreateOrPromoteDatasetStart : FSharpFunc<Unit, Step<OpenProjectModel>>
      {

        public string persistenceRoot;
        public OpenProjectModel openProjectModel;
        
        [DebuggerNonUserCode]
        internal CreateOrPromoteDatasetStart(string persistenceRoot, OpenProjectModel openProjectModel)
        {
          this.persistenceRoot = persistenceRoot;
          this.openProjectModel = openProjectModel;
        }
        
        public override Step<OpenProjectModel> Invoke(Unit unitVar)
        {
          StoredDataset storedDataset;
          
          {
            // Read once, so a new record gets identical values for both timestamps.
            DateTime now = DateTime.Now;
            FSharpOption<int> _sw0 = openProjectModel.selectedStoredDatasetIdx;

            StoredDataset _sw1;
            
            {
              if (_sw0 == null)
              {
                // A new record gets a fresh Guid, a folder path of persistenceRoot combined with
                // "dataset_" plus that Guid, and the current analysis set name.
                Guid id = Guid.NewGuid();
                _sw1 = new StoredDataset(id, Path.Combine(persistenceRoot, "dataset_" + id), openProjectModel.analysisSetName, now, now);
              }
              else
              {
                FSharpOption<int> _swTempVarAssignAlias0 = _sw0;

                StoredDataset _sw2;
                
                {
                  int i = _swTempVarAssignAlias0.Value;
                  StoredDataset _sw3;
                  
                  {
                    StoredDataset _sw4 = openProjectModel.storedDatasets[i];

                    StoredDataset _sw5;

                    {
                      Guid _srt5m = _sw4.id;
                      string _srt5s = _sw4.path;
                      string _srt5n = _sw4.name;
                      DateTime _srt5o = _sw4.firstLoad;

                      {
                        Guid _swTempVarAssignAlias1 = _srt5m;
                        string _swTempVarAssignAlias2 = _srt5s;
                        string _swTempVarAssignAlias4 = _srt5n;
                        DateTime _swTempVarAssignAlias5 = _srt5o;
                        // An existing record keeps its id, path, name and first-load time; only
                        // the final timestamp is replaced with now. A renamed analysis set does
                        // not rename it here.
                        _sw5 = new StoredDataset(_swTempVarAssignAlias1, _swTempVarAssignAlias2, _swTempVarAssignAlias4,
                          _swTempVarAssignAlias5, now);
                      }
                    }
                    _sw3 = _sw5;
                  }
                  _sw2 = _sw3;
                }
                _sw1 = _sw2;
              }

              storedDataset = _sw1;
            }
          }

          Step<Unit> _vr0;
          
          {
            // Only a newly created dataset has its node contents written; a selected dataset skips
            // this through Zero and only gets its record saved.
            if (openProjectModel.selectedStoredDatasetIdx == null)
            {
              Task<Unit> _arg2 = saveDataset(storedDataset, openProjectModel);
              FSharpFunc<Unit, Step<Unit>> continuation9 = Persistence.ReturnUnitStep.Instance;
              FSharpFunc<FSharpFunc<Unit, Step<Unit>>, Step<Unit>> _arg3 = BindS.op_GreaterGreaterEquals<Unit, Unit>(BindS.Priority1, _arg2);

              _vr0 = _arg3.Invoke(continuation9);
            }
            else
              _vr0 = FSharp.Control.Tasks.V2.ContextSensitive.task.Zero();
          }

          FSharpFunc<Unit, Step<OpenProjectModel>> continuation11 = new SaveStoredDatasetStep(openProjectModel, storedDataset);

          // combine runs the optional content save first, then saves and promotes the record.
          return FSharp.Control.Tasks.TaskBuilder.combine(_vr0, continuation11);
        }
      }

      /// <summary>
      /// Closure for Task.Run that moves a dataset's folder to its archive path.
      /// </summary>
      [Serializable]
      [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
      [SpecialName]
      [CompilationMapping(SourceConstructFlags.Closure)]
      internal sealed class MoveDatasetToArchive
      {
        public StoredDataset storedDataset;
        public string archivedPath;

        public MoveDatasetToArchive(StoredDataset storedDataset, string archivedPath)
        {
          this.storedDataset = storedDataset;
          this.archivedPath = archivedPath;
        }

        internal void Invoke()
        {
          // Directory.Move throws if the target directory already exists or the source is missing;
          // the exception surfaces when the task's awaiter is read.
          Directory.Move(storedDataset.path, archivedPath);
        }
      }

      /// <summary>
      /// Resumes archiving once the folder move finishes, if it did not complete immediately.
      /// </summary>
      [Serializable]
      internal sealed class ArchiveStoredDatasetAwaitContinuation : FSharpFunc<Unit, Step<OpenProjectModel>>
      {

        public int idx;
        public OpenProjectModel openProjectModel;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public TaskAwaiter awt;
        
        [DebuggerNonUserCode]
        internal ArchiveStoredDatasetAwaitContinuation(int idx, OpenProjectModel openProjectModel, TaskAwaiter awt)
        {
          this.idx = idx;
          this.openProjectModel = openProjectModel;
          this.awt = awt;
        }
       
        public override Step<OpenProjectModel> Invoke(Unit unitVar0)
        {
          int _arg3 = idx;
          OpenProjectModel _arg4 = openProjectModel;
          // GetResult rethrows any failure from the move, so removeArchivedDataset is reached only
          // after a successful move.
          awt.GetResult();
          return Persistence.removeArchivedDataset(_arg3, _arg4, null);
        }
      }

      [Serializable]
      internal sealed class ArchiveStoredDatasetStart : FSharpFunc<Unit, Step<OpenProjectModel>>
      {

        public string persistenceRoot;
        public int idx;
        public OpenProjectModel openProjectModel;

        [DebuggerNonUserCode]
        internal ArchiveStoredDatasetStart(string persistenceRoot, int idx, OpenProjectModel openProjectModel)
        {
          this.persistenceRoot = persistenceRoot;
          this.idx = idx;
          this.openProjectModel = openProjectModel;
        }
        

        /// <summary>
        /// idx must be a valid index into storedDatasets; otherwise the array access throws before
        /// anything is moved.
        /// </summary>
        public override Step<OpenProjectModel> Invoke(Unit unitVar)
        {
          StoredDataset x = openProjectModel.storedDatasets[idx];
          // The archive folder sits beside the dataset folders and is named "archive_" plus the
          // record's id, so each id maps to one archive path.
          string archivedPath = Path.Combine(persistenceRoot, "archive_" + x.id);

          // The move runs on the thread pool, off the caller's thread.
          Task _arg0 = Task.Run(new MoveDatasetToArchive(x, archivedPath).Invoke);
          IComparable _arg1 = BindS.Priority1;
          TaskAwaiter awt = _arg0.GetAwaiter();
    
          // If the move has already finished, the step continues synchronously and the same
          // GetResult check applies.
          if (awt.IsCompleted)
          {
            int _arg3 = idx;
            OpenProjectModel _arg4 = openProjectModel;
            awt.GetResult();
            return Persistence.removeArchivedDataset(_arg3, _arg4, null);
          }

          // Otherwise the step suspends on the awaiter, and the continuation carries idx and the
          // model forward to finish the same way.
          return Step<OpenProjectModel>.NewAwait(awt, new ArchiveStoredDatasetAwaitContinuation(idx, openProjectModel, awt));
        }
      }
    }
  }
}

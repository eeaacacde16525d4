using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class DatasetManagement 
    {
    #region Msg
        public abstract partial class ExternalMsg : System.IEquatable<ExternalMsg>, System.Collections.IStructuralEquatable
        {
            public partial class DatasetLoaded : ExternalMsg
            {
                public string datasetName
                {
                    get => _datasetName;
                }
                public DelayCalculation.LoadedDataset Item2
                {
                    get => item2;
                }
            }
            [Serializable]
            public class ErrorOccurred : ExternalMsg
            {
                internal ErrorOccurred(System.Exception item) : base()
                {
                    this.item = item;
                }
                internal readonly System.Exception item;
                public System.Exception Item
                {
                    get => item;
                }
            }
        }

        [Serializable]
        public partial class Msg : IEquatable<Msg>, IStructuralEquatable
        {
            internal readonly int _tag;
            internal static readonly Msg _unique_LoadDialog = new Msg(0);
            internal static readonly Msg _unique_CancelDialog = new Msg(1);
            internal static readonly Msg _unique_BrowseForFiles = new Msg(2);
            internal static readonly Msg _unique_BrowseForFolder = new Msg(3);
            internal static readonly Msg _unique_OpenNewDataset = new Msg(10);
            internal static readonly Msg _unique_RequestQuickLoad = new Msg(12);
            internal static readonly Msg _unique_LoadDataset = new Msg(16);
            internal static readonly Msg _unique_NoOp = new Msg(22);
            internal Msg(int _tag)
            {
                this._tag = _tag;
            }
            public static Msg LoadDialog => _unique_LoadDialog;
            public bool IsLoadDialog => Tag == 0;
            public static Msg CancelDialog => _unique_CancelDialog;
            public bool IsCancelDialog => Tag == 1;
            public static Msg BrowseForFiles => _unique_BrowseForFiles;
            public bool IsBrowseForFiles => Tag == 2;
            public static Msg BrowseForFolder => _unique_BrowseForFolder;
            public bool IsBrowseForFolder => Tag == 3;
            public static Msg NewBrowseForFilesCompleted(FSharpOption<string[]> item) => new BrowseForFilesCompleted(item);
            public bool IsBrowseForFilesCompleted => Tag == 4;
            public static Msg NewBrowseForFolderCompleted(FSharpOption<string> item) => new BrowseForFolderCompleted(item);
            public bool IsBrowseForFolderCompleted => Tag == 5;
            public static Msg NewDropFiles(string[] item) => new DropFiles(item);
            public bool IsDropFiles => Tag == 6;
            public static Msg NewRemoveNode(int item) => new RemoveNode(item);
            public bool IsRemoveNode => Tag == 7;
            public static Msg NewSetNodeIsActive(int item1, bool item2) => new SetNodeIsActive(item1, item2);
            public bool IsSetNodeIsActive => Tag == 8;
            public static Msg NewSetSnapshotIsActive(int item1, bool item2) => new SetSnapshotIsActive(item1, item2);
            public bool IsSetSnapshotIsActive => Tag == 9;
            public static Msg OpenNewDataset => _unique_OpenNewDataset;
            public bool IsOpenNewDataset => Tag == 10;
            public static Msg NewOpenStoredDataset(int item) => new OpenStoredDataset(item);
            public bool IsOpenStoredDataset => Tag == 11;
            public static Msg RequestQuickLoad => _unique_RequestQuickLoad;
            public bool IsRequestQuickLoad => Tag == 12;
            public static Msg NewRemoveStoredDataset(int item) => new RemoveStoredDataset(item);
            public bool IsRemoveStoredDataset => Tag == 13;
            public static Msg NewRemoveStoredDatasetCompleted(OpenProjectModel item) => new RemoveStoredDatasetCompleted(item);
            public bool IsRemoveStoredDatasetCompleted => Tag == 14;
            public static Msg NewUpdateAnalysisSetName(string item) => new UpdateAnalysisSetName(item);
            public bool IsUpdateAnalysisSetName => Tag == 15;
            public static Msg LoadDataset => _unique_LoadDataset;
            public bool IsLoadDataset => Tag == 16;
            public static Msg NewLoadDatasetSucceeded(DelayCalculation.LoadedDataset item) => new LoadDatasetSucceeded(item);
            public bool IsLoadDatasetSucceeded => Tag == 17;
            public static Msg NewLoadDatasetFailed(DelayCalculation.LoadFailureInfo item) => new LoadDatasetFailed(item);
            public bool IsLoadDatasetFailed => Tag == 18;
            public static Msg NewOperationCompleted(OpenProjectModel item) => new OperationCompleted(item);
            public bool IsOperationCompleted => Tag == 19;
            public static Msg NewOperationCompletedOrCanceled(FSharpOption<OpenProjectModel> item) => new OperationCompletedOrCanceled(item);
            public bool IsOperationCompletedOrCanceled => Tag == 20;
            public static Msg NewExternal(ExternalMsg item) => new External(item);
            public bool IsExternal => Tag == 21;
            public static Msg NoOp => _unique_NoOp;
            public bool IsNoOp => Tag == 22;
            public int Tag => _tag;
        }
    #endregion Msg
    }
}

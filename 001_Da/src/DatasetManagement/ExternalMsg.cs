/*
 * Defines the dataset-management messages as tagged cases. Msg carries an integer tag naming its
 * case. Each case without data is one shared static instance, and each case with data is built by
 * a New… factory that returns an object of that case's own class holding the argument. Callers
 * test a message with the Is… properties, which compare Tag with the Tags constants. ExternalMsg
 * has two cases here: DatasetLoaded, with a name and a loaded dataset, and ErrorOccurred, which
 * wraps an exception.
 */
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
                /// <summary>
                /// Read-only with no setter, so the name can't be changed through this property.
                /// </summary>
                public string datasetName
                {
                    get => _datasetName;
                }
                /// <summary>
                /// The second payload value, the loaded dataset, is named by position as Item2,
                /// while the first is exposed as datasetName.
                /// </summary>
                public DelayCalculation.LoadedDataset Item2
                {
                    get => item2;
                }
            }
            [Serializable]
            public class ErrorOccurred : ExternalMsg
            {
                /// <summary>
                /// Internal, so only code in this assembly can create this case; the exception is
                /// stored as given, with no null check here.
                /// </summary>
                internal ErrorOccurred(System.Exception item) : base()
                {
                    this.item = item;
                }
                /// <summary>
                /// readonly, so the wrapped exception can't be replaced after construction.
                /// </summary>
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
            /// <summary>
            /// Case number, fixed at construction and returned by Tag, which every Is… property
            /// compares with a Tags constant.
            /// </summary>
            internal readonly int _tag;
            /// <summary>
            /// One instance per data-free case, created once when the class is first used. The
            /// number passed in must equal the matching Tags constant, or the Is… check returns
            /// false; for example, LoadDialog is built with 0, so Tags.LoadDialog has to be 0.
            /// </summary>
            internal static readonly Msg _unique_LoadDialog = new Msg(0);
            internal static readonly Msg _unique_CancelDialog = new Msg(1);
            internal static readonly Msg _unique_BrowseForFiles = new Msg(2);
            internal static readonly Msg _unique_BrowseForFolder = new Msg(3);
            /// <summary>
            /// The numbers jump from 3 to 10, then to 12, 16 and 22; no data-free case here takes
            /// the numbers in those gaps.
            /// </summary>
            internal static readonly Msg _unique_OpenNewDataset = new Msg(10);
            internal static readonly Msg _unique_RequestQuickLoad = new Msg(12);
            internal static readonly Msg _unique_LoadDataset = new Msg(16);
            internal static readonly Msg _unique_NoOp = new Msg(22);
            /// <summary>
            /// Internal, so code outside the assembly gets messages only through the static
            /// properties and New… factories.
            /// </summary>
            internal Msg(int _tag)
            {
                this._tag = _tag;
            }
            /// <summary>
            /// Returns the shared instance, not a new object, so any two LoadDialog messages are
            /// the same reference.
            /// </summary>
            public static Msg LoadDialog => _unique_LoadDialog;
            public bool IsLoadDialog => Tag == Tags.LoadDialog;
            public static Msg CancelDialog => _unique_CancelDialog;
            public bool IsCancelDialog => Tag == Tags.CancelDialog;
            public static Msg BrowseForFiles => _unique_BrowseForFiles;
            public bool IsBrowseForFiles => Tag == Tags.BrowseForFiles;
            public static Msg BrowseForFolder => _unique_BrowseForFolder;
            public bool IsBrowseForFolder => Tag == Tags.BrowseForFolder;
            /// <summary>
            /// Unlike the data-free cases, each call returns a new object holding the argument.
            /// </summary>
            public static Msg NewBrowseForFilesCompleted(FSharpOption<string[]> item) => new BrowseForFilesCompleted(item);
            public bool IsBrowseForFilesCompleted => Tag == Tags.BrowseForFilesCompleted;
            public static Msg NewBrowseForFolderCompleted(FSharpOption<string> item) => new BrowseForFolderCompleted(item);
            public bool IsBrowseForFolderCompleted => Tag == Tags.BrowseForFolderCompleted;
            public static Msg NewDropFiles(string[] item) => new DropFiles(item);
            public bool IsDropFiles => Tag == Tags.DropFiles;
            public static Msg NewRemoveNode(int item) => new RemoveNode(item);
            public bool IsRemoveNode => Tag == Tags.RemoveNode;
            /// <summary>
            /// Two-argument factories pass their values on in the same order, the int first and
            /// then the bool.
            /// </summary>
            public static Msg NewSetNodeIsActive(int item1, bool item2) => new SetNodeIsActive(item1, item2);
            public bool IsSetNodeIsActive => Tag == Tags.SetNodeIsActive;
            public static Msg NewSetSnapshotIsActive(int item1, bool item2) => new SetSnapshotIsActive(item1, item2);
            public bool IsSetSnapshotIsActive => Tag == Tags.SetSnapshotIsActive;
            public static Msg OpenNewDataset => _unique_OpenNewDataset;
            public bool IsOpenNewDataset => Tag == Tags.OpenNewDataset;
            public static Msg NewOpenStoredDataset(int item) => new OpenStoredDataset(item);
            public bool IsOpenStoredDataset => Tag == Tags.OpenStoredDataset;
            public static Msg RequestQuickLoad => _unique_RequestQuickLoad;
            public bool IsRequestQuickLoad => Tag == Tags.RequestQuickLoad;
            public static Msg NewRemoveStoredDataset(int item) => new RemoveStoredDataset(item);
            public bool IsRemoveStoredDataset => Tag == Tags.RemoveStoredDataset;
            public static Msg NewRemoveStoredDatasetCompleted(OpenProjectModel item) => new RemoveStoredDatasetCompleted(item);
            public bool IsRemoveStoredDatasetCompleted => Tag == Tags.RemoveStoredDatasetCompleted;
            public static Msg NewUpdateAnalysisSetName(string item) => new UpdateAnalysisSetName(item);
            public bool IsUpdateAnalysisSetName => Tag == Tags.UpdateAnalysisSetName;
            public static Msg LoadDataset => _unique_LoadDataset;
            public bool IsLoadDataset => Tag == Tags.LoadDataset;
            public static Msg NewLoadDatasetSucceeded(DelayCalculation.LoadedDataset item) => new LoadDatasetSucceeded(item);
            public bool IsLoadDatasetSucceeded => Tag == Tags.LoadDatasetSucceeded;
            public static Msg NewLoadDatasetFailed(DelayCalculation.LoadFailureInfo item) => new LoadDatasetFailed(item);
            public bool IsLoadDatasetFailed => Tag == Tags.LoadDatasetFailed;
            public static Msg NewOperationCompleted(OpenProjectModel item) => new OperationCompleted(item);
            public bool IsOperationCompleted => Tag == Tags.OperationCompleted;
            /// <summary>
            /// Takes an option, so None is still a valid message of this case, unlike
            /// OperationCompleted, which takes the model directly.
            /// </summary>
            public static Msg NewOperationCompletedOrCanceled(FSharpOption<OpenProjectModel> item) => new OperationCompletedOrCanceled(item);
            public bool IsOperationCompletedOrCanceled => Tag == Tags.OperationCompletedOrCanceled;
            /// <summary>
            /// Wraps an ExternalMsg inside a Msg, so any ExternalMsg becomes a single Msg case
            /// tested with IsExternal.
            /// </summary>
            public static Msg NewExternal(ExternalMsg item) => new External(item);
            public bool IsExternal => Tag == Tags.External;
            public static Msg NoOp => _unique_NoOp;
            public bool IsNoOp => Tag == Tags.NoOp;
            /// <summary>
            /// Every Is… property reads this, so a message's case depends only on _tag and not on
            /// its runtime type.
            /// </summary>
            public int Tag => _tag;
        }
    #endregion Msg
    }
}

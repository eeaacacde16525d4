using System;
using Da.Shared;
using Elmish.WPF;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Da
{
    /// <summary>The values the dialog's row bindings read from the (model, node) pair, and the two-way setters.</summary>
    public static partial class DatasetManagement
    {
        internal static FSharpOption<Tuple<string, string>> nodeError(OpenProjectModel model, int id)
        {
            FSharpOption<Tuple<string, string>> error = model.storageErrors.TryFind(id);
            return error ?? model.dataErrors.TryFind(id);
        }

        internal static FSharpOption<string> errorTitle(OpenProjectModel model, int id)
        {
            FSharpOption<Tuple<string, string>> error = nodeError(model, id);
            return error == null ? null : FSharpOption<string>.Some(error.Value.Item1);
        }

        internal static FSharpOption<string> errorDetail(OpenProjectModel model, int id)
        {
            FSharpOption<Tuple<string, string>> error = nodeError(model, id);
            return error == null ? null : FSharpOption<string>.Some(error.Value.Item2);
        }

        internal static string nodeLabel(IOpenedDatasetNode node) =>
            node is OpenedFolder folder ? folder.displayPath : ((OpenedXerFile)node).displayPath;

        internal static IOpenedDatasetNode[] nodeChildren(IOpenedDatasetNode node) =>
            node is OpenedFolder folder ? folder.subNodes : Array.Empty<IOpenedDatasetNode>();

        internal static OpenedSnapshot[] nodeSnapshots(IOpenedDatasetNode node) =>
            node is OpenedXerFile xerFile ? xerFile.snapshots : Array.Empty<OpenedSnapshot>();

        [Serializable]
        internal sealed class SnapshotIsIncludedSetter<a> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot>, Msg>
        {
            public override Msg Invoke(bool isIncluded, Tuple<Tuple<a, OpenProjectModel>, OpenedSnapshot> m) =>
                Msg.NewSetSnapshotIsActive(m.Item2.id, isIncluded);

            internal static readonly SnapshotIsIncludedSetter<a> Instance = new SnapshotIsIncludedSetter<a>();
        }

        [Serializable]
        internal sealed class DatasetNodeIsExpandedSetter<a> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode>, Msg>
        {
            public override Msg Invoke(bool isActive, Tuple<Tuple<a, OpenProjectModel>, IOpenedDatasetNode> m) =>
                Msg.NewSetNodeIsActive(m.Item2.Id, isActive);

            internal static readonly DatasetNodeIsExpandedSetter<a> Instance = new DatasetNodeIsExpandedSetter<a>();
        }

        /// <summary>The open-project dialog's bindings (Da.Views.OpenProjectWindow), over (parent model, dialog model).</summary>
        public static FSharpList<Binding<Tuple<a, OpenProjectModel>, Msg>> bindings<a>()
        {
            FSharpFunc<Tuple<a, OpenProjectModel>, Msg> send(Msg msg) => FuncConvert.FromFunc<Tuple<a, OpenProjectModel>, Msg>(m => msg);
            var items = new[]
            {
                Binding.oneWay<Tuple<a, OpenProjectModel>, bool, Msg>(HasError<a>.Instance).Invoke("HasError"),
                Binding.oneWay<Tuple<a, OpenProjectModel>, bool, Msg>(HasNoError<a>.Instance).Invoke("HasNoError"),
                Binding.oneWay<Tuple<a, OpenProjectModel>, bool, Msg>(CanAddDataset<a>.Instance).Invoke("CanAddDataset"),
                Binding.oneWay<Tuple<a, OpenProjectModel>, bool, Msg>(CanQuickLoad<a>.Instance).Invoke("CanQuickLoad"),
                Binding.oneWay<Tuple<a, OpenProjectModel>, bool, Msg>(IsEditingMeasurementModel<a>.Instance).Invoke("IsBusy"),
                Binding.cmdParamIf<Tuple<a, OpenProjectModel>, Msg>(DropFilesCommand<a>.Instance).Invoke("DropFiles"),
                Binding.subModelSeq<Tuple<a, OpenProjectModel>, IOpenedDatasetNode[], IOpenedDatasetNode, int, Msg>(
                    OpenedDatasetNodes<a>.Instance, OpenedDatasetNodeId.Instance, OpenedDatasetNodeBindingsFactory<a>.Instance).Invoke("OpenedDatasetNodes"),
                Binding.oneWay<Tuple<a, OpenProjectModel>, bool, Msg>(HasOpenedDatasetNodes<a>.Instance).Invoke("HasOpenedDatasetNodes"),
                Binding.cmdParamIf<Tuple<a, OpenProjectModel>, Msg>(RemoveNodeCommand<a>.Instance).Invoke("RemoveNode"),
                Binding.oneWay<Tuple<a, OpenProjectModel>, bool, Msg>(IsProcessing<a>.Instance).Invoke("IsProcessing"),
                Binding.oneWay<Tuple<a, OpenProjectModel>, bool, Msg>(ShowProgress<a>.Instance).Invoke("ShowProgress"),
                Binding.oneWayOpt<Tuple<a, OpenProjectModel>, string, Msg>(ErrorText<a>.Instance).Invoke("ErrorText"),
                Binding.oneWay<Tuple<a, OpenProjectModel>, int, Msg>(FilesCompleted<a>.Instance).Invoke("FilesCompleted"),
                Binding.oneWay<Tuple<a, OpenProjectModel>, int, Msg>(LogOutputCount<a>.Instance).Invoke("LogOutputCount"),
                Binding.oneWay<Tuple<a, OpenProjectModel>, int, Msg>(FilesTotal<a>.Instance).Invoke("FilesTotal"),
                Binding.oneWay<Tuple<a, OpenProjectModel>, int, Msg>(SnapshotsCompleted<a>.Instance).Invoke("SnapshotsCompleted"),
                Binding.oneWay<Tuple<a, OpenProjectModel>, OpenProjectCaption, Msg>(Caption<a>.Instance).Invoke("Caption"),
                Binding.subModelSeq<Tuple<a, OpenProjectModel>, StoredDataset[], StoredDataset, Guid, Msg>(
                    StoredDatasets<a>.Instance, StoredDatasetKey.Instance, StoredDatasetBindingsFactory<a>.Instance).Invoke("StoredDatasets"),
                Binding.cmdParamIf<Tuple<a, OpenProjectModel>, Msg>(RemoveStoredDatasetCommand<a>.Instance).Invoke("RemoveStoredDataset"),
                Binding.oneWay<Tuple<a, OpenProjectModel>, bool, Msg>(HasStoredDatasets<a>.Instance).Invoke("HasStoredDatasets"),
                Binding.twoWay<Tuple<a, OpenProjectModel>, bool, Msg>(NoOpenJobInProgress<a>.Instance, OpenNewDatasetMsg<a>.Instance).Invoke("IsNewAnalysisSet"),
                Binding.twoWay<Tuple<a, OpenProjectModel>, int, Msg>(OpenJobIndex<a>.Instance, OpenDatasetMsg<a>.Instance).Invoke("SelectedStoredDatasetIndex"),
                Binding.twoWay<Tuple<a, OpenProjectModel>, string, Msg>(AnalysisSetName<a>.Instance, UpdateAnalysisSetNameMsg<a>.Instance).Invoke("AnalysisSetName"),
                Binding.cmd<Tuple<a, OpenProjectModel>, Msg>(RequestQuickLoadMsg<a>.Instance, CanQuickLoad<a>.Instance).Invoke("RequestQuickLoad"),
                Binding.cmd<Tuple<a, OpenProjectModel>, Msg>(send(Msg.BrowseForFiles), CanAddDataset<a>.Instance).Invoke("BrowseForFiles"),
                Binding.cmd<Tuple<a, OpenProjectModel>, Msg>(send(Msg.BrowseForFolder), CanAddDataset<a>.Instance).Invoke("BrowseForFolder"),
                Binding.cmd<Tuple<a, OpenProjectModel>, Msg>(send(Msg.LoadDataset), CanQuickLoad<a>.Instance).Invoke("LoadDataset"),
                Binding.cmd<Tuple<a, OpenProjectModel>, Msg>(send(Msg.CancelDialog)).Invoke("Cancel"),
            };
            return ListModule.OfArray(items);
        }
    }
}

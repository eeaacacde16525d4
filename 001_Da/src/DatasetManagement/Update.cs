using System;
using System.Collections;
using System.Threading.Tasks;
using Da.Shared;
using FSharp.Control.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Win32;

namespace Da
{
    /// <summary>The update's helper functions.</summary>
    public static partial class DatasetManagement
    {
        private static OpenProjectModel withInactiveNodes(FSharpSet<int> inactiveNodes, OpenProjectModel model)
        {
            NodeStats nodeStats = getNodeStats(model.rootNodes, inactiveNodes, model.storageErrors, model.dataErrors);
            return new OpenProjectModel(model.rootNodes, inactiveNodes, model.nextNodeId, model.storageErrors, model.dataErrors,
                model.hasNameBeenEdited, model.hasNameBeenEdited ? model.analysisSetName : nodeStats.nameSuggestion,
                model.isBusy, model.isQuickLoadRequested, model.processingMessage, nodeStats, model.storedDatasets, model.selectedStoredDatasetIdx);
        }

        /// <summary>Includes (active) or excludes a folder or XER file, with everything below it.</summary>
        public static OpenProjectModel setNodeIsActive(int id, bool isActive, OpenProjectModel model) =>
            withInactiveNodes(isActive ? model.inactiveNodes.Remove(id) : model.inactiveNodes.Add(id), model);

        /// <summary>Includes or excludes one snapshot from the load.</summary>
        public static OpenProjectModel setSnapshotIsActive(int id, bool isActive, OpenProjectModel model) =>
            withInactiveNodes(isActive ? model.inactiveNodes.Remove(id) : model.inactiveNodes.Add(id), model);

        public static bool isProcessing(OpenProjectModel model) => model.isBusy || model.processingMessage != null;

        /// <summary>The file dialog for XER files, shown on the UI thread.</summary>
        public static Task<FSharpOption<string[]>> browseForFiles() =>
            System.Windows.Application.Current.Dispatcher.InvokeAsync(() => tryOpenDialogForXerFiles(null)).Task;

        /// <summary>The folder dialog, shown on the UI thread.</summary>
        public static Task<FSharpOption<string>> browseForFolder() =>
            System.Windows.Application.Current.Dispatcher.InvokeAsync(tryOpenDialogForFolder).Task;

        internal static FSharpOption<string> tryOpenDialogForFolder()
        {
            var dialog = new OpenFolderDialog();
            bool? flag = dialog.ShowDialog();
            return flag.HasValue && flag.Value ? FSharpOption<string>.Some(dialog.FolderName) : null;
        }

        internal static bool confirmRemoveStoredDataset(StoredDataset storedDataset)
        {
            var question = $"Are you sure you want to remove the '{storedDataset.name}' analysis set, including all settings and customizations?";
            var answer = System.Windows.MessageBox.Show(question, "Remove Analysis Set", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Warning);
            return answer == System.Windows.MessageBoxResult.OK;
        }

        /// <summary>NodeStats order after numActiveSnapshots: the remaining fields in declaration order.</summary>
        internal static int compareNodeStats(NodeStats x, NodeStats y, Unit unitVar) =>
            compareNodeStatsWithComparer(LanguagePrimitives.GenericComparer, x, y, unitVar);

        internal static int compareNodeStatsWithComparer(IComparer comp, NodeStats x, NodeStats y, Unit unitVar)
        {
            int c = x.numActiveNodesWithStorageErrors.CompareTo(y.numActiveNodesWithStorageErrors);
            if (c != 0) return c;
            c = x.numActiveSnapshotsWithDataErrors.CompareTo(y.numActiveSnapshotsWithDataErrors);
            if (c != 0) return c;
            c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x.snapshotsWithDuplicateDataDates, y.snapshotsWithDuplicateDataDates);
            if (c != 0) return c;
            c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x.removableNodes, y.removableNodes);
            if (c != 0) return c;
            return string.CompareOrdinal(x.nameSuggestion, y.nameSuggestion);
        }

        internal static int compareStoredDataset(StoredDataset x, StoredDataset y, Unit unitVar) =>
            compareStoredDatasetWithComparer(LanguagePrimitives.GenericComparer, x, y, unitVar);

        internal static int compareStoredDatasetWithComparer(IComparer comp, StoredDataset x, StoredDataset y, Unit unitVar)
        {
            int c = x.id.CompareTo(y.id);
            if (c != 0) return c;
            c = string.CompareOrdinal(x.path, y.path);
            if (c != 0) return c;
            c = string.CompareOrdinal(x.name, y.name);
            if (c != 0) return c;
            c = x.firstLoad.CompareTo(y.firstLoad);
            return c != 0 ? c : x.lastLoad.CompareTo(y.lastLoad);
        }

        internal sealed partial class LoadDatasetContinuation
        {
            /// <summary>The promoted model's name is the loaded dataset's name.</summary>
            public override TaskBuilder.Step<Tuple<string, DelayCalculation.LoadedDataset>> Invoke(OpenProjectModel promotedModel) =>
                TaskBuilder.Step<Tuple<string, DelayCalculation.LoadedDataset>>.NewReturn(
                    new Tuple<string, DelayCalculation.LoadedDataset>(promotedModel.analysisSetName, loadedDataset));
        }

        internal sealed partial class ToLoadedDatasetMsg
        {
            public override Msg Invoke(Tuple<string, DelayCalculation.LoadedDataset> x) =>
                Msg.NewExternal(ExternalMsg.NewDatasetLoaded(x.Item1, x.Item2));

            internal static readonly ToLoadedDatasetMsg Instance = new ToLoadedDatasetMsg();
        }
    }
}

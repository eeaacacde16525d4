using System;
using Da.Shared;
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
    }
}

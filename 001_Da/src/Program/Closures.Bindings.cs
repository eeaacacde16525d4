/*
 * Provides the small function objects that the rest of Program passes into task builders, list
 * lookups and Elmish.WPF bindings. The two session classes form a two-step task: the first starts
 * the close and either returns at once or hands its awaiter to the second, which finishes the
 * close after the task completes. The parallel-node classes ask the list box for the item ids next
 * to a node's arc and turn each id into a TimelineNode through the dataset's node lookup. The WBS
 * classes each read one field of a (T, WbsNodeView) pair or turn a user action into a
 * SetNodeExpansion message. The sort-key classes read the current RevisionSortKeys and emit
 * ChangeRevisionSortKey or ChangeRevisionSortKeyDirection messages for key slots 1 to 3.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using Serilog;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using FSharp.Control.Tasks;
using UtilFs;

namespace Da
{
    public static partial class Program
    {
        /// Finishes the pending session close once its task has completed
        [Serializable]
        internal sealed class AwaitSessionClose : FSharpFunc<Unit, TaskBuilder.Step<Unit>> {
            /// <summary>
            /// Kept so that Invoke can collect the Close task's outcome once the task builder
            /// resumes this step.
            /// </summary>
            public readonly TaskAwaiter awaiter;
            internal AwaitSessionClose(TaskAwaiter awaiter) { this.awaiter = awaiter; }
            public override TaskBuilder.Step<Unit> Invoke(Unit unitVar) {
                // GetResult rethrows any exception from the Close task, so a failed close surfaces
                // here rather than being lost.
                awaiter.GetResult();
                // The F# unit value is represented as null, so this returns a completed unit
                // result.
                return TaskBuilder.Step<Unit>.NewReturn(null);
            }
        }

        /// Closes the session of the application context (waiting at most 5 seconds)
        [Serializable]
        internal sealed class BinderWithCancellationTask : FSharpFunc<Unit, TaskBuilder.Step<Unit>> {
            public readonly Types.ApplicationContext appCtx;
            internal BinderWithCancellationTask(Types.ApplicationContext appCtx) { this.appCtx = appCtx; }
            public override TaskBuilder.Step<Unit> Invoke(Unit unitVar) {
                // The fast path below avoids scheduling a continuation when the close has already
                // finished by the time the awaiter is taken.
                TaskAwaiter awaiter = appCtx.appManager.Close(5000).GetAwaiter();
                if (awaiter.IsCompleted) {
                    awaiter.GetResult();
                    return TaskBuilder.Step<Unit>.NewReturn(null);
                }
                // When the close is still running, the builder waits on this awaiter and then
                // calls AwaitSessionClose, which performs the same GetResult and Return as the
                // fast path.
                return TaskBuilder.Step<Unit>.NewAwait(awaiter, new AwaitSessionClose(awaiter));
            }
        }

        /// <summary>
        /// Maps a list-box item id to its TimelineNode by indexing the network's node lookup
        /// directly, so the id must be a valid position in that lookup.
        /// </summary>
        [Serializable]
        internal sealed class SelectNode : FSharpFunc<int, TimelineNode> {
            public readonly Annotations.SimulationModel datasetModel;
            internal SelectNode(Annotations.SimulationModel datasetModel) { this.datasetModel = datasetModel; }
            public override TimelineNode Invoke(int id) => datasetModel.partitioned.timeline.nodesLookup.rawArrayUnsafe[id];
        }

        /// <summary>
        /// Returns the nodes listed just above the given node's arc in the list box, in the order
        /// the list box yields them.
        /// </summary>
        [Serializable]
        internal sealed class ParallelFromSecondaryWorkset : FSharpFunc<TimelineNodePtr, TimelineNode[]> {
            public readonly Controls.SuperListBoxController listBox;
            public readonly Annotations.SimulationModel datasetModel;
            internal ParallelFromSecondaryWorkset(Controls.SuperListBoxController listBox, Annotations.SimulationModel datasetModel) { this.listBox = listBox; this.datasetModel = datasetModel; }
            /// <summary>
            /// At most two ids are taken: if three items lie above the arc, only the two the list
            /// box returns first are mapped; if none lie above, the result is an empty array.
            /// </summary>
            public override TimelineNode[] Invoke(TimelineNodePtr nodePtr) =>
                SeqModule.ToArray(
                    SeqModule.Map(
                        new SelectNode(datasetModel),
                        SeqModule.Truncate(2, listBox.GetItemIdsUpwardBefore(nodePtr.Node.key, Controls.SuperListBoxTreeMode.Base, Controls.SuperListBoxSelectableMode.All))));
        }

        /// <summary>
        /// Performs the same id-to-node lookup as SelectNode, here for ids read downward from the
        /// arc.
        /// </summary>
        [Serializable]
        internal sealed class SelectNextNode : FSharpFunc<int, TimelineNode> {
            public readonly Annotations.SimulationModel datasetModel;
            internal SelectNextNode(Annotations.SimulationModel datasetModel) { this.datasetModel = datasetModel; }
            public override TimelineNode Invoke(int id) => datasetModel.partitioned.timeline.nodesLookup.rawArrayUnsafe[id];
        }

        /// <summary>
        /// Mirror of ParallelFromSecondaryWorkset: it walks downward after the node's arc instead
        /// of upward before it.
        /// </summary>
        [Serializable]
        internal sealed class ParallelToSecondaryWorkset : FSharpFunc<TimelineNodePtr, TimelineNode[]> {
            public readonly Controls.SuperListBoxController listBox;
            public readonly Annotations.SimulationModel datasetModel;
            internal ParallelToSecondaryWorkset(Controls.SuperListBoxController listBox, Annotations.SimulationModel datasetModel) { this.listBox = listBox; this.datasetModel = datasetModel; }
            /// <summary>
            /// Base tree mode and the All selectable mode are passed so that items are not skipped
            /// for being unselectable. At most two ids are kept, and an empty walk yields an empty
            /// array.
            /// </summary>
            public override TimelineNode[] Invoke(TimelineNodePtr nodePtr) =>
                SeqModule.ToArray(
                    SeqModule.Map(
                        new SelectNextNode(datasetModel),
                        SeqModule.Truncate(2, listBox.GetItemIdsDownwardAfter(nodePtr.Node.key, Controls.SuperListBoxTreeMode.Base, Controls.SuperListBoxSelectableMode.All))));
        }

        /// Work breakdown tree node bindings
        [Serializable]
        internal sealed class WbsNodeActivityId<T> : FSharpFunc<Tuple<T, WbsTrees.WbsNodeView>, string> {
            /// <summary>
            /// Every WBS class here carries no state, so one shared Instance per type argument
            /// serves all bindings.
            /// </summary>
            internal static readonly WbsNodeActivityId<T> Instance = new WbsNodeActivityId<T>();
            /// <summary>
            /// The first tuple item is a model value carried down the tree and ignored here; only
            /// the node view's ActivityId is shown.
            /// </summary>
            public override string Invoke(Tuple<T, WbsTrees.WbsNodeView> tupledArg) => tupledArg.Item2.ActivityId;
        }

        [Serializable]
        internal sealed class WbsNodeIsExpanded<T> : FSharpFunc<Tuple<T, WbsTrees.WbsNodeView>, bool> {
            internal static readonly WbsNodeIsExpanded<T> Instance = new WbsNodeIsExpanded<T>();
            /// <summary>
            /// Gives the view the current expansion state; changes come back through
            /// WbsNodeSetExpansion or WbsNodeToggleExpansion.
            /// </summary>
            public override bool Invoke(Tuple<T, WbsTrees.WbsNodeView> tupledArg) => tupledArg.Item2.IsExpanded;
        }

        [Serializable]
        internal sealed class WbsNodeSetExpansion<T> : OptimizedClosures.FSharpFunc<bool, Tuple<T, WbsTrees.WbsNodeView>, Msg> {
            internal static readonly WbsNodeSetExpansion<T> Instance = new WbsNodeSetExpansion<T>();
            /// <summary>
            /// Builds the message from the node's Id and the value the view supplied.
            /// </summary>
            public override Msg Invoke(bool isExpanded, Tuple<T, WbsTrees.WbsNodeView> tupledArg) {
                return Msg.NewSetNodeExpansion(tupledArg.Item2.Id, isExpanded);
            }
        }

        /// <summary>
        /// Flips the stored state, so a node with IsExpanded false produces SetNodeExpansion(Id,
        /// true) and the reverse.
        /// </summary>
        [Serializable]
        internal sealed class WbsNodeToggleExpansion<T> : FSharpFunc<Tuple<T, WbsTrees.WbsNodeView>, Msg> {
            internal static readonly WbsNodeToggleExpansion<T> Instance = new WbsNodeToggleExpansion<T>();
            public override Msg Invoke(Tuple<T, WbsTrees.WbsNodeView> tupledArg) {
                WbsTrees.WbsNodeView node = tupledArg.Item2;
                // The new state comes from the model's IsExpanded, not from the view, so the
                // toggle follows whatever state the model last held.
                return Msg.NewSetNodeExpansion(node.Id, !node.IsExpanded);
            }
        }

        [Serializable]
        internal sealed class WbsNodeData<T> : FSharpFunc<Tuple<T, WbsTrees.WbsNodeView>, WbsTrees.WbsNodeViewModel> {
            internal static readonly WbsNodeData<T> Instance = new WbsNodeData<T>();
            /// <summary>
            /// Exposes the node's view model unchanged for the row's content.
            /// </summary>
            public override WbsTrees.WbsNodeViewModel Invoke(Tuple<T, WbsTrees.WbsNodeView> tupledArg) => tupledArg.Item2.Data;
        }

        [Serializable]
        internal sealed class WbsNodeChildren<T> : FSharpFunc<Tuple<T, WbsTrees.WbsNodeView>, FSharpList<WbsTrees.WbsNodeView>> {
            internal static readonly WbsNodeChildren<T> Instance = new WbsNodeChildren<T>();
            /// <summary>
            /// The child list feeds the nested sub-model binding, and each child is paired again by
            /// WbsChildBindingModel.
            /// </summary>
            public override FSharpList<WbsTrees.WbsNodeView> Invoke(Tuple<T, WbsTrees.WbsNodeView> tupledArg) => tupledArg.Item2.Children;
        }

        /// <summary>
        /// Builds a child's model from (parent pair, child view).
        /// </summary>
        [Serializable]
        internal sealed class WbsChildBindingModel<T> : FSharpFunc<Tuple<Tuple<T, WbsTrees.WbsNodeView>, WbsTrees.WbsNodeView>, Tuple<T, WbsTrees.WbsNodeView>> {
            internal static readonly WbsChildBindingModel<T> Instance = new WbsChildBindingModel<T>();
            /// <summary>
            /// It keeps Item1.Item1, the outer value of the parent pair, and pairs it with the
            /// child. For a parent (t, A) and child B the result is (t, B), so every level of the
            /// tree shares the same T.
            /// </summary>
            public override Tuple<T, WbsTrees.WbsNodeView> Invoke(Tuple<Tuple<T, WbsTrees.WbsNodeView>, WbsTrees.WbsNodeView> tupledArg) =>
                new Tuple<T, WbsTrees.WbsNodeView>(tupledArg.Item1.Item1, tupledArg.Item2);
        }

        [Serializable]
        internal sealed class WbsNodeId<T> : FSharpFunc<Tuple<T, WbsTrees.WbsNodeView>, int> {
            internal static readonly WbsNodeId<T> Instance = new WbsNodeId<T>();
            /// <summary>
            /// Node Id identifies each child among its siblings so that rows can be matched when
            /// the list changes.
            /// </summary>
            public override int Invoke(Tuple<T, WbsTrees.WbsNodeView> tupledArg) => tupledArg.Item2.Id;
        }

        [Serializable]
        internal sealed class WbsChildMsg : FSharpFunc<Tuple<int, Msg>, Msg> {
            internal static readonly WbsChildMsg Instance = new WbsChildMsg();
            /// <summary>
            /// The child id is dropped and the child's message is forwarded unchanged. No id is
            /// needed because SetNodeExpansion already names its node.
            /// </summary>
            public override Msg Invoke(Tuple<int, Msg> tupledArg) => tupledArg.Item2;
        }

        [Serializable]
        internal sealed class WbsNodeBindingsOf<T> : FSharpFunc<Unit, FSharpList<Elmish.WPF.Binding<Tuple<T, WbsTrees.WbsNodeView>, Msg>>> {
            internal static readonly WbsNodeBindingsOf<T> Instance = new WbsNodeBindingsOf<T>();
            /// <summary>
            /// Taking unit and calling wbsNodeBindings only on Invoke lets a node's bindings refer
            /// to the same binding list for its children without building it at construction time.
            /// </summary>
            public override FSharpList<Elmish.WPF.Binding<Tuple<T, WbsTrees.WbsNodeView>, Msg>> Invoke(Unit unitVar) => wbsNodeBindings<T>();
        }

        [Serializable]
        internal sealed class WbsNodeLevel<T> : FSharpFunc<Tuple<T, WbsTrees.WbsNodeView>, int> {
            internal static readonly WbsNodeLevel<T> Instance = new WbsNodeLevel<T>();
            /// <summary>
            /// Reports the node's Level as stored on the view, for example for indentation.
            /// </summary>
            public override int Invoke(Tuple<T, WbsTrees.WbsNodeView> tupledArg) => tupledArg.Item2.Level;
        }

        /// Revised network labels
        [Serializable]
        internal sealed class NetworkRevisedKeyLabelsOf<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, string[]> {
            /// <summary>
            /// The argument is ignored, so every row gets the same networkRevisedKeyLabels array.
            /// </summary>
            internal static readonly NetworkRevisedKeyLabelsOf<T1, T2> Instance = new NetworkRevisedKeyLabelsOf<T1, T2>();
            public override string[] Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg1) => networkRevisedKeyLabels;
        }

        /// Revised network first sort key
        [Serializable]
        internal sealed class IsFirstNetworkKey : FSharpFunc<Da.Shared.RevisionKey, bool> {
            /// <summary>
            /// Holds the sort keys to compare against; Invoke checks only the key part of
            /// NetworkKey1, not its direction.
            /// </summary>
            public readonly TimelineModule.RevisionSortKeys sortKeys;
            internal IsFirstNetworkKey(TimelineModule.RevisionSortKeys sortKeys) { this.sortKeys = sortKeys; }
            /// <summary>
            /// Uses F# structural equality, so keys that are equal in value match even if they are
            /// different instances.
            /// </summary>
            public override bool Invoke(Da.Shared.RevisionKey key) => key.Equals(sortKeys.NetworkRevised1.Item1, LanguagePrimitives.GenericEqualityComparer);
        }

        [Serializable]
        internal sealed class FirstNetworkKeyIndex<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, int> {
            internal static readonly FirstNetworkKeyIndex<T1, T2> Instance = new FirstNetworkKeyIndex<T1, T2>();
            /// <summary>
            /// Finds the position of the current first key within networkRevisedKeys.
            /// ArrayModule.FindIndex throws KeyNotFoundException when no element matches, so the
            /// current key must be one of those keys.
            /// </summary>
            public override int Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg) =>
                ArrayModule.FindIndex(new IsFirstNetworkKey(tupledArg.Item2), networkRevisedKeys);
        }

        [Serializable]
        internal sealed class SelectFirstNetworkKey<T1, T2> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg> {
            internal static readonly SelectFirstNetworkKey<T1, T2> Instance = new SelectFirstNetworkKey<T1, T2>();
            /// <summary>
            /// The chosen index is turned back into a key through networkRevisedKeys[idx], the same
            /// array FirstNetworkKeyIndex searches. idx must therefore lie within that array. Slot
            /// 1 marks this as the first sort key.
            /// </summary>
            public override Msg Invoke(int idx, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg3) =>
                Msg.NewChangeRevisionSortKey(SyntheticEventKind.StructureChangedKind, 1, networkRevisedKeys[idx]);
        }

        [Serializable]
        internal sealed class IsFirstNetworkKeyAscending<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, bool> {
            internal static readonly IsFirstNetworkKeyAscending<T1, T2> Instance = new IsFirstNetworkKeyAscending<T1, T2>();
            /// <summary>
            /// True only when the first key's direction equals Ascending; any other direction reads
            /// as false.
            /// </summary>
            public override bool Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg) =>
                tupledArg.Item2.NetworkRevised1.Item2 == Da.Shared.RevisionKeyDirection.Ascending;
        }

        [Serializable]
        internal sealed class SetFirstNetworkKeyDirection<T1, T2> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg> {
            internal static readonly SetFirstNetworkKeyDirection<T1, T2> Instance = new SetFirstNetworkKeyDirection<T1, T2>();
            /// <summary>
            /// Maps the checkbox value to a direction for slot 1: true gives Ascending and false
            /// gives Descending.
            /// </summary>
            public override Msg Invoke(bool isAsc, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg5) =>
                Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.StructureChangedKind, 1, (isAsc ? Da.Shared.RevisionKeyDirection.Ascending : Da.Shared.RevisionKeyDirection.Descending));
        }

        /// Revised network second sort key
        [Serializable]
        internal sealed class IsSecondNetworkKey : FSharpFunc<Da.Shared.RevisionKey, bool> {
            public readonly TimelineModule.RevisionSortKeys sortKeys;
            internal IsSecondNetworkKey(TimelineModule.RevisionSortKeys sortKeys) { this.sortKeys = sortKeys; }
            /// <summary>
            /// Same structural match as IsFirstNetworkKey, against the key part of NetworkKey2.
            /// </summary>
            public override bool Invoke(Da.Shared.RevisionKey key) => key.Equals(sortKeys.NetworkRevised2.Item1, LanguagePrimitives.GenericEqualityComparer);
        }

        [Serializable]
        internal sealed class SecondNetworkKeyIndex<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, int> {
            internal static readonly SecondNetworkKeyIndex<T1, T2> Instance = new SecondNetworkKeyIndex<T1, T2>();
            /// <summary>
            /// Same lookup as FirstNetworkKeyIndex for the second key. It throws
            /// KeyNotFoundException when NetworkKey2's key is not in networkRevisedKeys.
            /// </summary>
            public override int Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg) =>
                ArrayModule.FindIndex(new IsSecondNetworkKey(tupledArg.Item2), networkRevisedKeys);
        }

        [Serializable]
        internal sealed class SelectSecondNetworkKey<T1, T2> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg> {
            internal static readonly SelectSecondNetworkKey<T1, T2> Instance = new SelectSecondNetworkKey<T1, T2>();
            /// <summary>
            /// Slot 2 routes the chosen key to the second sort position, and idx must index
            /// networkRevisedKeys.
            /// </summary>
            public override Msg Invoke(int idx, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg7) =>
                Msg.NewChangeRevisionSortKey(SyntheticEventKind.StructureChangedKind, 2, networkRevisedKeys[idx]);
        }

        [Serializable]
        internal sealed class IsSecondNetworkKeyAscending<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, bool> {
            internal static readonly IsSecondNetworkKeyAscending<T1, T2> Instance = new IsSecondNetworkKeyAscending<T1, T2>();
            /// <summary>
            /// Reads the direction stored with NetworkKey2.
            /// </summary>
            public override bool Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg) =>
                tupledArg.Item2.NetworkRevised2.Item2 == Da.Shared.RevisionKeyDirection.Ascending;
        }

        [Serializable]
        internal sealed class SetSecondNetworkKeyDirection<T1, T2> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg> {
            internal static readonly SetSecondNetworkKeyDirection<T1, T2> Instance = new SetSecondNetworkKeyDirection<T1, T2>();
            /// <summary>
            /// Slot 2 version of the direction setter: true gives Ascending and false gives
            /// Descending.
            /// </summary>
            public override Msg Invoke(bool isAsc, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg9) =>
                Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.StructureChangedKind, 2, (isAsc ? Da.Shared.RevisionKeyDirection.Ascending : Da.Shared.RevisionKeyDirection.Descending));
        }

        /// Revised network third sort key
        [Serializable]
        internal sealed class IsThirdNetworkKey : FSharpFunc<Da.Shared.RevisionKey, bool> {
            public readonly TimelineModule.RevisionSortKeys sortKeys;
            internal IsThirdNetworkKey(TimelineModule.RevisionSortKeys sortKeys) { this.sortKeys = sortKeys; }
            /// <summary>
            /// Matches against the key part of NetworkKey3.
            /// </summary>
            public override bool Invoke(Da.Shared.RevisionKey key) => key.Equals(sortKeys.NetworkRevised3.Item1, LanguagePrimitives.GenericEqualityComparer);
        }

        [Serializable]
        internal sealed class ThirdNetworkKeyIndex<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, int> {
            internal static readonly ThirdNetworkKeyIndex<T1, T2> Instance = new ThirdNetworkKeyIndex<T1, T2>();
            /// <summary>
            /// Locates the third key in networkRevisedKeys and throws KeyNotFoundException if it is
            /// absent.
            /// </summary>
            public override int Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg) =>
                ArrayModule.FindIndex(new IsThirdNetworkKey(tupledArg.Item2), networkRevisedKeys);
        }

        [Serializable]
        internal sealed class SelectThirdNetworkKey<T1, T2> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg> {
            internal static readonly SelectThirdNetworkKey<T1, T2> Instance = new SelectThirdNetworkKey<T1, T2>();
            /// <summary>
            /// Slot 3 routes the chosen key to the third sort position, and idx must index
            /// networkRevisedKeys.
            /// </summary>
            public override Msg Invoke(int idx, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg11) =>
                Msg.NewChangeRevisionSortKey(SyntheticEventKind.StructureChangedKind, 3, networkRevisedKeys[idx]);
        }

        [Serializable]
        internal sealed class IsThirdNetworkKeyAscending<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, bool> {
            internal static readonly IsThirdNetworkKeyAscending<T1, T2> Instance = new IsThirdNetworkKeyAscending<T1, T2>();
            /// <summary>
            /// Reads the direction stored with NetworkKey3.
            /// </summary>
            public override bool Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> tupledArg) =>
                tupledArg.Item2.NetworkRevised3.Item2 == Da.Shared.RevisionKeyDirection.Ascending;
        }

        [Serializable]
        internal sealed class SetThirdNetworkKeyDirection<T1, T2> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, Msg> {
            internal static readonly SetThirdNetworkKeyDirection<T1, T2> Instance = new SetThirdNetworkKeyDirection<T1, T2>();
            /// <summary>
            /// Slot 3 version of the direction setter.
            /// </summary>
            public override Msg Invoke(bool isAsc, Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg13) =>
                Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.StructureChangedKind, 3, (isAsc ? Da.Shared.RevisionKeyDirection.Ascending : Da.Shared.RevisionKeyDirection.Descending));
        }

        /// Calendar definition labels
        [Serializable]
        internal sealed class CalendarDefinitionRevisedKeyLabelsOf<T1, T2> : FSharpFunc<Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys>, string[]> {
            internal static readonly CalendarDefinitionRevisedKeyLabelsOf<T1, T2> Instance = new CalendarDefinitionRevisedKeyLabelsOf<T1, T2>();
            /// <summary>
            /// The argument is ignored, and calendarDefinitionRevisedKeyLabels is returned for
            /// every row.
            /// </summary>
            public override string[] Invoke(Tuple<Tuple<T1, T2>, TimelineModule.RevisionSortKeys> _arg14) => calendarDefinitionRevisedKeyLabels;
        }

        /// Calendar definition first sort key
        [Serializable]
        internal sealed class IsCalendarDefinitionKey : FSharpFunc<Da.Shared.RevisionKey, bool> {
            /// <summary>
            /// Holds the sort keys whose CalendarDefinitionKey1 is compared against.
            /// </summary>
            public readonly TimelineModule.RevisionSortKeys sortKeys;
            internal IsCalendarDefinitionKey(TimelineModule.RevisionSortKeys sortKeys) { this.sortKeys = sortKeys; }
            /// <summary>
            /// Compares only the key part of CalendarDefinitionKey1, using F# structural equality.
            /// </summary>
            public override bool Invoke(Da.Shared.RevisionKey key) => key.Equals(sortKeys.CalendarDefinitionRevised1.Item1, LanguagePrimitives.GenericEqualityComparer);
        }
    }
}

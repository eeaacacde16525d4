using System;
using Da.Shared;
using Elmish.WPF;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using RevisionSortKeys = Da.TimelineModule.RevisionSortKeys;

namespace Da
{
    public static partial class Program
    {
        [Serializable]
        internal sealed class ConstraintChanged2KeyMatches : FSharpFunc<RevisionKey, bool>
        {
            public RevisionSortKeys sortKeys;

            internal ConstraintChanged2KeyMatches(RevisionSortKeys sortKeys)
            {
                this.sortKeys = sortKeys;
            }

            public override bool Invoke(RevisionKey key) =>
                key.Equals(sortKeys.ConstraintRevised2.Item1, LanguagePrimitives.GenericEqualityComparer);
        }

        internal sealed partial class ActivityName1KeyIndex<a, b>
        {
            public override int Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> tupledArg) =>
                ArrayModule.FindIndex(new ActivityName1KeyMatches(tupledArg.Item2), Program.activityBeforeAfterFloatKeys);
        }

        /// <summary>
        /// The sort widgets of the revision lists (sub-model over the dataset and its RevisionSortKeys):
        /// per kind and slot, the key labels, the chosen key's index and whether it sorts ascending.
        /// </summary>
        public static FSharpList<Binding<Tuple<Tuple<T1, T2>, RevisionSortKeys>, Msg>> revisionSortKeyBindings<T1, T2>()
        {
            static Binding<Tuple<Tuple<T1, T2>, RevisionSortKeys>, Msg> labels(string name, FSharpFunc<Tuple<Tuple<T1, T2>, RevisionSortKeys>, string[]> get) =>
                Binding.oneWay<Tuple<Tuple<T1, T2>, RevisionSortKeys>, string[], Msg>(get).Invoke(name + "Labels");
            static Binding<Tuple<Tuple<T1, T2>, RevisionSortKeys>, Msg> index(string name, FSharpFunc<Tuple<Tuple<T1, T2>, RevisionSortKeys>, int> get,
                FSharpFunc<int, FSharpFunc<Tuple<Tuple<T1, T2>, RevisionSortKeys>, Msg>> set) =>
                Binding.twoWay<Tuple<Tuple<T1, T2>, RevisionSortKeys>, int, Msg>(get, set).Invoke(name + "KeyIndex");
            static Binding<Tuple<Tuple<T1, T2>, RevisionSortKeys>, Msg> ascending(string name, FSharpFunc<Tuple<Tuple<T1, T2>, RevisionSortKeys>, bool> get,
                FSharpFunc<bool, FSharpFunc<Tuple<Tuple<T1, T2>, RevisionSortKeys>, Msg>> set) =>
                Binding.twoWay<Tuple<Tuple<T1, T2>, RevisionSortKeys>, bool, Msg>(get, set).Invoke(name + "IsAscending");
            static FSharpFunc<Tuple<Tuple<T1, T2>, RevisionSortKeys>, TResult> f<TResult>(Func<Tuple<Tuple<T1, T2>, RevisionSortKeys>, TResult> get) =>
                FuncConvert.FromFunc(get);
            static FSharpFunc<TValue, FSharpFunc<Tuple<Tuple<T1, T2>, RevisionSortKeys>, Msg>> f2<TValue>(Func<TValue, Tuple<Tuple<T1, T2>, RevisionSortKeys>, Msg> set) =>
                FuncConvert.FromFunc(set);

            return ListModule.OfArray(new[]
            {
                labels("NetworkRevised", new NetworkRevisedKeyLabelsOf<T1, T2>()),
                index("NetworkRevised1", new FirstNetworkKeyIndex<T1, T2>(), new SelectFirstNetworkKey<T1, T2>()),
                ascending("NetworkRevised1", new IsFirstNetworkKeyAscending<T1, T2>(), new SetFirstNetworkKeyDirection<T1, T2>()),
                index("NetworkRevised2", new SecondNetworkKeyIndex<T1, T2>(), new SelectSecondNetworkKey<T1, T2>()),
                ascending("NetworkRevised2", new IsSecondNetworkKeyAscending<T1, T2>(), new SetSecondNetworkKeyDirection<T1, T2>()),
                index("NetworkRevised3", new ThirdNetworkKeyIndex<T1, T2>(), new SelectThirdNetworkKey<T1, T2>()),
                ascending("NetworkRevised3", new IsThirdNetworkKeyAscending<T1, T2>(), new SetThirdNetworkKeyDirection<T1, T2>()),
                labels("CalendarDefinitionRevised", new CalendarDefinitionRevisedKeyLabelsOf<T1, T2>()),
                index("ConstraintRevised2", new ConstraintChanged2KeyIndex<T1, T2>(), new ConstraintChanged2KeySelected<T1, T2>()),
                ascending("ConstraintRevised2", new ConstraintChanged2IsAscending<T1, T2>(), new ConstraintChanged2DirectionSelected<T1, T2>()),
                labels("ActualStartRevised", new ActualStartKeyLabels<T1, T2>()),
                index("ActualStartRevised1", new ActualStart1KeyIndex<T1, T2>(), new ActualStart1KeySelected<T1, T2>()),
                ascending("ActualStartRevised1", new ActualStart1IsAscending<T1, T2>(), new ActualStart1DirectionSelected<T1, T2>()),
                index("ActualStartRevised2", new ActualStart2KeyIndex<T1, T2>(), new ActualStart2KeySelected<T1, T2>()),
                ascending("ActualStartRevised2", new ActualStart2IsAscending<T1, T2>(), new ActualStart2DirectionSelected<T1, T2>()),
                labels("ActualFinishRevised", new ActualFinishKeyLabels<T1, T2>()),
                index("ActualFinishRevised1", new ActualFinish1KeyIndex<T1, T2>(), new ActualFinish1KeySelected<T1, T2>()),
                ascending("ActualFinishRevised1", new ActualFinish1IsAscending<T1, T2>(), new ActualFinish1DirectionSelected<T1, T2>()),
                index("ActualFinishRevised2", new ActualFinish2KeyIndex<T1, T2>(), new ActualFinish2KeySelected<T1, T2>()),
                ascending("ActualFinishRevised2", new ActualFinish2IsAscending<T1, T2>(), new ActualFinish2DirectionSelected<T1, T2>()),
                labels("RemainingDurationRevised", new ForecastDurationKeyLabels<T1, T2>()),
                index("RemainingDurationRevised1", new ForecastDuration1KeyIndex<T1, T2>(), new ForecastDuration1KeySelected<T1, T2>()),
                ascending("RemainingDurationRevised1", new ForecastDuration1IsAscending<T1, T2>(), new ForecastDuration1DirectionSelected<T1, T2>()),
                index("RemainingDurationRevised2", new ForecastDuration2KeyIndex<T1, T2>(), new ForecastDuration2KeySelected<T1, T2>()),
                ascending("RemainingDurationRevised2", new ForecastDuration2IsAscending<T1, T2>(), new ForecastDuration2DirectionSelected<T1, T2>()),
                index("RemainingDurationRevised3", new ForecastDuration3KeyIndex<T1, T2>(), new ForecastDuration3KeySelected<T1, T2>()),
                ascending("RemainingDurationRevised3", new ForecastDuration3IsAscending<T1, T2>(), new ForecastDuration3DirectionSelected<T1, T2>()),
                labels("SuspendResumeRevised", new SuspendResumeKeyLabels<T1, T2>()),
                index("SuspendResumeRevised1", new SuspendResume1KeyIndex<T1, T2>(), new SuspendResume1KeySelected<T1, T2>()),
                ascending("SuspendResumeRevised1", new SuspendResume1IsAscending<T1, T2>(), new SuspendResume1DirectionSelected<T1, T2>()),
                index("SuspendResumeRevised2", new SuspendResume2KeyIndex<T1, T2>(), new SuspendResume2KeySelected<T1, T2>()),
                ascending("SuspendResumeRevised2", new SuspendResume2IsAscending<T1, T2>(), new SuspendResume2DirectionSelected<T1, T2>()),
                labels("WbsAssignmentRevised", new ActivityWbsNodeKeyLabels<T1, T2>()),
                index("WbsAssignmentRevised1", new ActivityWbsNode1KeyIndex<T1, T2>(), new ActivityWbsNode1KeySelected<T1, T2>()),
                ascending("WbsAssignmentRevised1", new ActivityWbsNode1IsAscending<T1, T2>(), new ActivityWbsNode1DirectionSelected<T1, T2>()),
                index("WbsAssignmentRevised2", new ActivityWbsNode2KeyIndex<T1, T2>(), new ActivityWbsNode2KeySelected<T1, T2>()),
                ascending("WbsAssignmentRevised2", new ActivityWbsNode2IsAscending<T1, T2>(), new ActivityWbsNode2DirectionSelected<T1, T2>()),
                labels("ActivityRenamed", new ActivityNameKeyLabels<T1, T2>()),
                index("ActivityRenamed1", f(RevisionSortWidgetIdxOf<T1, T2>), f2<int>(ChangeActivityBeforeAfterFloatKeyIdx<T1, T2>)),
                ascending("ActivityRenamed1", f(ActivityBeforeAfterFloatKeyDirection<T1, T2>), f2<bool>(ChangeActivityBeforeAfterFloatDirection<T1, T2>)),
                index("ActivityRenamed2", f(RevisionSortWidgetIdx2Of<T1, T2>), f2<int>(ChangeActivityBeforeAfterFloatKeyIdx2<T1, T2>)),
                ascending("ActivityRenamed2", f(ActivityBeforeAfterFloatKeyDirection2<T1, T2>), f2<bool>(ChangeActivityBeforeAfterFloatDirection2<T1, T2>)),
                labels("LagRevised", f(RevisionSortKeyLabels_lag<T1, T2>)),
                index("LagRevised1", f(RevisionSortWidgetIdxOf_lag<T1, T2>), f2<int>(ChangeRevisionSortKey_lag<T1, T2>)),
                ascending("LagRevised1", f(RevisionSortKeyDirection_lag<T1, T2>), f2<bool>(ChangeRevisionSortDirection_lag<T1, T2>)),
                index("LagRevised2", f(RevisionSortWidgetIdx2Of_lag<T1, T2>), f2<int>(ChangeRevisionSortKey_lag2<T1, T2>)),
                ascending("LagRevised2", f(RevisionSortKeyDirection_lag2<T1, T2>), f2<bool>(ChangeRevisionSortDirection_lag2<T1, T2>)),
                index("LagRevised3", f(RevisionSortWidgetIdx3Of_lag<T1, T2>), f2<int>(ChangeRevisionSortKey_lag3<T1, T2>)),
                ascending("LagRevised3", f(RevisionSortKeyDirection_lag3<T1, T2>), f2<bool>(ChangeRevisionSortDirection_lag3<T1, T2>)),
            });
        }

        /// <summary>A WBS node's bindings (recursive over its children), for the annotation panel's tree.</summary>
        public static FSharpList<Binding<Tuple<T, WbsTrees.WbsNodeView>, Msg>> wbsNodeBindings<T>()
        {
            return ListModule.OfArray(new[]
            {
                Binding.oneWay<Tuple<T, WbsTrees.WbsNodeView>, string, Msg>(WbsNodeActivityId<T>.Instance).Invoke("WbsNodeActivityId"),
                Binding.twoWay<Tuple<T, WbsTrees.WbsNodeView>, bool, Msg>(WbsNodeIsExpanded<T>.Instance, WbsNodeSetExpansion<T>.Instance).Invoke("WbsNodeIsExpanded"),
                Binding.cmd<Tuple<T, WbsTrees.WbsNodeView>, Msg>(WbsNodeToggleExpansion<T>.Instance).Invoke("WbsNodeToggleExpansion"),
                Binding.oneWay<Tuple<T, WbsTrees.WbsNodeView>, WbsTrees.WbsNodeViewModel, Msg>(WbsNodeData<T>.Instance).Invoke("WbsNodeData"),
                Binding.subModelSeq<Tuple<T, WbsTrees.WbsNodeView>, FSharpList<WbsTrees.WbsNodeView>, WbsTrees.WbsNodeView, Tuple<T, WbsTrees.WbsNodeView>, int, Msg, Msg>(
                    WbsNodeChildren<T>.Instance, WbsChildBindingModel<T>.Instance, WbsNodeId<T>.Instance, WbsChildMsg.Instance, WbsNodeBindingsOf<T>.Instance).Invoke("WbsNodeChildren"),
                Binding.oneWay<Tuple<T, WbsTrees.WbsNodeView>, int, Msg>(WbsNodeLevel<T>.Instance).Invoke("WbsNodeLevel"),
            });
        }
    }
}

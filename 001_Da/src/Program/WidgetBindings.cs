/*
 * Binding helpers that connect view widgets to the Elmish model. The getters read sort keys or
 * timeline state from the (model, state) tuple and turn them into widget values such as an index,
 * a bool, dates or a slider step. The setters turn widget input back into a `Msg` for the update
 * loop. Sort slots are numbered 1 to 3 within an event kind. The static arrays
 * `activityBeforeAfterFloatKeys`, `lagChangedKeys` and `partitionSchemes` map between widget
 * indices and key values, so each getter and its setter index the same array.
 */
using System;
using System.Windows;
using Elmish;
using Framework;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Da.Shared;
using Da.Views;
using static Da.TimelineModule;
using Elmish.WPF;
using Timer = System.Timers.Timer;
using TwoTuple = System.Tuple<object, object>;
using Controls;

namespace Da
{
    public static partial class Program
    {
#pragma warning disable CS0169, IDE0060
        /// <summary>
        /// Reads `activityNameChangedKey1` and finds its key in `activityBeforeAfterFloatKeys`.
        /// `Array.FindIndex` returns -1 when the key is not in the array, so the widget then shows
        /// no selection.
        /// </summary>
        static int RevisionSortWidgetIdxOf<TModel, TAnnotations>(Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => Array.FindIndex(activityBeforeAfterFloatKeys, key => key.Equals(_.Item2.ActivityRenamed1.Item1));
        /// <summary>
        /// `idx` must be a valid position in `activityBeforeAfterFloatKeys`. The message targets
        /// slot 1 of `ActivityNameChangedKind`.
        /// </summary>
        static Msg ChangeActivityBeforeAfterFloatKeyIdx<TModel, TAnnotations>(int idx, Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => Msg.NewChangeRevisionSortKey(SyntheticEventKind.ActivityNameChangedKind, 1, activityBeforeAfterFloatKeys[idx]);
        /// <summary>
        /// Gives true only for `Ascending`. Any other direction shows as false (descending).
        /// </summary>
        static bool ActivityBeforeAfterFloatKeyDirection<TModel, TAnnotations>(Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => _.Item2.ActivityRenamed1.Item2.Equals(RevisionKeyDirection.Ascending);
        /// <summary>
        /// The inverse of the getter above: true sends `Ascending` and false sends `Descending`,
        /// for slot 1.
        /// </summary>
        static Msg ChangeActivityBeforeAfterFloatDirection<TModel, TAnnotations>(bool isAsc, Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActivityNameChangedKind, 1, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
        
        /// <summary>
        /// Same lookup as slot 1, but reads `activityNameChangedKey2`. The setters below send slot
        /// number 2.
        /// </summary>
        static int RevisionSortWidgetIdx2Of<TModel, TAnnotations>(Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => Array.FindIndex(activityBeforeAfterFloatKeys, key => key.Equals(_.Item2.ActivityRenamed2.Item1));
        static Msg ChangeActivityBeforeAfterFloatKeyIdx2<TModel, TAnnotations>(int idx, Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => Msg.NewChangeRevisionSortKey(SyntheticEventKind.ActivityNameChangedKind, 2, activityBeforeAfterFloatKeys[idx]);
        static bool ActivityBeforeAfterFloatKeyDirection2<TModel, TAnnotations>(Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => _.Item2.ActivityRenamed2.Item2.Equals(RevisionKeyDirection.Ascending);
        static Msg ChangeActivityBeforeAfterFloatDirection2<TModel, TAnnotations>(bool isAsc, Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActivityNameChangedKind, 2, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);

        /// <summary>
        /// Lag changes have three sort slots. Each slot repeats this four-part pattern: index
        /// getter, key setter, direction getter and direction setter.
        /// </summary>
        static int RevisionSortWidgetIdxOf_lag<TModel, TAnnotations>(Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => Array.FindIndex(lagChangedKeys, key => key.Equals(_.Item2.LagRevised1.Item1));
        /// <summary>
        /// `idx` must be a valid position in `lagChangedKeys`.
        /// </summary>
        static Msg ChangeRevisionSortKey_lag<TModel, TAnnotations>(int idx, Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => Msg.NewChangeRevisionSortKey(SyntheticEventKind.LagChangedKind, 1, lagChangedKeys[idx]);
        static bool RevisionSortKeyDirection_lag<TModel, TAnnotations>(Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => _.Item2.LagRevised1.Item2.Equals(RevisionKeyDirection.Ascending);
        static Msg ChangeRevisionSortDirection_lag<TModel, TAnnotations>(bool isAsc, Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.LagChangedKind, 1, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
        /// <summary>
        /// Second lag slot: reads `lagChangedKey2` and searches the same `lagChangedKeys` array.
        /// </summary>
        static int RevisionSortWidgetIdx2Of_lag<TModel, TAnnotations>(Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => Array.FindIndex(lagChangedKeys, key => key.Equals(_.Item2.LagRevised2.Item1));
        static Msg ChangeRevisionSortKey_lag2<TModel, TAnnotations>(int idx, Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => Msg.NewChangeRevisionSortKey(SyntheticEventKind.LagChangedKind, 2, lagChangedKeys[idx]);
        static bool RevisionSortKeyDirection_lag2<TModel, TAnnotations>(Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => _.Item2.LagRevised2.Item2.Equals(RevisionKeyDirection.Ascending);
        static Msg ChangeRevisionSortDirection_lag2<TModel, TAnnotations>(bool isAsc, Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.LagChangedKind, 2, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
        /// <summary>
        /// Third lag slot: reads `lagChangedKey3`.
        /// </summary>
        static int RevisionSortWidgetIdx3Of_lag<TModel, TAnnotations>(Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => Array.FindIndex(lagChangedKeys, key => key.Equals(_.Item2.LagRevised3.Item1));
        static Msg ChangeRevisionSortKey_lag3<TModel, TAnnotations>(int idx, Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => Msg.NewChangeRevisionSortKey(SyntheticEventKind.LagChangedKind, 3, lagChangedKeys[idx]);
        static bool RevisionSortKeyDirection_lag3<TModel, TAnnotations>(Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => _.Item2.LagRevised3.Item2.Equals(RevisionKeyDirection.Ascending);
        static Msg ChangeRevisionSortDirection_lag3<TModel, TAnnotations>(bool isAsc, Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.LagChangedKind, 3, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
        /// <summary>
        /// Every lag slot gets the same label array. The tuple argument is ignored.
        /// </summary>
        static string[] RevisionSortKeyLabels_lag<TModel, TAnnotations>(Tuple<Tuple<TModel, TAnnotations>, RevisionSortKeys> _) => lagChangedKeyLabels;

        /// <summary>
        /// The timeline range starts at the baseline data date.
        /// </summary>
        static DateTime TimeRangeFromDate(Tuple<Model, Annotations.SimulationModel> _) => _.Item2.unifiedSchedule.cwt.AddMinutes(_.Item2.partitioned.unified.snapshots.rawArrayUnsafe[0].dataDate);
        /// <summary>
        /// The range ends at the target data date.
        /// </summary>
        static DateTime TimeRangeToDate(Tuple<Model, Annotations.SimulationModel> _) => _.Item2.unifiedSchedule.cwt.AddMinutes(_.Item2.partitioned.unified.snapshots.rawArrayUnsafe[_.Item2.partitioned.unified.snapshots.rawArrayUnsafe.Length - 1].dataDate);
        /// <summary>
        /// The slider step is the reciprocal of `maxPushPullSize`. A size of zero is treated as 1
        /// so there is no division by zero. For example, size 4 gives 0.25 and size 0 gives 1.0.
        /// </summary>
        static double Step(Tuple<Model, Annotations.SimulationModel> _) => 1.0 / (_.Item2.partitioned.timeline.maxPushPullSize == 0 ? 1.0 : _.Item2.partitioned.timeline.maxPushPullSize);
        static TimelinePartitionScheme[] PartitionUnitLabels(Tuple<Model, Annotations.SimulationModel> _) => partitionSchemes;
        /// <summary>
        /// Gives -1 when the current scheme is not found in `partitionSchemes`.
        /// </summary>
        static int PartitionUnitLabelIdx(Tuple<Model, Annotations.SimulationModel> _) => Array.FindIndex(partitionSchemes, mode => mode.Equals(_.Item2.partitioned.timeline.partitionScheme));
        static Msg ChangePartitionUnit(int idx, Tuple<Model, Annotations.SimulationModel> _)
        {
            // -1 means no selection, for example after a failed `FindIndex`. It returns `NoOp`
            // rather than indexing the array with -1.
            if (idx == -1) return Msg.NoOp;
            return Msg.NewSetPartitionScheme(partitionSchemes[idx]);
        }
        /// <summary>
        /// Uses the previous nodes from `getTwoPrevNodes` to build a selection message. Scrolling
        /// is done directly on the list reference, as a side effect outside the message loop.
        /// </summary>
        static Msg AlignTimelineList(Tuple<Model, Annotations.SimulationModel> _)
        {
            var prevNodes = getTwoPrevNodes(_.Item1.timelineListBox, _.Item2);
            if (prevNodes.IsSome && prevNodes.Value.Length > 0)
            {
                // With only one previous node, the list is first scrolled to the top before the
                // selection is requested.
                if (prevNodes.Value.Length == 1)
                    _.Item1.timelineListBox.ScrollToTop();

                // Requests selection of the first previous node's row. The first request field is
                // `ValueNone` and the offset mode is `MoveDown`.
                return Msg.NewSelectTimelineNode(FSharpValueOption<ValueTuple<FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode>>.NewValueSome(new ValueTuple<FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode>(FSharpValueOption<int>.ValueNone, prevNodes.Value[0].key, SuperListBoxSelectionOffsetMode.MoveDown)));
            }
            // Reached when `getTwoPrevNodes` gives no value or an empty array. The list is
            // scrolled to the top and the model stays unchanged.
            _.Item1.timelineListBox.ScrollToTop();
            return Msg.NoOp;
        }

#pragma warning restore
    }
}

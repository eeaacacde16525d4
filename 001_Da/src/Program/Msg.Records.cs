/*
 * Declares the message cases as positional records nested in the partial Msg record, each deriving
 * from Msg so a handler can branch on the concrete type. Empty records carry no data, while the
 * rest expose their payload as primary-constructor properties. FSharpValueOption marks an optional
 * value with ValueNone rather than null, and records compare by value over their properties.
 */
using Controls;
using Da.Shared;
using DelayCalculation;
using Microsoft.FSharp.Core;
using static Da.Program;
using System;
using System.Collections.Immutable;
using System.Linq.Expressions;

namespace Da
{
    public static partial class Program
    {
        public partial record Msg
        {
            public record None() : Msg;
            public record SelectScreen(Screen Item) : Msg;
            /// <summary>
            /// The payload is doubly optional: ValueNone carries no selection, and inside ValueSome
            /// the tuple's first int may itself be absent.
            /// </summary>
            public record SelectTimelineNode(FSharpValueOption<(FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode)> Item) : Msg;

            public record SetLabelsMode(LabelsMode Item) : Msg;
            public record SetColorsMode(ColorsMode Item) : Msg;
            public record SetIsLegendPaneExpanded(bool Item) : Msg;
            public record SetPartitionScheme(TimelinePartitionScheme Item) : Msg;
            public record SetShowDelayAnnotations(bool Item) : Msg;

            /// <summary>
            /// Turns on or off the display of near-critical-links in the network diagram. Relevant only when network
            /// calcs are active, otherwise irrelevant.
            /// </summary>
            public partial record SetShowNearCritical(bool Item) : Msg;

            public record SetNearCriticalThreshold(double Item) : Msg;
            public record SetNodeExpansion(NetworkNodeExpansion Item1, NodeExpansionSetting Item2) : Msg;
            /// <summary>
            /// The parameters are named, so the properties are isActive and openSearchAutomatically
            /// rather than Item1 and Item2.
            /// </summary>
            public record SetIsFindActive(IsActive isActive, bool openSearchAutomatically) : Msg;
            public record SetActivityToFind(FSharpValueOption<ElementHandle> Item) : Msg;
            public record SetTargetActivityView(ElementHandle Item) : Msg;
            public record EditNearCritical(double Item) : Msg;
            /// <summary>
            /// This case shares its payload type with ReanalysisCompletedAfterNearCriticalEdit, so
            /// only the case type tells which action started the reanalysis.
            /// </summary>
            public record ReanalysisCompletedAfterTargetChanged(ReanalysisOfNetworkOnTargetChange Item) : Msg;
            public record ReanalysisCompletedAfterNearCriticalEdit(ReanalysisOfNetworkOnTargetChange Item) : Msg;
            public record SelectNetworkNode(int Item) : Msg;
            public record SetAnnotationPages(AnnotationPage[] Item) : Msg;
            public record GoToNetworkActivity(FSharpValueOption<int> Item) : Msg;
            public record GoToGanttActivity(FSharpValueOption<int> Item) : Msg;
            public record GoToReportSection(int sectionId) : Msg;

            /// <summary>
            /// The global:: prefix is needed because this nested record is also named
            /// DatasetManagement and would otherwise hide the outer name.
            /// </summary>
            public record DatasetManagement (global::Da.DatasetManagement.Msg Item) : Msg;
            public record DatasetInitialized(TimeSpan Item1, string Item2, ScheduleInputsOutputsCache Item3, PartitionedDataset Item4) : Msg;
            public record CancelDatasetProcessing(RestorationStep Item) : Msg;
            public record ToggleSchedulingIntervalLegend() : Msg;
            public record ToggleMilestonesLegend() : Msg;
            public record ShowHelpWindow() : Msg;
            public record ShowPresentationHelpWindow() : Msg;
            public record CancelRestoration() : Msg;
            public record ShowDataDateChangesHelpWindow() : Msg;
            public record ToggleContextualOverlay() : Msg;
            public record TogglePresentationReportView() : Msg;
            public record ResetDataDateChanges() : Msg;
            /// <summary>
            /// Record equality compares the delegate with Delegate.Equals, so messages built from
            /// separate lambdas are unequal even when the lambdas read the same field.
            /// </summary>
            public record ChangeRevisionSortKey(
                OutputsTableSortColumn Item1,
                StrongEntityNumber keyNumber,
                Func<SingleDataDateRecord, IComparable> Item3)
                : Msg;
            public record ChangeRevisionSortKeyDirection(
                OutputsTableSortColumn Item1,
                StrongEntityNumber keyNumber,
                SortDirection Item3)
                : Msg;

            /// <summary>
            /// Exception does not override Equals, so two of these messages are equal only when
            /// they hold the same exception instance.
            /// </summary>
            public record ErrorOccurred(Exception Item) : Msg;
        }
    }
}

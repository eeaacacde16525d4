/*
 * Defines two tagged case types, each held as a numeric tag plus subclasses that carry data:
 * RestorationStep, whose cases compare by tag and then by payload, and Msg, a message type whose
 * parameterless cases are shared singletons and whose data cases are built by New* factories. Case
 * checks such as IsOpenDataset test the case number, so each factory's subclass and each singleton
 * must use the number its Is* property expects.
 */
using System;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class Program
    {
        public partial class RestorationStep : IEquatable<RestorationStep>
        {
            /// <summary>
            /// Compares by case tag first, then by payload for the two data-carrying cases; any
            /// other pair with matching tags counts as equal.
            /// </summary>
            public bool Equals(RestorationStep obj)
            {
                if (obj is null)
                    return false;
                // Different tags mean different cases, so e.g. RestorePrevTitle (tag 1) against
                // RestoreBackwardPassTarget (tag 2) returns false here before any payload is read.
                if (_tag != obj._tag)
                    return false;

                // The static string.Equals is ordinal and treats two null titles as equal, so
                // RestorePrevTitle("A") against RestorePrevTitle("A") yields true.
                if (this is RestorePrevTitle title && obj is RestorePrevTitle otherTitle)
                    return string.Equals(title.Item, otherTitle.Item);

                // Both parts must match; equal targets with different element handles give false.
                if (this is RestoreBackwardPassTarget target && obj is RestoreBackwardPassTarget otherTarget)
                    return target.Item1.Equals(otherTarget.Item1) && target.Item2.Equals(otherTarget.Item2);

                // Reached only when tags match and neither payload case applied, so cases without
                // data are equal by tag alone.
                return true;
            }

            /// <summary>
            /// Sealed so subclasses cannot replace this; any object that is not a RestorationStep,
            /// including null, gives false.
            /// </summary>
            public sealed override bool Equals(object obj) =>
                obj is RestorationStep step && Equals(step);

            [Serializable]
            public class RestorePrevTitle : RestorationStep
            {
                internal readonly string item;

                /// <summary>
                /// Passes tag 1 to the base, the value Equals compares before reading the title.
                /// </summary>
                internal RestorePrevTitle(string item) : base(1)
                {
                    this.item = item;
                }

                public string Item => item;
            }

            [Serializable]
            public class RestoreBackwardPassTarget : RestorationStep
            {
                internal readonly SchedulingEngine.BackwardPassTarget item1;
                internal readonly Da.Shared.ElementHandle item2;

                /// <summary>
                /// Passes tag 2 to the base; both parts are stored unchanged and compared pairwise
                /// in Equals.
                /// </summary>
                internal RestoreBackwardPassTarget(SchedulingEngine.BackwardPassTarget item1, Da.Shared.ElementHandle item2) : base(2)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                public SchedulingEngine.BackwardPassTarget Item1 => item1;

                public Da.Shared.ElementHandle Item2 => item2;
            }
        }

        [Serializable]
        public partial class Msg : IEquatable<Msg>, System.Collections.IStructuralEquatable
        {
            /// <summary>
            /// Case number fixed at construction; the static instances below and the subclasses
            /// built by New* factories each supply their own.
            /// </summary>
            internal readonly int _tag;

            /// <summary>
            /// One shared instance per parameterless case, so the matching static property returns
            /// the same object on every call.
            /// </summary>
            internal static readonly Msg _unique_CheckLicense = new Msg(0);
            internal static readonly Msg _unique_ManageLicense = new Msg(1);
            internal static readonly Msg _unique_ChangeReportingSetting = new Msg(2);
            internal static readonly Msg _unique_OpenDataset = new Msg(3);
            internal static readonly Msg _unique_StartNearCriticalEdit = new Msg(21);
            internal static readonly Msg _unique_CancelNearCriticalEdit = new Msg(23);
            internal static readonly Msg _unique_SubmitNearCriticalEdit = new Msg(24);
            internal static readonly Msg _unique_ClearNearCritical = new Msg(25);
            internal static readonly Msg _unique_PrevAnnotationPage = new Msg(30);
            internal static readonly Msg _unique_NextAnnotationPage = new Msg(31);
            internal static readonly Msg _unique_FlushLogs = new Msg(36);
            internal static readonly Msg _unique_FlushLogsCompleted = new Msg(37);
            internal static readonly Msg _unique_Exit = new Msg(38);
            internal static readonly Msg _unique_ShutDown = new Msg(39);
            /// <summary>
            /// NoOp uses case number 41; the singleton numbers skip the ranges that the
            /// data-carrying cases use.
            /// </summary>
            internal static readonly Msg _unique_NoOp = new Msg(41);

            /// <summary>
            /// Internal so only this type and its subclasses choose case numbers; a wrong number
            /// would make the Is* checks misreport the case.
            /// </summary>
            internal Msg(int _tag)
            {
                this._tag = _tag;
            }

            public static Msg CheckLicense => _unique_CheckLicense;

            public bool IsCheckLicense => Tag == 0;

            public static Msg ManageLicense => _unique_ManageLicense;

            public bool IsManageLicense => Tag == 1;

            public static Msg ChangeReportingSetting => _unique_ChangeReportingSetting;

            public bool IsChangeReportingSetting => Tag == 2;

            public static Msg OpenDataset => _unique_OpenDataset;

            public bool IsOpenDataset => Tag == 3;

            /// <summary>
            /// Each New* factory allocates a fresh subclass instance, unlike the singleton cases
            /// above.
            /// </summary>
            public static Msg NewDatasetManagement(Da.DatasetManagement.Msg item) =>
                new DatasetManagement(item);

            public bool IsDatasetManagement => Tag == 4;

            /// <summary>
            /// Carries four values together: a TimeSpan, a string, a cache and a partitioned
            /// dataset, in that order.
            /// </summary>
            public static Msg NewDatasetInitialized(TimeSpan item1, string item2, DelayCalculation.ScheduleInputsOutputsCache item3, DelayCalculation.PartitionedDataset item4) =>
                new DatasetInitialized(item1, item2, item3, item4);

            public bool IsDatasetInitialized => Tag == 5;

            /// <summary>
            /// Carries a RestorationStep, so its payload equality follows the tag-then-payload rule
            /// of RestorationStep.Equals.
            /// </summary>
            public static Msg NewCancelDatasetProcessing(RestorationStep item) =>
                new CancelDatasetProcessing(item);

            public bool IsCancelDatasetProcessing => Tag == 6;

            /// <summary>
            /// The payload is a FSharpValueOption wrapping a tuple whose first element is itself
            /// optional, so callers can send no selection at all or a selection without that first
            /// value.
            /// </summary>
            public static Msg NewSelectTimelineNode(FSharpValueOption<(FSharpValueOption<int>, int, Controls.SuperListBoxSelectionOffsetMode)> item) =>
                new SelectTimelineNode(item);

            public bool IsSelectTimelineNode => Tag == 7;

            public static Msg NewSelectScreen(Da.Shared.Screen item) =>
                new SelectScreen(item);

            public bool IsSelectScreen => Tag == 8;

            public static Msg NewGoToReportSection(int _sectionId) =>
                new GoToReportSection(_sectionId);

            public bool IsGoToReportSection => Tag == 9;

            public static Msg NewSetLabelsMode(Da.Shared.LabelsMode item) =>
                new SetLabelsMode(item);

            public bool IsSetLabelsMode => Tag == 10;

            public static Msg NewSetColorsMode(Da.Shared.ColorsMode item) =>
                new SetColorsMode(item);

            public bool IsSetColorsMode => Tag == 11;

            public static Msg NewSetIsLegendPaneExpanded(bool item) =>
                new SetIsLegendPaneExpanded(item);

            public bool IsSetIsLegendPaneExpanded => Tag == 12;

            public static Msg NewSetPartitionScheme(Da.Shared.TimelinePartitionScheme item) =>
                new SetPartitionScheme(item);

            public bool IsSetPartitionScheme => Tag == 13;

            public static Msg NewSetShowDelayAnnotations(bool item) =>
                new SetShowDelayAnnotations(item);

            public bool IsSetShowDelayAnnotations => Tag == 14;

            public static Msg NewSetShowNearCritical(bool item) =>
                new SetShowNearCritical(item);

            public bool IsSetShowNearCritical => Tag == 15;

            public static Msg NewSetNearCriticalThreshold(int item) =>
                new SetNearCriticalThreshold(item);

            public bool IsSetNearCriticalThreshold => Tag == 16;

            public static Msg NewSetNodeExpansion(int item1, bool item2) =>
                new SetNodeExpansion(item1, item2);

            public bool IsSetNodeExpansion => Tag == 17;

            /// <summary>
            /// The two flags are kept as separate positional values; swapping arguments would still
            /// compile.
            /// </summary>
            public static Msg NewSetIsFindActive(bool _isActive, bool _openSearchAutomatically) =>
                new SetIsFindActive(_isActive, _openSearchAutomatically);

            public bool IsSetIsFindActive => Tag == 18;

            public static Msg NewSetActivityToFind(FSharpValueOption<Da.Shared.ElementHandle> item) =>
                new SetActivityToFind(item);

            public bool IsSetActivityToFind => Tag == 19;

            /// <summary>
            /// Unlike SetActivityToFind, this takes a plain element handle rather than an optional
            /// one.
            /// </summary>
            public static Msg NewSetTargetActivityView(Da.Shared.ElementHandle item) =>
                new SetTargetActivityView(item);

            public bool IsSetTargetActivityView => Tag == 20;
        }
    }
}

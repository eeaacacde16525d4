using System;
using System.Collections;
using Da.Shared;
using Microsoft.FSharp.Core;

// Annotations' helpers: SimulationSettings' compare continuations, the empty description and
// line items of the empty node details, the list-section constructor, the line items of activity
// lists, and the closures that turn an event's minutes into the dates and texts of its callout.
namespace Da
{
    public static partial class Annotations
    {
        /// <summary>SimulationSettings.CompareTo after the target: num when the targets differ, else the other fields in order.</summary>
        internal static int compareSimulationSettingsFromTargetHandleIfTied(SimulationSettings _this, SimulationSettings obj, int num, Unit unitVar)
        {
            if (num > 0)
            {
                return num;
            }
            ElementHandle targetHandle = _this._targetHandle;
            int num2 = targetHandle.CompareTo(obj._targetHandle);
            if (num2 != 0)
            {
                return num2;
            }
            int num3 = _this._isEditingNearCritical.CompareTo(obj._isEditingNearCritical);
            if (num3 != 0)
            {
                return num3;
            }
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, _this._nearCriticalMaxDays, obj._nearCriticalMaxDays);
        }

        /// <summary>SimulationSettings.CompareTo(obj, comp): the fields in order, through comp.</summary>
        internal static int compareSimulationSettingsWithComparer(IComparer comp, SimulationSettings _this, SimulationSettings other, Unit unitVar)
        {
            int num = _this._target.CompareTo((object)other._target, comp);
            if (num != 0)
            {
                return num;
            }
            ElementHandle targetHandle = _this._targetHandle;
            num = targetHandle.CompareTo((object)other._targetHandle, comp);
            if (num != 0)
            {
                return num;
            }
            num = _this._isEditingNearCritical.CompareTo(other._isEditingNearCritical);
            if (num != 0)
            {
                return num;
            }
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, _this._nearCriticalMaxDays, other._nearCriticalMaxDays);
        }

        public static partial class TimelineNodeDetailsModule
        {
            internal sealed partial class SingleListSection<T>
            {
                internal SingleListSection(T[] elements)
                {
                    this.elements = elements;
                }
            }

            [Serializable]
            internal sealed class EmptyTimelineEventDescription : ITimelineEventDescription
            {
            }

            [Serializable]
            internal sealed class EmptyTimelineEventLineItems : ITimelineEventLineItems
            {
            }

            /// <summary>A row of an activities list: the activity.</summary>
            [Serializable]
            public class ActivityLineItem
            {
                internal Types.GlobalActivityView activityView;

                public ActivityLineItem(Types.GlobalActivityView activityView)
                {
                    this.activityView = activityView;
                }
            }

            /// <summary>A row of an activity-delays list: the activity.</summary>
            [Serializable]
            public class ActivityOrDelayLineItem
            {
                internal Types.GlobalActivityView activityView;

                public ActivityOrDelayLineItem(Types.GlobalActivityView activityView)
                {
                    this.activityView = activityView;
                }
            }

            [Serializable]
            internal sealed class ActualStartFromDate : FSharpFunc<int, DateTime>
            {
                public DateTime maxDate;

                internal ActualStartFromDate(DateTime maxDate) { this.maxDate = maxDate; }

                public override DateTime Invoke(int x) => maxDate.AddMinutes(x);
            }

            [Serializable]
            internal sealed class ActualStartToDate : FSharpFunc<int, DateTime>
            {
                public DateTime maxDate;

                internal ActualStartToDate(DateTime maxDate) { this.maxDate = maxDate; }

                public override DateTime Invoke(int x) => maxDate.AddMinutes(x);
            }

            [Serializable]
            internal sealed class ActualFinishFromDate : FSharpFunc<int, DateTime>
            {
                public DateTime maxDate;

                internal ActualFinishFromDate(DateTime maxDate) { this.maxDate = maxDate; }

                public override DateTime Invoke(int x) => maxDate.AddMinutes(x);
            }

            [Serializable]
            internal sealed class ActualFinishToDate : FSharpFunc<int, DateTime>
            {
                public DateTime maxDate;

                internal ActualFinishToDate(DateTime maxDate) { this.maxDate = maxDate; }

                public override DateTime Invoke(int x) => maxDate.AddMinutes(x);
            }

            [Serializable]
            internal sealed class SuspendFromText : FSharpFunc<int, string>
            {
                public DateTime maxDate;

                internal SuspendFromText(DateTime maxDate) { this.maxDate = maxDate; }

                public override string Invoke(int x) => Shared.Helpers.getNiceDateTimeStringWithYear(maxDate.AddMinutes(x));
            }

            [Serializable]
            internal sealed class SuspendToText : FSharpFunc<int, string>
            {
                public DateTime maxDate;

                internal SuspendToText(DateTime maxDate) { this.maxDate = maxDate; }

                public override string Invoke(int x) => Shared.Helpers.getNiceDateTimeStringWithYear(maxDate.AddMinutes(x));
            }

            [Serializable]
            internal sealed class ResumeFromText : FSharpFunc<int, string>
            {
                public DateTime maxDate;

                internal ResumeFromText(DateTime maxDate) { this.maxDate = maxDate; }

                public override string Invoke(int x) => Shared.Helpers.getNiceDateTimeStringWithYear(maxDate.AddMinutes(x));
            }

            [Serializable]
            internal sealed class ResumeToText : FSharpFunc<int, string>
            {
                public DateTime maxDate;

                internal ResumeToText(DateTime maxDate) { this.maxDate = maxDate; }

                public override string Invoke(int x) => Shared.Helpers.getNiceDateTimeStringWithYear(maxDate.AddMinutes(x));
            }
        }
    }
}

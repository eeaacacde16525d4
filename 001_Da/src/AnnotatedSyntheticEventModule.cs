/*
 * Relates AnnotatedSyntheticEvent values in three ways, all keyed on the union tag, which runs
 * from 0 to 13. areSameEventType checks only that both events are the same case. getKind maps a
 * case to its SyntheticEventKind. haveSameKindAndTarget also requires one identifying field of the
 * two events to match. None of them read anything beyond the tag and that one field, so the rest
 * of each event's content is ignored.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;

namespace Da
{
    public static class AnnotatedSyntheticEventModule
    {
        /// <summary>
        /// Two events of the same case match even if everything else in them differs; for tags 0 to
        /// 13 the result equals event1.Tag == event2.Tag.
        /// </summary>
        public static bool areSameEventType(AnnotatedSyntheticEvent event1, AnnotatedSyntheticEvent event2)
        {
            {
                // The tuple only groups both events for the switch; ValueTuple is a struct, so
                // nothing is allocated on the heap.
                var matchValue = new ValueTuple<AnnotatedSyntheticEvent, AnnotatedSyntheticEvent>(event1, event2);
                switch (matchValue.Item1.Tag)
                {
                    case 0:
                        return matchValue.Item2.Tag == 0;
                    case 1:
                        return matchValue.Item2.Tag == 1;
                    case 2:
                        return matchValue.Item2.Tag == 2;
                    case 3:
                        return matchValue.Item2.Tag == 3;
                    case 4:
                        return matchValue.Item2.Tag == 4;
                    case 5:
                        return matchValue.Item2.Tag == 5;
                    case 6:
                        return matchValue.Item2.Tag == 6;
                    case 7:
                        return matchValue.Item2.Tag == 7;
                    case 8:
                        return matchValue.Item2.Tag == 8;
                    case 9:
                        return matchValue.Item2.Tag == 9;
                    case 10:
                        return matchValue.Item2.Tag == 10;
                    case 11:
                        return matchValue.Item2.Tag == 11;
                    case 12:
                        return matchValue.Item2.Tag == 12;
                    // Handles tag 13 and also any tag above 13, comparing event2's tag against 13
                    // in either case.
                    default:
                        return matchValue.Item2.Tag == 13;
                }
            }
        }

        /// <summary>
        /// The mapping follows tag order: tag 2 gives CalendarEditedKind, tag 8
        /// ForecastDurationChangedKind and tag 12 LagChangedKind.
        /// </summary>
        public static SyntheticEventKind getKind(AnnotatedSyntheticEvent syntheticEvent)
        {
            switch (syntheticEvent.Tag)
            {
                case 0:
                    return SyntheticEventKind.StructureChangedKind;
                case 1:
                    return SyntheticEventKind.StructureInvertedKind;
                case 2:
                    return SyntheticEventKind.CalendarEditedKind;
                case 3:
                    return SyntheticEventKind.CalendarReassignedKind;
                case 4:
                    return SyntheticEventKind.ActivityTypeChangedKind;
                case 5:
                    return SyntheticEventKind.ConstraintChangedKind;
                case 6:
                    return SyntheticEventKind.ActualStartImproperlyChangedKind;
                case 7:
                    return SyntheticEventKind.ActualFinishImproperlyChangedKind;
                case 8:
                    return SyntheticEventKind.ForecastDurationChangedKind;
                case 9:
                    return SyntheticEventKind.SuspendResumeChangedKind;
                case 10:
                    return SyntheticEventKind.ActivityWbsNodeChangedKind;
                case 11:
                    return SyntheticEventKind.ActivityNameChangedKind;
                case 12:
                    return SyntheticEventKind.LagChangedKind;
                default:
                    // Tag 13 and any unlisted tag end up here as WbsNodeNameChangedKind.
                    return SyntheticEventKind.WbsNodeNameChangedKind;
            }
        }

        public static bool haveSameKindAndTarget(AnnotatedSyntheticEvent event1, AnnotatedSyntheticEvent event2)
        {
            {
                var matchValue = new ValueTuple<AnnotatedSyntheticEvent, AnnotatedSyntheticEvent>(event1, event2);
                switch (matchValue.Item1.Tag)
                {
                    case 0:
                        if (matchValue.Item2.Tag == 0)
                        {
                            // These casts succeed because the tag check above has already
                            // established that both events are the AnnotatedStructureChanged case.
                            var second = ((AnnotatedSyntheticEvent.AnnotatedStructureChanged)event2).item;
                            var first = ((AnnotatedSyntheticEvent.AnnotatedStructureChanged)event1).item;
                            // For structure changes the compared value sits one level deeper, at
                            // @event.ame (the batch, which has no id of its own: the same batch object
                            // is simulated again by every resimulation of the customized dataset).
                            return object.ReferenceEquals(first.@event.ame, second.@event.ame);
                        }
                        break;
                    case 1:
                        // StructureInverted events match on tag alone, so any two of them count as
                        // the same target and no field is compared.
                        return matchValue.Item2.Tag == 1;
                    case 2:
                        if (matchValue.Item2.Tag == 2)
                        {
                            var second = ((AnnotatedSyntheticEvent.AnnotatedCalendarEdited)event2).item;
                            var first = ((AnnotatedSyntheticEvent.AnnotatedCalendarEdited)event1).item;
                            // Each remaining case compares one field of the wrapped @event with
                            // ==, and the field differs by case: amj here, amo for reassignment,
                            // ams for activity type, and so on.
                            return first.@event.amj == second.@event.amj;
                        }
                        break;
                    case 3:
                        if (matchValue.Item2.Tag == 3)
                        {
                            var second = ((AnnotatedSyntheticEvent.AnnotatedCalendarReassigned)event2).item;
                            var first = ((AnnotatedSyntheticEvent.AnnotatedCalendarReassigned)event1).item;
                            return first.@event.amo == second.@event.amo;
                        }
                        break;
                    case 4:
                        if (matchValue.Item2.Tag == 4)
                        {
                            var second = ((AnnotatedSyntheticEvent.AnnotatedActivityTypeChanged)event2).item;
                            var first = ((AnnotatedSyntheticEvent.AnnotatedActivityTypeChanged)event1).item;
                            return first.@event.ams == second.@event.ams;
                        }
                        break;
                    case 5:
                        if (matchValue.Item2.Tag == 5)
                        {
                            var second = ((AnnotatedSyntheticEvent.AnnotatedConstraintChanged)event2).item;
                            var first = ((AnnotatedSyntheticEvent.AnnotatedConstraintChanged)event1).item;
                            return first.@event.amv == second.@event.amv;
                        }
                        break;
                    case 6:
                        if (matchValue.Item2.Tag == 6)
                        {
                            var second = ((AnnotatedSyntheticEvent.AnnotatedActualStartImproperlyChanged)event2).item;
                            var first = ((AnnotatedSyntheticEvent.AnnotatedActualStartImproperlyChanged)event1).item;
                            return first.@event.anb == second.@event.anb;
                        }
                        break;
                    case 7:
                        if (matchValue.Item2.Tag == 7)
                        {
                            var second = ((AnnotatedSyntheticEvent.AnnotatedActualFinishImproperlyChanged)event2).item;
                            var first = ((AnnotatedSyntheticEvent.AnnotatedActualFinishImproperlyChanged)event1).item;
                            return first.@event.ang == second.@event.ang;
                        }
                        break;
                    case 8:
                        if (matchValue.Item2.Tag == 8)
                        {
                            var second = ((AnnotatedSyntheticEvent.AnnotatedForecastDurationChanged)event2).item;
                            var first = ((AnnotatedSyntheticEvent.AnnotatedForecastDurationChanged)event1).item;
                            return first.@event.anj == second.@event.anj;
                        }
                        break;
                    case 9:
                        if (matchValue.Item2.Tag == 9)
                        {
                            var second = ((AnnotatedSyntheticEvent.AnnotatedSuspendResumeChanged)event2).item;
                            var first = ((AnnotatedSyntheticEvent.AnnotatedSuspendResumeChanged)event1).item;
                            return first.@event.ano == second.@event.ano;
                        }
                        break;
                    case 10:
                        if (matchValue.Item2.Tag == 10)
                        {
                            var second = ((AnnotatedSyntheticEvent.AnnotatedActivityWbsNodeChanged)event2).item;
                            var first = ((AnnotatedSyntheticEvent.AnnotatedActivityWbsNodeChanged)event1).item;
                            return first.@event.ant == second.@event.ant;
                        }
                        break;
                    case 11:
                        if (matchValue.Item2.Tag == 11)
                        {
                            var second = ((AnnotatedSyntheticEvent.AnnotatedActivityNameChanged)event2).item;
                            var first = ((AnnotatedSyntheticEvent.AnnotatedActivityNameChanged)event1).item;
                            return first.@event.anw == second.@event.anw;
                        }
                        break;
                    case 12:
                        if (matchValue.Item2.Tag == 12)
                        {
                            var second = ((AnnotatedSyntheticEvent.AnnotatedLagChanged)event2).item;
                            var first = ((AnnotatedSyntheticEvent.AnnotatedLagChanged)event1).item;
                            return first.@event.anz == second.@event.anz;
                        }
                        break;
                    default:
                        if (matchValue.Item2.Tag == 13)
                        {
                            var second = ((AnnotatedSyntheticEvent.AnnotatedWbsNodeNameChanged)event2).item;
                            var first = ((AnnotatedSyntheticEvent.AnnotatedWbsNodeNameChanged)event1).item;
                            // Unlike the other cases, WBS node name changes compare aoe directly
                            // on the item rather than on its wrapped @event.
                            return first.aoe == second.aoe;
                        }
                        break;
                }
            }
            // Reached only through a break, meaning event2 is a different case from event1; tag 1
            // always returns directly and never gets here.
            return false;
        }
    }
}

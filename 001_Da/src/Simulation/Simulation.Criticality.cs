/*
 * Rebuilds a period's schedule inputs as of a simulation pointer and defines small value types
 * used around the simulation. playBackSimulation takes inputs already rewound to the period start
 * and changes them in a fixed order: it sets the data date and forward-pass mode, reduces
 * remaining durations, stamps actual starts and finishes, applies recorded revisions and finally
 * recomputes remaining lags. The structs SampleRecord, Criticality, StartJump and FinishJump give
 * field-by-field equality, hashing and ordering, so they can serve as keys or be sorted.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Da
{
    public static partial class Simulation
    {
        /// <summary>
        /// Replays a period's simulation on inputs rewound to the period start, up to the pointer: the
        /// forward-pass mode in force at its event, the duration the executing activities consumed and
        /// the actual starts and finishes up to its data date, then the revisions recorded up to its event.
        /// </summary>
        public static void playBackSimulation(Types.UnifiedSchedule<Calendars.ProcessedCalendar> unifiedSchedule, TypedIndexArray<Types.ScheduleSnapshot> snapshots, TypedIndexArray<ScheduleStructure.AnalyzedStructure> structures, SimulationPtr ptr, Types.ScheduleInputs<Calendars.ProcessedCalendar> scheduleInputs)
        {
            DiffSimulation simulation = ptr.simulation;
            // The pointer's data date is the cutoff for every replay step below; events after it
            // stay unapplied.
            int sample = ptr.dataDate;
            scheduleInputs.dataDate = sample;

            FSharpValueOption<int> eventIdx = ptr.idx;
            // SDA mode holds only for an event index in the half-open range
            // [switchToSDAModeEventIdx, switchToP6ModeEventIdx). With switches at 3 and 7, index 5
            // gives SDA, while index 7 or no index at all gives P6.
            if (eventIdx.IsSome && eventIdx.Item >= simulation.switchToSDAModeEventIdx && eventIdx.Item < simulation.switchToP6ModeEventIdx)
            {
                scheduleInputs.currentForwardPassMode = Types.ForwardPassMode.SDA;
            }
            else
            {
                scheduleInputs.currentForwardPassMode = Types.ForwardPassMode.P6;
            }

            TypedIndexArray<Types.ActivityParameters> activities = scheduleInputs.activities;
            // The break relies on intervals being ordered by start, because no later interval is
            // examined once one starts at or after the data date.
            foreach (DurationConsumptionInterval interval in simulation.consumptionIntervals)
            {
                if (interval.start >= sample)
                {
                    break;
                }
                foreach (int driverId in interval.activityIds)
                {
                    Types.ActivityParameters actLive = activities.rawArrayUnsafe[driverId];
                    Calendars.ProcessedCalendar calendar = scheduleInputs.calendars.rawArrayUnsafe[actLive.calendarId];
                    // The interval is clipped at the data date and measured in the activity's own
                    // calendar. An interval from 100 to 300 with a data date of 200 counts the
                    // working minutes from 100 to 200.
                    int consumedDuration =
                        calendar.GetWorkingMinutesBetween(interval.start, interval.finish < sample ? interval.finish : sample);
                    // The clamp keeps remaining duration at zero or above. With 50 remaining and
                    // 80 consumed, the result is 0 rather than -30.
                    actLive.remainingDuration = Math.Max(0, actLive.remainingDuration - consumedDuration);
                }
            }

            // Starts are assumed ordered by ama. A start exactly at the data date is still
            // applied, since only ama greater than the sample stops the loop.
            foreach (ActivityStartedEvent startEvent in simulation.diff.actualStarts)
            {
                if (startEvent.ama > sample)
                {
                    break;
                }
                activities.rawArrayUnsafe[startEvent.alz].actualStart = startEvent.ama;
            }

            foreach (ActivityFinishedEvent finishEvent in simulation.diff.actualFinishes)
            {
                if (finishEvent.amc > sample)
                {
                    break;
                }
                // This block runs after the starts, so a finish can check whether its activity
                // already received an actual start.
                Types.ActivityParameters actStatus = activities.rawArrayUnsafe[finishEvent.amb];
                // When actualStart still holds int.MaxValue, no start was recorded, so the finish
                // time also becomes the start.
                if (actStatus.actualStart == int.MaxValue)
                {
                    actStatus.actualStart = finishEvent.amc;
                }
                actStatus.actualFinish = finishEvent.amc;
                // A finished activity has no work left, whatever the consumption step computed for
                // it.
                actStatus.remainingDuration = 0;
            }

            // Without an event index, no revisions are replayed at all.
            if (eventIdx.IsSome)
            {
                foreach (ValueTuple<int, ScheduleRevisionBatch> revision in simulation.scheduleRevisionEvents)
                {
                    // Revisions are assumed ordered by event index, and the comparison includes
                    // the pointer's own event.
                    if (revision.Item1 > eventIdx.Item)
                    {
                        break;
                    }
                    foreach (SyntheticEvent syntheticEvent in revision.Item2.generatedSyntheticEvents)
                    {
                        // Each synthetic event is applied in recorded order, against the same
                        // inputs changed above.
                        applySyntheticEvent(unifiedSchedule, snapshots, structures, scheduleInputs, syntheticEvent);
                    }
                }
            }

            Types.RelationshipParameters[] rels = scheduleInputs.predecessorRelationships.rawArrayUnsafe;
            Types.RelationshipParameters[] succRels = scheduleInputs.successorRelationships;
            // Remaining lags are recomputed last because they depend on the related activities'
            // updated starts, finishes and durations.
            for (int i = 0; i < succRels.Length; i++)
            {
                // The mask keeps only the low 25 bits of the packed field as the relationship id,
                // which indexes both remLags and the predecessor relationships.
                int relId = succRels[i].exists_ignored_hasLag_unused_isFinal_relType_id & 0x01FFFFFF;
                scheduleInputs.remLags.rawArrayUnsafe[relId] = SchedulingEngine.computeRemainingLag(scheduleInputs, activities.rawArrayUnsafe[succRels[i].relatedId], rels[relId]);
            }
        }

        [Serializable]
        internal struct SampleRecord : IEquatable<SampleRecord>, IStructuralEquatable, IComparable<SampleRecord>, IComparable, IStructuralComparable
        {
            internal int sample;
            internal SampleDriver driver;

            internal SampleRecord(int sample, SampleDriver driver)
            {
                this.sample = sample;
                this.driver = driver;
            }

            public override string ToString()
            {
                return "{ sample = " + sample + "\n  driver = " + driver + " }";
            }

            public int CompareTo(SampleRecord obj)
            {
                int result = sample.CompareTo(obj.sample);
                if (result != 0)
                {
                    return result;
                }
                // Ties on sample are broken by the driver's underlying integer, which gives a
                // total order.
                return ((int)driver).CompareTo((int)obj.driver);
            }

            public int CompareTo(object obj)
            {
                // The cast throws when obj is not a SampleRecord, so mixed-type comparisons are
                // rejected rather than ordered.
                return CompareTo((SampleRecord)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                // The supplied comparer is ignored, and the result matches the typed comparison.
                return CompareTo((SampleRecord)obj);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                // Both fields are folded into the hash in turn, starting from zero, so equal
                // records always hash alike.
                int hash = 0;
                hash = -1640531527 + ((int)driver + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (sample + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            public override int GetHashCode()
            {
                // The comparer argument is not used by the two-argument overload, so both hash
                // methods return the same value.
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                return obj is SampleRecord other && Equals(other);
            }

            public bool Equals(SampleRecord obj)
            {
                return sample == obj.sample && driver == obj.driver;
            }

            public override bool Equals(object obj)
            {
                return obj is SampleRecord other && Equals(other);
            }
        }

        /// <summary>
        /// Represents the effect that a decrease in duration will have on the runtime change of an
        /// activity.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{ToString(),nq}")]
        public struct Criticality : IEquatable<Criticality>, IStructuralEquatable, IComparable<Criticality>, IComparable, IStructuralComparable
        {
            internal int _tag;

            private Criticality(int tag)
            {
                _tag = tag;
            }

            public static Criticality Critical => new Criticality(0);

            public bool IsCritical => Tag == 0;

            public static Criticality NearCritical => new Criticality(1);

            public bool IsNearCritical => Tag == 1;

            public static Criticality NonCritical => new Criticality(2);

            public bool IsNonCritical => Tag == 2;

            public int Tag => _tag;

            /// <summary>
            /// Any tag other than 0 or 1 prints as NonCritical.
            /// </summary>
            public override string ToString()
            {
                switch (_tag)
                {
                    case 0:
                        return "Critical";
                    case 1:
                        return "NearCritical";
                    default:
                        return "NonCritical";
                }
            }

            public int CompareTo(Criticality obj)
            {
                // The early return gives 0 for equal tags. Otherwise the tag difference orders
                // Critical before NearCritical before NonCritical, so Critical compared with
                // NonCritical gives -2.
                if (_tag == obj._tag)
                {
                    return 0;
                }
                return _tag - obj._tag;
            }

            public int CompareTo(object obj)
            {
                return CompareTo((Criticality)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                return CompareTo((Criticality)obj);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                // The tag itself is the hash, which stays consistent with equality by tag.
                return _tag;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                return obj is Criticality other && _tag == other._tag;
            }

            public bool Equals(Criticality obj)
            {
                return _tag == obj._tag;
            }

            public override bool Equals(object obj)
            {
                return obj is Criticality other && Equals(other);
            }
        }

        [Serializable]
        public struct StartJump : IEquatable<StartJump>, IStructuralEquatable, IComparable<StartJump>, IComparable, IStructuralComparable
        {
            internal int activityId;
            internal bool isPostponement;
            internal bool isPartialDriver;

            public StartJump(int activityId, bool isPostponement, bool isPartialDriver)
            {
                this.activityId = activityId;
                this.isPostponement = isPostponement;
                this.isPartialDriver = isPartialDriver;
            }

            public int ActivityId => activityId;

            public bool IsPostponement => isPostponement;

            public bool IsPartialDriver => isPartialDriver;

            public int CompareTo(StartJump obj)
            {
                int result = activityId.CompareTo(obj.activityId);
                if (result != 0)
                {
                    return result;
                }
                result = isPostponement.CompareTo(obj.isPostponement);
                if (result != 0)
                {
                    return result;
                }
                return isPartialDriver.CompareTo(obj.isPartialDriver);
            }

            public int CompareTo(object obj)
            {
                return CompareTo((StartJump)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                return CompareTo((StartJump)obj);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                // The fields are mixed in the reverse of their comparison order, and all three
                // take part, so equal jumps hash alike.
                int hash = 0;
                hash = -1640531527 + ((isPartialDriver ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((isPostponement ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (activityId + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                return obj is StartJump other && Equals(other);
            }

            public bool Equals(StartJump obj)
            {
                // Equality requires all three fields to match, in line with CompareTo returning 0.
                return activityId == obj.activityId
                    && isPostponement == obj.isPostponement
                    && isPartialDriver == obj.isPartialDriver;
            }

            public override bool Equals(object obj)
            {
                return obj is StartJump other && Equals(other);
            }
        }

        [Serializable]
        public partial struct FinishJump : IEquatable<FinishJump>, IStructuralEquatable, IComparable<FinishJump>, IComparable, IStructuralComparable
        {
            internal int activityId;
            internal bool isPostponement;
            internal bool isPartialDriver;

            public int CompareTo(FinishJump obj)
            {
                // The tie-break order is activityId, then isPostponement, then isPartialDriver. A
                // postponement sorts after a non-postponement for the same activity.
                int result = activityId.CompareTo(obj.activityId);
                if (result != 0)
                {
                    return result;
                }
                result = isPostponement.CompareTo(obj.isPostponement);
                if (result != 0)
                {
                    return result;
                }
                return isPartialDriver.CompareTo(obj.isPartialDriver);
            }

            public int CompareTo(object obj)
            {
                return CompareTo((FinishJump)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                return CompareTo((FinishJump)obj);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                // The hash is built from every field compared in CompareTo, starting from zero.
                int hash = 0;
                hash = -1640531527 + ((isPartialDriver ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((isPostponement ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (activityId + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
        }
    }
}

/*
 * Builds the pieces a schedule timeline shows. It groups daily simulation event partitions into
 * weekly ones, turns annotated synthetic events into the activity, relationship, calendar,
 * WBS-node or count props of a revision target, holds the fixed Korean label and message fragments
 * for each kind of change, and formats daily and weekly periods into descriptions paired with a
 * duration type. partitionSimulationWeekly takes the output of partitionSimulationDaily, chunks
 * it, and folds each chunk through mergePartitions. getRevisionTargetProps dispatches on the event
 * tag, reads codes and names from the unified schedule, and maps activity indices through the
 * period-after snapshot; getLagChangedTargetProps and the count helpers serve it.
 */
using System;
using System.Linq;
using Da.Shared;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class TimelineModule
    {
        /// <summary>
        /// Folds consecutive partitions into one that runs from the first element's startInstant
        /// and firstEventIndex to the last element's finishInstant and lastEventIndex. The result
        /// is only correct if the array is ordered in time, and an empty array throws
        /// IndexOutOfRangeException at events[0]. For example, partitions covering event indices
        /// 0–4 and 5–9 merge into one covering 0–9, starting where the first starts and finishing
        /// where the second finishes.
        /// </summary>
        internal static SimulationEventPartition mergePartitions(SimulationEventPartition[] events)
        {
            // The "- 0 - 1" works out to Length - 1, the last element.
            return new SimulationEventPartition(events[0].startInstant, events[events.Length - 0 - 1].finishInstant, events[0].firstEventIndex, events[events.Length - 0 - 1].lastEventIndex);
        }

        /// <summary>
        /// Produces the weekly partitions by cutting the daily partitions into chunks, with
        /// SameProgressWeek (built from the same baseDate and simulation) passed to chunk. Each
        /// chunk is then merged into one partition. The output keeps the order of the chunks and
        /// has one entry per chunk.
        /// </summary>
        internal static SimulationEventPartition[] partitionSimulationWeekly(DateTime baseDate, Simulation.DiffSimulation simulation)
        {
            // The daily partitioning runs first. The weekly view is derived from it, not computed
            // from the simulation separately.
            var tupledArg = UtilFs.Collections.Array.chunk<SimulationEventPartition>(new SameProgressWeek(baseDate, simulation), TimelineModule.partitionSimulationDaily(baseDate, simulation));
            var array = tupledArg;
            // A null chunk result is rejected with ArgumentNullException named "array" before any
            // merging. The empty branch is the non-null path.
            if (tupledArg != null)
            {
            }
            else
            {
                throw new global::System.ArgumentNullException("array");
            }
            // The output is sized to the number of chunks, so index j of the result is the merge
            // of chunk j.
            var array_1 = new SimulationEventPartition[array.Length];
            for (var j = 0; j <= array.Length - 1; j++)
            {
                // Each chunk is passed whole to mergePartitions, which reads its first and last
                // elements. An empty chunk would therefore throw there.
                array_1[j] = TimelineModule.mergePartitions(array[j]);
            }
            return array_1;
        }

        /// <summary>
        /// Adds up the cmp lengths of every entry in the batch's cmu array. For example, two cmu
        /// entries whose cmp arrays hold 3 and 2 items give 5. An empty cmu gives 0, and a null cmu
        /// throws ArgumentNullException.
        /// </summary>
        internal static int countAddedActivities(ScheduleStructure.StructureChangeBatch batch)
        {
            var tupledArg = batch.cmu;
            var array = tupledArg;
            if (tupledArg != null)
            {
            }
            else
            {
                throw new global::System.ArgumentNullException("array");
            }
            var num = 0;
            for (var j = 0; j <= array.Length - 1; j++)
            {
                var num_1 = num;
                var matchValue = array[j];
                // Checked addition makes a total that passes int.MaxValue throw OverflowException
                // instead of wrapping negative.
                num = checked(num_1 + matchValue.cmp.Length);
            }
            return num;
        }

        /// <summary>
        /// Works the same way as countAddedActivities but reads the batch's cmv array. It sums the
        /// cmp length of each entry, gives 0 when cmv is empty, and throws when cmv is null.
        /// </summary>
        internal static int countRemovedActivities(ScheduleStructure.StructureChangeBatch batch)
        {
            var tupledArg = batch.cmv;
            var array = tupledArg;
            if (tupledArg != null)
            {
            }
            else
            {
                throw new global::System.ArgumentNullException("array");
            }
            var num = 0;
            for (var j = 0; j <= array.Length - 1; j++)
            {
                var num_1 = num;
                var matchValue = array[j];
                // Checked, so an overflowing sum throws OverflowException rather than wrapping.
                num = checked(num_1 + matchValue.cmp.Length);
            }
            return num;
        }

        /// <summary>
        /// Builds relationship props for a lag-change event: predecessor and successor each get an
        /// original-side code and a snapshot-side name, plus the abbreviated relationship type. The
        /// cast throws InvalidCastException unless the event really is AnnotatedLagChanged. unitVar
        /// is not read.
        /// </summary>
        internal static RevisionTargetProps getLagChangedTargetProps<a>(Types.UnifiedSchedule<a> unifiedSchedule, Types.ScheduleSnapshot periodAfterSnapshot, AnnotatedSyntheticEvent @event, Unit unitVar)
        {
            var slcEvent = (AnnotatedSyntheticEvent.AnnotatedLagChanged)@event;
            // The original-side value comes straight from cwo at the event's aoa index. The
            // snapshot-side value on the next line first maps that index through the period-after
            // snapshot's activityName array and then reads cwq there.
            var predOrig = unifiedSchedule.cwu.cwo.rawArrayUnsafe[slcEvent.item.@event.aoa];
            var predSnap = unifiedSchedule.cwu.cwq.rawArrayUnsafe[periodAfterSnapshot.activityName.rawArrayUnsafe[slcEvent.item.@event.aoa]];
            var succOrig = unifiedSchedule.cwu.cwo.rawArrayUnsafe[slcEvent.item.@event.aob];
            var succSnap = unifiedSchedule.cwu.cwq.rawArrayUnsafe[periodAfterSnapshot.activityName.rawArrayUnsafe[slcEvent.item.@event.aob]];
            // The relationship type is looked up in cwi by the event's anz index and turned into
            // its short text by Helpers.printRelTypeAbbrev.
            var rel = Helpers.printRelTypeAbbrev(unifiedSchedule.cwu.cwi.rawArrayUnsafe[slcEvent.item.@event.anz].relType);

            // The five values go in the order predecessor original, predecessor snapshot,
            // relationship type, successor original, successor snapshot.
            return RevisionTargetProps.NewRelationship(new RelationshipCodesAndNames<string, string, string, string, string>(predOrig, predSnap, rel, succOrig, succSnap));
        }

        /// <summary>
        /// Picks the revision-target shape for an annotated event from its Tag. Structure events
        /// (tags 0 and 1) yield counts of activities and relationships. Calendar edits yield a
        /// calendar name. Activity-level changes yield an activity code and name. Lag changes yield
        /// relationship props. WBS-node renames yield a WBS code and name. Each branch casts to the
        /// matching subtype, so a Tag that does not match its subtype throws InvalidCastException.
        /// </summary>
        internal static RevisionTargetProps getRevisionTargetProps<a>(Types.UnifiedSchedule<a> unifiedSchedule, Types.ScheduleSnapshot periodAfterSnapshot, AnnotatedSyntheticEvent @event)
        {
            switch (@event.Tag)
            {
                case 0:
                // Any tag not listed below is handled here as well and is cast to
                // AnnotatedStructureChanged.
                default:
                    {
                        var electedEvent = (AnnotatedSyntheticEvent.AnnotatedStructureChanged)@event;
                        int num;
                        // A single structure-change batch is held in ame. The two blocks below
                        // repeat, inline, the sums that countAddedActivities and
                        // countRemovedActivities perform over cmu and cmv.
                        var addedBatch = electedEvent.item.@event.ame;
                        {
                            var tupledArg = addedBatch.cmu;
                            var array = tupledArg;
                            if (tupledArg != null)
                            {
                            }
                            else
                            {
                                throw new global::System.ArgumentNullException("array");
                            }
                            var num_1 = 0;
                            for (var j = 0; j <= array.Length - 1; j++)
                            {
                                var num_2 = num_1;
                                var matchValue = array[j];
                                num_1 = checked(num_2 + matchValue.cmp.Length);
                            }
                            num = num_1;
                        }
                        int num_3;
                        {
                            var tupledArg_1 = addedBatch.cmv;
                            var array_1 = tupledArg_1;
                            if (tupledArg_1 != null)
                            {
                            }
                            else
                            {
                                throw new global::System.ArgumentNullException("array");
                            }
                            var num_4 = 0;
                            for (var j = 0; j <= array_1.Length - 1; j++)
                            {
                                var num_5 = num_4;
                                var matchValue_1 = array_1[j];
                                num_4 = checked(num_5 + matchValue_1.cmp.Length);
                            }
                            num_3 = num_4;
                        }
                        // The relationship counts come from the length of the batch's added and
                        // removed relationship sequences, which are enumerated in full to count
                        // them.
                        var x_1 = Microsoft.FSharp.Collections.SeqModule.Length<int>(electedEvent.item.@event.ame.IterateAllAddedRelationships());
                        var x_2 = Microsoft.FSharp.Collections.SeqModule.Length<int>(electedEvent.item.@event.ame.IterateAllRemovedRelationships());
                        // The arguments are ordered as cmu activity count, added relationships,
                        // cmv activity count, removed relationships. Cases 0 and 1 both keep this
                        // order.
                        return RevisionTargetProps.NewStructureChange(new StructureChangeCounts<int, int, int, int>(num, x_1, num_3, x_2));
                    }
                case 1:
                    {
                        // An inverted structure event carries an array of batches in amg. Each of
                        // the four loops below walks that same array once and adds one quantity
                        // per batch. For example, two batches with cmu activity counts 4 and 1
                        // give num_6 = 5.
                        var invertedEvent = (AnnotatedSyntheticEvent.AnnotatedStructureInverted)@event;
                        int num_6;
                        var addedBatches = invertedEvent.item.@event.amg;
                        // A null amg throws ArgumentNullException. An empty one gives zero for all
                        // four counts.
                        if (addedBatches == null)
                        {
                            throw new global::System.ArgumentNullException("array");
                        }
                        var num_7 = 0;
                        for (var j = 0; j <= addedBatches.Length - 1; j++)
                        {
                            var num_8 = num_7;
                            var value = addedBatches[j];
                            // Reuses countAddedActivities for each batch, so every per-batch null
                            // check and overflow check applies here too.
                            num_7 = checked(num_8 + TimelineModule.countAddedActivities(value));
                        }
                        num_6 = num_7;
                        int num_9;
                        var addedBatches_1 = invertedEvent.item.@event.amg;
                        if (addedBatches_1 == null)
                        {
                            throw new global::System.ArgumentNullException("array");
                        }
                        var num_10 = 0;
                        for (var j = 0; j <= addedBatches_1.Length - 1; j++)
                        {
                            var num_11 = num_10;
                            var value_1 = addedBatches_1[j];
                            // The removed-activity total also comes from amg, summed with
                            // countRemovedActivities for each batch.
                            num_10 = checked(num_11 + TimelineModule.countRemovedActivities(value_1));
                        }
                        num_9 = num_10;
                        int num_12;
                        var addedBatches_2 = invertedEvent.item.@event.amg;
                        if (addedBatches_2 == null)
                        {
                            throw new global::System.ArgumentNullException("array");
                        }
                        var num_13 = 0;
                        for (var j = 0; j <= addedBatches_2.Length - 1; j++)
                        {
                            var num_14 = num_13;
                            var value_2 = addedBatches_2[j];
                            num_13 = checked(num_14 + Microsoft.FSharp.Collections.SeqModule.Length<int>(value_2.IterateAllAddedRelationships()));
                        }
                        num_12 = num_13;
                        int num_15;
                        var addedBatches_3 = invertedEvent.item.@event.amg;
                        if (addedBatches_3 == null)
                        {
                            throw new global::System.ArgumentNullException("array");
                        }
                        var num_16 = 0;
                        for (var j = 0; j <= addedBatches_3.Length - 1; j++)
                        {
                            var num_17 = num_16;
                            var value_3 = addedBatches_3[j];
                            num_16 = checked(num_17 + Microsoft.FSharp.Collections.SeqModule.Length<int>(value_3.IterateAllRemovedRelationships()));
                        }
                        num_15 = num_16;
                        // Same argument order as case 0, so both structure cases fill
                        // StructureChangeCounts the same way.
                        return RevisionTargetProps.NewStructureChange(new StructureChangeCounts<int, int, int, int>(num_6, num_12, num_9, num_15));
                    }
                case 2:
                    {
                        var calendarEditedEvent = (AnnotatedSyntheticEvent.AnnotatedCalendarEdited)@event;
                        // The calendar name is read from the unified schedule's cwv.calendars at
                        // the event's amj index. No snapshot mapping is needed.
                        var value_4 = unifiedSchedule.cwv.calendars.rawArrayUnsafe[calendarEditedEvent.item.@event.amj].name;
                        return RevisionTargetProps.NewCalendar(new CalendarName<string>(value_4));
                    }
                case 3:
                    {
                        var csaEvent = (AnnotatedSyntheticEvent.AnnotatedCalendarReassigned)@event;
                        // This is the pattern shared by cases 3 through 11. The original-side code
                        // comes from cwo at the event's activity index, and the snapshot-side
                        // value comes from cwq at the index the period-after snapshot's
                        // activityName array gives for that same activity.
                        var origId = unifiedSchedule.cwu.cwo.rawArrayUnsafe[csaEvent.item.@event.amo];

                        var snapId = unifiedSchedule.cwu.cwq.rawArrayUnsafe[periodAfterSnapshot.activityName.rawArrayUnsafe[csaEvent.item.@event.amo]];
                        return RevisionTargetProps.NewActivity(new CodeAndName<string, string>(origId, snapId));
                    }
                case 4:
                    {
                        // Same lookup as case 3, keyed by ams.
                        var electedEvent_1 = (AnnotatedSyntheticEvent.AnnotatedActivityTypeChanged)@event;
                        var origId_1 = unifiedSchedule.cwu.cwo.rawArrayUnsafe[electedEvent_1.item.@event.ams];

                        var snapId_1 = unifiedSchedule.cwu.cwq.rawArrayUnsafe[periodAfterSnapshot.activityName.rawArrayUnsafe[electedEvent_1.item.@event.ams]];
                        return RevisionTargetProps.NewActivity(new CodeAndName<string, string>(origId_1, snapId_1));
                    }
                case 5:
                    {
                        // Same lookup as case 3, keyed by amv.
                        var electedEvent_2 = (AnnotatedSyntheticEvent.AnnotatedConstraintChanged)@event;
                        var origId_2 = unifiedSchedule.cwu.cwo.rawArrayUnsafe[electedEvent_2.item.@event.amv];

                        var snapId_2 = unifiedSchedule.cwu.cwq.rawArrayUnsafe[periodAfterSnapshot.activityName.rawArrayUnsafe[electedEvent_2.item.@event.amv]];
                        return RevisionTargetProps.NewActivity(new CodeAndName<string, string>(origId_2, snapId_2));
                    }
                case 9:
                    {
                        // Tag 9 sits before 6–8 here, but a switch dispatches by value, so the
                        // order of the cases has no effect. Same lookup as case 3, keyed by ano.
                        var electedEvent_3 = (AnnotatedSyntheticEvent.AnnotatedSuspendResumeChanged)@event;
                        var origId_3 = unifiedSchedule.cwu.cwo.rawArrayUnsafe[electedEvent_3.item.@event.ano];

                        var snapId_3 = unifiedSchedule.cwu.cwq.rawArrayUnsafe[periodAfterSnapshot.activityName.rawArrayUnsafe[electedEvent_3.item.@event.ano]];
                        return RevisionTargetProps.NewActivity(new CodeAndName<string, string>(origId_3, snapId_3));
                    }
                case 6:
                    {
                        // Same lookup as case 3, keyed by anb.
                        var electedEvent_4 = (AnnotatedSyntheticEvent.AnnotatedActualStartImproperlyChanged)@event;
                        var origId_4 = unifiedSchedule.cwu.cwo.rawArrayUnsafe[electedEvent_4.item.@event.anb];

                        var snapId_4 = unifiedSchedule.cwu.cwq.rawArrayUnsafe[periodAfterSnapshot.activityName.rawArrayUnsafe[electedEvent_4.item.@event.anb]];
                        return RevisionTargetProps.NewActivity(new CodeAndName<string, string>(origId_4, snapId_4));
                    }
                case 7:
                    {
                        // Same lookup as case 3, keyed by ang.
                        var electedEvent_5 = (AnnotatedSyntheticEvent.AnnotatedActualFinishImproperlyChanged)@event;
                        var origId_5 = unifiedSchedule.cwu.cwo.rawArrayUnsafe[electedEvent_5.item.@event.ang];

                        var snapId_5 = unifiedSchedule.cwu.cwq.rawArrayUnsafe[periodAfterSnapshot.activityName.rawArrayUnsafe[electedEvent_5.item.@event.ang]];
                        return RevisionTargetProps.NewActivity(new CodeAndName<string, string>(origId_5, snapId_5));
                    }
                case 8:
                    {
                        // Same lookup as case 3, keyed by anj.
                        var electedEvent_6 = (AnnotatedSyntheticEvent.AnnotatedForecastDurationChanged)@event;
                        var origId_6 = unifiedSchedule.cwu.cwo.rawArrayUnsafe[electedEvent_6.item.@event.anj];

                        var snapId_6 = unifiedSchedule.cwu.cwq.rawArrayUnsafe[periodAfterSnapshot.activityName.rawArrayUnsafe[electedEvent_6.item.@event.anj]];
                        return RevisionTargetProps.NewActivity(new CodeAndName<string, string>(origId_6, snapId_6));
                    }
                case 10:
                    {
                        // Same lookup as case 3, keyed by ant.
                        var electedEvent_7 = (AnnotatedSyntheticEvent.AnnotatedActivityWbsNodeChanged)@event;
                        var origId_7 = unifiedSchedule.cwu.cwo.rawArrayUnsafe[electedEvent_7.item.@event.ant];

                        var snapId_7 = unifiedSchedule.cwu.cwq.rawArrayUnsafe[periodAfterSnapshot.activityName.rawArrayUnsafe[electedEvent_7.item.@event.ant]];
                        return RevisionTargetProps.NewActivity(new CodeAndName<string, string>(origId_7, snapId_7));
                    }
                case 11:
                    {
                        // Same lookup as case 3, keyed by anw.
                        var electedEvent_8 = (AnnotatedSyntheticEvent.AnnotatedActivityNameChanged)@event;
                        var origId_8 = unifiedSchedule.cwu.cwo.rawArrayUnsafe[electedEvent_8.item.@event.anw];
                        var snapId_8 = unifiedSchedule.cwu.cwq.rawArrayUnsafe[periodAfterSnapshot.activityName.rawArrayUnsafe[electedEvent_8.item.@event.anw]];
                        return RevisionTargetProps.NewActivity(new CodeAndName<string, string>(origId_8, snapId_8));
                    }
                case 12:
                    // Lag changes need both ends of a relationship, so they are handled in a
                    // separate method. null is passed for its unused Unit parameter.
                    return getLagChangedTargetProps(unifiedSchedule, periodAfterSnapshot, @event, null);
                case 13:
                    {
                        // Unlike the other cases, this one reads item directly rather than
                        // item.@event. It uses only the unified schedule's cww, not the
                        // period-after snapshot.
                        var electedEvent_9 = (AnnotatedSyntheticEvent.AnnotatedWbsNodeNameChanged)@event;
                        var matchValue = electedEvent_9.item;
                        var origParentWbsId = unifiedSchedule.cww.nodes.rawArrayUnsafe[matchValue.aoe].fullCode;
                        // The code is the fullCode of cww.nodes at aoe. The name comes from
                        // cww.nodeNames at aog, a separate index into a separate array.
                        return RevisionTargetProps.NewWbsNode(new CodeAndName<string, string>(origParentWbsId, unifiedSchedule.cww.nodeNames.rawArrayUnsafe[matchValue.aog]));
                    }
            }
        }

        /// <summary>
        /// A fragment of three hyphens at Normal emphasis.
        /// </summary>
        internal static TextFragment lowDash { get; } = new TextFragment(new string('-', 3), TextFragmentEmphasis.Normal);

        /// <summary>
        /// Each Desc below is built as a heading fragment array, a null middle argument, and a
        /// longer fragment array. Each matching Messages array splits a phrase into single words
        /// with separate space fragments, so that key words can carry Stronger emphasis while the
        /// rest stay Weaker.
        /// </summary>
        internal static TimelineNodeDescription structuresChangedDesc { get; } = new TimelineNodeDescription(new TextFragment[] { new TextFragment("배치 코드 변경", TextFragmentEmphasis.Normal) }, null, new TextFragment[] { new TextFragment("배치 코드가 변경됨", TextFragmentEmphasis.Normal) });

        internal static TextFragment[] structuresChangedMessages { get; } = new TextFragment[] { new TextFragment("배치", TextFragmentEmphasis.Weaker), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("코드", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("변경", TextFragmentEmphasis.Stronger), new TextFragment("됨", TextFragmentEmphasis.Weaker) };

        /// <summary>
        /// The inverted-structure pair uses exactly the same text and emphasis as the
        /// structure-changed pair.
        /// </summary>
        internal static TimelineNodeDescription structuresInvertedDesc { get; } = new TimelineNodeDescription(new TextFragment[] { new TextFragment("배치 코드 변경", TextFragmentEmphasis.Normal) }, null, new TextFragment[] { new TextFragment("배치 코드가 변경됨", TextFragmentEmphasis.Normal) });

        internal static TextFragment[] structuresInvertedMessages { get; } = new TextFragment[] { new TextFragment("배치", TextFragmentEmphasis.Weaker), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("코드", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("변경", TextFragmentEmphasis.Stronger), new TextFragment("됨", TextFragmentEmphasis.Weaker) };

        /// <summary>
        /// The calendar-edit heading and phrase.
        /// </summary>
        internal static TimelineNodeDescription calendarsEditedDesc { get; } = new TimelineNodeDescription(new TextFragment[] { new TextFragment("달력 설정 변경", TextFragmentEmphasis.Normal) }, null, new TextFragment[] { new TextFragment("달력 정의가 변경됨", TextFragmentEmphasis.Normal) });

        internal static TextFragment[] calendarsEditedMessages { get; } = new TextFragment[] { new TextFragment("달력", TextFragmentEmphasis.Weaker), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("설정", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("변경", TextFragmentEmphasis.Stronger), new TextFragment("됨", TextFragmentEmphasis.Weaker) };

        /// <summary>
        /// The calendar-reassignment pair. Its Messages array repeats the word shared with the
        /// calendar-edit pair and emphasizes a different second word.
        /// </summary>
        internal static TimelineNodeDescription calendarsReassignedDesc { get; } = new TimelineNodeDescription(new TextFragment[] { new TextFragment("달력 배정 변경", TextFragmentEmphasis.Normal) }, null, new TextFragment[] { new TextFragment("달력이 다시 정의됨", TextFragmentEmphasis.Normal) });

        internal static TextFragment[] calendarsReassignedMessages { get; } = new TextFragment[] { new TextFragment("달력", TextFragmentEmphasis.Weaker), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("배정", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("변경", TextFragmentEmphasis.Stronger), new TextFragment("됨", TextFragmentEmphasis.Weaker) };

        internal static TimelineNodeDescription activityTypesChangedDesc { get; } = new TimelineNodeDescription(new TextFragment[] { new TextFragment("활동 유형 변경", TextFragmentEmphasis.Normal) }, null, new TextFragment[] { new TextFragment("활동 유형이 변경됨", TextFragmentEmphasis.Normal) });

        internal static TextFragment[] activityTypesChangedMessages { get; } = new TextFragment[] { new TextFragment("활동", TextFragmentEmphasis.Weaker), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("유형", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("변경", TextFragmentEmphasis.Stronger), new TextFragment("됨", TextFragmentEmphasis.Weaker) };

        internal static TimelineNodeDescription constraintsChangedDesc { get; } = new TimelineNodeDescription(new TextFragment[] { new TextFragment("강제 일정 변경", TextFragmentEmphasis.Normal) }, null, new TextFragment[] { new TextFragment("강제 일정이 변경됨", TextFragmentEmphasis.Normal) });

        internal static TextFragment[] constraintsChangedMessages { get; } = new TextFragment[] { new TextFragment("", TextFragmentEmphasis.Weaker), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("", TextFragmentEmphasis.Stronger), new TextFragment("", TextFragmentEmphasis.Weaker), new TextFragment("일정이", TextFragmentEmphasis.Weaker), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("강제", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("변경", TextFragmentEmphasis.Stronger), new TextFragment("", TextFragmentEmphasis.Weaker) };

        /// <summary>
        /// Unlike most pairs, this Messages array leaves its last word Weaker and stresses the two
        /// middle words.
        /// </summary>
        internal static TimelineNodeDescription suspendResumesChangedDesc { get; } = new TimelineNodeDescription(new TextFragment[] { new TextFragment("중단 및 재개가 변경됨", TextFragmentEmphasis.Normal) }, null, new TextFragment[] { new TextFragment("중단-재개 날짜가 변경됨", TextFragmentEmphasis.Normal) });

        internal static TextFragment[] suspendResumesChangedMessages { get; } = new TextFragment[] { new TextFragment("중단", TextFragmentEmphasis.Weaker), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("및", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("재개가", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("변경됨", TextFragmentEmphasis.Weaker) };

        internal static TimelineNodeDescription actualStartsImproperlyChangedDesc { get; } = new TimelineNodeDescription(new TextFragment[] { new TextFragment("불법적인 실제 시작 수정됨", TextFragmentEmphasis.Normal) }, null, new TextFragment[] { new TextFragment("비정상적 실제 시작일이 변경됨", TextFragmentEmphasis.Normal) });

        internal static TextFragment[] actualStartsImproperlyChangedMessages { get; } = new TextFragment[] { new TextFragment("불법적인", TextFragmentEmphasis.Weaker), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("실제", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("시작", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("수정됨", TextFragmentEmphasis.Weaker) };

        internal static TimelineNodeDescription actualFinishesImproperlyChangedDesc { get; } = new TimelineNodeDescription(new TextFragment[] { new TextFragment("불법적인 실제 종료 수정됨", TextFragmentEmphasis.Normal) }, null, new TextFragment[] { new TextFragment("비정상적 실제 종료일이 변경됨", TextFragmentEmphasis.Normal) });

        internal static TextFragment[] actualFinishesImproperlyChangedMessages { get; } = new TextFragment[] { new TextFragment("불법적인", TextFragmentEmphasis.Weaker), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("실제", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("종료", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("수정됨", TextFragmentEmphasis.Weaker) };

        internal static TimelineNodeDescription remainingDurationsRevisedDesc { get; } = new TimelineNodeDescription(new TextFragment[] { new TextFragment("활동 잔여 기간 수정", TextFragmentEmphasis.Normal) }, null, new TextFragment[] { new TextFragment("활동 잔여 기간이 수정됨", TextFragmentEmphasis.Normal) });

        internal static TextFragment[] remainingDurationsRevisedMessages { get; } = new TextFragment[] { new TextFragment("활동", TextFragmentEmphasis.Weaker), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("잔여", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("기간", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("수정", TextFragmentEmphasis.Weaker) };

        /// <summary>
        /// This Messages array has five fragments and stresses only the WBS fragment.
        /// </summary>
        internal static TimelineNodeDescription activityWbsNodesChangedDesc { get; } = new TimelineNodeDescription(new TextFragment[] { new TextFragment("활동 WBS 조정", TextFragmentEmphasis.Normal) }, null, new TextFragment[] { new TextFragment("활동 WBS 조정됨", TextFragmentEmphasis.Normal) });

        internal static TextFragment[] activityWbsNodesChangedMessages { get; } = new TextFragment[] { new TextFragment("활동", TextFragmentEmphasis.Weaker), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("WBS", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("조정", TextFragmentEmphasis.Weaker) };

        internal static TimelineNodeDescription activityNamesChangedDesc { get; } = new TimelineNodeDescription(new TextFragment[] { new TextFragment("활동 이름 변경", TextFragmentEmphasis.Normal) }, null, new TextFragment[] { new TextFragment("활동 이름 변경됨", TextFragmentEmphasis.Normal) });

        internal static TextFragment[] activityNamesChangedMessages { get; } = new TextFragment[] { new TextFragment("활동", TextFragmentEmphasis.Weaker), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("이름", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("변경", TextFragmentEmphasis.Stronger), new TextFragment("됨", TextFragmentEmphasis.Weaker) };

        internal static TimelineNodeDescription lagsChangedDesc { get; } = new TimelineNodeDescription(new TextFragment[] { new TextFragment("지연이 변경됨", TextFragmentEmphasis.Normal) }, null, new TextFragment[] { new TextFragment("선행-후행 활동간 지연이 변경됨", TextFragmentEmphasis.Normal) });

        /// <summary>
        /// The shortest Messages array: three fragments, with only the final word Stronger.
        /// </summary>
        internal static TextFragment[] lagsChangedMessages { get; } = new TextFragment[] { new TextFragment("지연이", TextFragmentEmphasis.Weaker), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("변경됨", TextFragmentEmphasis.Stronger) };

        internal static TimelineNodeDescription wbsNodeNamesChangedDesc { get; } = new TimelineNodeDescription(new TextFragment[] { new TextFragment("WBS 항목 이름 변경", TextFragmentEmphasis.Normal) }, null, new TextFragment[] { new TextFragment("WBS 항목 이름 변경됨", TextFragmentEmphasis.Normal) });

        internal static TextFragment[] wbsNodeNamesChangedMessages { get; } = new TextFragment[] { new TextFragment("WBS", TextFragmentEmphasis.Weaker), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("항목", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("이름", TextFragmentEmphasis.Stronger), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("변경", TextFragmentEmphasis.Weaker) };

        /// <summary>
        /// The pair used for the start-of-period instant.
        /// </summary>
        internal static TimelineNodeDescription startOfPeriodInstantDesc { get; } = new TimelineNodeDescription(new TextFragment[] { new TextFragment("변경 내용", TextFragmentEmphasis.Normal) }, null, new TextFragment[] { new TextFragment("다른 프로젝트 변경사항을 불러옴", TextFragmentEmphasis.Normal) });

        internal static TextFragment[] startOfPeriodInstantMessages { get; } = new TextFragment[] { new TextFragment("변경", TextFragmentEmphasis.Weaker), new TextFragment(" ", TextFragmentEmphasis.Weaker), new TextFragment("내용", TextFragmentEmphasis.Weaker) };

        /// <summary>
        /// This pair and the next share the same heading and the same Messages text. They differ
        /// only in the final fragment of the third array.
        /// </summary>
        internal static TimelineNodeDescription changeToSdaModeDesc { get; } = new TimelineNodeDescription(new TextFragment[] { new TextFragment("기록 모드", TextFragmentEmphasis.Normal) }, null, new TextFragment[] { new TextFragment("", TextFragmentEmphasis.Normal), new TextFragment("", TextFragmentEmphasis.Normal), new TextFragment("", TextFragmentEmphasis.Normal), new TextFragment("AS IS 일정 생성", TextFragmentEmphasis.Normal) });

        internal static TextFragment[] changeToSdaModeMessages { get; } = new TextFragment[] { new TextFragment("기록", TextFragmentEmphasis.Weaker), new TextFragment(" ", TextFragmentEmphasis.Normal), new TextFragment("모드", TextFragmentEmphasis.Weaker) };

        internal static TimelineNodeDescription changeToP6ModeDesc { get; } = new TimelineNodeDescription(new TextFragment[] { new TextFragment("기록 모드", TextFragmentEmphasis.Normal) }, null, new TextFragment[] { new TextFragment("", TextFragmentEmphasis.Normal), new TextFragment("", TextFragmentEmphasis.Normal), new TextFragment("", TextFragmentEmphasis.Normal), new TextFragment("P6 일정 생성", TextFragmentEmphasis.Normal) });

        internal static TextFragment[] changeToP6ModeMessages { get; } = new TextFragment[] { new TextFragment("기록", TextFragmentEmphasis.Weaker), new TextFragment(" ", TextFragmentEmphasis.Normal), new TextFragment("모드", TextFragmentEmphasis.Weaker) };

        /// <summary>
        /// Public, unlike the other descriptions. Both fragment arrays are empty and the middle
        /// argument is null, matching the shape of the other descriptions.
        /// </summary>
        public static TimelineNodeDescription emptyTimelineNodeDescription { get; } = new TimelineNodeDescription(Array.Empty<TextFragment>(), null, Array.Empty<TextFragment>());

        /// <summary>
        /// Array.Empty returns a shared cached instance, so every caller of emptyMessages gets the
        /// same zero-length array.
        /// </summary>
        internal static TextFragment[] emptyMessages { get; } = Array.Empty<TextFragment>();

        /// <summary>
        /// Formats a period within one day according to whether its start and finish fall exactly
        /// at midnight. It returns the same fragment array as both parts of the description,
        /// together with a duration type. Only the case where both ends are at midnight is tagged
        /// as a whole day; the other three share NonzeroMinutesStartEndOuterDateSingle. unitVar is
        /// not read.
        /// </summary>
        internal static ValueTuple<TimelineNodeDescription, TimelineEventDurationType> describeDailyPeriod(DateTime startDt, DateTime finishDt, Unit unitVar)
        {
            // A DateTime equals its own Date only when its time of day is zero, which is how each
            // midnight check works.
            var startIsAtMidnight = DateTime.Equals(startDt.Date, startDt);
            var finishIsAtMidnight = DateTime.Equals(finishDt.Date, finishDt);
            if (startIsAtMidnight && finishIsAtMidnight)
            {
                // Both ends at midnight: a Weaker abbreviated day name with a comma, then the
                // Stronger month/day. The format strings follow the current culture.
                var messages = new TextFragment[]
                {
                    new TextFragment(startDt.ToString("ddd, "), TextFragmentEmphasis.Weaker),
                    new TextFragment(startDt.ToString("M/d"), TextFragmentEmphasis.Stronger)
                };
                return ValueTuple.Create(new TimelineNodeDescription(messages, null, messages), TimelineEventDurationType.NonzeroMinutesWholeDay);
            }
            else if (startIsAtMidnight)
            {
                // Only the start is at midnight. The day and date of the start come first, then
                // "until" followed by the finish's time from getNiceTimeString. For example, a
                // midnight start and an 08:00 finish give the start's day and date followed by
                // "until" and the 08:00 time.
                var messages = new TextFragment[] {
                        new TextFragment(startDt.ToString("ddd, "), TextFragmentEmphasis.Weaker),
                        new TextFragment(startDt.ToString("M/d "), TextFragmentEmphasis.Stronger),
                        new TextFragment(String.Format("until {0}", Da.Shared.Helpers.getNiceTimeString(finishDt)), TextFragmentEmphasis.Normal)
                    };
                return ValueTuple.Create(new TimelineNodeDescription(messages, null, messages), TimelineEventDurationType.NonzeroMinutesStartEndOuterDateSingle);
            }
            else if (finishIsAtMidnight)
            {
                // Only the finish is at midnight. The start's date and time come from
                // getNiceDateTimeFragments, with an "until" fragment for the finish's time
                // appended.
                var messages = Da.Shared.Helpers.getNiceDateTimeFragments(startDt).Append(new TextFragment(String.Format("until {0}", Da.Shared.Helpers.getNiceTimeString(finishDt)), TextFragmentEmphasis.Normal)).ToArray();
                return ValueTuple.Create(new TimelineNodeDescription(messages, null, messages), TimelineEventDurationType.NonzeroMinutesStartEndOuterDateSingle);
            }
            else
            {
                // Neither end is at midnight. The start's day and date are followed by one Normal
                // fragment showing the start time and finish time joined by " - ".
                var messages = new TextFragment[] {
                    new TextFragment(startDt.ToString("ddd, "), TextFragmentEmphasis.Weaker),
                    new TextFragment(startDt.ToString("M/d, "), TextFragmentEmphasis.Stronger),
                    new TextFragment(String.Format("{0} - {1}", Da.Shared.Helpers.getNiceTimeString(startDt), Da.Shared.Helpers.getNiceTimeString(finishDt)), TextFragmentEmphasis.Normal),
                    };
                return ValueTuple.Create(new TimelineNodeDescription(messages, null, messages), TimelineEventDurationType.NonzeroMinutesStartEndOuterDateSingle);
            }
        }

        /// <summary>
        /// Formats a weekly partition. A zero-length partition becomes an instant. A span that
        /// starts and ends at Sunday midnight becomes a short date with a trailing separator. Other
        /// spans that start at Sunday midnight go to getDayPartitionDescription, and all remaining
        /// spans go to getWeekPartitionDescription. unitVar is not read.
        /// </summary>
        internal static ValueTuple<TimelineNodeDescription, TimelineEventDurationType> describeWeeklyPeriod(SimulationEventPartition @event, DateTime startDt, DateTime finishDt, Unit unitVar)
        {
            // The zero-length test compares the partition's own instants, while the text is built
            // from the startDt parameter.
            if (@event.startInstant == @event.finishInstant)
            {
                var messages = Da.Shared.Helpers.getNiceDateTimeFragments(startDt);
                return ValueTuple.Create(new TimelineNodeDescription(messages, null, messages), TimelineEventDurationType.ZeroMinutesInstant);
            }
            else
            {
                var startIsAtMidnight = DateTime.Equals(startDt.Date, startDt);
                // A Sunday start counts only when it is also at midnight, so a Sunday 09:00 start
                // falls through to the week branch.
                var startIsAtSunday = startIsAtMidnight && startDt.DayOfWeek == DayOfWeek.Sunday;
                var finishIsAtMidnight = DateTime.Equals(finishDt.Date, finishDt);
                var finishIsAtSunday = finishIsAtMidnight && finishDt.DayOfWeek == DayOfWeek.Sunday;
                if (startIsAtSunday && finishIsAtSunday)
                {
                    var messages = new TextFragment[] {
                        new TextFragment(startDt.ToString("ddd, "), TextFragmentEmphasis.Weaker),
                        new TextFragment(startDt.ToString("M/d"), TextFragmentEmphasis.Stronger)
                    };
                    // Only the third part gets TextFragment.spaceDashSpace appended after the
                    // date. The first part stays just the day and date.
                    return ValueTuple.Create(new TimelineNodeDescription(messages, null, messages.Append(TextFragment.spaceDashSpace).ToArray()), TimelineEventDurationType.NonzeroMinutesStartEndOuterDateSpan);
                }
                else if (startIsAtSunday)
                {
                    // finishIsAtMidnight is passed on so the day formatter can tell whether the
                    // finish has a time of day. null fills the Unit parameter.
                    return getDayPartitionDescription(@event, startDt, finishDt, finishIsAtMidnight, null);
                }
                else
                {
                    // Every flag computed above except startIsAtSunday is forwarded, since that
                    // one is already known to be false here.
                    return getWeekPartitionDescription(@event, startDt, finishDt, startIsAtMidnight, finishIsAtMidnight, finishIsAtSunday, null);
                }
            }
        }
    }
}

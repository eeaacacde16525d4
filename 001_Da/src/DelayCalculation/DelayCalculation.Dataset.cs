/*
 * Turns schedule data into integer form for delay analysis. Activity constraints become packed
 * minute offsets from a base date, and actual dates become minute offsets. A predecessor graph is
 * checked for cycles with an iterative depth-first search. Two or more snapshots are loaded in
 * parallel in data-date order, with any load failures reported against their snapshots.
 * Unification activities get consecutive global activity and relationship ids through shared
 * counters and lookup tables, and links to activities not yet added are deferred.
 */
using Microsoft.FSharp.Core;
using Primavera;
using Primavera.Helpers;
using static Primavera.XerParser;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UtilFs.Collections;

namespace Da
{
    public static partial class DelayCalculation
    {
        /// <summary>
        /// One shared empty read-only collection that callers can reuse instead of allocating a new
        /// empty array each time.
        /// </summary>
        internal static IReadOnlyCollection<int> emptyReadOnlyColl { get; } = new int[] {};

        /// <summary>
        /// Packs a constraint into one int: the offset in whole minutes from baseDate, shifted left
        /// three bits, plus a kind code in the low bits (1 mandatory start, 2 mandatory finish, 3
        /// start on/on-or-after, 4 finish on/on-or-after, 5 as-late-as-possible). For example,
        /// StartOn two hours after baseDate gives 120 &lt;&lt; 3 = 960, plus 3 = 963.
        /// As-late-as-possible carries no offset, and 0 means no encodable constraint.
        /// </summary>
        public static int mapActivityConstraint(DateTime baseDate, ActivityConstraint activityConstraint) =>
             activityConstraint switch
            {
                ActivityConstraint.StartOn startOn =>
                          (((int) (startOn.Item - baseDate).TotalMinutes) << 3) + 3,
                ActivityConstraint.FinishOn finishOn =>
                          (((int) (finishOn.Item - baseDate).TotalMinutes) << 3) + 4,
                ActivityConstraint.MandatoryStart mandatoryStart =>
                          (((int) (mandatoryStart.Item - baseDate).TotalMinutes) << 3) + 1,
                ActivityConstraint.MandatoryFinish mandatoryFinish =>
                          (((int) (mandatoryFinish.Item - baseDate).TotalMinutes) << 3) + 2,
                ActivityConstraint.EarlyDate earlyDate => earlyDate.Item.Item1 switch
                          {
                              EarlyDateConstraint.FinishOnOrAfter earlyFinishConstraint =>
                                  (((int) (earlyFinishConstraint.Item - baseDate).TotalMinutes) << 3) + 4,
                              var earlyConstraint =>
                                  (((int) (((EarlyDateConstraint.StartOnOrAfter) earlyConstraint).Item - baseDate)
                                      .TotalMinutes) << 3) + 3
                          },
                ActivityConstraint.LateDate lateDate => lateDate.Item.Item2 switch
                          {
                              { IsSome: true } earlyConstraint => earlyConstraint.Value switch
                              {
                                  EarlyDateConstraint.FinishOnOrAfter earlyFinishConstraint =>
                                      (((int) (earlyFinishConstraint.Item - baseDate).TotalMinutes) << 3) + 4,
                                  var someConstraint =>
                                      (((int) (((EarlyDateConstraint.StartOnOrAfter) someConstraint).Item - baseDate)
                                          .TotalMinutes) << 3) + 3
                              },
                              _ => 0
                          },
                { Tag: ActivityConstraint.Tags.AsLateAsPossible } => 5,
                _ => 0
            };

        /// <summary>
        /// Returns actual start and finish as whole minutes after baseDate, with int.MaxValue
        /// standing for a date not yet recorded. For example, a start two hours after baseDate and
        /// no finish gives (120, int.MaxValue). A finish without a start throws.
        /// </summary>
        public static (int start, int finish) actualDatesInMinutes(DateTime baseDate, Activity activity) =>
             (activity.ActualStart, activity.ActualFinish) switch
            {
                ({ IsNone: true }, { IsNone: true }) => (int.MaxValue, int.MaxValue),
                ({ IsSome: true } start, { IsNone: true }) =>
                          (((int) (start.Value - baseDate).TotalMinutes), int.MaxValue),
                ({ IsSome: true } start, { IsSome: true } finish) =>
                          (((int) (start.Value - baseDate).TotalMinutes),
                              ((int) (finish.Value - baseDate).TotalMinutes)),
                  _ => throw new Exception("impossible")
            };

        /// <summary>
        /// True only if there are no resource-dependent activities, no external relationships in
        /// use, and no external start or finish dates, and the progressed, start-to-start lag and
        /// lag calendar modes are all standard.
        /// </summary>
        public static bool advancedFeaturesAreAcceptable(AdvancedScheduleFeatureStats features) =>
             (features.NumResourceDependentActivities == 0 &&
                  (!features.UsesExternalRelationships ||
                   features.NumExternalRelationships == 0) &&
                  features.
                      NumActivitiesWithExternalStartOrFinish == 0 &&
                  !features.
                      UsesNonstandardProgressedSchedulingMode &&
                  !features.UsesNonstandardStartToStartLagMode &&
                  !features.
                      UsesNonstandardLagCalendarMode);

        /// <summary>
        /// Iterative depth-first search along predecessor links, so deep chains cannot exhaust the
        /// call stack. Resource-dependent and external-interest activities are never roots and are
        /// never pushed as predecessors. Returns ValueNone for an acyclic graph, or ValueSome with
        /// the activities on the first cycle found.
        /// </summary>
        public static FSharpValueOption<Activity[]> detectCycle(Schedule schedule)
        {
             var predecessors = schedule.Predecessors;
            var visitStack = new Stack<int>();

             var visitStates =
                   new TypedIndexArray<VisitState>(new VisitState[schedule.Activities.rawArrayUnsafe.Length]);
             visitStack.Clear();
             // Sets every slot to NotVisited before the traversal compares slots against that
             // state.
             System.Array.Fill(visitStates.rawArrayUnsafe, VisitState.NotVisited);
            try
            {
                for (var nodeIndex = 0; nodeIndex < schedule.Activities.rawArrayUnsafe.Length; nodeIndex++)
                {
                    if (visitStates.rawArrayUnsafe[nodeIndex].Equals(VisitState.NotVisited) &&
                        schedule.Activities.rawArrayUnsafe[nodeIndex].ActivityType != ActivityType.ResourceDependent &&
                        schedule.Activities.rawArrayUnsafe[nodeIndex].ActivityType != ActivityType.ExternalInterest)
                    {
                        // A node is peeked twice. The first time it is NotVisited, so it is marked
                        // Visiting and its predecessors are pushed above it. The second time it is
                        // still Visiting, so its predecessors are finished and it becomes Visited.
                        visitStack.Push(nodeIndex);
                        while (visitStack.Count > 0)
                        {
                            var top = visitStack.Peek();

                            switch (visitStates.rawArrayUnsafe[top].Tag)
                            {
                                case VisitState.Tags.NotVisited:
                                     visitStates.rawArrayUnsafe[top] = VisitState.Visiting;

                                     var preds = predecessors.rawArrayUnsafe[top];
                                    for (var i = 0; i < preds.Length; i++)
                                    {
                                        var rel = preds[i];
                                        var predNodeIndex = rel.PredActId;

                                        // Only unvisited predecessors are pushed. A predecessor
                                        // already Visited lies on a finished path and is ignored.
                                        if (visitStates.rawArrayUnsafe[predNodeIndex].Tag == VisitState.Tags.NotVisited)
                                        {
                                            var predActivity = schedule.Activities.rawArrayUnsafe[rel.PredActId];
                                            if (predActivity.ActivityType != ActivityType.ResourceDependent &&
                                                predActivity.ActivityType != ActivityType.ExternalInterest)
                                            {
                                                visitStack.Push(rel.PredActId);
                                            }
                                        }
                                        else
                                            if (visitStates.rawArrayUnsafe[predNodeIndex].Tag == VisitState.Tags.Visiting)
                                        {
                                            var cyclicalActivities
                                                = new List<Activity> {
                                                    schedule.Activities.rawArrayUnsafe
                                                        [rel.PredActId]
                                                };

                                             var keepGoing = true;
                                            // Unwinds the stack down to the predecessor, keeping
                                            // only Visiting entries, which form the current path.
                                            // Unvisited siblings and duplicate entries are
                                            // dropped. The predecessor is also Visiting when
                                            // popped, so it appears at both ends of the list,
                                            // closing the loop.
                                            while (visitStack.Count > 0 && keepGoing)
                                            {
                                                predNodeIndex = visitStack.Pop();

                                                 if (visitStates.rawArrayUnsafe[predNodeIndex].Equals(VisitState.Visiting))
                                                {
                                                     cyclicalActivities.Add(schedule.Activities.rawArrayUnsafe[predNodeIndex]);
                                                }

                                                 keepGoing = predNodeIndex != rel.PredActId;
                                            }

                                             // Throwing leaves the nested loops in one step. The
                                             // catch below turns this exception into the result.
                                             throw
                                                   new CycleDetectedExn(
                                                       cyclicalActivities
                                                           .ToArray());
                                        }
                                    }

                                    break;
                                case VisitState.Tags.Visiting:
                                     visitStack.Pop();
                                    visitStates.rawArrayUnsafe[top] = VisitState.Visited;
                                    break;
                                // A node can be pushed more than once before its first visit, so
                                // leftover entries for finished nodes are simply popped.
                                case VisitState.Tags.Visited:
                                    visitStack.Pop();
                                    break;
                            }
                        }
                    }
                }
                return FSharpValueOption<Activity[]>.ValueNone;
            }
            catch (Exception exn)
            {
                // Only the cycle exception becomes a result; any other exception is rethrown
                // unchanged.
                if (exn is CycleDetectedExn cycleDetectedExn) return (FSharpValueOption<Activity[]>.NewValueSome(cycleDetectedExn.Data0));
                else throw;
            }
        }

        public static FSharpResult<LoadedDataset, LoadFailureInfo> loadDataset(
            CancellationToken token, SnapshotToLoad[] snapshots)
        {
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();
            // At least two snapshots are required, and their data dates must all differ.
            if (snapshots.Length < 2) throw new Exception("no enough project infos to analyze");

            // For example, three snapshots where two share a data date give 2 distinct dates,
            // fewer than 3, so this throws.
            if (snapshots.Select(snapshotToLoad => snapshotToLoad.projectInfo.DataDate).Distinct().Count() < snapshots.Length)
                throw new Exception("duplicate data dates");

            var conversionOptions
                = new Options(false,
                              CalendarMode
                                  .FullCalendarData);

             var sortedSnapshots
                   = snapshots.OrderBy(snapshotToLoad => snapshotToLoad.projectInfo.DataDate).ToArray();

             // AsOrdered keeps the results in sortedSnapshots order, so the indices returned by
             // the partition below point back to the right snapshot.
             var loadResults
                   = sortedSnapshots
                       .AsParallel()
                       .AsOrdered()
                       .Select(snapshotToLoad => loadProjectFile(token, conversionOptions, snapshotToLoad))
                       .ToArray();

             var (loadedSchedules, loadErrors)
                   = UtilFs.Collections.Array
                       .partitionResulti<FSharpResult<Schedule, LoadFailure>, Schedule, LoadFailure>(
                           FuncConvert.FromFunc<FSharpResult<Schedule, LoadFailure>, FSharpResult<Schedule, LoadFailure>>(
                               result => result),
                           loadResults);

            // Success only if every snapshot loaded. Otherwise all failures are reported and the
            // schedules that did load are discarded.
            if (loadedSchedules.Length == loadResults.Length)
            {
                 return loadedDataSetResult(snapshots, stopwatch, sortedSnapshots, loadedSchedules,
                                                null);
            }

                        if (loadErrors is null)
                            throw new ArgumentNullException(nameof(loadErrors));

                        var loadErrors_ = new Tuple<SnapshotToLoad, LoadFailure>[loadErrors.Length];
                        for (int i = 0; i < loadErrors_.Length; i++)
                        {
                            var loadError = loadErrors[i];
                            // Each failure index refers to sortedSnapshots, not to the caller's
                            // original array order.
                            loadErrors_[i] = new Tuple<SnapshotToLoad, LoadFailure>(sortedSnapshots[loadError.Item1],
                                                             loadError
                                                                 .Item2);
                        }
            return FSharpResult<LoadedDataset, LoadFailureInfo>.NewError(new LoadFailureInfo(loadErrors_));
        }

        /// <summary>
        /// Assigns the next global activity id to act and reserves a contiguous block of
        /// relationship ids, one per predecessor, starting at nextGlobalRelId. The counters are
        /// FSharpRef cells, so advances carry over to the caller's next call. A predecessor
        /// resolves now only if its code was added earlier; otherwise it is queued in
        /// deferredPredRels with its code and reserved id.
        /// </summary>
        internal static void addUnificationActivity(
            AutoIncrementDictionary<(int globalActId, string actName)> activityNames,
            Dictionary<string, int> globalActIdByActCode,
            Dictionary<(int predGlobalActId, int succGlobalActId, RelationshipType relType), int>
                globalRelIdByGlobalActIds, Types.UnifiedRel[] globalPredRels, Types.RelsHandle[] globalPredHandles,
            List<(int globalRelId, string predActCode, int succGlobalActId,
                RelationshipType relType)>
                deferredPredRels, string[] actCodes, FSharpRef<int> nextGlobalActId,
            FSharpRef<int> nextGlobalRelId, UnificationActivity act
        )
        {
             // Dictionary.Add throws if this activity code was already added.
             globalActIdByActCode.Add(act.
                                          code, nextGlobalActId.contents);
            // The handle records where this activity's relationship block starts and how many
            // entries it has. For example, start 10 with 3 predecessors covers ids 10 to 12.
            globalPredHandles[nextGlobalActId.contents] = new Types.RelsHandle(nextGlobalRelId.contents,
                                                                        act.
                                                                            predecessors
                                                                            .Count);
            actCodes[nextGlobalActId.contents] = act.code;

            foreach (var linkedActName in act.names)
            {
                // Registers each linked name paired with this activity's global id in
                // activityNames.
                var globalActId =
                    activityNames.GetOrIncrement((nextGlobalActId.contents, linkedActName));
            }

            for (var i = 0; i < act.predecessors.Count; i++)
            {
                var (rel, relType) = act.predecessors[i];
                var globalRelId = nextGlobalRelId.contents + (i * 1);

                if (globalActIdByActCode.TryGetValue(rel.code, out var predGlobalActId))
                {
                         // Add throws on a repeated (predecessor, successor, type) triple, so the
                         // same link cannot be listed twice for one activity.
                         globalRelIdByGlobalActIds.Add((predGlobalActId, nextGlobalActId.contents, relType),
                                                       globalRelId);
                        globalPredRels[globalRelId] =
                            new Types.UnifiedRel(globalRelId, predGlobalActId,
                                                  nextGlobalActId.contents, relType);
                }
                else
                {
                         deferredPredRels.Add((globalRelId, rel.code,
                                                  nextGlobalActId.contents,
                                                  relType));
                }
            }

            // Both counters move past what this call used. In the example above the next
            // relationship id becomes 13.
            nextGlobalActId.contents = nextGlobalActId.contents + 1;
            nextGlobalRelId.contents = nextGlobalRelId.contents + (act.
                                                                       predecessors.Count)
                                                                   * 1;
        }
    }
}

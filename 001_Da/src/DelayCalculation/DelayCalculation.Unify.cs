using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Primavera;
using Primavera.Helpers;
using Activity = Primavera.Activity;
using UtilFs.Collections;

namespace Da
{
    public static partial class DelayCalculation
    {
        /// <summary>
        /// Unifies the snapshots into one network: activities matched by code, relationships by
        /// (predecessor, successor, type), calendars by name with a new version whenever a calendar's
        /// data changes, WBS nodes by their full code path. Activity ids follow the union of all
        /// snapshots' logic, predecessors first (earliest actual finish first), so relationship ids
        /// are contiguous per successor. Each snapshot becomes a ScheduleSnapshot over these ids.
        /// </summary>
        public static UnifiedDataset unifyDataset(CancellationToken token, FSharpFunc<int, Unit> reportPercent, LoadedDataset dataset)
        {
            var stopwatch = Stopwatch.StartNew();
            reportPercent.Invoke(0);
            var schedules = dataset.schedules.rawArrayUnsafe;
            var infos = dataset.projectInfos.rawArrayUnsafe;
            var baseDate = dataset.baseDate;

            // Activities and relationships of all snapshots, by code.
            var unificationActs = new Dictionary<string, UnificationActivity>();
            var actsInOrder = new List<UnificationActivity>();
            UnificationActivity unificationActivity(Activity act)
            {
                if (!unificationActs.TryGetValue(act.Code, out var ua))
                {
                    ua = new UnificationActivity(act.Code, new HashSet<string>(), DateTime.MaxValue,
                        new List<ValueTuple<UnificationActivity, RelationshipType>>(), VisitState.NotVisited);
                    unificationActs.Add(act.Code, ua);
                    actsInOrder.Add(ua);
                }
                ua.names.Add(act.Name);
                if (act.ActualFinish.IsSome && act.ActualFinish.Value < ua.earliestActualFinish)
                    ua.earliestActualFinish = act.ActualFinish.Value;
                return ua;
            }
            var seenRels = new HashSet<(string, string, RelationshipType)>();
            var numRels = 0;
            foreach (var schedule in schedules)
            {
                token.ThrowIfCancellationRequested();
                var acts = schedule.Activities.rawArrayUnsafe;
                var uas = new UnificationActivity[acts.Length];
                for (var i = 0; i < acts.Length; i++) uas[i] = unificationActivity(acts[i]);
                for (var i = 0; i < acts.Length; i++)
                {
                    foreach (var rel in schedule.Predecessors.rawArrayUnsafe[i])
                    {
                        if (seenRels.Add((acts[rel.PredActId].Code, acts[i].Code, rel.RelType)))
                        {
                            uas[i].predecessors.Add(new ValueTuple<UnificationActivity, RelationshipType>(uas[rel.PredActId], rel.RelType));
                            numRels++;
                        }
                    }
                }
            }
            foreach (var ua in actsInOrder) ua.predecessors.Sort(CompareByDateDescending.Invoke);
            reportPercent.Invoke(20);

            // Global ids: depth-first over predecessors, an activity after its predecessors.
            var numActs = actsInOrder.Count;
            var activityNames = new AutoIncrementDictionary<(int globalActId, string actName)>();
            var globalActIdByActCode = new Dictionary<string, int>();
            var globalRelIdByGlobalActIds = new Dictionary<(int predGlobalActId, int succGlobalActId, RelationshipType relType), int>();
            var globalPredRels = new Types.UnifiedRel[numRels];
            var globalPredHandles = new Types.RelsHandle[numActs];
            var deferredPredRels = new List<(int globalRelId, string predActCode, int succGlobalActId, RelationshipType relType)>();
            var actCodes = new string[numActs];
            var nextGlobalActId = new FSharpRef<int>(0);
            var nextGlobalRelId = new FSharpRef<int>(0);
            var stack = new Stack<UnificationActivity>();
            foreach (var root in actsInOrder)
            {
                if (!root.visitState.IsNotVisited) continue;
                stack.Push(root);
                while (stack.Count > 0)
                {
                    var top = stack.Peek();
                    switch (top.visitState.Tag)
                    {
                        case VisitState.Tags.NotVisited:
                            top.visitState = VisitState.Visiting;
                            foreach (var (pred, _) in top.predecessors)
                                if (pred.visitState.IsNotVisited) stack.Push(pred);
                            break;
                        case VisitState.Tags.Visiting:
                            stack.Pop();
                            top.visitState = VisitState.Visited;
                            addUnificationActivity(activityNames, globalActIdByActCode, globalRelIdByGlobalActIds, globalPredRels,
                                globalPredHandles, deferredPredRels, actCodes, nextGlobalActId, nextGlobalRelId, top);
                            break;
                        default:
                            stack.Pop();
                            break;
                    }
                }
            }
            foreach (var (globalRelId, predActCode, succGlobalActId, relType) in deferredPredRels)
            {
                var predGlobalActId = globalActIdByActCode[predActCode];
                globalRelIdByGlobalActIds.Add((predGlobalActId, succGlobalActId, relType), globalRelId);
                globalPredRels[globalRelId] = new Types.UnifiedRel(globalRelId, predGlobalActId, succGlobalActId, relType);
            }

            // Successor-ordered copy of the relationships.
            var succCounts = new int[numActs];
            foreach (var rel in globalPredRels) succCounts[rel.predActId]++;
            var globalSuccHandles = new Types.RelsHandle[numActs];
            var offset = 0;
            for (var a = 0; a < numActs; a++)
            {
                globalSuccHandles[a] = new Types.RelsHandle(offset, succCounts[a]);
                offset += succCounts[a];
            }
            var succRels = new Types.UnifiedRel[numRels];
            var succPositionByRelId = new int[numRels];
            var filled = new int[numActs];
            foreach (var rel in globalPredRels)
            {
                var pos = globalSuccHandles[rel.predActId].offset + filled[rel.predActId]++;
                succRels[pos] = rel;
                succPositionByRelId[rel.id] = pos;
            }

            // Activity names by name id.
            var names = new List<string>();
            var nameActs = new List<int>();
            var firstNameIds = new int[numActs];
            for (var a = 0; a < numActs; a++)
            {
                var first = true;
                foreach (var name in unificationActs[actCodes[a]].names)
                {
                    var nameId = activityNames.GetOrIncrement((a, name));
                    if (nameId == names.Count) { names.Add(name); nameActs.Add(a); }
                    if (first) { firstNameIds[a] = nameId; first = false; }
                }
            }
            var network = new Types.UnifiedNetwork(numActs, numRels,
                new TypedIndexArray<Types.UnifiedRel>(globalPredRels), new TypedIndexArray<Types.UnifiedRel>(globalPredRels), succRels,
                new TypedIndexArray<int>(succPositionByRelId),
                new TypedIndexArray<Types.RelsHandle>(globalPredHandles), new TypedIndexArray<Types.RelsHandle>(globalSuccHandles),
                new TypedIndexArray<string>(actCodes), globalActIdByActCode, new TypedIndexArray<string>(names.ToArray()),
                new TypedIndexArray<int>(nameActs.ToArray()), new TypedIndexArray<int>(firstNameIds));
            reportPercent.Invoke(40);

            // Calendars: a new version of a calendar whenever its data differs from its last version.
            var latestDate = FSharpValueOption<DateTime>.NewValueSome(infos[infos.Length - 1].DataDate);
            foreach (var info in infos) latestDate = LaterOfOptionalDates.Instance.Invoke(latestDate, ProjectCurrentFinish.Instance.Invoke(info));
            var minutesSince = new MinutesSince(baseDate);
            var initialCalendarDomainMax = minutesSince.Invoke(latestDate.Value) + 2 * 365 * 1440;
            var calendarCache = new Calendars.ProcessedCalendarCache(baseDate);
            var idByName = new Dictionary<string, int>();
            var calendarNames = new List<string>();
            var versionsByCalendar = new List<List<int>>();
            var versions = new List<Types.UnifiedCalendarVersion>();
            var processed = new Dictionary<int, Calendars.ProcessedCalendar>();
            for (var i = 0; i < schedules.Length; i++)
            {
                foreach (var calendar in schedules[i].Calendars.rawArrayUnsafe)
                {
                    if (!idByName.TryGetValue(calendar.Name, out var calId))
                    {
                        calId = calendarNames.Count;
                        idByName.Add(calendar.Name, calId);
                        calendarNames.Add(calendar.Name);
                        versionsByCalendar.Add(new List<int>());
                    }
                    var pc = calendarCache.GetProcessedCalendar(calendar, initialCalendarDomainMax);
                    processed[pc.Id] = pc;
                    var calVersions = versionsByCalendar[calId];
                    if (calVersions.Count > 0)
                    {
                        var last = versions[calVersions[calVersions.Count - 1]];
                        if (last.processedId == pc.Id && last.conversionFactors.Equals(calendar.ConversionFactors)) continue;
                    }
                    var verName = calVersions.Count == 0 ? calendar.Name : calendar.Name + " (" + (calVersions.Count + 1) + ")";
                    calVersions.Add(versions.Count);
                    versions.Add(new Types.UnifiedCalendarVersion(versions.Count, calId, pc.Id, verName, calendar.Name, calendar.ConversionFactors, i));
                }
            }
            var processedCalendars = new Calendars.ProcessedCalendar[processed.Count == 0 ? 0 : MaxKey(processed) + 1];
            foreach (var kv in processed) processedCalendars[kv.Key] = kv.Value;
            ArrayModule.Iterate(new EnsureCalendarDomain(initialCalendarDomainMax), new List<Calendars.ProcessedCalendar>(processed.Values).ToArray());
            var globalCalendars = new Types.UnifiedCalendar[calendarNames.Count];
            for (var c = 0; c < globalCalendars.Length; c++)
                globalCalendars[c] = new Types.UnifiedCalendar(c, calendarNames[c], new TypedIndexArray<int>(versionsByCalendar[c].ToArray()));
            reportPercent.Invoke(60);

            // WBS nodes by full code; the project nodes of all snapshots are the root.
            var wbsNodeNames = new AutoIncrementDictionary<string>();
            var wbsNames = new List<string>();
            int wbsNameId(string name)
            {
                var id = wbsNodeNames.GetOrIncrement(name);
                if (id == wbsNames.Count) wbsNames.Add(name);
                return id;
            }
            var wbsChildren = new List<List<Types.UnifiedWbsNode>>();
            var wbsNodes = new List<Types.UnifiedWbsNode>();
            var wbsIdByFullCode = new Dictionary<string, int>();
            Types.UnifiedWbsNode newWbsNode(string fullCode, string name, FSharpValueOption<Types.UnifiedWbsNode> parent)
            {
                var children = new List<Types.UnifiedWbsNode>();
                var node = new Types.UnifiedWbsNode(wbsNodes.Count, fullCode, name, parent.IsSome ? parent.Value.depth + 1 : 0, parent, children);
                wbsNodes.Add(node);
                wbsChildren.Add(children);
                if (parent.IsSome) wbsChildren[parent.Value.id].Add(node);
                wbsIdByFullCode[fullCode] = node.id;
                wbsNameId(name);
                return node;
            }
            var rootNode = newWbsNode("", schedules.Length == 0 || schedules[0].WbsNodes.rawArrayUnsafe.Length == 0 ? "" : schedules[0].WbsNodes.rawArrayUnsafe[0].Name, FSharpValueOption<Types.UnifiedWbsNode>.ValueNone);
            var wbsScheduleIdToGlobalIdByProject = new Dictionary<int, TypedIndexArray<int>>();
            for (var i = 0; i < schedules.Length; i++)
            {
                var nodes = schedules[i].WbsNodes.rawArrayUnsafe;
                var toGlobal = new int[nodes.Length];
                for (var w = 0; w < nodes.Length; w++)
                {
                    var node = nodes[w];
                    wbsNameId(node.Name);
                    if (node.ParentId.IsNone) { toGlobal[w] = rootNode.id; continue; }
                    var parent = wbsNodes[toGlobal[node.ParentId.Value]];
                    var fullCode = parent.id == rootNode.id ? node.Code : parent.fullCode + "." + node.Code;
                    toGlobal[w] = wbsIdByFullCode.TryGetValue(fullCode, out var id)
                        ? id
                        : newWbsNode(fullCode, node.Name, FSharpValueOption<Types.UnifiedWbsNode>.NewValueSome(parent)).id;
                }
                wbsScheduleIdToGlobalIdByProject.Add(i, new TypedIndexArray<int>(toGlobal));
            }
            var globalWbsNodes = new TypedIndexArray<Types.UnifiedWbsNode>(wbsNodes.ToArray());
            reportPercent.Invoke(80);

            var unifiedSchedule = new Types.UnifiedSchedule<Calendars.ProcessedCalendar>(baseDate, network,
                new Types.UnifiedCalendars<Calendars.ProcessedCalendar>(new TypedIndexArray<Types.UnifiedCalendar>(globalCalendars),
                    new TypedIndexArray<Types.UnifiedCalendarVersion>(versions.ToArray()),
                    new TypedIndexArray<Calendars.ProcessedCalendar>(processedCalendars)),
                new Types.UnifiedWbs(globalWbsNodes, rootNode, new TypedIndexArray<string>(wbsNames.ToArray())));
            var builder = new SnapshotBuilder(dataset, new TypedIndexArray<Types.UnifiedCalendar>(globalCalendars),
                new TypedIndexArray<Types.UnifiedCalendarVersion>(versions.ToArray()), idByName, wbsScheduleIdToGlobalIdByProject,
                wbsNodeNames, globalWbsNodes, activityNames, globalActIdByActCode, globalRelIdByGlobalActIds, network);
            var snapshots = new Types.ScheduleSnapshot[schedules.Length];
            for (var i = 0; i < schedules.Length; i++)
            {
                token.ThrowIfCancellationRequested();
                snapshots[i] = builder.Invoke(i, schedules[i]);
            }
            reportPercent.Invoke(100);
            return new UnifiedDataset(unifiedSchedule, new TypedIndexArray<Types.ScheduleSnapshot>(snapshots), stopwatch.Elapsed);
        }

        private static int MaxKey(Dictionary<int, Calendars.ProcessedCalendar> d)
        {
            var max = -1;
            foreach (var k in d.Keys) max = Math.Max(max, k);
            return max;
        }

        internal sealed partial class SnapshotBuilder
        {
            /// <summary>The snapshot's calendar version of a calendar: its latest version made up to this snapshot, else its first.</summary>
            private Types.UnifiedCalendarVersion versionAt(int calId, int snapshotId)
            {
                var calVersions = globalCalendars.rawArrayUnsafe[calId].versions.rawArrayUnsafe;
                var version = versions.rawArrayUnsafe[calVersions[0]];
                foreach (var v in calVersions)
                    if (versions.rawArrayUnsafe[v].firstProject <= snapshotId) version = versions.rawArrayUnsafe[v];
                return version;
            }

            public override Types.ScheduleSnapshot Invoke(int snapshotId, Schedule schedule)
            {
                var info = dataset.projectInfos.rawArrayUnsafe[snapshotId];
                var baseDate = dataset.baseDate;
                var minutesSince = new MinutesSince(baseDate);
                var numActs = network.cwg;
                var numRels = network.cwh;

                var wbsToGlobal = wbsScheduleIdToGlobalIdByProject[snapshotId].rawArrayUnsafe;
                var wbsNodeExists = new bool[globalWbsNodes.rawArrayUnsafe.Length];
                var wbsNodeName = new int[wbsNodeExists.Length];
                var scheduleWbs = schedule.WbsNodes.rawArrayUnsafe;
                for (var w = 0; w < scheduleWbs.Length; w++)
                {
                    wbsNodeExists[wbsToGlobal[w]] = true;
                    wbsNodeName[wbsToGlobal[w]] = wbsNodeNames.GetOrIncrement(scheduleWbs[w].Name);
                }
                for (var w = 0; w < wbsNodeExists.Length; w++)
                    if (!wbsNodeExists[w]) wbsNodeName[w] = wbsNodeNames.GetOrIncrement(globalWbsNodes.rawArrayUnsafe[w].initialName);

                var calendarVersion = new Types.UnifiedCalendarVersion[globalCalendars.rawArrayUnsafe.Length];
                for (var c = 0; c < calendarVersion.Length; c++) calendarVersion[c] = versionAt(c, snapshotId);

                var activityExists = new bool[numActs];
                var activityCalendarId = new int[numActs];
                var activityType = new ActivityType[numActs];
                var activityConstraint = new ActivityConstraint[numActs];
                var activityCalculationConstraint = new int[numActs];
                var activityRemainingDuration = new int[numActs];
                var activityActualStart = new int[numActs];
                var activityActualFinish = new int[numActs];
                var activityWbsNode = new int[numActs];
                var activityName = new int[numActs];
                var activitySuspendResume = new Dictionary<int, (int, int)>();
                var alapActivities = new List<int>();
                System.Array.Fill(activityConstraint, ActivityConstraint.AsSoonAsPossible);
                System.Array.Fill(activityActualStart, int.MaxValue);
                System.Array.Fill(activityActualFinish, int.MaxValue);
                for (var a = 0; a < numActs; a++) activityName[a] = activityNames.GetOrIncrement((a, network.cwq.rawArrayUnsafe[network.cws.rawArrayUnsafe[a]]));

                var acts = schedule.Activities.rawArrayUnsafe;
                var globalIds = new int[acts.Length];
                for (var i = 0; i < acts.Length; i++)
                {
                    var act = acts[i];
                    var a = globalActIdByActCode[act.Code];
                    globalIds[i] = a;
                    activityExists[a] = true;
                    activityCalendarId[a] = idByName[schedule.Calendars.rawArrayUnsafe[act.CalendarId].Name];
                    activityType[a] = act.ActivityType;
                    activityConstraint[a] = act.Constraint;
                    activityCalculationConstraint[a] = mapActivityConstraint(baseDate, act.Constraint);
                    if (activityCalculationConstraint[a] == 5) alapActivities.Add(a);
                    activityRemainingDuration[a] = act.RemainingDuration;
                    var (start, finish) = actualDatesInMinutes(baseDate, act);
                    activityActualStart[a] = start;
                    activityActualFinish[a] = finish;
                    activityWbsNode[a] = wbsToGlobal[act.WbsId];
                    activityName[a] = activityNames.GetOrIncrement((a, act.Name));
                    if (act.SuspendDate.IsSome)
                        activitySuspendResume[a] = (minutesSince.Invoke(act.SuspendDate.Value),
                            act.ResumeDate.IsSome ? minutesSince.Invoke(act.ResumeDate.Value) : int.MinValue);
                }

                var relationshipExists = new bool[numRels];
                var relationshipLag = new int[numRels];
                for (var i = 0; i < acts.Length; i++)
                {
                    foreach (var rel in schedule.Predecessors.rawArrayUnsafe[i])
                    {
                        var r = globalRelIdByGlobalActIds[(globalIds[rel.PredActId], globalIds[i], rel.RelType)];
                        relationshipExists[r] = true;
                        relationshipLag[r] = rel.Lag;
                    }
                }
                alapActivities.Sort();

                return new Types.ScheduleSnapshot(snapshotId, info, minutesSince.Invoke(info.DataDate),
                    info.CurrentFinish.IsSome ? FSharpValueOption<int>.NewValueSome(minutesSince.Invoke(info.CurrentFinish.Value)) : FSharpValueOption<int>.ValueNone,
                    new TypedIndexArray<bool>(wbsNodeExists), new TypedIndexArray<int>(wbsNodeName),
                    new TypedIndexArray<Types.UnifiedCalendarVersion>(calendarVersion),
                    new TypedIndexArray<bool>(activityExists), new TypedIndexArray<int>(activityCalendarId),
                    new TypedIndexArray<ActivityType>(activityType), new TypedIndexArray<ActivityConstraint>(activityConstraint),
                    new TypedIndexArray<int>(activityCalculationConstraint), new TypedIndexArray<int>(activityRemainingDuration),
                    new TypedIndexArray<int>(activityActualStart), new TypedIndexArray<int>(activityActualFinish),
                    new TypedIndexArray<int>(activityWbsNode), new TypedIndexArray<int>(activityName),
                    activitySuspendResume, alapActivities.ToArray(),
                    new TypedIndexArray<bool>(relationshipExists), new TypedIndexArray<int>(relationshipLag));
            }
        }
    }
}

/*
 * At type initialization, fills two shared arrays with lane indices and their negations and loads
 * each into a Vector<int>. The rest are helpers. Some find an activity's relationship slices in
 * flat arrays and search them by id. Others format durations, relationship types, constraints and
 * activity types as text. One adapts a task-returning function into an Elmish command. The last
 * read an activity's predecessors or successors from a unified network through offset/count
 * handles.
 */
using System;
using System.Numerics;

using static Da.ModuleData.Helpers;

namespace Da.ModuleData
{
		static class Calendars
		{
				/// <summary>
				/// Holds 0, 1, 2, … in successive lanes, loaded from the first
				/// Vector&lt;int&gt;.Count entries of the filled increasing array.
				/// </summary>
				internal static readonly Vector<int> ascendingIndices;
				/// <summary>
				/// Sized to exactly one vector's worth of lanes, so the lane count of the running
				/// hardware sets its length.
				/// </summary>
				internal static readonly int[] ascendingIndexBuffer = new int[Vector<int>.Count];
				/// <summary>
				/// Holds 0, -1, -2, … in successive lanes, from the filled decreasing array.
				/// </summary>
				internal static readonly Vector<int> negatedIndices;
				internal static readonly int[] negatedIndexBuffer = new int[Vector<int>.Count];
				internal static int initState;

				/// <summary>
				/// The arrays must be filled before each Vector&lt;int&gt; is built, because the
				/// constructor copies their first Vector&lt;int&gt;.Count elements. An array
				/// shorter than the lane count makes that constructor throw.
				/// </summary>
				static Calendars()
				{
						{
								var count = 0;
								while (count < Da.Calendars.increasingArray.Length)
								{
										Da.Calendars.increasingArray[count] = count;
										count = checked(count + 1);
								}

								ascendingIndices = new Vector<int>(Da.Calendars.increasingArray);
						}

						{
								var count = 0;
								while (count < Da.Calendars.decreasingArray.Length)
								{
										// With 8 lanes this writes 0, -1, -2, -3, -4, -5, -6, -7.
										Da.Calendars.decreasingArray[count] = -count;
										count = checked(count + 1);
								}

								negatedIndices = new Vector<int>(Da.Calendars.decreasingArray);
						}
				}
		}
}

namespace Da
{
		public static partial class Helpers
		{
				/// <summary>
				/// The predecessor slice is located from the packed offset field by the _aux
				/// helper. The successor version below decodes its offset itself.
				/// </summary>
				public static Span<Types.RelationshipParameters> getActivityPredecessorRelationships<a>(Types.ScheduleInputs<a> schedule, Types.ActivityParameters activity) =>
						getActivityPredecessorRelationships_aux(schedule.predecessorRelationships, activity.predsOffset_activityType);

				/// <summary>
				/// Walks forward from the activity's first successor until an entry with bit
				/// 0x08000000 set, which marks the last relationship of that activity. For example,
				/// offset 10 with the flag on entry 12 gives count 3 and index 13, so the span
				/// covers entries 10 to 12 of the shared array.
				/// </summary>
				public static Span<Types.RelationshipParameters> getActivitySuccessorRelationships<a>(Types.ScheduleInputs<a> schedule, Types.ActivityParameters activity)
				{
						var relationships = schedule.successorRelationships;
						var index = activity.succsOffset;
						// A negative offset means the activity has no successors, and the loop is
						// skipped.
						var foundLast = index < 0;
						var count = 0;
						while (!foundLast)
						{
								count = count + 1;
								ref var relationship = ref relationships[index];
								foundLast = (relationship.exists_ignored_hasLag_unused_isFinal_relType_id & 0x08000000) != 0;
								index = index + 1;
						}

						// Only reached with zero when the offset was negative, since a
						// non-negative offset always counts at least one entry.
						if (count == 0)
						{
								return Span<Types.RelationshipParameters>.Empty;
						}

						// The span wraps the schedule's own array, so refs taken from it write
						// straight into the schedule.
						return new Span<Types.RelationshipParameters>(relationships, index - count, count);
				}

				/// <summary>
				/// Linear search comparing the low 25 bits (mask 0x01FFFFFF) of each entry with
				/// relId. relId must be present: if no entry matches, count ends at spr.Length and
				/// the final index throws IndexOutOfRangeException.
				/// </summary>
				public static ref Types.RelationshipParameters getPredecessorRelationshipWithId<a>(Types.ScheduleInputs<a> schedule, Types.ActivityParameters activity, int relId)
				{
						var spr = getActivityPredecessorRelationships(schedule, activity);

						var count = 0;
						var foundIt = false;
						while (!foundIt && count < spr.Length)
						{
								ref var spri = ref spr[count];
								// The guard on the case makes this switch act as a plain equality
								// test between the masked id and relId.
								switch (spri.exists_ignored_hasLag_unused_isFinal_relType_id & 0x01FFFFFF)
								{
										case var _ when (spri.exists_ignored_hasLag_unused_isFinal_relType_id & 0x01FFFFFF) == relId:
												foundIt = true;
												break;

										default:
												count = checked(count + 1);
												break;
								}
						}

						return ref spr[count];
				}

				/// <summary>
				/// Same search as the predecessor version, but over the slice from
				/// getActivitySuccessorRelationships, so the returned ref points into
				/// schedule.successorRelationships.
				/// </summary>
				public static ref Types.RelationshipParameters getSuccessorRelationshipWithId<a>(Types.ScheduleInputs<a> schedule, Types.ActivityParameters activity, int relId)
				{
						var spr = getActivitySuccessorRelationships(schedule, activity);

						var count = 0;
						var foundIt = false;
						while (!foundIt && count < spr.Length)
						{
								ref var spri = ref spr[count];
								switch (spri.exists_ignored_hasLag_unused_isFinal_relType_id & 0x01FFFFFF)
								{
										case var _ when (spri.exists_ignored_hasLag_unused_isFinal_relType_id & 0x01FFFFFF) == relId:
												foundIt = true;
												break;

										default:
												count = checked(count + 1);
												break;
								}
						}

						return ref spr[count];
				}

				/// <summary>
				/// Picks a unit by magnitude, keeping the sign. With HoursPerDay 8: 45 gives "45
				/// wm", -90 gives "-1.5 wh", and 720 gives "1.5 wd". The hour/day threshold is
				/// HoursPerDay × 60 minutes.
				/// </summary>
				public static string getWorkingDurationString(Primavera.TimeConversionFactors conversionFactors, int minutes)
				{
						var absMinutes = Math.Abs(minutes);
						switch (absMinutes)
						{
								case var _ when absMinutes < 60:
										return $"{minutes.ToString()} wm";

								case var _ when (double)absMinutes < conversionFactors.HoursPerDay * 60.0:
										return $"{minutes / 60.0:0.#} wh";

								default:
										return $"{minutes / (conversionFactors.HoursPerDay * 60.0):0.#} wd";
						}
				}

				/// <summary>
				/// Only the four standard relationship types are handled; any other value throws.
				/// </summary>
				public static string printRelTypeAbbrev(Primavera.RelationshipType relType)
				{
						switch (relType)
						{
								case Primavera.RelationshipType.FS:
										return "FS";

								case Primavera.RelationshipType.SS:
										return "SS";

								case Primavera.RelationshipType.FF:
										return "FF";

								case Primavera.RelationshipType.SF:
										return "SF";

								default:
										throw new System.Exception("impossible");
						}
				}

				/// <summary>
				/// Builds the full wording of an early-date constraint with a year-bearing date
				/// from the shared formatter.
				/// </summary>
				internal static string printEarlyConstraint(Primavera.EarlyDateConstraint earlyConstraint) =>
						earlyConstraint switch
						{
								Primavera.EarlyDateConstraint.FinishOnOrAfter finishOnOrAfter =>
								    "Finish On Or After " + Da.Shared.Helpers.getNiceDateTimeStringWithYear(((Primavera.EarlyDateConstraint.FinishOnOrAfter)earlyConstraint).Item),

								Primavera.EarlyDateConstraint.StartOnOrAfter startOnOrAfter =>
								    "Start On Or After " + Da.Shared.Helpers.getNiceDateTimeStringWithYear(((Primavera.EarlyDateConstraint.StartOnOrAfter)earlyConstraint).Item),

								_ => throw new System.Exception("impossible"),
						};

				/// <summary>
				/// Late-date counterpart of printEarlyConstraint; unmatched cases throw.
				/// </summary>
				internal static string printLateConstraint(Primavera.LateDateConstraint lateConstraint) =>
						lateConstraint switch
						{
								Primavera.LateDateConstraint.FinishOnOrBefore finishOnOrBefore =>
								    $"Finish On Or Before " + Da.Shared.Helpers.getNiceDateTimeStringWithYear(((Primavera.LateDateConstraint.FinishOnOrBefore)lateConstraint).Item),

								Primavera.LateDateConstraint.StartOnOrBefore startOnOrBefore =>
								    $"Start On Or Before " + Da.Shared.Helpers.getNiceDateTimeStringWithYear(((Primavera.LateDateConstraint.StartOnOrBefore)lateConstraint).Item),

								_ => throw new System.Exception("impossible"),
						};

				/// <summary>
				/// Four-letter short form of the early constraint, followed by the formatted date.
				/// </summary>
				internal static string printEarlyConstraintAbbrev(Primavera.EarlyDateConstraint earlyConstraint) =>
						earlyConstraint switch
						{
								Primavera.EarlyDateConstraint.FinishOnOrAfter item =>
								    $"FOOA " + Da.Shared.Helpers.getNiceDateTimeStringWithYear(((Primavera.EarlyDateConstraint.FinishOnOrAfter)earlyConstraint).Item),

								Primavera.EarlyDateConstraint.StartOnOrAfter item =>
								    $"SOOA " + Da.Shared.Helpers.getNiceDateTimeStringWithYear(((Primavera.EarlyDateConstraint.StartOnOrAfter)earlyConstraint).Item),

								_ => throw new System.Exception("impossible"),
						};

				/// <summary>
				/// Four-letter short form of the late constraint, followed by the formatted date.
				/// </summary>
				internal static string printLateConstraintAbbrev(Primavera.LateDateConstraint lateConstraint) =>
						lateConstraint switch
						{
								Primavera.LateDateConstraint.FinishOnOrBefore item =>
								    $"FOOB " + Da.Shared.Helpers.getNiceDateTimeStringWithYear(((Primavera.LateDateConstraint.FinishOnOrBefore)lateConstraint).Item),

								Primavera.LateDateConstraint.StartOnOrBefore item =>
								    $"SOOB " + Da.Shared.Helpers.getNiceDateTimeStringWithYear(((Primavera.LateDateConstraint.StartOnOrBefore)lateConstraint).Item),

								_ => throw new System.Exception("impossible"),
						};

				/// <summary>
				/// Arm order matters: ASAP is tested first and ALAP just before the throwing
				/// default. In both combined cases the early part is printed before the late part.
				/// So a LateDate with an optional early bound reads the same way as an EarlyDate
				/// with an optional late bound.
				/// </summary>
				public static string printConstraintAbbrev(Primavera.ActivityConstraint activityConstraint) =>
						activityConstraint switch
						{
								{ IsASAP: true } => "ASAP",

								Primavera.ActivityConstraint.StartOn start_on =>
								    $"SO " + Da.Shared.Helpers.getNiceDateTimeStringWithYear(((Primavera.ActivityConstraint.StartOn)activityConstraint).Item),

								Primavera.ActivityConstraint.FinishOn finish_on =>
								    $"FO " + Da.Shared.Helpers.getNiceDateTimeStringWithYear(((Primavera.ActivityConstraint.FinishOn)activityConstraint).Item),

								Primavera.ActivityConstraint.MandatoryStart mandatory_start =>
								    $"MSO " + Da.Shared.Helpers.getNiceDateTimeStringWithYear(((Primavera.ActivityConstraint.MandatoryStart)activityConstraint).Item),

								Primavera.ActivityConstraint.MandatoryFinish mandatory_finish =>
								    $"MFO " + Da.Shared.Helpers.getNiceDateTimeStringWithYear(((Primavera.ActivityConstraint.MandatoryFinish)activityConstraint).Item),

								Primavera.ActivityConstraint.EarlyDate early_date =>
								    early_date.Item.Item2.IsNone
										    ? printEarlyConstraintAbbrev(early_date.Item.Item1)
										    : printEarlyConstraintAbbrev(early_date.Item.Item1) + " & " +
										      printLateConstraintAbbrev(early_date.Item.Item2.Value),

								Primavera.ActivityConstraint.LateDate late_date =>
								    late_date.Item.Item2.IsNone
										    ? printLateConstraintAbbrev(late_date.Item.Item1)
										    : printEarlyConstraintAbbrev(late_date.Item.Item2.Value) +
										      " & " + printLateConstraintAbbrev(late_date.Item.Item1),

								{ IsALAP: true } => "ALAP",

								_ => throw new System.Exception("impossible"),
						};

				/// <summary>
				/// Same case structure and early-then-late ordering as printConstraintAbbrev, with
				/// full wording.
				/// </summary>
				public static string printConstraint(Primavera.ActivityConstraint activityConstraint) =>
						activityConstraint switch
						{
								{ IsASAP: true } => "As Soon As Possible",

								Primavera.ActivityConstraint.StartOn start_on =>
								    $"Start On " + Da.Shared.Helpers.getNiceDateTimeStringWithYear(((Primavera.ActivityConstraint.StartOn)activityConstraint).Item),

								Primavera.ActivityConstraint.FinishOn finish_on =>
								    $"Finish On " + Da.Shared.Helpers.getNiceDateTimeStringWithYear(((Primavera.ActivityConstraint.FinishOn)activityConstraint).Item),

								Primavera.ActivityConstraint.MandatoryStart mandatory_start =>
								    $"Mandatory Start On " + Da.Shared.Helpers.getNiceDateTimeStringWithYear(((Primavera.ActivityConstraint.MandatoryStart)activityConstraint).Item),

								Primavera.ActivityConstraint.MandatoryFinish mandatory_finish =>
								    $"Mandatory Finish On " + Da.Shared.Helpers.getNiceDateTimeStringWithYear(((Primavera.ActivityConstraint.MandatoryFinish)activityConstraint).Item),

								Primavera.ActivityConstraint.EarlyDate early_date =>
								    early_date.Item.Item2.IsNone
										    ? printEarlyConstraint(early_date.Item.Item1)
										    : printEarlyConstraint(early_date.Item.Item1) + " & " +
										      printLateConstraint(early_date.Item.Item2.Value),

								Primavera.ActivityConstraint.LateDate late_date =>
								    late_date.Item.Item2.IsNone
										    ? printLateConstraint(late_date.Item.Item1)
										    : printEarlyConstraint(late_date.Item.Item2.Value) +
										      " & " + printLateConstraint(late_date.Item.Item1),

								{ IsALAP: true } => "As Late As Possible",

								_ => throw new System.Exception("impossible"),
						};

				/// <summary>
				/// Unlike the constraint printers, an unmatched activity type yields "Unknown"
				/// rather than throwing.
				/// </summary>
				public static string printActivityType(Primavera.ActivityType activityType) =>
						activityType switch
						{
								Primavera.ActivityType.TaskDependent => "Task Dependent",
								Primavera.ActivityType.StartMilestone => "Start Milestone",
								Primavera.ActivityType.FinishMilestone => "Finish Milestone",
								Primavera.ActivityType.LevelOfEffort => "Level of Effort",
								Primavera.ActivityType.SummaryWBS => "WBS Summary",
								_ => "Unknown",
						};
		}
}

namespace Da.ModuleData
{
		/// <summary>
		/// Shared RGB colour instances, created once when the type initializes.
		/// </summary>
		static class Helpers
		{
				internal static readonly Da.Shared.Color black = new Da.Shared.Color(0, 0, 0);
				/// <summary>
				/// Gray is (180, 180, 180).
				/// </summary>
				internal static readonly Da.Shared.Color gray = new Da.Shared.Color(180, 180, 180);
				internal static int initState;
		}
}

namespace Da
{
		using System.Diagnostics;
		using System.Threading.Tasks;
		using Microsoft.FSharp.Core;
		using Microsoft.FSharp.Collections;
		using Microsoft.FSharp.Control;

    public static partial class Helpers
		{
				/// <summary>
				/// Bridges task-based async code into Elmish commands.
				/// </summary>
				public static class Cmd
				{
						/// <summary>
						/// Elmish receives AwaitTaskFunc as the async producer and null as its
						/// argument, F#'s runtime form of unit. ResultToMessageFunc turns the
						/// finished result into a message. An exception raised while running the
						/// work is routed to onExn instead.
						/// </summary>
						public static FSharpList<FSharpFunc<FSharpFunc<c, Unit>, Unit>> OfTaskResult<a, b, c>(
								FSharpFunc<Unit, Task<FSharpResult<a, b>>> getTask,
								FSharpFunc<a, c> onOk,
								FSharpFunc<b, c> onErr,
								FSharpFunc<Exception, c> onExn
						) =>
								Elmish.Cmd.OfAsync.either<Unit, FSharpResult<a, b>, c>(
										new AwaitTaskFunc<a, b>(getTask),
										null,
										new ResultToMessageFunc<a, b, c>(onOk, onErr),
										onExn
								);

						[Serializable]
						internal sealed class AwaitTaskFunc<a, b> : FSharpFunc<Unit, FSharpAsync<FSharpResult<a, b>>>
						{
								public FSharpFunc<Unit, Task<FSharpResult<a, b>>> getTask;

								[DebuggerNonUserCode]
								internal AwaitTaskFunc(FSharpFunc<Unit, Task<FSharpResult<a, b>>> getTask)
								{
										this.getTask = getTask;
								}

								/// <summary>
								/// getTask is invoked only when Elmish runs the async, so the task
								/// starts when the command executes, not when it is built.
								/// </summary>
								public override FSharpAsync<FSharpResult<a, b>> Invoke(Unit x) =>
										FSharpAsync.AwaitTask(getTask.Invoke(x));
						}

						[Serializable]
						internal sealed class ResultToMessageFunc<a, b, c> : FSharpFunc<FSharpResult<a, b>, c>
						{
								public FSharpFunc<a, c> onOk;
								public FSharpFunc<b, c> onErr;

								[DebuggerNonUserCode]
								internal ResultToMessageFunc(FSharpFunc<a, c> onOk, FSharpFunc<b, c> onErr)
								{
										this.onOk = onOk;
										this.onErr = onErr;
								}

								/// <summary>
								/// Ok results go to onOk and Error results go to onErr, so each
								/// completed task yields exactly one message.
								/// </summary>
								public override c Invoke(FSharpResult<a, b> result) =>
                result.IsOk ?
		                onOk.Invoke(result.ResultValue) :
		                onErr.Invoke(result.ErrorValue);
						}
				}

				/// <summary>
				/// Public accessors that return the same shared instances rather than new colours.
				/// </summary>
				public static class Colors
				{
						public static Shared.Color black =>
								Da.ModuleData.Helpers.black;

						public static Shared.Color gray =>
								Da.ModuleData.Helpers.gray;
				}
				
				/// <summary>
				/// Each activity index selects a handle whose offset and count define its slice of
				/// a flat relationship array.
				/// </summary>
				public static class GlobalNetwork
				{
						/// <summary>
						/// Predecessor handles come from cwm and index into cwj. An activity
						/// outside the handle array throws on the indexing.
						/// </summary>
						public static ReadOnlySpan<Types.UnifiedRel> getPredecessors(
								Types.UnifiedNetwork network,
								int activity)
						{
                var handles = network.cwm;
								var handle = handles.rawArrayUnsafe[activity];
								return new ReadOnlySpan<Types.UnifiedRel>(
						            network.cwj.rawArrayUnsafe,
		                handle.offset, handle.count
						        );
						}

						public static ReadOnlySpan<Types.UnifiedRel> getSuccessors(
								Types.UnifiedNetwork network,
								int activity)
						{
                // Successor handles come from cwn and index into cwk. Here cwk is passed directly
                // as the backing array, whereas predecessors go through cwj.rawArrayUnsafe.
                var handles = network.cwn;
								var handle = handles.rawArrayUnsafe[activity];
								return new ReadOnlySpan<Types.UnifiedRel>(
						            network.cwk,
		                handle.offset, handle.count
						        );
						}
				}
		}
}

/*
 * Provides structural equality for UnificationActivity and CycleDetectedExn, plus small FSharpFunc
 * function objects that DelayCalculation hands to F# collection, sorting and folding functions.
 * Both hash functions fold fields into an accumulator with the constant -1640531527 and a shift
 * mix, and the Equals overloads compare the same fields. LoadSnapshot is the main control path: it
 * parses one XER snapshot, rejects it if it uses unsupported advanced features, then rejects it if
 * its network has a cycle, and otherwise yields the schedule. The remaining closures extract keys
 * such as dates, calendar name and id, or event fields, pick the later of two optional dates,
 * convert times to minutes, or forward curried arguments. Closures that need context keep it in
 * public fields set once by their constructor, while stateless ones expose a shared Instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.FSharp.Core;
using System.Diagnostics;
using Primavera;
using Activity = Primavera.Activity;

namespace Da
{
    public static partial class DelayCalculation
    {
        public sealed partial class UnificationActivity : global::System.IEquatable<UnificationActivity>, global::System.Collections.IStructuralEquatable
        {
            /// <summary>
            /// Folds five fields in a fixed order: visit state, predecessors, earliest actual
            /// finish, names, code. Each step computes num = -1640531527 + (fieldHash + (num
            /// &lt;&lt; 6) + (num &gt;&gt; 2)), so reordering the steps changes every hash. Equal
            /// objects under Equals(object, comp) use the same fields, which keeps hashing
            /// consistent with that overload.
            /// </summary>
            public int GetHashCode(global::System.Collections.IEqualityComparer comp)
            {
                if (this is object)
                {
                    var num = 0;
                    // With num at 0 both shifts give 0, so after this step num is simply
                    // -1640531527 plus the visit state's hash.
                    num = (-1640531527 + (this._visitState.GetHashCode(comp) + ((num << 6) + (num >> 2))));
                    num = (-1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<List<ValueTuple<UnificationActivity, RelationshipType>>>(comp, this._predecessors) + ((num << 6) + (num >> 2))));
                    num = (-1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, this._earliestActualFinish) + ((num << 6) + (num >> 2))));
                    num = (-1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<HashSet<string>>(comp, this._names) + ((num << 6) + (num >> 2))));
                    // The code string uses its own GetHashCode rather than the comparer, and a
                    // null code adds 0.
                    num = (-1640531527 + ((this._code is object ? this._code.GetHashCode() : 0) + ((num << 6) + (num >> 2))));
                    return num;
                }

                return 0;
            }
            public override sealed int GetHashCode()
            {
                // Uses the F# generic equality comparer, so the parameterless hash follows the
                // same field rules as the comparer-based overload.
                return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Returns false for any object that is not a UnificationActivity, including null.
            /// Otherwise it compares code, names, earliest actual finish, predecessors and visit
            /// state through comp, stopping at the first mismatch.
            /// </summary>
            public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
            {
                if (this is object)
                {
                    var tmp = (obj as UnificationActivity);
                    if (tmp is object)
                    {
                        UnificationActivity other = tmp;
                        // The ordinal string comparison of codes runs first, so activities with
                        // different codes are rejected before the collections are compared.
                        return string.Equals(this._code, other._code) && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<HashSet<string>>(comp, this._names, other._names) && global::System.DateTime.Equals(this._earliestActualFinish, other._earliestActualFinish) && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<List<ValueTuple<UnificationActivity, RelationshipType>>>(comp, this._predecessors, other._predecessors) && this._visitState.Equals(other._visitState, comp);
                    }

                    return false;
                }

                return !(obj is object);
            }
            /// <summary>
            /// Same field order as the comparer overload, but uses the equivalence-relation mode of
            /// F# generic equality and the visit state's own Equals. A null argument gives false.
            /// </summary>
            public bool Equals(UnificationActivity obj)
            {
                if (this is object)
                {
                    if (obj is object)
                    {
                        return string.Equals(this._code, obj._code) && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<HashSet<string>>(this._names, obj._names) && global::System.DateTime.Equals(this._earliestActualFinish, obj._earliestActualFinish) && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<List<ValueTuple<UnificationActivity, RelationshipType>>>(this._predecessors, obj._predecessors) && this._visitState.Equals(obj._visitState);
                    }

                    return false;
                }

                return !(obj is object);
            }
            /// <summary>
            /// Routes to the typed Equals for UnificationActivity arguments. Any other type, or
            /// null, gives false without comparing fields.
            /// </summary>
            public override sealed bool Equals(object obj)
            {
                var tmp = (obj as UnificationActivity);
                if (tmp is object)
                {
                    UnificationActivity other = tmp;
                    return Equals(other);
                }

                return false;
            }
        }

        /// <summary>
        /// Exception raised or carried when a dependency cycle is found, holding the activities on
        /// that cycle. Its equality and hashing look only at that activity array, not at message or
        /// stack trace.
        /// </summary>
        [Serializable]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Exception)]
        public class CycleDetectedExn : global::System.Exception, global::System.Collections.IStructuralEquatable
        {
            /// <summary>
            /// Activities forming the cycle. The field stays null when the parameterless
            /// constructor is used.
            /// </summary>
            internal Activity[] data;
            public CycleDetectedExn(Activity[] data0)
            {
                this.data = data0;
            }
            public CycleDetectedExn()
            {
            }
            protected CycleDetectedExn(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public Activity[] Data0
            {
                get
                {
                    return this.data;
                }
            }

            /// <summary>
            /// Has a single field, so starting from 0 the result is -1640531527 plus the comparer
            /// hash of Data0.
            /// </summary>
            public int GetHashCode(global::System.Collections.IEqualityComparer comp)
            {
                if (this is object)
                {
                    var num = 0;
                    num = (-1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Activity[]>(comp, this.Data0) + ((num << 6) + (num >> 2))));
                    return num;
                }

                return 0;
            }
            public override global::System.Int32 GetHashCode()
            {
                return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Accepts any Exception argument but returns true only when it is a CycleDetectedExn
            /// whose Data0 matches under comp. Non-exceptions and null give false.
            /// </summary>
            public global::System.Boolean Equals(global::System.Object obj, global::System.Collections.IEqualityComparer comp)
            {
                if (this is object)
                {
                    var tmp = (obj as Exception);
                    if (tmp is object)
                    {
                        Exception other = tmp;
                        return other is CycleDetectedExn otherCycle ? global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Activity[]>(comp, this.Data0, otherCycle.Data0) : false;
                    }

                    return false;
                }

                return !(obj is object);
            }
            /// <summary>
            /// Same test as the comparer overload, using equivalence-relation generic equality on
            /// the two activity arrays.
            /// </summary>
            public bool Equals(global::System.Exception obj)
            {
                if (this is object)
                {
                    if (obj is object)
                    {
                        return obj is CycleDetectedExn otherCycle ? global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Activity[]>(this.Data0, otherCycle.Data0) : false;
                    }

                    return false;
                }

                return !(obj is object);
            }
            /// <summary>
            /// Arguments that are not an Exception give false. Exceptions go to the typed overload,
            /// which then checks for CycleDetectedExn.
            /// </summary>
            public override global::System.Boolean Equals(global::System.Object obj)
            {
                var tmp = (obj as Exception);
                if (tmp is object)
                {
                    Exception other = tmp;
                    return Equals(other);
                }

                return false;
            }
        }

        /// <summary>
        /// Projects a snapshot to its project data date, usable as a sort or grouping key. It is
        /// stateless, so one shared Instance serves every caller.
        /// </summary>
        [Serializable]
        internal sealed class SnapshotDataDate : FSharpFunc<SnapshotToLoad, DateTime>
        {
            internal static readonly SnapshotDataDate Instance = new SnapshotDataDate();
            [DebuggerNonUserCode]
            internal SnapshotDataDate()
            {
            }
            public override DateTime Invoke(SnapshotToLoad s)
            {
                return s.projectInfo.DataDate;
            }
        }

        /// <summary>
        /// Same projection as SnapshotDataDate: it returns the snapshot's project data date.
        /// </summary>
        [Serializable]
        internal sealed class SnapshotDataDateKey : FSharpFunc<SnapshotToLoad, DateTime>
        {
            internal static readonly SnapshotDataDateKey Instance = new SnapshotDataDateKey();
            [DebuggerNonUserCode]
            internal SnapshotDataDateKey()
            {
            }
            public override DateTime Invoke(SnapshotToLoad s)
            {
                return s.projectInfo.DataDate;
            }
        }

        /// <summary>
        /// Turns one snapshot description into either a loaded Schedule or the reason it was
        /// rejected. The token and parse options are captured once and reused for every snapshot
        /// this instance is applied to.
        /// </summary>
        [Serializable]
        internal sealed class LoadSnapshot : FSharpFunc<SnapshotToLoad, FSharpResult<Schedule, LoadFailure>>
        {
            public CancellationToken token;
            public Primavera.XerParser.Options parseOptions;
            [DebuggerNonUserCode]
            internal LoadSnapshot(CancellationToken token, Primavera.XerParser.Options parseOptions)
            {
                this.token = token;
                this.parseOptions = parseOptions;
            }
            /// <summary>
            /// Checks run in a fixed order, and the first failure wins: parse error, then
            /// unsupported features, then cycle. For example, a schedule that both uses unsupported
            /// features and contains a cycle is reported as UsesUnsupportedFeatures, because cycle
            /// detection never runs for it.
            /// </summary>
            public override FSharpResult<Schedule, LoadFailure> Invoke(SnapshotToLoad snapshot)
            {
                // Passes the captured token and options together with the snapshot's project info
                // to the parser.
                FSharpResult<Primavera.XerParser.Output, Primavera.XerParser.ParseScheduleError> parsed = Primavera.XerParser.ParseSchedule(this.token, this.parseOptions, snapshot.projectInfo);
                if (parsed.IsError)
                {
                    Primavera.XerParser.ParseScheduleError errorValue = parsed.ErrorValue;
                    // The parser's error value is wrapped unchanged as a ParseError failure.
                    return FSharpResult<Schedule, LoadFailure>.NewError(LoadFailure.NewParseError(errorValue));
                }

                Primavera.XerParser.Output resultValue = parsed.ResultValue;
                // Cycle detection runs only on schedules whose advanced feature statistics pass
                // this check.
                if (advancedFeaturesAreAcceptable(resultValue.AdvancedFeatureStats))
                {
                    // ValueNone means no cycle was found. Otherwise the returned activities are
                    // reported in a HasCycle failure.
                    FSharpValueOption<Activity[]> cycle = DelayCalculation.detectCycle(resultValue.Schedule);
                    if (cycle.IsNone)
                    {
                        return FSharpResult<Schedule, LoadFailure>.NewOk(resultValue.Schedule);
                    }

                    Activity[] item = cycle.Item;
                    return FSharpResult<Schedule, LoadFailure>.NewError(LoadFailure.NewHasCycle(item));
                }

                // The feature statistics are returned with the failure so the caller can see what
                // made the schedule unacceptable.
                return FSharpResult<Schedule, LoadFailure>.NewError(LoadFailure.NewUsesUnsupportedFeatures(resultValue.AdvancedFeatureStats));
            }
        }

        /// <summary>
        /// Returns its argument unchanged, for callers that require a mapping function over load
        /// results but need no change.
        /// </summary>
        [Serializable]
        internal sealed class IdentityResult : FSharpFunc<FSharpResult<Schedule, LoadFailure>, FSharpResult<Schedule, LoadFailure>>
        {
            internal static readonly IdentityResult Instance = new IdentityResult();
            [DebuggerNonUserCode]
            internal IdentityResult()
            {
            }
            public override FSharpResult<Schedule, LoadFailure> Invoke(FSharpResult<Schedule, LoadFailure> x)
            {
                return x;
            }
        }

        /// <summary>
        /// Last link in a curried chain of string, int, string and int. It forwards the final int
        /// to the wrapped function and returns that function's string.
        /// </summary>
        [Serializable]
        internal sealed class FormatStep4 : FSharpFunc<int, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, string> rest;
            [DebuggerNonUserCode]
            internal FormatStep4(FSharpFunc<int, string> rest)
            {
                this.rest = rest;
            }
            public override string Invoke(int arg40)
            {
                return rest.Invoke(arg40);
            }
        }

        /// <summary>
        /// Applies the wrapped function to the second string argument and wraps the resulting
        /// function so the final int goes through FormatStep4.
        /// </summary>
        [Serializable]
        internal sealed class FormatStep3 : FSharpFunc<string, FSharpFunc<int, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<int, string>> rest;
            [DebuggerNonUserCode]
            internal FormatStep3(FSharpFunc<string, FSharpFunc<int, string>> rest)
            {
                this.rest = rest;
            }
            public override FSharpFunc<int, string> Invoke(string arg30)
            {
                var next = rest.Invoke(arg30);
                return new FormatStep4(next);
            }
        }

        /// <summary>
        /// Applies the wrapped function to the first int argument and wraps the result in
        /// FormatStep3.
        /// </summary>
        [Serializable]
        internal sealed class FormatStep2 : FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>> rest;
            [DebuggerNonUserCode]
            internal FormatStep2(FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>> rest)
            {
                this.rest = rest;
            }
            public override FSharpFunc<string, FSharpFunc<int, string>> Invoke(int arg20)
            {
                var next = rest.Invoke(arg20);
                return new FormatStep3(next);
            }
        }

        /// <summary>
        /// Entry of the chain. For example, Invoke("a") gives FormatStep2, then Invoke(3) gives
        /// FormatStep3, then Invoke("b") gives FormatStep4, then Invoke(5) returns the string. Each
        /// step only forwards one argument to the wrapped function.
        /// </summary>
        [Serializable]
        internal sealed class FormatStep1 : FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>>> rest;
            [DebuggerNonUserCode]
            internal FormatStep1(FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>>> rest)
            {
                this.rest = rest;
            }
            public override FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>> Invoke(string arg10)
            {
                var next = rest.Invoke(arg10);
                return new FormatStep2(next);
            }
        }

        [Serializable]
        internal sealed partial class ProjectScheduleDate : FSharpFunc<ValueTuple<int, Schedule>, DateTime>
        {
            /// <summary>
            /// Shared single instance. The shown part of the class holds no instance state.
            /// </summary>
            internal static readonly ProjectScheduleDate Instance = new ProjectScheduleDate();
            [DebuggerNonUserCode]
            internal ProjectScheduleDate()
            {
            }
        }

        [Serializable]
        internal sealed class SnapshotPlannedStart : FSharpFunc<SnapshotToLoad, DateTime>
        {
            internal static readonly SnapshotPlannedStart Instance = new SnapshotPlannedStart();
            [DebuggerNonUserCode]
            internal SnapshotPlannedStart()
            {
            }
            /// <summary>
            /// Projects a snapshot to its project's planned start date.
            /// </summary>
            public override DateTime Invoke(SnapshotToLoad snapshot)
            {
                return snapshot.projectInfo.PlannedStart;
            }
        }

        [Serializable]
        internal sealed class FirstOfPair : FSharpFunc<ValueTuple<int, Types.UnifiedCalendarVersion>, int>
        {
            internal static readonly FirstOfPair Instance = new FirstOfPair();
            [DebuggerNonUserCode]
            internal FirstOfPair()
            {
            }
            /// <summary>
            /// Keeps the int of the pair and drops the calendar version.
            /// </summary>
            public override int Invoke(ValueTuple<int, Types.UnifiedCalendarVersion> a)
            {
                return a.Item1;
            }
        }

        [Serializable]
        internal sealed class LaterOfOptionalDates : OptimizedClosures.FSharpFunc<FSharpValueOption<DateTime>, FSharpValueOption<DateTime>, FSharpValueOption<DateTime>>
        {
            internal static readonly LaterOfOptionalDates Instance = new LaterOfOptionalDates();
            [DebuggerNonUserCode]
            internal LaterOfOptionalDates()
            {
            }
            /// <summary>
            /// Combines two optional dates, treating ValueNone as "no value". None and None give
            /// None, and None with a date gives that date. Two dates give the later one. For
            /// example, folding None, then a date at minute 5, then a date at minute 3 ends at
            /// minute 5.
            /// </summary>
            public override FSharpValueOption<DateTime> Invoke(FSharpValueOption<DateTime> accum, FSharpValueOption<DateTime> cf)
            {
                if (accum.IsNone)
                {
                    if (cf.IsNone)
                    {
                        return FSharpValueOption<DateTime>.ValueNone;
                    }

                    return cf;
                }

                if (cf.IsNone)
                {
                    return accum;
                }

                DateTime candidate = cf.Item;
                DateTime current = accum.Item;
                // Only a strictly later candidate replaces the current value, so on a tie the
                // accumulated value is kept.
                DateTime later = (DateTime.Compare(current, candidate) < 0) ? candidate : current;
                return FSharpValueOption<DateTime>.NewValueSome(later);
            }
        }

        [Serializable]
        internal sealed class ProjectCurrentFinish : FSharpFunc<ProjectInfo, FSharpValueOption<DateTime>>
        {
            internal static readonly ProjectCurrentFinish Instance = new ProjectCurrentFinish();
            [DebuggerNonUserCode]
            internal ProjectCurrentFinish()
            {
            }
            /// <summary>
            /// Returns the project's current finish as is, which may be ValueNone.
            /// </summary>
            public override FSharpValueOption<DateTime> Invoke(ProjectInfo info)
            {
                return info.CurrentFinish;
            }
        }

        [Serializable]
        internal sealed class EnsureCalendarDomain : FSharpFunc<Calendars.ProcessedCalendar, Unit>
        {
            /// <summary>
            /// Domain bound passed to every calendar this closure is applied to.
            /// </summary>
            public int initialCalendarDomainMax;
            [DebuggerNonUserCode]
            internal EnsureCalendarDomain(int initialCalendarDomainMax)
            {
                this.initialCalendarDomainMax = initialCalendarDomainMax;
            }
            public override Unit Invoke(Calendars.ProcessedCalendar pc)
            {
                // Passes the captured bound to each processed calendar. The null returned below is
                // how F# represents unit, so the closure only has an effect and no result.
                pc.EnsureDomainRealTime(this.initialCalendarDomainMax);
                return null;
            }
        }

        [Serializable]
        internal sealed class CalendarKey : FSharpFunc<Types.UnifiedCalendar, Tuple<string, int>>
        {
            internal static readonly CalendarKey Instance = new CalendarKey();
            [DebuggerNonUserCode]
            internal CalendarKey()
            {
            }
            /// <summary>
            /// Keys a calendar by name and id together. Tuple&lt;string, int&gt; compares
            /// structurally, so calendars sharing both name and id produce equal keys.
            /// </summary>
            public override Tuple<string, int> Invoke(Types.UnifiedCalendar cal)
            {
                return new Tuple<string, int>(cal.name, cal.id);
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        internal static class CompareByDateDescending
        {
            /// <summary>
            /// Sorts predecessor pairs by their activity's earliest actual finish, latest first,
            /// and ignores the relationship type. Negating DateTime.Compare flips the order. For
            /// example, if the first finish is later, Compare returns a positive value and the
            /// negation puts the first pair ahead. Equal finishes give 0.
            /// </summary>
            internal static int Invoke(ValueTuple<UnificationActivity, RelationshipType> _arg2, ValueTuple<UnificationActivity, RelationshipType> _arg1)
            {
                UnificationActivity first = _arg2.Item1;
                UnificationActivity second = _arg1.Item1;
                return -DateTime.Compare(first._earliestActualFinish, second._earliestActualFinish);
            }
        }

        [Serializable]
        internal sealed class MinutesSince : FSharpFunc<DateTime, int>
        {
            public DateTime baseDate;
            [DebuggerNonUserCode]
            internal MinutesSince(DateTime baseDate)
            {
                this.baseDate = baseDate;
            }
            /// <summary>
            /// Counts the minutes from the captured base date to dt, with fractions dropped toward
            /// zero by the int cast. For example, 90.5 minutes gives 90 and minus 0.5 minutes gives
            /// 0. Times before the base give negative results.
            /// </summary>
            public override int Invoke(DateTime dt)
            {
                var elapsed = dt - baseDate;
                return (int)elapsed.TotalMinutes;
            }
        }

        [Serializable]
        internal sealed partial class SnapshotBuilder : OptimizedClosures.FSharpFunc<int, Schedule, Types.ScheduleSnapshot>
        {
            /// <summary>
            /// Holds, for building snapshots, the dataset, calendar tables, name-to-id maps, WBS
            /// tables, activity and relationship id maps, and the network. The constructor stores
            /// the references it receives, so changes made through these dictionaries and tables
            /// are seen by every holder of the same objects.
            /// </summary>
            public LoadedDataset dataset;
            public UtilFs.Collections.TypedIndexArray<Types.UnifiedCalendar> globalCalendars;
            public UtilFs.Collections.TypedIndexArray<Types.UnifiedCalendarVersion> versions;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Dictionary<string, int> idByName;
            public Dictionary<int, UtilFs.Collections.TypedIndexArray<int>> wbsScheduleIdToGlobalIdByProject;
            public Primavera.Helpers.AutoIncrementDictionary<string> wbsNodeNames;
            public UtilFs.Collections.TypedIndexArray<Types.UnifiedWbsNode> globalWbsNodes;
            public Primavera.Helpers.AutoIncrementDictionary<ValueTuple<int, string>> activityNames;
            public Dictionary<string, int> globalActIdByActCode;
            public Dictionary<ValueTuple<int, int, RelationshipType>, int> globalRelIdByGlobalActIds;
            public Types.UnifiedNetwork network;
            [DebuggerNonUserCode]
            internal SnapshotBuilder(LoadedDataset dataset, UtilFs.Collections.TypedIndexArray<Types.UnifiedCalendar> globalCalendars, UtilFs.Collections.TypedIndexArray<Types.UnifiedCalendarVersion> versions, Dictionary<string, int> idByName, Dictionary<int, UtilFs.Collections.TypedIndexArray<int>> wbsScheduleIdToGlobalIdByProject, Primavera.Helpers.AutoIncrementDictionary<string> wbsNodeNames, UtilFs.Collections.TypedIndexArray<Types.UnifiedWbsNode> globalWbsNodes, Primavera.Helpers.AutoIncrementDictionary<ValueTuple<int, string>> activityNames, Dictionary<string, int> globalActIdByActCode, Dictionary<ValueTuple<int, int, RelationshipType>, int> globalRelIdByGlobalActIds, Types.UnifiedNetwork network)
            {
                this.dataset = dataset;
                this.globalCalendars = globalCalendars;
                this.versions = versions;
                this.idByName = idByName;
                this.wbsScheduleIdToGlobalIdByProject = wbsScheduleIdToGlobalIdByProject;
                this.wbsNodeNames = wbsNodeNames;
                this.globalWbsNodes = globalWbsNodes;
                this.activityNames = activityNames;
                this.globalActIdByActCode = globalActIdByActCode;
                this.globalRelIdByGlobalActIds = globalRelIdByGlobalActIds;
                this.network = network;
            }
        }

        [Serializable]
        internal sealed partial class SnapshotDiffer : OptimizedClosures.FSharpFunc<int, Tuple<Types.ScheduleSnapshot, Types.ScheduleSnapshot>, DiffedSnapshots>
        {
            /// <summary>
            /// Dataset captured for comparing pairs of schedule snapshots.
            /// </summary>
            public UnifiedDataset dataset;
            [DebuggerNonUserCode]
            internal SnapshotDiffer(UnifiedDataset dataset)
            {
                this.dataset = dataset;
            }
        }

        [Serializable]
        internal sealed class StartedActivityIndex : FSharpFunc<ActivityStartedEvent, int>
        {
            internal static readonly StartedActivityIndex Instance = new StartedActivityIndex();
            [DebuggerNonUserCode]
            internal StartedActivityIndex()
            {
            }
            /// <summary>
            /// Reduces a started event to its ama field.
            /// </summary>
            public override int Invoke(ActivityStartedEvent ase)
            {
                return ase.ama;
            }
        }

        [Serializable]
        internal sealed class FinishedActivityIndex : FSharpFunc<ActivityFinishedEvent, int>
        {
            internal static readonly FinishedActivityIndex Instance = new FinishedActivityIndex();
            [DebuggerNonUserCode]
            internal FinishedActivityIndex()
            {
            }
            /// <summary>
            /// Reduces a finished event to its amc field.
            /// </summary>
            public override int Invoke(ActivityFinishedEvent ase)
            {
                return ase.amc;
            }
        }

        /// <summary>
        /// Lets a measure written for IEnumerable of relationships accept an IReadOnlyList. The
        /// list is passed on as is, because IReadOnlyList&lt;T&gt; is itself an
        /// IEnumerable&lt;T&gt;.
        /// </summary>
        [Serializable]
        internal sealed class RelsMeasure : FSharpFunc<IReadOnlyList<Types.UnifiedRel>, int>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<IEnumerable<Types.UnifiedRel>, int> measure;
            [DebuggerNonUserCode]
            internal RelsMeasure(FSharpFunc<IEnumerable<Types.UnifiedRel>, int> measure)
            {
                this.measure = measure;
            }
            public override int Invoke(IReadOnlyList<Types.UnifiedRel> arg10)
            {
                return measure.Invoke(arg10);
            }
        }

        /// <summary>
        /// Same adapter as RelsMeasure, wrapping a separately supplied measure function.
        /// </summary>
        [Serializable]
        internal sealed class OtherRelsMeasure : FSharpFunc<IReadOnlyList<Types.UnifiedRel>, int>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<IEnumerable<Types.UnifiedRel>, int> measure;
            [DebuggerNonUserCode]
            internal OtherRelsMeasure(FSharpFunc<IEnumerable<Types.UnifiedRel>, int> measure)
            {
                this.measure = measure;
            }
            public override int Invoke(IReadOnlyList<Types.UnifiedRel> arg10)
            {
                return measure.Invoke(arg10);
            }
        }

        [Serializable]
        internal sealed partial class StructureProgressUpdater : OptimizedClosures.FSharpFunc<int, Tuple<int, int[], Trees.TreeifiedSchedule>, Unit>
        {
            /// <summary>
            /// Percent-complete values keyed by structure id, held by reference so updates are seen
            /// by whoever supplied the dictionary.
            /// </summary>
            public Dictionary<int, double> percentCompleteByStructure;
            [DebuggerNonUserCode]
            internal StructureProgressUpdater(Dictionary<int, double> percentCompleteByStructure)
            {
                this.percentCompleteByStructure = percentCompleteByStructure;
            }
        }
    }
}

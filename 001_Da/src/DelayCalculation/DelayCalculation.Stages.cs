/*
 * These are the immutable result records of a staged schedule delay pipeline. Each later record
 * keeps a reference to every earlier stage's result, so a partitioned result can reach the
 * simulation, customisation, structure analysis, diff and unification results without walking back
 * through the chain. The simulated and partitioned records define structural equality and hashing
 * field by field, and they combine each field's hash with one shared mixing step. The customised
 * record is compared by reference instead. UnificationActivity is the exception to the
 * immutability: a graph node whose predecessor list and two writable fields change while schedules
 * from several snapshots are merged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace Da {
    public static partial class DelayCalculation {
        public sealed partial class StructureAnalyzedDataset : IEquatable<StructureAnalyzedDataset>, IStructuralEquatable {
            /// <summary>
            /// Treats a null or differently typed argument as unequal, then defers to the typed
            /// Equals overload.
            /// </summary>
            public sealed override bool Equals(object obj) {
                var other = obj as StructureAnalyzedDataset;
                return other != null && Equals(other);
            }
        }

        /// <summary>
        /// ReferenceEquality gives this record no structural Equals or GetHashCode, so two
        /// instances with identical fields are still unequal. Every record below that compares a
        /// CustomizedDataset field therefore falls back to instance identity for that field.
        /// </summary>
        [Serializable]
        [ReferenceEquality]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class CustomizedDataset {
            /// <summary>
            /// The backing fields are hidden from the debugger; the read-only properties below
            /// expose them under the record's field names, and the Field index gives their
            /// declaration order.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal StructureAnalyzedDataset _analyzed;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal DiffedDataset _diffed;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal UnifiedDataset _unified;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal UtilFs.Collections.TypedIndexArray<Types.ScheduleSnapshot> _snapshots;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal UtilFs.Collections.TypedIndexArray<ScheduleStructure.AnalyzedStructure> _structuresByProject;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal UtilFs.Collections.TypedIndexArray<Customization.CustomizedDiff> _diffs;
            /// <summary>
            /// Elapsed time recorded with this stage's result; it takes part in equality and
            /// hashing only in records that define them.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TimeSpan _time;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public StructureAnalyzedDataset analyzed => _analyzed;
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public DiffedDataset diffed => _diffed;
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public UnifiedDataset unified => _unified;
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public UtilFs.Collections.TypedIndexArray<Types.ScheduleSnapshot> snapshots => _snapshots;
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public UtilFs.Collections.TypedIndexArray<ScheduleStructure.AnalyzedStructure> structuresByProject => _structuresByProject;
            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public UtilFs.Collections.TypedIndexArray<Customization.CustomizedDiff> diffs => _diffs;
            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public TimeSpan time => _time;

            /// <summary>
            /// Stores each argument as given, with no null check or validation, so a partly null
            /// record can be built and fails only when a member is used.
            /// </summary>
            public CustomizedDataset(StructureAnalyzedDataset analyzed, DiffedDataset diffed, UnifiedDataset unified, UtilFs.Collections.TypedIndexArray<Types.ScheduleSnapshot> snapshots, UtilFs.Collections.TypedIndexArray<ScheduleStructure.AnalyzedStructure> structuresByProject, UtilFs.Collections.TypedIndexArray<Customization.CustomizedDiff> diffs, TimeSpan time) {
                _analyzed = analyzed;
                _diffed = diffed;
                _unified = unified;
                _snapshots = snapshots;
                _structuresByProject = structuresByProject;
                _diffs = diffs;
                _time = time;
            }

            /// <summary>
            /// Formats the record with F# structured "%+A" printing. Nested stage records are
            /// printed through the same formatter, so the text grows with every earlier stage held
            /// here.
            /// </summary>
            public override string ToString() {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CustomizedDataset, string>>(
                    new PrintfFormat<FSharpFunc<CustomizedDataset, string>, Unit, string, string, CustomizedDataset>("%+A")).Invoke(this);
            }
        }

        /// <summary>
        /// Result of the simulation stage. It carries the customised, analysed, diffed and unified
        /// results beside the simulation parameters and per-diff simulations, and it compares all
        /// of them structurally.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class SimulatedDataset : IEquatable<SimulatedDataset>, IStructuralEquatable {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal CustomizedDataset _customized;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal StructureAnalyzedDataset _analyzed;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal DiffedDataset _diffed;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal UnifiedDataset _unified;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Simulation.SimulationParameters _simulationParameters;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal UtilFs.Collections.TypedIndexArray<Simulation.DiffSimulation> _simulations;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TimeSpan _time;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public CustomizedDataset customized => _customized;
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public StructureAnalyzedDataset analyzed => _analyzed;
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public DiffedDataset diffed => _diffed;
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public UnifiedDataset unified => _unified;
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public Simulation.SimulationParameters simulationParameters => _simulationParameters;
            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public UtilFs.Collections.TypedIndexArray<Simulation.DiffSimulation> simulations => _simulations;
            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public TimeSpan time => _time;

            public SimulatedDataset(CustomizedDataset customized, StructureAnalyzedDataset analyzed, DiffedDataset diffed, UnifiedDataset unified, Simulation.SimulationParameters simulationParameters, UtilFs.Collections.TypedIndexArray<Simulation.DiffSimulation> simulations, TimeSpan time) {
                _customized = customized;
                _analyzed = analyzed;
                _diffed = diffed;
                _unified = unified;
                _simulationParameters = simulationParameters;
                _simulations = simulations;
                _time = time;
            }

            public override string ToString() {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SimulatedDataset, string>>(
                    new PrintfFormat<FSharpFunc<SimulatedDataset, string>, Unit, string, string, SimulatedDataset>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Mixes one field hash into the running value; int arithmetic wraps silently in the
            /// default unchecked context. Example: Combine(0, 5) is -1640531527 + 5 + 0 =
            /// -1640531522, and that result becomes the hash for the next field.
            /// </summary>
            private static int Combine(int hash, int value) {
                return -1640531527 + (value + ((hash << 6) + (hash >> 2)));
            }

            /// <summary>
            /// Folds the fields in reverse declaration order, starting from _time and ending with
            /// _customized. Because Combine shifts the running value, reordering these lines
            /// changes every hash even though equality stays the same.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
                int hash = 0;
                hash = Combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, _time));
                hash = Combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, _simulations));
                // Fields whose types expose GetHashCode(comp) are called directly; the others go
                // through the F# generic hash, which for _customized yields an identity-based
                // hash.
                hash = Combine(hash, _simulationParameters.GetHashCode(comp));
                hash = Combine(hash, _unified.GetHashCode(comp));
                hash = Combine(hash, _diffed.GetHashCode(comp));
                hash = Combine(hash, _analyzed.GetHashCode(comp));
                hash = Combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, _customized));
                return hash;
            }

            /// <summary>
            /// The parameterless hash uses the F# generic equality comparer, so it agrees with the
            /// Equals overloads that use default generic equality.
            /// </summary>
            public sealed override int GetHashCode() {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Structural comparison under a caller-supplied comparer, checking fields in
            /// declaration order and stopping at the first mismatch. It matches the comparer-based
            /// hash above.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) {
                var other = obj as SimulatedDataset;
                return other != null
                    && LanguagePrimitives.GenericEqualityWithComparer(comp, _customized, other._customized)
                    && _analyzed.Equals(other._analyzed, comp)
                    && _diffed.Equals(other._diffed, comp)
                    && _unified.Equals(other._unified, comp)
                    && _simulationParameters.Equals(other._simulationParameters, comp)
                    && LanguagePrimitives.GenericEqualityWithComparer(comp, _simulations, other._simulations)
                    && LanguagePrimitives.GenericEqualityWithComparer(comp, _time, other._time);
            }

            /// <summary>
            /// Same field order as the comparer overload, but it uses default generic equality. Any
            /// field that differs makes the records unequal, including the elapsed time.
            /// </summary>
            public bool Equals(SimulatedDataset obj) {
                return obj != null
                    && LanguagePrimitives.GenericEqualityER(_customized, obj._customized)
                    && _analyzed.Equals(obj._analyzed)
                    && _diffed.Equals(obj._diffed)
                    && _unified.Equals(obj._unified)
                    && _simulationParameters.Equals(obj._simulationParameters)
                    && LanguagePrimitives.GenericEqualityER(_simulations, obj._simulations)
                    && LanguagePrimitives.GenericEqualityER(_time, obj._time);
            }

            /// <summary>
            /// Routes object-typed equality to the typed overload after the type test, so
            /// collections see the same rule as direct calls.
            /// </summary>
            public sealed override bool Equals(object obj) {
                var other = obj as SimulatedDataset;
                return other != null && Equals(other);
            }
        }

        /// <summary>
        /// Result of timeline partitioning. It holds the simulated result, the earlier stage
        /// results it already contains, the timeline, the per-activity intervals and instants, and
        /// the working intervals of each calendar.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class PartitionedDataset : IEquatable<PartitionedDataset>, IStructuralEquatable {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SimulatedDataset _simulated;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal CustomizedDataset _customized;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal StructureAnalyzedDataset _analyzed;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal DiffedDataset _diffed;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal UnifiedDataset _unified;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Timeline _timeline;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TimelineAggregation.ActivityTimelineIntervalsAndInstants _activityTimelineIntervalsAndInstants;
            /// <summary>
            /// One block of working intervals per entry, indexed by a typed index. It is compared
            /// and hashed as a whole through the F# generic functions.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal UtilFs.Collections.TypedIndexArray<ReadOnlyMemory<Da.Shared.CalendarWorkingInterval>> _calendarWorkingIntervals;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TimeSpan _time;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public SimulatedDataset simulated => _simulated;
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public CustomizedDataset customized => _customized;
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public StructureAnalyzedDataset analyzed => _analyzed;
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public DiffedDataset diffed => _diffed;
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public UnifiedDataset unified => _unified;
            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public Timeline timeline => _timeline;
            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public TimelineAggregation.ActivityTimelineIntervalsAndInstants activityTimelineIntervalsAndInstants => _activityTimelineIntervalsAndInstants;
            [CompilationMapping(SourceConstructFlags.Field, 7)]
            public UtilFs.Collections.TypedIndexArray<ReadOnlyMemory<Da.Shared.CalendarWorkingInterval>> calendarWorkingIntervals => _calendarWorkingIntervals;
            [CompilationMapping(SourceConstructFlags.Field, 8)]
            public TimeSpan time => _time;

            public PartitionedDataset(SimulatedDataset simulated, CustomizedDataset customized, StructureAnalyzedDataset analyzed, DiffedDataset diffed, UnifiedDataset unified, Timeline timeline, TimelineAggregation.ActivityTimelineIntervalsAndInstants activityTimelineIntervalsAndInstants, UtilFs.Collections.TypedIndexArray<ReadOnlyMemory<Da.Shared.CalendarWorkingInterval>> calendarWorkingIntervals, TimeSpan time) {
                _simulated = simulated;
                _customized = customized;
                _analyzed = analyzed;
                _diffed = diffed;
                _unified = unified;
                _timeline = timeline;
                _activityTimelineIntervalsAndInstants = activityTimelineIntervalsAndInstants;
                _calendarWorkingIntervals = calendarWorkingIntervals;
                _time = time;
            }

            public override string ToString() {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<PartitionedDataset, string>>(
                    new PrintfFormat<FSharpFunc<PartitionedDataset, string>, Unit, string, string, PartitionedDataset>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Same mixing step as SimulatedDataset.Combine, so both records hash fields
            /// identically.
            /// </summary>
            private static int Combine(int hash, int value) {
                return -1640531527 + (value + ((hash << 6) + (hash >> 2)));
            }

            /// <summary>
            /// Combines nine fields from _time back to _simulated, which recurses into the
            /// simulated record's own hash and makes hashing cost grow with the depth of the chain.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
                int hash = 0;
                hash = Combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, _time));
                hash = Combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, _calendarWorkingIntervals));
                hash = Combine(hash, _activityTimelineIntervalsAndInstants.GetHashCode(comp));
                hash = Combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, _timeline));
                hash = Combine(hash, _unified.GetHashCode(comp));
                hash = Combine(hash, _diffed.GetHashCode(comp));
                hash = Combine(hash, _analyzed.GetHashCode(comp));
                hash = Combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, _customized));
                hash = Combine(hash, _simulated.GetHashCode(comp));
                return hash;
            }

            public sealed override int GetHashCode() {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Compares fields in declaration order, starting with the nested simulated result, so
            /// a mismatch there short-circuits before the timeline data is touched.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) {
                var other = obj as PartitionedDataset;
                return other != null
                    && _simulated.Equals(other._simulated, comp)
                    && LanguagePrimitives.GenericEqualityWithComparer(comp, _customized, other._customized)
                    && _analyzed.Equals(other._analyzed, comp)
                    && _diffed.Equals(other._diffed, comp)
                    && _unified.Equals(other._unified, comp)
                    && LanguagePrimitives.GenericEqualityWithComparer(comp, _timeline, other._timeline)
                    && _activityTimelineIntervalsAndInstants.Equals(other._activityTimelineIntervalsAndInstants, comp)
                    && LanguagePrimitives.GenericEqualityWithComparer(comp, _calendarWorkingIntervals, other._calendarWorkingIntervals)
                    && LanguagePrimitives.GenericEqualityWithComparer(comp, _time, other._time);
            }

            /// <summary>
            /// Typed equality using default generic equality; _customized is compared by instance
            /// identity because of its ReferenceEquality attribute.
            /// </summary>
            public bool Equals(PartitionedDataset obj) {
                return obj != null
                    && _simulated.Equals(obj._simulated)
                    && LanguagePrimitives.GenericEqualityER(_customized, obj._customized)
                    && _analyzed.Equals(obj._analyzed)
                    && _diffed.Equals(obj._diffed)
                    && _unified.Equals(obj._unified)
                    && LanguagePrimitives.GenericEqualityER(_timeline, obj._timeline)
                    && _activityTimelineIntervalsAndInstants.Equals(obj._activityTimelineIntervalsAndInstants)
                    && LanguagePrimitives.GenericEqualityER(_calendarWorkingIntervals, obj._calendarWorkingIntervals)
                    && LanguagePrimitives.GenericEqualityER(_time, obj._time);
            }

            /// <summary>
            /// Null or non-PartitionedDataset arguments give false; otherwise the typed overload
            /// decides.
            /// </summary>
            public sealed override bool Equals(object obj) {
                var other = obj as PartitionedDataset;
                return other != null && Equals(other);
            }
        }


        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed partial class UnificationActivity : IEquatable<UnificationActivity>, IStructuralEquatable {
            /// <summary>
            /// Node used while merging schedules. code identifies the activity, and names gathers
            /// the names seen for it across snapshots.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string _code;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal HashSet<string> _names;
            /// <summary>
            /// This field and _visitState are public and have setters, so code outside the class
            /// can update them while the node is already linked into the graph.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public DateTime _earliestActualFinish;
            /// <summary>
            /// Each entry pairs a predecessor node with the relationship type to it. Nodes
            /// reference one another, so the list forms a graph that can be appended to after
            /// construction.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal List<ValueTuple<UnificationActivity, Primavera.RelationshipType>> _predecessors;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public VisitState _visitState;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string code => _code;
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public HashSet<string> names => _names;
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public DateTime earliestActualFinish {
                get { return _earliestActualFinish; }
                set { _earliestActualFinish = value; }
            }
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public List<ValueTuple<UnificationActivity, Primavera.RelationshipType>> predecessors => _predecessors;
            /// <summary>
            /// The only other writable field; its value is changed in place on the node rather than
            /// by building a new node.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public VisitState visitState {
                get { return _visitState; }
                set { _visitState = value; }
            }

            /// <summary>
            /// Takes the name set and predecessor list by reference, so adding to the passed
            /// HashSet or List afterwards also changes this node.
            /// </summary>
            public UnificationActivity(string code, HashSet<string> names, DateTime earliestActualFinish, List<ValueTuple<UnificationActivity, Primavera.RelationshipType>> predecessors, VisitState visitState) {
                _code = code;
                _names = names;
                _earliestActualFinish = earliestActualFinish;
                _predecessors = predecessors;
                _visitState = visitState;
            }

            /// <summary>
            /// Structured "%+A" printing walks into predecessors, which are themselves nodes, so
            /// output for a linked node includes its predecessor nodes.
            /// </summary>
            public override string ToString() {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<UnificationActivity, string>>(
                    new PrintfFormat<FSharpFunc<UnificationActivity, string>, Unit, string, string, UnificationActivity>("%+A")).Invoke(this);
            }
        }
    }
}

/*
 * Runs the schedule-delay calculation pipeline and supplies the helpers it uses. A loaded dataset
 * is unified, diffed, analyzed, customized, simulated per diff in parallel and partitioned, with
 * stage progress reported along the way. Cancellation turns into a Canceled result. Schedule
 * inputs and outputs are reused through a cache keyed by diff id or timeline event. Callers check
 * an entry out through an acquire method and later check it in, and acquiring a diff that is still
 * checked out throws. Customized snapshots are built by applying change lists to the previous
 * customized snapshot, so unchanged data is shared rather than copied. VisitState is a
 * three-valued marker whose equality, hashing and ordering all depend only on its tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using static Da.Calendars;
using Controls;
using static Da.Customization;
using Da.Shared;
using FSharp.Collections.ParallelSeq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Da.Simulation;
using static Da.Types;
using UtilFs;
using UtilFs.Collections;

namespace Da
{
    public static partial class DelayCalculation
    {
        /// <summary>
        /// A value holding only an int tag: 0 NotVisited, 1 Visiting, 2 Visited. Equality, hashing
        /// and ordering all read that tag alone, so two values of the same case are always equal,
        /// and the order is NotVisited &lt; Visiting &lt; Visited.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public struct VisitState : IEquatable<VisitState>, IStructuralEquatable, IComparable<VisitState>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int _tag;

            /// <summary>
            /// These constants match the tags that the case properties below construct, so callers
            /// can switch on Tag.
            /// </summary>
            public static class Tags
            {
                public const int NotVisited = 0;
                public const int Visiting = 1;
                public const int Visited = 2;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static VisitState NotVisited
            {
                [DebuggerNonUserCode]
                get
                {
                    // Each access builds a fresh value, which costs nothing for a struct holding
                    // one int.
                    return new VisitState(0, false);
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsNotVisited
            {
                [DebuggerNonUserCode]
                get
                {
                    // The Is* checks compare Tag against the same numbers listed in Tags.
                    return Tag == 0;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static VisitState Visiting
            {
                [DebuggerNonUserCode]
                get
                {
                    return new VisitState(1, (byte)0);
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsVisiting
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 1;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static VisitState Visited
            {
                [DebuggerNonUserCode]
                get
                {
                    return new VisitState(2, (sbyte)0);
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsVisited
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 2;
                }
            }

            /// <summary>
            /// The three constructors differ only in the type of their second parameter; each one
            /// stores just the tag.
            /// </summary>
            [DebuggerNonUserCode]
            internal VisitState(int _tag, bool a)
            {
                this._tag = _tag;
            }

            [DebuggerNonUserCode]
            internal VisitState(int _tag, byte a)
            {
                this._tag = _tag;
            }

            [DebuggerNonUserCode]
            internal VisitState(int _tag, sbyte a)
            {
                this._tag = _tag;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return _tag;
                }
            }

            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // The debugger view uses the F# structured format "%+0.8A", so it shows the case
                // name rather than the raw tag.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<VisitState, string>>(new PrintfFormat<FSharpFunc<VisitState, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                // Prints the case name with the F# "%+A" format.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<VisitState, string>>(new PrintfFormat<FSharpFunc<VisitState, string>, Unit, string, string, VisitState>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Returns the difference of the tags, so only the sign is meaningful. For example,
            /// Visited compared with NotVisited gives 2 - 0 = 2, and the reverse gives -2.
            /// </summary>
            public int CompareTo(VisitState obj)
            {
                int tag = _tag;
                int tag2 = obj._tag;
                if (tag == tag2)
                {
                    return 0;
                }
                return tag - tag2;
            }

            public int CompareTo(object obj)
            {
                // The cast throws if obj is not a VisitState; there is no false or zero fallback
                // here.
                return CompareTo((VisitState)obj);
            }

            /// <summary>
            /// The comparer argument is not consulted; the result is the same tag difference as the
            /// typed overload.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                VisitState visitState = (VisitState)obj;
                int tag = _tag;
                int tag2 = visitState._tag;
                if (tag == tag2)
                {
                    return 0;
                }
                return tag - tag2;
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                // The hash is the tag itself, so the three cases hash to 0, 1 and 2 under any
                // comparer.
                return _tag;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // Unlike CompareTo, an object of another type yields false instead of throwing.
                if (!(obj is VisitState))
                {
                    return false;
                }
                VisitState visitState = (VisitState)obj;
                int tag = _tag;
                int tag2 = visitState._tag;
                return tag == tag2;
            }

            public bool Equals(VisitState obj)
            {
                int tag = _tag;
                int tag2 = obj._tag;
                return tag == tag2;
            }

            public override bool Equals(object obj)
            {
                if (!(obj is VisitState))
                {
                    return false;
                }
                return Equals((VisitState)obj);
            }
        }

        /// <summary>
        /// Picks the buffer for one facet of a new snapshot. An uncustomized facet returns the
        /// uncustomized snapshot's buffer unchanged. A customized facet with no changes returns the
        /// previous customized buffer itself, shared and not copied. Otherwise the previous array
        /// is copied and each (index, value) change is written into the copy, so the previous
        /// snapshot is never altered. Example: previous [5,6,7] with changes [(1,9)] gives [5,9,7].
        /// Later changes to the same index overwrite earlier ones.
        /// </summary>
        internal static TypedIndexArray<T> selectCustomizedBuffer<T>(HashSet<SnapshotFacet> isCustomized, ScheduleSnapshot prevCustomizedSnapshot, ScheduleSnapshot uncustomizedSnapshot, SnapshotFacet facet, List<(int, T)> changes, FSharpFunc<ScheduleSnapshot, TypedIndexArray<T>> bufSelector)
        {
            if (isCustomized.Contains(facet))
            {
                int count = changes.Count;
                if (count == 0)
                {
                    return bufSelector.Invoke(prevCustomizedSnapshot);
                }
                TypedIndexArray<T> typedIndexArray = bufSelector.Invoke(prevCustomizedSnapshot);
                T[] array = typedIndexArray.rawArrayUnsafe;
                T[] destinationArray = new T[array.Length];
                // The copy has the same length as the source, so every change index must fall
                // inside the previous buffer's range.
                System.Array.Copy(array, destinationArray, destinationArray.Length);
                TypedIndexArray<T> typedIndexArray2 = new TypedIndexArray<T>(destinationArray);
                foreach (var t in changes)
                {
                    var (idx, v) = (t.Item1, t.Item2);
                    typedIndexArray2.rawArrayUnsafe[idx] = v;
                }
                return typedIndexArray2;
            }
            return bufSelector.Invoke(uncustomizedSnapshot);
        }

        /// <summary>
        /// The dictionary counterpart of selectCustomizedBuffer, with the same three cases and the
        /// same sharing when there are no changes. Each change carries an optional value and an
        /// optional calendar value. When both are none, the key is removed, and a missing key is
        /// ignored by Remove. Otherwise the entry is set or replaced.
        /// </summary>
        internal static Dictionary<TKey, (TValue, int)> selectCustomizedDictionary<TKey, TValue>(HashSet<SnapshotFacet> isCustomized, ScheduleSnapshot prevCustomizedSnapshot, ScheduleSnapshot uncustomizedSnapshot, SnapshotFacet facet, List<(TKey, (FSharpValueOption<TValue>, FSharpValueOption<int>))> changes, FSharpFunc<ScheduleSnapshot, Dictionary<TKey, (TValue, int)>> dictSelector)
        {
            if (isCustomized.Contains(facet))
            {
                int count = changes.Count;
                if (count == 0)
                {
                    return dictSelector.Invoke(prevCustomizedSnapshot);
                }
                // A new dictionary is built from the previous one, so edits never reach the
                // previous customized snapshot.
                Dictionary<TKey, (TValue, int)> dictionary = new Dictionary<TKey, (TValue, int)>(dictSelector.Invoke(prevCustomizedSnapshot));
                foreach ((TKey, (FSharpValueOption<TValue>, FSharpValueOption<int>)) valueTuple in changes)
                {
                    TKey key = valueTuple.Item1;
                    FSharpValueOption<TValue> value = valueTuple.Item2.Item1;
                    FSharpValueOption<int> calendarValue = valueTuple.Item2.Item2;
                    if (value.IsNone && calendarValue.IsNone)
                    {
                        dictionary.Remove(key);
                        continue;
                    }
                    TValue newValue = Microsoft.FSharp.Core.ValueOption.GetValue<TValue>(value);
                    // A missing calendar value is stored as int.MinValue. For example, (k, (Some
                    // 3, None)) becomes k → (3, int.MinValue).
                    int newCalendarValue = calendarValue.IsNone ? int.MinValue : calendarValue.Value;
                    dictionary[key] = (newValue, newCalendarValue);
                }
                return dictionary;
            }
            return dictSelector.Invoke(uncustomizedSnapshot);
        }

        internal static ProcessedCalendar getProcessedCalendar(UnifiedSchedule<ProcessedCalendar> schedule, UnifiedCalendarVersion calVersion)
        {
            // processedId is used directly as the position in the schedule's processed-calendar
            // array.
            TypedIndexArray<ProcessedCalendar> projCalendarSnapshot = schedule.cwv.processedCalendars;
            int index = calVersion.processedId;
            return projCalendarSnapshot.rawArrayUnsafe[index];
        }

        /// <summary>
        /// Checks out cached schedule inputs for a diff, creating them on first use. On first use,
        /// fresh inputs and outputs are built and a forward pass is run into those outputs. The
        /// entry is then stored as checked out, together with a copy of the starting remLags and
        /// the diff object. The returned wrapper carries a check-in action for the new entry. On
        /// reuse, the call throws if the entry is still checked out. Otherwise the inputs are
        /// rewound and the entry is marked checked out again.
        /// </summary>
        internal static CachedScheduleInputs acquireDiffInputs(ScheduleInputsOutputsCache _this, int diffId, CustomizedDataset dataset, CustomizedDiff diff, Unit unit)
        {
            FSharpValueOption<(ScheduleInputs<ProcessedCalendar>, bool, FSharpValueOption<SimulationPtr>)> cached = General.__na0737b51f2201b12c048cd47(_this.inputsCache, diffId);
            if (cached.IsNone)
            {
                ScheduleInputs<ProcessedCalendar> input = createScheduleInputs(dataset, diffId);
                ScheduleCalculationOutputs outputs = createScheduleOutputs<ProcessedCalendar>(input);
                SchedulingEngine.forwardPass(
                    false, input, outputs.buffers, outputs.forwardPass, SchedulingEngine.Impulse.None,
                    SchedulingEngine.ImpulseDataModule.empty);
                _this.inputsCache.Add(diffId, (input, true, FSharpValueOption<SimulationPtr>.ValueNone));
                _this.outputsCache.Add(diffId, (outputs, SchedulingEngine.BackwardPassTarget.ProjectFinish, FSharpValueOption<SimulationPtr>.ValueNone));
                // The array is copied so that later writes to input.remLags cannot change the
                // saved starting values used for rewinding.
                _this.initialRemLagsCache.Add(diffId,
                    (new TypedIndexArray<int>(ArrayModule.Copy(input.remLags.rawArrayUnsafe)),
                        diff));
                return new CachedScheduleInputs(input, new CheckInNewDiffInputs(_this, diffId));
            }
            (ScheduleInputs<ProcessedCalendar>, bool, FSharpValueOption<SimulationPtr>) tuple = cached.Item;

            bool checkedOut = tuple.Item2;
            tuple = cached.Item;
            ScheduleInputs<ProcessedCalendar> input2 = tuple.Item1;
            if (checkedOut)
            {
                throw new Exception("that diff is already checked out");
            }
            (TypedIndexArray<int>, CustomizedDiff) tuple2 = _this.initialRemLagsCache[diffId];
            TypedIndexArray<int> initialRemLags = tuple2.Item1;
            CustomizedDiff earlierDiff = tuple2.Item2;
            // This test uses reference identity, so a different but equal diff object takes the
            // slower path that reruns the forward pass.
            if (object.ReferenceEquals(earlierDiff, diff))
            {
                // Same diff: the saved remLags are supplied to the rewind and no forward pass is
                // run.
                rewindScheduleInputs(dataset, FSharpValueOption<TypedIndexArray<int>>.NewValueSome(initialRemLags), diffId, input2);
            }
            else
            {
                // Different diff: the rewind gets no saved remLags, the forward pass is rerun into
                // the cached outputs, and both the saved remLags copy and the diff are replaced.
                // The outputs entry is reset to ProjectFinish with no simulation pointer.
                rewindScheduleInputs(dataset, FSharpValueOption<TypedIndexArray<int>>.ValueNone, diffId, input2);
                (ScheduleCalculationOutputs, SchedulingEngine.BackwardPassTarget, FSharpValueOption<SimulationPtr>) tuple3 = _this.outputsCache[diffId];
                var outputs = tuple3.Item1;
                SchedulingEngine.forwardPass(
                    false, input2, outputs.buffers, outputs.forwardPass, SchedulingEngine.Impulse.None,
                    SchedulingEngine.ImpulseDataModule.empty);
                _this.initialRemLagsCache[diffId] = (new TypedIndexArray<int>(ArrayModule.Copy(input2.remLags.rawArrayUnsafe)), diff);
                _this.outputsCache[diffId] = (outputs, SchedulingEngine.BackwardPassTarget.ProjectFinish, FSharpValueOption<SimulationPtr>.ValueNone);
            }
            // The checked-out flag set here is what makes a second acquire throw until
            // checkInDiffInputs clears it.
            _this.inputsCache[diffId] = (input2, true, FSharpValueOption<SimulationPtr>.ValueNone);
            return new CachedScheduleInputs(input2, new CheckInReusedDiffInputs(_this, diffId));
        }

        /// <summary>
        /// Event inputs are checked out through the cache's own checkOutInputs, and the returned
        /// wrapper carries an event check-in action.
        /// </summary>
        internal static CachedScheduleInputs acquireEventInputs(ScheduleInputsOutputsCache _this, TimelineEventPtr ptr, PartitionedDataset dataset, Unit unit)
        {
            ScheduleInputs<ProcessedCalendar> inputs = _this.checkOutInputs(dataset, ptr);
            return new CachedScheduleInputs(inputs, new CheckInEventInputs(_this, ptr));
        }

        /// <summary>
        /// Checks out event inputs and pairs them with the outputs cached under the event's period
        /// id. Scheduling and the critical-set pass are rerun only when the cached backward-pass
        /// target differs from the requested one, or when the cached simulation pointer is not the
        /// one derived from ptr.
        /// </summary>
        internal static CachedScheduleInputsAndOutputs acquireEventInputsAndOutputs(ScheduleInputsOutputsCache _this, TimelineEventPtr ptr, PartitionedDataset dataset, SchedulingEngine.BackwardPassTarget backwardPassTarget, Unit unit)
        {
            ScheduleInputs<ProcessedCalendar> inputs = _this.checkOutInputs(dataset, ptr);
            (ScheduleCalculationOutputs, SchedulingEngine.BackwardPassTarget, FSharpValueOption<SimulationPtr>) tuple = _this.outputsCache[ptr.periodId];

            var previousTarget = tuple.Item2;
            FSharpValueOption<SimulationPtr> previousSimPtr = tuple.Item3;
            var outputs = tuple.Item1;
            SimulationPtr simPtr = TimelineModule.convertToSimPtr(dataset.simulated.simulations, ptr);
            bool upToDate =
                previousTarget.Equals(backwardPassTarget, LanguagePrimitives.GenericEqualityComparer)
                && previousSimPtr.Equals(FSharpValueOption<SimulationPtr>.NewValueSome(simPtr), LanguagePrimitives.GenericEqualityComparer);
            if (!upToDate)
            {
                // The critical set is computed from the schedule results, so the two calls must
                // run in this order.
                SchedulingEngine.schedule(backwardPassTarget, inputs, outputs.buffers, outputs.forwardPass, outputs.backwardPass);
                SchedulingEngine.computeCriticalSet<ProcessedCalendar>(SchedulingEngine.CriticalSetCalculationMode.Normal, inputs,
                    outputs.buffers, outputs.forwardPass, outputs.backwardPass, outputs.criticalSet);
            }
            return new CachedScheduleInputsAndOutputs(inputs, outputs, new CheckInEventInputsAndOutputs(_this, ptr));
        }


        /// <summary>
        /// Ends a checkout from acquireDiffInputs. It clears the checked-out flag and keeps the
        /// inputs and the stored simulation pointer unchanged. Checking in an entry that is not
        /// checked out throws, so each acquire must be matched by exactly one check-in.
        /// </summary>
        internal static void checkInDiffInputs(ScheduleInputsOutputsCache _this, int diffId, Unit unit)
        {
            ScheduleInputsOutputsCache scheduleInputsOutputsCache = _this;
            (ScheduleInputs<ProcessedCalendar>, bool, FSharpValueOption<SimulationPtr>) tuple =
                scheduleInputsOutputsCache.inputsCache[diffId];

            FSharpValueOption<SimulationPtr> origSimPtr = tuple.Item3;
            bool checkedOut = tuple.Item2;
            ScheduleInputs<ProcessedCalendar> inputs = tuple.Item1;
            if (!checkedOut)
            {
                throw new Exception("attempting to check in for a diff that is not checked out");
            }
            scheduleInputsOutputsCache.inputsCache[diffId] = (inputs, false, origSimPtr);
        }

        internal static FSharpFunc<double, Unit> createProgressCallback(FSharpFunc<int, Unit> reportPercent, Dictionary<int, double> fractionCompleteByPeriod, double invNumPeriods, int periodId)
        {
            // The reporter receives the shared per-period fraction dictionary and the
            // 1/periodCount weight used to combine per-period progress into an overall percentage.
            return new PeriodProgressReporter(reportPercent, fractionCompleteByPeriod, invNumPeriods, periodId);
        }

        /// <summary>
        /// Simulates every diff of a customized dataset and returns the results in diff order.
        /// Progress is reported as 0 at the start and 100 at the end. Per-period progress entries
        /// are reset first, one for each diff index. Each diff is weighted by 1 divided by the diff
        /// count, so 4 diffs give a weight of 0.25 each. The diffs are mapped in parallel by
        /// DiffSimulator with cancellation on token, and ordered keeps the output array aligned
        /// with dataset.diffs. The elapsed stopwatch time is stored in the result.
        /// </summary>
        public static SimulatedDataset simulateDataset(
            CancellationToken token,
            ApplicationContext ctx,
            ScheduleInputsOutputsCache inputsCache,
            SchedulingEngine.BackwardPassTarget target,
            int nearCriticalMax,
            FSharpFunc<int, Unit> reportPercent,
            CustomizedDataset dataset)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            reportPercent.Invoke(0);
            Dictionary<int, double> fractionCompleteByPeriod = new Dictionary<int, double>();
            // Resetting before the parallel map ensures every period already has an entry before
            // any progress callback updates it.
            ArrayModule.IterateIndexed<CustomizedDiff>(new ResetPeriodProgress(fractionCompleteByPeriod), dataset.diffs.rawArrayUnsafe);
            double numPeriods = 1.0;
            TypedIndexArray<CustomizedDiff> typedIndexArray = dataset.diffs;
            double invNumPeriods = numPeriods / typedIndexArray.rawArrayUnsafe.Length;
            SimulationParameters simulationParameters = new SimulationParameters(target, nearCriticalMax);
            typedIndexArray = dataset.diffs;
            var ret =
                PSeqModule.map(
                        new DiffSimulator(token, ctx, inputsCache, reportPercent, dataset, fractionCompleteByPeriod, invNumPeriods, simulationParameters),
                        PSeqModule.withCancellation(token, PSeqModule.ordered(typedIndexArray.rawArrayUnsafe)))
                    .ToArray();
            reportPercent.Invoke(100);
            return new SimulatedDataset(dataset, dataset.analyzed, dataset.diffed, dataset.unified, simulationParameters, new TypedIndexArray<DiffSimulation>(ret), stopwatch.Elapsed);
        }

        /// <summary>
        /// Runs the full pipeline in three reported stages, then partitions the result. Stage 1
        /// unifies the loaded dataset. Stage 2 diffs the unified data and analyzes its network
        /// structure. Stage 3 customizes and simulates the dataset. Only OperationCanceledException
        /// is turned into Canceled; any other exception propagates to the caller.
        /// </summary>
        public static Cancellable<PartitionedDataset> initialPipeline(
            CancellationToken token,
            IProgress<CalculationProgress> progress,
            ApplicationContext appCtx,
            ScheduleInputsOutputsCache inputsOutputsCache,
            SchedulingEngine.BackwardPassTarget backwardPassTarget,
            int nearCriticalMax,
            SuperListBoxController controller,
            TimelinePartitionScheme partitionScheme,
            LoadedDataset dataset)
        {
            Cancellable<PartitionedDataset> result;
            try
            {
                progress.Report(new CalculationProgress(1, 3, "Unify", 0));
                UnifiedDataset unified = DelayCalculation.unifyDataset(token, new ReportUnifyStage(progress), dataset);
                progress.Report(new CalculationProgress(2, 3, "Analyze Network", 0));
                StructureAnalyzedDataset structureAnalyzed = analyzeStructureOfDataset(token,
                    new ReportAnalyzeNetworkStage(progress), diffDataset(token, unified));
                progress.Report(new CalculationProgress(3, 3, "Simulate", 0));
                Cancellable<PartitionedDataset> value =
                    Cancellable<PartitionedDataset>
                        .NewComplete(
                            partitionDataset(
                                    token, controller, partitionScheme,
                                    simulateDataset(token, appCtx, inputsOutputsCache, backwardPassTarget,
                                        nearCriticalMax, new ReportSimulateStage(progress),
                                        customizeDataset(token, structureAnalyzed)))
                                );
                result = value;
            }
            catch (OperationCanceledException)
            {
                result = Cancellable<PartitionedDataset>.Canceled;
            }
            return result;
        }

        /// <summary>
        /// Reruns only simulation and partitioning on a dataset that is already customized,
        /// skipping unify, diff and analysis. Because there is only one stage, progress is reported
        /// as stage 1 of 1. Cancellation is handled exactly as in initialPipeline.
        /// </summary>
        public static Cancellable<PartitionedDataset> resimulationPipeline(
            CancellationToken token,
            IProgress<CalculationProgress> progress,
            ApplicationContext appCtx,
            ScheduleInputsOutputsCache inputsOutputsCache,
            SchedulingEngine.BackwardPassTarget backwardPassTarget,
            int nearCriticalMax,
            SuperListBoxController controller,
            TimelinePartitionScheme partitionScheme,
            CustomizedDataset dataset)
        {
            Cancellable<PartitionedDataset> result;
            try
            {
                progress.Report(new CalculationProgress(1, 1, "Simulate", 0));
                Cancellable<PartitionedDataset> value =
                    Cancellable<PartitionedDataset>
                        .NewComplete(partitionDataset(token,
                            controller,
                            partitionScheme,
                            simulateDataset(token,
                                appCtx,
                                inputsOutputsCache,
                                backwardPassTarget,
                                nearCriticalMax,
                                new ReportSimulateOnly(progress),
                                dataset)));
                result = value;
            }
            catch (OperationCanceledException)
            {
                result = Cancellable<PartitionedDataset>.Canceled;
            }
            return result;
        }
    }
}

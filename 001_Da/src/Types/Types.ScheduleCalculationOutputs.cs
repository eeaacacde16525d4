using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class Types
    {
        private static string FormatRecord<T>(T value)
        {
            var format = new PrintfFormat<FSharpFunc<T, string>, Unit, string, string, T>("%+A");
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<T, string>>(format).Invoke(value);
        }

        private static int CombineHash(int acc, int hash)
        {
            return -1640531527 + (hash + ((acc << 6) + (acc >> 2)));
        }

        /// <summary>Result of backward pass.</summary>
        public sealed partial class ScheduleCalculationBackwardPassOutput : IEquatable<ScheduleCalculationBackwardPassOutput>, IStructuralEquatable
        {
            /// <summary>Total float of activity start.</summary>
            public UtilFs.Collections.TypedIndexArray<int> actStartTotalFloats => cum;

            /// <summary>Total float of activity finish.</summary>
            public UtilFs.Collections.TypedIndexArray<int> actFinishTotalFloats => cun;

            /// <summary>
            /// Last possible time to start this activity without
            /// delaying project finish.
            /// </summary>
            public UtilFs.Collections.TypedIndexArray<int> actLateStarts => cuo;

            /// <summary>
            /// Last possible time to finish this activity without
            /// delaying project finish.
            /// </summary>
            public UtilFs.Collections.TypedIndexArray<int> actLateFinishes => cup;

            /// <summary>
            /// These are actLateStarts before we capped it at the data date
            /// for remaining activities.
            /// </summary>
            public UtilFs.Collections.TypedIndexArray<int> actLogicalLateStarts => cuq;

            /// <summary>
            /// Whether the total float of this activity was computed based on
            /// finish constraints to the project, or constraints resolved through
            /// the backward pass.
            /// </summary>
            public UtilFs.Collections.TypedIndexArray<bool> actTotalFloatDrivenByProjectFinish => cur;

            /// <summary>Weak criticality cutoff for the start of this activity.</summary>
            public UtilFs.Collections.TypedIndexArray<int> actStartWeakCriticalityCutoff => cus;

            /// <summary>
            /// Whether this activity is weakly critical at
            /// its start.
            /// </summary>
            public UtilFs.Collections.TypedIndexArray<bool> actStartIsWeaklyCritical => cut;

            /// <summary>
            /// Whether this activity is weakly critical at
            /// its finish.
            /// </summary>
            public UtilFs.Collections.TypedIndexArray<bool> actFinishIsWeaklyCritical => cuu;

            /// <summary>
            /// Successor-biased float of relationships.
            /// This is the difference between start of succ and finish of pred.
            /// </summary>
            public UtilFs.Collections.TypedIndexArray<int> relSuccBiasedFloat => cuv;

            /// <summary>
            /// Total float of relationships.
            /// This is the least successor-biased float of starts of all
            /// successors and finishes of all predecessors.
            /// </summary>
            public UtilFs.Collections.TypedIndexArray<int> relTotalFloat => cuw;

            public ScheduleCalculationBackwardPassOutput(
                int inputDataDate,
                UtilFs.Collections.TypedIndexArray<int> actStartTotalFloats,
                UtilFs.Collections.TypedIndexArray<int> actFinishTotalFloats,
                UtilFs.Collections.TypedIndexArray<int> actLateStarts,
                UtilFs.Collections.TypedIndexArray<int> actLateFinishes,
                UtilFs.Collections.TypedIndexArray<int> actLogicalLateStarts,
                UtilFs.Collections.TypedIndexArray<bool> actTotalFloatDrivenByProjectFinish,
                UtilFs.Collections.TypedIndexArray<int> actStartWeakCriticalityCutoff,
                UtilFs.Collections.TypedIndexArray<bool> actStartIsWeaklyCritical,
                UtilFs.Collections.TypedIndexArray<bool> actFinishIsWeaklyCritical,
                UtilFs.Collections.TypedIndexArray<int> relSuccBiasedFloat,
                UtilFs.Collections.TypedIndexArray<int> relTotalFloat)
            {
                cul = inputDataDate;
                cum = actStartTotalFloats;
                cun = actFinishTotalFloats;
                cuo = actLateStarts;
                cup = actLateFinishes;
                cuq = actLogicalLateStarts;
                cur = actTotalFloatDrivenByProjectFinish;
                cus = actStartWeakCriticalityCutoff;
                cut = actStartIsWeaklyCritical;
                cuu = actFinishIsWeaklyCritical;
                cuv = relSuccBiasedFloat;
                cuw = relTotalFloat;
            }

            /// <summary>Returns a string that represents the current object.</summary>
            public override string ToString()
            {
                return FormatRecord(this);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                hash = CombineHash(hash, comp.GetHashCode(cuw));
                hash = CombineHash(hash, comp.GetHashCode(cuv));
                hash = CombineHash(hash, comp.GetHashCode(cuu));
                hash = CombineHash(hash, comp.GetHashCode(cut));
                hash = CombineHash(hash, comp.GetHashCode(cus));
                hash = CombineHash(hash, comp.GetHashCode(cur));
                hash = CombineHash(hash, comp.GetHashCode(cuq));
                hash = CombineHash(hash, comp.GetHashCode(cup));
                hash = CombineHash(hash, comp.GetHashCode(cuo));
                hash = CombineHash(hash, comp.GetHashCode(cun));
                hash = CombineHash(hash, comp.GetHashCode(cum));
                hash = CombineHash(hash, cul);
                return hash;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                var other = obj as ScheduleCalculationBackwardPassOutput;
                if (other == null)
                {
                    return false;
                }

                return cul == other.cul
                    && comp.Equals(cum, other.cum)
                    && comp.Equals(cun, other.cun)
                    && comp.Equals(cuo, other.cuo)
                    && comp.Equals(cup, other.cup)
                    && comp.Equals(cuq, other.cuq)
                    && comp.Equals(cur, other.cur)
                    && comp.Equals(cus, other.cus)
                    && comp.Equals(cut, other.cut)
                    && comp.Equals(cuu, other.cuu)
                    && comp.Equals(cuv, other.cuv)
                    && comp.Equals(cuw, other.cuw);
            }

            public bool Equals(ScheduleCalculationBackwardPassOutput obj)
            {
                return obj != null && Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
            }

            public override bool Equals(object obj)
            {
                return obj is ScheduleCalculationBackwardPassOutput other && Equals(other);
            }
        }

        /// <summary>Result of critical set analysis.</summary>
        [Serializable]
        public sealed class ScheduleCalculationCriticalSetOutput : IEquatable<ScheduleCalculationCriticalSetOutput>, IStructuralEquatable
        {
            /// <summary>
            /// Required time span to advance before the next modification to
            /// the set (addition or removal) may occur.
            ///
            /// It is None if this delay is infinite, i.e. the critical set will
            /// not be modified again by addition of new members.
            ///
            /// This does not consider the potential for removal of existing
            /// members, so if members are removed from the set, this delay must
            /// be recomputed.
            /// </summary>
            public FSharpValueOption<int> timeUntilNextPotentialSetAddition { get; set; }

            /// <summary>Indices of activities which belong to the critical set.</summary>
            public HashSet<int> criticalSetActIds { get; }

            /// <summary>Indices of relationships which belong to the critical set.</summary>
            public HashSet<int> criticalSetRelIds { get; }

            public ScheduleCalculationCriticalSetOutput(
                FSharpValueOption<int> timeUntilNextPotentialSetAddition,
                HashSet<int> criticalSetActIds,
                HashSet<int> criticalSetRelIds)
            {
                this.timeUntilNextPotentialSetAddition = timeUntilNextPotentialSetAddition;
                this.criticalSetActIds = criticalSetActIds;
                this.criticalSetRelIds = criticalSetRelIds;
            }

            /// <summary>Returns a string that represents the current object.</summary>
            public override string ToString()
            {
                return FormatRecord(this);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                hash = CombineHash(hash, comp.GetHashCode(criticalSetRelIds));
                hash = CombineHash(hash, comp.GetHashCode(criticalSetActIds));
                hash = CombineHash(hash, timeUntilNextPotentialSetAddition.GetHashCode(comp));
                return hash;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                var other = obj as ScheduleCalculationCriticalSetOutput;
                if (other == null)
                {
                    return false;
                }

                return timeUntilNextPotentialSetAddition.Equals((object)other.timeUntilNextPotentialSetAddition, comp)
                    && comp.Equals(criticalSetActIds, other.criticalSetActIds)
                    && comp.Equals(criticalSetRelIds, other.criticalSetRelIds);
            }

            public bool Equals(ScheduleCalculationCriticalSetOutput obj)
            {
                return obj != null && Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
            }

            public override bool Equals(object obj)
            {
                return obj is ScheduleCalculationCriticalSetOutput other && Equals(other);
            }
        }

        /// <summary>The entire output of calculation.</summary>
        [Serializable]
        public sealed class ScheduleCalculationOutputs : IEquatable<ScheduleCalculationOutputs>, IStructuralEquatable
        {
            public ScheduleCalculationBuffers buffers { get; }

            public ScheduleCalculationForwardPassOutput forwardPass { get; }

            public ScheduleCalculationBackwardPassOutput backwardPass { get; }

            public ScheduleCalculationCriticalSetOutput criticalSet { get; }

            public ScheduleCalculationOutputs(
                ScheduleCalculationBuffers buffers,
                ScheduleCalculationForwardPassOutput forwardPass,
                ScheduleCalculationBackwardPassOutput backwardPass,
                ScheduleCalculationCriticalSetOutput criticalSet)
            {
                this.buffers = buffers;
                this.forwardPass = forwardPass;
                this.backwardPass = backwardPass;
                this.criticalSet = criticalSet;
            }

            /// <summary>Returns a string that represents the current object.</summary>
            public override string ToString()
            {
                return FormatRecord(this);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                hash = CombineHash(hash, comp.GetHashCode(criticalSet));
                hash = CombineHash(hash, comp.GetHashCode(backwardPass));
                hash = CombineHash(hash, comp.GetHashCode(forwardPass));
                hash = CombineHash(hash, comp.GetHashCode(buffers));
                return hash;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                var other = obj as ScheduleCalculationOutputs;
                if (other == null)
                {
                    return false;
                }

                return comp.Equals(buffers, other.buffers)
                    && comp.Equals(forwardPass, other.forwardPass)
                    && comp.Equals(backwardPass, other.backwardPass)
                    && comp.Equals(criticalSet, other.criticalSet);
            }

            public bool Equals(ScheduleCalculationOutputs obj)
            {
                return obj != null && Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
            }

            public override bool Equals(object obj)
            {
                return obj is ScheduleCalculationOutputs other && Equals(other);
            }
        }

        [Serializable]
        public sealed class UnifiedCalendarVersion : IEquatable<UnifiedCalendarVersion>, IStructuralEquatable
        {
            /// <summary>Integral identifier for local work session use.</summary>
            public int id { get; }

            /// <summary>
            /// Integral identifier of this Primavera calendar.
            ///
            /// More than one version of a calendar may share
            /// the same ID; in this case, it is assumed that
            /// versions of a same calendar are intersected, and
            /// in each version, different types of calendar
            /// information (e.g. project resource calendar, but
            /// not activity calendar) are used. In fact, this is
            /// the usual semantics of Primavera.
            /// </summary>
            public int calId { get; }

            /// <summary>
            /// ID of a duplicate version of the same calendar.
            /// This is an index in a unified cals unified.versions array.
            /// If unset, value of this field is -1.
            /// </summary>
            public int processedId { get; }

            /// <summary>Version name.</summary>
            public string verName { get; }

            /// <summary>Calendar name.</summary>
            public string calName { get; }

            /// <summary>
            /// Factors determining logical time conversion to and from
            /// physical time units.
            /// </summary>
            public Primavera.TimeConversionFactors conversionFactors { get; }

            /// <summary>
            /// An index into the first project that references this calendar.
            /// Only for diagnostic use; this is now rendered useless on account
            /// of unification.
            /// </summary>
            public int firstProject { get; }

            public UnifiedCalendarVersion(
                int id,
                int calId,
                int processedId,
                string verName,
                string calName,
                Primavera.TimeConversionFactors conversionFactors,
                int firstProject)
            {
                this.id = id;
                this.calId = calId;
                this.processedId = processedId;
                this.verName = verName;
                this.calName = calName;
                this.conversionFactors = conversionFactors;
                this.firstProject = firstProject;
            }

            /// <summary>Returns a string that represents the current object.</summary>
            public override string ToString()
            {
                return FormatRecord(this);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                hash = CombineHash(hash, firstProject);
                hash = CombineHash(hash, comp.GetHashCode(conversionFactors));
                hash = CombineHash(hash, calName != null ? calName.GetHashCode() : 0);
                hash = CombineHash(hash, verName != null ? verName.GetHashCode() : 0);
                hash = CombineHash(hash, processedId);
                hash = CombineHash(hash, calId);
                hash = CombineHash(hash, id);
                return hash;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                var other = obj as UnifiedCalendarVersion;
                if (other == null)
                {
                    return false;
                }

                return id == other.id
                    && calId == other.calId
                    && processedId == other.processedId
                    && string.Equals(verName, other.verName)
                    && string.Equals(calName, other.calName)
                    && comp.Equals(conversionFactors, other.conversionFactors)
                    && firstProject == other.firstProject;
            }

            public bool Equals(UnifiedCalendarVersion obj)
            {
                return obj != null && Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
            }

            public override bool Equals(object obj)
            {
                return obj is UnifiedCalendarVersion other && Equals(other);
            }
        }

        [Serializable]
        public sealed partial class UnifiedCalendar : IEquatable<UnifiedCalendar>, IStructuralEquatable
        {
            /// <summary>Integral identifier of this Primavera calendar.</summary>
            public int id { get; }

            /// <summary>Name of this Primavera calendar.</summary>
            public string name { get; }

            /// <summary>
            /// Integer indexes identifying (possibly intersected) versions of
            /// a calendar of a given ID.
            /// </summary>
            public UtilFs.Collections.TypedIndexArray<int> versions { get; }

            public UnifiedCalendar(int id, string name, UtilFs.Collections.TypedIndexArray<int> versions)
            {
                this.id = id;
                this.name = name;
                this.versions = versions;
            }

            /// <summary>Returns a string that represents the current object.</summary>
            public override string ToString()
            {
                return FormatRecord(this);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                hash = CombineHash(hash, comp.GetHashCode(versions));
                hash = CombineHash(hash, name != null ? name.GetHashCode() : 0);
                hash = CombineHash(hash, id);
                return hash;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                var other = obj as UnifiedCalendar;
                if (other == null)
                {
                    return false;
                }

                return id == other.id
                    && string.Equals(name, other.name)
                    && comp.Equals(versions, other.versions);
            }
        }
    }
}

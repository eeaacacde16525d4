using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;

// The program's CPM scheduling engine: its types. Module SchedulingEngine (top level, as its callers
// name it: SchedulingEngine.X, `using static SchedulingEngine`, global::SchedulingEngine).
[CompilationMapping(SourceConstructFlags.Module)]
public static partial class SchedulingEngine
{
    /// <summary>What the backward pass runs from: the project finish, or the finish of one activity.</summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class BackwardPassTarget : IEquatable<BackwardPassTarget>, IStructuralEquatable, IComparable<BackwardPassTarget>, IComparable, IStructuralComparable
    {
        public static class Tags
        {
            public const int ProjectFinish = 0;
            public const int Activity = 1;
        }

        internal static readonly BackwardPassTarget _unique_ProjectFinish = new _ProjectFinish();

        internal BackwardPassTarget() { }

        public abstract int Tag { get; }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static BackwardPassTarget ProjectFinish => _unique_ProjectFinish;

        public bool IsProjectFinish => Tag == 0;

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static BackwardPassTarget NewActivity(int item) => new Activity(item);

        public bool IsActivity => Tag == 1;

        [Serializable]
        internal sealed class _ProjectFinish : BackwardPassTarget
        {
            public override int Tag => 0;
        }

        [Serializable]
        public sealed class Activity : BackwardPassTarget
        {
            internal readonly int item;

            internal Activity(int item) { this.item = item; }

            public override int Tag => 1;

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public int Item => item;
        }

        internal string __DebugDisplay() => ToString();

        public override string ToString() => this is Activity a ? "Activity " + a.item : "ProjectFinish";

        public int CompareTo(BackwardPassTarget obj)
        {
            if (obj == null) return 1;
            if (Tag != obj.Tag) return Tag < obj.Tag ? -1 : 1;
            if (this is Activity a) return a.item.CompareTo(((Activity)obj).item);
            return 0;
        }

        public int CompareTo(object obj) => CompareTo((BackwardPassTarget)obj);

        public int CompareTo(object obj, IComparer comp) => CompareTo((BackwardPassTarget)obj);

        public int GetHashCode(IEqualityComparer comp) =>
            this is Activity a ? -1640531527 + (a.item + ((1 << 6) + (1 >> 2))) : 0;

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp) => obj is BackwardPassTarget t && Equals(t);

        public bool Equals(BackwardPassTarget obj) => obj != null && CompareTo(obj) == 0;

        public override bool Equals(object obj) => obj is BackwardPassTarget t && Equals(t);
    }

    /// <summary>
    /// Which side of the data date a schedule is evaluated on: at it (None), an instant after it (Forward:
    /// work that starts at the data date slips by an infinitesimal), or an instant before it (Backward).
    /// </summary>
    [CompilationMapping(SourceConstructFlags.SumType)]
    public enum Impulse
    {
        None,
        Forward,
        Backward
    }

    /// <summary>
    /// Written by an impulse pass: the time from the data date until the next potential calendar change (cqa),
    /// activity enabling (cqb) and data-date-driven change (cqc); int.MaxValue = none. Read by a Forward
    /// impulse: the simulation's work left before each activity in progress stalls (null = none stalls).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ImpulseData
    {
        public int cqa;
        public int cqb;
        public int cqc;
        public Dictionary<int, int> actMinRemainingBeforeStall;

        public ImpulseData(int nextPotentialCalendarChange, int nextPotentialActEnabling, int nextPotentialDataDateChange)
        {
            cqa = nextPotentialCalendarChange;
            cqb = nextPotentialActEnabling;
            cqc = nextPotentialDataDateChange;
        }

        public int nextPotentialCalendarChange => cqa;
        public int nextPotentialActEnabling => cqb;
        public int nextPotentialDataDateChange => cqc;
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class ImpulseDataModule
    {
        /// <summary>The sink passed with Impulse.None: nothing is written into it.</summary>
        public static ImpulseData empty { get; } = new ImpulseData(int.MaxValue, int.MaxValue, int.MaxValue);
    }

    [CompilationMapping(SourceConstructFlags.SumType)]
    public enum CriticalSetCalculationMode
    {
        Normal
    }
}

/*
 * The value types of the timeline: an event partition of a period's simulation (instants and
 * event indices), its target-finish statistics, a node's description, the kinds of synthetic
 * event that revision groups gather, the sub-events of a progress row, and what a revision row
 * shows of its target (the anonymous records CodeAndName … CalendarName and the RevisionTargetProps union).
 */
using System;
using System.Collections;
using Da.Shared;
using Microsoft.FSharp.Core;

namespace Da
{
    /// <summary>
    /// A run of a period's simulation events: the instants it spans (minutes from the base date)
    /// and the indices of its first and last event.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SimulationEventPartition : IEquatable<SimulationEventPartition>, IStructuralEquatable, IComparable<SimulationEventPartition>, IComparable
    {
        public SimulationEventPartition(int startInstant, int finishInstant, int firstEventIndex, int lastEventIndex)
        {
            this.startInstant = startInstant;
            this.finishInstant = finishInstant;
            this.firstEventIndex = firstEventIndex;
            this.lastEventIndex = lastEventIndex;
        }

        public int startInstant { get; }
        public int finishInstant { get; }
        public int firstEventIndex { get; }
        public int lastEventIndex { get; }

        private (int, int, int, int) Fields => (startInstant, finishInstant, firstEventIndex, lastEventIndex);
        public bool Equals(SimulationEventPartition obj) => obj != null && Fields.Equals(obj.Fields);
        public override bool Equals(object obj) => Equals(obj as SimulationEventPartition);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as SimulationEventPartition);
        public override int GetHashCode() => Fields.GetHashCode();
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
        public int CompareTo(SimulationEventPartition obj) => obj == null ? 1 : Fields.CompareTo(obj.Fields);
        public int CompareTo(object obj) => CompareTo(obj as SimulationEventPartition);
        public override string ToString() => $"[{startInstant}, {finishInstant}] events {firstEventIndex}..{lastEventIndex}";
    }

    /// <summary>
    /// How a partition moved the target finish, in minutes: what it started from, the delay and
    /// recovery by progress and by revisions, the net, and the largest push and pull of one
    /// activity.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TargetFinishStats : IEquatable<TargetFinishStats>, IStructuralEquatable
    {
        public TargetFinishStats(int initialTargetFinish, int delayAmount, int otherDelayAmount, int recoveryAmount, int otherRecoveryAmount, int netImpact, int maxPush, int maxPull)
        {
            this.initialTargetFinish = initialTargetFinish;
            this.delayAmount = delayAmount;
            this.otherDelayAmount = otherDelayAmount;
            this.recoveryAmount = recoveryAmount;
            this.otherRecoveryAmount = otherRecoveryAmount;
            this.netImpact = netImpact;
            this.maxPush = maxPush;
            this.maxPull = maxPull;
        }

        public int initialTargetFinish { get; }
        public int delayAmount { get; }
        public int otherDelayAmount { get; }
        public int recoveryAmount { get; }
        public int otherRecoveryAmount { get; }
        public int netImpact { get; }
        public int maxPush { get; }
        public int maxPull { get; }

        private (int, int, int, int, int, int, int, int) Fields => (initialTargetFinish, delayAmount, otherDelayAmount, recoveryAmount, otherRecoveryAmount, netImpact, maxPush, maxPull);
        public bool Equals(TargetFinishStats obj) => obj != null && Fields.Equals(obj.Fields);
        public override bool Equals(object obj) => Equals(obj as TargetFinishStats);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as TargetFinishStats);
        public override int GetHashCode() => Fields.GetHashCode();
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
    }

    /// <summary>A node's short description, its details (none so far) and its full description.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TimelineNodeDescription
    {
        public TimelineNodeDescription(TextFragment[] description, object details, TextFragment[] fullDescription)
        {
            this.description = description;
            this.details = details;
            this.fullDescription = fullDescription;
        }

        public TextFragment[] description { get; }
        public object details { get; }
        public TextFragment[] fullDescription { get; }
    }

    /// <summary>The kind of a synthetic event, one revision group per kind (tags 0–13).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class SyntheticEventKind : IEquatable<SyntheticEventKind>, IStructuralEquatable, IComparable<SyntheticEventKind>, IComparable, IStructuralComparable
    {
        public static class Tags
        {
            public const int StructureChangedKind = 0;
            public const int StructureInvertedKind = 1;
            public const int CalendarEditedKind = 2;
            public const int CalendarReassignedKind = 3;
            public const int ActivityTypeChangedKind = 4;
            public const int ConstraintChangedKind = 5;
            public const int ActualStartImproperlyChangedKind = 6;
            public const int ActualFinishImproperlyChangedKind = 7;
            public const int ForecastDurationChangedKind = 8;
            public const int SuspendResumeChangedKind = 9;
            public const int ActivityWbsNodeChangedKind = 10;
            public const int ActivityNameChangedKind = 11;
            public const int LagChangedKind = 12;
            public const int WbsNodeNameChangedKind = 13;
        }

        private SyntheticEventKind(int tag) { Tag = tag; }
        public int Tag { get; }

        public static SyntheticEventKind StructureChangedKind { get; } = new SyntheticEventKind(0);
        public static SyntheticEventKind StructureInvertedKind { get; } = new SyntheticEventKind(1);
        public static SyntheticEventKind CalendarEditedKind { get; } = new SyntheticEventKind(2);
        public static SyntheticEventKind CalendarReassignedKind { get; } = new SyntheticEventKind(3);
        public static SyntheticEventKind ActivityTypeChangedKind { get; } = new SyntheticEventKind(4);
        public static SyntheticEventKind ConstraintChangedKind { get; } = new SyntheticEventKind(5);
        public static SyntheticEventKind ActualStartImproperlyChangedKind { get; } = new SyntheticEventKind(6);
        public static SyntheticEventKind ActualFinishImproperlyChangedKind { get; } = new SyntheticEventKind(7);
        public static SyntheticEventKind ForecastDurationChangedKind { get; } = new SyntheticEventKind(8);
        public static SyntheticEventKind SuspendResumeChangedKind { get; } = new SyntheticEventKind(9);
        public static SyntheticEventKind ActivityWbsNodeChangedKind { get; } = new SyntheticEventKind(10);
        public static SyntheticEventKind ActivityNameChangedKind { get; } = new SyntheticEventKind(11);
        public static SyntheticEventKind LagChangedKind { get; } = new SyntheticEventKind(12);
        public static SyntheticEventKind WbsNodeNameChangedKind { get; } = new SyntheticEventKind(13);

        public bool Equals(SyntheticEventKind obj) => obj != null && Tag == obj.Tag;
        public override bool Equals(object obj) => Equals(obj as SyntheticEventKind);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as SyntheticEventKind);
        public override int GetHashCode() => Tag;
        public int GetHashCode(IEqualityComparer comp) => Tag;
        public int CompareTo(SyntheticEventKind obj) => obj == null ? 1 : Tag.CompareTo(obj.Tag);
        public int CompareTo(object obj) => CompareTo(obj as SyntheticEventKind);
        public int CompareTo(object obj, IComparer comp) => CompareTo(obj as SyntheticEventKind);
    }

    /// <summary>Structural compare, equality and hash of the anonymous records' fields, in F# order.</summary>
    internal static class AnonymousRecordFields
    {
        internal static int compare(object[] x, object[] y, IComparer comp)
        {
            for (int i = 0; i < x.Length; i++)
            {
                int c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x[i], y[i]);
                if (c != 0) return c;
            }
            return 0;
        }

        internal static bool equals(object[] x, object[] y, IEqualityComparer comp)
        {
            for (int i = 0; i < x.Length; i++)
            {
                if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, x[i], y[i])) return false;
            }
            return true;
        }

        internal static int hash(object[] x, IEqualityComparer comp)
        {
            int h = 0;
            for (int i = x.Length - 1; i >= 0; i--)
            {
                h = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, x[i]) + ((h << 6) + (h >> 2)));
            }
            return h;
        }
    }

    /// <summary>Base of the anonymous records below: structural equality and comparison over Fields.</summary>
    [Serializable]
    public abstract class AnonymousRecord : IStructuralEquatable, IStructuralComparable, IComparable
    {
        internal abstract object[] Fields { get; }
        public int CompareTo(object obj, IComparer comp) => obj == null ? 1 : AnonymousRecordFields.compare(Fields, ((AnonymousRecord)obj).Fields, comp);
        public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
        public bool Equals(object obj, IEqualityComparer comp) => obj is AnonymousRecord other && other.GetType() == GetType() && AnonymousRecordFields.equals(Fields, other.Fields, comp);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        public int GetHashCode(IEqualityComparer comp) => AnonymousRecordFields.hash(Fields, comp);
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>{| code; name |}</summary>
    [Serializable]
    public sealed class CodeAndName<TCode, TName> : AnonymousRecord
    {
        public CodeAndName(TCode code, TName name) { this.code = code; this.name = name; }
        public TCode code { get; }
        public TName name { get; }
        internal override object[] Fields => new object[] { code, name };
    }

    /// <summary>{| column0Label; column0ToolTip |}: the header of a one-column revision group.</summary>
    [Serializable]
    public sealed class RevisionGroup1ColumnHeaders<TLabel, TToolTip> : AnonymousRecord
    {
        public RevisionGroup1ColumnHeaders(TLabel column0Label, TToolTip column0ToolTip) { this.column0Label = column0Label; this.column0ToolTip = column0ToolTip; }
        public TLabel column0Label { get; }
        public TToolTip column0ToolTip { get; }
        internal override object[] Fields => new object[] { column0Label, column0ToolTip };
    }

    /// <summary>{| predCode; predName; relType; succCode; succName |}</summary>
    [Serializable]
    public sealed class RelationshipCodesAndNames<TPredCode, TPredName, TRelType, TSuccCode, TSuccName> : AnonymousRecord
    {
        public RelationshipCodesAndNames(TPredCode predCode, TPredName predName, TRelType relType, TSuccCode succCode, TSuccName succName)
        {
            this.predCode = predCode;
            this.predName = predName;
            this.relType = relType;
            this.succCode = succCode;
            this.succName = succName;
        }
        public TPredCode predCode { get; }
        public TPredName predName { get; }
        public TRelType relType { get; }
        public TSuccCode succCode { get; }
        public TSuccName succName { get; }
        internal override object[] Fields => new object[] { predCode, predName, relType, succCode, succName };
    }

    /// <summary>{| numAddedActs; numAddedRels; numRemovedActs; numRemovedRels |}</summary>
    [Serializable]
    public sealed class StructureChangeCounts<TAddedActs, TAddedRels, TRemovedActs, TRemovedRels> : AnonymousRecord
    {
        public StructureChangeCounts(TAddedActs numAddedActs, TAddedRels numAddedRels, TRemovedActs numRemovedActs, TRemovedRels numRemovedRels)
        {
            this.numAddedActs = numAddedActs;
            this.numAddedRels = numAddedRels;
            this.numRemovedActs = numRemovedActs;
            this.numRemovedRels = numRemovedRels;
        }
        public TAddedActs numAddedActs { get; }
        public TAddedRels numAddedRels { get; }
        public TRemovedActs numRemovedActs { get; }
        public TRemovedRels numRemovedRels { get; }
        internal override object[] Fields => new object[] { numAddedActs, numAddedRels, numRemovedActs, numRemovedRels };
    }

    /// <summary>{| name |}</summary>
    [Serializable]
    public sealed class CalendarName<TName> : AnonymousRecord
    {
        public CalendarName(TName name) { this.name = name; }
        public TName name { get; }
        internal override object[] Fields => new object[] { name };
    }

    /// <summary>What a revision row shows of the revised element (tags 0–4).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class RevisionTargetProps : IEquatable<RevisionTargetProps>, IStructuralEquatable, IComparable<RevisionTargetProps>, IComparable, IStructuralComparable
    {
        public static class Tags
        {
            public const int StructureChange = 0;
            public const int Relationship = 1;
            public const int Calendar = 2;
            public const int Activity = 3;
            public const int WbsNode = 4;
        }

        internal RevisionTargetProps(int tag) { Tag = tag; }
        public int Tag { get; }
        internal abstract AnonymousRecord Payload { get; }

        public abstract class Case<T> : RevisionTargetProps where T : AnonymousRecord
        {
            internal readonly T item;
            internal Case(int tag, T item) : base(tag) { this.item = item; }
            public T Item => item;
            internal override AnonymousRecord Payload => item;
        }

        public sealed class StructureChange : Case<StructureChangeCounts<int, int, int, int>> { internal StructureChange(StructureChangeCounts<int, int, int, int> item) : base(Tags.StructureChange, item) { } }
        public sealed class Relationship : Case<RelationshipCodesAndNames<string, string, string, string, string>> { internal Relationship(RelationshipCodesAndNames<string, string, string, string, string> item) : base(Tags.Relationship, item) { } }
        public sealed class Calendar : Case<CalendarName<string>> { internal Calendar(CalendarName<string> item) : base(Tags.Calendar, item) { } }
        public sealed class Activity : Case<CodeAndName<string, string>> { internal Activity(CodeAndName<string, string> item) : base(Tags.Activity, item) { } }
        public sealed class WbsNode : Case<CodeAndName<string, string>> { internal WbsNode(CodeAndName<string, string> item) : base(Tags.WbsNode, item) { } }

        public static RevisionTargetProps NewStructureChange(StructureChangeCounts<int, int, int, int> item) => new StructureChange(item);
        public static RevisionTargetProps NewRelationship(RelationshipCodesAndNames<string, string, string, string, string> item) => new Relationship(item);
        public static RevisionTargetProps NewCalendar(CalendarName<string> item) => new Calendar(item);
        public static RevisionTargetProps NewActivity(CodeAndName<string, string> item) => new Activity(item);
        public static RevisionTargetProps NewWbsNode(CodeAndName<string, string> item) => new WbsNode(item);

        public int CompareTo(object obj, IComparer comp)
        {
            var other = (RevisionTargetProps)obj;
            if (other == null) return 1;
            return Tag != other.Tag ? Tag.CompareTo(other.Tag) : Payload.CompareTo(other.Payload, comp);
        }
        public int CompareTo(RevisionTargetProps obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
        public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
        public bool Equals(object obj, IEqualityComparer comp) => obj is RevisionTargetProps other && Tag == other.Tag && Payload.Equals(other.Payload, comp);
        public bool Equals(RevisionTargetProps obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        public int GetHashCode(IEqualityComparer comp) => -1640531527 + Payload.GetHashCode(comp) + ((Tag << 6) + (Tag >> 2));
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
}

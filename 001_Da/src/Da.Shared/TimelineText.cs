/*
 * Da.Shared types the timeline shows: text fragments with their emphasis, the kinds of duration a
 * timeline row describes, the partition schemes, the revision sort keys and directions, and the
 * push/pull summaries and sequences of a progress row. Helpers holds the date and duration texts
 * the timeline builds its fragments from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.FSharp.Core;

namespace Da.Shared
{
    [Serializable]
    public enum TextFragmentEmphasis
    {
        Normal,
        Subtle,
        Weaker,
        Weak,
        Stronger,
        Accent
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TextFragment : IEquatable<TextFragment>
    {
        public TextFragment(string text, TextFragmentEmphasis emphasis)
        {
            this.text = text;
            this.emphasis = emphasis;
        }

        public string text { get; }
        public TextFragmentEmphasis emphasis { get; }

        public static TextFragment spaceDashSpace { get; } = new TextFragment(" - ", TextFragmentEmphasis.Normal);

        public bool Equals(TextFragment obj) => obj != null && string.Equals(text, obj.text) && emphasis == obj.emphasis;
        public override bool Equals(object obj) => Equals(obj as TextFragment);
        public override int GetHashCode() => (text ?? "").GetHashCode() ^ (int)emphasis;
        public override string ToString() => text;
    }

    [Serializable]
    public enum TimelineEventDurationType
    {
        ZeroMinutesInstant,
        NonzeroMinutesWholeDay,
        NonzeroMinutesStartEndOuterDateSpan,
        NonzeroMinutesStartEndOuterDateSingle,
        NonzeroMinutesPositiveProgress
    }

    /// <summary>How a period is cut into timeline rows: Compressed (0), Daily (1), Weekly (2).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class TimelinePartitionScheme : IEquatable<TimelinePartitionScheme>, IStructuralEquatable, IComparable<TimelinePartitionScheme>, IComparable
    {
        public static class Tags
        {
            public const int Compressed = 0;
            public const int Daily = 1;
            public const int Weekly = 2;
        }

        private TimelinePartitionScheme(int tag) { Tag = tag; }
        public int Tag { get; }

        public static TimelinePartitionScheme Compressed { get; } = new TimelinePartitionScheme(Tags.Compressed);
        public static TimelinePartitionScheme Daily { get; } = new TimelinePartitionScheme(Tags.Daily);
        public static TimelinePartitionScheme Weekly { get; } = new TimelinePartitionScheme(Tags.Weekly);

        public bool Equals(TimelinePartitionScheme obj) => obj != null && Tag == obj.Tag;
        public override bool Equals(object obj) => Equals(obj as TimelinePartitionScheme);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as TimelinePartitionScheme);
        public override int GetHashCode() => Tag;
        public int GetHashCode(IEqualityComparer comp) => Tag;
        public int CompareTo(TimelinePartitionScheme obj) => obj == null ? 1 : Tag.CompareTo(obj.Tag);
        public int CompareTo(object obj) => CompareTo(obj as TimelinePartitionScheme);
        public override string ToString() => Tag == 0 ? "Compressed" : Tag == 1 ? "Daily" : "Weekly";
    }

    /// <summary>
    /// What the rows of a revision group are sorted by. Tags 4 and 5 (the delta and its absolute
    /// value) are one key for the slots (TimelineModule.MatchesRevisionKey).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class RevisionKey : IEquatable<RevisionKey>, IStructuralEquatable, IComparable<RevisionKey>, IComparable, IStructuralComparable
    {
        public static class Tags
        {
            public const int FloatBefore = 0;
            public const int FloatAfter = 1;
            public const int NumAddedActivities = 2;
            public const int NumRemovedActivities = 3;
            public const int Delta = 4;
            public const int DeltaAbsValue = 5;
            public const int NumAddedRelationships = 6;
            public const int NumRemovedRelationships = 7;
            public const int NumActivitiesOnCalendarAfter = 8;
        }

        private RevisionKey(int tag) { Tag = tag; }
        public int Tag { get; }

        public static RevisionKey FloatBefore { get; } = new RevisionKey(Tags.FloatBefore);
        public static RevisionKey FloatAfter { get; } = new RevisionKey(Tags.FloatAfter);
        public static RevisionKey NumAddedActivities { get; } = new RevisionKey(Tags.NumAddedActivities);
        public static RevisionKey NumRemovedActivities { get; } = new RevisionKey(Tags.NumRemovedActivities);
        public static RevisionKey Delta { get; } = new RevisionKey(Tags.Delta);
        public static RevisionKey DeltaAbsValue { get; } = new RevisionKey(Tags.DeltaAbsValue);
        public static RevisionKey NumAddedRelationships { get; } = new RevisionKey(Tags.NumAddedRelationships);
        public static RevisionKey NumRemovedRelationships { get; } = new RevisionKey(Tags.NumRemovedRelationships);
        public static RevisionKey NumActivitiesOnCalendarAfter { get; } = new RevisionKey(Tags.NumActivitiesOnCalendarAfter);

        public bool Equals(RevisionKey obj) => obj != null && Tag == obj.Tag;
        public override bool Equals(object obj) => Equals(obj as RevisionKey);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as RevisionKey);
        public override int GetHashCode() => Tag;
        public int GetHashCode(IEqualityComparer comp) => Tag;
        public int CompareTo(RevisionKey obj) => obj == null ? 1 : Tag.CompareTo(obj.Tag);
        public int CompareTo(object obj) => CompareTo(obj as RevisionKey);
        public int CompareTo(object obj, IComparer comp) => CompareTo(obj as RevisionKey);
    }

    [Serializable]
    public enum RevisionKeyDirection
    {
        Ascending,
        Descending
    }

    [Serializable]
    public struct CoordinateInterval : IEquatable<CoordinateInterval>
    {
        public CoordinateInterval(double start, double finish)
        {
            Start = start;
            Finish = finish;
        }

        public double Start { get; }
        public double Finish { get; }

        public bool Equals(CoordinateInterval other) => Start.Equals(other.Start) && Finish.Equals(other.Finish);
        public override bool Equals(object obj) => obj is CoordinateInterval other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(Start, Finish);
    }

    /// <summary>How a stretch or a point of a sub-event moved the target finish.</summary>
    [Serializable]
    public enum PushPullType
    {
        Push,
        AntiPush,
        PartialPush,
        AntiPartialPush,
        Neutral,
        AntiNeutral
    }

    /// <summary>Minutes an activity pushed and pulled the target finish, their difference and its text.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class PushPullSummary : IEquatable<PushPullSummary>, IStructuralEquatable, IComparable<PushPullSummary>, IComparable, IStructuralComparable
    {
        public PushPullSummary(int push, int pull, int slippage, string durationText)
        {
            this.push = push;
            this.pull = pull;
            this.slippage = slippage;
            this.durationText = durationText;
        }

        public int push { get; }
        public int pull { get; }
        public int slippage { get; }
        public string durationText { get; }

        private (int, int, int, string) Fields => (push, pull, slippage, durationText);
        public bool Equals(PushPullSummary obj) => obj != null && Fields.Equals(obj.Fields);
        public override bool Equals(object obj) => Equals(obj as PushPullSummary);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as PushPullSummary);
        public override int GetHashCode() => Fields.GetHashCode();
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
        public int CompareTo(PushPullSummary obj) => obj == null ? 1 : Fields.CompareTo(obj.Fields);
        public int CompareTo(object obj) => CompareTo(obj as PushPullSummary);
        public int CompareTo(object obj, IComparer comp) => CompareTo(obj as PushPullSummary);
    }

    public static class PushPullSummaryModule
    {
        public static PushPullSummary empty { get; } = new PushPullSummary(0, 0, 0, "");
    }

    /// <summary>The push/pull stretches and points of a sub-event, in 0..1 of its row.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class PushPullSequence
    {
        public PushPullSequence(ValueTuple<CoordinateInterval, PushPullType>[] intervals, ValueTuple<double, PushPullType>[] slipPoints)
        {
            this.intervals = intervals;
            this.slipPoints = slipPoints;
        }

        public ValueTuple<CoordinateInterval, PushPullType>[] intervals { get; }
        public ValueTuple<double, PushPullType>[] slipPoints { get; }
    }

    /// <summary>What collectSubEvents gathers for one (activity, sub-event type) of a partition.</summary>
    [Serializable]
    public sealed class TimelineSubEventAccumulator
    {
        public int amount;
        public int push;
        public int pull;
        public readonly List<ValueTuple<CoordinateInterval, PushPullType>> intervals;
        public readonly List<ValueTuple<double, PushPullType>> slipPoints;

        public TimelineSubEventAccumulator(int amount, int push, int pull, List<ValueTuple<CoordinateInterval, PushPullType>> intervals, List<ValueTuple<double, PushPullType>> slipPoints)
        {
            this.amount = amount;
            this.push = push;
            this.pull = pull;
            this.intervals = intervals;
            this.slipPoints = slipPoints;
        }
    }

    /// <summary>The collapsed rows remembered across timelines: {| collapsedRevisionGroups; collapsedRevisedEvents; collapsedRootNodes |}.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CollapsedNodeSets<TGroups, TEvents, TRoots>
    {
        public CollapsedNodeSets(TGroups collapsedRevisionGroups, TEvents collapsedRevisedEvents, TRoots collapsedRootNodes)
        {
            this.collapsedRevisionGroups = collapsedRevisionGroups;
            this.collapsedRevisedEvents = collapsedRevisedEvents;
            this.collapsedRootNodes = collapsedRootNodes;
        }

        public TGroups collapsedRevisionGroups { get; }
        public TEvents collapsedRevisedEvents { get; }
        public TRoots collapsedRootNodes { get; }
    }

    public static partial class Helpers
    {
        static readonly CultureInfo culture = CultureInfo.InvariantCulture;

        /// <summary>"2:30 PM", or "2 PM" on the hour.</summary>
        public static string getNiceTimeString(DateTime dt) =>
            dt.Minute == 0 ? dt.ToString("h tt", culture) : dt.ToString("h:mm tt", culture);

        /// <summary>"Mon, " "3/15" and, unless at midnight, " 2:30 PM".</summary>
        public static TextFragment[] getNiceDateTimeFragments(DateTime dt) =>
            dt.TimeOfDay == TimeSpan.Zero
                ? new[] { new TextFragment(dt.ToString("ddd, ", culture), TextFragmentEmphasis.Weaker), new TextFragment(dt.ToString("M/d", culture), TextFragmentEmphasis.Stronger) }
                : new[] { new TextFragment(dt.ToString("ddd, ", culture), TextFragmentEmphasis.Weaker), new TextFragment(dt.ToString("M/d ", culture), TextFragmentEmphasis.Stronger), new TextFragment(getNiceTimeString(dt), TextFragmentEmphasis.Weak) };

        /// <summary>As getNiceDateTimeFragments, with the year.</summary>
        public static TextFragment[] getNiceDateTimeFragmentsWithYear(DateTime dt) =>
            dt.TimeOfDay == TimeSpan.Zero
                ? new[] { new TextFragment(dt.ToString("ddd, ", culture), TextFragmentEmphasis.Weaker), new TextFragment(dt.ToString("M/d/yyyy", culture), TextFragmentEmphasis.Stronger) }
                : new[] { new TextFragment(dt.ToString("ddd, ", culture), TextFragmentEmphasis.Weaker), new TextFragment(dt.ToString("M/d/yyyy ", culture), TextFragmentEmphasis.Stronger), new TextFragment(getNiceTimeString(dt), TextFragmentEmphasis.Weak) };

        /// <summary>"8 AM - 12 PM" for a shift.</summary>
        public static string getNiceShiftTimeString(DateTime start, DateTime finish) => getNiceTimeString(start) + " - " + getNiceTimeString(finish);

        /// <summary>
        /// Minutes as days ("1.5d") with the hours per day given, or as calendar days ("1.5cd")
        /// without; below a day in hours ("3h"), below an hour in minutes ("20m").
        /// </summary>
        public static string getDurationString(FSharpValueOption<double> hoursPerDay, int minutes)
        {
            int abs = Math.Abs(minutes);
            double minutesPerDay = hoursPerDay.IsSome ? hoursPerDay.Item * 60.0 : 1440.0;
            string dayUnit = hoursPerDay.IsSome ? "d" : "cd";
            if (abs < 60) return minutes.ToString(culture) + "m";
            if (abs < minutesPerDay) return (minutes / 60.0).ToString("0.#", culture) + "h";
            return (minutes / minutesPerDay).ToString("0.#", culture) + dayUnit;
        }
    }
}

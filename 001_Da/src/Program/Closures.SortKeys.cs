/*
 * Supplies the function objects a sort-settings view uses for three event kinds:
 * ForecastDurationChangedKind, SuspendResumeChangedKind and ActivityWbsNodeChangedKind, each with
 * numbered slots. For each slot, one object reads the current RevisionSortKeys and returns where
 * the chosen key sits in a shared key array. Its partner takes such a position and builds a
 * Msg.NewChangeRevisionSortKey carrying the key at that position. A second pair handles the sort
 * direction through a bool and Msg.NewChangeRevisionSortKeyDirection. Every input is a pair whose
 * first item is ignored, so only the RevisionSortKeys value decides a result.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Da
{
using Da.Shared;
using static TimelineModule;

public static partial class Program
{
    internal sealed partial class ForecastDuration2KeyIndex<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, RevisionSortKeys>, int>
    {
        /// <summary>
        /// Returns the position of the first entry in Program.forecastDurationChangedKeys that a ke
        /// built from k accepts. Array.findIndex raises KeyNotFoundException when no entry is
        /// accepted, rather than returning -1.
        /// </summary>
        public override int Invoke(Tuple<Tuple<TFirst, TSecond>, RevisionSortKeys> tupledArg)
        {
            // The outer pair's first item is bound and then discarded, so the result depends only
            // on the RevisionSortKeys.
            Tuple<TFirst, TSecond> _ = tupledArg.Item1;
            RevisionSortKeys k = tupledArg.Item2;
            return ArrayModule.FindIndex(new ForecastDuration2KeyMatches(k), Program.forecastDurationChangedKeys);
        }
        /// <summary>
        /// One shared instance per closed generic type is enough, because the class has no fields
        /// and each call works only from its argument.
        /// </summary>
        internal static readonly ForecastDuration2KeyIndex<TFirst, TSecond> Instance = new ForecastDuration2KeyIndex<TFirst, TSecond>();
    }

    /// <summary>
    /// Turns a position back into a key for ForecastDurationChangedKind slot 2, indexing the same
    /// array ForecastDuration2KeyIndex searches. For example, if it returned 1, this builds a message carrying
    /// forecastDurationChangedKeys[1].
    /// </summary>
    internal sealed class ForecastDuration2KeySelected<a, b> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal ForecastDuration2KeySelected() { }
        /// <summary>
        /// An idx outside the array bounds throws IndexOutOfRangeException before any message is
        /// built, and the pair argument is never read.
        /// </summary>
        public override Msg Invoke(int idx, Tuple<Tuple<a, b>, RevisionSortKeys> _arg70) => Msg.NewChangeRevisionSortKey(SyntheticEventKind.ForecastDurationChangedKind, 2, Program.forecastDurationChangedKeys[idx]);
        internal static readonly ForecastDuration2KeySelected<a, b> Instance = new ForecastDuration2KeySelected<a, b>();
    }

    internal sealed class ForecastDuration2IsAscending<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, bool>
    {
        internal ForecastDuration2IsAscending() { }
        /// <summary>
        /// Reports true only when the direction stored in activityBeforeChange equals Ascending, so
        /// every other direction value reads as false.
        /// </summary>
        public override bool Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> tupledArg)
        {
            Tuple<a, b> _ = tupledArg.Item1;
            RevisionSortKeys t = tupledArg.Item2;
            RevisionKeyDirection tmp = t.RemainingDurationRevised2.Item2;
            RevisionKeyDirection tmp2 = RevisionKeyDirection.Ascending;
            // F#'s generic equality comparer compares the two union values structurally rather
            // than by reference.
            return tmp == tmp2;
        }
        internal static readonly ForecastDuration2IsAscending<a, b> Instance = new ForecastDuration2IsAscending<a, b>();
    }

    internal sealed class ForecastDuration2DirectionSelected<a, b> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal ForecastDuration2DirectionSelected() { }
        /// <summary>
        /// Maps the bool back for ForecastDurationChangedKind slot 2: true becomes Ascending and
        /// false becomes Descending. A round trip through ForecastDuration2IsAscending and this class therefore turns any
        /// non-Ascending direction into Descending.
        /// </summary>
        public override Msg Invoke(bool isAsc, Tuple<Tuple<a, b>, RevisionSortKeys> _arg72) => Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ForecastDurationChangedKind, 2, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
        internal static readonly ForecastDuration2DirectionSelected<a, b> Instance = new ForecastDuration2DirectionSelected<a, b>();
    }

    /// <summary>
    /// Holds the RevisionSortKeys being searched. ForecastDuration3KeyIndex builds a new instance for every search, so
    /// nothing carries over between calls.
    /// </summary>
    internal sealed class ForecastDuration3KeyMatches : FSharpFunc<RevisionKey, bool>
    {
        public RevisionSortKeys r;
        internal ForecastDuration3KeyMatches(RevisionSortKeys r) { this.r = r; }
        /// <summary>
        /// Accepts a key when it structurally equals the first item of correspondingActivityChange;
        /// the second item, the direction, plays no part in the match.
        /// </summary>
        public override bool Invoke(RevisionKey key) => key.Equals(r.RemainingDurationRevised3.Item1, LanguagePrimitives.GenericEqualityComparer);
    }

    internal sealed class ForecastDuration3KeyIndex<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, int>
    {
        internal ForecastDuration3KeyIndex() { }
        /// <summary>
        /// Searches forecastDurationChangedKeys for the key stored in correspondingActivityChange.
        /// For example, a match at the array's first element returns 0, and no match throws
        /// KeyNotFoundException.
        /// </summary>
        public override int Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> tupledArg)
        {
            Tuple<a, b> _ = tupledArg.Item1;
            RevisionSortKeys k = tupledArg.Item2;
            return ArrayModule.FindIndex(new ForecastDuration3KeyMatches(k), Program.forecastDurationChangedKeys);
        }
        internal static readonly ForecastDuration3KeyIndex<a, b> Instance = new ForecastDuration3KeyIndex<a, b>();
    }

    internal sealed class ForecastDuration3KeySelected<a, b> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal ForecastDuration3KeySelected() { }
        /// <summary>
        /// Builds a key-change message for ForecastDurationChangedKind slot 3, taking idx as a
        /// position in forecastDurationChangedKeys, the array ForecastDuration3KeyIndex searches.
        /// </summary>
        public override Msg Invoke(int idx, Tuple<Tuple<a, b>, RevisionSortKeys> _arg74) => Msg.NewChangeRevisionSortKey(SyntheticEventKind.ForecastDurationChangedKind, 3, Program.forecastDurationChangedKeys[idx]);
        internal static readonly ForecastDuration3KeySelected<a, b> Instance = new ForecastDuration3KeySelected<a, b>();
    }

    internal sealed class ForecastDuration3IsAscending<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, bool>
    {
        internal ForecastDuration3IsAscending() { }
        /// <summary>
        /// Reads the direction half of correspondingActivityChange and yields true only for
        /// Ascending.
        /// </summary>
        public override bool Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> tupledArg)
        {
            Tuple<a, b> _ = tupledArg.Item1;
            RevisionSortKeys t = tupledArg.Item2;
            RevisionKeyDirection tmp = t.RemainingDurationRevised3.Item2;
            RevisionKeyDirection tmp2 = RevisionKeyDirection.Ascending;
            return tmp == tmp2;
        }
        internal static readonly ForecastDuration3IsAscending<a, b> Instance = new ForecastDuration3IsAscending<a, b>();
    }

    internal sealed class ForecastDuration3DirectionSelected<a, b> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal ForecastDuration3DirectionSelected() { }
        /// <summary>
        /// Sends the direction chosen for ForecastDurationChangedKind slot 3, matching the slot
        /// number ForecastDuration3KeySelected uses for the key.
        /// </summary>
        public override Msg Invoke(bool isAsc, Tuple<Tuple<a, b>, RevisionSortKeys> _arg76) => Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ForecastDurationChangedKind, 3, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
        internal static readonly ForecastDuration3DirectionSelected<a, b> Instance = new ForecastDuration3DirectionSelected<a, b>();
    }

    internal sealed class SuspendResumeKeyLabels<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, string[]>
    {
        internal SuspendResumeKeyLabels() { }
        /// <summary>
        /// Ignores its argument and returns the static array itself. Every call hands out the same
        /// reference, so a change to its elements would be seen by all callers.
        /// </summary>
        public override string[] Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> _arg77) => Program.activityBeforeAfterFloatLabels;
        internal static readonly SuspendResumeKeyLabels<a, b> Instance = new SuspendResumeKeyLabels<a, b>();
    }

    internal sealed class SuspendResume1KeyMatches : FSharpFunc<RevisionKey, bool>
    {
        public RevisionSortKeys r;
        internal SuspendResume1KeyMatches(RevisionSortKeys r) { this.r = r; }
        /// <summary>
        /// Matches against the key half of activityFloatChange, using structural equality.
        /// </summary>
        public override bool Invoke(RevisionKey key) => key.Equals(r.SuspedResumeRevised1.Item1, LanguagePrimitives.GenericEqualityComparer);
    }

    internal sealed class SuspendResume1KeyIndex<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, int>
    {
        internal SuspendResume1KeyIndex() { }
        /// <summary>
        /// Looks up activityFloatChange's key in Program.activityBeforeAfterFloatKeys, throwing
        /// KeyNotFoundException when it is absent. The position found is the one SuspendResume1KeySelected indexes with.
        /// </summary>
        public override int Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> tupledArg)
        {
            Tuple<a, b> _ = tupledArg.Item1;
            RevisionSortKeys k = tupledArg.Item2;
            return ArrayModule.FindIndex(new SuspendResume1KeyMatches(k), Program.activityBeforeAfterFloatKeys);
        }
        internal static readonly SuspendResume1KeyIndex<a, b> Instance = new SuspendResume1KeyIndex<a, b>();
    }

    internal sealed class SuspendResume1KeySelected<a, b> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal SuspendResume1KeySelected() { }
        /// <summary>
        /// Builds a key-change message for SuspendResumeChangedKind slot 1 from
        /// activityBeforeAfterFloatKeys[idx]; an out-of-range idx throws.
        /// </summary>
        public override Msg Invoke(int idx, Tuple<Tuple<a, b>, RevisionSortKeys> _arg79) => Msg.NewChangeRevisionSortKey(SyntheticEventKind.SuspendResumeChangedKind, 1, Program.activityBeforeAfterFloatKeys[idx]);
        internal static readonly SuspendResume1KeySelected<a, b> Instance = new SuspendResume1KeySelected<a, b>();
    }

    internal sealed class SuspendResume1IsAscending<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, bool>
    {
        internal SuspendResume1IsAscending() { }
        public override bool Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> tupledArg)
        {
            Tuple<a, b> _ = tupledArg.Item1;
            RevisionSortKeys t = tupledArg.Item2;
            // Only the direction half of activityFloatChange is consulted here; Ascending gives
            // true.
            RevisionKeyDirection tmp = t.SuspedResumeRevised1.Item2;
            RevisionKeyDirection tmp2 = RevisionKeyDirection.Ascending;
            return tmp == tmp2;
        }
        internal static readonly SuspendResume1IsAscending<a, b> Instance = new SuspendResume1IsAscending<a, b>();
    }

    internal sealed class SuspendResume1DirectionSelected<a, b> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal SuspendResume1DirectionSelected() { }
        /// <summary>
        /// Writes the slot 1 direction for SuspendResumeChangedKind, with true mapping to Ascending
        /// and false to Descending.
        /// </summary>
        public override Msg Invoke(bool isAsc, Tuple<Tuple<a, b>, RevisionSortKeys> _arg81) => Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.SuspendResumeChangedKind, 1, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
        internal static readonly SuspendResume1DirectionSelected<a, b> Instance = new SuspendResume1DirectionSelected<a, b>();
    }

    internal sealed class SuspendResume2KeyMatches : FSharpFunc<RevisionKey, bool>
    {
        public RevisionSortKeys r;
        internal SuspendResume2KeyMatches(RevisionSortKeys r) { this.r = r; }
        /// <summary>
        /// Compares candidate keys with the key half of activityTaskAssignTimeChange.
        /// </summary>
        public override bool Invoke(RevisionKey key) => key.Equals(r.SuspedResumeRevised2.Item1, LanguagePrimitives.GenericEqualityComparer);
    }

    internal sealed class SuspendResume2KeyIndex<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, int>
    {
        internal SuspendResume2KeyIndex() { }
        public override int Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> tupledArg)
        {
            Tuple<a, b> _ = tupledArg.Item1;
            RevisionSortKeys k = tupledArg.Item2;
            // Searches the same activityBeforeAfterFloatKeys array as SuspendResume1KeyIndex, so both return positions
            // in one shared list, and a missing key throws in the same way.
            return ArrayModule.FindIndex(new SuspendResume2KeyMatches(k), Program.activityBeforeAfterFloatKeys);
        }
        internal static readonly SuspendResume2KeyIndex<a, b> Instance = new SuspendResume2KeyIndex<a, b>();
    }

    internal sealed class SuspendResume2KeySelected<a, b> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal SuspendResume2KeySelected() { }
        /// <summary>
        /// Builds the key-change message for SuspendResumeChangedKind slot 2, reading the key from
        /// activityBeforeAfterFloatKeys[idx].
        /// </summary>
        public override Msg Invoke(int idx, Tuple<Tuple<a, b>, RevisionSortKeys> _arg83) => Msg.NewChangeRevisionSortKey(SyntheticEventKind.SuspendResumeChangedKind, 2, Program.activityBeforeAfterFloatKeys[idx]);
        internal static readonly SuspendResume2KeySelected<a, b> Instance = new SuspendResume2KeySelected<a, b>();
    }

    internal sealed class SuspendResume2IsAscending<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, bool>
    {
        internal SuspendResume2IsAscending() { }
        public override bool Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> tupledArg)
        {
            Tuple<a, b> _ = tupledArg.Item1;
            RevisionSortKeys t = tupledArg.Item2;
            // Reads activityTaskAssignTimeChange's direction; any value other than Ascending reads
            // as false.
            RevisionKeyDirection tmp = t.SuspedResumeRevised2.Item2;
            RevisionKeyDirection tmp2 = RevisionKeyDirection.Ascending;
            return tmp == tmp2;
        }
        internal static readonly SuspendResume2IsAscending<a, b> Instance = new SuspendResume2IsAscending<a, b>();
    }

    internal sealed class SuspendResume2DirectionSelected<a, b> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal SuspendResume2DirectionSelected() { }
        /// <summary>
        /// Builds the direction message for SuspendResumeChangedKind slot 2 from the bool.
        /// </summary>
        public override Msg Invoke(bool isAsc, Tuple<Tuple<a, b>, RevisionSortKeys> _arg85) => Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.SuspendResumeChangedKind, 2, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
        internal static readonly SuspendResume2DirectionSelected<a, b> Instance = new SuspendResume2DirectionSelected<a, b>();
    }

    internal sealed class ActivityWbsNodeKeyLabels<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, string[]>
    {
        internal ActivityWbsNodeKeyLabels() { }
        /// <summary>
        /// Returns the same shared label array as SuspendResumeKeyLabels, regardless of the input.
        /// </summary>
        public override string[] Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> _arg86) => Program.activityBeforeAfterFloatLabels;
        internal static readonly ActivityWbsNodeKeyLabels<a, b> Instance = new ActivityWbsNodeKeyLabels<a, b>();
    }

    internal sealed class ActivityWbsNode1KeyMatches : FSharpFunc<RevisionKey, bool>
    {
        public RevisionSortKeys r;
        internal ActivityWbsNode1KeyMatches(RevisionSortKeys r) { this.r = r; }
        /// <summary>
        /// Matches candidate keys against the key half of activityWbsNodeChange.
        /// </summary>
        public override bool Invoke(RevisionKey key) => key.Equals(r.WbsAssignmentRevised1.Item1, LanguagePrimitives.GenericEqualityComparer);
    }

    internal sealed class ActivityWbsNode1KeyIndex<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, int>
    {
        internal ActivityWbsNode1KeyIndex() { }
        public override int Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> tupledArg)
        {
            Tuple<a, b> _ = tupledArg.Item1;
            RevisionSortKeys k = tupledArg.Item2;
            // Finds activityWbsNodeChange's key in activityBeforeAfterFloatKeys and throws
            // KeyNotFoundException when no entry matches.
            return ArrayModule.FindIndex(new ActivityWbsNode1KeyMatches(k), Program.activityBeforeAfterFloatKeys);
        }
        internal static readonly ActivityWbsNode1KeyIndex<a, b> Instance = new ActivityWbsNode1KeyIndex<a, b>();
    }

    internal sealed class ActivityWbsNode1KeySelected<a, b> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal ActivityWbsNode1KeySelected() { }
        /// <summary>
        /// Builds the key-change message for ActivityWbsNodeChangedKind slot 1, using the index
        /// into the array ActivityWbsNode1KeyIndex searches.
        /// </summary>
        public override Msg Invoke(int idx, Tuple<Tuple<a, b>, RevisionSortKeys> _arg88) => Msg.NewChangeRevisionSortKey(SyntheticEventKind.ActivityWbsNodeChangedKind, 1, Program.activityBeforeAfterFloatKeys[idx]);
        internal static readonly ActivityWbsNode1KeySelected<a, b> Instance = new ActivityWbsNode1KeySelected<a, b>();
    }

    internal sealed class ActivityWbsNode1IsAscending<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, bool>
    {
        internal ActivityWbsNode1IsAscending() { }
        public override bool Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> tupledArg)
        {
            Tuple<a, b> _ = tupledArg.Item1;
            RevisionSortKeys t = tupledArg.Item2;
            // Reads activityWbsNodeChange's direction and compares it with Ascending.
            RevisionKeyDirection tmp = t.WbsAssignmentRevised1.Item2;
            RevisionKeyDirection tmp2 = RevisionKeyDirection.Ascending;
            return tmp == tmp2;
        }
        internal static readonly ActivityWbsNode1IsAscending<a, b> Instance = new ActivityWbsNode1IsAscending<a, b>();
    }

    internal sealed class ActivityWbsNode1DirectionSelected<a, b> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal ActivityWbsNode1DirectionSelected() { }
        /// <summary>
        /// Builds the direction message for ActivityWbsNodeChangedKind slot 1.
        /// </summary>
        public override Msg Invoke(bool isAsc, Tuple<Tuple<a, b>, RevisionSortKeys> _arg90) => Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActivityWbsNodeChangedKind, 1, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
        internal static readonly ActivityWbsNode1DirectionSelected<a, b> Instance = new ActivityWbsNode1DirectionSelected<a, b>();
    }

    internal sealed class ActivityWbsNode2KeyMatches : FSharpFunc<RevisionKey, bool>
    {
        public RevisionSortKeys r;
        internal ActivityWbsNode2KeyMatches(RevisionSortKeys r) { this.r = r; }
        /// <summary>
        /// Matches candidate keys against the key half of activityDefaultPriorityTypeChange.
        /// </summary>
        public override bool Invoke(RevisionKey key) => key.Equals(r.WbsAssignmentRevised2.Item1, LanguagePrimitives.GenericEqualityComparer);
    }

    internal sealed class ActivityWbsNode2KeyIndex<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, int>
    {
        internal ActivityWbsNode2KeyIndex() { }
        public override int Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> tupledArg)
        {
            Tuple<a, b> _ = tupledArg.Item1;
            RevisionSortKeys k = tupledArg.Item2;
            // Returns the position of activityDefaultPriorityTypeChange's key within
            // activityBeforeAfterFloatKeys; a missing key throws rather than yielding -1.
            return ArrayModule.FindIndex(new ActivityWbsNode2KeyMatches(k), Program.activityBeforeAfterFloatKeys);
        }
        internal static readonly ActivityWbsNode2KeyIndex<a, b> Instance = new ActivityWbsNode2KeyIndex<a, b>();
    }

	internal sealed class ActivityWbsNode2KeySelected<a, b> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
	{
		internal ActivityWbsNode2KeySelected() { }
		/// <summary>
		/// Builds the key-change message for ActivityWbsNodeChangedKind slot 2 from
		/// activityBeforeAfterFloatKeys[idx].
		/// </summary>
		public override Msg Invoke(int idx, Tuple<Tuple<a, b>, RevisionSortKeys> _arg92) => Msg.NewChangeRevisionSortKey(SyntheticEventKind.ActivityWbsNodeChangedKind, 2, Program.activityBeforeAfterFloatKeys[idx]);
		internal static readonly ActivityWbsNode2KeySelected<a, b> Instance = new ActivityWbsNode2KeySelected<a, b>();
	}

    internal sealed class ActivityWbsNode2IsAscending<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, bool>
    {
        internal ActivityWbsNode2IsAscending() { }
        public override bool Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> tupledArg)
        {
            Tuple<a, b> _ = tupledArg.Item1;
            RevisionSortKeys t = tupledArg.Item2;
            // Reads the direction half of activityDefaultPriorityTypeChange; only Ascending gives
            // true.
            RevisionKeyDirection tmp = t.WbsAssignmentRevised2.Item2;
            RevisionKeyDirection tmp2 = RevisionKeyDirection.Ascending;
            return tmp == tmp2;
        }
        internal static readonly ActivityWbsNode2IsAscending<a, b> Instance = new ActivityWbsNode2IsAscending<a, b>();
    }

	internal sealed class ActivityWbsNode2DirectionSelected<a, b> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
	{
		internal ActivityWbsNode2DirectionSelected() { }
		/// <summary>
		/// Builds the direction message for ActivityWbsNodeChangedKind slot 2, the same slot number
		/// ActivityWbsNode2KeySelected uses for the key.
		/// </summary>
		public override Msg Invoke(bool isAsc, Tuple<Tuple<a, b>, RevisionSortKeys> _arg94) => Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActivityWbsNodeChangedKind, 2, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
		internal static readonly ActivityWbsNode2DirectionSelected<a, b> Instance = new ActivityWbsNode2DirectionSelected<a, b>();
	}

    internal sealed class ActivityNameKeyLabels<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, string[]>
    {
        internal ActivityNameKeyLabels() { }
        /// <summary>
        /// Ignores its argument and returns the shared Program.activityBeforeAfterFloatLabels
        /// array, the same reference SuspendResumeKeyLabels and ActivityWbsNodeKeyLabels return.
        /// </summary>
        public override string[] Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> _arg95) => Program.activityBeforeAfterFloatLabels;
        internal static readonly ActivityNameKeyLabels<a, b> Instance = new ActivityNameKeyLabels<a, b>();
    }

    internal sealed class ActivityName1KeyMatches : FSharpFunc<RevisionKey, bool>
    {
        public RevisionSortKeys r;
        internal ActivityName1KeyMatches(RevisionSortKeys r) { this.r = r; }
        /// <summary>
        /// Compares candidate keys with the key half of activityDurationPercentCompleteChange,
        /// ignoring its direction.
        /// </summary>
        public override bool Invoke(RevisionKey key) => key.Equals(r.ActivityRenamed1.Item1, LanguagePrimitives.GenericEqualityComparer);
    }

    internal sealed partial class ActivityName1KeyIndex<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, int>
    {
        /// <summary>
        /// Like the other index readers, ActivityName1KeyIndex maps the same pair type to an int and holds no state of
        /// its own.
        /// </summary>
        internal ActivityName1KeyIndex() { }
    }
}
}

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
    internal sealed class kg<a, b> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal kg() { }
        /// <summary>
        /// An idx outside the array bounds throws IndexOutOfRangeException before any message is
        /// built, and the pair argument is never read.
        /// </summary>
        public override Msg Invoke(int idx, Tuple<Tuple<a, b>, RevisionSortKeys> _arg70) => Msg.NewChangeRevisionSortKey(SyntheticEventKind.ForecastDurationChangedKind, 2, Program.forecastDurationChangedKeys[idx]);
        internal static readonly kg<a, b> Instance = new kg<a, b>();
    }

    internal sealed class kh<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, bool>
    {
        internal kh() { }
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
        internal static readonly kh<a, b> Instance = new kh<a, b>();
    }

    internal sealed class ki<a, b> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal ki() { }
        /// <summary>
        /// Maps the bool back for ForecastDurationChangedKind slot 2: true becomes Ascending and
        /// false becomes Descending. A round trip through kh and this class therefore turns any
        /// non-Ascending direction into Descending.
        /// </summary>
        public override Msg Invoke(bool isAsc, Tuple<Tuple<a, b>, RevisionSortKeys> _arg72) => Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ForecastDurationChangedKind, 2, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
        internal static readonly ki<a, b> Instance = new ki<a, b>();
    }

    /// <summary>
    /// Holds the RevisionSortKeys being searched. kk builds a new instance for every search, so
    /// nothing carries over between calls.
    /// </summary>
    internal sealed class kj : FSharpFunc<RevisionKey, bool>
    {
        public RevisionSortKeys r;
        internal kj(RevisionSortKeys r) { this.r = r; }
        /// <summary>
        /// Accepts a key when it structurally equals the first item of correspondingActivityChange;
        /// the second item, the direction, plays no part in the match.
        /// </summary>
        public override bool Invoke(RevisionKey key) => key.Equals(r.RemainingDurationRevised3.Item1, LanguagePrimitives.GenericEqualityComparer);
    }

    internal sealed class kk<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, int>
    {
        internal kk() { }
        /// <summary>
        /// Searches forecastDurationChangedKeys for the key stored in correspondingActivityChange.
        /// For example, a match at the array's first element returns 0, and no match throws
        /// KeyNotFoundException.
        /// </summary>
        public override int Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> tupledArg)
        {
            Tuple<a, b> _ = tupledArg.Item1;
            RevisionSortKeys k = tupledArg.Item2;
            return ArrayModule.FindIndex(new kj(k), Program.forecastDurationChangedKeys);
        }
        internal static readonly kk<a, b> Instance = new kk<a, b>();
    }

    internal sealed class kl<a, b> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal kl() { }
        /// <summary>
        /// Builds a key-change message for ForecastDurationChangedKind slot 3, taking idx as a
        /// position in forecastDurationChangedKeys, the array kk searches.
        /// </summary>
        public override Msg Invoke(int idx, Tuple<Tuple<a, b>, RevisionSortKeys> _arg74) => Msg.NewChangeRevisionSortKey(SyntheticEventKind.ForecastDurationChangedKind, 3, Program.forecastDurationChangedKeys[idx]);
        internal static readonly kl<a, b> Instance = new kl<a, b>();
    }

    internal sealed class km<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, bool>
    {
        internal km() { }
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
        internal static readonly km<a, b> Instance = new km<a, b>();
    }

    internal sealed class kn<a, b> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal kn() { }
        /// <summary>
        /// Sends the direction chosen for ForecastDurationChangedKind slot 3, matching the slot
        /// number kl uses for the key.
        /// </summary>
        public override Msg Invoke(bool isAsc, Tuple<Tuple<a, b>, RevisionSortKeys> _arg76) => Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ForecastDurationChangedKind, 3, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
        internal static readonly kn<a, b> Instance = new kn<a, b>();
    }

    internal sealed class ko<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, string[]>
    {
        internal ko() { }
        /// <summary>
        /// Ignores its argument and returns the static array itself. Every call hands out the same
        /// reference, so a change to its elements would be seen by all callers.
        /// </summary>
        public override string[] Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> _arg77) => Program.activityBeforeAfterFloatLabels;
        internal static readonly ko<a, b> Instance = new ko<a, b>();
    }

    internal sealed class kp : FSharpFunc<RevisionKey, bool>
    {
        public RevisionSortKeys r;
        internal kp(RevisionSortKeys r) { this.r = r; }
        /// <summary>
        /// Matches against the key half of activityFloatChange, using structural equality.
        /// </summary>
        public override bool Invoke(RevisionKey key) => key.Equals(r.SuspedResumeRevised1.Item1, LanguagePrimitives.GenericEqualityComparer);
    }

    internal sealed class kq<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, int>
    {
        internal kq() { }
        /// <summary>
        /// Looks up activityFloatChange's key in Program.activityBeforeAfterFloatKeys, throwing
        /// KeyNotFoundException when it is absent. The position found is the one kr indexes with.
        /// </summary>
        public override int Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> tupledArg)
        {
            Tuple<a, b> _ = tupledArg.Item1;
            RevisionSortKeys k = tupledArg.Item2;
            return ArrayModule.FindIndex(new kp(k), Program.activityBeforeAfterFloatKeys);
        }
        internal static readonly kq<a, b> Instance = new kq<a, b>();
    }

    internal sealed class kr<a, b> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal kr() { }
        /// <summary>
        /// Builds a key-change message for SuspendResumeChangedKind slot 1 from
        /// activityBeforeAfterFloatKeys[idx]; an out-of-range idx throws.
        /// </summary>
        public override Msg Invoke(int idx, Tuple<Tuple<a, b>, RevisionSortKeys> _arg79) => Msg.NewChangeRevisionSortKey(SyntheticEventKind.SuspendResumeChangedKind, 1, Program.activityBeforeAfterFloatKeys[idx]);
        internal static readonly kr<a, b> Instance = new kr<a, b>();
    }

    internal sealed class ks<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, bool>
    {
        internal ks() { }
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
        internal static readonly ks<a, b> Instance = new ks<a, b>();
    }

    internal sealed class kt<a, b> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal kt() { }
        /// <summary>
        /// Writes the slot 1 direction for SuspendResumeChangedKind, with true mapping to Ascending
        /// and false to Descending.
        /// </summary>
        public override Msg Invoke(bool isAsc, Tuple<Tuple<a, b>, RevisionSortKeys> _arg81) => Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.SuspendResumeChangedKind, 1, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
        internal static readonly kt<a, b> Instance = new kt<a, b>();
    }

    internal sealed class ku : FSharpFunc<RevisionKey, bool>
    {
        public RevisionSortKeys r;
        internal ku(RevisionSortKeys r) { this.r = r; }
        /// <summary>
        /// Compares candidate keys with the key half of activityTaskAssignTimeChange.
        /// </summary>
        public override bool Invoke(RevisionKey key) => key.Equals(r.SuspedResumeRevised2.Item1, LanguagePrimitives.GenericEqualityComparer);
    }

    internal sealed class kv<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, int>
    {
        internal kv() { }
        public override int Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> tupledArg)
        {
            Tuple<a, b> _ = tupledArg.Item1;
            RevisionSortKeys k = tupledArg.Item2;
            // Searches the same activityBeforeAfterFloatKeys array as kq, so both return positions
            // in one shared list, and a missing key throws in the same way.
            return ArrayModule.FindIndex(new ku(k), Program.activityBeforeAfterFloatKeys);
        }
        internal static readonly kv<a, b> Instance = new kv<a, b>();
    }

    internal sealed class kw<a, b> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal kw() { }
        /// <summary>
        /// Builds the key-change message for SuspendResumeChangedKind slot 2, reading the key from
        /// activityBeforeAfterFloatKeys[idx].
        /// </summary>
        public override Msg Invoke(int idx, Tuple<Tuple<a, b>, RevisionSortKeys> _arg83) => Msg.NewChangeRevisionSortKey(SyntheticEventKind.SuspendResumeChangedKind, 2, Program.activityBeforeAfterFloatKeys[idx]);
        internal static readonly kw<a, b> Instance = new kw<a, b>();
    }

    internal sealed class kx<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, bool>
    {
        internal kx() { }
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
        internal static readonly kx<a, b> Instance = new kx<a, b>();
    }

    internal sealed class ky<a, b> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal ky() { }
        /// <summary>
        /// Builds the direction message for SuspendResumeChangedKind slot 2 from the bool.
        /// </summary>
        public override Msg Invoke(bool isAsc, Tuple<Tuple<a, b>, RevisionSortKeys> _arg85) => Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.SuspendResumeChangedKind, 2, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
        internal static readonly ky<a, b> Instance = new ky<a, b>();
    }

    internal sealed class kz<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, string[]>
    {
        internal kz() { }
        /// <summary>
        /// Returns the same shared label array as ko, regardless of the input.
        /// </summary>
        public override string[] Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> _arg86) => Program.activityBeforeAfterFloatLabels;
        internal static readonly kz<a, b> Instance = new kz<a, b>();
    }

    internal sealed class la : FSharpFunc<RevisionKey, bool>
    {
        public RevisionSortKeys r;
        internal la(RevisionSortKeys r) { this.r = r; }
        /// <summary>
        /// Matches candidate keys against the key half of activityWbsNodeChange.
        /// </summary>
        public override bool Invoke(RevisionKey key) => key.Equals(r.WbsAssignmentRevised1.Item1, LanguagePrimitives.GenericEqualityComparer);
    }

    internal sealed class lb<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, int>
    {
        internal lb() { }
        public override int Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> tupledArg)
        {
            Tuple<a, b> _ = tupledArg.Item1;
            RevisionSortKeys k = tupledArg.Item2;
            // Finds activityWbsNodeChange's key in activityBeforeAfterFloatKeys and throws
            // KeyNotFoundException when no entry matches.
            return ArrayModule.FindIndex(new la(k), Program.activityBeforeAfterFloatKeys);
        }
        internal static readonly lb<a, b> Instance = new lb<a, b>();
    }

    internal sealed class lc<a, b> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal lc() { }
        /// <summary>
        /// Builds the key-change message for ActivityWbsNodeChangedKind slot 1, using the index
        /// into the array lb searches.
        /// </summary>
        public override Msg Invoke(int idx, Tuple<Tuple<a, b>, RevisionSortKeys> _arg88) => Msg.NewChangeRevisionSortKey(SyntheticEventKind.ActivityWbsNodeChangedKind, 1, Program.activityBeforeAfterFloatKeys[idx]);
        internal static readonly lc<a, b> Instance = new lc<a, b>();
    }

    internal sealed class ld<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, bool>
    {
        internal ld() { }
        public override bool Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> tupledArg)
        {
            Tuple<a, b> _ = tupledArg.Item1;
            RevisionSortKeys t = tupledArg.Item2;
            // Reads activityWbsNodeChange's direction and compares it with Ascending.
            RevisionKeyDirection tmp = t.WbsAssignmentRevised1.Item2;
            RevisionKeyDirection tmp2 = RevisionKeyDirection.Ascending;
            return tmp == tmp2;
        }
        internal static readonly ld<a, b> Instance = new ld<a, b>();
    }

    internal sealed class le<a, b> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
    {
        internal le() { }
        /// <summary>
        /// Builds the direction message for ActivityWbsNodeChangedKind slot 1.
        /// </summary>
        public override Msg Invoke(bool isAsc, Tuple<Tuple<a, b>, RevisionSortKeys> _arg90) => Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActivityWbsNodeChangedKind, 1, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
        internal static readonly le<a, b> Instance = new le<a, b>();
    }

    internal sealed class lf : FSharpFunc<RevisionKey, bool>
    {
        public RevisionSortKeys r;
        internal lf(RevisionSortKeys r) { this.r = r; }
        /// <summary>
        /// Matches candidate keys against the key half of activityDefaultPriorityTypeChange.
        /// </summary>
        public override bool Invoke(RevisionKey key) => key.Equals(r.WbsAssignmentRevised2.Item1, LanguagePrimitives.GenericEqualityComparer);
    }

    internal sealed class lg<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, int>
    {
        internal lg() { }
        public override int Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> tupledArg)
        {
            Tuple<a, b> _ = tupledArg.Item1;
            RevisionSortKeys k = tupledArg.Item2;
            // Returns the position of activityDefaultPriorityTypeChange's key within
            // activityBeforeAfterFloatKeys; a missing key throws rather than yielding -1.
            return ArrayModule.FindIndex(new lf(k), Program.activityBeforeAfterFloatKeys);
        }
        internal static readonly lg<a, b> Instance = new lg<a, b>();
    }

	internal sealed class lh<a, b> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
	{
		internal lh() { }
		/// <summary>
		/// Builds the key-change message for ActivityWbsNodeChangedKind slot 2 from
		/// activityBeforeAfterFloatKeys[idx].
		/// </summary>
		public override Msg Invoke(int idx, Tuple<Tuple<a, b>, RevisionSortKeys> _arg92) => Msg.NewChangeRevisionSortKey(SyntheticEventKind.ActivityWbsNodeChangedKind, 2, Program.activityBeforeAfterFloatKeys[idx]);
		internal static readonly lh<a, b> Instance = new lh<a, b>();
	}

    internal sealed class li<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, bool>
    {
        internal li() { }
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
        internal static readonly li<a, b> Instance = new li<a, b>();
    }

	internal sealed class lj<a, b> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<a, b>, RevisionSortKeys>, Msg>
	{
		internal lj() { }
		/// <summary>
		/// Builds the direction message for ActivityWbsNodeChangedKind slot 2, the same slot number
		/// lh uses for the key.
		/// </summary>
		public override Msg Invoke(bool isAsc, Tuple<Tuple<a, b>, RevisionSortKeys> _arg94) => Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActivityWbsNodeChangedKind, 2, isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending);
		internal static readonly lj<a, b> Instance = new lj<a, b>();
	}

    internal sealed class lk<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, string[]>
    {
        internal lk() { }
        /// <summary>
        /// Ignores its argument and returns the shared Program.activityBeforeAfterFloatLabels
        /// array, the same reference ko and kz return.
        /// </summary>
        public override string[] Invoke(Tuple<Tuple<a, b>, RevisionSortKeys> _arg95) => Program.activityBeforeAfterFloatLabels;
        internal static readonly lk<a, b> Instance = new lk<a, b>();
    }

    internal sealed class ll : FSharpFunc<RevisionKey, bool>
    {
        public RevisionSortKeys r;
        internal ll(RevisionSortKeys r) { this.r = r; }
        /// <summary>
        /// Compares candidate keys with the key half of activityDurationPercentCompleteChange,
        /// ignoring its direction.
        /// </summary>
        public override bool Invoke(RevisionKey key) => key.Equals(r.ActivityRenamed1.Item1, LanguagePrimitives.GenericEqualityComparer);
    }

    internal sealed partial class lm<a, b> : FSharpFunc<Tuple<Tuple<a, b>, RevisionSortKeys>, int>
    {
        /// <summary>
        /// Like the other index readers, lm maps the same pair type to an int and holds no state of
        /// its own.
        /// </summary>
        internal lm() { }
    }
}
}

/*
 * Turns the sort settings held in TimelineModule.RevisionSortKeys into values a selection list and
 * a direction toggle can show, and turns the user's picks back into Msg values. Each event kind
 * and slot (1 or 2) gets four stateless singleton closures. One finds the stored key's position in
 * a key array, and one maps a chosen position back to a ChangeRevisionSortKey message. One reports
 * whether the stored direction is ascending, and one maps the toggle state to a
 * ChangeRevisionSortKeyDirection message. Label closures hand out each kind's label array, and
 * per-call KeyMatches closures supply the equality test for the index search. Every closure takes
 * a pair whose first element is ignored, so the only shared state is the static key and label
 * arrays, which must stay aligned position by position.
 */
using Da.Shared;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using Da.Views;

namespace Da
{
    public static partial class Program
    {
        internal sealed partial class ConstraintChanged2KeyIndex<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, int>
        {
            /// <summary>
            /// Returns the zero-based position in activityBeforeAfterFloatKeys of the key stored
            /// for the slot-2 constraint setting. For example, if that key is the third entry, the
            /// result is 2. ArrayModule.FindIndex throws KeyNotFoundException when nothing matches,
            /// so the stored key must always be one of the array's entries.
            /// </summary>
            public override int Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                // Only the RevisionSortKeys half of the argument is read. The outer pair in Item1
                // is never touched, which is why TFirst and TSecond can be any types.
                TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
                return ArrayModule.FindIndex<RevisionKey>(new ConstraintChanged2KeyMatches(sortKeys), activityBeforeAfterFloatKeys);
            }

            /// <summary>
            /// The closure holds no state, so one shared instance per pair of type arguments serves
            /// every use. Static fields of a generic class exist separately for each closed type.
            /// </summary>
            internal static readonly ConstraintChanged2KeyIndex<TFirst, TSecond> Instance = new ConstraintChanged2KeyIndex<TFirst, TSecond>();
        }

        /// <summary>
        /// Two-argument closure that turns a chosen list position into a message setting the slot-2
        /// constraint sort key. Deriving from OptimizedClosures.FSharpFunc lets F# callers pass
        /// both arguments in one Invoke, without building an intermediate one-argument closure.
        /// </summary>
        [Serializable]
        internal sealed class ConstraintChanged2KeySelected<TFirst, TSecond> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
        {
            internal ConstraintChanged2KeySelected()
            {
            }

            public override Msg Invoke(int idx, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg)
            {
                // idx is read from activityBeforeAfterFloatKeys, so it must lie between 0 and the
                // length minus 1; any other value, such as -1, makes the array access throw
                // IndexOutOfRangeException. For example, idx 0 yields
                // NewChangeRevisionSortKey(ConstraintChangedKind, 2, first key).
                return Msg.NewChangeRevisionSortKey(SyntheticEventKind.ConstraintChangedKind, 2, activityBeforeAfterFloatKeys[idx]);
            }

            internal static readonly ConstraintChanged2KeySelected<TFirst, TSecond> Instance = new ConstraintChanged2KeySelected<TFirst, TSecond>();
        }

        /// <summary>
        /// Reports whether the slot-2 constraint direction is ascending, in a form that can drive a
        /// checked state.
        /// </summary>
        [Serializable]
        internal sealed class ConstraintChanged2IsAscending<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, bool>
        {
            internal ConstraintChanged2IsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                // Item2 of the ConstraintChanged2 pair holds the direction, while Item1 holds the
                // key that ConstraintChanged2KeyIndex looks up.
                RevisionKeyDirection direction = tupledArg.Item2.ConstraintRevised2.Item2;
                // Uses F# structural equality against Ascending, so the result is true only for
                // Ascending and false for Descending or any other direction value.
                return direction == RevisionKeyDirection.Ascending;
            }

            internal static readonly ConstraintChanged2IsAscending<TFirst, TSecond> Instance = new ConstraintChanged2IsAscending<TFirst, TSecond>();
        }

        /// <summary>
        /// Inverse of ConstraintChanged2IsAscending: maps the checked state back to a direction and
        /// wraps it in a message for the update loop.
        /// </summary>
        [Serializable]
        internal sealed class ConstraintChanged2DirectionSelected<TFirst, TSecond> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
        {
            internal ConstraintChanged2DirectionSelected()
            {
            }

            public override Msg Invoke(bool isAsc, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg)
            {
                // There are only two outcomes: true becomes Ascending and false becomes
                // Descending. A round trip through IsAscending therefore keeps either of those two
                // values unchanged.
                RevisionKeyDirection direction = isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending;
                // The kind and slot 2 must match the ConstraintChanged2 field that IsAscending
                // reads; otherwise the shown state and the requested change would refer to
                // different settings.
                return Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ConstraintChangedKind, 2, direction);
            }

            internal static readonly ConstraintChanged2DirectionSelected<TFirst, TSecond> Instance = new ConstraintChanged2DirectionSelected<TFirst, TSecond>();
        }

        /// <summary>
        /// Supplies the labels for the actual-start key choice. They come from
        /// activityBeforeAfterFloatLabels, the same list the constraint and actual-finish choices
        /// use, so all three offer one set of key options.
        /// </summary>
        [Serializable]
        internal sealed class ActualStartKeyLabels<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, string[]>
        {
            internal ActualStartKeyLabels()
            {
            }

            public override string[] Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg)
            {
                // Returns the same static array object on every call, not a copy, so writing into
                // it would change the labels for every kind that shares it. Entry i labels entry i
                // of activityBeforeAfterFloatKeys, because picks are indexed into that array.
                return activityBeforeAfterFloatLabels;
            }

            internal static readonly ActualStartKeyLabels<TFirst, TSecond> Instance = new ActualStartKeyLabels<TFirst, TSecond>();
        }

        /// <summary>
        /// Predicate handed to ArrayModule.FindIndex. Unlike the singletons, it captures the
        /// RevisionSortKeys of one call, so a new instance is created for each search.
        /// </summary>
        [Serializable]
        internal sealed class ActualStart1KeyMatches : FSharpFunc<RevisionKey, bool>
        {
            public TimelineModule.RevisionSortKeys sortKeys;

            internal ActualStart1KeyMatches(TimelineModule.RevisionSortKeys sortKeys)
            {
                this.sortKeys = sortKeys;
            }

            public override bool Invoke(RevisionKey key)
            {
                // True when key equals, by F# structural equality, the key half of the slot-1
                // actual-start setting. FindIndex stops at the first match, so a key listed twice
                // in the array always resolves to its earlier position.
                return key.Equals(sortKeys.ActualStartRevised1.Item1, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Finds where the slot-1 actual-start key sits in activityBeforeAfterFloatKeys, giving the
        /// list position to select.
        /// </summary>
        [Serializable]
        internal sealed class ActualStart1KeyIndex<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, int>
        {
            internal ActualStart1KeyIndex()
            {
            }

            public override int Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
                // Example: with keys [A, B, C] and a stored key of B, FindIndex returns 1. A
                // stored key absent from the array raises KeyNotFoundException rather than
                // returning -1.
                return ArrayModule.FindIndex<RevisionKey>(new ActualStart1KeyMatches(sortKeys), activityBeforeAfterFloatKeys);
            }

            internal static readonly ActualStart1KeyIndex<TFirst, TSecond> Instance = new ActualStart1KeyIndex<TFirst, TSecond>();
        }

        /// <summary>
        /// Maps a chosen position to a message that sets the slot-1 actual-start sort key.
        /// </summary>
        [Serializable]
        internal sealed class ActualStart1KeySelected<TFirst, TSecond> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
        {
            internal ActualStart1KeySelected()
            {
            }

            public override Msg Invoke(int idx, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg)
            {
                // Reverses ActualStart1KeyIndex: position 1 in [A, B, C] sends B. The kind
                // ActualStartImproperlyChangedKind and slot 1 match the
                // ActualStartImproperlyChanged1 field that the index closure reads.
                return Msg.NewChangeRevisionSortKey(SyntheticEventKind.ActualStartImproperlyChangedKind, 1, activityBeforeAfterFloatKeys[idx]);
            }

            internal static readonly ActualStart1KeySelected<TFirst, TSecond> Instance = new ActualStart1KeySelected<TFirst, TSecond>();
        }

        /// <summary>
        /// Reads the direction half of ActualStartImproperlyChanged1 and reports true only when it
        /// equals Ascending.
        /// </summary>
        [Serializable]
        internal sealed class ActualStart1IsAscending<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, bool>
        {
            internal ActualStart1IsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                RevisionKeyDirection direction = tupledArg.Item2.ActualStartRevised1.Item2;
                return direction == RevisionKeyDirection.Ascending;
            }

            internal static readonly ActualStart1IsAscending<TFirst, TSecond> Instance = new ActualStart1IsAscending<TFirst, TSecond>();
        }

        /// <summary>
        /// Maps a checked state to a slot-1 actual-start direction message: true gives Ascending
        /// and false gives Descending.
        /// </summary>
        [Serializable]
        internal sealed class ActualStart1DirectionSelected<TFirst, TSecond> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
        {
            internal ActualStart1DirectionSelected()
            {
            }

            public override Msg Invoke(bool isAsc, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg)
            {
                RevisionKeyDirection direction = isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending;
                // Slot 1 here must agree with ActualStart1IsAscending, which reads
                // ActualStartImproperlyChanged1, so the shown state and the change refer to one
                // setting.
                return Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActualStartImproperlyChangedKind, 1, direction);
            }

            internal static readonly ActualStart1DirectionSelected<TFirst, TSecond> Instance = new ActualStart1DirectionSelected<TFirst, TSecond>();
        }

        /// <summary>
        /// Same test as ActualStart1KeyMatches, but it compares against the slot-2 field,
        /// ActualStartImproperlyChanged2.
        /// </summary>
        [Serializable]
        internal sealed class ActualStart2KeyMatches : FSharpFunc<RevisionKey, bool>
        {
            public TimelineModule.RevisionSortKeys sortKeys;

            internal ActualStart2KeyMatches(TimelineModule.RevisionSortKeys sortKeys)
            {
                this.sortKeys = sortKeys;
            }

            public override bool Invoke(RevisionKey key)
            {
                return key.Equals(sortKeys.ActualStartRevised2.Item1, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal sealed class ActualStart2KeyIndex<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, int>
        {
            internal ActualStart2KeyIndex()
            {
            }

            public override int Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
                // Searches the shared activityBeforeAfterFloatKeys array, so the slot-2 list
                // offers the same choices as slot 1. The stored key must be present, or FindIndex
                // throws KeyNotFoundException.
                return ArrayModule.FindIndex<RevisionKey>(new ActualStart2KeyMatches(sortKeys), activityBeforeAfterFloatKeys);
            }

            internal static readonly ActualStart2KeyIndex<TFirst, TSecond> Instance = new ActualStart2KeyIndex<TFirst, TSecond>();
        }

        [Serializable]
        internal sealed class ActualStart2KeySelected<TFirst, TSecond> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
        {
            internal ActualStart2KeySelected()
            {
            }

            public override Msg Invoke(int idx, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg)
            {
                // Slot 2 with the actual-start kind. idx must be a valid position in
                // activityBeforeAfterFloatKeys, or the indexing throws before any message is
                // built.
                return Msg.NewChangeRevisionSortKey(SyntheticEventKind.ActualStartImproperlyChangedKind, 2, activityBeforeAfterFloatKeys[idx]);
            }

            internal static readonly ActualStart2KeySelected<TFirst, TSecond> Instance = new ActualStart2KeySelected<TFirst, TSecond>();
        }

        [Serializable]
        internal sealed class ActualStart2IsAscending<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, bool>
        {
            internal ActualStart2IsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                // Reads Item2, the direction, of ActualStartImproperlyChanged2. Item1 is the key
                // used by ActualStart2KeyIndex.
                RevisionKeyDirection direction = tupledArg.Item2.ActualStartRevised2.Item2;
                return direction == RevisionKeyDirection.Ascending;
            }

            internal static readonly ActualStart2IsAscending<TFirst, TSecond> Instance = new ActualStart2IsAscending<TFirst, TSecond>();
        }

        [Serializable]
        internal sealed class ActualStart2DirectionSelected<TFirst, TSecond> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
        {
            internal ActualStart2DirectionSelected()
            {
            }

            public override Msg Invoke(bool isAsc, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg)
            {
                // true maps to Ascending and false to Descending. The second argument is unused
                // because the message depends only on the toggle state.
                RevisionKeyDirection direction = isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending;
                return Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActualStartImproperlyChangedKind, 2, direction);
            }

            internal static readonly ActualStart2DirectionSelected<TFirst, TSecond> Instance = new ActualStart2DirectionSelected<TFirst, TSecond>();
        }

        /// <summary>
        /// Label source for the actual-finish choices. It returns the shared
        /// activityBeforeAfterFloatLabels, identical to the actual-start labels.
        /// </summary>
        [Serializable]
        internal sealed class ActualFinishKeyLabels<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, string[]>
        {
            internal ActualFinishKeyLabels()
            {
            }

            public override string[] Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg)
            {
                return activityBeforeAfterFloatLabels;
            }

            internal static readonly ActualFinishKeyLabels<TFirst, TSecond> Instance = new ActualFinishKeyLabels<TFirst, TSecond>();
        }

        [Serializable]
        internal sealed class ActualFinish1KeyMatches : FSharpFunc<RevisionKey, bool>
        {
            public TimelineModule.RevisionSortKeys sortKeys;

            internal ActualFinish1KeyMatches(TimelineModule.RevisionSortKeys sortKeys)
            {
                this.sortKeys = sortKeys;
            }

            public override bool Invoke(RevisionKey key)
            {
                // Equality test against the key half of ActualFinishImproperlyChanged1, taken from
                // the sortKeys captured for the current search.
                return key.Equals(sortKeys.ActualFinishRevised1.Item1, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal sealed class ActualFinish1KeyIndex<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, int>
        {
            internal ActualFinish1KeyIndex()
            {
            }

            public override int Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
                // Example: if the stored slot-1 actual-finish key is the first entry of
                // activityBeforeAfterFloatKeys, the result is 0, which selects the first label.
                return ArrayModule.FindIndex<RevisionKey>(new ActualFinish1KeyMatches(sortKeys), activityBeforeAfterFloatKeys);
            }

            internal static readonly ActualFinish1KeyIndex<TFirst, TSecond> Instance = new ActualFinish1KeyIndex<TFirst, TSecond>();
        }

        [Serializable]
        internal sealed class ActualFinish1KeySelected<TFirst, TSecond> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
        {
            internal ActualFinish1KeySelected()
            {
            }

            public override Msg Invoke(int idx, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg)
            {
                // Builds the slot-1 actual-finish key message from the picked entry. A position
                // outside the array bounds throws IndexOutOfRangeException before any message
                // exists.
                return Msg.NewChangeRevisionSortKey(SyntheticEventKind.ActualFinishImproperlyChangedKind, 1, activityBeforeAfterFloatKeys[idx]);
            }

            internal static readonly ActualFinish1KeySelected<TFirst, TSecond> Instance = new ActualFinish1KeySelected<TFirst, TSecond>();
        }

        [Serializable]
        internal sealed class ActualFinish1IsAscending<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, bool>
        {
            internal ActualFinish1IsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                RevisionKeyDirection direction = tupledArg.Item2.ActualFinishRevised1.Item2;
                // True only for Ascending; every other RevisionKeyDirection value reads as
                // unchecked.
                return direction == RevisionKeyDirection.Ascending;
            }

            internal static readonly ActualFinish1IsAscending<TFirst, TSecond> Instance = new ActualFinish1IsAscending<TFirst, TSecond>();
        }

        [Serializable]
        internal sealed class ActualFinish1DirectionSelected<TFirst, TSecond> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
        {
            internal ActualFinish1DirectionSelected()
            {
            }

            public override Msg Invoke(bool isAsc, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg)
            {
                RevisionKeyDirection direction = isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending;
                // The kind ActualFinishImproperlyChangedKind with slot 1 ties this message to the
                // ActualFinishImproperlyChanged1 field read by ActualFinish1IsAscending.
                return Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActualFinishImproperlyChangedKind, 1, direction);
            }

            internal static readonly ActualFinish1DirectionSelected<TFirst, TSecond> Instance = new ActualFinish1DirectionSelected<TFirst, TSecond>();
        }

        [Serializable]
        internal sealed class ActualFinish2KeyMatches : FSharpFunc<RevisionKey, bool>
        {
            public TimelineModule.RevisionSortKeys sortKeys;

            internal ActualFinish2KeyMatches(TimelineModule.RevisionSortKeys sortKeys)
            {
                this.sortKeys = sortKeys;
            }

            public override bool Invoke(RevisionKey key)
            {
                // Compares against ActualFinishImproperlyChanged2. A fresh instance per search
                // keeps the captured sortKeys tied to that one call.
                return key.Equals(sortKeys.ActualFinishRevised2.Item1, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal sealed class ActualFinish2KeyIndex<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, int>
        {
            internal ActualFinish2KeyIndex()
            {
            }

            public override int Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
                // Uses the same shared key array as the other actual-finish slot and the
                // actual-start and constraint slots, so all their positions refer to one list.
                return ArrayModule.FindIndex<RevisionKey>(new ActualFinish2KeyMatches(sortKeys), activityBeforeAfterFloatKeys);
            }

            internal static readonly ActualFinish2KeyIndex<TFirst, TSecond> Instance = new ActualFinish2KeyIndex<TFirst, TSecond>();
        }

        [Serializable]
        internal sealed class ActualFinish2KeySelected<TFirst, TSecond> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
        {
            internal ActualFinish2KeySelected()
            {
            }

            public override Msg Invoke(int idx, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg)
            {
                // Slot 2 of the actual-finish kind. The chosen key is read from
                // activityBeforeAfterFloatKeys at idx, the same array ActualFinish2KeyIndex
                // searches.
                return Msg.NewChangeRevisionSortKey(SyntheticEventKind.ActualFinishImproperlyChangedKind, 2, activityBeforeAfterFloatKeys[idx]);
            }

            internal static readonly ActualFinish2KeySelected<TFirst, TSecond> Instance = new ActualFinish2KeySelected<TFirst, TSecond>();
        }

        [Serializable]
        internal sealed class ActualFinish2IsAscending<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, bool>
        {
            internal ActualFinish2IsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                RevisionKeyDirection direction = tupledArg.Item2.ActualFinishRevised2.Item2;
                // Reads the direction stored with the slot-2 actual-finish key and tests it
                // against Ascending using structural equality.
                return direction == RevisionKeyDirection.Ascending;
            }

            internal static readonly ActualFinish2IsAscending<TFirst, TSecond> Instance = new ActualFinish2IsAscending<TFirst, TSecond>();
        }

        [Serializable]
        internal sealed class ActualFinish2DirectionSelected<TFirst, TSecond> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
        {
            internal ActualFinish2DirectionSelected()
            {
            }

            public override Msg Invoke(bool isAsc, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg)
            {
                RevisionKeyDirection direction = isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending;
                // false yields Descending and never a third direction, so this closure can produce
                // only two direction values.
                return Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ActualFinishImproperlyChangedKind, 2, direction);
            }

            internal static readonly ActualFinish2DirectionSelected<TFirst, TSecond> Instance = new ActualFinish2DirectionSelected<TFirst, TSecond>();
        }

        /// <summary>
        /// Label source for the forecast-duration choices. Unlike the actual-date and constraint
        /// kinds, it uses its own forecastDurationChangedKeyLabels array.
        /// </summary>
        [Serializable]
        internal sealed class ForecastDurationKeyLabels<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, string[]>
        {
            internal ForecastDurationKeyLabels()
            {
            }

            public override string[] Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg)
            {
                // Entry i must label entry i of forecastDurationChangedKeys, because the
                // forecast-duration index and selection closures position into that array while
                // these labels are what is listed.
                return forecastDurationChangedKeyLabels;
            }

            internal static readonly ForecastDurationKeyLabels<TFirst, TSecond> Instance = new ForecastDurationKeyLabels<TFirst, TSecond>();
        }

        [Serializable]
        internal sealed class ForecastDuration1KeyMatches : FSharpFunc<RevisionKey, bool>
        {
            public TimelineModule.RevisionSortKeys sortKeys;

            internal ForecastDuration1KeyMatches(TimelineModule.RevisionSortKeys sortKeys)
            {
                this.sortKeys = sortKeys;
            }

            public override bool Invoke(RevisionKey key)
            {
                // Matches against the key half of ForecastDurationChanged1 by F# structural
                // equality.
                return key.Equals(sortKeys.RemainingDurationRevised1.Item1, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal sealed class ForecastDuration1KeyIndex<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, int>
        {
            internal ForecastDuration1KeyIndex()
            {
            }

            public override int Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                TimelineModule.RevisionSortKeys sortKeys = tupledArg.Item2;
                // Searches forecastDurationChangedKeys, not the shared activity array. A stored
                // key outside that array makes FindIndex throw KeyNotFoundException.
                return ArrayModule.FindIndex<RevisionKey>(new ForecastDuration1KeyMatches(sortKeys), forecastDurationChangedKeys);
            }

            internal static readonly ForecastDuration1KeyIndex<TFirst, TSecond> Instance = new ForecastDuration1KeyIndex<TFirst, TSecond>();
        }

        [Serializable]
        internal sealed class ForecastDuration1KeySelected<TFirst, TSecond> : OptimizedClosures.FSharpFunc<int, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
        {
            internal ForecastDuration1KeySelected()
            {
            }

            public override Msg Invoke(int idx, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg)
            {
                // Indexes the same array that ForecastDuration1KeyIndex searches,
                // forecastDurationChangedKeys, so a position that is read and a position that is
                // written refer to one key.
                return Msg.NewChangeRevisionSortKey(SyntheticEventKind.ForecastDurationChangedKind, 1, forecastDurationChangedKeys[idx]);
            }

            internal static readonly ForecastDuration1KeySelected<TFirst, TSecond> Instance = new ForecastDuration1KeySelected<TFirst, TSecond>();
        }

        [Serializable]
        internal sealed class ForecastDuration1IsAscending<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, bool>
        {
            internal ForecastDuration1IsAscending()
            {
            }

            public override bool Invoke(Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> tupledArg)
            {
                RevisionKeyDirection direction = tupledArg.Item2.RemainingDurationRevised1.Item2;
                // Reads the direction half of ForecastDurationChanged1; the result is true only
                // for Ascending.
                return direction == RevisionKeyDirection.Ascending;
            }

            internal static readonly ForecastDuration1IsAscending<TFirst, TSecond> Instance = new ForecastDuration1IsAscending<TFirst, TSecond>();
        }

        [Serializable]
        internal sealed class ForecastDuration1DirectionSelected<TFirst, TSecond> : OptimizedClosures.FSharpFunc<bool, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, Msg>
        {
            internal ForecastDuration1DirectionSelected()
            {
            }

            public override Msg Invoke(bool isAsc, Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys> _arg)
            {
                RevisionKeyDirection direction = isAsc ? RevisionKeyDirection.Ascending : RevisionKeyDirection.Descending;
                // Slot 1 of ForecastDurationChangedKind, matching the ForecastDurationChanged1
                // field that ForecastDuration1IsAscending reads.
                return Msg.NewChangeRevisionSortKeyDirection(SyntheticEventKind.ForecastDurationChangedKind, 1, direction);
            }

            internal static readonly ForecastDuration1DirectionSelected<TFirst, TSecond> Instance = new ForecastDuration1DirectionSelected<TFirst, TSecond>();
        }

        [Serializable]
        internal sealed class ForecastDuration2KeyMatches : FSharpFunc<RevisionKey, bool>
        {
            public TimelineModule.RevisionSortKeys sortKeys;

            internal ForecastDuration2KeyMatches(TimelineModule.RevisionSortKeys sortKeys)
            {
                this.sortKeys = sortKeys;
            }

            public override bool Invoke(RevisionKey key)
            {
                // Compares against the key half of ForecastDurationChanged2, the second
                // forecast-duration slot.
                return key.Equals(sortKeys.RemainingDurationRevised2.Item1, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal sealed partial class ForecastDuration2KeyIndex<TFirst, TSecond> : FSharpFunc<Tuple<Tuple<TFirst, TSecond>, TimelineModule.RevisionSortKeys>, int>
        {
            /// <summary>
            /// The constructor is internal and empty, so instances carry no state, like the other
            /// index closures.
            /// </summary>
            internal ForecastDuration2KeyIndex()
            {
            }
        }
    }
}

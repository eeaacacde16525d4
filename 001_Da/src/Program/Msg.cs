/*
 * Defines the messages for the MVU update loop. Each nested class derives from Msg and holds one
 * to three readonly values, which are set once by an internal constructor and read back through
 * read-only properties. Every constructor passes a fixed integer to the Msg base constructor, and
 * each case uses a different one. Because the constructors are internal, messages can only be
 * built inside this assembly. No field can change after construction, so a message keeps its
 * values as it moves through the loop, although an array it holds can still be modified.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using Shared = Da.Shared;

using ScheduleDataset = Da.DelayCalculation.PartitionedDataset;


namespace Da
{
    public static partial class Program
    {
        /// <summary>Messages, or events, that drive the MVU loop.</summary>
        /// <remarks>The naming convention followed here loosely is that a message
        /// formulated as a verb expresses a request for an action or mutation,
        /// while messages describing a completed action or mutation follow past
        /// tense and generally describe state changes that have occurred as a
        /// result.</remarks>
        public partial class Msg : IEquatable<Msg>, IStructuralEquatable
        {
            public partial class SetShowNearCritical : Msg
            {
                /// <summary>
                /// Reads the bool held by SetShowNearCritical; the field behind it and the
                /// constructor are declared in another part of this partial class.
                /// </summary>
                public bool Item => item;
            }


            /// <summary>
            /// The threshold is an int, and the constructor accepts any value, including zero or a
            /// negative number.
            /// </summary>
            public class SetNearCriticalThreshold : Msg
            {
                internal readonly int item;

                /// <summary>
                /// Passes 16 to the Msg base constructor; the numbers in this file are all
                /// different, so a new case should pick one not already used here.
                /// </summary>
                internal SetNearCriticalThreshold(int item) : base(16)
                {
                    this.item = item;
                }

                public int Item => item;
            }


            public class SetNodeExpansion : Msg
            {
                internal readonly int item1;
                internal readonly bool item2;

                /// <summary>
                /// Stores the int and the bool in the order given, with no check on either value.
                /// </summary>
                internal SetNodeExpansion(int item1, bool item2) : base(17)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                public int Item1 => item1;
                public bool Item2 => item2;
            }


            public class SetIsFindActive : Msg
            {
                internal readonly bool _isActive;
                internal readonly bool _openSearchAutomatically;

                /// <summary>
                /// The two flags are independent: the constructor accepts openSearchAutomatically
                /// as true even when isActive is false.
                /// </summary>
                internal SetIsFindActive(bool _isActive, bool _openSearchAutomatically)
                    : base(18)
                {
                    this._isActive = _isActive;
                    this._openSearchAutomatically = _openSearchAutomatically;
                }

                /// <summary>
                /// These properties use lower-case names, unlike the Item properties of most other
                /// cases, so callers read them as isActive and openSearchAutomatically.
                /// </summary>
                public bool isActive => _isActive;
                public bool openSearchAutomatically =>
                    _openSearchAutomatically;
            }


            public class SetActivityToFind : Msg
            {
                /// <summary>
                /// The value option may be ValueNone, so a reader must check for a value before
                /// using the handle.
                /// </summary>
                internal readonly FSharpValueOption<Shared.ElementHandle> item;

                internal SetActivityToFind
                    (FSharpValueOption<Shared.ElementHandle> item)
                    : base(19)
                {
                    this.item = item;
                }

                public FSharpValueOption<Shared.ElementHandle> Item => item;
            }


            public class SetTargetActivityView : Msg
            {
                /// <summary>
                /// Unlike SetActivityToFind, this case always carries a handle, because its field
                /// is not optional.
                /// </summary>
                internal readonly Shared.ElementHandle item;

                internal SetTargetActivityView(Shared.ElementHandle item)
                    : base(20)
                {
                    this.item = item;
                }

                public Shared.ElementHandle Item => item;
            }


            public class EditNearCritical : Msg
            {
                /// <summary>
                /// The edited value is a double, while SetNearCriticalThreshold carries an int;
                /// they are separate cases, using 22 and 16.
                /// </summary>
                internal readonly double item;

                internal EditNearCritical(double item)
                    : base(22)
                {
                    this.item = item;
                }

                public double Item => item;
            }


            /// <summary>
            /// Has the same payload type as ReanalysisCompletedAfterNearCriticalEdit. Only the case
            /// itself, with its number 26 against 27, shows which change led to the reanalysis.
            /// </summary>
            public class ReanalysisCompletedAfterTargetChanged : Msg
            {
                internal readonly ScheduleDataset item;

                internal ReanalysisCompletedAfterTargetChanged(ScheduleDataset item)
                    : base(26)
                {
                    this.item = item;
                }

                public ScheduleDataset Item => item;
            }


            public class ReanalysisCompletedAfterNearCriticalEdit : Msg
            {
                internal readonly ScheduleDataset item;

                internal ReanalysisCompletedAfterNearCriticalEdit(ScheduleDataset item)
                    : base(27)
                {
                    this.item = item;
                }

                public ScheduleDataset Item => item;
            }


            public class SelectNetworkNode : Msg
            {
                internal readonly int item;

                internal SelectNetworkNode(int item) : base(28)
                {
                    this.item = item;
                }

                public int Item => item;
            }


            public class SetAnnotationPages : Msg
            {
                /// <summary>
                /// Stores the array reference it is given. The elements can still be changed after
                /// the message is built, and those changes show through Item.
                /// </summary>
                internal readonly Shared.AnnotationPage[] item;

                internal SetAnnotationPages(Shared.AnnotationPage[] item)
                    : base(29)
                {
                    this.item = item;
                }

                public Shared.AnnotationPage[] Item => item;
            }


            public class GoToNetworkActivity : Msg
            {
                /// <summary>
                /// ValueNone is accepted here, so a handler receives an optional int rather than a
                /// guaranteed one.
                /// </summary>
                internal readonly FSharpValueOption<int> item;

                internal GoToNetworkActivity(FSharpValueOption<int> item)
                    : base(32)
                {
                    this.item = item;
                }

                public FSharpValueOption<int> Item => item;
            }


            public class GoToGanttActivity : Msg
            {
                internal readonly FSharpValueOption<int> item;

                internal GoToGanttActivity(FSharpValueOption<int> item) : base(33)
                {
                    this.item = item;
                }

                public FSharpValueOption<int> Item => item;
            }


            /// <summary>
            /// Carries the same SyntheticEventKind and int pair as ChangeRevisionSortKeyDirection.
            /// The two cases differ only in the third value, which here is a RevisionKey.
            /// </summary>
            public class ChangeRevisionSortKey : Msg
            {
                internal readonly SyntheticEventKind item1;
                internal readonly int _keyNumber;
                internal readonly Shared.RevisionKey item3;

                internal ChangeRevisionSortKey
                    (SyntheticEventKind item1, int _keyNumber, Shared.RevisionKey item3)
                    : base(34)
                {
                    this.item1 = item1;
                    this._keyNumber = _keyNumber;
                    this.item3 = item3;
                }

                public SyntheticEventKind Item1 => item1;
                /// <summary>
                /// Only the middle value has a descriptive property name; the outer two keep the
                /// Item1 and Item3 names.
                /// </summary>
                public int keyNumber => _keyNumber;
                public Shared.RevisionKey Item3 => item3;
            }


            public class ChangeRevisionSortKeyDirection : Msg
            {
                internal readonly SyntheticEventKind item1;
                internal readonly int _keyNumber;
                internal readonly Shared.RevisionKeyDirection item3;

                internal ChangeRevisionSortKeyDirection
                    (SyntheticEventKind item1, int _keyNumber, Shared.RevisionKeyDirection item3)
                    : base(35)
                {
                    this.item1 = item1;
                    this._keyNumber = _keyNumber;
                    this.item3 = item3;
                }

                public SyntheticEventKind Item1 => item1;
                public int keyNumber => _keyNumber;
                public Shared.RevisionKeyDirection Item3 => item3;
            }


            /// <summary>
            /// Wraps any Exception, and the constructor does not reject null, so a handler reading
            /// Item may get null.
            /// </summary>
            public class ErrorOccurred : Msg
            {
                internal readonly Exception item;

                internal ErrorOccurred(Exception item) : base(40)
                {
                    this.item = item;
                }

                public Exception Item => item;
            }
        }
    }
}

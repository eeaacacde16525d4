/*
 * Gives value equality to pairs of revision sort keys, supplies small function objects that filter
 * and order revisions, and defines a three-case choice that says which timeline rows are
 * collapsed. RevisionSortKeys compares its two key/direction tuples itself and only then hands off
 * to a shared equality helper, while its hash comes wholly from a shared hash helper.
 * CollectEventsForRevision drives CollectRevisionGroups, which drives ChooseRevisionGroup, so a
 * list of period event nodes is flattened into only those children that are revision groups of one
 * event kind. IsCollapsedChoice keeps one shared instance for each case without data, and compares
 * cases by Tag before comparing any sets a case carries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Da.Shared;

namespace Da
{
    public static partial class TimelineModule
    {
        /// Rev sortation key order
        public sealed partial class RevisionSortKeys : IEquatable<RevisionSortKeys>, IStructuralEquatable, IComparable<RevisionSortKeys>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Both hash paths go through the comparer overload with the generic F# equality
            /// comparer, so they give the same value for the same object.
            /// </summary>
            public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            public int GetHashCode(IEqualityComparer comp)
            {
                // The hash comes wholly from hashRevisionSortKeys, while equality checks cel and
                // cem here before calling its helper; objects that compare equal must still hash
                // alike, so a change to what equality covers needs a matching change in that hash
                // helper.
                return this == null ? 0 : hashRevisionSortKeys(comp, this, null);
            }

            /// <summary>
            /// Any argument that is not a RevisionSortKeys, including null, gives false; otherwise
            /// the typed overload decides, so the two overloads always agree.
            /// </summary>
            public override bool Equals(object obj)
            {
                var obj1 = obj as Da.TimelineModule.RevisionSortKeys;
                if (obj1 == null)
                {
                    return false;
                }
                return this.Equals(obj1);
            }

            /// <summary>
            /// Structural form used when an outer comparer is passed down, for example when these
            /// keys sit inside an F# tuple or list that is itself compared structurally; each tuple
            /// comparison then uses comp rather than the default rules.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this == null)
                {
                    return null == obj;
                }else
                {
                    var obj1 = obj as Da.TimelineModule.RevisionSortKeys;
                    if (obj1 == null)
                    {
                        return false;
                    }else
                    {
                        // cel is checked before cem, and the helper runs only when both tuples
                        // match, so a mismatch in either one returns false without comparing
                        // anything else.
                        var tuple = this.networkRevised1;
                        var tuple1 = obj1.networkRevised1;
                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<System.ValueTuple<Da.Shared.RevisionKey, Da.Shared.RevisionKeyDirection>>(comp, tuple, tuple1))
                        {
                            tuple = this.networkRevised2;
                            tuple1 = obj1.networkRevised2;
                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<System.ValueTuple<Da.Shared.RevisionKey, Da.Shared.RevisionKeyDirection>>(comp, tuple, tuple1))
                                return equalsRevisionSortKeysWithComparer(this, obj1, comp, null);
                            else
                                return false;
                        }else
                            return false;
                    }
                }
            }

            /// <summary>
            /// Typed equality used by IEquatable consumers such as Dictionary and HashSet; it uses
            /// the F# ER intrinsic, under which a floating NaN equals itself, so equality stays
            /// reflexive as keyed collections need.
            /// </summary>
            public bool Equals(RevisionSortKeys obj)
            {
                if (this == null)
                {
                    // They're only equal if they're both null.
                    return null == obj;
                }else
                {
                    if (obj == null)
                    {
                        // Nope.  Can't be null and non-null.
                        return false;
                    }else
                    {
                        var tuple = this.networkRevised1;
                        var tuple1 = obj.networkRevised1;
                        // Same order as the comparer overload: cel, then cem, then the helper;
                        // keep the steps of the two overloads in line with each other.
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<System.ValueTuple<Da.Shared.RevisionKey, Da.Shared.RevisionKeyDirection>>(tuple, tuple1))
                        {
                            tuple = this.networkRevised2;
                            tuple1 = obj.networkRevised2;
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<System.ValueTuple<Da.Shared.RevisionKey, Da.Shared.RevisionKeyDirection>>(tuple, tuple1))
                                return equalsRevisionSortKeys(this, obj, null);
                            else
                                return false;
                        }
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Tests whether a key/direction pair holds the same RevisionKey case as the stored key;
        /// the direction is ignored and only the union Tag is compared, never any data a case
        /// carries.
        /// </summary>
        [Serializable]
        internal sealed class MatchesRevisionKey : Microsoft.FSharp.Core.FSharpFunc<ValueTuple<RevisionKey, RevisionKeyDirection>, bool>
        {
            public RevisionKey key;

            [DebuggerNonUserCode]
            internal MatchesRevisionKey(RevisionKey key)
            {
                this.key = key;
            }

            public override bool Invoke(ValueTuple<RevisionKey, RevisionKeyDirection> keyAndDirection)
            {
                var tuple = new ValueTuple<RevisionKey, RevisionKey>(keyAndDirection.Item1, this.key);
                // Switches on the tag of the incoming key; for example a key with Tag 3 matches a
                // stored key with Tag 3 whatever fields either one holds.
                switch (tuple.Item1.Tag)
                {
                    case 0:
                        {
                            return tuple.Item2.Tag == 0;
                        }
                    case 1:
                        {
                            return tuple.Item2.Tag == 1;
                        }
                    case 2:
                        {
                            return tuple.Item2.Tag == 2;
                        }
                    case 3:
                        {
                            return tuple.Item2.Tag == 3;
                        }
                    // Tags 4 and 5 count as one group: an incoming key with Tag 5 matches a stored
                    // key with Tag 4, and the reverse also holds.
                    case 4:
                    case 5:
                        {
                            return tuple.Item2.Tag == 4 || tuple.Item2.Tag == 5;
                        }
                    case 6:
                        {
                            return tuple.Item2.Tag == 6;
                        }
                    case 7:
                        {
                            return tuple.Item2.Tag == 7;
                        }
                    case 8:
                        {
                            return tuple.Item2.Tag == 8;
                        }
                    // Any tag outside 0 to 8 matches only a stored key with Tag 0.
                    default:
                        {
                            return tuple.Item2.Tag == 0;
                        }
                }
            }
        }

        /// <summary>
        /// Constant function: whatever direction comes in, the one given at construction comes out,
        /// so mapping it over a list of directions replaces them all with keyDir.
        /// </summary>
        [Serializable]
        internal sealed class KeepDirection : Microsoft.FSharp.Core.FSharpFunc<RevisionKeyDirection, RevisionKeyDirection>
        {
            public RevisionKeyDirection keyDir;

            [DebuggerNonUserCode]
            internal KeepDirection(RevisionKeyDirection keyDir)
            {
                this.keyDir = keyDir;
            }

            public override RevisionKeyDirection Invoke(RevisionKeyDirection direction) => this.keyDir;
        }

        /// <summary>
        /// Holds the ordered key list for a comparison; unlike the other helpers it is not an
        /// FSharpFunc, and its two-argument Invoke has the shape of a comparison delegate over
        /// (index, props) pairs.
        /// </summary>
        [Serializable]
        internal sealed class CompareByKeyArray
        {
            public List<ValueTuple<RevisionKey, RevisionKeyDirection>> keyArray;

            public CompareByKeyArray(List<ValueTuple<RevisionKey, RevisionKeyDirection>> keyArray)
            {
                this.keyArray = keyArray;
            }

            /// <summary>
            /// Every call passes the same keyArray and a literal 0 to compareByKey along with the
            /// two revisions, and returns whatever that function gives for the pair.
            /// </summary>
            internal int Invoke(ValueTuple<int, ScheduleRevisionProps> delegateArg0, ValueTuple<int, ScheduleRevisionProps> delegateArg1) => TimelineModule.compareByKey<int, int>(this.keyArray, 0, delegateArg0, delegateArg1);
        }

        /// <summary>
        /// Projects an (index, props) pair to its int. The function holds no state, so Instance is
        /// the single shared object.
        /// </summary>
        [Serializable]
        internal sealed class RevisionOrder : Microsoft.FSharp.Core.FSharpFunc<ValueTuple<int, ScheduleRevisionProps>, int>
        {
            internal static readonly Da.TimelineModule.RevisionOrder Instance = new Da.TimelineModule.RevisionOrder();

            [DebuggerNonUserCode]
            internal RevisionOrder()
            {
            }

            /// <summary>
            /// For the pair (3, props) this returns 3, so sorting by this projection orders
            /// revisions by their first element alone.
            /// </summary>
            public override int Invoke(ValueTuple<int, ScheduleRevisionProps> revision) => revision.Item1;
        }

        /// <summary>
        /// Chooser that keeps a node only when its nodeType is a ScheduleRevisionGroup whose
        /// revKind equals the stored kind.
        /// </summary>
        [Serializable]
        internal sealed class ChooseRevisionGroup : FSharpFunc<TimelineNode, FSharpValueOption<TimelineNode>>
        {
            public SyntheticEventKind revKind;

            [DebuggerNonUserCode]
            internal ChooseRevisionGroup(SyntheticEventKind revKind)
            {
                this.revKind = revKind;
            }

            public override FSharpValueOption<TimelineNode> Invoke(TimelineNode categoryNode)
            {
                var nodeType = categoryNode.nodeType;

                // Both tests must pass; a ScheduleRevisionGroup of another kind, or any other node
                // type, gives ValueNone. Kinds are compared with F# generic equality, so kinds
                // with the same case and data match even when they are distinct objects.
                if (nodeType is TimelineNodeType.ScheduleRevisionGroup group &&
                    group.item.revKind.Equals((object)this.revKind, LanguagePrimitives.GenericEqualityComparer))
                    return FSharpValueOption<TimelineNode>.NewValueSome(categoryNode);

                return FSharpValueOption<TimelineNode>.ValueNone;
            }
        }

        /// <summary>
        /// Maps one node to those of its direct children that ChooseRevisionGroup keeps;
        /// grandchildren are never searched.
        /// </summary>
        [Serializable]
        internal sealed class CollectRevisionGroups : FSharpFunc<TimelineNode, IEnumerable<TimelineNode>>
        {
            public SyntheticEventKind revKind;

            [DebuggerNonUserCode]
            internal CollectRevisionGroups(SyntheticEventKind revKind)
            {
                this.revKind = revKind;
            }

            public override IEnumerable<TimelineNode> Invoke(TimelineNode revisionNode)
            {
                IReadOnlyList<TimelineNode> children = revisionNode.children;
                // A new chooser is built from revKind on every call, so each node's children are
                // filtered for the same kind.
                return UtilFsCandidates.Seq.choosev<TimelineNode, TimelineNode>(new Da.TimelineModule.ChooseRevisionGroup(this.revKind), children);
            }
        }

        /// <summary>
        /// Top of the chain: for one PeriodTimelineEventNodes value it runs CollectRevisionGroups
        /// over every entry of nodes and joins the results in order.
        /// </summary>
        [Serializable]
        internal sealed class CollectEventsForRevision : FSharpFunc<PeriodTimelineEventNodes, IEnumerable<TimelineNode>>
        {
            public SyntheticEventKind revKind;

            [DebuggerNonUserCode]
            internal CollectEventsForRevision(SyntheticEventKind revKind)
            {
                this.revKind = revKind;
            }

            public override IEnumerable<TimelineNode> Invoke(PeriodTimelineEventNodes timelineEventNodes)
            {
                TimelineNode[] nodes = timelineEventNodes.revisedEventNodes;
                // Seq.collect is lazy, so nodes and their children are read when the result is
                // enumerated, not here. Example: nodes A and B, where A has one matching group
                // child and B has two, give three nodes, with A's child first.
                return SeqModule.Collect<TimelineNode, IEnumerable<TimelineNode>, TimelineNode>(new Da.TimelineModule.CollectRevisionGroups(this.revKind), nodes);
            }
        }

        /// <summary>
        /// Union of three collapse modes: nothing collapsed (Tag 0), every revision row collapsed
        /// (Tag 1), or only the rows named in a CollapsedNodeSets value (Tag 2).
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.SumType)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public abstract class IsCollapsedChoice : IEquatable<IsCollapsedChoice>, IStructuralEquatable
        {
            /// <summary>
            /// The two cases without data each have one shared instance, returned by the static
            /// properties, so callers never allocate them.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Da.TimelineModule.IsCollapsedChoice _unique_NothingIsCollapsed = new Da.TimelineModule.IsCollapsedChoice._NothingIsCollapsed();

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Da.TimelineModule.IsCollapsedChoice _unique_EveryRevisionNodeIsCollapsed = new Da.TimelineModule.IsCollapsedChoice._EveryRevisionNodeIsCollapsed();

            /// <summary>
            /// The constructor is internal, so other assemblies cannot add cases, and Tag 0 to 2
            /// covers every instance they see.
            /// </summary>
            [DebuggerNonUserCode]
            internal IsCollapsedChoice()
            {
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static Da.TimelineModule.IsCollapsedChoice NothingIsCollapsed
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get => Da.TimelineModule.IsCollapsedChoice._unique_NothingIsCollapsed;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsNothingIsCollapsed
            {
                [DebuggerNonUserCode]
                get => this is Da.TimelineModule.IsCollapsedChoice._NothingIsCollapsed;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static Da.TimelineModule.IsCollapsedChoice EveryRevisionNodeIsCollapsed
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get => Da.TimelineModule.IsCollapsedChoice._unique_EveryRevisionNodeIsCollapsed;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsEveryRevisionNodeIsCollapsed
            {
                [DebuggerNonUserCode]
                get => this is Da.TimelineModule.IsCollapsedChoice._EveryRevisionNodeIsCollapsed;
            }

            /// <summary>
            /// Only the set-based case carries data; each call makes a new instance that wraps item
            /// as given.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static Da.TimelineModule.IsCollapsedChoice NewNodesInSetsAreCollapsed(CollapsedNodeSets<HashSet<ValueTuple<int, SyntheticEventKind>>, HashSet<int>, HashSet<int>> item) => new Da.TimelineModule.IsCollapsedChoice.NodesInSetsAreCollapsed(item);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsNodesInSetsAreCollapsed
            {
                [DebuggerNonUserCode]
                get => this is Da.TimelineModule.IsCollapsedChoice.NodesInSetsAreCollapsed;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag
            {
                // Tests the set case first, then the every-revision case; anything else, which
                // here is the nothing case, gives 0.
                [DebuggerNonUserCode]
                get => !(this is Da.TimelineModule.IsCollapsedChoice.NodesInSetsAreCollapsed) ? (!(this is Da.TimelineModule.IsCollapsedChoice._EveryRevisionNodeIsCollapsed) ? 0 : 1) : 2;
            }

            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // Debugger text uses F# %A structured formatting, so the case name and its data
                // appear in the debugger.
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<IsCollapsedChoice, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<IsCollapsedChoice, string>, Unit, string, string, IsCollapsedChoice>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Cases without data hash to their Tag, 0 or 1.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this == null)
                {
                    return 0;
                }
                if (this is Da.TimelineModule.IsCollapsedChoice.NodesInSetsAreCollapsed nodes)
                {
                    int hash = 2;
                    // Mixes the item hash with the tag: (2 << 6) + (2 >> 2) is 128 + 0, so the
                    // result is itemHash + 128 − 1640531527, wrapping on overflow in the default
                    // unchecked context; an itemHash of 0 gives −1640531399.
                    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, nodes.item) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
                return this.Tag;
            }

            public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this == null)
                {
                    return null == obj;
                }
                var other = obj as Da.TimelineModule.IsCollapsedChoice;
                if (other == null)
                {
                    return false;
                }
                // Different tags are never equal. With equal tags only the set case has data to
                // compare, so each data-free case equals another of its case on the tag alone.
                if (this.Tag != other.Tag)
                {
                    return false;
                }
                // Equal tags here mean other is also the set case, because only that class yields
                // Tag 2.
                if (this is Da.TimelineModule.IsCollapsedChoice.NodesInSetsAreCollapsed nodes)
                {
                    var otherNodes = (Da.TimelineModule.IsCollapsedChoice.NodesInSetsAreCollapsed)other;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, nodes.item, otherNodes.item);
                }
                return true;
            }

            /// <summary>
            /// Same steps as the comparer overload, but the items are compared under F# ER rules
            /// instead of with a passed comparer.
            /// </summary>
            public bool Equals(IsCollapsedChoice obj)
            {
                if (this == null)
                {
                    return null == obj;
                }
                if (obj == null)
                {
                    return false;
                }
                if (this.Tag != obj.Tag)
                {
                    return false;
                }
                if (this is Da.TimelineModule.IsCollapsedChoice.NodesInSetsAreCollapsed nodes)
                {
                    var otherNodes = (Da.TimelineModule.IsCollapsedChoice.NodesInSetsAreCollapsed)obj;
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(nodes.item, otherNodes.item);
                }
                return true;
            }

            /// <summary>
            /// A null argument, or one that is not an IsCollapsedChoice, gives false; otherwise the
            /// typed overload decides.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as Da.TimelineModule.IsCollapsedChoice;
                if (other == null)
                {
                    return false;
                }
                return this.Equals(other);
            }

            /// <summary>
            /// The case classes for the two data-free cases are internal and are reached only
            /// through the shared instances.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            internal class _NothingIsCollapsed : Da.TimelineModule.IsCollapsedChoice
            {
                [DebuggerNonUserCode]
                internal _NothingIsCollapsed()
                {
                }
            }

            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            internal class _EveryRevisionNodeIsCollapsed : Da.TimelineModule.IsCollapsedChoice
            {
                [DebuggerNonUserCode]
                internal _EveryRevisionNodeIsCollapsed()
                {
                }
            }

            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class NodesInSetsAreCollapsed : Da.TimelineModule.IsCollapsedChoice
            {
                /// <summary>
                /// item is readonly and exposed only through the Item getter, so the reference is
                /// fixed after construction; hashing and equality read it on every call.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly CollapsedNodeSets<HashSet<ValueTuple<int, SyntheticEventKind>>, HashSet<int>, HashSet<int>> item;

                [DebuggerNonUserCode]
                internal NodesInSetsAreCollapsed(CollapsedNodeSets<HashSet<ValueTuple<int, SyntheticEventKind>>, HashSet<int>, HashSet<int>> item) => this.item = item;

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                public CollapsedNodeSets<HashSet<ValueTuple<int, SyntheticEventKind>>, HashSet<int>, HashSet<int>> Item
                {
                    [DebuggerNonUserCode]
                    get => this.item;
                }
            }
        }
    }
}

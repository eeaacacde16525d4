/*
 * Defines three data types for schedule calculation that follow F# record and union conventions,
 * so F# code can print, compare and hash them as it would its own types. ScheduleSnapshot holds a
 * project's per-item tables, mostly TypedIndexArray columns for WBS nodes, calendars, activities
 * and relationships, plus a suspend/resume dictionary and an alapActivities array. Its equality
 * and hashing check a few leading fields inline and pass the rest to helper functions on Types.
 * ForwardPassMode is a two-case union of fixed instances told apart only by an integer tag, which
 * alone drives its equality, ordering, hashing and printing. ScheduleInputs bundles the tables a
 * calculation works from with a few settable fields, including the current ForwardPassMode, and
 * folds all eighteen fields into its hash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using UtilFs;
using UtilFs.Collections;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using Primavera;
using Da;

namespace Da
{
    #region Types

    public static partial class Types
    {
        #region ScheduleSnapshot
        /// <summary>Represents a snapshot of a schedule.</summary>
        public sealed partial class ScheduleSnapshot : IEquatable<ScheduleSnapshot>, IStructuralEquatable
        {
            /// <summary>
            /// Stores every argument as given, with no null checks and no check that the activity
            /// or relationship tables have matching lengths. The Dictionary and int[] arguments are
            /// reference types, so the snapshot shares them with the caller, and later changes made
            /// through the caller's references show through the snapshot.
            /// </summary>
            public ScheduleSnapshot(int projectId, ProjectInfo xerProject, int dataDate, FSharpValueOption<int> xerProjectFinish,
                TypedIndexArray<bool> wbsNodeExists, TypedIndexArray<int> wbsNodeName,
                TypedIndexArray<UnifiedCalendarVersion> calendarVersion,
                TypedIndexArray<bool> activityExists, TypedIndexArray<int> activityCalendarId, TypedIndexArray<ActivityType> activityType,
                TypedIndexArray<ActivityConstraint> activityConstraint, TypedIndexArray<int> activityCalculationConstraint,
                TypedIndexArray<int> activityRemainingDuration, TypedIndexArray<int> activityActualStart,
                TypedIndexArray<int> activityActualFinish, TypedIndexArray<int> activityWbsNode, TypedIndexArray<int> activityName,
                Dictionary<int, (int, int)> activitySuspendResume, int[] alapActivities,
                TypedIndexArray<bool> relationshipExists, TypedIndexArray<int> relationshipLag)
            {
                this.projectId = projectId;
                this.dataDate = dataDate;
                this.xerProject = xerProject;
                this.xerProjectFinish = xerProjectFinish;

                this.wbsNodeExists = wbsNodeExists;
                this.wbsNodeName = wbsNodeName;
                this.calendarVersion = calendarVersion;

                this.activityExists = activityExists;
                this.activityCalendarId = activityCalendarId;
                this.activityType = activityType;
                this.activityConstraint = activityConstraint;
                this.activityCalculationConstraint = activityCalculationConstraint;
                this.activityRemainingDuration = activityRemainingDuration;
                this.activityActualStart = activityActualStart;
                this.activityActualFinish = activityActualFinish;
                this.activityWbsNode = activityWbsNode;
                this.activityName = activityName;
                this.activitySuspendResume = activitySuspendResume;
                this.alapActivities = alapActivities;

                this.relationshipExists = relationshipExists;
                this.relationshipLag = relationshipLag;
            }

            /// <summary>
            /// Formats with the F# structured printer under "%+A", which walks the contents, so the
            /// text grows with the size of the tables.
            /// </summary>
            public override string ToString() =>
                ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ScheduleSnapshot, string>, Unit, string, string, ScheduleSnapshot>("%+A")).Invoke(this);

            #region Equality
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this == null) return 0;
                // The whole hash comes from Types.hashScheduleSnapshot, with comp passed through
                // so that helper can hash the fields with it.
                return Types.hashScheduleSnapshot(comp, this, null);
            }
            /// <summary>
            /// Uses the F# generic equality comparer, so a plain GetHashCode call goes through the
            /// same path that F# hashing of a snapshot takes.
            /// </summary>
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public Boolean Equals(System.Object obj, System.Collections.IEqualityComparer comp)
            {
                if (this == null) return obj == null;
                else if (obj is ScheduleSnapshot other)
                {
                    // Comparison stops at the first mismatch: projectId, xerProject, dataDate,
                    // xerProjectFinish and wbsNodeExists are checked here in that order, and only
                    // if all match does Types.equalsScheduleSnapshotFromWbsNodeName compare the
                    // remaining fields.
                    return this.projectId == other.projectId
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.xerProject, other.xerProject)
                        && this.dataDate == other.dataDate
                        && this.xerProjectFinish.Equals(other.xerProjectFinish, comp)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.wbsNodeExists, other.wbsNodeExists)
                        && Types.equalsScheduleSnapshotFromWbsNodeName(this, other, comp, null);
                }
                else return false;
            }
            public Boolean Equals(ScheduleSnapshot obj)
            {
                if (this == null) return obj == null;
                else if (obj != null)
                {
                    // The typed overload compares xerProject with F# ER equality, under which NaN
                    // equals NaN, and hands dataDate and everything after it to
                    // Types.equalsScheduleSnapshotFromDataDate.
                    return this.projectId == obj.projectId
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.xerProject, obj.xerProject)
                        && Types.equalsScheduleSnapshotFromDataDate(this, obj, null);
                }
                else return false;
            }
            public override sealed Boolean Equals(System.Object obj)
            {
                // Through "as", a null or non-snapshot argument becomes null, and the typed
                // overload returns false for a null argument.
                return this.Equals(obj as ScheduleSnapshot);
            }
            #endregion
        }
        #endregion


        #region ForwardPassMode
        /// <summary>Represents a forward pass calculation scheme.</summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [RequireQualifiedAccess]
        public sealed class ForwardPassMode : IEquatable<ForwardPassMode>, System.Collections.IStructuralEquatable, IComparable<ForwardPassMode>, IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Holds 0 for P6 and 1 for SDA. Every equality, ordering, hashing and ToString member
            /// reads only this value.
            /// </summary>
            internal readonly int _tag;

            /// <summary>
            /// Because the constructor is internal, code outside this assembly can only reach the
            /// cached instances exposed by P6 and SDA.
            /// </summary>
            internal ForwardPassMode(int tag)
            {
                this._tag = tag;
            }

            /// <summary>
            /// Cached instance that P6 returns on every access, so each P6 obtained through the
            /// property is the same object.
            /// </summary>
            internal static readonly Da.Types.ForwardPassMode _unique_P6 = new Da.Types.ForwardPassMode(0);

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static Da.Types.ForwardPassMode P6 => _unique_P6;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsP6 => Tag == 0;
            internal static readonly Da.Types.ForwardPassMode _unique_SDA = new Da.Types.ForwardPassMode(1);

            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static Da.Types.ForwardPassMode SDA => _unique_SDA;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsSDA => Tag == 1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag => _tag;

            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // Supplies the text for the class's DebuggerDisplay attribute, formatted by the F#
                // structured printer.
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Da.Types.ForwardPassMode, string>, Unit, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Any tag other than 0 prints as "SDA". P6 gives "P6" and SDA gives "SDA".
            /// </summary>
            public override string ToString() => IsP6 ? "P6" : "SDA";

            #region Equality
            public int CompareTo(ForwardPassMode obj)
            {
                if (this == null)
                {
                    return (obj == null) ? 0 : -1;
                }
                else if (obj == null)
                {
                    return 1;
                }
                int thisTag = _tag;
                int otherTag = obj._tag;
                // Orders by tag, so P6 sorts before SDA. P6.CompareTo(SDA) compares 0 with 1 and
                // returns -1, SDA.CompareTo(P6) returns 1, and equal tags return 0. A null
                // argument returned 1 above, so null sorts first.
                return (thisTag == otherTag) ? 0 : ((thisTag <= otherTag) ? (-1) : 1);
            }

            public int CompareTo(object obj)
            {
                // The cast throws InvalidCastException for an argument that is not a
                // ForwardPassMode. Null passes through and compares as lower than this instance.
                return CompareTo((ForwardPassMode)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                // The cast runs before the null checks, so a wrong type throws even here. comp is
                // never used because the tags are compared directly.
                ForwardPassMode other = (ForwardPassMode)obj;
                if (this == null)
                {
                    return (obj == null) ? 0 : (-1);
                }
                else if (obj == null)
                {
                    return 1;
                }

                int thisTag = _tag;
                int otherTag = other._tag;
                return (thisTag == otherTag) ? 0 : ((thisTag < otherTag) ? -1 : 1);
            }
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this == null) return 0;
                int tag = _tag;
                // comp is ignored and the hash depends only on the tag. Tag 0 gives 0; tag 1 gives
                // 1 * -1640531527 + ((1 << 6) + (1 >> 2)) = -1640531527 + 64 = -1640531463, so the
                // two cases hash differently.
                return tag * -1640531527 + ((tag << 6) + (tag >> 2));
            }
            public override sealed int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            public bool Equals(Object obj, IEqualityComparer comp)
            {
                if (this == null) return obj == null;
                if (obj is ForwardPassMode unionCase)
                {
                    // Two instances with the same tag count as equal even if they are different
                    // objects, which matches the tag-only hash above.
                    return _tag == unionCase._tag;
                }
                else { return false; }
            }
            public Boolean Equals(ForwardPassMode obj)
            {
                if (this == null) return obj == null;
                if (obj != null)
                {
                    return _tag == obj._tag;
                }
                else { return false; }
            }
            public override sealed Boolean Equals(Object obj)
            {
                return Equals(obj as ForwardPassMode);
            }
            #endregion

        }
        #endregion

        #region ScheduleInputs
        /// <summary>Represents auxiliary data needed for schedule calculations.
        /// Built from <see cref="ScheduleSnapshot"/>.
        /// </summary>
        /// <typeparam name="TProcessedCalendar">The type to represent a processed calendar.</typeparam>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed partial class ScheduleInputs<TProcessedCalendar> : IEquatable<ScheduleInputs<TProcessedCalendar>>, System.Collections.IStructuralEquatable
        {

            /// <summary>
            /// dataDate, structure, topoSortedActivityIds, activeActivityOffset and
            /// currentForwardPassMode have setters, while the other fields are get-only. Assigning
            /// a settable field changes GetHashCode, so an instance used as a key in a hashed
            /// collection should keep those fields fixed while it is stored there.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int dataDate { get; set; }

            /// <summary>
            /// The Field index in each CompilationMapping gives F# reflection and %A printing the
            /// record's field order, so these numbers must stay unique and in sequence.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public TypedIndexArray<ActivityParameters> activities { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public TypedIndexArray<int> activityNames { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public TypedIndexArray<int> activityWbsNodes { get; }
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public TypedIndexArray<ActivityConstraint> activityConstraints { get; }
            /// <summary>
            /// The element names suspend and resume only make reading easier. The constructor takes
            /// an unnamed (int, int) dictionary, and C# converts between the two because tuple
            /// names are not part of the type.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public Dictionary<int, (int suspend, int resume)> activitySuspendResumeDates { get; }
            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public TypedIndexArray<TProcessedCalendar> calendars { get; }
            [CompilationMapping(SourceConstructFlags.Field, 7)]
            public TypedIndexArray<UnifiedCalendarVersion> calendarVersions { get; }
            [CompilationMapping(SourceConstructFlags.Field, 8)]
            public TypedIndexArray<RelationshipParameters> predecessorRelationships { get; }
            /// <summary>
            /// This is a plain array indexed by int, unlike predecessorRelationships, which is a
            /// TypedIndexArray.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 9)]
            public RelationshipParameters[] successorRelationships { get; }
            [CompilationMapping(SourceConstructFlags.Field, 10)]
            public TypedIndexArray<int> lags { get; }
            [CompilationMapping(SourceConstructFlags.Field, 11)]
            public TypedIndexArray<int> remLags { get; }
            [CompilationMapping(SourceConstructFlags.Field, 12)]
            public TypedIndexArray<int> wbsNodeNames { get; }
            [CompilationMapping(SourceConstructFlags.Field, 13)]
            public int structure { get; set; }
            [CompilationMapping(SourceConstructFlags.Field, 14)]
            public int[] topoSortedActivityIds { get; set; }
            /// <summary>
            /// The property has no setter, but the List itself is mutable, so its contents can
            /// change without the reference changing.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 15)]
            public List<int> topoSortedAlapActivityIds { get; }

            [CompilationMapping(SourceConstructFlags.Field, 16)]
            public int activeActivityOffset { get; set; }

            /// <summary>
            /// Settable, so the forward pass mode can be switched between P6 and SDA without
            /// rebuilding any of the tables.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 17)]
            public ForwardPassMode currentForwardPassMode { get; set; }

            /// <summary>
            /// Assigns all eighteen fields directly, with no validation. The arrays, the List and
            /// the Dictionary remain shared with the caller.
            /// </summary>
            public ScheduleInputs(int dataDate, TypedIndexArray<ActivityParameters> activities,
                TypedIndexArray<int> activityNames, TypedIndexArray<int> activityWbsNodes,
                TypedIndexArray<ActivityConstraint> activityConstraints, Dictionary<int, (int, int)> activitySuspendResumeDates,
                TypedIndexArray<TProcessedCalendar> calendars, TypedIndexArray<UnifiedCalendarVersion> calendarVersions,
                TypedIndexArray<RelationshipParameters> predecessorRelationships, RelationshipParameters[] successorRelationships,
                TypedIndexArray<int> lags, TypedIndexArray<int> remLags, TypedIndexArray<int> wbsNodeNames,
                int structure, int[] topoSortedActivityIds, List<int> topoSortedAlapActivityIds,
                int activeActivityOffset, ForwardPassMode currentForwardPassMode)
            {
                this.dataDate = dataDate;
                this.activities = activities;
                this.activityNames = activityNames;
                this.activityWbsNodes = activityWbsNodes;
                this.activityConstraints = activityConstraints;
                this.activitySuspendResumeDates = activitySuspendResumeDates;
                this.calendars = calendars;
                this.calendarVersions = calendarVersions;
                this.predecessorRelationships = predecessorRelationships;
                this.successorRelationships = successorRelationships;
                this.lags = lags;
                this.remLags = remLags;
                this.wbsNodeNames = wbsNodeNames;
                this.structure = structure;
                this.topoSortedActivityIds = topoSortedActivityIds;
                this.topoSortedAlapActivityIds = topoSortedAlapActivityIds;
                this.activeActivityOffset = activeActivityOffset;
                this.currentForwardPassMode = currentForwardPassMode;
            }

            /// <summary>
            /// Uses the same F# "%+A" structured printer as ScheduleSnapshot, so the output lists
            /// every field, tables included.
            /// </summary>
            public override string ToString() =>
                ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ScheduleInputs<TProcessedCalendar>, string>, Unit, string, string, ScheduleInputs<TProcessedCalendar>>("%+A")).Invoke(this);

            #region Equality
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this == null)
                {
                    return 0;
                }
                // Fields are folded in reverse declaration order, from currentForwardPassMode down
                // to dataDate, and each step computes -1640531527 + (fieldHash + (hash << 6) +
                // (hash >> 2)). Starting from 0 with P6, whose hash is 0, the first step gives
                // -1640531527. currentForwardPassMode must be non-null here, or the
                // GetHashCode(comp) call throws NullReferenceException.
                int hash = 0;
                hash = -1640531527 + (currentForwardPassMode.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (activeActivityOffset + ((hash << 6) + (hash >> 2)));
                // Reference-typed fields are hashed by F# GenericHashWithComparerIntrinsic with
                // comp, so F# arrays and collections hash by their contents under F# rules rather
                // than by reference.
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, topoSortedAlapActivityIds) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, topoSortedActivityIds) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (structure + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, wbsNodeNames) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, remLags) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, lags) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, successorRelationships) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, predecessorRelationships) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, calendarVersions) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, calendars) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, activitySuspendResumeDates) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, activityConstraints) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, activityWbsNodes) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, activityNames) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, activities) + ((hash << 6) + (hash >> 2)));
                // dataDate is mixed in last, and its step's result is returned directly instead of
                // being stored back into hash.
                return -1640531527 + (dataDate + ((hash << 6) + (hash >> 2)));
            }
            /// <summary>
            /// Uses the F# generic equality comparer, so a plain GetHashCode call follows the same
            /// field fold as F# structural hashing.
            /// </summary>
            public override sealed int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            #endregion
        }
        #endregion
    }
    #endregion
}

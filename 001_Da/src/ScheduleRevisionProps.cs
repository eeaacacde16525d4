/*
 * Wraps one annotated schedule revision together with the properties of the thing it changed, and
 * flattens that pair into fixed columns for tabular output. The record is ordered, hashed and
 * compared by value, looking at revision first and targetProps second. Column0 to Column5 pick a
 * number for each kind of revision and give Int32.MinValue wherever a column does not apply. Code,
 * Name and the Pred, Succ and RelType properties read text from whichever target case is present
 * and give null for every other case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace Da
{
  /// <summary>
  /// An immutable pair whose equality, ordering and hash all come from its two fields. This lets
  /// instances be sorted, deduplicated or used as dictionary keys.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class ScheduleRevisionProps : IEquatable<ScheduleRevisionProps>, IStructuralEquatable,
                                              IComparable<ScheduleRevisionProps>, IComparable, IStructuralComparable
  {
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public AnnotatedSyntheticEvent revision { get; }
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public RevisionTargetProps targetProps  { get; }

    public ScheduleRevisionProps(AnnotatedSyntheticEvent revision,
                                 RevisionTargetProps     targetProps)
    {
      this.revision    = revision;
      this.targetProps = targetProps;
    }

    /// <summary>
    /// The "%+A" format prints the record through F# structured formatting, so the output shows
    /// both fields with their union cases.
    /// </summary>
    public override string ToString()
      => ExtraTopLevelOperators.PrintFormatToString(
           new PrintfFormat<FSharpFunc<ScheduleRevisionProps, string>, Unit, string, string, ScheduleRevisionProps>("%+A"))
         .Invoke(this);

    /// <summary>
    /// Orders by revision first, using the generic comparer, and compares targetProps only when the
    /// revisions tie. A null argument sorts before any instance, so x.CompareTo(null) returns 1.
    /// </summary>
    public int CompareTo(ScheduleRevisionProps obj)
    {
      if (this is null) {
        if (obj is null) return 0; else return -1;
      } else if (obj is null) {
        return 1;
      } else {
        var cmp = revision.CompareTo(obj.revision, LanguagePrimitives.GenericComparer);
        if (cmp != 0) {
          return cmp;
        } else {
          cmp = targetProps.CompareTo(obj.targetProps, LanguagePrimitives.GenericComparer);
          return cmp;
        }
      }
    }

    /// <summary>
    /// The cast throws InvalidCastException for any other type. A null argument casts to null and
    /// yields 1.
    /// </summary>
    public int CompareTo(object obj)
    {
      var obj_ = (ScheduleRevisionProps) obj;
      return CompareTo(obj_);
    }

    /// <summary>
    /// Follows the same order as CompareTo(ScheduleRevisionProps), but passes the caller's comparer
    /// down to both fields so that custom structural comparison reaches nested values.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
      var obj_ = (ScheduleRevisionProps) obj;
      if (this is null) {
        if (obj_ is null) return 0; else return -1;
      } else if (obj_ is null) {
        return 1;
      } else {
        var cmp = revision.CompareTo(obj_.revision, comp);
        if (cmp != 0) {
          return cmp;
        } else {
          cmp = targetProps.CompareTo(obj_.targetProps, comp);
          return cmp;
        }
      }
    }

    /// <summary>
    /// Mixes targetProps first and then revision. Each step adds the field hash to the constant and
    /// to shifted copies of the running value. With hash = 0, the first step leaves the constant
    /// plus the targetProps hash, and the second step folds that result into the revision hash.
    /// Swapping the field order would therefore change every hash.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      if (this is null) {
        return 0;
      } else {
        var hash = 0;
        hash = (-1640531527) + (targetProps.GetHashCode(comp) + ((hash<<6) + (hash>>2)));
        hash = (-1640531527) + (revision.GetHashCode(comp) + ((hash<<6) + (hash>>2)));
        return hash;
      }
    }

    /// <summary>
    /// Uses the generic equality comparer so that this hash stays consistent with Equals(object),
    /// which compares both fields structurally.
    /// </summary>
    public sealed override int GetHashCode ()
      => this.GetHashCode (LanguagePrimitives.GenericEqualityComparer);

    /// <summary>
    /// Gives false for any object that is not a ScheduleRevisionProps. Otherwise both fields must
    /// be equal under the given comparer, and the revision check short-circuits the targetProps
    /// check.
    /// </summary>
    public bool Equals (object obj, IEqualityComparer comp)
    {
      if (this is null) {
        return (obj is null);
      } else {
        if (obj is ScheduleRevisionProps obj_) {
          return revision.Equals(obj_.revision, comp) 
            && targetProps.Equals (obj_.targetProps, comp)
            ;
        }
        else return false;
      }
    }

    /// <summary>
    /// The first numeric column. For structure changes and inversions it is numAddedActs, read from
    /// a StructureChange target; any other target throws. A calendar edit gives numActivitiesAfter,
    /// and the remaining listed revision kinds give beforeFloat. For example, a lag change with
    /// beforeFloat 5 gives 5 here. Unlisted kinds give Int32.MinValue.
    /// </summary>
    public int Column0 =>
        revision is AnnotatedSyntheticEvent.AnnotatedStructureChanged
          || revision is AnnotatedSyntheticEvent.AnnotatedStructureInverted
          ? (targetProps is RevisionTargetProps.StructureChange structureChange
              ? structureChange.item.numAddedActs
              : throw new Exception("impossible"))
          : revision is AnnotatedSyntheticEvent.AnnotatedCalendarEdited calendarEdited
              ? calendarEdited.item.numActivitiesAfter
          : revision is AnnotatedSyntheticEvent.AnnotatedCalendarReassigned calendarReassigned
              ? calendarReassigned.item.beforeFloat
          : revision is AnnotatedSyntheticEvent.AnnotatedActivityTypeChanged activityTypeChanged
              ? activityTypeChanged.item.beforeFloat
          : revision is AnnotatedSyntheticEvent.AnnotatedConstraintChanged constraintChanged
              ? constraintChanged.item.beforeFloat
          : revision is AnnotatedSyntheticEvent.AnnotatedActualStartImproperlyChanged actualStartChanged
              ? actualStartChanged.item.beforeFloat
          : revision is AnnotatedSyntheticEvent.AnnotatedActualFinishImproperlyChanged actualFinishChanged
              ? actualFinishChanged.item.beforeFloat
          : revision is AnnotatedSyntheticEvent.AnnotatedForecastDurationChanged forecastDurationChanged
              ? forecastDurationChanged.item.beforeFloat
          : revision is AnnotatedSyntheticEvent.AnnotatedSuspendResumeChanged suspendResumeChanged
              ? suspendResumeChanged.item.beforeFloat
          : revision is AnnotatedSyntheticEvent.AnnotatedActivityWbsNodeChanged activityWbsNodeChanged
              ? activityWbsNodeChanged.item.beforeFloat
          : revision is AnnotatedSyntheticEvent.AnnotatedActivityNameChanged activityNameChanged
              ? activityNameChanged.item.beforeFloat
          : revision is AnnotatedSyntheticEvent.AnnotatedLagChanged lagChanged
              ? lagChanged.item.beforeFloat
              : Int32.MinValue
        ;

    /// <summary>
    /// The counterpart of Column0. Structure events give numRemovedActs and most other kinds give
    /// afterFloat, so that same lag change with afterFloat 3 gives 3. A calendar edit has no second
    /// value and gives Int32.MinValue.
    /// </summary>
    public int Column1 =>
        revision is AnnotatedSyntheticEvent.AnnotatedStructureChanged
          || revision is AnnotatedSyntheticEvent.AnnotatedStructureInverted
          ? (targetProps is RevisionTargetProps.StructureChange structureChange
              ? structureChange.item.numRemovedActs
              : throw new Exception("impossible"))
          : revision is AnnotatedSyntheticEvent.AnnotatedCalendarEdited
              ? Int32.MinValue
          : revision is AnnotatedSyntheticEvent.AnnotatedCalendarReassigned calendarReassigned
              ? calendarReassigned.item.afterFloat
          : revision is AnnotatedSyntheticEvent.AnnotatedActivityTypeChanged activityTypeChanged
              ? activityTypeChanged.item.afterFloat
          : revision is AnnotatedSyntheticEvent.AnnotatedConstraintChanged constraintChanged
              ? constraintChanged.item.afterFloat
          : revision is AnnotatedSyntheticEvent.AnnotatedActualStartImproperlyChanged actualStartChanged
              ? actualStartChanged.item.afterFloat
          : revision is AnnotatedSyntheticEvent.AnnotatedActualFinishImproperlyChanged actualFinishChanged
              ? actualFinishChanged.item.afterFloat
          : revision is AnnotatedSyntheticEvent.AnnotatedForecastDurationChanged forecastDurationChanged
              ? forecastDurationChanged.item.afterFloat
          : revision is AnnotatedSyntheticEvent.AnnotatedSuspendResumeChanged suspendResumeChanged
              ? suspendResumeChanged.item.afterFloat
          : revision is AnnotatedSyntheticEvent.AnnotatedActivityWbsNodeChanged activityWbsNodeChanged
              ? activityWbsNodeChanged.item.afterFloat
          : revision is AnnotatedSyntheticEvent.AnnotatedActivityNameChanged activityNameChanged
              ? activityNameChanged.item.afterFloat
          : revision is AnnotatedSyntheticEvent.AnnotatedLagChanged lagChanged
              ? lagChanged.item.afterFloat
              : Int32.MinValue
        ;

    /// <summary>
    /// Structure events give numAddedRels. Forecast duration changes and lag changes instead give
    /// the difference of two fields on the wrapped event: ann minus anm, and aod minus aoc. If aod
    /// is 7 and aoc is 4, the value is 3.
    /// </summary>
    public int Column2 =>
        revision is AnnotatedSyntheticEvent.AnnotatedStructureChanged
          || revision is AnnotatedSyntheticEvent.AnnotatedStructureInverted
          ? (targetProps is RevisionTargetProps.StructureChange structureChange
              ? structureChange.item.numAddedRels
              : throw new Exception("impossible"))
          : revision is AnnotatedSyntheticEvent.AnnotatedForecastDurationChanged forecastDurationChanged
              ? forecastDurationChanged.item.@event.ann - forecastDurationChanged.item.@event.anm
          : revision is AnnotatedSyntheticEvent.AnnotatedLagChanged lagChanged
              ? lagChanged.item.@event.aod - lagChanged.item.@event.aoc
              : Int32.MinValue
        ;

    /// <summary>
    /// Only structure events fill this column, with numRemovedRels. Every other revision gives
    /// Int32.MinValue.
    /// </summary>
    public int Column3 =>
        revision is AnnotatedSyntheticEvent.AnnotatedStructureChanged
          || revision is AnnotatedSyntheticEvent.AnnotatedStructureInverted
          ? (targetProps is RevisionTargetProps.StructureChange structureChange
              ? structureChange.item.numRemovedRels
              : throw new Exception("impossible"))
          : Int32.MinValue
        ;

    /// <summary>
    /// The before float for structure events only. The other kinds already report their before
    /// float in Column0, so here they give Int32.MinValue.
    /// </summary>
    public int Column4 =>
        revision is AnnotatedSyntheticEvent.AnnotatedStructureChanged structureChanged
          ? structureChanged.item.beforeFloat
        : revision is AnnotatedSyntheticEvent.AnnotatedStructureInverted structureInverted
          ? structureInverted.item.beforeFloat
          : Int32.MinValue
        ;

    /// <summary>
    /// The after float for structure events, matching Column4. All other revisions give
    /// Int32.MinValue.
    /// </summary>
    public int Column5 =>
        revision is AnnotatedSyntheticEvent.AnnotatedStructureChanged structureChanged
          ? structureChanged.item.afterFloat
        : revision is AnnotatedSyntheticEvent.AnnotatedStructureInverted structureInverted
          ? structureInverted.item.afterFloat
          : Int32.MinValue
        ;

    /// <summary>
    /// Only activity and WBS node targets carry a code. Calendar and relationship targets, and any
    /// other case, give null.
    /// </summary>
    public string Code =>
        targetProps is RevisionTargetProps.Activity activity
          ? activity.item.code
      : targetProps is RevisionTargetProps.WbsNode wbsNode
          ? wbsNode.item.code
        : (string)null;

    /// <summary>
    /// Activity, calendar and WBS node targets carry a name. Relationship targets give null here
    /// and expose PredName and SuccName instead.
    /// </summary>
    public string Name =>
        targetProps is RevisionTargetProps.Activity activity
          ? activity.item.name
      : targetProps is RevisionTargetProps.Calendar calendar
          ? calendar.item.name
      : targetProps is RevisionTargetProps.WbsNode wbsNode
          ? wbsNode.item.name
        : (string)null;

    /// <summary>
    /// This and the following properties through RelType read from a Relationship target only and
    /// give null for every other case. Callers can therefore test for null to tell whether a row
    /// describes a relationship.
    /// </summary>
    public string PredCode =>
        targetProps is RevisionTargetProps.Relationship relationship
        ? relationship.item.predCode
        : (string)null;

    public string PredName =>
        targetProps is RevisionTargetProps.Relationship relationship
        ? relationship.item.predName
        : (string)null;

    public string SuccCode =>
        targetProps is RevisionTargetProps.Relationship relationship
        ? relationship.item.succCode
        : (string)null;

    public string SuccName =>
        targetProps is RevisionTargetProps.Relationship relationship
        ? relationship.item.succName
        : (string)null;


    public string RelType =>
        targetProps is RevisionTargetProps.Relationship relationship
        ? relationship.item.relType
        : (string)null;

    /// <summary>
    /// Typed equality uses each field's own Equals, with no comparer. It agrees with Equals(object,
    /// IEqualityComparer) when that method is given the default structural comparer.
    /// </summary>
    public bool Equals(ScheduleRevisionProps obj)
    {
      if (this is null) {
        return obj is null;
      }
      else if (obj is null) {
        return false;
      }
      else {
        return revision.Equals(obj.revision) && targetProps.Equals(obj.targetProps);
      }
    }

    /// <summary>
    /// Anything that is not a ScheduleRevisionProps, including null, is unequal. Matching objects
    /// go on to the typed Equals.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      if (obj is ScheduleRevisionProps obj_) {
        return Equals(obj_);
      }
      else return false;
    }
  }
}

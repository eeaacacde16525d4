/*
 * Holds the records that carry a delay-calculation run from stage to stage, each later record
 * referencing the one before it. DiffedDataset wraps a UnifiedDataset, and
 * StructureAnalyzedDataset holds both a DiffedDataset and its own UnifiedDataset reference.
 * Equality and hashing therefore recurse down that chain. Every record has value semantics: the
 * typed Equals compares fields in declaration order and stops at the first mismatch, while the
 * comparer overloads and GetHashCode walk the same fields with a supplied IEqualityComparer.
 * Properties expose getters only, but arrays handed to a constructor are stored by reference, so
 * the record reflects any later change to them.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Da 
{
  public static partial class DelayCalculation
  {
    /// <summary>
    /// Record pairing each snapshot that was to be loaded with the failure it hit. Its equality and
    /// hash depend only on the contents of that one array.
    /// </summary>
    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class LoadFailureInfo : global::System.IEquatable<LoadFailureInfo>, global::System.Collections.IStructuralEquatable
    {
      /// <summary>
      /// Backing array of (snapshot, failure) tuples. It is the only state, so equality and the
      /// hash depend on it alone.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::System.Tuple<SnapshotToLoad, LoadFailure>[] _problemsByProject;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public global::System.Tuple<SnapshotToLoad, LoadFailure>[] problemsByProject { get { return this._problemsByProject; } }

      /// <summary>
      /// Stores the caller's array reference without copying. Changing an element afterwards
      /// changes this record's Equals and GetHashCode results, so such a record should not be
      /// mutated while it is a dictionary key.
      /// </summary>
      public LoadFailureInfo(global::System.Tuple<SnapshotToLoad, LoadFailure>[] problemsByProject) {
        this._problemsByProject = problemsByProject;
      }

      /// <summary>
      /// Formats the whole record through F# "%+A" structured printing, so the text includes every
      /// tuple in the array. Output length and cost grow with the number of failures.
      /// </summary>
      public override string ToString() {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<LoadFailureInfo, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<LoadFailureInfo, string>, global::Microsoft.FSharp.Core.Unit, string, string, LoadFailureInfo>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Hashes the array through F# generic hashing with the given comparer, which treats arrays
      /// structurally rather than by reference. Two records holding different array instances with
      /// equal contents therefore hash alike.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "0#", Justification = "Parameter named 'comp' for backwards compatibility. A more appropriate name is 'comparer'")]
      public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
        if (this != null) {
          int hash = 0;
          // Same mixing step as the other records: a fixed constant plus the field hash plus the
          // previous hash shifted left by 6 and right by 2, all in unchecked int arithmetic that
          // wraps on overflow. Because hash starts at 0 the shift terms vanish here, so an array
          // hash of 10 yields -1640531527 + 10 = -1640531517.
          hash = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::System.Tuple<SnapshotToLoad, LoadFailure>[]>(comp, this._problemsByProject) + ((hash << 6) + (hash >> 2)));
          return hash;
        } else {
          return 0;
        }
      }

      /// <summary>
      /// Parameterless hash delegates to the comparer overload with the F# generic equality
      /// comparer. Dictionaries and hash sets keyed on this record and on the comparer path
      /// therefore agree.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1502:ElementMustNotBeOnASingleLine", Justification = "auto-generated")]
      public sealed override int GetHashCode() {
          return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Structural equality used when this record sits inside an F# structure compared with an
      /// explicit comparer. The comparer is passed down so nested elements are compared with the
      /// same rules.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "1#", Justification = "Parameter named 'comp' for backwards compatibility. A more appropriate name is 'comparer'")]
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0#", Justification = "Pattern match will handle null input")]
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
        if (this != null) {
          // A non-LoadFailureInfo object, or null, fails the cast and the method returns false
          // rather than throwing.
          LoadFailureInfo other = obj as LoadFailureInfo;
          if (other != null) {
            return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::System.Tuple<SnapshotToLoad, LoadFailure>[]>(comp, this._problemsByProject, other._problemsByProject);
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }

      /// <summary>
      /// Typed equality compares the arrays element by element with F# equivalence-relation
      /// semantics, where a NaN equals itself. This keeps Equals reflexive for use as a key. A null
      /// argument returns false.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1502:ElementMustNotBeOnASingleLine", Justification = "auto-generated")]
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Pattern match will handle null input")]
      public bool Equals(LoadFailureInfo obj) {
          if (this != null)
          {
              if (obj != null)
              {
                  return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.Tuple<SnapshotToLoad, LoadFailure>[]>(this._problemsByProject, obj._problemsByProject);
              }
              else
              {
                  return false;
              }
          }
          else
          {
              return obj == null;
          }
      }

      /// <summary>
      /// Routes object equality to the typed overload, so a null or foreign object gives false and
      /// a matching type gets the element-wise array comparison.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1502:ElementMustNotBeOnASingleLine", Justification = "auto-generated")]
      public sealed override bool Equals(object obj) {
          LoadFailureInfo other = obj as LoadFailureInfo;
          if (other != null) { return this.Equals(other); } else { return false; };
      }
    }

    /// <summary>
    /// Output of the loading stage: project info and schedules as typed-index arrays, a base date,
    /// a dataset id string and the stage's elapsed time. All five fields take part in equality and
    /// hashing.
    /// </summary>
    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class LoadedDataset : global::System.IEquatable<LoadedDataset>, global::System.Collections.IStructuralEquatable
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::UtilFs.Collections.TypedIndexArray<global::Primavera.ProjectInfo> _projectInfos;
      
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::UtilFs.Collections.TypedIndexArray<global::Primavera.Schedule> _schedules;
      
      /// <summary>
      /// Compared with DateTime.Equals, which compares ticks only. Two base dates with the same
      /// ticks but different Kind values count as equal.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::System.DateTime _baseDate;
      
      /// <summary>
      /// May be null; the hash maps null to 0 and equality uses ordinal String.Equals, so ids
      /// differing only in case are different datasets.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal string _datasetIdForCalloutPersistence;
      
      /// <summary>
      /// Elapsed time for this stage, included in equality. Reloading identical data with a
      /// different duration produces an unequal record.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::System.TimeSpan _time;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public global::UtilFs.Collections.TypedIndexArray<global::Primavera.ProjectInfo> projectInfos { get { return this._projectInfos; } }
      
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public global::UtilFs.Collections.TypedIndexArray<global::Primavera.Schedule> schedules { get { return this._schedules; } }
      
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public global::System.DateTime baseDate { get { return this._baseDate; } }
      
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
      public string datasetIdForCalloutPersistence { get { return this._datasetIdForCalloutPersistence; } }
      
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
      public global::System.TimeSpan time { get { return this._time; } }

      /// <summary>
      /// Stores all five arguments as given with no validation or copying. Null reference arguments
      /// are accepted here and only matter when hashing or comparing.
      /// </summary>
      public LoadedDataset(global::UtilFs.Collections.TypedIndexArray<global::Primavera.ProjectInfo> projectInfos, global::UtilFs.Collections.TypedIndexArray<global::Primavera.Schedule> schedules, global::System.DateTime baseDate, string datasetIdForCalloutPersistence, global::System.TimeSpan time) {
        this._projectInfos = projectInfos;
        this._schedules = schedules;
        this._baseDate = baseDate;
        this._datasetIdForCalloutPersistence = datasetIdForCalloutPersistence;
        this._time = time;
      }

      public override string ToString() {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<LoadedDataset, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<LoadedDataset, string>, global::Microsoft.FSharp.Core.Unit, string, string, LoadedDataset>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Mixes the fields in reverse declaration order: time, dataset id, base date, schedules,
      /// then project infos. Each step uses the constant-plus-shifts formula, so reordering the
      /// steps changes every hash value.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "0#", Justification = "Parameter named 'comp' for backwards compatibility. A more appropriate name is 'comparer'")]
      public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
        if (this != null) {
          int hash = 0;
          // First step: hash is still 0, so this reduces to the constant plus the TimeSpan hash
          // from the comparer.
          hash = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::System.TimeSpan>(comp, this._time) + ((hash << 6) + (hash >> 2)));
          int seed = -1640531527;
          // The dataset id is hashed with string.GetHashCode rather than through the comparer,
          // with null mapped to 0. On .NET 5 string hashes are randomized per process, so this
          // record's hash must not be persisted or compared across runs.
          string datasetId = this._datasetIdForCalloutPersistence;
          int datasetIdHash;
          if (datasetId != null) { datasetIdHash = datasetId.GetHashCode(); } else { datasetIdHash = 0; };
          // Mixes the id hash into the running value; a running hash of 4, for example,
          // contributes (4 << 6) + (4 >> 2) = 256 + 1 = 257 before the constant and id hash are
          // added.
          hash = seed + (datasetIdHash + ((hash << 6) + (hash >> 2)));
          // Base date goes through the comparer here although Equals uses DateTime.Equals. Both
          // depend only on the date value, so equal dates still hash alike.
          hash = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::System.DateTime>(comp, this._baseDate) + ((hash << 6) + (hash >> 2)));
          hash = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::UtilFs.Collections.TypedIndexArray<global::Primavera.Schedule>>(comp, this._schedules) + ((hash << 6) + (hash >> 2)));
          hash = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::UtilFs.Collections.TypedIndexArray<global::Primavera.ProjectInfo>>(comp, this._projectInfos) + ((hash << 6) + (hash >> 2)));
          return hash;
        } else {
          return 0;
        }
      }

      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1502:ElementMustNotBeOnASingleLine", Justification = "auto-generated")]
      public sealed override int GetHashCode() {
          return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Comparer-based equality checks project infos, schedules, base date, id and time in that
      /// order and returns false at the first difference. The later, cheaper fields are only
      /// reached when the arrays already match.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "1#", Justification = "Parameter named 'comp' for backwards compatibility. A more appropriate name is 'comparer'")]
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
        if (this != null) {
          LoadedDataset other = obj as LoadedDataset;
          if (other != null) {
            if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::UtilFs.Collections.TypedIndexArray<global::Primavera.ProjectInfo>>(comp, this._projectInfos, other._projectInfos)) {
              if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::UtilFs.Collections.TypedIndexArray<global::Primavera.Schedule>>(comp, this._schedules, other._schedules)) {
                // Base date and id bypass the comparer and use their own type equality, so a
                // custom comparer passed in has no effect on these two fields.
                if (global::System.DateTime.Equals(this._baseDate, other._baseDate)) {
                  if (global::System.String.Equals(this._datasetIdForCalloutPersistence, other._datasetIdForCalloutPersistence)) {
                    return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::System.TimeSpan>(comp, this._time, other._time);
                  } else {
                    return false;
                  }
                } else {
                  return false;
                }
              } else {
                return false;
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }

      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1502:ElementMustNotBeOnASingleLine", Justification = "auto-generated")]
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Pattern match will handle null input")]
      public bool Equals(LoadedDataset obj) {
          if (this != null)
          {
              if (obj != null)
              {
                  if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::UtilFs.Collections.TypedIndexArray<global::Primavera.ProjectInfo>>(this._projectInfos, obj._projectInfos))
                  {
                      if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::UtilFs.Collections.TypedIndexArray<global::Primavera.Schedule>>(this._schedules, obj._schedules))
                      {
                          if (global::System.DateTime.Equals(this._baseDate, obj._baseDate))
                          {
                              if (global::System.String.Equals(this._datasetIdForCalloutPersistence, obj._datasetIdForCalloutPersistence))
                              {
                                  return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.TimeSpan>(this._time, obj._time);
                              }
                              else
                              {
                                  return false;
                              }
                          }
                          else
                          {
                              return false;
                          }
                      }
                      else
                      {
                          return false;
                      }
                  }
                  else
                  {
                      return false;
                  }
              }
              else
              {
                  return false;
              }
          }
          else
          {
              return obj == null;
          }
      }

      /// <summary>
      /// Object equality defers to the typed overload, so any non-LoadedDataset argument, including
      /// null, is unequal.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1502:ElementMustNotBeOnASingleLine", Justification = "auto-generated")]
      public sealed override bool Equals(object obj) {
          LoadedDataset other = obj as LoadedDataset;
          if (other != null) { return this.Equals(other); } else { return false; };
      }
    }

    /// <summary>
    /// Unification stage output: one unified schedule parameterised by processed calendars, the
    /// per-snapshot views over it, and the stage duration.
    /// </summary>
    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class UnifiedDataset : global::System.IEquatable<UnifiedDataset>, global::System.Collections.IStructuralEquatable
    {
      /// <summary>
      /// Must be non-null for hashing and comparer-based equality, because both call methods on it
      /// directly.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Da.Types.UnifiedSchedule<global::Da.Calendars.ProcessedCalendar> _schedule;
      
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::UtilFs.Collections.TypedIndexArray<global::Da.Types.ScheduleSnapshot> _snapshots;
      
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::System.TimeSpan _time;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public global::Da.Types.UnifiedSchedule<global::Da.Calendars.ProcessedCalendar> schedule { get { return this._schedule; } }
      
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public global::UtilFs.Collections.TypedIndexArray<global::Da.Types.ScheduleSnapshot> snapshots { get { return this._snapshots; } }
      
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public global::System.TimeSpan time { get { return this._time; } }

      /// <summary>
      /// Stores the schedule, snapshot array and time by reference without validation.
      /// </summary>
      public UnifiedDataset(global::Da.Types.UnifiedSchedule<global::Da.Calendars.ProcessedCalendar> schedule, global::UtilFs.Collections.TypedIndexArray<global::Da.Types.ScheduleSnapshot> snapshots, global::System.TimeSpan time) {
        this._schedule = schedule;
        this._snapshots = snapshots;
        this._time = time;
      }

      public override string ToString() {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<UnifiedDataset, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<UnifiedDataset, string>, global::Microsoft.FSharp.Core.Unit, string, string, UnifiedDataset>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Combines time, then snapshots, then the schedule's own GetHashCode(comp), so the schedule
      /// type decides how its contents affect the hash.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "0#", Justification = "Parameter named 'comp' for backwards compatibility. A more appropriate name is 'comparer'")]
      public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
        if (this != null) {
          int hash = 0;
          hash = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::System.TimeSpan>(comp, this._time) + ((hash << 6) + (hash >> 2)));
          hash = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::UtilFs.Collections.TypedIndexArray<global::Da.Types.ScheduleSnapshot>>(comp, this._snapshots) + ((hash << 6) + (hash >> 2)));
          // Calls the schedule's comparer hash directly; a null schedule throws
          // NullReferenceException here instead of hashing to 0.
          hash = -1640531527 + (this._schedule.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
          return hash;
        } else {
          return 0;
        }
      }

      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1502:ElementMustNotBeOnASingleLine", Justification = "auto-generated")]
      public sealed override int GetHashCode() {
          return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Compares schedule, snapshots, then time, passing the comparer through to every level, and
      /// stops at the first mismatch.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "1#", Justification = "Parameter named 'comp' for backwards compatibility. A more appropriate name is 'comparer'")]
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
        if (this != null) {
          UnifiedDataset other = obj as UnifiedDataset;
          if (other != null) {
            global::Da.Types.UnifiedSchedule<global::Da.Calendars.ProcessedCalendar> thisSchedule = this._schedule;
            global::Da.Types.UnifiedSchedule<global::Da.Calendars.ProcessedCalendar> otherSchedule = other._schedule;
            // The schedule is compared through its own structural Equals with the comparer. A null
            // schedule on this side throws, while a null on the other side is left to that method
            // to handle.
            if (thisSchedule.Equals((object)otherSchedule, comp)) {
              if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::UtilFs.Collections.TypedIndexArray<global::Da.Types.ScheduleSnapshot>>(comp, this._snapshots, other._snapshots)) {
                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::System.TimeSpan>(comp, this._time, other._time);
              } else {
                return false;
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }

      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1502:ElementMustNotBeOnASingleLine", Justification = "auto-generated")]
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Pattern match will handle null input")]
      public bool Equals(UnifiedDataset obj) {
          if (this != null)
          {
              if (obj != null)
              {
                  // object.Equals returns true when both schedules are null and false when only
                  // one is. Otherwise it calls the schedule's virtual Equals, so this path
                  // tolerates null schedules that the hash and comparer paths do not.
                  if (object.Equals(this._schedule, obj._schedule))
                  {
                      if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::UtilFs.Collections.TypedIndexArray<global::Da.Types.ScheduleSnapshot>>(this._snapshots, obj._snapshots))
                      {
                          return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.TimeSpan>(this._time, obj._time);
                      }
                      else
                      {
                          return false;
                      }
                  }
                  else
                  {
                      return false;
                  }
              }
              else
              {
                  return false;
              }
          }
          else
          {
              return obj == null;
          }
      }

      /// <summary>
      /// Object equality defers to the typed overload, returning false for null or other types.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1502:ElementMustNotBeOnASingleLine", Justification = "auto-generated")]
      public sealed override bool Equals(object obj) {
          UnifiedDataset other = obj as UnifiedDataset;
          if (other != null) { return this.Equals(other); } else { return false; };
      }
    }

    /// <summary>
    /// Diff stage output: the unified dataset the diffs were computed from, the per-pair snapshot
    /// diffs, and this stage's duration. Comparing two of these also compares the whole unified
    /// dataset underneath.
    /// </summary>
    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class DiffedDataset : global::System.IEquatable<DiffedDataset>, global::System.Collections.IStructuralEquatable
    {
      /// <summary>
      /// Must be non-null for hashing and for both equality overloads, since each calls a method on
      /// it directly.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal DelayCalculation.UnifiedDataset _unified;
      
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::UtilFs.Collections.TypedIndexArray<DiffedSnapshots> _diffs;
      
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::System.TimeSpan _time;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public DelayCalculation.UnifiedDataset unified { get { return this._unified; } }
      
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public global::UtilFs.Collections.TypedIndexArray<DiffedSnapshots> diffs { get { return this._diffs; } }
      
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public global::System.TimeSpan time { get { return this._time; } }

      /// <summary>
      /// Keeps the given unified dataset by reference, so it and any StructureAnalyzedDataset built
      /// later can share one instance.
      /// </summary>
      public DiffedDataset(DelayCalculation.UnifiedDataset unified, global::UtilFs.Collections.TypedIndexArray<DiffedSnapshots> diffs, global::System.TimeSpan time) {
        this._unified = unified;
        this._diffs = diffs;
        this._time = time;
      }

      public override string ToString() {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<DiffedDataset, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<DiffedDataset, string>, global::Microsoft.FSharp.Core.Unit, string, string, DiffedDataset>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Combines time, then diffs, then the unified dataset's own hash, which in turn hashes its
      /// schedule and snapshots. The cost therefore grows with the whole chain, not just the diff
      /// array.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "0#", Justification = "Parameter named 'comp' for backwards compatibility. A more appropriate name is 'comparer'")]
      public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
        if (this != null) {
          int hash = 0;
          hash = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::System.TimeSpan>(comp, this._time) + ((hash << 6) + (hash >> 2)));
          hash = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::UtilFs.Collections.TypedIndexArray<DiffedSnapshots>>(comp, this._diffs) + ((hash << 6) + (hash >> 2)));
          // Delegates to UnifiedDataset.GetHashCode(comp), so a null unified dataset or a null
          // schedule inside it throws here.
          hash = -1640531527 + (this._unified.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
          return hash;
        } else {
          return 0;
        }
      }

      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1502:ElementMustNotBeOnASingleLine", Justification = "auto-generated")]
      public sealed override int GetHashCode() {
          return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Checks the unified dataset first with the same comparer, then the diff array, then time,
      /// returning false at the first difference.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "1#", Justification = "Parameter named 'comp' for backwards compatibility. A more appropriate name is 'comparer'")]
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
        if (this != null) {
          DiffedDataset other = obj as DiffedDataset;
          if (other != null) {
            DelayCalculation.UnifiedDataset thisUnified = this._unified;
            DelayCalculation.UnifiedDataset otherUnified = other._unified;
            // Calls UnifiedDataset's comparer-based Equals, which recursively compares schedule,
            // snapshots and time before the diffs here are looked at.
            if (thisUnified.Equals((object)otherUnified, comp)) {
              if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::UtilFs.Collections.TypedIndexArray<DiffedSnapshots>>(comp, this._diffs, other._diffs)) {
                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::System.TimeSpan>(comp, this._time, other._time);
              } else {
                return false;
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }

      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1502:ElementMustNotBeOnASingleLine", Justification = "auto-generated")]
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Pattern match will handle null input")]
      public bool Equals(DiffedDataset obj) {
          if (this != null)
          {
              if (obj != null)
              {
                  // Resolves to UnifiedDataset.Equals(UnifiedDataset), which returns false when
                  // the other side's unified dataset is null; a null on this side throws.
                  if (this._unified.Equals(obj._unified))
                  {
                      if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::UtilFs.Collections.TypedIndexArray<DiffedSnapshots>>(this._diffs, obj._diffs))
                      {
                          return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.TimeSpan>(this._time, obj._time);
                      }
                      else
                      {
                          return false;
                      }
                  }
                  else
                  {
                      return false;
                  }
              }
              else
              {
                  return false;
              }
          }
          else
          {
              return obj == null;
          }
      }

      /// <summary>
      /// Object equality defers to the typed overload, returning false for null or other types.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1502:ElementMustNotBeOnASingleLine", Justification = "auto-generated")]
      public sealed override bool Equals(object obj) {
          DiffedDataset other = obj as DiffedDataset;
          if (other != null) { return this.Equals(other); } else { return false; };
      }
    }

    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed partial class StructureAnalyzedDataset : global::System.IEquatable<StructureAnalyzedDataset>, global::System.Collections.IStructuralEquatable
    {
      /// <summary>
      /// Diff stage result this analysis was built from; it already carries its own UnifiedDataset.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal DelayCalculation.DiffedDataset _diffed;
      
      /// <summary>
      /// Separate unified-dataset reference that takes part in equality and hashing on its own. Two
      /// records with the same diffed value but a different unified value are therefore unequal.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal DelayCalculation.UnifiedDataset _unified;
      
      /// <summary>
      /// Both this field and the next have the same type, so swapping them in a constructor call
      /// compiles without error and only changes results.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::UtilFs.Collections.TypedIndexArray<global::ScheduleStructure.AnalyzedStructure> _structures;
      
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::UtilFs.Collections.TypedIndexArray<global::ScheduleStructure.AnalyzedStructure> _structuresByProject;
      
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::System.TimeSpan _time;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public DelayCalculation.DiffedDataset diffed { get { return this._diffed; } }
      
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public DelayCalculation.UnifiedDataset unified { get { return this._unified; } }
      
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public global::UtilFs.Collections.TypedIndexArray<global::ScheduleStructure.AnalyzedStructure> structures { get { return this._structures; } }
      
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
      public global::UtilFs.Collections.TypedIndexArray<global::ScheduleStructure.AnalyzedStructure> structuresByProject { get { return this._structuresByProject; } }
      
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
      public global::System.TimeSpan time { get { return this._time; } }

      /// <summary>
      /// Stores all five arguments by reference without validation. The structures and
      /// structuresByProject parameters are positional and interchangeable by type, so argument
      /// order must be watched at call sites.
      /// </summary>
      public StructureAnalyzedDataset(DelayCalculation.DiffedDataset diffed, DelayCalculation.UnifiedDataset unified, global::UtilFs.Collections.TypedIndexArray<global::ScheduleStructure.AnalyzedStructure> structures, global::UtilFs.Collections.TypedIndexArray<global::ScheduleStructure.AnalyzedStructure> structuresByProject, global::System.TimeSpan time) {
        this._diffed = diffed;
        this._unified = unified;
        this._structures = structures;
        this._structuresByProject = structuresByProject;
        this._time = time;
      }

      public override string ToString() {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<StructureAnalyzedDataset, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<StructureAnalyzedDataset, string>, global::Microsoft.FSharp.Core.Unit, string, string, StructureAnalyzedDataset>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Mixes time, structuresByProject, structures, unified, then diffed, each step with the same
      /// constant-and-shift formula. The last two steps recurse through the full unified and diffed
      /// chains.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "0#", Justification = "Parameter named 'comp' for backwards compatibility. A more appropriate name is 'comparer'")]
      public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
        if (this != null) {
          int hash = 0;
          hash = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::System.TimeSpan>(comp, this._time) + ((hash << 6) + (hash >> 2)));
          hash = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::UtilFs.Collections.TypedIndexArray<global::ScheduleStructure.AnalyzedStructure>>(comp, this._structuresByProject) + ((hash << 6) + (hash >> 2)));
          hash = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::UtilFs.Collections.TypedIndexArray<global::ScheduleStructure.AnalyzedStructure>>(comp, this._structures) + ((hash << 6) + (hash >> 2)));
          hash = -1640531527 + (this._unified.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
          // Hashing diffed rehashes its own unified dataset as well, so when both references point
          // at one UnifiedDataset its hash is computed twice per call.
          hash = -1640531527 + (this._diffed.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
          return hash;
        } else {
          return 0;
        }
      }

      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1502:ElementMustNotBeOnASingleLine", Justification = "auto-generated")]
      public sealed override int GetHashCode() {
          return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Comparer-based equality walks diffed, unified, structures, structuresByProject, then time,
      /// passing the comparer down and stopping at the first mismatch.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "1#", Justification = "Parameter named 'comp' for backwards compatibility. A more appropriate name is 'comparer'")]
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
        if (this != null) {
          StructureAnalyzedDataset other = obj as StructureAnalyzedDataset;
          if (other != null) {
            DelayCalculation.DiffedDataset thisDiffed = this._diffed;
            DelayCalculation.DiffedDataset otherDiffed = other._diffed;
            // Diffed is compared first, which already compares the unified dataset inside it. The
            // next check compares this record's own unified reference as well.
            if (thisDiffed.Equals((object)otherDiffed, comp)) {
              DelayCalculation.UnifiedDataset thisUnified = this._unified;
              DelayCalculation.UnifiedDataset otherUnified = other._unified;
              if (thisUnified.Equals((object)otherUnified, comp)) {
                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::UtilFs.Collections.TypedIndexArray<global::ScheduleStructure.AnalyzedStructure>>(comp, this._structures, other._structures)) {
                  if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::UtilFs.Collections.TypedIndexArray<global::ScheduleStructure.AnalyzedStructure>>(comp, this._structuresByProject, other._structuresByProject)) {
                    return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::System.TimeSpan>(comp, this._time, other._time);
                  } else {
                    return false;
                  }
                } else {
                  return false;
                }
              } else {
                return false;
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }

      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1502:ElementMustNotBeOnASingleLine", Justification = "auto-generated")]
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Pattern match will handle null input")]
      public bool Equals(StructureAnalyzedDataset obj) {
          if (this != null)
          {
              if (obj != null)
              {
                  // Resolves to DiffedDataset.Equals(DiffedDataset); a null diffed on the argument
                  // side gives false, while a null diffed on this side throws.
                  if (this._diffed.Equals(obj._diffed))
                  {
                      if (this._unified.Equals(obj._unified))
                      {
                          if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::UtilFs.Collections.TypedIndexArray<global::ScheduleStructure.AnalyzedStructure>>(this._structures, obj._structures))
                          {
                              if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::UtilFs.Collections.TypedIndexArray<global::ScheduleStructure.AnalyzedStructure>>(this._structuresByProject, obj._structuresByProject))
                              {
                                  return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.TimeSpan>(this._time, obj._time);
                              }
                              else
                              {
                                  return false;
                              }
                          }
                          else
                          {
                              return false;
                          }
                      }
                      else
                      {
                          return false;
                      }
                  }
                  else
                  {
                      return false;
                  }
              }
              else
              {
                  return false;
              }
          }
          else
          {
              return obj == null;
          }
      }
    }
  }
}

/*
 * Packs schedule data for activities and relationships into bit fields of plain ints and bytes,
 * and groups the working buffers and pass results of a schedule calculation into record types.
 * ActivityParameters keeps a three-bit tag under a shifted integer twice (predecessor offset with
 * activity type, constraint date with constraint type) and two flags in a byte.
 * RelationshipParameters packs five flags, a two-bit relationship type and a 25-bit id into one
 * int, next to a related activity id. The static Get… builders produce the packed values that the
 * accessors decode, so bit positions in builders and accessors must change together. The buffer
 * and pass-output records hold TypedIndexArray fields and compare structurally, handing part of
 * that work to helper functions on Types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Primavera;
using UtilFs.Collections;

namespace Da
{
  public static partial class Types
  {
    public sealed partial class ActivityParameters:
      IEquatable<ActivityParameters>,
      IStructuralEquatable,
      IComparable<ActivityParameters>,
      IComparable,
      IStructuralComparable
    {
      /// <summary>
      /// Bit 64 of exists_hasSuspension holds this flag; GetExistsHasSuspension puts the exists
      /// flag at 128, and the setter changes only bit 64.
      /// </summary>
      public bool HasSuspension
      {
        get
        {
          return (this.exists_hasSuspension & 64) != 0;
        }
        set
        {
          var self = this;

          int newValue;

          if (value)
          {
            newValue = self.exists_hasSuspension | 64;
          }
          else
          {
            // 191 is 255 minus 64, so only the suspension bit is cleared and the exists bit at 128
            // survives.
            newValue = self.exists_hasSuspension & 191;
          }

          // The cast cannot lose bits: the operand came from a byte and both masks stay within
          // eight bits.
          self.exists_hasSuspension = (byte)newValue;
        }
      }
      /// <summary>
      /// int.MaxValue marks a missing actual start, so any smaller value, including a negative one,
      /// counts as started.
      /// </summary>
      public bool isStarted
      {
        get
        {
          return this.actualStart < int.MaxValue;
        }
      }
      /// <summary>
      /// As with isStarted, int.MaxValue means no actual finish.
      /// </summary>
      public bool isFinished
      {
        get
        {
          return this.actualFinish < int.MaxValue;
        }
      }

      /// <summary>
      /// Multiplication binds tighter than shift, so this is a single shift by 3 that drops the
      /// activity-type bits. The shift is arithmetic and keeps the sign: 42 yields 5.
      /// </summary>
      public int PredsOffset
      {
        get
        {
          return this.predsOffset_activityType >> 3 * 1>> 0;
        }
      }
      /// <summary>
      /// The low three bits hold the type. 42 yields 2.
      /// </summary>
      public ActivityType ActivityType
      {
        get
        {
          return unchecked((ActivityType)(this.predsOffset_activityType & 7));
        }
        set
        {
          var self = this;

          // -8 has every bit set except the low three, so the offset is kept and the old type is
          // cleared before the new type is added. The slot holds values 0 to 7.
          self.predsOffset_activityType = (self.predsOffset_activityType & -8) + unchecked((int)value);
        }
      }
      /// <summary>
      /// The low three bits of activityConstraint are the constraint type, matching
      /// GetActivityConstraint.
      /// </summary>
      public ActivityConstraintType ConstraintType
      {
        get
        {
          return unchecked((ActivityConstraintType)((activityConstraint & 7)>> 0));
        }
      }
      /// <summary>
      /// The arithmetic shift also recovers negative dates. Date -1 with type 3 packs to -5; -5
      /// &gt;&gt; 3 is -1 and -5 &amp; 7 is 3.
      /// </summary>
      public int ConstraintDate
      {
        get
        {
          return activityConstraint >> 3>> 0;
        }
      }
      /// <summary>
      /// Inverse of PredsOffset and ActivityType: offset 5 with type 2 gives (5 &lt;&lt; 3) + 2 =
      /// 42.
      /// </summary>
      public static int GetPredsOffsetActivityType(int predOffset, ActivityType activityType)
      {
        return unchecked((int)((predOffset << 3) + unchecked((int)activityType)));
      }
      /// <summary>
      /// Date 100 with constraint type 3 gives 803, which ConstraintDate decodes as 100 and
      /// ConstraintType as 3.
      /// </summary>
      public static int GetActivityConstraint(ActivityConstraintType constraintType, int date)
      {
        return unchecked((int)((date << 3) + unchecked((int)constraintType)));
      }
      /// <summary>
      /// Exists maps to 128 and suspension to 64, so both together give 192. The low six bits are
      /// always zero.
      /// </summary>
      public static byte GetExistsHasSuspension(bool exists, bool hasSuspension)
      {
        int a, b;

        if (exists)
        {
          a = 128;
        }
        else
        {
          a = 0;
        }

        if (hasSuspension)
        {
          b = 64;
        }
        else
        {
          b = 0;
        }

        return unchecked((byte)(a + b));
      }
      /// <summary>
      /// Field-by-field comparison is left to Da.Types.equalsActivityParameters, called with null
      /// as its third argument.
      /// </summary>
      public bool Equals(ActivityParameters obj)
      {
        if (this != null)
        {
          return Da.Types.equalsActivityParameters(this, obj, null);
        }

        return obj == null;
      }
      /// <summary>
      /// A null or an object of another type gives false before any field is read.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        if (obj is ActivityParameters)
        {
          return this.Equals((ActivityParameters)obj);
        }

        return false;
      }
    }
    /// <summary>
    /// Bits of the packed int, from the top: 31 exists, 30 ignored, 29 has lag, 28 unused, 27
    /// final, 26 to 25 relationship type, 24 to 0 id. Being a struct, each assignment copies both
    /// ints.
    /// </summary>
    [Serializable]
    [StructAttribute]
    [DebuggerDisplay("id = {Id}, active = {Active}, exists = {Exists}, ignored = {Ignored}, hasLag = {HasLag}, relatedId = {RelatedActivityId}, relType = {RelType}")]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public struct RelationshipParameters:
      IEquatable<RelationshipParameters>,
      IStructuralEquatable,
      IComparable<RelationshipParameters>,
      IComparable,
      IStructuralComparable
    {
      /// <summary>
      /// Public backing field for the packed flags. Writing it directly skips no checks, because
      /// the property does none either.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int _exists_ignored_hasLag_unused_isFinal_relType_id;
      /// <summary>
      /// Every flag setter below writes through this property. This keeps a single write path into
      /// the packed int.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public int exists_ignored_hasLag_unused_isFinal_relType_id
      {
        get
        {
          return this._exists_ignored_hasLag_unused_isFinal_relType_id;
        }
        set
        {
          this._exists_ignored_hasLag_unused_isFinal_relType_id = value;
        }
      }
      /// <summary>
      /// No setter exists, so only the constructor gives relatedId its value.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal int _relatedId;
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public int relatedId
      {
        get
        {
          return this._relatedId;
        }
      }

      /// <summary>
      /// The packed int is stored as given, with no check of its bits.
      /// GetExistsIgnoredHasLagIsFinalRelTypeId builds a value in the expected layout.
      /// </summary>
      public RelationshipParameters(int exists_ignored_hasLag_unused_isFinal_relType_id, int relatedId)
      {
        this._exists_ignored_hasLag_unused_isFinal_relType_id = exists_ignored_hasLag_unused_isFinal_relType_id;
        this._relatedId = relatedId;
      }
      /// <summary>
      /// F# "%+A" formatting prints the record with its field names.
      /// </summary>
      public override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RelationshipParameters, string>>(new PrintfFormat<FSharpFunc<RelationshipParameters, string>, Unit, string, string, global::Da.Types.RelationshipParameters>("%+A")).Invoke(this);
      }
      /// <summary>
      /// Orders first by the packed int as a signed number, then by relatedId. Because exists is
      /// the sign bit, existing relationships are negative and sort before non-existing ones. Among
      /// equal flags, type and then id decide. Example: 0xA0000001 sorts before 0x20000001.
      /// </summary>
      public int CompareTo(RelationshipParameters obj)
      {
        int i;

        int order;

        int left = this._exists_ignored_hasLag_unused_isFinal_relType_id;

        int right = obj._exists_ignored_hasLag_unused_isFinal_relType_id;

        if (left < right)
        {
          order = -1;
        }
        else if (left > right)
        {
          order = 1;
        }
        else
        {
          order = 0;
        }

        if (order < 0)
        {
          i = order;
        }
        else if (order > 0)
        {
          i = order;
        }
        else
        {
          left = this._relatedId;

          right = obj._relatedId;

          if (left < right)
          {
            return -1;
          }

          if (left > right)
          {
            i = 1;
          }
          else
          {
            i = 0;
          }
        }

        return i;
      }
      /// <summary>
      /// Unboxing a null throws NullReferenceException, and unboxing another type throws
      /// InvalidCastException.
      /// </summary>
      public int CompareTo(object obj)
      {
        return this.CompareTo((RelationshipParameters)obj);
      }
      /// <summary>
      /// The comparer is not consulted, so the order is the same as
      /// CompareTo(RelationshipParameters).
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        var other = (RelationshipParameters)obj;

        int i;

        int order;

        int left = this._exists_ignored_hasLag_unused_isFinal_relType_id;

        int right = other._exists_ignored_hasLag_unused_isFinal_relType_id;

        if (left < right)
        {
          order = -1;
        }
        else if (left > right)
        {
          order = 1;
        }
        else
        {
          order = 0;
        }

        if (order < 0)
        {
          i = order;
        }
        else if (order > 0)
        {
          i = order;
        }
        else
        {
          left = this._relatedId;

          right = other._relatedId;

          if (left < right)
          {
            return -1;
          }

          if (left > right)
          {
            i = 1;
          }
          else
          {
            i = 0;
          }
        }

        return i;
      }
      /// <summary>
      /// The two ints are mixed in a fixed order, relatedId first. The comparer is unused, and
      /// equal pairs give equal hashes, which is consistent with Equals.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        var hash = 0;

        // Starting from 0, the shift terms vanish, so this step is just the constant plus
        // relatedId.
        hash = -1640531527 + (this._relatedId + ((hash << 6) + (hash >> 2)) >> 0) >> 0;

        hash = -1640531527 + (this._exists_ignored_hasLag_unused_isFinal_relType_id + ((hash << 6) + (hash >> 2)) >> 0) >> 0;

        return hash;
      }
      public override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// The comparer is ignored, and equality requires both ints to match exactly, including the
      /// unused bit 28.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<RelationshipParameters>(obj))
        {
          return false;
        }

        var other = (RelationshipParameters)obj;

        if (this._exists_ignored_hasLag_unused_isFinal_relType_id == other._exists_ignored_hasLag_unused_isFinal_relType_id)
        {
          return this._relatedId == other._relatedId;
        }

        return false;
      }
      /// <summary>
      /// The mask -1073741824 keeps bits 31 and 30, and the result equals int.MinValue only when
      /// exists is set and ignored is clear. The other bits play no part.
      /// </summary>
      public bool Active
      {
        get
        {
          return (this._exists_ignored_hasLag_unused_isFinal_relType_id & -1073741824) == int.MinValue;
        }
      }
      public bool Exists
      {
        get
        {
          return (this._exists_ignored_hasLag_unused_isFinal_relType_id & int.MinValue) != 0;
        }
        set
        {
          // In a struct setter, this refers to the variable itself, so the write lands there.
          // Calling the setter on a copy, such as an element read from a List indexer, changes
          // only that copy.
          ref var self = ref this;

          int flags;

          if (value)
          {
            flags = (this._exists_ignored_hasLag_unused_isFinal_relType_id | int.MinValue);
          }
          else
          {
            // int.MaxValue has every bit but 31 set, so only the exists flag is cleared.
            flags = (this._exists_ignored_hasLag_unused_isFinal_relType_id & int.MaxValue);
          }

          self.exists_ignored_hasLag_unused_isFinal_relType_id = flags;
        }
      }
      public bool Ignored
      {
        get
        {
          return (this._exists_ignored_hasLag_unused_isFinal_relType_id & 1073741824) !=  0;
        }
        set
        {
          ref var self = ref this;

          int flags;

          if (value)
          {
            flags = (this._exists_ignored_hasLag_unused_isFinal_relType_id | 1073741824);
          }
          else
          {
            // -1073741825 has every bit set except bit 30.
            flags = (this._exists_ignored_hasLag_unused_isFinal_relType_id & -1073741825);
          }

          self.exists_ignored_hasLag_unused_isFinal_relType_id = flags;
        }
      }
      public bool HasLag
      {
        get
        {
          return (this._exists_ignored_hasLag_unused_isFinal_relType_id & 536870912) != 0;
        }
        set
        {
          ref var self = ref this;

          int flags;

          if (value)
          {
            flags = (this._exists_ignored_hasLag_unused_isFinal_relType_id | 536870912);
          }
          else
          {
            // -536870913 has every bit set except bit 29.
            flags = (this._exists_ignored_hasLag_unused_isFinal_relType_id & -536870913);
          }

          self.exists_ignored_hasLag_unused_isFinal_relType_id = flags;
        }
      }
      /// <summary>
      /// Bit 28. The builder always leaves this bit at zero.
      /// </summary>
      public bool __Unused
      {
        get
        {
          return (this._exists_ignored_hasLag_unused_isFinal_relType_id & 268435456) != 0;
        }
        set
        {
          ref var self = ref this;

          int flags;

          if (value)
          {
            flags = (this._exists_ignored_hasLag_unused_isFinal_relType_id | 268435456);
          }
          else
          {
            flags = (this._exists_ignored_hasLag_unused_isFinal_relType_id & -268435457);
          }

          self.exists_ignored_hasLag_unused_isFinal_relType_id = flags;
        }
      }
      public bool IsFinal
      {
        get
        {
          return (this._exists_ignored_hasLag_unused_isFinal_relType_id & 134217728) != 0;
        }
        set
        {
          ref var self = ref this;

          int flags;

          if (value)
          {
            flags = (this._exists_ignored_hasLag_unused_isFinal_relType_id | 134217728);
          }
          else
          {
            // -134217729 has every bit set except bit 27.
            flags = (this._exists_ignored_hasLag_unused_isFinal_relType_id & -134217729);
          }

          self.exists_ignored_hasLag_unused_isFinal_relType_id = flags;
        }
      }

      public RelationshipType RelType
      {
        get
        {
          // The & 3 drops the sign bits that the arithmetic shift copies down when exists is set,
          // leaving values 0 to 3.
          return unchecked((RelationshipType)(((this._exists_ignored_hasLag_unused_isFinal_relType_id >> 25) & 3)>> 0));
        }
        set
        {
          // -100663297 clears bits 25 and 26 and keeps all other fields. The shifted value fills
          // the two-bit slot, which holds 0 to 3.
          this.exists_ignored_hasLag_unused_isFinal_relType_id = unchecked((int)((int)value << 25)) | (this._exists_ignored_hasLag_unused_isFinal_relType_id & -100663297);
        }
      }
      /// <summary>
      /// The low 25 bits give ids from 0 to 33554431. No setter exists, so an id is fixed when the
      /// packed int is built.
      /// </summary>
      public int Id
      {
        get
        {
          var d = unchecked((this._exists_ignored_hasLag_unused_isFinal_relType_id & 33554431) * 1);
          return d;
        }
      }
      /// <summary>
      /// Returns the same value as relatedId.
      /// </summary>
      public int RelatedActivityId
      {
        get
        {
          return this._relatedId;
        }
      }

      /// <summary>
      /// Parts are joined with + rather than |, which equals a bitwise OR only while id fits 25
      /// bits and relType fits 2. Example: exists, hasLag, type 1 and id 7 give 0xA2000007, which
      /// is Active with RelType 1 and Id 7.
      /// </summary>
      public static int GetExistsIgnoredHasLagIsFinalRelTypeId(bool exists, bool ignored, bool hasLag, bool isFinal, RelationshipType relType, int id)
      {
        int a, b, c, d, e;

        if (exists)
        {
          a = int.MinValue;
        }
        else
        {
          a = 0;
        }

        if (ignored)
        {
          b = 1073741824;
        }
        else
        {
          b = 0;
        }

        if (hasLag)
        {
          c = 536870912;
        }
        else
        {
          c = 0;
        }

        if (isFinal)
        {
          d = 134217728;
        }
        else
        {
          d = 0;
        }

        // The type moves into bits 25 and 26.
        e = (int)relType << 25;
        // The literal 0 is the slot for the unused bit 28, which is always clear here.
        return unchecked((int)(a + b + c + 0 + d + e + id));
      }
      /// <summary>
      /// Equal exactly when CompareTo returns 0, because both test the same two ints.
      /// </summary>
      public bool Equals(RelationshipParameters obj)
      {
        if (this._exists_ignored_hasLag_unused_isFinal_relType_id == obj._exists_ignored_hasLag_unused_isFinal_relType_id)
        {
          return this._relatedId == obj._relatedId;
        }

        return false;
      }
      /// <summary>
      /// Only a boxed RelationshipParameters can compare equal.
      /// </summary>
      public override bool Equals(object obj)
      {
        if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<RelationshipParameters>(obj))
        {
          return false;
        }

        return this.Equals((RelationshipParameters)obj);
      }
    }
    /// <summary>
    /// Groups three mutable containers under one reference. Holders of the same instance share
    /// their contents.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ScheduleCalculationBuffers:
      IEquatable<ScheduleCalculationBuffers>,
      IStructuralEquatable
    {
      /// <summary>
      /// Internal field behind a read-only property. The array reference cannot be replaced from
      /// outside, but its elements can still be changed.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<int> _actBackwardRemStarts;
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public TypedIndexArray<int> actBackwardRemStarts
      {
        get
        {
          return this._actBackwardRemStarts;
        }
      }
      /// <summary>
      /// The list reference is fixed once constructed, while its items can still change.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal List<int> _logicSourceIds;
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public List<int> logicSourceIds
      {
        get
        {
          return this._logicSourceIds;
        }
      }
      /// <summary>
      /// The stack is held by reference, so pushes and pops are seen by every holder.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Stack<int> _criticalSetVisitationStack;
      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public Stack<int> criticalSetVisitationStack
      {
        get
        {
          return this._criticalSetVisitationStack;
        }
      }

      /// <summary>
      /// Stores the three references as given, without copying the containers.
      /// </summary>
      public ScheduleCalculationBuffers(TypedIndexArray<int> actBackwardRemStarts, List<int> logicSourceIds, Stack<int> criticalSetVisitationStack)
      {
        this._actBackwardRemStarts = actBackwardRemStarts;
        this._logicSourceIds = logicSourceIds;
        this._criticalSetVisitationStack = criticalSetVisitationStack;
      }
      public sealed override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ScheduleCalculationBuffers, string>>(new PrintfFormat<FSharpFunc<ScheduleCalculationBuffers, string>, Unit, string, string, global::Da.Types.ScheduleCalculationBuffers>("%+A")).Invoke(this);
      }
      /// <summary>
      /// Hashes the fields in reverse declaration order: stack, then list, then array.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          var hash = 0;

          hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Stack<int>>(comp, this.criticalSetVisitationStack) + ((hash << 6) + (hash >> 2)) >> 0) >> 0;

          hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<List<int>>(comp, this.logicSourceIds) + ((hash << 6) + (hash >> 2)) >> 0) >> 0;

          hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<TypedIndexArray<int>>(comp, this.actBackwardRemStarts) + ((hash << 6) + (hash >> 2)) >> 0) >> 0;

          return hash;
        }

        return 0;
      }
      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Fields are compared in order and the first mismatch stops the check. List and Stack do not
      /// override Equals, so F# generic equality compares them by reference.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          if (obj is ScheduleCalculationBuffers)
          {
            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<TypedIndexArray<int>>(comp, actBackwardRemStarts, ((ScheduleCalculationBuffers)obj).actBackwardRemStarts))
            {
              if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<List<int>>(comp, logicSourceIds, ((ScheduleCalculationBuffers)obj).logicSourceIds))
              {
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Stack<int>>(comp, criticalSetVisitationStack, ((ScheduleCalculationBuffers)obj).criticalSetVisitationStack);
              }
              return false;
            }
            return false;
          }
          return false;
        }

        return obj == null;
      }
      /// <summary>
      /// A null argument gives false. Otherwise the three fields are compared with F# equality in
      /// declaration order.
      /// </summary>
      public bool Equals(ScheduleCalculationBuffers obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<TypedIndexArray<int>>(actBackwardRemStarts, obj.actBackwardRemStarts))
            {
              if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<List<int>>(logicSourceIds, obj.logicSourceIds))
              {
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Stack<int>>(criticalSetVisitationStack, obj.criticalSetVisitationStack);
              }
              return false;
            }
            return false;
          }
          return false;
        }

        return obj == null;
      }
      /// <summary>
      /// Non-matching types and null give false.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        if (obj is ScheduleCalculationBuffers)
        {
          return this.Equals((ScheduleCalculationBuffers)obj);
        }

        return false;
      }
    }
    /// <summary>
    /// Record of forward-pass results with per-activity and per-relationship arrays. Only the three
    /// int fields have setters.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ScheduleCalculationForwardPassOutput:
      IEquatable<ScheduleCalculationForwardPassOutput>,
      IStructuralEquatable
    {
      /// <summary>
      /// Public field behind inputDataDate, so the value can be written either way.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int cty;
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public int inputDataDate
      {
        get
        {
          return this.cty;
        }
        set
        {
          this.cty = value;
        }
      }
      /// <summary>
      /// Per-activity ActivityStatus array behind actStatuses, exposed read-only.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<ActivityStatus> ctz;
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public TypedIndexArray<ActivityStatus> actStatuses
      {
        get
        {
          return this.ctz;
        }
      }
      /// <summary>
      /// Boolean array behind actHasRetainedAncestor.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<bool> cua;
      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public TypedIndexArray<bool> actHasRetainedAncestor
      {
        get
        {
          return this.cua;
        }
      }
      /// <summary>
      /// Boolean array behind actStartHasRetainedAncestor.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<bool> cub;
      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public TypedIndexArray<bool> actStartHasRetainedAncestor
      {
        get
        {
          return this.cub;
        }
      }
      /// <summary>
      /// Int array behind relDrivingDates.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<int> cuc;
      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public TypedIndexArray<int> relDrivingDates
      {
        get
        {
          return this.cuc;
        }
      }
      /// <summary>
      /// Boolean array behind relDrivingDateIsActive.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<bool> cud;
      [CompilationMapping(SourceConstructFlags.Field, 5)]
      public TypedIndexArray<bool> relDrivingDateIsActive
      {
        get
        {
          return this.cud;
        }
      }
      /// <summary>
      /// Boolean array behind relDrivingDateIsRetained.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<bool> cue;
      [CompilationMapping(SourceConstructFlags.Field, 6)]
      public TypedIndexArray<bool> relDrivingDateIsRetained
      {
        get
        {
          return this.cue;
        }
      }
      /// <summary>
      /// Int array behind actRemStarts.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<int> cuf;
      [CompilationMapping(SourceConstructFlags.Field, 7)]
      public TypedIndexArray<int> actRemStarts
      {
        get
        {
          return this.cuf;
        }
      }
      /// <summary>
      /// Int array behind actRemFinishes.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<int> cug;
      [CompilationMapping(SourceConstructFlags.Field, 8)]
      public TypedIndexArray<int> actRemFinishes
      {
        get
        {
          return this.cug;
        }
      }
      /// <summary>
      /// Int array behind actLogicalStarts.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<int> cuh;
      [CompilationMapping(SourceConstructFlags.Field, 9)]
      public TypedIndexArray<int> actLogicalStarts
      {
        get
        {
          return this.cuh;
        }
      }
      /// <summary>
      /// Int-to-int dictionary behind the tenth record field. The reference is fixed, but its
      /// entries can still change.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Dictionary<int, int> cui;
      [CompilationMapping(SourceConstructFlags.Field, 10)]
      public Dictionary<int, int> trueRemFinishesForActivitiesAffectedByP6Bug
      {
        get
        {
          return this.cui;
        }
      }
      /// <summary>
      /// Public field behind projectFinish.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int cuj;
      [CompilationMapping(SourceConstructFlags.Field, 11)]
      public int projectFinish
      {
        get
        {
          return this.cuj;
        }
        set
        {
          this.cuj = value;
        }
      }
      /// <summary>
      /// Public field behind postALAPProjectFinish.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int cuk;
      [CompilationMapping(SourceConstructFlags.Field, 12)]
      public int postALAPProjectFinish
      {
        get
        {
          return this.cuk;
        }
        set
        {
          this.cuk = value;
        }
      }
      /// <summary>
      /// Assigns each argument to its field in record-index order, keeping references rather than
      /// copies.
      /// </summary>
      public ScheduleCalculationForwardPassOutput(int inputDataDate, TypedIndexArray<ActivityStatus> actStatuses, TypedIndexArray<bool> actHasRetainedAncestor, TypedIndexArray<bool> actStartHasRetainedAncestor, TypedIndexArray<int> relDrivingDates, TypedIndexArray<bool> relDrivingDateIsActive, TypedIndexArray<bool> relDrivingDateIsRetained, TypedIndexArray<int> actRemStarts, TypedIndexArray<int> actRemFinishes, TypedIndexArray<int> actLogicalStarts, Dictionary<int, int> trueRemFinishesForActivitiesAffectedByP6Bug, int projectFinish, int postALAPProjectFinish)
      {
        this.cty = inputDataDate;
        this.ctz = actStatuses;
        this.cua = actHasRetainedAncestor;
        this.cub = actStartHasRetainedAncestor;
        this.cuc = relDrivingDates;
        this.cud = relDrivingDateIsActive;
        this.cue = relDrivingDateIsRetained;
        this.cuf = actRemStarts;
        this.cug = actRemFinishes;
        this.cuh = actLogicalStarts;
        this.cui = trueRemFinishesForActivitiesAffectedByP6Bug;
        this.cuj = projectFinish;
        this.cuk = postALAPProjectFinish;
      }
      public sealed override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ScheduleCalculationForwardPassOutput, string>>(new PrintfFormat<FSharpFunc<ScheduleCalculationForwardPassOutput, string>, Unit, string, string, global::Da.Types.ScheduleCalculationForwardPassOutput>("%+A")).Invoke(this);
      }
      /// <summary>
      /// The whole hash comes from Da.Types.hashForwardPassOutput.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          return Da.Types.hashForwardPassOutput(comp, this, null);
        }

        return 0;
      }
      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Checks inputDataDate and the first three arrays with the comparer, then passes the rest,
      /// with the comparer, to equalsForwardPassOutputFromFifth. Any mismatch ends the check early.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          if (obj is ScheduleCalculationForwardPassOutput)
          {
            if (this.cty == ((ScheduleCalculationForwardPassOutput)obj).cty)
            {
              if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<TypedIndexArray<ActivityStatus>>(comp, this.ctz, ((ScheduleCalculationForwardPassOutput)obj).ctz))
              {
                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<TypedIndexArray<bool>>(comp, this.cua, ((ScheduleCalculationForwardPassOutput)obj).cua))
                {
                  if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<TypedIndexArray<bool>>(comp, this.cub, ((ScheduleCalculationForwardPassOutput)obj).cub))
                  {
                    return Da.Types.equalsForwardPassOutputFromFifth(this, (ScheduleCalculationForwardPassOutput)obj, comp, null);
                  }
                  return false;
                }
                return false;
              }
              return false;
            }
            return false;
          }
          return false;
        }

        return obj == null;
      }
      /// <summary>
      /// Uses F# equality without a comparer on the first three fields, then hands the rest to
      /// equalsForwardPassOutputFromFourth.
      /// </summary>
      public bool Equals(ScheduleCalculationForwardPassOutput obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            if (this.cty == obj.cty)
            {
              if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<TypedIndexArray<ActivityStatus>>(this.ctz, obj.ctz))
              {
                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<TypedIndexArray<bool>>(this.cua, obj.cua))
                {
                  return Da.Types.equalsForwardPassOutputFromFourth(this, obj, null);
                }
                return false;
              }
              return false;
            }
            return false;
          }
          return false;
        }

        return obj == null;
      }
      /// <summary>
      /// A null or non-matching object gives false.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        if (obj is ScheduleCalculationForwardPassOutput)
        {
          return this.Equals((ScheduleCalculationForwardPassOutput)obj);
        }

        return false;
      }
    }
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed partial class ScheduleCalculationBackwardPassOutput:
      IEquatable<ScheduleCalculationBackwardPassOutput>,
      IStructuralEquatable
    {
      /// <summary>
      /// Public field behind this record's inputDataDate, writable directly or through the
      /// property.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int cul;
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public int inputDataDate
      {
        get
        {
          return this.cul;
        }
        set
        {
          this.cul = value;
        }
      }
      /// <summary>
      /// Eight int arrays and three bool arrays follow. All are internal and are read by direct
      /// field access within the assembly.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<int> cum;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<int> cun;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<int> cuo;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<int> cup;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<int> cuq;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<bool> cur;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<int> cus;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<bool> cut;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<bool> cuu;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<int> cuv;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<int> cuw;
    }
  }
}

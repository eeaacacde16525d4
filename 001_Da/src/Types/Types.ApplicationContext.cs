/*
 * Defines the application context record and the activity-parameter record, along with the hash
 * helpers that several schedule records use. int.MinValue acts as a "no value" marker, and three
 * helpers convert it to and from F# value options. Every hash helper follows one pattern. It
 * starts from 0 and, for each field taken from the last declared field back to the first, computes
 * that = -1640531527 + (fieldHash + (that<<6) + (that>>2)). The record types call these helpers
 * from GetHashCode. ActivityParameters also hands its comparison and equality tie-breaks to
 * helpers defined outside this file.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows;
using Microsoft.FSharp.Core;
using Framework;

namespace Da {
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class Types {
    /// <summary>
    /// Reports whether the value is the int.MinValue marker used for "absent" in plain int storage.
    /// </summary>
    public static bool isMinValue(int intOrMinValue) { return intOrMinValue == int.MinValue  ; }
    /// <summary>
    /// Maps the marker to ValueNone and any other value to ValueSome. For example, 7 becomes
    /// ValueSome 7 and int.MinValue becomes ValueNone. As a result, int.MinValue can never travel
    /// as a present value through this pair of conversions.
    /// </summary>
    public static FSharpValueOption<int> toVOptionMin(int intOrMinValue) { return intOrMinValue == int.MinValue ? FSharpValueOption<int>.ValueNone : FSharpValueOption<int>.NewValueSome(intOrMinValue); }
    /// <summary>
    /// Tag 0 is ValueNone, which maps back to int.MinValue. So ValueSome(int.MinValue) also comes
    /// back as int.MinValue and will read as absent on the next toVOptionMin.
    /// </summary>
    public static int toIntOrMinValue(FSharpValueOption<int> optInt) { return optInt.Tag == 0 ? int.MinValue : optInt.Item * 1; }
    /// <summary>
    /// Combines all nine fields directly as ints; the byte flag field is widened. No comparer is
    /// consulted, so every caller gets the same result. The fields are hashed from _actualFinish
    /// back to _id. Because most of these fields have setters, changing an instance that sits in a
    /// hashed collection changes its hash.
    /// </summary>
    internal static int hashActivityParameters(ActivityParameters @this, Unit _v) {
      int that = default;
      // On the first step that is 0, so the shifts add nothing. With _actualFinish = 10 this gives
      // -1640531517. Later steps mix in the running value, and the arithmetic wraps on overflow
      // under C#'s default unchecked context.
      that = -1640531527 + (@this._actualFinish + (that<<6) + (that>>2));
      that = -1640531527 + (@this._actualStart + (that<<6) + (that>>2));
      that = -1640531527 + (@this._remainingDuration + (that<<6) + (that>>2));
      that = -1640531527 + (@this._activityConstraint + (that<<6) + (that>>2));
      that = -1640531527 + (@this._succsOffset + (that<<6) + (that>>2));
      that = -1640531527 + (@this._predsOffsetActivityType + (that<<6) + (that>>2));
      that = -1640531527 + (@this._calendarId + (that<<6) + (that>>2));
      that = -1640531527 + (@this._existsHasSuspension + (that<<6) + (that>>2));
      // The last field combined is _id, so it has the least mixing applied after it.
      that = -1640531527 + (@this._id + (that<<6) + (that>>2));
      return that;
    }
    /// <summary>
    /// Mixes the thirteen fields from cuk back to cty. Only cuk, cuj and cty are added as raw ints.
    /// The other ten go through the supplied comparer, so the result depends on comp.
    /// </summary>
    internal static int hashForwardPassOutput(IEqualityComparer comp, ScheduleCalculationForwardPassOutput @this, Unit _v) {
      int that = default;
      that = -1640531527 + (@this.cuk + (that<<6) + (that>>2));
      that = -1640531527 + (@this.cuj + (that<<6) + (that>>2));
      // GenericHashWithComparerIntrinsic hashes the field through F#'s generic hashing with comp.
      // This lets structured or array fields hash by content when the comparer does so.
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cui) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cuh) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cug) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cuf) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cue) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cud) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cuc) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cub) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cua) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.ctz) + (that<<6) + (that>>2));
      // cty is combined last, as a plain int.
      that = -1640531527 + (@this.cty + (that<<6) + (that>>2));
      return that;
    }
    /// <summary>
    /// Follows the same scheme for twelve fields. The first eleven, cuw down to cum, are hashed
    /// through the comparer, and cul is added as a raw int at the end.
    /// </summary>
    internal static int hashBackwardPassOutput(IEqualityComparer comp, ScheduleCalculationBackwardPassOutput @this, Unit _v) {
      int that = default;
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cuw) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cuv) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cuu) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cut) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cus) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cur) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cuq) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cup) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cuo) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cun) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cum) + (that<<6) + (that>>2));
      that = -1640531527 + (@this.cul + (that<<6) + (that>>2));
      return that;
    }
    /// <summary>
    /// Hashes seven fields. Ints are added raw, conversionFactors supplies its own comparer-aware
    /// hash, and the two strings use their ordinary hash.
    /// </summary>
    internal static int hashUnifiedCalendarVersion(IEqualityComparer comp, UnifiedCalendarVersion @this, Unit _v) {
      int that = default;
      that = -1640531527 + (@this.firstProject + (that<<6) + (that>>2));
      // conversionFactors is asked for its comparer-based hash directly rather than going through
      // the generic intrinsic.
      that = -1640531527 + (@this.conversionFactors.GetHashCode(comp) + (that<<6) + (that>>2));
      // A null name contributes 0, so a null calName and a string whose hash happens to be 0
      // combine identically.
      that = -1640531527 + ((@this.calName == null ? 0 : (@this.calName).GetHashCode()) + (that<<6) + (that>>2));
      that = -1640531527 + ((@this.verName == null ? 0 : (@this.verName).GetHashCode()) + (that<<6) + (that>>2));
      that = -1640531527 + (@this.processedId + (that<<6) + (that>>2));
      that = -1640531527 + (@this.calId + (that<<6) + (that>>2));
      that = -1640531527 + (@this.id + (that<<6) + (that>>2));
      return that;
    }
    /// <summary>
    /// Hashes thirteen fields. Eleven fields, cws down to cwi, go through the comparer, and cwh and
    /// cwg are added as raw ints in the last two steps.
    /// </summary>
    internal static int hashUnifiedNetwork(IEqualityComparer comp, UnifiedNetwork @this, Unit _v) {
      int that = default;
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cws) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cwr) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cwq) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cwp) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cwo) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cwn) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cwm) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cwl) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cwk) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cwj) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.cwi) + (that<<6) + (that>>2));
      that = -1640531527 + (@this.cwh + (that<<6) + (that>>2));
      that = -1640531527 + (@this.cwg + (that<<6) + (that>>2));
      return that;
    }
    /// <summary>
    /// Hashes twenty-one snapshot fields. Most are hashed through the comparer. xerProjectFinish
    /// uses its own comparer-aware GetHashCode, and dataDate and projectId are added as raw ints.
    /// </summary>
    internal static int hashScheduleSnapshot(IEqualityComparer comp, ScheduleSnapshot @this, Unit _v) {
      int that = default;
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.relationshipLag) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.relationshipExists) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.alapActivities) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.activitySuspendResume) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.activityName) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.activityWbsNode) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.activityActualFinish) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.activityActualStart) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.activityRemainingDuration) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.activityCalculationConstraint) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.activityConstraint) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.activityType) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.activityCalendarId) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.activityExists) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.calendarVersion) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.wbsNodeName) + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.wbsNodeExists) + (that<<6) + (that>>2));
      // This field is hashed by calling GetHashCode(comp) on it directly instead of through the
      // generic intrinsic.
      that = -1640531527 + (@this.xerProjectFinish.GetHashCode(comp) + (that<<6) + (that>>2));
      that = -1640531527 + (@this.dataDate + (that<<6) + (that>>2));
      that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.xerProject) + (that<<6) + (that>>2));
      // projectId is combined last.
      that = -1640531527 + (@this.projectId + (that<<6) + (that>>2));
      return that;
    }

    /// <summary>
    /// Immutable record that bundles the app manager, the main WPF window and the data directory
    /// path. Equality and hashing cover all three fields.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ApplicationContext : IEquatable<ApplicationContext>, IStructuralEquatable {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal AppManager _appManager;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Window _mainWindow;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string _dataDir;
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public AppManager appManager { get { return this._appManager; } }
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public Window mainWindow { get { return this._mainWindow; } }
      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public string dataDir { get { return this._dataDir; } }
      /// <summary>
      /// Stores the arguments as given, with no null checks, so any field may be null.
      /// </summary>
      public ApplicationContext(AppManager appManager, Window mainWindow, string dataDir) {
        this._appManager = appManager;
        this._mainWindow = mainWindow;
        this._dataDir = dataDir;
      }
      /// <summary>
      /// Formats the record with F#'s "%+A" structured printer.
      /// </summary>
      public override string ToString() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ApplicationContext, string>>(new PrintfFormat<FSharpFunc<ApplicationContext, string>,Unit,string,string,ApplicationContext>("%+A")).Invoke(this);
      }
      /// <summary>
      /// Combines the fields in reverse declaration order: dataDir first, then mainWindow, then
      /// appManager. A null dataDir contributes 0. The window and manager are hashed through the
      /// supplied comparer.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        ApplicationContext @this = this;
        if (@this == null) return 0;
        int that = default;
        that = -1640531527 + ((@this._dataDir == null ? 0 : @this._dataDir.GetHashCode()) + (that<<6) + (that>>2));
        that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Window>(comp, @this._mainWindow) + (that<<6) + (that>>2));
        that = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AppManager>(comp, @this._appManager) + (that<<6) + (that>>2));
        return that;
      }
      /// <summary>
      /// Uses F#'s generic equality comparer, so the plain hash matches the comparer-based path.
      /// </summary>
      public sealed override int GetHashCode() {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Any object that is not an ApplicationContext gives false. The manager and window are
      /// compared with the supplied comparer, and dataDir with ordinal string equality, where two
      /// nulls are equal.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) {
        ApplicationContext @this = this;
        if (@this != null) {
          ApplicationContext that = obj as ApplicationContext;
          // The && chain stops at the first mismatch, so dataDir is compared only when the manager
          // and window already match.
          if (that != null) return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AppManager>(comp, @this.appManager, that.appManager) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Window>(comp, @this.mainWindow, that.mainWindow) && System.String.Equals(@this.dataDir, that.dataDir);
          else return false;
        } else return ReferenceEquals(obj, null);
      }
      /// <summary>
      /// Typed equality uses F#'s ER generic equality for the manager and window instead of a
      /// caller-supplied comparer. dataDir is still compared with String.Equals.
      /// </summary>
      public bool Equals(ApplicationContext obj) {
        ApplicationContext @this = this;
        if (@this != null) {
          if (obj != null) return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AppManager>(@this.appManager, obj.appManager) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Window>(@this.mainWindow, obj.mainWindow) && System.String.Equals(@this.dataDir, obj.dataDir);
          else return false;
        } else return ReferenceEquals(obj, null);
      }
      /// <summary>
      /// The "as" cast turns a non-ApplicationContext argument into null, and the typed Equals then
      /// returns false.
      /// </summary>
      public sealed override bool Equals(object obj) {
        return this.Equals(obj as ApplicationContext);
      }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed partial class ActivityParameters : IEquatable<ActivityParameters>, IStructuralEquatable, IComparable<ActivityParameters>, IComparable, IStructuralComparable {
      /// <summary>
      /// id has no setter, so it is fixed at construction. It is also the primary sort key in
      /// CompareTo.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal int _id;
      /// <summary>
      /// Packed flag byte. Bit 128 holds the Exists flag, and the Exists setter keeps the low seven
      /// bits intact.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public byte _existsHasSuspension;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int _calendarId;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int _predsOffsetActivityType;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal int _succsOffset;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int _activityConstraint;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int _remainingDuration;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int _actualStart;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int _actualFinish;
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public int id { get { return this._id; } }
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public byte exists_hasSuspension { get { return this._existsHasSuspension; } set { this._existsHasSuspension = value; } }
      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public int calendarId { get { return this._calendarId; } set { this._calendarId = value; } }
      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public int predsOffset_activityType { get { return this._predsOffsetActivityType; } set { this._predsOffsetActivityType = value; } }
      /// <summary>
      /// succsOffset, like id, can only be set through the constructor.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public int succsOffset { get { return this._succsOffset; } }
      [CompilationMapping(SourceConstructFlags.Field, 5)]
      public int activityConstraint { get { return this._activityConstraint; } set { this._activityConstraint = value; } }
      [CompilationMapping(SourceConstructFlags.Field, 6)]
      public int remainingDuration { get { return this._remainingDuration; } set { this._remainingDuration = value; } }
      [CompilationMapping(SourceConstructFlags.Field, 7)]
      public int actualStart { get { return this._actualStart; } set { this._actualStart = value; } }
      [CompilationMapping(SourceConstructFlags.Field, 8)]
      public int actualFinish { get { return this._actualFinish; } set { this._actualFinish = value; } }
      /// <summary>
      /// Copies all nine values unchanged. No range or flag validation happens here.
      /// </summary>
      public ActivityParameters(int id, byte exists_hasSuspension, int calendarId, int predsOffset_activityType, int succsOffset, int activityConstraint, int remainingDuration, int actualStart, int actualFinish) {
        this._id = id;
        this._existsHasSuspension = exists_hasSuspension;
        this._calendarId = calendarId;
        this._predsOffsetActivityType = predsOffset_activityType;
        this._succsOffset = succsOffset;
        this._activityConstraint = activityConstraint;
        this._remainingDuration = remainingDuration;
        this._actualStart = actualStart;
        this._actualFinish = actualFinish;
      }
      public override string ToString() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ActivityParameters, string>>(new PrintfFormat<FSharpFunc<ActivityParameters, string>,Unit,string,string,ActivityParameters>("%+A")).Invoke(this);
      }
      /// <summary>
      /// Orders first by id, then by the flag byte compared as an unsigned value. Any remaining tie
      /// goes to compareActivityParametersFromCalendarId. A null argument sorts before a non-null
      /// instance.
      /// </summary>
      public int CompareTo(ActivityParameters obj) {
        ActivityParameters @this = this;
        if (@this != null) {
          if (obj != null) {
            // For example, with id 4 against 9, num1 is -1 and the comparison ends here without
            // looking at any other field.
            int num1 = @this._id < obj._id ? -1 : (@this._id > obj._id ? 1 : 0);
            if (num1 < 0) return num1; else if (num1 > 0) return num1;
            // With equal ids, a byte of 133 (bit 128 set) sorts after 5 (bit 128 clear).
            int num2 = @this._existsHasSuspension < obj._existsHasSuspension ? -1 : (@this._existsHasSuspension > obj._existsHasSuspension ? 1 : 0);
            if (num2 < 0) return num2;
            else if (num2 > 0) return num2;
            else return compareActivityParametersFromCalendarId(this, obj, null);
          } else return 1;
        } else return obj == null ? 0 : -1;
      }
      /// <summary>
      /// Casts directly, so an argument of another type throws InvalidCastException. A null
      /// argument becomes a null record and returns 1.
      /// </summary>
      public int CompareTo(object obj) {
        return this.CompareTo((ActivityParameters) obj);
      }
      /// <summary>
      /// Uses the same id-then-flag ordering as the typed overload. The comp parameter is not used
      /// in the shown steps.
      /// </summary>
      public int CompareTo(object obj, IComparer comp) {
        ActivityParameters that = (ActivityParameters) obj;
        ActivityParameters @this = this;
        if (@this != null) {
          if (that != null) {
            int num1 = @this._id < that._id ? -1 : (@this._id > that._id ? 1 : 0);
            if (num1 < 0) return num1; else if (num1 > 0) return num1;
            int num2 = @this._existsHasSuspension < that._existsHasSuspension ? -1 : (@this._existsHasSuspension > that._existsHasSuspension ? 1 : 0);
            // num2 is 0 or 1 here, and it is passed to
            // compareActivityParametersFromCalendarIdIfTied together with both instances.
            if (num2 < 0) return num2; else return compareActivityParametersFromCalendarIdIfTied(this, that, num2, null);
          } else return 1;
        } else return that == null ? 0 : -1;
      }
      /// <summary>
      /// Ignores comp and always uses the fixed field-wise hash, so every comparer sees the same
      /// hash for the same field values.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        ActivityParameters @this = this;
        return @this == null ? 0 : hashActivityParameters(@this, null);
      }
      public sealed override int GetHashCode() {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Non-ActivityParameters objects give false. Otherwise the field-by-field check is done by
      /// equalsActivityParametersStructural.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) {
        ActivityParameters @this = this;
        if (@this != null) {
          ActivityParameters that = obj as ActivityParameters;
          return that == null ? false : equalsActivityParametersStructural(this, that, null);
        } else return ReferenceEquals(obj, null);
      }
      /// <summary>
      /// The getter tests bit 128. The setter goes through exists_hasSuspension: it ORs in 128 for
      /// true and masks with 127 for false. For example, 5 becomes 133 when set to true, and 133
      /// returns to 5 when set to false.
      /// </summary>
      public bool Exists { get { return (this._existsHasSuspension & 128) != 0; } set { this.exists_hasSuspension = value ? (byte)(this._existsHasSuspension | 128) : (byte)(this._existsHasSuspension & 127); } }
      /// <summary>
      /// Reads the same bit 128 as Exists, so the two always report the same value for a given
      /// byte.
      /// </summary>
      public bool Active { get { return (this._existsHasSuspension & 128) != 0; } }
    }
  }
}

/*
 * Holds the main screen state as one immutable record, part of a display-state union with its
 * debugger views, and a four-case union that says how a schedule is restored after a calculation.
 * Model receives all eleven fields through its constructor and exposes them only through getters,
 * so any change means building a new Model. Equality and hashing on Model and RestorationStep
 * visit every field in a fixed order, so two values match only when all their parts match.
 * RestorationStep records its case as an integer tag. The two cases without data are shared single
 * instances, while the cases with data are subclasses that the compare, hash and equality methods
 * cast to after checking the tag.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Controls;
using Da.Shared;
using Microsoft.FSharp.Core;

namespace Da
{
  public static partial class Program
  {
    public abstract partial class ProcessingDisplay : IEquatable<ProcessingDisplay>, IStructuralEquatable,
      IComparable<ProcessingDisplay>, IComparable,
      IStructuralComparable
    {
      public partial class SimpleMessage : ProcessingDisplay
      {
        /// <summary>
        /// Exposes the message carried by this case. There is no setter, so the text is fixed once
        /// the case exists.
        /// </summary>
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        public string Item
        {
          [DebuggerNonUserCode] get { return item; }
        }
      }

      /// <summary>
      /// This case carries no data. The debugger shows it through __DebugDisplay and through the
      /// proxy type named here instead of through its raw members.
      /// </summary>
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof(CalculationProgressDebugTypeProxy))]
      [Serializable]
      [SpecialName]
      internal class _CalculationProgress : ProcessingDisplay
      {
        /// <summary>
        /// Internal, so only this assembly can create the case. The constructor takes no arguments
        /// and sets nothing.
        /// </summary>
        [DebuggerNonUserCode]
        internal _CalculationProgress()
        {
        }
      }

      /// <summary>
      /// The debugger uses this view for the _NoProcessing case. The view holds a reference to the
      /// case and exposes no members of its own.
      /// </summary>
      [SpecialName]
      internal class NoProcessingDebugTypeProxy
      {
        /// <summary>
        /// Hidden so the debugger shows the proxy's own members instead of the wrapped case a
        /// second time.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ProcessingDisplay._NoProcessing _obj;

        [DebuggerNonUserCode]
        public NoProcessingDebugTypeProxy(Program.ProcessingDisplay._NoProcessing obj)
        {
          // Stores the reference as given. The proxy reads the case live rather than copying its
          // contents.
          this._obj = obj;
        }
      }

      /// <summary>
      /// Debugger view for SimpleMessage. Its only visible member is the message text.
      /// </summary>
      [SpecialName]
      internal class SimpleMessageDebugTypeProxy
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ProcessingDisplay.SimpleMessage _obj;

        [DebuggerNonUserCode]
        public SimpleMessageDebugTypeProxy(Program.ProcessingDisplay.SimpleMessage obj)
        {
          this._obj = obj;
        }


        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        public string Item
        {
          // Reads the wrapped case's field on every access, so the debugger always shows the
          // message the case currently holds.
          [DebuggerNonUserCode] get { return this._obj.item; }
        }
      }

      /// <summary>
      /// Debugger view for the calculation-progress case. The case has no data, so the view has
      /// nothing to show beyond the hidden reference.
      /// </summary>
      [SpecialName]
      internal class CalculationProgressDebugTypeProxy
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Program.ProcessingDisplay._CalculationProgress _obj;

        [DebuggerNonUserCode]
        public CalculationProgressDebugTypeProxy(Program.ProcessingDisplay._CalculationProgress obj)
        {
          this._obj = obj;
        }
      }
    }

    /// <summary>
    /// Original F# code:
    /// 
    ///type Model =
    ///  { title: string
    ///    processingDisplay: ProcessingDisplay
    ///    dataset: Annotations.SimulationModel voption
    ///    timelineListBox: SuperListBoxController
    ///    reportTableOfContentsListBox: SuperListBoxController
    ///    screen: Screen
    ///    isNetworkScreenEnabled: bool
    ///    openProjectModel: OpenProjectModel voption
    ///    isShuttingDown: bool
    ///    cancellationSessionManager: CancellationSessionManager
    ///    calculationProgressVM: CalculationProgressVM }    
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Model: IEquatable<Model>, IStructuralEquatable
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string _title;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ProcessingDisplay _processingDisplay;

      /// <summary>
      /// ValueNone means no dataset is held. As a value option it needs no heap allocation for
      /// either state.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpValueOption<Annotations.SimulationModel> _dataset;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal SuperListBoxController _timelineListBox;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal SuperListBoxController _reportTableOfContentsListBox;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Screen _screen;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal bool _isNetworkScreenEnabled;

      /// <summary>
      /// ValueNone means no project is open. Equality and hashing treat the two states as
      /// different.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpValueOption<DatasetManagement.OpenProjectModel> _openProjectModel;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal bool _isShuttingDown;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal CancellationSessionManager _cancellationSessionManager;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal CalculationProgressVM _calculationProgressVM;

      /// <summary>
      /// The mapping index gives each field's position in the record, from 0 to 10, and matches the
      /// order of the constructor parameters.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public string title
      {
        get { return this._title; }
      }

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public ProcessingDisplay processingDisplay
      {
        get { return this._processingDisplay; }
      }

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public FSharpValueOption<Annotations.SimulationModel> dataset
      {
        get { return this._dataset; }
      }

      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public SuperListBoxController timelineListBox
      {
        get { return this._timelineListBox; }
      }

      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public SuperListBoxController reportTableOfContentsListBox
      {
        get { return this._reportTableOfContentsListBox; }
      }

      [CompilationMapping(SourceConstructFlags.Field, 5)]
      public Screen screen
      {
        get { return this._screen; }
      }

      [CompilationMapping(SourceConstructFlags.Field, 6)]
      public bool isNetworkScreenEnabled
      {
        get { return this._isNetworkScreenEnabled; }
      }

      [CompilationMapping(SourceConstructFlags.Field, 7)]
      public FSharpValueOption<DatasetManagement.OpenProjectModel> openProjectModel
      {
        get { return this._openProjectModel; }
      }

      [CompilationMapping(SourceConstructFlags.Field, 8)]
      public bool isShuttingDown
      {
        get { return this._isShuttingDown; }
      }

      [CompilationMapping(SourceConstructFlags.Field, 9)]
      public CancellationSessionManager cancellationSessionManager
      {
        get { return this._cancellationSessionManager; }
      }

      [CompilationMapping(SourceConstructFlags.Field, 10)]
      public CalculationProgressVM calculationProgressVM
      {
        get { return this._calculationProgressVM; }
      }

      /// <summary>
      /// Stores every argument as given, with no checks. processingDisplay must not be null,
      /// because Equals and GetHashCode call methods on it directly and would throw.
      /// </summary>
      public Model(string title, ProcessingDisplay processingDisplay, FSharpValueOption<Annotations.SimulationModel> dataset,
        SuperListBoxController timelineListBox, SuperListBoxController reportTableOfContentsListBox, Screen screen,
        bool isNetworkScreenEnabled, FSharpValueOption<DatasetManagement.OpenProjectModel> openProjectModel, bool isShuttingDown,
        CancellationSessionManager cancellationSessionManager, CalculationProgressVM calculationProgressVM)
      {
        this._title = title;
        this._processingDisplay = processingDisplay;
        this._dataset = dataset;
        this._timelineListBox = timelineListBox;
        this._reportTableOfContentsListBox = reportTableOfContentsListBox;
        this._screen = screen;
        this._isNetworkScreenEnabled = isNetworkScreenEnabled;
        this._openProjectModel = openProjectModel;
        this._isShuttingDown = isShuttingDown;
        this._cancellationSessionManager = cancellationSessionManager;
        this._calculationProgressVM = calculationProgressVM;
      }

      /// <summary>
      /// "%+A" is F# structured formatting. It prints every field with its name, so the output
      /// grows with the dataset and the nested controllers.
      /// </summary>
      public override string ToString()
      {
        return Microsoft.FSharp.Core.ExtraTopLevelOperators
          .PrintFormatToString<FSharpFunc<Model, string>>(new PrintfFormat<FSharpFunc<Model, string>, Unit, string, string, Model>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Folds the field hashes from the last field to the first. Each step computes num =
      /// -1640531527 + (fieldHash + (num &lt;&lt; 6) + (num &gt;&gt; 2)), and overflow wraps
      /// silently inside unchecked. For example, if calculationProgressVM hashes to 5, the first
      /// step gives -1640531522, and that value is then shifted into the next step.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        unchecked
        {
          if (this != null)
          {
            var num = 0;
            num = -1640531527 +
                  (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<CalculationProgressVM>(comp,
                     this.calculationProgressVM) + ((num << 6) + (num >> 2)));
            num = -1640531527 +
                  (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<CancellationSessionManager>(comp,
                     this.cancellationSessionManager) + ((num << 6) + (num >> 2)));
            // A boolean adds 1 for true and 0 for false, so toggling isShuttingDown changes the
            // hash.
            num = -1640531527 + ((this.isShuttingDown ? 1 : 0) + ((num << 6) + (num >> 2)));
            var hashSeed = -1640531527;
            // The value option hashes through its own GetHashCode(comp) and passes the comparer
            // down to the project model when one is present.
            var projectModel = this.openProjectModel;
            num = hashSeed + (projectModel.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((this.isNetworkScreenEnabled ? 1 : 0) + ((num << 6) + (num >> 2)));
            // Screen hashes with the same comparer, so a structural comparer reaches into its
            // contents.
            num = -1640531527 + (this.screen.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            num = -1640531527 +
                  (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<SuperListBoxController>(comp,
                     this.reportTableOfContentsListBox) + ((num << 6) + (num >> 2)));
            num = -1640531527 +
                  (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<SuperListBoxController>(comp,
                     this.timelineListBox) + ((num << 6) + (num >> 2)));
            var hashSeed1 = -1640531527;
            var datasetValue = this.dataset;
            num = hashSeed1 + (datasetValue.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (this.processingDisplay.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            var hashSeed2 = -1640531527;
            var titleValue = this.title;
            // The title uses string.GetHashCode and ignores comp, and a null title adds 0. On .NET
            // 5 string hashes change between process runs, so this hash must not be stored or
            // compared across runs.
            num = hashSeed2 + ((titleValue != null ? titleValue.GetHashCode() : 0) + ((num << 6) + (num >> 2)));
            return num;
          }

          return 0;
        }
      }

      public sealed override int GetHashCode()
      {
        // Uses F#'s generic equality comparer, so nested F# records and unions hash by structure
        // rather than by reference.
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Compares fields in declaration order and stops at the first mismatch. Titles use ordinal
      /// string equality, and processingDisplay receives comp. The other fields use F#
      /// equivalence-relation equality and do not receive comp.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          // Any object that is not a Model, including null, ends in false.
          if (obj is Model m)
            return string.Equals(this.title, m.title) && this.processingDisplay.Equals(m.processingDisplay, comp) &&
                   LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.dataset, m.dataset) &&
                   LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.timelineListBox,
                     m.timelineListBox) &&
                   LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.reportTableOfContentsListBox,
                     m.reportTableOfContentsListBox) &&
                   this.screen.Equals(m.screen) && this.isNetworkScreenEnabled == m.isNetworkScreenEnabled &&
                   LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.openProjectModel,
                     m.openProjectModel) &&
                   this.isShuttingDown == m.isShuttingDown && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(
                     this.cancellationSessionManager, m.cancellationSessionManager) &&
                   LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.calculationProgressVM,
                     m.calculationProgressVM);
          return false;
        }

        return obj is null;
      }

      /// <summary>
      /// A null argument gives false. Unlike the comparer overload, processingDisplay is compared
      /// here with its own Equals, without a comparer.
      /// </summary>
      public bool Equals(Model obj)
      {
        if (obj == null)
          return false;
        return string.Equals(this.title, obj.title) && this.processingDisplay.Equals(obj.processingDisplay) &&
               LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.dataset, obj.dataset) &&
               LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.timelineListBox,
                 obj.timelineListBox) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(
                 this.reportTableOfContentsListBox, obj.reportTableOfContentsListBox) &&
               this.screen.Equals(obj.screen) && this.isNetworkScreenEnabled == obj.isNetworkScreenEnabled &&
               LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.openProjectModel,
                 obj.openProjectModel) && this.isShuttingDown == obj.isShuttingDown &&
               LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.cancellationSessionManager,
                 obj.cancellationSessionManager) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(
                 this.calculationProgressVM, obj.calculationProgressVM);
      }

      /// <summary>
      /// Sends Model arguments to the typed overload. Anything else, null included, is unequal.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        if (obj is Model m)
          return Equals(m);
        return false;
      }
    }

    /// <summary>
    /// Original F# code:
    /// 
    ///type RestorationStep =
    ///  | NoRestoration
    ///  | RestorePrevTitle of string
    ///  | RestoreBackwardPassTarget of SchedulingEngine.BackwardPassTarget * ElementHandle
    ///  | RestoreNearCriticalMax
    ///</summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public partial class RestorationStep : IEquatable<RestorationStep>, IStructuralEquatable, IComparable<RestorationStep>, IComparable,
      IStructuralComparable
    {
      /// <summary>
      /// The tag is the case number in declaration order: 0 NoRestoration, 1 RestorePrevTitle, 2
      /// RestoreBackwardPassTarget, 3 RestoreNearCriticalMax. CompareTo sorts by this number first.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;

      /// <summary>
      /// Cases without data use one shared instance each, so every read of NoRestoration or
      /// RestoreNearCriticalMax returns the same object.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Program.RestorationStep _unique_NoRestoration = new Program.RestorationStep(0);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Program.RestorationStep _unique_RestoreNearCriticalMax = new Program.RestorationStep(3);

      /// <summary>
      /// Internal, so callers go through the static properties and factory methods. The subclasses
      /// that carry data pass their own tag.
      /// </summary>
      [DebuggerNonUserCode]
      internal RestorationStep(int _tag)
      {
        this._tag = _tag;
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Program.RestorationStep NoRestoration
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get { return Program.RestorationStep._unique_NoRestoration; }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNoRestoration
      {
        [DebuggerNonUserCode] get { return Tag == 0; }
      }

      /// <summary>
      /// Returns a new subclass instance on every call. A null title is accepted, and compare, hash
      /// and equality all handle it.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static Program.RestorationStep NewRestorePrevTitle(string item)
      {
        return new RestorationStep.RestorePrevTitle(item);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsRestorePrevTitle
      {
        [DebuggerNonUserCode] get { return Tag == 1; }
      }

      /// <summary>
      /// The first item is the backward-pass target and the second is the element handle.
      /// Comparison and equality check them in that order.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static Program.RestorationStep NewRestoreBackwardPassTarget(SchedulingEngine.BackwardPassTarget item1,
        ElementHandle item2)
      {
        return new RestorationStep.RestoreBackwardPassTarget(item1, item2);
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsRestoreBackwardPassTarget
      {
        [DebuggerNonUserCode] get { return Tag == 2; }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Program.RestorationStep RestoreNearCriticalMax
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        get { return Program.RestorationStep._unique_RestoreNearCriticalMax; }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsRestoreNearCriticalMax
      {
        [DebuggerNonUserCode] get { return Tag == 3; }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode] get { return _tag; }
      }

      /// <summary>
      /// Supplies the text that the DebuggerDisplay attribute on the type asks for.
      /// </summary>
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        return Microsoft.FSharp.Core.ExtraTopLevelOperators
          .PrintFormatToString<FSharpFunc<RestorationStep, string>>(new PrintfFormat<FSharpFunc<RestorationStep, string>, Unit, string, string>("%+0.8A")).Invoke(this);
      }

      public override string ToString()
      {
        return Microsoft.FSharp.Core.ExtraTopLevelOperators
          .PrintFormatToString<FSharpFunc<RestorationStep, string>>(new PrintfFormat<FSharpFunc<RestorationStep, string>, Unit, string, string, RestorationStep>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Different cases order by tag difference. For example, NoRestoration against
      /// RestoreNearCriticalMax returns 0 - 3 = -3. Within the same case, titles compare with nulls
      /// first, and backward-pass targets compare by target and then by handle. Cases 0 and 3 have
      /// no data and always tie at 0.
      /// </summary>
      public int CompareTo(RestorationStep obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            var tag1 = _tag;
            var tag2 = obj._tag;
            if (tag1 != tag2)
              return tag1 - tag2;
            switch (Tag)
            {
              case 1:
              {
                var x = (RestorePrevTitle)this;
                var y = (RestorePrevTitle)obj;
                // F#'s generic comparer orders strings ordinally, so "B" sorts before "a".
                IComparer comp = LanguagePrimitives.GenericComparer;
                if (x.item == null)
                  return y.item == null ? 0 : -1;
                if (y.item == null)
                  return 1;
                return comp.Compare(x.item, y.item);
              }
              case 2:
              {
                var x = (RestorationStep.RestoreBackwardPassTarget)this;
                var y = (RestorationStep.RestoreBackwardPassTarget)obj;
                var num = x.item1.CompareTo(y.item1);
                // A nonzero result on the target decides the order, so the handle is compared only
                // when the targets tie.
                if (num < 0)
                  return num;
                if (num > 0)
                  return num;
                return x.item2.CompareTo(y.item2);
              }
            }

            return 0;
          }

          // A null argument sorts before any value, so a non-null instance returns 1.
          return 1;
        }

        return obj == null ? 0 : -1;
      }

      /// <summary>
      /// Casts without checking, so a non-RestorationStep argument throws InvalidCastException. A
      /// null argument casts successfully and yields 1.
      /// </summary>
      public int CompareTo(object obj)
      {
        return CompareTo((RestorationStep)obj);
      }

      /// <summary>
      /// Same ordering as the typed overload, except that titles are compared with the supplied
      /// comparer instead of the generic one.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        var obj1 = (RestorationStep)obj;
        if (this != null)
        {
          if (obj1 != null)
          {
            var tag1 = _tag;
            var tag2 = obj1._tag;
            if (tag1 != tag2)
              return tag1 - tag2;
            switch (Tag)
            {
              case 1:
              {
                var x = (RestorePrevTitle)this;
                var y = (RestorePrevTitle)obj1;
                if (x.item == null)
                  return y.item == null ? 0 : -1;
                if (y.item == null)
                  return 1;
                return comp.Compare(x.item, y.item);
              }
              case 2:
              {
                var x = (RestorationStep.RestoreBackwardPassTarget)this;
                var y = (RestorationStep.RestoreBackwardPassTarget)obj1;
                var num = x.item1.CompareTo(y.item1);
                if (num < 0)
                  return num;
                if (num > 0)
                  return num;
                return x.item2.CompareTo(y.item2);
              }
            }

            return 0;
          }

          return 1;
        }

        return (RestorationStep)obj1 == null ? 0 : -1;
      }

      /// <summary>
      /// Cases with data start the fold from their tag. With a title hash of h, case 1 yields
      /// -1640531527 + h + 64 + 0. Case 2 mixes the handle first and the target second. Cases
      /// without data return their tag, 0 or 3, unchanged.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        unchecked
        {
          if (this != null)
          {
            var num = 0;
            switch (Tag)
            {
              case 1:
              {
                var _this = (RestorePrevTitle)this;
                num = 1;
                var previous = num;
                int titleHash;
                // A null title adds 0, matching Equals, which treats two null titles as equal.
                if (_this.item != null)
                {
                  var value = _this.item;
                  titleHash = value.GetHashCode();
                }
                else
                {
                  titleHash = 0;
                }

                num = -1640531527 + (titleHash + ((previous << 6) + (previous >> 2)));
                return num;
              }
              case 2:
              {
                var _this = (RestorationStep.RestoreBackwardPassTarget)this;
                num = 2;
                var previous1 = num;
                var handle = _this.item2;
                // The handle and the target each receive comp, so their inner fields hash under
                // the same rules as the whole union.
                num = -1640531527 + (handle.GetHashCode(comp) + ((previous1 << 6) + (previous1 >> 2)));
                var previous2 = num;
                var target = _this.item1;
                num = -1640531527 + (target.GetHashCode(comp) + ((previous2 << 6) + (previous2 >> 2)));
                return num;
              }
            }

            return _tag;
          }

          return 0;
        }
      }

      public sealed override int GetHashCode()
      {
        // Uses F#'s generic equality comparer, the same one Model uses for its hash.
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// The tags must match first. Case 1 compares titles ordinally, and case 2 needs both target
      /// and handle to be equal under comp. Cases 0 and 3 are equal on the tag alone, and a null or
      /// non-RestorationStep argument is never equal.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          if (obj is RestorationStep y)
          {
            var tag1 = _tag;
            var tag2 = y._tag;
            if (tag1 == tag2)
            {
              switch (Tag)
              {
                case 1:
                {
                  var x = (RestorePrevTitle)this;
                  var y1 = (RestorePrevTitle)y;
                  return string.Equals(x.item, y1.item);
                }
                case 2:
                {
                  var x = (RestorationStep.RestoreBackwardPassTarget)this;
                  var y1 = (RestorationStep.RestoreBackwardPassTarget)y;
                  return x.item1.Equals(y1.item1, comp) && x.item2.Equals(y1.item2, comp);
                }
              }

              return true;
            }

            return false;
          }

          return false;
        }

        return obj is null;
      }
    }
  }
}

/*
 * Defines the progress value a delay calculation reports and the callbacks that produce it.
 * CalculationProgress is an immutable struct holding stage number, stage count, stage name and
 * percent. It compares, hashes and tests equality field by field. Each Report class wraps an
 * IProgress<CalculationProgress> and turns a bare percent into a full value for one fixed stage. A
 * three-stage run reports 1/3 Unify, 2/3 Analyze Network and 3/3 Simulate, while a simulate-only
 * run reports 1/1 Simulate. CachedScheduleInputs pairs ProcessedCalendar schedule inputs with a
 * unit-to-unit function.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace Da.ModuleData
{
  internal static class DelayCalculation
  {
    /// <summary>
    /// A zero-length array exposed as a read-only collection; being static readonly, one instance
    /// is shared by every use.
    /// </summary>
    internal static readonly IReadOnlyCollection<int> emptyItems = new int[0];
    internal static int counter;
  }
}

namespace Da
{
  using static Da.Calendars;
  using static Da.Types;

  public static partial class DelayCalculation
  {
    public partial struct CalculationProgress : global::System.IEquatable<CalculationProgress>, global::System.Collections.IStructuralEquatable, global::System.IComparable<CalculationProgress>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
      /// <summary>
      /// Marks the fourth record field (indices start at 0), after stage number, stage count and
      /// name, and exposes bzp.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public int percentComplete
      {
        get
        {
          return bzp;
        }
      }

      /// <summary>
      /// Values are stored exactly as given, with no range check, so a percent above 100 or a stage
      /// number above the count is kept.
      /// </summary>
      public CalculationProgress(int stageNum, int numStages, string stageName, int percentComplete)
      {
        this.bzm = stageNum;
        this.bzn = numStages;
        this.bzo = stageName;
        this.bzp = percentComplete;
      }

      public override string ToString()
      {
        // Uses F# structured formatting, so the text shows every field with its value.
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Da.DelayCalculation.CalculationProgress, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<CalculationProgress, string>, Unit, string, string,
        CalculationProgress>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Orders by stage number, then stage count, then name, then percent. For example,
      /// (2,3,"Analyze Network",90) sorts before (3,3,"Simulate",0) because 2 &lt; 3 settles it
      /// before percent is read.
      /// </summary>
      public int CompareTo(CalculationProgress obj)
      {
        int num;
        int num2 = bzm;
        int num3 = obj.bzm;
        int num4;
        if (num2 < num3)
        {
          num4 = -1;
        }
        else
        {
          num4 = ((num2 > num3) ? 1 : 0);
        }
        if ((num = num4) != 0)
        {
          return num;
        }
        num3 = bzn;
        int num5 = obj.bzn;
        int num6;
        if (num3 < num5)
        {
          num6 = -1;
        }
        else
        {
          num6 = ((num3 > num5) ? 1 : 0);
        }
        num2 = num6;
        if (num2 != 0)
        {
          return num2;
        }
        // Ordinal comparison uses character codes, not culture, and a null name sorts before any
        // non-null one. The raw result may be any negative or positive number, not only -1 or 1,
        // so callers should test only its sign.
        num3 = string.CompareOrdinal(bzo, obj.bzo);
        if (num3 < 0)
        {
          return num3;
        }
        if (num3 > 0)
        {
          return num3;
        }
        num5 = bzp;
        int num7 = obj.bzp;
        if (num5 < num7)
        {
          return -1;
        }
        return ((num5 > num7) ? 1 : 0);
      }

      /// <summary>
      /// Unboxing throws InvalidCastException for another type and NullReferenceException for null.
      /// </summary>
      public int CompareTo(object obj)
      {
        return CompareTo((CalculationProgress)obj);
      }

      /// <summary>
      /// Same ordering as the typed CompareTo; comp is never consulted.
      /// </summary>
      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        CalculationProgress calculationProgress = (CalculationProgress)obj;
        int num;
        int num2 = bzm;
        int num3 = calculationProgress.bzm;
        int num4;
        if (num2 < num3)
        {
          num4 = -1;
        }
        else
        {
          num4 = ((num2 > num3) ? 1 : 0);
        }
        if ((num = num4) != 0)
        {
          return num;
        }
        num3 = bzn;
        int num5 = calculationProgress.bzn;
        int num6;
        if (num3 < num5)
        {
          num6 = -1;
        }
        else
        {
          num6 = ((num3 > num5) ? 1 : 0);
        }
        num2 = num6;
        if (num2 != 0)
        {
          return num2;
        }
        num3 = string.CompareOrdinal(bzo, calculationProgress.bzo);
        if (num3 < 0)
        {
          return num3;
        }
        if (num3 > 0)
        {
          return num3;
        }
        num5 = bzp;
        int num7 = calculationProgress.bzp;
        if (num5 < num7)
        {
          return -1;
        }
        return ((num5 > num7) ? 1 : 0);
      }

      /// <summary>
      /// Folds the fields in reverse order: percent, name, count, then stage number. Each step adds
      /// the constant, the field's value or hash, and the running value shifted left 6 and right 2,
      /// with int overflow wrapping. With percent 50, the first step gives -1640531527 + 50 =
      /// -1640531477. A null name adds 0, and comp is unused.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        int num = 0;
        num = -1640531527 + (bzp + ((num << 6) + (num >> 2)));
        int num2 = -1640531527;
        string text = bzo;

        int num3 = ((text == null) ? 0 : ((object)text).GetHashCode());
        num = num2 + (num3 + ((num << 6) + (num >> 2)));
        num = -1640531527 + (bzn + ((num << 6) + (num >> 2)));
        return -1640531527 + (bzm + ((num << 6) + (num >> 2)));
      }

      public override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        // Any other type, including null, yields false rather than an exception.
        if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<CalculationProgress>(obj))
        {
          return false;
        }
        CalculationProgress calculationProgress = (CalculationProgress)obj;
        if (bzm == calculationProgress.bzm)
        {
          if (bzn == calculationProgress.bzn)
          {
            // Static string.Equals is ordinal and treats two null names as equal, so Equals is
            // true exactly when CompareTo returns 0.
            if (string.Equals(bzo, calculationProgress.bzo))
            {
              return bzp == calculationProgress.bzp;
            }
            return false;
          }
          return false;
        }
        return false;
      }

      public bool Equals(CalculationProgress obj)
      {
        if (bzm == obj.bzm)
        {
          if (bzn == obj.bzn)
          {
            if (string.Equals(bzo, obj.bzo))
            {
              return bzp == obj.bzp;
            }
            return false;
          }
          return false;
        }
        return false;
      }

      public override bool Equals(object obj)
      {
        if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<CalculationProgress>(obj))
        {
          return false;
        }
        return Equals((CalculationProgress)obj);
      }
    }

    [Serializable]
    internal sealed class ReportSimulateStage : FSharpFunc<int, Unit>
    {
      /// <summary>
      /// The sink that every Invoke reports to; it is set once, in the constructor.
      /// </summary>
      public IProgress<CalculationProgress> progress;

      [DebuggerNonUserCode]
      internal ReportSimulateStage(IProgress<CalculationProgress> progress)
      {
        this.progress = progress;
      }

      /// <summary>
      /// Always reports stage 3 of 3 with percent passed through unchanged; the null return is F#'s
      /// unit value.
      /// </summary>
      public override Unit Invoke(int percent)
      {
        progress.Report(new CalculationProgress(3, 3, "Simulate", percent));
        return null;
      }
    }

    [Serializable]
    internal sealed class ReportAnalyzeNetworkStage : FSharpFunc<int, Unit>
    {
      public IProgress<CalculationProgress> progress;

      [DebuggerNonUserCode]
      internal ReportAnalyzeNetworkStage(IProgress<CalculationProgress> progress)
      {
        this.progress = progress;
      }

      public override Unit Invoke(int percent)
      {
        // Middle stage of the three-stage run.
        progress.Report(new CalculationProgress(2, 3, "Analyze Network", percent));
        return null;
      }
    }

    [Serializable]
    internal sealed class ReportUnifyStage : FSharpFunc<int, Unit>
    {
      public IProgress<CalculationProgress> progress;

      [DebuggerNonUserCode]
      internal ReportUnifyStage(IProgress<CalculationProgress> progress)
      {
        this.progress = progress;
      }

      public override Unit Invoke(int percent)
      {
        // First stage of the three-stage run.
        progress.Report(new CalculationProgress(1, 3, "Unify", percent));
        return null;
      }
    }

    [Serializable]
    internal sealed class ReportSimulateOnly : FSharpFunc<int, Unit>
    {
      public IProgress<CalculationProgress> progress;

      [DebuggerNonUserCode]
      internal ReportSimulateOnly(IProgress<CalculationProgress> progress)
      {
        this.progress = progress;
      }

      public override Unit Invoke(int percent)
      {
        // Reports a one-stage run, so the stage number and the count are both 1.
        progress.Report(new CalculationProgress(1, 1, "Simulate", percent));
        return null;
      }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class CachedScheduleInputs : IDisposable
    {
      /// <summary>
      /// Takes and returns unit, so it acts only through side effects.
      /// </summary>
      internal FSharpFunc<Unit, Unit> onDispose;

      /// <summary>
      /// Schedule inputs typed with ProcessedCalendar as their calendar form.
      /// </summary>
      internal ScheduleInputs<ProcessedCalendar> inputs;
    }
}
}

using System;
using System.Threading.Tasks;

namespace Da
{
  public static partial class Program
  {
    internal static Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> asq(
      Program.Model model,
      Program.RestorationStep restorationStep,
      Microsoft.FSharp.Core.Unit unitVar)
    {
      Program.RestorationStep.RestoreBackwardPassTarget fsharpAlternative = (Program.RestorationStep.RestoreBackwardPassTarget) restorationStep;
      SchedulingEngine.BackwardPassTarget item1 = fsharpAlternative.item1;
      Da.Shared.ElementHandle item2 = fsharpAlternative.item2;
      Microsoft.FSharp.Core.FSharpValueOption<Annotations.SimulationModel> atr = model.dataset;
      if (atr.Tag == (sbyte) 0)
        return new Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(new Program.Model(model.title, Program.ProcessingDisplay.NoProcessing, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
      Annotations.SimulationModel dataset = atr.Item;
      Annotations.SimulationSettings bsg = dataset.bsg;
      Annotations.SimulationSettings simulationSettings = new Annotations.SimulationSettings(item1, item2, bsg.bsd, bsg.bse);
      Annotations.SimulationModel dataset1 = new Annotations.SimulationModel(dataset.bsf, simulationSettings, dataset.bsh, dataset.bsi, dataset.bsj, dataset.bsk, dataset.bsl, dataset.bsm, dataset.bsn, dataset.bso, dataset.bsp);
      return new Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(new Program.Model(model.title, Program.ProcessingDisplay.NoProcessing, Microsoft.FSharp.Core.FSharpValueOption<Annotations.SimulationModel>.NewValueSome(dataset1), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
    }

    internal static Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> asr(
      Program.Model model,
      Microsoft.FSharp.Core.Unit unitVar)
    {
      Microsoft.FSharp.Core.FSharpValueOption<Annotations.SimulationModel> atr = model.dataset;
      if (atr.Tag == (sbyte) 0)
        return new Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(new Program.Model(model.title, Program.ProcessingDisplay.NoProcessing, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
      Annotations.SimulationModel item = atr.Item;
      int ckt = item.bsi.bxx.bxu.ckt;
      double num = (double) ckt / 1440.0;
      string bsf = item.bsf;
      Annotations.SimulationSettings bsg = item.bsg;
      Annotations.SimulationSettings simulationSettings = new Annotations.SimulationSettings(bsg.bsb, bsg.bsc, bsg.bsd, num);
      Annotations.SimulationModel dataset = new Annotations.SimulationModel(bsf, simulationSettings, item.bsh, item.bsi, item.bsj, item.bsk, item.bsl, item.bsm, item.bsn, item.bso, item.bsp);
      return new Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(new Program.Model(model.title, Program.ProcessingDisplay.NoProcessing, Microsoft.FSharp.Core.FSharpValueOption<Annotations.SimulationModel>.NewValueSome(dataset), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
    }

    internal static Task<Types.Cancellable<DelayCalculation.PartitionedDataset>> asu(
      Types.ApplicationContext appCtx,
      Program.Model model,
      Annotations.SimulationModel dataset,
      SchedulingEngine.BackwardPassTarget newTarget,
      Microsoft.FSharp.Core.Unit unitVar0)
    {
      Progress<DelayCalculation.CalculationProgress> progress = new Progress<DelayCalculation.CalculationProgress>(new Action<DelayCalculation.CalculationProgress>(new Program.ReportProgress(model).Invoke));
      return Task.Run<Types.Cancellable<DelayCalculation.PartitionedDataset>>(new Func<Types.Cancellable<DelayCalculation.PartitionedDataset>>(new Program.ga(appCtx, model, dataset, newTarget, progress).Invoke));
    }

    internal static Task<Types.Cancellable<DelayCalculation.PartitionedDataset>> asv(
      Types.ApplicationContext appCtx,
      Program.Model model,
      Annotations.SimulationModel dataset,
      int nearCriticalMaxMinutes,
      Microsoft.FSharp.Core.Unit unitVar0)
    {
      Progress<DelayCalculation.CalculationProgress> progress = new Progress<DelayCalculation.CalculationProgress>(new Action<DelayCalculation.CalculationProgress>(new Program.ReportProgress(model).Invoke));
      return Task.Run<Types.Cancellable<DelayCalculation.PartitionedDataset>>(new Func<Types.Cancellable<DelayCalculation.PartitionedDataset>>(new Program.gc(appCtx, model, dataset, nearCriticalMaxMinutes, progress).Invoke));
    }

    internal static Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> asx(
      Program.Model model,
      Annotations.SimulationModel dataset,
      Microsoft.FSharp.Core.FSharpValueOption<TimelineNodePtr> matchValue,
      Microsoft.FSharp.Core.Unit unitVar)
    {
      TimelineNodePtr item = matchValue.Item;
      Annotations.AnnotationState bqs = dataset.bsm.bqs;
      int num = bqs.bqk - 1 >= 0 ? bqs.bqk - 1 : bqs.bqj.Length - 1;
      Annotations.AnnotationState annotationState = new Annotations.AnnotationState(bqs.bqh, bqs.bqi, bqs.bqj, num, bqs.bql);
      if (num != 0)
      {
        annotationState.bql[item.arn] = num;
      }
      else
      {
        bool flag = annotationState.bql.ContainsKey(item.arn);
        if (flag)
          annotationState.bql.Remove(item.arn);
      }
      Annotations.NetworkViewState bsm = dataset.bsm;
      Annotations.SimulationModel dataset1 = new Annotations.SimulationModel(dataset.bsf, dataset.bsg, dataset.bsh, dataset.bsi, dataset.bsj, dataset.bsk, dataset.bsl, new Annotations.NetworkViewState(bsm.bqm, bsm.bqn, bsm.bqo, bsm.bqp, bsm.bqq, bsm.bqr, annotationState, bsm.bqt, bsm.bqu, bsm.bqv, bsm.bqw), dataset.bsn, dataset.bso, dataset.bsp);
      return new Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(new Program.Model(model.title, model.processingDisplay, Microsoft.FSharp.Core.FSharpValueOption<Annotations.SimulationModel>.NewValueSome(dataset1), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
    }

    internal static Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> asy(
      Program.Model model,
      Annotations.SimulationModel dataset,
      Microsoft.FSharp.Core.FSharpValueOption<TimelineNodePtr> matchValue,
      Microsoft.FSharp.Core.Unit unitVar)
    {
      TimelineNodePtr item = matchValue.Item;
      Annotations.AnnotationState bqs = dataset.bsm.bqs;
      int num = (bqs.bqk + 1) % bqs.bqj.Length;
      Annotations.AnnotationState annotationState = new Annotations.AnnotationState(bqs.bqh, bqs.bqi, bqs.bqj, num, bqs.bql);
      if (num != 0)
      {
        annotationState.bql[item.arn] = num;
      }
      else
      {
        bool flag = annotationState.bql.ContainsKey(item.arn);
        if (flag)
          annotationState.bql.Remove(item.arn);
      }
      Annotations.NetworkViewState bsm = dataset.bsm;
      Annotations.SimulationModel dataset1 = new Annotations.SimulationModel(dataset.bsf, dataset.bsg, dataset.bsh, dataset.bsi, dataset.bsj, dataset.bsk, dataset.bsl, new Annotations.NetworkViewState(bsm.bqm, bsm.bqn, bsm.bqo, bsm.bqp, bsm.bqq, bsm.bqr, annotationState, bsm.bqt, bsm.bqu, bsm.bqv, bsm.bqw), dataset.bsn, dataset.bso, dataset.bsp);
      return new Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(new Program.Model(model.title, model.processingDisplay, Microsoft.FSharp.Core.FSharpValueOption<Annotations.SimulationModel>.NewValueSome(dataset1), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
    }

    internal static Task<int> asz(Types.ApplicationContext appCtx, Microsoft.FSharp.Core.Unit unitVar0)
    {
      return Task.Run<int>(new Func<int>(() => flushLogsNow(appCtx)));
    }

    internal static Task<Microsoft.FSharp.Core.Unit> ata(Types.ApplicationContext appCtx, Microsoft.FSharp.Core.Unit unitVar0)
    {
      return FSharp.Control.Tasks.TaskBuilder.run<Microsoft.FSharp.Core.Unit>((Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, FSharp.Control.Tasks.TaskBuilder.Step<Microsoft.FSharp.Core.Unit>>) new Program.BinderWithCancellationTask(appCtx));
    }

    internal static string atb(
      UtilFs.Collections.TypedIndexArray<string> actCodes,
      UtilFs.Collections.TypedIndexArray<int> actNameIdToActId,
      int idx,
      string name)
    {
      if (idx == 0)
        return "";
      int index = actNameIdToActId.rawArrayUnsafe[idx];
      object[] objArray = new object[2];
      int num = 0;
      objArray[num] = (object) actCodes.rawArrayUnsafe[index];
      objArray[1] = (object) name;
      return Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<string>((Microsoft.FSharp.Core.PrintfFormat<string, Microsoft.FSharp.Core.Unit, string, string>) new Microsoft.FSharp.Core.PrintfFormat<string, Microsoft.FSharp.Core.Unit, string, string, Tuple<string, string>>("%P(): %P()", objArray, (Type[]) null));
    }
  }
}

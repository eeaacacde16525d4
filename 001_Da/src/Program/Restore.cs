/*
 * Update handlers and task starters for a model-update loop over Program.Model. Each handler takes
 * the current model and returns a rebuilt model paired with an empty list of commands, so any
 * follow-up work has to come from elsewhere. The restore handlers write a value back into the
 * dataset's SimulationSettings and clear the processing display. The annotation-page handlers step
 * the network view's selected page with wrap-around and record the choice per timeline node. The
 * start functions move resimulation, log flushing and shutdown off the calling thread.
 */
using System;
using System.Threading.Tasks;

namespace Da
{
  public static partial class Program
  {
    internal static Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> restoreBackwardPassTarget(
      Program.Model model,
      Program.RestorationStep restorationStep,
      Microsoft.FSharp.Core.Unit unitVar)
    {
      // The cast throws InvalidCastException unless the step is the RestoreBackwardPassTarget
      // case, so callers route only that case here; item1 becomes the new target and item2 its
      // handle.
      Program.RestorationStep.RestoreBackwardPassTarget fsharpAlternative = (Program.RestorationStep.RestoreBackwardPassTarget) restorationStep;
      SchedulingEngine.BackwardPassTarget item1 = fsharpAlternative.item1;
      Da.Shared.ElementHandle item2 = fsharpAlternative.item2;
      Microsoft.FSharp.Core.FSharpValueOption<Annotations.SimulationModel> atr = model.dataset;
      // Tag 0 is ValueNone: with no dataset loaded, the handler only switches the processing
      // display off and leaves everything else as it was.
      if (atr.Tag == (sbyte) 0)
        return new Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(new Program.Model(model.title, Program.ProcessingDisplay.NoProcessing, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
      Annotations.SimulationModel dataset = atr.Item;
      Annotations.SimulationSettings bsg = dataset.simulationSettings;
      // Only target and handle are replaced; the near-critical editing flag and the maximum in
      // days carry over unchanged.
      Annotations.SimulationSettings simulationSettings = new Annotations.SimulationSettings(item1, item2, bsg.isEditingNearCritical, bsg.nearCriticalMaxDays);
      Annotations.SimulationModel dataset1 = new Annotations.SimulationModel(dataset.name, simulationSettings, dataset.unifiedSchedule, dataset.partitioned, dataset.timelineState, dataset.scheduleCache, dataset.reportView, dataset.networkView, dataset.ganttView, dataset.scheduleElementViews, dataset.activityFind);
      // Model and SimulationModel are rebuilt field by field, so a field added to either type has
      // to be threaded through every such constructor call in this file.
      return new Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(new Program.Model(model.title, Program.ProcessingDisplay.NoProcessing, Microsoft.FSharp.Core.FSharpValueOption<Annotations.SimulationModel>.NewValueSome(dataset1), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
    }

    internal static Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> restoreNearCriticalMax(
      Program.Model model,
      Microsoft.FSharp.Core.Unit unitVar)
    {
      Microsoft.FSharp.Core.FSharpValueOption<Annotations.SimulationModel> atr = model.dataset;
      if (atr.Tag == (sbyte) 0)
        return new Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(new Program.Model(model.title, Program.ProcessingDisplay.NoProcessing, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
      Annotations.SimulationModel item = atr.Item;
      // The simulated parameters hold the near-critical maximum in minutes, while the settings
      // keep it in days.
      int ckt = item.partitioned.simulated.simulationParameters.nearCriticalMax;
      // Dividing by 1440, the minutes in a day, converts the value: 2880 minutes gives 2.0 days
      // and 720 gives 0.5, so fractional days survive.
      double num = (double) ckt / 1440.0;
      string bsf = item.name;
      Annotations.SimulationSettings bsg = item.simulationSettings;
      // Target, handle and editing flag are kept, so this reverts the edited near-critical maximum
      // to the value the last simulation actually used.
      Annotations.SimulationSettings simulationSettings = new Annotations.SimulationSettings(bsg.target, bsg.targetHandle, bsg.isEditingNearCritical, num);
      Annotations.SimulationModel dataset = new Annotations.SimulationModel(bsf, simulationSettings, item.unifiedSchedule, item.partitioned, item.timelineState, item.scheduleCache, item.reportView, item.networkView, item.ganttView, item.scheduleElementViews, item.activityFind);
      return new Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(new Program.Model(model.title, Program.ProcessingDisplay.NoProcessing, Microsoft.FSharp.Core.FSharpValueOption<Annotations.SimulationModel>.NewValueSome(dataset), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
    }

    internal static Task<Types.Cancellable<DelayCalculation.PartitionedDataset>> startResimulationForTargetTask(
      Types.ApplicationContext appCtx,
      Program.Model model,
      Annotations.SimulationModel dataset,
      SchedulingEngine.BackwardPassTarget newTarget,
      Microsoft.FSharp.Core.Unit unitVar0)
    {
      // Progress<T> captures the SynchronizationContext current when it is built, so calling this
      // on the UI thread makes ReportProgress run there even though the work runs on the thread
      // pool.
      Progress<DelayCalculation.CalculationProgress> progress = new Progress<DelayCalculation.CalculationProgress>(new Action<DelayCalculation.CalculationProgress>(new Program.ReportProgress(model).Invoke));
      // The resimulation runs on a pool thread; the task's Cancellable result wraps the new
      // PartitionedDataset, and the caller decides how to apply it to the model.
      return Task.Run<Types.Cancellable<DelayCalculation.PartitionedDataset>>(new Func<Types.Cancellable<DelayCalculation.PartitionedDataset>>(new Program.ResimulateForTarget(appCtx, model, dataset, newTarget, progress).Invoke));
    }

    internal static Task<Types.Cancellable<DelayCalculation.PartitionedDataset>> startResimulationForNearCriticalMaxTask(
      Types.ApplicationContext appCtx,
      Program.Model model,
      Annotations.SimulationModel dataset,
      int nearCriticalMaxMinutes,
      Microsoft.FSharp.Core.Unit unitVar0)
    {
      // Same arrangement as the target version, but the input is the near-critical maximum in
      // minutes, the unit read back in restoreNearCriticalMax.
      Progress<DelayCalculation.CalculationProgress> progress = new Progress<DelayCalculation.CalculationProgress>(new Action<DelayCalculation.CalculationProgress>(new Program.ReportProgress(model).Invoke));
      return Task.Run<Types.Cancellable<DelayCalculation.PartitionedDataset>>(new Func<Types.Cancellable<DelayCalculation.PartitionedDataset>>(new Program.ResimulateForNearCriticalMax(appCtx, model, dataset, nearCriticalMaxMinutes, progress).Invoke));
    }

    internal static Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> selectPrevAnnotationPage(
      Program.Model model,
      Annotations.SimulationModel dataset,
      Microsoft.FSharp.Core.FSharpValueOption<TimelineNodePtr> matchValue,
      Microsoft.FSharp.Core.Unit unitVar)
    {
      // Reading Item requires matchValue to be ValueSome, so the caller must already have matched
      // a selected timeline node.
      TimelineNodePtr item = matchValue.Item;
      Annotations.AnnotationState bqs = dataset.networkView.annotations;
      // Stepping back from the first page wraps to the last: with 3 pages, index 0 goes to 2 and
      // index 2 goes to 1.
      int num = bqs.selectedPageIdx - 1 >= 0 ? bqs.selectedPageIdx - 1 : bqs.pages.Length - 1;
      Annotations.AnnotationState annotationState = new Annotations.AnnotationState(bqs.show, bqs.setId, bqs.pages, num, bqs.cachedSelectedPageByTimelineNode);
      // Only a non-zero page is remembered for the node; selecting page 0 deletes the entry, so a
      // node without an entry stands for the first page.
      if (num != 0)
      {
        annotationState.cachedSelectedPageByTimelineNode[item.key] = num;
      }
      else
      {
        // The ContainsKey check avoids removing a key the node never had; Remove would also simply
        // return false in that case.
        bool flag = annotationState.cachedSelectedPageByTimelineNode.ContainsKey(item.key);
        if (flag)
          annotationState.cachedSelectedPageByTimelineNode.Remove(item.key);
      }
      Annotations.NetworkViewState bsm = dataset.networkView;
      // Only the annotations inside NetworkViewState change; every other view field is copied so
      // the rest of the network view keeps its state.
      Annotations.SimulationModel dataset1 = new Annotations.SimulationModel(dataset.name, dataset.simulationSettings, dataset.unifiedSchedule, dataset.partitioned, dataset.timelineState, dataset.scheduleCache, dataset.reportView, new Annotations.NetworkViewState(bsm.isLegendPaneExpanded, bsm.colorsMode, bsm.labelsMode, bsm.showNearCritical, bsm.nearCriticalThreshold, bsm.nearCriticalThresholdMax, annotationState, bsm.renderInputs, bsm.singleActCodeAndNameLabels, bsm.chainCodeOnlyLabelCache, bsm.chainCodeAndNameLabelCache), dataset.ganttView, dataset.scheduleElementViews, dataset.activityFind);
      // Unlike the restore handlers, this keeps model.processingDisplay as it is, because paging
      // annotations does not end any processing.
      return new Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(new Program.Model(model.title, model.processingDisplay, Microsoft.FSharp.Core.FSharpValueOption<Annotations.SimulationModel>.NewValueSome(dataset1), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
    }

    internal static Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> selectNextAnnotationPage(
      Program.Model model,
      Annotations.SimulationModel dataset,
      Microsoft.FSharp.Core.FSharpValueOption<TimelineNodePtr> matchValue,
      Microsoft.FSharp.Core.Unit unitVar)
    {
      TimelineNodePtr item = matchValue.Item;
      Annotations.AnnotationState bqs = dataset.networkView.annotations;
      // Modulo wraps forward: with 3 pages, index 2 goes to 0. This expects at least one page,
      // since a zero length makes the modulo throw DivideByZeroException.
      int num = (bqs.selectedPageIdx + 1) % bqs.pages.Length;
      Annotations.AnnotationState annotationState = new Annotations.AnnotationState(bqs.show, bqs.setId, bqs.pages, num, bqs.cachedSelectedPageByTimelineNode);
      // Same caching rule as the previous-page handler, so stepping forward or back onto page 0
      // both clear the node's entry.
      if (num != 0)
      {
        annotationState.cachedSelectedPageByTimelineNode[item.key] = num;
      }
      else
      {
        bool flag = annotationState.cachedSelectedPageByTimelineNode.ContainsKey(item.key);
        if (flag)
          annotationState.cachedSelectedPageByTimelineNode.Remove(item.key);
      }
      Annotations.NetworkViewState bsm = dataset.networkView;
      // The rebuild matches selectPrevAnnotationPage; the two handlers differ only in how the new
      // index is computed.
      Annotations.SimulationModel dataset1 = new Annotations.SimulationModel(dataset.name, dataset.simulationSettings, dataset.unifiedSchedule, dataset.partitioned, dataset.timelineState, dataset.scheduleCache, dataset.reportView, new Annotations.NetworkViewState(bsm.isLegendPaneExpanded, bsm.colorsMode, bsm.labelsMode, bsm.showNearCritical, bsm.nearCriticalThreshold, bsm.nearCriticalThresholdMax, annotationState, bsm.renderInputs, bsm.singleActCodeAndNameLabels, bsm.chainCodeOnlyLabelCache, bsm.chainCodeAndNameLabelCache), dataset.ganttView, dataset.scheduleElementViews, dataset.activityFind);
      return new Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(new Program.Model(model.title, model.processingDisplay, Microsoft.FSharp.Core.FSharpValueOption<Annotations.SimulationModel>.NewValueSome(dataset1), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
    }

    internal static Task<int> startFlushLogsTask(Types.ApplicationContext appCtx, Microsoft.FSharp.Core.Unit unitVar0)
    {
      // flushLogsNow runs on a pool thread, and its int result becomes the task's result, so the
      // caller can await the flush without blocking.
      return Task.Run<int>(new Func<int>(() => flushLogsNow(appCtx)));
    }

    internal static Task<Microsoft.FSharp.Core.Unit> startShutdownTask(Types.ApplicationContext appCtx, Microsoft.FSharp.Core.Unit unitVar0)
    {
      // The TaskBuilder computation held by BinderWithCancellationTask, built with appCtx, is
      // started by run and returned as a Task of Unit.
      return FSharp.Control.Tasks.TaskBuilder.run<Microsoft.FSharp.Core.Unit>((Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, FSharp.Control.Tasks.TaskBuilder.Step<Microsoft.FSharp.Core.Unit>>) new Program.BinderWithCancellationTask(appCtx));
    }

    internal static string formatActivityCodeAndName(
      UtilFs.Collections.TypedIndexArray<string> actCodes,
      UtilFs.Collections.TypedIndexArray<int> actNameIdToActId,
      int idx,
      string name)
    {
      // Index 0 returns an empty string without touching either array, so 0 works as the "no
      // activity name" slot.
      if (idx == 0)
        return "";
      // Two lookups: the name index maps to an activity id, and that id picks the activity code.
      // Both go straight to the raw arrays, so an index outside their bounds throws
      // IndexOutOfRangeException.
      int index = actNameIdToActId.rawArrayUnsafe[idx];
      object[] objArray = new object[2];
      int num = 0;
      objArray[num] = (object) actCodes.rawArrayUnsafe[index];
      objArray[1] = (object) name;
      // The format fills its two holes from objArray in order, code then name, so code "A100" and
      // name "Excavate" produce "A100: Excavate".
      return Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<string>((Microsoft.FSharp.Core.PrintfFormat<string, Microsoft.FSharp.Core.Unit, string, string>) new Microsoft.FSharp.Core.PrintfFormat<string, Microsoft.FSharp.Core.Unit, string, string, Tuple<string, string>>("%P(): %P()", objArray, (Type[]) null));
    }
  }
}

/*
 * Closure objects that each turn the current simulation dataset into an Elmish update result: a
 * rebuilt Model carrying a new dataset, plus the commands to run next. Each Invoke copies the
 * dataset's records field by field, swaps in the changed value, and wraps the new dataset in
 * ValueSome inside a Model that repeats every other field of the captured model. Most edits return
 * no commands. The backward-pass target edit instead returns an async command: ReanalyzeForTarget
 * starts the resimulation, and ReanalysisResultToMsg maps the outcome back to a Msg. The find and
 * timeline-selection edits also change highlights through the network and Gantt render inputs
 * before building the new model.
 */
using System;
using Controls;
using Elmish;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Commands = Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>;
using UpdateResult = System.Tuple<Da.Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>;

namespace Da
{
  public static partial class Program
  {
    internal sealed partial class SelectSectionInDataset : FSharpFunc<Annotations.SimulationModel, UpdateResult>
    {
      /// <summary>
      /// Replaces only the report view of the dataset; every other dataset field and the rest of
      /// the model carry over unchanged, and no command is issued.
      /// </summary>
      public override UpdateResult Invoke(Annotations.SimulationModel dataset)
      {
        // Report.goToSection works from the table-of-contents list box held by the model and the
        // dataset's current report view, giving the report data for sectionId that becomes the new
        // reportView.
        var reportData = Report.goToSection(model.reportTableOfContentsListBox, dataset.reportView, sectionId);
        var updated = new Annotations.SimulationModel(dataset.name, dataset.simulationSettings, dataset.unifiedSchedule,
          dataset.partitioned, dataset.timelineState, dataset.scheduleCache, reportData,
          dataset.networkView, dataset.ganttView, dataset.scheduleElementViews, dataset.activityFind);
        // The Model is rebuilt positionally, with every field copied from the captured model
        // except the dataset, so the argument order has to track the Model constructor; the same
        // shape recurs in each edit below.
        return new UpdateResult(
          new Model(model.title, model.processingDisplay, FSharpValueOption<Annotations.SimulationModel>.NewValueSome(updated),
            model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel,
            model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
          Commands.Empty);
      }
    }

    internal sealed partial class SetLabelsModeEdit : FSharpFunc<Annotations.SimulationModel, UpdateResult>
    {
      /// <summary>
      /// Model and labels mode captured when the edit is created, and read when the closure is
      /// applied to a dataset.
      /// </summary>
      public Model model;
      public Da.Shared.LabelsMode mode;

      internal SetLabelsModeEdit(Model model, Da.Shared.LabelsMode mode)
      {
        this.model = model;
        this.mode = mode;
      }
    }

    /// <summary>
    /// Sets the flag in the first slot of the network view state, the slot that
    /// ShowAnnotationsPanelEdit reads as isLegendPaneExpanded.
    /// </summary>
    internal sealed class NetworkExpandedEdit : FSharpFunc<Annotations.SimulationModel, UpdateResult>
    {
      public Model model;
      public bool isExpanded;

      internal NetworkExpandedEdit(Model model, bool isExpanded)
      {
        this.model = model;
        this.isExpanded = isExpanded;
      }

      public override UpdateResult Invoke(Annotations.SimulationModel dataset)
      {
        var networkVS = dataset.networkView;
        // The new NetworkViewState copies every field of the old one except that first flag, which
        // takes isExpanded.
        var networkViewStatePrime =
          new Annotations.NetworkViewState(isExpanded, networkVS.colorsMode, networkVS.labelsMode,
            networkVS.showNearCritical, networkVS.nearCriticalThreshold, networkVS.nearCriticalThresholdMax,
            networkVS.annotations, networkVS.renderInputs, networkVS.singleActCodeAndNameLabels,
            networkVS.chainCodeOnlyLabelCache, networkVS.chainCodeAndNameLabelCache);
        var updated = new Annotations.SimulationModel(dataset.name, dataset.simulationSettings, dataset.unifiedSchedule,
          dataset.partitioned, dataset.timelineState, dataset.scheduleCache, dataset.reportView,
          networkViewStatePrime, dataset.ganttView, dataset.scheduleElementViews, dataset.activityFind);
        return new UpdateResult(
          new Model(model.title, model.processingDisplay, FSharpValueOption<Annotations.SimulationModel>.NewValueSome(updated),
            model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel,
            model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
          Commands.Empty);
      }
    }

    internal sealed partial class SetColorsModeEdit : FSharpFunc<Annotations.SimulationModel, UpdateResult>
    {
      /// <summary>
      /// Captures the model and the colors mode to apply when the closure runs on a dataset.
      /// </summary>
      public Model model;
      public Da.Shared.ColorsMode mode;

      internal SetColorsModeEdit(Model model, Da.Shared.ColorsMode mode)
      {
        this.model = model;
        this.mode = mode;
      }
    }

    /// <summary>
    /// Stateless mapping from a timeline node pointer to the selection target tuple used by the
    /// super list box: the node's instant as a present value, its key, and the ExtremumSelection
    /// offset mode.
    /// </summary>
    internal sealed class NodeSelectionOffset
      : FSharpFunc<TimelineNodePtr, ValueTuple<FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode>>
    {
      /// <summary>
      /// Holds no state, so one shared instance serves every caller.
      /// </summary>
      internal static readonly NodeSelectionOffset Instance = new NodeSelectionOffset();

      internal NodeSelectionOffset()
      {
      }

      public override ValueTuple<FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode> Invoke(
        TimelineNodePtr nodePtr)
      {
        // Example: a pointer with instant 12 and key 3 yields (ValueSome 12, 3,
        // ExtremumSelection).
        return new ValueTuple<FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode>(
          FSharpValueOption<int>.NewValueSome(nodePtr.instant), nodePtr.key,
          SuperListBoxSelectionOffsetMode.ExtremumSelection);
      }
    }

    internal sealed partial class SetPartitionSchemeEdit : FSharpFunc<Annotations.SimulationModel, UpdateResult>
    {
      /// <summary>
      /// Captured model and partition scheme to apply to a dataset.
      /// </summary>
      public Model model;
      public Da.Shared.TimelinePartitionScheme scheme;

      internal SetPartitionSchemeEdit(Model model, Da.Shared.TimelinePartitionScheme scheme)
      {
        this.model = model;
        this.scheme = scheme;
      }
    }

    /// <summary>
    /// Shows or hides the annotations panel by rebuilding the annotation state nested inside the
    /// network view state, which is itself nested inside the dataset.
    /// </summary>
    internal sealed class ShowAnnotationsPanelEdit : FSharpFunc<Annotations.SimulationModel, UpdateResult>
    {
      public Model model;
      public bool show;

      internal ShowAnnotationsPanelEdit(Model model, bool show)
      {
        this.model = model;
        this.show = show;
      }

      public override UpdateResult Invoke(Annotations.SimulationModel dataset)
      {
        var networkVS = dataset.networkView;
        var annotations = networkVS.annotations;
        // Only the visibility flag changes; the set id, pages, selected page index and
        // per-timeline-node page cache are carried over, so the selected page survives hiding and
        // showing.
        var annotationStatePrime = new Annotations.AnnotationState(show,
          annotations.setId,
          annotations.pages,
          annotations.selectedPageIdx,
          annotations.cachedSelectedPageByTimelineNode);
        // A change two levels down needs a new NetworkViewState and a new SimulationModel around
        // it, with all other fields copied.
        var updated = new Annotations.SimulationModel(dataset.name, dataset.simulationSettings, dataset.unifiedSchedule,
          dataset.partitioned, dataset.timelineState, dataset.scheduleCache, dataset.reportView,
          new Annotations.NetworkViewState(networkVS.isLegendPaneExpanded, networkVS.colorsMode, networkVS.labelsMode,
            networkVS.showNearCritical, networkVS.nearCriticalThreshold, networkVS.nearCriticalThresholdMax,
            annotationStatePrime, networkVS.renderInputs, networkVS.singleActCodeAndNameLabels,
            networkVS.chainCodeOnlyLabelCache, networkVS.chainCodeAndNameLabelCache),
          dataset.ganttView, dataset.scheduleElementViews, dataset.activityFind);
        return new UpdateResult(
          new Model(model.title, model.processingDisplay, FSharpValueOption<Annotations.SimulationModel>.NewValueSome(updated),
            model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel,
            model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
          Commands.Empty);
      }
    }

    /// <summary>
    /// Writes show into the showNearCritical slot of the network view state; every other network
    /// and dataset field is copied as is.
    /// </summary>
    internal sealed class ShowSettingsSummaryEdit : FSharpFunc<Annotations.SimulationModel, UpdateResult>
    {
      public Model model;
      public bool show;

      internal ShowSettingsSummaryEdit(Model model, bool show)
      {
        this.model = model;
        this.show = show;
      }

      public override UpdateResult Invoke(Annotations.SimulationModel dataset)
      {
        var networkVS = dataset.networkView;
        var updated = new Annotations.SimulationModel(dataset.name, dataset.simulationSettings, dataset.unifiedSchedule,
          dataset.partitioned, dataset.timelineState, dataset.scheduleCache, dataset.reportView,
          new Annotations.NetworkViewState(networkVS.isLegendPaneExpanded, networkVS.colorsMode, networkVS.labelsMode,
            show, networkVS.nearCriticalThreshold, networkVS.nearCriticalThresholdMax,
            networkVS.annotations, networkVS.renderInputs, networkVS.singleActCodeAndNameLabels,
            networkVS.chainCodeOnlyLabelCache, networkVS.chainCodeAndNameLabelCache),
          dataset.ganttView, dataset.scheduleElementViews, dataset.activityFind);
        return new UpdateResult(
          new Model(model.title, model.processingDisplay, FSharpValueOption<Annotations.SimulationModel>.NewValueSome(updated),
            model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel,
            model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
          Commands.Empty);
      }
    }

    /// <summary>
    /// Sets the near-critical threshold of the network view, clamped to the range from zero to
    /// nearCriticalThresholdMax.
    /// </summary>
    internal sealed class LongestPathWeightThresholdEdit : FSharpFunc<Annotations.SimulationModel, UpdateResult>
    {
      public Model model;
      public int threshold;

      internal LongestPathWeightThresholdEdit(Model model, int threshold)
      {
        this.model = model;
        this.threshold = threshold;
      }

      public override UpdateResult Invoke(Annotations.SimulationModel dataset)
      {
        var networkVS = dataset.networkView;
        // Negative input is raised to 0 before the upper clamp is applied. With a max of 20, -5
        // becomes 0, 7 stays 7 and 30 becomes 20.
        var thresholdInt = Math.Min(threshold < 0 ? 0 : threshold, networkVS.nearCriticalThresholdMax);
        var updated = new Annotations.SimulationModel(dataset.name, dataset.simulationSettings, dataset.unifiedSchedule,
          dataset.partitioned, dataset.timelineState, dataset.scheduleCache, dataset.reportView,
          new Annotations.NetworkViewState(networkVS.isLegendPaneExpanded, networkVS.colorsMode, networkVS.labelsMode,
            networkVS.showNearCritical, thresholdInt, networkVS.nearCriticalThresholdMax,
            networkVS.annotations, networkVS.renderInputs, networkVS.singleActCodeAndNameLabels,
            networkVS.chainCodeOnlyLabelCache, networkVS.chainCodeAndNameLabelCache),
          dataset.ganttView, dataset.scheduleElementViews, dataset.activityFind);
        return new UpdateResult(
          new Model(model.title, model.processingDisplay, FSharpValueOption<Annotations.SimulationModel>.NewValueSome(updated),
            model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel,
            model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
          Commands.Empty);
      }
    }

    internal sealed partial class SetSectionExpandedEdit : FSharpFunc<Annotations.SimulationModel, UpdateResult>
    {
      /// <summary>
      /// Captured model, the expanded state to set, and the id of the section it applies to.
      /// </summary>
      public Model model;
      public bool isExpanded;
      public int id;

      internal SetSectionExpandedEdit(Model model, bool isExpanded, int id)
      {
        this.model = model;
        this.isExpanded = isExpanded;
        this.id = id;
      }
    }

    /// <summary>
    /// Turns activity find on or off and records whether search opens automatically, updating
    /// render highlights only on an actual on/off transition.
    /// </summary>
    internal sealed class ActivityFindSearchEdit : FSharpFunc<Annotations.SimulationModel, UpdateResult>
    {
      public Model model;
      public bool openSearchAutomatically;
      public bool isActive;

      internal ActivityFindSearchEdit(Model model, bool openSearchAutomatically, bool isActive)
      {
        this.model = model;
        this.openSearchAutomatically = openSearchAutomatically;
        this.isActive = isActive;
      }

      public override UpdateResult Invoke(Annotations.SimulationModel dataset)
      {
        var findState = dataset.activityFind;
        // Switching off while active clears both the network vertex highlight and the Gantt bar
        // highlight, so no find result stays marked.
        if (findState.isActive && !isActive)
        {
          dataset.networkView.renderInputs.SetHighlightedVertex(FSharpValueOption<int>.ValueNone, true);
          dataset.ganttView.renderInputs.SetHighlightedBar(FSharpValueOption<int>.ValueNone, true);
        }
        else if (!findState.isActive && isActive && findState.activity.IsSome)
        {
          // Switching on with a found activity restores its highlight on both views. Switching on
          // with no found activity, or repeating the current state, leaves highlights untouched.
          var item = findState.activity.Item;
          dataset.networkView.renderInputs.SetHighlightedVertex(item.vertexId, true);
          dataset.ganttView.renderInputs.SetHighlightedBar(item.barId, true);
        }

        // The found activity is kept across the toggle, so a later switch back on can highlight it
        // again without a new search.
        var updated = new Annotations.SimulationModel(dataset.name, dataset.simulationSettings, dataset.unifiedSchedule,
          dataset.partitioned, dataset.timelineState, dataset.scheduleCache, dataset.reportView,
          dataset.networkView, dataset.ganttView, dataset.scheduleElementViews,
          new Annotations.ActivityFindState(isActive, openSearchAutomatically, findState.activity));
        return new UpdateResult(
          new Model(model.title, model.processingDisplay, FSharpValueOption<Annotations.SimulationModel>.NewValueSome(updated),
            model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel,
            model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
          Commands.Empty);
      }
    }

    internal sealed class TimelineSelectionEdit : FSharpFunc<Annotations.SimulationModel, UpdateResult>
    {
      public Model model;
      public FSharpValueOption<Da.Shared.ElementHandle> handle;

      internal TimelineSelectionEdit(Model model, FSharpValueOption<Da.Shared.ElementHandle> handle)
      {
        this.model = model;
        this.handle = handle;
      }

      public override UpdateResult Invoke(Annotations.SimulationModel dataset)
      {
        var selectedNode = dataset.timelineState.selectedNode;
        // Both values must be present; if either is ValueNone, the fallback below runs.
        if (selectedNode.IsSome && handle.IsSome)
          return applyTimelineSelection(model, dataset, selectedNode.Item, handle.Item, null);

        // Highlights are cleared only while find is active; the found activity below is cleared
        // either way.
        if (dataset.activityFind.isActive)
        {
          dataset.networkView.renderInputs.SetHighlightedVertex(FSharpValueOption<int>.ValueNone, true);
          dataset.ganttView.renderInputs.SetHighlightedBar(FSharpValueOption<int>.ValueNone, true);
        }

        var findState = dataset.activityFind;
        // Find stays on or off as it was and keeps its automatic-open setting, but loses its
        // activity, so reactivating find later has nothing to highlight.
        var updated = new Annotations.SimulationModel(dataset.name, dataset.simulationSettings, dataset.unifiedSchedule,
          dataset.partitioned, dataset.timelineState, dataset.scheduleCache, dataset.reportView,
          dataset.networkView, dataset.ganttView, dataset.scheduleElementViews,
          new Annotations.ActivityFindState(findState.isActive, findState.openFindSearchAutomatically,
            FSharpValueOption<Annotations.ActivityToFind>.ValueNone));
        return new UpdateResult(
          new Model(model.title, model.processingDisplay, FSharpValueOption<Annotations.SimulationModel>.NewValueSome(updated),
            model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel,
            model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
          Commands.Empty);
      }
    }

    /// <summary>
    /// Thunk for Cmd.OfAsync.either that starts resimulation against a new backward-pass target and
    /// exposes the task as an F# async.
    /// </summary>
    internal sealed class ReanalyzeForTarget
      : FSharpFunc<Unit, FSharpAsync<Types.Cancellable<DelayCalculation.PartitionedDataset>>>
    {
      /// <summary>
      /// Everything the resimulation needs is captured at construction, so the thunk can run later
      /// when the command is executed.
      /// </summary>
      public Types.ApplicationContext appCtx;
      public Model model;
      public Annotations.SimulationModel dataset;
      public SchedulingEngine.BackwardPassTarget newTarget;

      internal ReanalyzeForTarget(Types.ApplicationContext appCtx, Model model, Annotations.SimulationModel dataset,
        SchedulingEngine.BackwardPassTarget newTarget)
      {
        this.appCtx = appCtx;
        this.model = model;
        this.dataset = dataset;
        this.newTarget = newTarget;
      }

      public override FSharpAsync<Types.Cancellable<DelayCalculation.PartitionedDataset>> Invoke(Unit x)
      {
        // AwaitTask turns the task into an FSharpAsync; the unit argument is passed straight
        // through to startResimulationForTargetTask.
        return FSharpAsync.AwaitTask(startResimulationForTargetTask(appCtx, model, dataset, newTarget, x));
      }
    }

    /// <summary>
    /// Maps the reanalysis outcome to the next message; it holds the dataset as it was before the
    /// target changed.
    /// </summary>
    internal sealed class ReanalysisResultToMsg : FSharpFunc<Types.Cancellable<DelayCalculation.PartitionedDataset>, Msg>
    {
      public Annotations.SimulationModel dataset;

      internal ReanalysisResultToMsg(Annotations.SimulationModel dataset)
      {
        this.dataset = dataset;
      }

      public override Msg Invoke(Types.Cancellable<DelayCalculation.PartitionedDataset> partitioned)
      {
        // On cancellation, the message carries the previous target and its handle, read from the
        // captured pre-edit dataset, so that target can be restored.
        if (partitioned.IsCanceled)
          return Msg.NewCancelDatasetProcessing(RestorationStep.NewRestoreBackwardPassTarget(
            dataset.simulationSettings.target, dataset.simulationSettings.targetHandle));

        // Any result that is not canceled is treated as Complete, and its partitioned dataset is
        // handed on in ReanalysisCompletedAfterTargetChanged.
        var complete = (Types.Cancellable<DelayCalculation.PartitionedDataset>.Complete)partitioned;
        return Msg.NewReanalysisCompletedAfterTargetChanged(complete.Item);
      }
    }

    /// <summary>
    /// Changes the backward-pass target to the element behind handle and starts a reanalysis,
    /// showing calculation progress while it runs.
    /// </summary>
    internal sealed class BackwardPassTargetEdit : FSharpFunc<Annotations.SimulationModel, UpdateResult>
    {
      public Types.ApplicationContext appCtx;
      public Model model;
      public Da.Shared.ElementHandle handle;

      internal BackwardPassTargetEdit(Types.ApplicationContext appCtx, Model model, Da.Shared.ElementHandle handle)
      {
        this.appCtx = appCtx;
        this.model = model;
        this.handle = handle;
      }

      public override UpdateResult Invoke(Annotations.SimulationModel dataset)
      {
        // An activity view without an id maps to the project finish as target; one with an id
        // targets that activity.
        var activityView = dataset.scheduleElementViews.activityViews.GetActivityView(handle);
        var target = activityView.id.IsNone
          ? SchedulingEngine.BackwardPassTarget.ProjectFinish
          : SchedulingEngine.BackwardPassTarget.NewActivity(activityView.id.Item);

        var settings = dataset.simulationSettings;
        // The new target and handle are stored at once, while the near-critical editing flag and
        // max days are kept and the partitioned data is left as it was.
        var updated = new Annotations.SimulationModel(dataset.name,
          new Annotations.SimulationSettings(target, handle, settings.isEditingNearCritical, settings.nearCriticalMaxDays),
          dataset.unifiedSchedule, dataset.partitioned, dataset.timelineState, dataset.scheduleCache,
          dataset.reportView, dataset.networkView, dataset.ganttView, dataset.scheduleElementViews,
          dataset.activityFind);

        // The original dataset, not updated, goes to both closures, so a cancel restores the
        // target from before this edit. The null is the F# unit value handed to
        // ReanalyzeForTarget, and errors are mapped by ErrorToMsg.Instance.
        var command = Cmd.OfAsync.either<Unit, Types.Cancellable<DelayCalculation.PartitionedDataset>, Msg>(
          new ReanalyzeForTarget(appCtx, model, dataset, target), null,
          new ReanalysisResultToMsg(dataset), ErrorToMsg.Instance);

        // processingDisplay switches to CalculationProgress for the running reanalysis, and the
        // command is returned in place of an empty list.
        return new UpdateResult(
          new Model(model.title, ProcessingDisplay.CalculationProgress,
            FSharpValueOption<Annotations.SimulationModel>.NewValueSome(updated),
            model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel,
            model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
          command);
      }
    }

    internal sealed partial class ModelEdit : FSharpFunc<Annotations.SimulationModel, UpdateResult>
    {
      /// <summary>
      /// The only captured value: the model to combine with a dataset.
      /// </summary>
      public Model model;

      internal ModelEdit(Model model)
      {
        this.model = model;
      }
    }
  }
}

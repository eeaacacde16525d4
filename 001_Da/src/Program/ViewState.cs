/*
 * Exposes view state from the loaded project and the top-level model as plain getters, and turns
 * user actions into Msg values for the update loop. Every project-level member takes the model
 * together with the project, even where only one of them is read. Setters never change state
 * themselves: they return a message, or Msg.NoOp when the current screen or processing state rules
 * the action out. The window title and the open-project dialog are derived from the model alone,
 * so they still work when no project is loaded.
 */
using System;
using Da.Shared;
using Elmish.WPF;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class Program
    {
        internal static bool IsCalendarColors(Model model, Annotations.SimulationModel project)
        {
            return project.networkView.colorsMode.Equals(ColorsMode.CalendarColors);
        }

        internal static bool IsConstraintColors(Model model, Annotations.SimulationModel project)
        {
            return project.networkView.colorsMode.Equals(ColorsMode.ConstraintColors);
        }

        /// <summary>
        /// Start-date and finish-date colouring both count as date colours, so either mode returns
        /// true and every other mode returns false.
        /// </summary>
        internal static bool IsDateColors(Model model, Annotations.SimulationModel project)
        {
            if (project.networkView.colorsMode.Equals(ColorsMode.StartDateColors))
            {
                return true;
            }

            return project.networkView.colorsMode.Equals(ColorsMode.FinishDateColors);
        }

        internal static bool ShowDelayAnnotations(Model model, Annotations.SimulationModel project)
        {
            return project.networkView.annotations.show;
        }

        /// <summary>
        /// The show flag becomes a message only on the Network screen; on any other screen the
        /// request is dropped as Msg.NoOp and the current setting stays as it is.
        /// </summary>
        internal static Msg SetShowDelayAnnotations(bool show, Model model, Annotations.SimulationModel project)
        {
            if (model.screen.Equals(Screen.Network))
            {
                return Msg.NewSetShowDelayAnnotations(show);
            }

            return Msg.NoOp;
        }

        /// <summary>
        /// Sends the negation of the stored flag, so a shown state yields a message carrying false;
        /// the same Network-screen guard applies.
        /// </summary>
        internal static Msg ToggleShowDelayAnnotations(Model model, Annotations.SimulationModel project)
        {
            if (model.screen.Equals(Screen.Network))
            {
                return Msg.NewSetShowDelayAnnotations(!project.networkView.annotations.show);
            }

            return Msg.NoOp;
        }

        /// <summary>
        /// Always wraps the pages in ValueSome, so this getter never hands the binding a none.
        /// </summary>
        internal static FSharpValueOption<AnnotationPage[]> GetAnnotationPages(Model model, Annotations.SimulationModel project)
        {
            return FSharpValueOption<AnnotationPage[]>.NewValueSome(project.networkView.annotations.pages);
        }

        /// <summary>
        /// A none coming back from the view is ignored rather than clearing the stored pages.
        /// </summary>
        internal static Msg SetAnnotationPages(FSharpValueOption<AnnotationPage[]> pages, Model model, Annotations.SimulationModel project)
        {
            if (pages.IsNone)
            {
                return Msg.NoOp;
            }

            return Msg.NewSetAnnotationPages(pages.Value);
        }

        internal static int AnnotationPageIndex(Model model, Annotations.SimulationModel project)
        {
            return project.networkView.annotations.selectedPageIdx;
        }

        /// <summary>
        /// One-based page number for display: a PageIndex of 0 shows as page 1.
        /// </summary>
        internal static int AnnotationPageNumber(Model model, Annotations.SimulationModel project)
        {
            return project.networkView.annotations.selectedPageIdx + 1;
        }

        /// <summary>
        /// Guards against an index outside the array. For example, PageIndex 3 with three pages, or
        /// any index when the array is empty, returns emptyAnnotationPage instead of throwing.
        /// </summary>
        internal static AnnotationPage CurrentAnnotationPage(Model model, Annotations.SimulationModel project)
        {
            Annotations.AnnotationState state = project.networkView.annotations;
            if (0 <= state.selectedPageIdx && state.selectedPageIdx < state.pages.Length)
            {
                return state.pages[state.selectedPageIdx];
            }

            return emptyAnnotationPage;
        }

        /// <summary>
        /// Emits only the paging message with no index or bounds check here.
        /// </summary>
        internal static Msg PrevAnnotationPage(Model model, Annotations.SimulationModel project)
        {
            return Msg.PrevAnnotationPage;
        }

        internal static Msg NextAnnotationPage(Model model, Annotations.SimulationModel project)
        {
            return Msg.NextAnnotationPage;
        }

        internal static ElementHandle TargetActivityView(Model model, Annotations.SimulationModel project)
        {
            return project.simulationSettings.targetHandle;
        }

        internal static Msg SetTargetActivityView(ElementHandle handle, Model model, Annotations.SimulationModel project)
        {
            return Msg.NewSetTargetActivityView(handle);
        }

        internal static bool IsEditingNearCritical(Model model, Annotations.SimulationModel project)
        {
            return project.simulationSettings.isEditingNearCritical;
        }

        internal static double NearCritical(Model model, Annotations.SimulationModel project)
        {
            return project.simulationSettings.nearCriticalMaxDays;
        }

        /// <summary>
        /// Forwards the entered value unchanged, with no range check at this point.
        /// </summary>
        internal static Msg EditNearCritical(double num, Model model, Annotations.SimulationModel project)
        {
            return Msg.NewEditNearCritical(num);
        }

        internal static Msg StartNearCriticalEdit(Model model, Annotations.SimulationModel project)
        {
            return Msg.StartNearCriticalEdit;
        }

        internal static Msg CancelNearCriticalEdit(Model model, Annotations.SimulationModel project)
        {
            return Msg.CancelNearCriticalEdit;
        }

        internal static Msg SubmitNearCriticalEdit(Model model, Annotations.SimulationModel project)
        {
            return Msg.SubmitNearCriticalEdit;
        }

        internal static Msg ClearNearCritical(Model model, Annotations.SimulationModel project)
        {
            return Msg.ClearNearCritical;
        }

        /// <summary>
        /// Wraps the single WBS root in a one-element array, so the tree always shows exactly one
        /// top-level node.
        /// </summary>
        internal static WbsTrees.WbsNodeView[] WbsRoots(Model model, Annotations.SimulationModel project)
        {
            return new WbsTrees.WbsNodeView[] { project.scheduleElementViews.rootWbsNodeView };
        }

        internal static int WbsNodeViewId(WbsTrees.WbsNodeView node)
        {
            return node.Id;
        }

        /// <summary>
        /// Types the node bindings with the (model, project) pair as their parent. Each node
        /// binding therefore receives that pair alongside its own WbsNodeView.
        /// </summary>
        internal static FSharpList<Binding<Tuple<Tuple<Model, Annotations.SimulationModel>, WbsTrees.WbsNodeView>, Msg>> WbsNodeBindings()
        {
            return wbsNodeBindings<Tuple<Model, Annotations.SimulationModel>>();
        }

        internal static Annotations.ActivityConstraintView[] ActivityConstraints(Model model, Annotations.SimulationModel project)
        {
            return project.scheduleElementViews.constraintViews;
        }

        internal static Types.CalendarView[] Calendars(Model model, Annotations.SimulationModel project)
        {
            return project.scheduleElementViews.sortedCalendarViews;
        }

        /// <summary>
        /// Only the year level of the time ranges is exposed through this getter.
        /// </summary>
        internal static Annotations.TimeRangeView[] YearViews(Model model, Annotations.SimulationModel project)
        {
            return project.scheduleElementViews.timeColorer.yearViews;
        }

        internal static Annotations.GlobalActivityViews GlobalActivities(Model model, Annotations.SimulationModel project)
        {
            return project.scheduleElementViews.activityViews;
        }

        internal static bool IsFindEnabled(Model model, Annotations.SimulationModel project)
        {
            return model.screen.IsNetwork || model.screen.IsGantt;
        }

        internal static bool IsFindActive(Model model, Annotations.SimulationModel project)
        {
            return project.activityFind.isActive;
        }

        /// <summary>
        /// Passes false as the second argument for view-driven changes, whereas ToggleFind passes
        /// true.
        /// </summary>
        internal static Msg SetIsFindActive(bool isActive, Model model, Annotations.SimulationModel project)
        {
            return Msg.NewSetIsFindActive(isActive, false);
        }

        /// <summary>
        /// Toggling is ignored whenever processing is shown, that is, any state other than
        /// NoProcessing. Otherwise the active flag is flipped, so an inactive search becomes
        /// active.
        /// </summary>
        internal static Msg ToggleFind(Model model, Annotations.SimulationModel project)
        {
            if (model.processingDisplay.Equals(ProcessingDisplay.NoProcessing))
            {
                return Msg.NewSetIsFindActive(!project.activityFind.isActive, true);
            }

            return Msg.NoOp;
        }

        internal static ElementHandle ActivityHandle(Annotations.ActivityToFind activity)
        {
            return activity.handle;
        }

        /// <summary>
        /// Maps the activity to find onto its handle; when no activity is set, the result stays
        /// none.
        /// </summary>
        internal static FSharpValueOption<ElementHandle> FindActivityHandle(Model model, Annotations.SimulationModel project)
        {
            return Microsoft.FSharp.Core.ValueOption.Map(
                FSharpFunc<Annotations.ActivityToFind, ElementHandle>.FromConverter(ActivityHandle),
                project.activityFind.activity);
        }

        internal static Msg SetActivityToFind(FSharpValueOption<ElementHandle> handle, Model model, Annotations.SimulationModel project)
        {
            return Msg.NewSetActivityToFind(handle);
        }

        internal static Screen AnnotationsScreen(Model model, Annotations.SimulationModel project)
        {
            return model.screen;
        }

        internal static string StatusText(Model model)
        {
            return model.title;
        }

        internal static Screen SelectedScreen(Model model)
        {
            return model.screen;
        }

        internal static Msg SelectScreen(Screen screen, Model model)
        {
            return Msg.NewSelectScreen(screen);
        }

        internal static bool IsBusy(Model model)
        {
            return !model.processingDisplay.Equals(ProcessingDisplay.NoProcessing);
        }

        internal static string ProjectName(Annotations.SimulationModel project)
        {
            return project.name;
        }

        /// <summary>
        /// Falls back to the literal "[open]" when model.dataset is none; otherwise the title is
        /// the project's name.
        /// </summary>
        internal static string WindowTitle(Model model)
        {
            return UtilFs.ValueOption.getOrElse<string>(
                "[open]",
                Microsoft.FSharp.Core.ValueOption.Map(
                    FSharpFunc<Annotations.SimulationModel, string>.FromConverter(ProjectName),
                    model.dataset));
        }

        /// <summary>
        /// Converts the optional dialog model into a window state: none keeps the dialog closed,
        /// and a value shows it bound to that model.
        /// </summary>
        internal static WindowState<DatasetManagement.OpenProjectModel> OpenProjectWindowState(FSharpValueOption<DatasetManagement.OpenProjectModel> openProject)
        {
            return WindowState.ofVOption<DatasetManagement.OpenProjectModel>(openProject);
        }

        /// <summary>
        /// The open-project dialog therefore exists only while model.openProjectModel holds a value.
        /// </summary>
        internal static WindowState<DatasetManagement.OpenProjectModel> OpenProjectWindow(Model model)
        {
            return OpenProjectWindowState(model.openProjectModel);
        }
    }
}

/*
 * Builds the list of named Elmish.WPF bindings for a dataset view, whose model is a tuple pairing
 * the program Model with the dataset (Annotations.SimulationModel, which is also the vertex hover
 * lookup). Local helpers wrap the F# Binding functions so that C# lambdas can be passed in: each
 * helper converts the lambdas with FuncConvert, gets back a function from name to binding, and
 * applies the name. Getters and setters are the functions of NetworkViewBindings.cs, ReportBindings.cs, WidgetBindings.cs, TimelineBindings.cs and ViewState.cs over
 * (Model, dataset). Setters and commands do not change anything themselves; they only return a
 * Msg, so every change reaches the model through Elmish message dispatch.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Elmish.WPF;
using Da.Shared;

namespace Da
{
    using DatasetModel = System.Tuple<Program.Model, Annotations.SimulationModel>;

    public static partial class Program
    {
        // DATASET BINDINGS

        public static FSharpList<Binding<DatasetModel, Msg>> datasetBindings()
        {
            // Read-only binding. Binding.oneWay returns an F# function that still needs the
            // binding name, and Invoke(name) supplies it to give the finished binding.
            static Binding<DatasetModel, Msg> oneWay<T>(string name, Func<DatasetModel, T> get)
                => Binding.oneWay<DatasetModel, T, Msg>(FuncConvert.FromFunc(get)).Invoke(name);

            // Two-way binding. The setter gets the value from the view and the current model and
            // returns a Msg. In this list every setter ignores the model and wraps the value in
            // the matching message, for example a new index n becomes
            // NewSetSelectedTimelinePartitionSchemeIndex(n).
            static Binding<DatasetModel, Msg> twoWay<T>(string name, Func<DatasetModel, T> get, Func<T, DatasetModel, Msg> set)
                => Binding.twoWay<DatasetModel, T, Msg>(FuncConvert.FromFunc(get), FuncConvert.FromFunc(set), null).Invoke(name);

            // Same as twoWay, but the value is an FSharpValueOption. When the getter returns
            // ValueNone, the view has no value. The setter also receives the view's value wrapped
            // as a ValueOption.
            static Binding<DatasetModel, Msg> twoWayOpt<T>(string name, Func<DatasetModel, FSharpValueOption<T>> get, Func<FSharpValueOption<T>, DatasetModel, Msg> set)
                => Binding.twoWayOpt<DatasetModel, T, Msg>(FuncConvert.FromFunc(get), FuncConvert.FromFunc(set), null).Invoke(name);

            // Parameterless command. exec maps the current model to the Msg dispatched on
            // execution. The lambdas here ignore the model and return a fixed message such as
            // Msg.StepBackCommand.
            static Binding<DatasetModel, Msg> cmd(string name, Func<DatasetModel, Msg> exec)
                => Binding.cmd<DatasetModel, Msg>(FuncConvert.FromFunc(exec), null).Invoke(name);

            // Command whose exec gets the view's command parameter as object. Any cast happens
            // inside the lambda. For example, SetCurrentInstantCommand casts it to DateTime, so it
            // expects the view to pass a DateTime. ActivateActivityCommand uses p.ToString(), so
            // the parameter must not be null.
            static Binding<DatasetModel, Msg> cmdParam(string name, Func<object, DatasetModel, Msg> exec)
                => Binding.cmdParam<DatasetModel, Msg>(FuncConvert.FromFunc(exec), null).Invoke(name);

            // Conditional parameterised command. exec returns an FSharpValueOption<Msg>. ValueSome
            // dispatches the message, and ValueNone makes the command unable to execute, so
            // nothing is dispatched.
            static Binding<DatasetModel, Msg> cmdParamIf(string name, Func<object, DatasetModel, FSharpValueOption<Msg>> exec)
                => Binding.cmdParamIf<DatasetModel, Msg>(FuncConvert.FromFunc(exec), null, null).Invoke(name);

            // Calls the same Binding.cmdParamIf, but with a lambda that returns an FSharpOption
            // instead of a ValueOption. This picks the library overload for that option type, so
            // None here behaves like ValueNone in cmdParamIf.
            static Binding<DatasetModel, Msg> cmdParamIfOption(string name, Func<object, DatasetModel, FSharpOption<Msg>> exec)
                => Binding.cmdParamIf<DatasetModel, Msg>(FuncConvert.FromFunc(exec), null, null).Invoke(name);

            // Child binding. getSubModel picks the child value out of the dataset model. The child
            // bindings are built over a tuple of the parent DatasetModel and that child, so they
            // can read both. The bindings factory is passed as a function and called through
            // FuncConvert, not built here.
            static Binding<DatasetModel, Msg> subModel<TSubModel>(string name, Func<DatasetModel, TSubModel> getSubModel, Func<FSharpList<Binding<Tuple<DatasetModel, TSubModel>, Msg>>> bindings)
                => Binding.subModel<DatasetModel, TSubModel, Msg>(FuncConvert.FromFunc(getSubModel), FuncConvert.FromFunc(bindings)).Invoke(name);

            // Binding over an array of child models. getId gives each element's identity, and
            // Elmish.WPF uses it to match elements between model updates. WbsRootNodes uses n.Uid
            // for this. Each element is bound with the tuple of parent model and element, like
            // subModel.
            static Binding<DatasetModel, Msg> subModelSeq<TSubModel, TId>(string name, Func<DatasetModel, TSubModel[]> getSubModels, Func<TSubModel, TId> getId, Func<FSharpList<Binding<Tuple<DatasetModel, TSubModel>, Msg>>> bindings)
                => Binding.subModelSeq<DatasetModel, TSubModel[], TSubModel, TId, Msg>(FuncConvert.FromFunc(getSubModels), FuncConvert.FromFunc(getId), FuncConvert.FromFunc(bindings)).Invoke(name);

            // ListModule.OfArray turns the array into the F# list that Elmish.WPF expects. Each
            // name string is the binding name the view refers to. The visibility flags read
            // NetworkRenderInputs.SupplementaryData.Value directly, so they expect
            // SupplementaryData to hold a value. AnnotationPages reports ValueNone unless
            // hasSubstantiveSupplementaryData holds. The WBS, constraint, calendar and time-range
            // bindings all read the page at SelectedAnnotationPageNumberOffset, so moving to
            // another page changes all four together.
            return ListModule.OfArray(new[]
            {
                // NOTE: the type of LINE CHARTS
                oneWay("RenderedInstant",                       m_d => m_d.Item2.timelineState.instant),

                oneWay("RenderedTargetFinish",                  m_d => m_d.Item2.timelineState.targetFinish),

                oneWay("TimeRangeFromDate",                     m_d => TimeRangeFromDate(m_d)),
                oneWay("TimeRangeToDate",                       m_d => TimeRangeToDate(m_d)),

                oneWay("TimelinePartitionSchemes",              m_d => PartitionUnitLabels(m_d)),
                twoWay("SelectedTimelinePartitionSchemeIndex",  m_d => PartitionUnitLabelIdx(m_d), (n, m_d) => ChangePartitionUnit(n, m_d)),
                cmd("StepBackCommand",                          m_d => AlignTimelineList(m_d)),
                cmd("StepForwardCommand",                       m_d => selectNextTimelineNode(m_d.Item1, m_d.Item2)),
                subModel("RevisionSortKeys",                    m_d => revisionSortKeys(m_d.Item1, m_d.Item2), () => modelRevisionSortKeyBindings()),

                // NOTE: the type of LINE GRAPHS
                oneWay("GeometryCalloutData",                   m_d => calloutData(m_d.Item1, m_d.Item2)),

                // NOTE: the type of GANTT CHARTS
                oneWay("SelectedTimelineNodeDetails",           m_d => timelineNodeDetails(m_d.Item1, m_d.Item2)),
                cmdParam("ActivateActivityCommand",             (p, m_d) => goToActivity(p, m_d.Item1, m_d.Item2)),

                // NOTE: the type of REPORTS
                oneWay("ReportData",                            m_d => reportData(m_d.Item1, m_d.Item2)),
                oneWay("LoadedSectionType",                     m_d => currentReportSectionType(m_d.Item1, m_d.Item2)),
                oneWay("LoadedSectionData",                     m_d => currentReportSectionData(m_d.Item1, m_d.Item2)),
                cmdParamIf("NavigateToSectionCommand",          (p, m_d) => goToReportSection(p, m_d.Item1, m_d.Item2)),

                // NOTE: the type of GANTT RENDERS
                oneWay("GanttRenderInputs",                     m_d => ganttRenderInputs(m_d.Item1, m_d.Item2)),
                cmdParamIf("FindNodeCommand",                   (p, m_d) => goToNetworkActivity(p, m_d.Item1, m_d.Item2)),
                cmdParam("SetCurrentInstantCommand",            (p, m_d) => setCurrentInstant(p, m_d.Item1, m_d.Item2)),

                // NOTE: the type of NETWORK RENDERS
                oneWay("NetworkRenderInputs",                   m_d => networkRenderInputs(m_d.Item1, m_d.Item2)),
                oneWay("LabelModes",                            m_d => networkLabelModes(m_d.Item1, m_d.Item2)),
                twoWay("SelectedLabelModeIndex",                m_d => selectedLabelsModeIndex(m_d.Item1, m_d.Item2), (n, m_d) => setLabelsMode(n, m_d.Item1, m_d.Item2)),
                twoWay("IsLegendPaneExpanded",                  m_d => isLegendPaneExpanded(m_d.Item1, m_d.Item2), (b, m_d) => setIsLegendPaneExpanded(b, m_d.Item1, m_d.Item2)),
                oneWay("IsColorModeSet",                        m_d => showsColors(m_d.Item1, m_d.Item2)),
                oneWay("ColorModes",                            m_d => networkColorModes(m_d.Item1, m_d.Item2)),
                twoWay("SelectedColorModeIndex",                m_d => selectedColorsModeIndex(m_d.Item1, m_d.Item2), (n, m_d) => setColorsMode(n, m_d.Item1, m_d.Item2)),
                oneWay("VertexHoverDataLookup",                 m_d => viewAnnotations(m_d.Item1, m_d.Item2)),
                cmdParamIf("SelectNodeCommand",                 (p, m_d) => networkNodeClick(p, m_d.Item1, m_d.Item2)),
                cmdParamIfOption("ActivityNameClickedCommand",  (p, m_d) => goToGanttActivity(p, m_d.Item1, m_d.Item2)),
                twoWay("ShowNearCritical",                      m_d => showNearCritical(m_d.Item1, m_d.Item2), (b, m_d) => setShowNearCritical(b, m_d.Item1, m_d.Item2)),
                twoWay("NearCriticalThreshold",                 m_d => nearCriticalThresholdDays(m_d.Item1, m_d.Item2), (n, m_d) => setNearCriticalThreshold(n, m_d.Item1, m_d.Item2)),
                oneWay("NearCriticalThresholdMaxValue",         m_d => maxSlackDays(m_d.Item1, m_d.Item2)),
                oneWay("IsWbsTreeVisible",                      m_d => showsWbsColors(m_d.Item1, m_d.Item2)),
                oneWay("AreCalendarViewsVisible",               m_d => IsCalendarColors(m_d.Item1, m_d.Item2)),
                oneWay("AreConstraintViewsVisible",             m_d => IsConstraintColors(m_d.Item1, m_d.Item2)),
                oneWay("AreTimeRangeViewsVisible",              m_d => IsDateColors(m_d.Item1, m_d.Item2)),
                twoWay("ShowDelayAnnotations",                  m_d => ShowDelayAnnotations(m_d.Item1, m_d.Item2), (b, m_d) => SetShowDelayAnnotations(b, m_d.Item1, m_d.Item2)),
                cmd("ToggleShowDelayAnnotationsCommand",        m_d => ToggleShowDelayAnnotations(m_d.Item1, m_d.Item2)),

                // NOTE: the type of NETWORK RENDER ANNOTATIONS
                twoWayOpt("AnnotationPages",                    m_d => GetAnnotationPages(m_d.Item1, m_d.Item2), (p, m_d) => SetAnnotationPages(p, m_d.Item1, m_d.Item2)),
                oneWay("SelectedAnnotationPageNumber",          m_d => AnnotationPageNumber(m_d.Item1, m_d.Item2)),
                oneWay("SelectedAnnotationPageNumberOffset",    m_d => AnnotationPageIndex(m_d.Item1, m_d.Item2)),
                oneWay("SelectedAnnotationPage",                m_d => CurrentAnnotationPage(m_d.Item1, m_d.Item2)),
                cmd("PrevAnnotationPageCommand",                m_d => PrevAnnotationPage(m_d.Item1, m_d.Item2)),
                cmd("NextAnnotationPageCommand",                m_d => NextAnnotationPage(m_d.Item1, m_d.Item2)),
                twoWay("SelectedActivityViewHandle",            m_d => TargetActivityView(m_d.Item1, m_d.Item2), (h, m_d) => SetTargetActivityView(h, m_d.Item1, m_d.Item2)),
                oneWay("IsEditingNearCritical",                 m_d => IsEditingNearCritical(m_d.Item1, m_d.Item2)),
                twoWay("NearCriticalDays",                      m_d => NearCritical(m_d.Item1, m_d.Item2), (n, m_d) => EditNearCritical(n, m_d.Item1, m_d.Item2)),
                cmd("StartNearCriticalEditCommand",             m_d => StartNearCriticalEdit(m_d.Item1, m_d.Item2)),
                cmd("CancelNearCriticalEditCommand",            m_d => CancelNearCriticalEdit(m_d.Item1, m_d.Item2)),
                cmd("SubmitNearCriticalEditCommand",            m_d => SubmitNearCriticalEdit(m_d.Item1, m_d.Item2)),
                cmd("ClearNearCriticalCommand",                 m_d => ClearNearCritical(m_d.Item1, m_d.Item2)),

                // NOTE: the type of WBS TREE ANNOTATIONS
                subModelSeq("WbsRootNodes",                     m_d => WbsRoots(m_d.Item1, m_d.Item2), n => WbsNodeViewId(n), () => WbsNodeBindings()),

                // NOTE: the type of ACTIVITY CONSTRAINT ANNOTATIONS
                oneWay("ConstraintViews",                       m_d => ActivityConstraints(m_d.Item1, m_d.Item2)),

                // NOTE: the type of CALENDAR ANNOTATIONS
                oneWay("CalendarViews",                         m_d => Calendars(m_d.Item1, m_d.Item2)),

                // NOTE: the type of TIME RANGE ANNOTATIONS
                oneWay("TimeRangeViews",                        m_d => YearViews(m_d.Item1, m_d.Item2)),

                // NOTE: the type of ACTIVITY ANNOTATIONS
                oneWay("ActivityViews",                         m_d => GlobalActivities(m_d.Item1, m_d.Item2)),

                // NOTE: the type of FIND DIALOG
                oneWay("OpenSearchWhenGainingVisibility",       m_d => m_d.Item2.activityFind.openFindSearchAutomatically),
                oneWay("IsFindEnabled",                         m_d => IsFindEnabled(m_d.Item1, m_d.Item2)),
                twoWay("IsFindActive",                          m_d => IsFindActive(m_d.Item1, m_d.Item2), (b, m_d) => SetIsFindActive(b, m_d.Item1, m_d.Item2)),
                cmd("ToggleIsFindActiveCommand",                m_d => ToggleFind(m_d.Item1, m_d.Item2)),

                // NOTE: the type of NODE VIEW PINNING
                twoWayOpt("ActivityViewToFindHandle",           m_d => FindActivityHandle(m_d.Item1, m_d.Item2), (h, m_d) => SetActivityToFind(h, m_d.Item1, m_d.Item2)),

                oneWay("Screen",                                m_d => AnnotationsScreen(m_d.Item1, m_d.Item2)),
            });
        }
    }
}

/*
 * Builds the list of named Elmish.WPF bindings for a dataset view, whose model is a tuple pairing
 * the program Model with a vertex hover lookup. Local helpers wrap the F# Binding functions so
 * that C# lambdas can be passed in: each helper converts the lambdas with FuncConvert, gets back a
 * function from name to binding, and applies the name. Getters read from Item1 (the Model), except
 * the hover lookup, which is Item2. Setters and commands do not change anything themselves; they
 * only return a Msg, so every change reaches the model through Elmish message dispatch. The
 * annotation bindings index AnnotationPages with SelectedAnnotationPageNumberOffset, so that
 * offset has to be a valid index whenever the view reads them.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Elmish.WPF;
using Da.Shared;

namespace Da
{
    using DatasetModel = System.Tuple<Program.Model, Annotations.VertexHoverDataLookup>;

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
                oneWay("RenderedInstant",                       m_d => m_d.Item1.RenderedInstant),

                oneWay("RenderedTargetFinish",                  m_d => m_d.Item1.RenderedTargetFinish),

                oneWay("PushPullSummaryScalar",                 m_d => m_d.Item1.PushPullSummaryScalar),

                oneWay("TimelinePartitionSchemes",              m_d => m_d.Item1.TimelinePartitionSchemes),
                twoWay("SelectedTimelinePartitionSchemeIndex",  m_d => m_d.Item1.SelectedTimelinePartitionSchemeIndex, (n, m_d) => Msg.NewSetSelectedTimelinePartitionSchemeIndex(n)),
                cmd("StepBackCommand",                          m_d => Msg.StepBackCommand),
                cmd("StepForwardCommand",                       m_d => Msg.StepForwardCommand),
                subModel("RevisionSortKeys",                    m_d => m_d.Item1.RevisionSortKeys, () => revisionSortKeyBindings()),

                // NOTE: the type of LINE GRAPHS
                oneWay("GeometryCalloutData",                   m_d => m_d.Item1.GeometryCalloutData),

                // NOTE: the type of GANTT CHARTS
                oneWay("SelectedTimelineNodeDetails",           m_d => m_d.Item1.SelectedTimelineNodeDetails),
                cmdParam("ActivateActivityCommand",             (p, m_d) => Msg.NewActivateActivityCommand(p.ToString())),

                // NOTE: the type of REPORTS
                oneWay("ReportData",                            m_d => m_d.Item1.ReportData),
                oneWay("LoadedSectionType",                     m_d => m_d.Item1.LoadedSectionType),
                oneWay("LoadedSectionData",                     m_d => m_d.Item1.LoadedSectionData),
                cmdParamIf("NavigateToSectionCommand",          (p, m_d) => FSharpValueOption<Msg>.NewValueSome(Msg.NewNavigateToSection((ReportSectionType)p))),

                // NOTE: the type of GANTT RENDERS
                oneWay("GanttRenderInputs",                     m_d => m_d.Item1.GanttRenderInputs),
                cmdParamIf("FindNodeCommand",                   (p, m_d) => FSharpValueOption<Msg>.NewValueSome(Msg.NewFindNodeCommand((string)p))),
                cmdParam("SetCurrentInstantCommand",            (p, m_d) => Msg.NewSetCurrentInstantCommand((DateTime)p)),

                // NOTE: the type of NETWORK RENDERS
                oneWay("NetworkRenderInputs",                   m_d => m_d.Item1.NetworkRenderInputs),
                oneWay("LabelModes",                            m_d => m_d.Item1.LabelModes),
                twoWay("SelectedLabelModeIndex",                m_d => m_d.Item1.SelectedLabelModeIndex, (n, m_d) => Msg.NewSetLabelModeIndexCommand(n)),
                twoWay("IsLegendPaneExpanded",                  m_d => m_d.Item1.IsLegendPaneExpanded, (b, m_d) => Msg.NewSetLegendPaneExpanded(b)),
                oneWay("IsColorModeSet",                        m_d => m_d.Item1.IsColorModeSet),
                oneWay("ColorModes",                            m_d => m_d.Item1.ColorModes),
                twoWay("SelectedColorModeIndex",                m_d => m_d.Item1.SelectedColorModeIndex, (n, m_d) => Msg.NewSetColorModeIndexCommand(n)),
                oneWay("VertexHoverDataLookup",                 m_d => m_d.Item2),
                cmdParamIf("SelectNodeCommand",                 (p, m_d) =>
                                                                {
                                                                    // The parameter can arrive in two forms. A string is
                                                                    // treated as a node label and looked up among
                                                                    // nodeSummaries of the current NetworkRenderInputs.
                                                                    // FirstOrDefault takes the first match, so if two
                                                                    // nodes share the label "A1", the earlier one is
                                                                    // selected. A NodeSummary is used as given. Any
                                                                    // other type, including null, gives null.
                                                                    var node = p is string label
                                                                        ? nodeSummaries(m_d.Item1.NetworkRenderInputs).FirstOrDefault(n => n.Label == label)
                                                                        : p as NodeSummary;
                                                                    // A null node means the label matched nothing or the
                                                                    // parameter had another type. In that case ValueNone
                                                                    // leaves the command unable to execute and no
                                                                    // SelectNodeCommand is sent.
                                                                    return node != null
                                                                        ? FSharpValueOption<Msg>.NewValueSome(Msg.NewSelectNodeCommand(node))
                                                                        : FSharpValueOption<Msg>.ValueNone;
                                                                }),
                cmdParamIfOption("ActivityNameClickedCommand",  (p, m_d) =>
                                                                    p is NodeSummary node
                                                                        ? FSharpOption<Msg>.Some(Msg.NewSelectNodeCommand(node))
                                                                        : FSharpOption<Msg>.None),
                twoWay("ShowNearCritical",                      m_d => m_d.Item1.ShowNearCritical, (b, m_d) => Msg.NewToggleShowNearCriticalCommand(b)),
                twoWay("NearCriticalThreshold",                 m_d => m_d.Item1.NearCriticalThreshold, (n, m_d) => Msg.NewSetNearCriticalThreshold(n)),
                oneWay("NearCriticalThresholdMaxValue",         m_d => m_d.Item1.NearCriticalThresholdMaxValue),
                oneWay("IsWbsTreeVisible",                      m_d => isWbsTreeViewEnabled(m_d.Item1.NetworkRenderInputs.SupplementaryData.Value)),
                oneWay("AreCalendarViewsVisible",               m_d => isCalendarViewsViewEnabled(m_d.Item1.NetworkRenderInputs.SupplementaryData.Value)),
                oneWay("AreConstraintViewsVisible",             m_d => isConstraintViewsViewEnabled(m_d.Item1.NetworkRenderInputs.SupplementaryData.Value)),
                oneWay("AreTimeRangeViewsVisible",              m_d => isTimeRangeViewsViewEnabled(m_d.Item1.NetworkRenderInputs.SupplementaryData.Value)),
                twoWay("ShowDelayAnnotations",                  m_d => m_d.Item1.ShowDelayAnnotations, (b, m_d) => Msg.NewSetShowDelayAnnotations(b)),
                cmd("ToggleShowDelayAnnotationsCommand",        m_d => Msg.ToggleShowDelayAnnotations),

                // NOTE: the type of NETWORK RENDER ANNOTATIONS
                twoWayOpt("AnnotationPages",                    m_d => hasSubstantiveSupplementaryData(m_d.Item1.NetworkRenderInputs)
                                                                        ? FSharpValueOption<AnnotationPage[]>.NewValueSome(m_d.Item1.AnnotationPages)
                                                                        : FSharpValueOption<AnnotationPage[]>.ValueNone,
                                                                (p, m_d) => Msg.NewSetAnnotationPages(p.Value)),
                oneWay("SelectedAnnotationPageNumber",          m_d => m_d.Item1.SelectedAnnotationPageNumber),
                oneWay("SelectedAnnotationPageNumberOffset",    m_d => m_d.Item1.SelectedAnnotationPageNumberOffset),
                oneWay("SelectedAnnotationPage",                m_d => m_d.Item1.SelectedAnnotationPage),
                cmd("PrevAnnotationPageCommand",                m_d => Msg.PrevAnnotationPageCommand),
                cmd("NextAnnotationPageCommand",                m_d => Msg.NextAnnotationPageCommand),
                twoWay("SelectedActivityViewHandle",            m_d => m_d.Item1.SelectedActivityViewHandle, (h, m_d) => Msg.NewSelectActivityViewCommand(h)),
                oneWay("IsEditingNearCritical",                 m_d => m_d.Item1.IsEditingNearCritical),
                twoWay("NearCriticalDays",                      m_d => m_d.Item1.NearCriticalDays, (n, m_d) => Msg.NewSetNearCriticalDays(n)),
                cmd("StartNearCriticalEditCommand",             m_d => Msg.StartNearCriticalEditCommand),
                cmd("CancelNearCriticalEditCommand",            m_d => Msg.CancelNearCriticalEditCommand),
                cmd("SubmitNearCriticalEditCommand",            m_d => Msg.SubmitNearCriticalEditCommand),
                cmd("ClearNearCriticalCommand",                 m_d => Msg.ClearNearCriticalCommand),

                // NOTE: the type of WBS TREE ANNOTATIONS
                subModelSeq("WbsRootNodes",                     m_d => m_d.Item1.AnnotationPages[m_d.Item1.SelectedAnnotationPageNumberOffset].WbsRootNodes, n => n.Uid, () => wbsNodeViewBindings()),

                // NOTE: the type of ACTIVITY CONSTRAINT ANNOTATIONS
                oneWay("ConstraintViews",                       m_d => m_d.Item1.AnnotationPages[m_d.Item1.SelectedAnnotationPageNumberOffset].ActivityConstraints),

                // NOTE: the type of CALENDAR ANNOTATIONS
                oneWay("CalendarViews",                         m_d => m_d.Item1.AnnotationPages[m_d.Item1.SelectedAnnotationPageNumberOffset].Calendars),

                // NOTE: the type of TIME RANGE ANNOTATIONS
                oneWay("TimeRangeViews",                        m_d => m_d.Item1.AnnotationPages[m_d.Item1.SelectedAnnotationPageNumberOffset].Directives),

                // NOTE: the type of ACTIVITY ANNOTATIONS
                oneWay("ActivityViews",                         m_d => m_d.Item1.ActivityViews),

                // NOTE: the type of FIND DIALOG
                oneWay("OpenSearchWhenGainingVisibility",       m_d => m_d.Item1.OpenSearchWhenGainingVisibility),
                twoWay("IsFindActive",                          m_d => m_d.Item1.IsSearch, (b, m_d) => Msg.NewSetIsSearch(b)),
                cmd("ToggleIsFindActiveCommand",                m_d => Msg.ToggleIsSearch),

                // NOTE: the type of NODE VIEW PINNING
                twoWayOpt("ActivityViewToFindHandle",           m_d => m_d.Item1.ActivityViewToFindHandle, (h, m_d) => Msg.NewSetActivityViewToFindHandle(h)),

                oneWay("Screen",                                m_d => m_d.Item1.Screen),
            });
        }
    }
}

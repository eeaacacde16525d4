/*
 * Supplies the function objects that the Elmish.WPF program setup passes around. Each nested class
 * derives from an F# function type. Its Invoke either forwards to a module function, reads one
 * field of Model, or builds a message. Stateless closures share one static Instance, while
 * UpdateFunc captures an ApplicationContext and hands it to update with every message and model.
 * Several predicates test processingDisplay against NoProcessing, and the getters return
 * ValueOption so a binding can follow an optional sub-model. The Startup class fills fixed arrays
 * of display modes and revision keys in one static constructor, along with label arrays derived
 * from those keys.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using Controls;
using Da.Views;
using Elmish.WPF;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class Program
    {
        /// <summary>
        /// Wraps a child DatasetManagement message in the parent Msg case so that child dispatches
        /// reach the top-level update.
        /// </summary>
        [Serializable]
        internal sealed class WrapDatasetManagementMsg : FSharpFunc<DatasetManagement.Msg, Msg>
        {
            [DebuggerNonUserCode]
            internal WrapDatasetManagementMsg()
            {
            }

            public override Msg Invoke(DatasetManagement.Msg arg0)
            {
                // The child message is carried unchanged as the payload of the DatasetManagement
                // case.
                return Msg.NewDatasetManagement(arg0);
            }

            /// <summary>
            /// The closure has no state, so a single shared instance is reused wherever the mapping
            /// is needed instead of allocating one per use; the same pattern holds for every
            /// Instance field below.
            /// </summary>
            internal static readonly WrapDatasetManagementMsg Instance = new WrapDatasetManagementMsg();
        }

        /// <summary>
        /// Produces the child binding list, typed against a pair of the parent Model and the
        /// OpenProjectModel, so the sub-view can read both.
        /// </summary>
        [Serializable]
        internal sealed class DatasetManagementBindings : FSharpFunc<Unit, FSharpList<Binding<Tuple<Model, DatasetManagement.OpenProjectModel>, DatasetManagement.Msg>>>
        {
            [DebuggerNonUserCode]
            internal DatasetManagementBindings()
            {
            }

            public override FSharpList<Binding<Tuple<Model, DatasetManagement.OpenProjectModel>, DatasetManagement.Msg>> Invoke(Unit a)
            {
                // The generic argument is the parent Model, which ties the child bindings to this
                // program's model type.
                return DatasetManagement.bindings<Model>();
            }

            internal static readonly DatasetManagementBindings Instance = new DatasetManagementBindings();
        }

        /// <summary>
        /// Creates the open-project dialog when the binding asks for a window; taking Unit lets the
        /// window be built on demand each time.
        /// </summary>
        [Serializable]
        internal sealed class CreateOpenProjectWindow : FSharpFunc<Unit, OpenProjectWindow>
        {
            [DebuggerNonUserCode]
            internal CreateOpenProjectWindow()
            {
            }

            public override OpenProjectWindow Invoke(Unit unitVar0)
            {
                // Creating a WPF Window requires an STA thread, so this must run on the UI thread.
                OpenProjectWindow openProjectWindow = new OpenProjectWindow();
                ((Window)openProjectWindow).Owner = Application.Current.MainWindow;
                // The window is returned unshown, and its Owner is already set to the
                // application's main window so it behaves as a child of it.
                return openProjectWindow;
            }

            internal static readonly CreateOpenProjectWindow Instance = new CreateOpenProjectWindow();
        }

        /// <summary>
        /// True only when nothing is processing and the open-project union is in its first case
        /// (Tag 0); either condition alone is not enough.
        /// </summary>
        [Serializable]
        internal sealed class IsIdleOnManualDatasets : FSharpFunc<Model, bool>
        {
            [DebuggerNonUserCode]
            internal IsIdleOnManualDatasets()
            {
            }

            public override bool Invoke(Model m)
            {
                // Uses F# structural equality through GenericEqualityComparer, so NoProcessing is
                // matched by value, not by reference.
                if (m.processingDisplay.Equals(ProcessingDisplay.NoProcessing, LanguagePrimitives.GenericEqualityComparer))
                {
                    // Tag 0 is the first declared case of the union; any other case makes the
                    // result false.
                    return m.openProjectModel.Tag == 0;
                }
                return false;
            }

            internal static readonly IsIdleOnManualDatasets Instance = new IsIdleOnManualDatasets();
        }

        /// <summary>
        /// Exposes the timeline list-box controller held on the model so a binding can hand it to
        /// the view.
        /// </summary>
        [Serializable]
        internal sealed class GetFirstListController : FSharpFunc<Model, SuperListBoxController>
        {
            [DebuggerNonUserCode]
            internal GetFirstListController()
            {
            }

            public override SuperListBoxController Invoke(Model m)
            {
                return m.timelineListBox;
            }

            internal static readonly GetFirstListController Instance = new GetFirstListController();
        }

        /// <summary>
        /// Same as the previous getter, but for the report table-of-contents list box.
        /// </summary>
        [Serializable]
        internal sealed class GetSecondListController : FSharpFunc<Model, SuperListBoxController>
        {
            [DebuggerNonUserCode]
            internal GetSecondListController()
            {
            }

            public override SuperListBoxController Invoke(Model m)
            {
                return m.reportTableOfContentsListBox;
            }

            internal static readonly GetSecondListController Instance = new GetSecondListController();
        }

        /// <summary>
        /// For an FSharpValueOption, Tag 1 is ValueSome, so this is true exactly when a dataset is
        /// loaded.
        /// </summary>
        [Serializable]
        internal sealed class HasAnnotations : FSharpFunc<Model, bool>
        {
            [DebuggerNonUserCode]
            internal HasAnnotations()
            {
            }

            public override bool Invoke(Model m)
            {
                return m.dataset.Tag == 1;
            }

            internal static readonly HasAnnotations Instance = new HasAnnotations();
        }

        /// <summary>
        /// Returns the optional dataset as-is, so the sub-model binding is present only while the
        /// value is ValueSome.
        /// </summary>
        [Serializable]
        internal sealed class GetAnnotations : FSharpFunc<Model, FSharpValueOption<Annotations.SimulationModel>>
        {
            [DebuggerNonUserCode]
            internal GetAnnotations()
            {
            }

            public override FSharpValueOption<Annotations.SimulationModel> Invoke(Model m)
            {
                return m.dataset;
            }

            internal static readonly GetAnnotations Instance = new GetAnnotations();
        }

        /// <summary>
        /// Builds the bindings for the dataset sub-view; these dispatch the parent Msg directly
        /// rather than a child message type.
        /// </summary>
        [Serializable]
        internal sealed class DatasetBindingsFactory : FSharpFunc<Unit, FSharpList<Binding<Tuple<Model, Annotations.SimulationModel>, Msg>>>
        {
            [DebuggerNonUserCode]
            internal DatasetBindingsFactory()
            {
            }

            public override FSharpList<Binding<Tuple<Model, Annotations.SimulationModel>, Msg>> Invoke(Unit a)
            {
                return datasetBindings();
            }

            internal static readonly DatasetBindingsFactory Instance = new DatasetBindingsFactory();
        }

        /// <summary>
        /// The exact negation of the NoProcessing test, so it is true for every other
        /// ProcessingDisplay case.
        /// </summary>
        [Serializable]
        internal sealed class IsProcessing : FSharpFunc<Model, bool>
        {
            [DebuggerNonUserCode]
            internal IsProcessing()
            {
            }

            public override bool Invoke(Model m)
            {
                return !m.processingDisplay.Equals(ProcessingDisplay.NoProcessing, LanguagePrimitives.GenericEqualityComparer);
            }

            internal static readonly IsProcessing Instance = new IsProcessing();
        }

        /// <summary>
        /// Yields the text only while the display is in the SimpleMessage case; every other case
        /// gives ValueNone.
        /// </summary>
        [Serializable]
        internal sealed class GetSimpleMessage : FSharpFunc<Model, FSharpValueOption<string>>
        {
            [DebuggerNonUserCode]
            internal GetSimpleMessage()
            {
            }

            public override FSharpValueOption<string> Invoke(Model m)
            {
                ProcessingDisplay display = m.processingDisplay;
                // Union cases are represented as nested subclasses, so a type test picks the case
                // before the payload is read.
                if ((object)display is ProcessingDisplay.SimpleMessage)
                {
                    ProcessingDisplay.SimpleMessage simpleMessage = (ProcessingDisplay.SimpleMessage)(object)display;
                    // For example, a SimpleMessage whose item is "Loading" yields ValueSome
                    // "Loading".
                    return FSharpValueOption<string>.NewValueSome(simpleMessage.item);
                }
                return FSharpValueOption<string>.ValueNone;
            }

            internal static readonly GetSimpleMessage Instance = new GetSimpleMessage();
        }

        /// <summary>
        /// The case is only a switch here: its payload is not read, and the view model comes from
        /// the model's separate calculationProgressVM field.
        /// </summary>
        [Serializable]
        internal sealed class GetCalculationProgress : FSharpFunc<Model, FSharpValueOption<CalculationProgressVM>>
        {
            [DebuggerNonUserCode]
            internal GetCalculationProgress()
            {
            }

            public override FSharpValueOption<CalculationProgressVM> Invoke(Model m)
            {
                if ((object)m.processingDisplay is ProcessingDisplay._CalculationProgress)
                {
                    return FSharpValueOption<CalculationProgressVM>.NewValueSome(m.calculationProgressVM);
                }
                return FSharpValueOption<CalculationProgressVM>.ValueNone;
            }

            internal static readonly GetCalculationProgress Instance = new GetCalculationProgress();
        }

        /// <summary>
        /// Cancels the running session as a side effect at the moment the binding fires, then
        /// returns NoOp as the message to dispatch.
        /// </summary>
        [Serializable]
        internal sealed class CancelCurrentSession : FSharpFunc<Model, Msg>
        {
            [DebuggerNonUserCode]
            internal CancelCurrentSession()
            {
            }

            public override Msg Invoke(Model m)
            {
                // The cancellation happens in this call itself, not in a later update step.
                m.cancellationSessionManager.TryCancelCurrentSession();
                return Msg.NoOp;
            }

            internal static readonly CancelCurrentSession Instance = new CancelCurrentSession();
        }

        /// <summary>
        /// Uses the same test as IsIdleOnManualDatasets: no processing and the open-project union
        /// in its Tag 0 case.
        /// </summary>
        [Serializable]
        internal sealed class CanProcess : FSharpFunc<Model, bool>
        {
            [DebuggerNonUserCode]
            internal CanProcess()
            {
            }

            public override bool Invoke(Model m)
            {
                if (m.processingDisplay.Equals(ProcessingDisplay.NoProcessing, LanguagePrimitives.GenericEqualityComparer))
                {
                    return m.openProjectModel.Tag == 0;
                }
                return false;
            }

            internal static readonly CanProcess Instance = new CanProcess();
        }

        /// <summary>
        /// Ignores the model and always produces the same message; it exists to fit the
        /// Model-to-Msg shape that command bindings take.
        /// </summary>
        [Serializable]
        internal sealed class ChangeReportingSettingMsg : FSharpFunc<Model, Msg>
        {
            [DebuggerNonUserCode]
            internal ChangeReportingSettingMsg()
            {
            }

            public override Msg Invoke(Model m)
            {
                return Msg.ChangeReportingSetting;
            }

            internal static readonly ChangeReportingSettingMsg Instance = new ChangeReportingSettingMsg();
        }

        /// <summary>
        /// Like the previous closure, it ignores the model and always yields FlushLogs.
        /// </summary>
        [Serializable]
        internal sealed class FlushLogsMsg : FSharpFunc<Model, Msg>
        {
            [DebuggerNonUserCode]
            internal FlushLogsMsg()
            {
            }

            public override Msg Invoke(Model m)
            {
                return Msg.FlushLogs;
            }

            internal static readonly FlushLogsMsg Instance = new FlushLogsMsg();
        }

        /// <summary>
        /// Maps an exit request to NoOp once shutdown has started, so Exit is not sent a second
        /// time.
        /// </summary>
        [Serializable]
        internal sealed class ExitMsg : FSharpFunc<Model, Msg>
        {
            [DebuggerNonUserCode]
            internal ExitMsg()
            {
            }

            public override Msg Invoke(Model m)
            {
                if (m.isShuttingDown)
                {
                    return Msg.NoOp;
                }
                return Msg.Exit;
            }

            internal static readonly ExitMsg Instance = new ExitMsg();
        }

        /// <summary>
        /// Error handler for the Elmish loop that receives the message text and the exception as a
        /// tuple.
        /// </summary>
        [Serializable]
        internal sealed class LogLoopError : FSharpFunc<Tuple<string, Exception>, Unit>
        {
            [DebuggerNonUserCode]
            internal LogLoopError()
            {
            }

            public override Unit Invoke(Tuple<string, Exception> tupledArg)
            {
                string item = tupledArg.Item1;
                Exception item2 = tupledArg.Item2;
                // While a debugger is attached, nothing is logged; the error goes unrecorded in
                // that case.
                if (Debugger.IsAttached)
                {
                    // In compiled F#, the unit value is represented as null, so null is the normal
                    // return here.
                    return null;
                }
                // Serilog's message template puts the text in the msg property and the exception
                // on the event.
                Serilog.Log.Error<string>(item2, "elmish loop error: {msg}", item);
                return null;
            }

            internal static readonly LogLoopError Instance = new LogLoopError();
        }

        /// <summary>
        /// Defers to init, which returns the starting model and a list of commands; a command is a
        /// function that takes the dispatch function.
        /// </summary>
        [Serializable]
        internal sealed class InitFactory : FSharpFunc<Unit, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
        {
            [DebuggerNonUserCode]
            internal InitFactory()
            {
            }

            public override Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Unit a)
            {
                return init();
            }

            internal static readonly InitFactory Instance = new InitFactory();
        }

        /// <summary>
        /// Two-argument closure that OptimizedClosures lets callers invoke with both arguments at
        /// once; it has no shared Instance because each one carries its own context.
        /// </summary>
        [Serializable]
        internal sealed class UpdateFunc : OptimizedClosures.FSharpFunc<Msg, Model, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>
        {
            /// <summary>
            /// Captured at construction and passed first to update on every call.
            /// </summary>
            public Types.ApplicationContext appCtx;

            [DebuggerNonUserCode]
            internal UpdateFunc(Types.ApplicationContext appCtx)
            {
                this.appCtx = appCtx;
            }

            public override Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> Invoke(Msg msg, Model model)
            {
                return update(appCtx, msg, model);
            }
        }

        /// <summary>
        /// Returns the top-level binding list; it is built on each Invoke rather than cached.
        /// </summary>
        [Serializable]
        internal sealed class BindingsFactory : FSharpFunc<Unit, FSharpList<Binding<Model, Msg>>>
        {
            [DebuggerNonUserCode]
            internal BindingsFactory()
            {
            }

            public override FSharpList<Binding<Model, Msg>> Invoke(Unit a)
            {
                return bindings();
            }

            internal static readonly BindingsFactory Instance = new BindingsFactory();
        }

        [Serializable]
        public partial class CancellationSession : IDisposable
        {
            /// <summary>
            /// The cancellation token tied to this session.
            /// </summary>
            internal CancellationToken token;
            /// <summary>
            /// A unit-to-unit function stored with the session; CancellationSession implements
            /// IDisposable.
            /// </summary>
            internal FSharpFunc<Unit, Unit> onDispose;
        }

        [Serializable]
        public partial class CancellationSessionManager
        {
            /// <summary>
            /// An object held by the manager alongside the current token source.
            /// </summary>
            internal object sync;
            /// <summary>
            /// The token source for the current session; TryCancelCurrentSession is called through
            /// the manager.
            /// </summary>
            internal CancellationTokenSource cts;
        }

        [Serializable]
        internal sealed partial class SessionDisposeClosure : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Hidden from debugger variable windows; it holds the manager the closure was created
            /// for.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CancellationSessionManager @this;
        }
    }
}

namespace Da.Startup
{
    /// <summary>
    /// Holds constant lookup arrays that are built once when the class is first used.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// A page built from an empty int array.
        /// </summary>
        internal static readonly Shared.AnnotationPage emptyAnnotationPage;

        /// <summary>
        /// A handle built with both arguments set to 0.
        /// </summary>
        internal static readonly Shared.ElementHandle emptyElementHandle;

        /// <summary>
        /// The order of entries matters to anything that selects by index; here it is NoLabel,
        /// ActCodeOnly, ActCodeAndName.
        /// </summary>
        internal static readonly Shared.LabelsMode[] labelModes;

        internal static readonly Shared.ColorsMode[] colorModes;

        internal static readonly Shared.TimelinePartitionScheme[] timelineSchemes;

        /// <summary>
        /// The key list for network discontinuities; its label array has the same length and order.
        /// </summary>
        internal static readonly Shared.RevisionKey[] networkDiscontinuitiesKeys;

        /// <summary>
        /// discontinuityKeyLabels[i] is the label of networkDiscontinuitiesKeys[i].
        /// </summary>
        internal static readonly string[] discontinuityKeyLabels;

        /// <summary>
        /// Refers to the same array object as networkDiscontinuitiesKeys rather than a copy.
        /// </summary>
        internal static readonly Shared.RevisionKey[] networkRevisedKeys;

        /// <summary>
        /// The same array object as discontinuityKeyLabels; the two names share one instance.
        /// </summary>
        internal static readonly string[] discontinuityKeyLabelsBuffer;

        internal static readonly Shared.RevisionKey[] calendarRevisedKeys;

        internal static readonly string[] calendarDefinitionLabels;

        internal static readonly Shared.RevisionKey[] calendarDefinitionRevisedKeys;

        internal static readonly string[] calendarDefinitionLabelsBuffer;

        internal static readonly Shared.RevisionKey[] durationKeys;

        internal static readonly string[] forecastDurationChangesLabels;

        internal static readonly Shared.RevisionKey[] forecastDurationChangedKeys;

        internal static readonly string[] forecastDurationChangesLabelsBuffer;

        internal static readonly Shared.RevisionKey[] activityBeforeAfterFloatKeys;

        internal static readonly string[] activityBeforeAfterFloatLabels;

        internal static readonly Shared.RevisionKey[] activityBeforeAfterFloatKeysCopy;

        internal static readonly string[] activityBeforeAfterFloatLabelsBuffer;

        internal static readonly Shared.RevisionKey[] lagChangeKeys;

        internal static readonly string[] lagChangesLabels;

        internal static readonly Shared.RevisionKey[] lagChangedKeys;

        internal static readonly string[] lagChangesLabelsBuffer;

        internal static readonly Shared.AnnotationPage emptyAnnotationPageAgain;

        /// <summary>
        /// A static int field that the static constructor does not set, so it stays 0 unless
        /// assigned elsewhere.
        /// </summary>
        internal static int retVal;

        /// <summary>
        /// Static readonly fields can only be set here, and they are set in textual order, so each
        /// key array is filled before the loop that labels it reads it.
        /// </summary>
        static Program()
        {
            // This page and emptyAnnotationPageAgain are two separate instances with equal
            // content.
            emptyAnnotationPage = new Shared.AnnotationPage(new int[0]);
            emptyElementHandle = new Shared.ElementHandle(0, 0);
            labelModes = new Shared.LabelsMode[]
            {
                Shared.LabelsMode.NoLabel,
                Shared.LabelsMode.ActCodeOnly,
                Shared.LabelsMode.ActCodeAndName,
            };
            colorModes = new Shared.ColorsMode[]
            {
                Shared.ColorsMode.NoColors,
                Shared.ColorsMode.WbsColors,
                Shared.ColorsMode.CalendarColors,
                Shared.ColorsMode.ConstraintColors,
                Shared.ColorsMode.StartDateColors,
                Shared.ColorsMode.FinishDateColors,
            };
            timelineSchemes = new Shared.TimelinePartitionScheme[]
            {
                Shared.TimelinePartitionScheme.Compressed,
                Shared.TimelinePartitionScheme.Daily,
                Shared.TimelinePartitionScheme.Weekly,
            };
            // Six keys, so the derived label array also has six entries.
            networkDiscontinuitiesKeys = new Shared.RevisionKey[]
            {
                Shared.RevisionKey.FloatBefore,
                Shared.RevisionKey.FloatAfter,
                Shared.RevisionKey.NumAddedActivities,
                Shared.RevisionKey.NumRemovedActivities,
                Shared.RevisionKey.NumAddedRelationships,
                Shared.RevisionKey.NumRemovedRelationships,
            };

            // Copies the reference, not the elements, so both fields see the same six keys.
            networkRevisedKeys = networkDiscontinuitiesKeys;
            if (networkRevisedKeys == null)
            {
                throw new ArgumentNullException("array");
            }
            // Allocates the label array to the key count, which keeps the indexes aligned one to
            // one.
            discontinuityKeyLabelsBuffer = new string[networkRevisedKeys.Length];
            for (int i = 0; i < discontinuityKeyLabelsBuffer.Length; i++)
            {
                // Maps each key to its label by index; for example, index 2 holds the label of
                // NumAddedActivities.
                discontinuityKeyLabelsBuffer[i] = Shared.Helpers.getRevisionKeyLabel(networkRevisedKeys[i]);
            }
            // Publishes the filled buffer under its second name; no copy is made.
            discontinuityKeyLabels = discontinuityKeyLabelsBuffer;

            // A single key, so one label is produced by the loop below.
            calendarRevisedKeys = new Shared.RevisionKey[]
            {
                Shared.RevisionKey.NumActivitiesOnCalendarAfter,
            };

            // Shares the one-element array with calendarRevisedKeys.
            calendarDefinitionRevisedKeys = calendarRevisedKeys;
            if (calendarDefinitionRevisedKeys == null)
            {
                throw new ArgumentNullException("array");
            }
            calendarDefinitionLabelsBuffer = new string[calendarDefinitionRevisedKeys.Length];
            for (int i = 0; i < calendarDefinitionLabelsBuffer.Length; i++)
            {
                // With one key, this loop runs exactly once and writes index 0.
                calendarDefinitionLabelsBuffer[i] = Shared.Helpers.getRevisionKeyLabel(calendarDefinitionRevisedKeys[i]);
            }
            // calendarDefinitionLabels and its buffer are the same one-element array.
            calendarDefinitionLabels = calendarDefinitionLabelsBuffer;

            // Four keys: float before and after, then Delta and DeltaAbsValue.
            durationKeys = new Shared.RevisionKey[]
            {
                Shared.RevisionKey.FloatBefore,
                Shared.RevisionKey.FloatAfter,
                Shared.RevisionKey.Delta,
                Shared.RevisionKey.DeltaAbsValue,
            };

            forecastDurationChangedKeys = durationKeys;
            if (forecastDurationChangedKeys == null)
            {
                throw new ArgumentNullException("array");
            }
            // Four labels are allocated, in the same order as durationKeys.
            forecastDurationChangesLabelsBuffer = new string[forecastDurationChangedKeys.Length];
            for (int i = 0; i < forecastDurationChangesLabelsBuffer.Length; i++)
            {
                // For example, index 3 receives the label of DeltaAbsValue.
                forecastDurationChangesLabelsBuffer[i] = Shared.Helpers.getRevisionKeyLabel(forecastDurationChangedKeys[i]);
            }
            forecastDurationChangesLabels = forecastDurationChangesLabelsBuffer;

            // Two keys, float before and after, which are also the first two entries of
            // durationKeys.
            activityBeforeAfterFloatKeys = new Shared.RevisionKey[]
            {
                Shared.RevisionKey.FloatBefore,
                Shared.RevisionKey.FloatAfter,
            };

            // Despite its name, this shares the same array as activityBeforeAfterFloatKeys; no
            // elements are copied.
            activityBeforeAfterFloatKeysCopy = activityBeforeAfterFloatKeys;
            if (activityBeforeAfterFloatKeysCopy == null)
            {
                throw new ArgumentNullException("array");
            }
            activityBeforeAfterFloatLabelsBuffer = new string[activityBeforeAfterFloatKeysCopy.Length];
            for (int i = 0; i < activityBeforeAfterFloatLabelsBuffer.Length; i++)
            {
                activityBeforeAfterFloatLabelsBuffer[i] = Shared.Helpers.getRevisionKeyLabel(activityBeforeAfterFloatKeysCopy[i]);
            }
            // The result is a two-entry label array that parallels activityBeforeAfterFloatKeys.
            activityBeforeAfterFloatLabels = activityBeforeAfterFloatLabelsBuffer;

            // The same four keys as durationKeys, but in a separate array instance.
            lagChangeKeys = new Shared.RevisionKey[]
            {
                Shared.RevisionKey.FloatBefore,
                Shared.RevisionKey.FloatAfter,
                Shared.RevisionKey.Delta,
                Shared.RevisionKey.DeltaAbsValue,
            };

            // Aliases lagChangeKeys, so both names see one four-element array.
            lagChangedKeys = lagChangeKeys;
            if (lagChangedKeys == null)
            {
                throw new ArgumentNullException("array");
            }
            lagChangesLabelsBuffer = new string[lagChangedKeys.Length];
            for (int i = 0; i < lagChangesLabelsBuffer.Length; i++)
            {
                // Fills the lag labels in key order, index for index.
                lagChangesLabelsBuffer[i] = Shared.Helpers.getRevisionKeyLabel(lagChangedKeys[i]);
            }
            // lagChangesLabels and lagChangesLabelsBuffer refer to the same array.
            lagChangesLabels = lagChangesLabelsBuffer;

            // A second empty page, built separately from emptyAnnotationPage, so the two are
            // distinct objects.
            emptyAnnotationPageAgain = new Shared.AnnotationPage(new int[0]);
        }
    }
}

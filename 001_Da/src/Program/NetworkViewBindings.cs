/*
 * Binds the network view to the UI: each function takes the model and the simulation annotations,
 * and either reads a network view setting from the annotations or turns a UI value into a Msg.
 * Label and color modes travel as indices into the shared labelModes and colorModes arrays, so the
 * index getters and setters must use the same array. Node and activity clicks produce a message
 * only while the model shows no processing. The near-critical threshold is kept in minutes and
 * converted to days here.
 */
using Da.Shared;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;

namespace Da
{
    public static partial class Program
    {
        public static NetworkRenderInputs networkRenderInputs(Model model, Annotations.SimulationModel annotations) {
            return annotations.networkView.renderInputs;
        }

        /// <summary>
        /// The returned array fixes the index order that selectedLabelsModeIndex and setLabelsMode
        /// rely on.
        /// </summary>
        public static LabelsMode[] networkLabelModes(Model model, Annotations.SimulationModel annotations) {
            return labelModes;
        }

        public static int selectedLabelsModeIndex(Model model, Annotations.SimulationModel annotations) {
            // Finds the position of the current labels mode in labelModes by equality, giving the
            // index the selector shows.
            return ArrayModule.FindIndex(
                FuncConvert.FromFunc<LabelsMode, bool>(mode => mode.Equals(annotations.networkView.labelsMode)),
                labelModes);
        }

        public static Msg setLabelsMode(int idx, Model model, Annotations.SimulationModel annotations) {
            // An index of -1 means nothing is selected, so no mode change is sent.
            if (idx == -1) {
                return Msg.NoOp;
            }
            return Msg.NewSetLabelsMode(labelModes[idx]);
        }

        public static bool isLegendPaneExpanded(Model model, Annotations.SimulationModel annotations) {
            return annotations.networkView.isLegendPaneExpanded;
        }

        public static Msg setIsLegendPaneExpanded(bool isExpanded, Model model, Annotations.SimulationModel annotations) {
            return Msg.NewSetIsLegendPaneExpanded(isExpanded);
        }

        public static bool showsColors(Model model, Annotations.SimulationModel annotations) {
            // Any colors mode other than NoColors counts as showing colors, WbsColors included.
            return !annotations.networkView.colorsMode.Equals(ColorsMode.NoColors);
        }

        public static ColorsMode[] networkColorModes(Model model, Annotations.SimulationModel annotations) {
            return colorModes;
        }

        public static int selectedColorsModeIndex(Model model, Annotations.SimulationModel annotations) {
            // Same lookup as for labels, over colorModes.
            return ArrayModule.FindIndex(
                FuncConvert.FromFunc<ColorsMode, bool>(mode => mode.Equals(annotations.networkView.colorsMode)),
                colorModes);
        }

        public static Msg setColorsMode(int idx, Model model, Annotations.SimulationModel annotations) {
            // -1 again means no selection and yields NoOp.
            if (idx == -1) {
                return Msg.NoOp;
            }
            return Msg.NewSetColorsMode(colorModes[idx]);
        }

        public static Annotations.SimulationModel viewAnnotations(Model model, Annotations.SimulationModel annotations) {
            return annotations;
        }

        /// <summary>
        /// Handles a click on a network node while nothing is being processed.
        /// </summary>
        public static FSharpValueOption<Msg> networkNodeClick(object param, Model model, Annotations.SimulationModel annotations) {
            // A parameter of another type leaves click null and falls through to ValueNone.
            NodeClickParameters click = param as NodeClickParameters;
            if (click != null && model.processingDisplay.Equals(ProcessingDisplay.NoProcessing)) {
                // Clicks whose type has tag 1 are built by nodeClickMsg; every other click type
                // just selects the node.
                if (click.clickType.Tag == 1) {
                    return nodeClickMsg(annotations, click, null);
                }
                return FSharpValueOption<Msg>.NewValueSome(Msg.NewSelectNetworkNode(click.nodeId));
            }
            return FSharpValueOption<Msg>.ValueNone;
        }

        public static FSharpOption<Msg> goToGanttActivity(object param, Model model, Annotations.SimulationModel annotations) {
            // Only a value option of int is accepted, and only while nothing is processing;
            // ValueNone passes through as ValueNone.
            if (param is FSharpValueOption<int> actId && model.processingDisplay.Equals(ProcessingDisplay.NoProcessing)) {
                return FSharpOption<Msg>.Some(Msg.NewGoToGanttActivity(
                    ValueOption.Map(FuncConvert.FromFunc<int, int>(id => id), actId)));
            }
            return FSharpOption<Msg>.None;
        }

        public static bool showNearCritical(Model model, Annotations.SimulationModel annotations) {
            return annotations.networkView.showNearCritical;
        }

        public static Msg setShowNearCritical(bool show, Model model, Annotations.SimulationModel annotations) {
            return Msg.NewSetShowNearCritical(show);
        }

        /// <summary>Near-critical threshold in days (stored in minutes).</summary>
        public static double nearCriticalThresholdDays(Model model, Annotations.SimulationModel annotations) {
            // When near-critical display is off, the threshold reads as 0 days whatever is stored.
            if (annotations.networkView.showNearCritical) {
                // At 1440 minutes per day, a stored 2880 gives 2.0 days.
                return annotations.networkView.nearCriticalThreshold / 1440d;
            }
            return 0d;
        }

        public static Msg setNearCriticalThreshold(double thresh, Model model, Annotations.SimulationModel annotations) {
            // Days back to minutes, truncated by the cast: 1.5 days gives 2160, and 0.0007 days
            // gives 1.008, so 1.
            return Msg.NewSetNearCriticalThreshold((int)(thresh * 1440d));
        }

        public static double maxSlackDays(Model model, Annotations.SimulationModel annotations) {
            // Rounded up to whole days, so 2000 minutes (about 1.39 days) gives a maximum of 2.
            return Math.Ceiling(annotations.networkView.nearCriticalThresholdMax / 1440d);
        }

        public static bool showsWbsColors(Model model, Annotations.SimulationModel annotations) {
            return annotations.networkView.colorsMode.Equals(ColorsMode.WbsColors);
        }
    }
}

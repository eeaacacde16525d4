/*
 * Turns a request to move the current instant into a timeline message, either a no-op or a
 * selection of a node at an instant. If restriction is asked for and the selection has tag 1, its
 * node is kept and the instant is clamped into that node's interval; otherwise the node is looked
 * up from the requested instant.
 */
using System;
using Microsoft.FSharp.Core;
using Controls;

namespace Da {
    public static partial class Program {
        public static Shared.AnnotationPage emptyAnnotationPage => Da.Startup.Program.emptyAnnotationPage;

        internal static Msg onSetCurrentInstant(object param, Annotations.SimulationModel d, Unit unitVar) {
            var a = (Shared.SetCurrentInstantParameter)param;
            var selected = d.timelineState.selectedNode;
            TimelineNode node;
            int instant;
            if (a.restrictedToCurrentInterval && selected.Tag == 1) {
                node = selected.Item.Node;
                // Clamps the instant to the node's interval, so start 10, finish 20 and request 25
                // give 20, and request 5 gives 10.
                instant = Math.Min(Math.Max(a.instant, TimelineModule.getStartInstant(node)), TimelineModule.getFinishInstant(node));
            } else {
                node = getNodeFromCurrentInstant(d, a.instant);
                instant = a.instant;
            }
            // Yields NoOp when that same node and instant are already selected.
            return
              (selected.Tag == 1 &&
              selected.Item.key == node.key &&
              selected.Item.instant == instant) ?
              Msg.NoOp :
              (Msg.NewSelectTimelineNode(FSharpValueOption<ValueTuple<FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode>>.
                NewValueSome(new ValueTuple<FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode>(
                  FSharpValueOption<int>.NewValueSome(instant),
                  node.key,
                  SuperListBoxSelectionOffsetMode.MoveTo))));
        }

    }

}

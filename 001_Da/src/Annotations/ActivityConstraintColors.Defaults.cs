/*
 * Holds fixed colours for activity constraint kinds and shared empty defaults for hover and
 * timeline-node data. Public read-only properties forward to static readonly fields in an internal
 * class. Those fields are set once, on first use of that class, so every read returns the same
 * value.
 */
using Microsoft.FSharp.Core;
using System.Collections.Generic;
using Da.Shared;

namespace Da
{
    public static partial class Annotations
    {
        public static partial class ActivityConstraintColors
        {
            /// <summary>
            /// Each property keeps no state and reads its field on every access, so renaming a
            /// field below means changing the matching property here.
            /// </summary>
            public static Color mandatoryStartOn =>          StartupCode.Annotations.mandatoryStartOn;
            public static Color mandatoryFinishOn =>         StartupCode.Annotations.mandatoryFinishOn;
            public static Color startOnOrAfter =>            StartupCode.Annotations.startOnOrAfter;
            public static Color finishOnOrAfter =>           StartupCode.Annotations.finishOnOrAfter;
            public static Color startOnOrBefore =>           StartupCode.Annotations.startOnOrBefore;
            public static Color finishOnOrBefore =>          StartupCode.Annotations.finishOnOrBefore;
            public static Color alap =>                      StartupCode.Annotations.alap;
        }
    }
}

namespace Da.StartupCode
{
    using Da.Shared;
    using Microsoft.FSharp.Core;
    using System.Collections.Generic;

    static class Annotations
    {
        /// <summary>
        /// Five hues in a fixed order, so any index into this array must stay within 0 to 4.
        /// </summary>
        internal static readonly double[] paletteHues =          new double[] { 234, 88, 188, 46, 287 };
        internal static readonly Color gray =             Da.Helpers.Colors.gray;
        /// <summary>
        /// Each colour is built from three channel values, all within 0 to 255.
        /// </summary>
        internal static readonly Color green =             new Color(0, 255, 54);
        internal static readonly Color lime =             new Color(201, 255, 0);
        internal static readonly Color mandatoryStartOn =             new Color(224, 0, 255);
        internal static readonly Color mandatoryFinishOn =             new Color(255, 0, 170);
        /// <summary>
        /// The on-or-after pair differs only in its middle value (131 against 195), and so does the
        /// on-or-before pair (238 against 209).
        /// </summary>
        internal static readonly Color startOnOrAfter =             new Color(123, 131, 255);
        internal static readonly Color finishOnOrAfter =             new Color(123, 195, 255);
        internal static readonly Color startOnOrBefore =             new Color(255, 238, 161);
        internal static readonly Color finishOnOrBefore =             new Color(255, 209, 161);
        internal static readonly Color alap =             new Color(124, 58, 58);

        /// <summary>
        /// The seventeen positional arguments must match the constructor order: no id, empty
        /// strings, gray, false flags and default values elsewhere.
        /// </summary>
        internal static readonly ActivityViewModel emptyActivityViewModel =   new ActivityViewModel(FSharpValueOption<int>.ValueNone, "", "", Da.Helpers.Colors.gray, "", "", "", "", default, default, false, false, default, default, default, default, false);
        /// <summary>
        /// Both lists are new and empty, and this one instance is shared, so adding to them would
        /// change the default for every user.
        /// </summary>
        internal static readonly VertexHoverData emptyVertexHoverData =      new VertexHoverData(VertexViewModel.NewActivityViewModel(emptyActivityViewModel), new List<VertexEdgeIdPair>(), new List<VertexEdgeIdPair>());

        internal static readonly ITimelineNodeDetails emptyNodeDetails =           new Da.Annotations.TimelineNodeDetailsModule.EmptyTimelineNodeDetails();
        /// <summary>
        /// Combines no text fragments, node type Hard and the empty geometry and push-pull
        /// summaries.
        /// </summary>
        internal static readonly Da.Annotations.TimelineNodeDetails emptyTimelineNodeDetails =           new Da.Annotations.TimelineNodeDetails(new TextFragment[0], TimelineNodeKind.Hard, 
                                                                                             new Da.Annotations.TimelineNodeDetailsModule.EmptyTimelineEventDescription(),
                                                                                             new Da.Annotations.TimelineNodeDetailsModule.EmptyTimelineEventLineItems(),
                                                                                             GeometryCalloutDataModule.empty, PushPullSummaryModule.empty);
        /// <summary>
        /// This set is shared, so anything added to it is seen everywhere the empty set is used.
        /// </summary>
        internal static readonly HashSet<int> emptyIdSet =          new HashSet<int>();
        internal static int initialized;
    }
}

/*
 * Declares a serializable Timeline data holder with no behaviour of its own: its internal fields
 * are typed-index arrays, a partition scheme, an integer size limit, a list-box controller and a
 * Guid. It also declares a byte-sized enum of four sub-event kinds.
 */
namespace Da

{
	using T =

		Da.Types;

	using Microsoft.FSharp.Core;

	using System;
	[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]

	[global::System.Serializable]

	public class Timeline

	{

		internal global::UtilFs.Collections.TypedIndexArray<global::Da.PeriodTimelineEventNodes> timelineEventNodesByPeriod;

		internal global::UtilFs.Collections.TypedIndexArray<global::Da.TimelineNode> periodRoots;

		internal global::Da.Shared.TimelinePartitionScheme partitionScheme;

		internal global::UtilFs.Collections.TypedIndexArray<global::Da.TimelineNode> nodesLookup;

		internal global::System.Int32 maxPushPullSize;

		internal global::Controls.SuperListBoxController listBox;

		internal global::System.Guid id;

	}

	[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]

	[global::System.Serializable]

	public enum TimelineSubEventType : byte

	{

		/// <summary>
		/// Members take the default numbering from zero, so Postponement is 0 and EarlyFinish is 3,
		/// and each is stored in a single byte.
		/// </summary>
		Postponement,

		EarlyStart,

		Stall,

		EarlyFinish

	}

}

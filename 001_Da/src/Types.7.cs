namespace Da
{
	using System.Runtime.CompilerServices;
	using Microsoft.FSharp.Core;

	using Projections =

		Da.Shared.Projections;

	using TaggedActivity =

		Da.Shared.TaggedActivity;

	using ActivityDateProjections =

		Da.Shared.ActivityDateProjections;

	using Status =

		Da.Shared.Status;

	using T =

		Da.Types;

	using Persistence =

		Da.Shared.Persistence;
	[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
	public static partial class Types
	{
		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
		[global::System.Serializable]
		public enum ActivityConstraintType : int
		{
			ASAP,
			MS,
			MF,
			SOOA,
			FOOA,
			ALAP
		}

		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
		[global::System.Serializable]
		public enum ActivityStatus : byte
		{
			Unstarted,
			InProgress,
			Complete
		}
	}
}

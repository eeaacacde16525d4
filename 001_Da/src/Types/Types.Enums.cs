/*
 * Declares two serializable enums nested in the static partial class Types, each tagged with an F#
 * compilation mapping attribute as an object type.
 */
namespace Da
{
	using System.Runtime.CompilerServices;
	using Microsoft.FSharp.Core;

	using T =

		Da.Types;

	public static partial class Types
	{
		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
		[global::System.Serializable]
		public enum ActivityConstraintType : int
		{
			/// <summary>
			/// ASAP is 0, the default for an uninitialized field; the others count up in declared
			/// order to ALAP at 5.
			/// </summary>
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
			/// <summary>
			/// Each value fits in one byte; Unstarted is 0 and so the default.
			/// </summary>
			Unstarted,
			InProgress,
			Complete
		}
	}
}

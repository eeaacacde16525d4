using System;
using Microsoft.FSharp.Core;

namespace Da.Shared
{
    /// <summary>How two critical sets compare: other members, the same members with other floats, or the same.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public enum CriticalSetStatus
    {
        Different,
        SameSetDifferentFloat,
        Same
    }
}

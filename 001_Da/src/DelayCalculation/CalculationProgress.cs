using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class DelayCalculation
    {
        /// <summary>The progress of a calculation: stage bzm of bzn, named bzo, bzp percent done.</summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public partial struct CalculationProgress
        {
            internal readonly int bzm;
            internal readonly int bzn;
            internal readonly string bzo;
            internal readonly int bzp;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int stageNum => bzm;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public int numStages => bzn;

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public string stageName => bzo;
        }
    }
}

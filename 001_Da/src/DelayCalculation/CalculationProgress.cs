namespace Da
{
    public static partial class DelayCalculation
    {
        /// <summary>The progress of a calculation: stage bzm of bzn, named bzo, bzp percent done.</summary>
        public partial struct CalculationProgress
        {
            internal readonly int bzm;
            internal readonly int bzn;
            internal readonly string bzo;
            internal readonly int bzp;
        }
    }
}

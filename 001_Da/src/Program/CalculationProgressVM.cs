using System.ComponentModel;

namespace Da
{
    public static partial class Program
    {
        /// <summary>
        /// What the progress display shows of a running calculation: its stage (number, count and
        /// name) and the stage's percent done. The calculation reports through a Progress on the UI
        /// thread; the view follows through INotifyPropertyChanged.
        /// </summary>
        public sealed class CalculationProgressVM : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            public int StageNum { get; private set; }
            public int NumStages { get; private set; }
            public string StageName { get; private set; } = "";
            public int PercentComplete { get; private set; }

            public void Update(DelayCalculation.CalculationProgress progress)
            {
                StageNum = progress.bzm;
                NumStages = progress.bzn;
                StageName = progress.bzo;
                PercentComplete = progress.percentComplete;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
            }
        }
    }
}

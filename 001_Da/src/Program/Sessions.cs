using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class Program
    {
        // The members of the cancellation session types that Program.17.cs declares by their fields
        // only; the bodies are Program.cs's startSession/endSession/cancelSession, under the lock.
        public partial class CancellationSession
        {
            public CancellationSession(CancellationToken token, FSharpFunc<Unit, Unit> onDispose)
            {
                this.token = token;
                this.onDispose = onDispose;
            }

            public CancellationToken Token => token;

            public void Dispose()
            {
                onDispose.Invoke(null);
            }
        }

        public partial class CancellationSessionManager
        {
            public CancellationSessionManager()
            {
                sync = new object();
            }

            public CancellationSession StartSession()
            {
                lock (sync)
                {
                    return startSession(this, null);
                }
            }

            public void EndSession()
            {
                lock (sync)
                {
                    endSession(this, null);
                }
            }

            public void TryCancelCurrentSession()
            {
                lock (sync)
                {
                    cancelSession(this, null);
                }
            }
        }

        internal sealed partial class SessionDisposeClosure
        {
            [DebuggerNonUserCode]
            internal SessionDisposeClosure(CancellationSessionManager @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(Unit unitVar)
            {
                @this.EndSession();
                return null;
            }
        }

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
                StageNum = progress.stageNum;
                NumStages = progress.numStages;
                StageName = progress.stageName;
                PercentComplete = progress.percentComplete;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
            }
        }
    }
}

using System;
using Microsoft.FSharp.Core;
using PartitionedDataset = Da.DelayCalculation.PartitionedDataset;
using Cancellable = Da.Types.Cancellable<Da.DelayCalculation.PartitionedDataset>;

namespace Da
{
    public static partial class Program
    {
        // The closures the analysis tasks run on a pool thread, each inside a cancellation session
        // of the model's CancellationSessionManager (the progress display's Cancel ends it).

        /// <summary>The first analysis of a loaded project: unify, diff, analyse, simulate, partition.</summary>
        [Serializable]
        internal sealed class RunInitialPipeline
        {
            public Types.ApplicationContext appCtx;
            public Model model;
            public DelayCalculation.LoadedDataset loadedDataset;
            public DelayCalculation.ScheduleInputsOutputsCache inputsOutputsCache;
            public Progress<DelayCalculation.CalculationProgress> progress;

            internal RunInitialPipeline(Types.ApplicationContext appCtx, Model model, DelayCalculation.LoadedDataset loadedDataset,
                DelayCalculation.ScheduleInputsOutputsCache inputsOutputsCache, Progress<DelayCalculation.CalculationProgress> progress)
            {
                this.appCtx = appCtx;
                this.model = model;
                this.loadedDataset = loadedDataset;
                this.inputsOutputsCache = inputsOutputsCache;
                this.progress = progress;
            }

            internal Cancellable Invoke()
            {
                using (CancellationSession session = model.cancellationSessionManager.StartSession())
                {
                    return DelayCalculation.initialPipeline(session.Token, progress, appCtx, inputsOutputsCache,
                        SchedulingEngine.BackwardPassTarget.ProjectFinish, 0, model.timelineListBox,
                        Da.Startup.Program.timelineSchemes[0], loadedDataset);
                }
            }
        }

        /// <summary>A new analysis of the project for a new backward-pass target.</summary>
        [Serializable]
        internal sealed class ResimulateForTarget
        {
            public Types.ApplicationContext appCtx;
            public Model model;
            public Annotations.SimulationModel dataset;
            public SchedulingEngine.BackwardPassTarget newTarget;
            public Progress<DelayCalculation.CalculationProgress> progress;

            internal ResimulateForTarget(Types.ApplicationContext appCtx, Model model, Annotations.SimulationModel dataset,
                SchedulingEngine.BackwardPassTarget newTarget, Progress<DelayCalculation.CalculationProgress> progress)
            {
                this.appCtx = appCtx;
                this.model = model;
                this.dataset = dataset;
                this.newTarget = newTarget;
                this.progress = progress;
            }

            internal Cancellable Invoke()
            {
                using (CancellationSession session = model.cancellationSessionManager.StartSession())
                {
                    PartitionedDataset partitioned = dataset.partitioned;
                    return DelayCalculation.resimulationPipeline(session.Token, progress, appCtx, dataset.scheduleCache, newTarget,
                        partitioned.simulated.simulationParameters.nearCriticalMax, model.timelineListBox,
                        partitioned.timeline.partitionScheme, partitioned.customized);
                }
            }
        }

        /// <summary>A new analysis of the project for a new near-critical maximum (minutes).</summary>
        [Serializable]
        internal sealed class ResimulateForNearCriticalMax
        {
            public Types.ApplicationContext appCtx;
            public Model model;
            public Annotations.SimulationModel dataset;
            public int nearCriticalMaxMinutes;
            public Progress<DelayCalculation.CalculationProgress> progress;

            internal ResimulateForNearCriticalMax(Types.ApplicationContext appCtx, Model model, Annotations.SimulationModel dataset,
                int nearCriticalMaxMinutes, Progress<DelayCalculation.CalculationProgress> progress)
            {
                this.appCtx = appCtx;
                this.model = model;
                this.dataset = dataset;
                this.nearCriticalMaxMinutes = nearCriticalMaxMinutes;
                this.progress = progress;
            }

            internal Cancellable Invoke()
            {
                using (CancellationSession session = model.cancellationSessionManager.StartSession())
                {
                    PartitionedDataset partitioned = dataset.partitioned;
                    return DelayCalculation.resimulationPipeline(session.Token, progress, appCtx, dataset.scheduleCache,
                        dataset.simulationSettings.target, nearCriticalMaxMinutes, model.timelineListBox,
                        partitioned.timeline.partitionScheme, partitioned.customized);
                }
            }
        }
    }
}

/*
 * Defines the dataset management message cases as positional records deriving from Msg, so a
 * handler can pattern-match each case and read its payload.
 */
using Controls;
using DelayCalculation;
using Microsoft.FSharp.Core;
using Shared;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;

namespace Da
{
    public static partial class DatasetManagement
    {
        public partial record Msg
        {
            /// <summary>
            /// Records compare by value, so messages with equal fields are equal.
            /// </summary>
            public record SetSnapshotIsActive(int Item1, bool Item2) : Msg;

            public record OpenStoredDataset(int Item) : Msg;
            public record RemoveStoredDataset(int Item) : Msg;
            public record RemoveStoredDatasetCompleted(OpenProjectModel Item) : Msg;
            public record UpdateAnalysisSetName(string Item) : Msg;

            public record LoadDatasetSucceeded(LoadedDataset Item) : Msg;
            public record LoadDatasetFailed(LoadFailureInfo Item) : Msg;
            public record OperationCompleted(OpenProjectModel Item) : Msg;
            /// <summary>
            /// The F# option lets this case arrive without a model.
            /// </summary>
            public record OperationCompletedOrCanceled(FSharpOption<OpenProjectModel> Item) : Msg;

            public record External(ExternalMsg Item) : Msg;
        }
    }
}

using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class DatasetManagement
    {
        /// <summary>The Msg cases with fields that DatasetManagement/Msg.Union.cs does not declare, and the union's tag constants.</summary>
        public partial class Msg
        {
            public static class Tags
            {
                public const int LoadDialog = 0;
                public const int CancelDialog = 1;
                public const int BrowseForFiles = 2;
                public const int BrowseForFolder = 3;
                public const int BrowseForFilesCompleted = 4;
                public const int BrowseForFolderCompleted = 5;
                public const int DropFiles = 6;
                public const int RemoveNode = 7;
                public const int SetNodeIsActive = 8;
                public const int SetSnapshotIsActive = 9;
                public const int OpenNewDataset = 10;
                public const int OpenStoredDataset = 11;
                public const int RequestQuickLoad = 12;
                public const int RemoveStoredDataset = 13;
                public const int RemoveStoredDatasetCompleted = 14;
                public const int UpdateAnalysisSetName = 15;
                public const int LoadDataset = 16;
                public const int LoadDatasetSucceeded = 17;
                public const int LoadDatasetFailed = 18;
                public const int OperationCompleted = 19;
                public const int OperationCompletedOrCanceled = 20;
                public const int External = 21;
                public const int NoOp = 22;
            }

            internal partial class OperationCompletedOrCanceledView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Msg.OperationCompletedOrCanceled _obj;
            }


            [Serializable]
            public class SetSnapshotIsActive : Msg
            {
                internal readonly int item1;
                internal readonly bool item2;
                internal SetSnapshotIsActive(int item1, bool item2) : base(9)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }
                [CompilationMapping(SourceConstructFlags.Field, 9, 0)]
                public int Item1 => item1;
                [CompilationMapping(SourceConstructFlags.Field, 9, 1)]
                public bool Item2 => item2;
            }

            [Serializable]
            public class OpenStoredDataset : Msg
            {
                internal readonly int item;
                internal OpenStoredDataset(int item) : base(11)
                {
                    this.item = item;
                }
                [CompilationMapping(SourceConstructFlags.Field, 11, 0)]
                public int Item => item;
            }

            [Serializable]
            public class RemoveStoredDataset : Msg
            {
                internal readonly int item;
                internal RemoveStoredDataset(int item) : base(13)
                {
                    this.item = item;
                }
                [CompilationMapping(SourceConstructFlags.Field, 13, 0)]
                public int Item => item;
            }

            [Serializable]
            public class RemoveStoredDatasetCompleted : Msg
            {
                internal readonly OpenProjectModel item;
                internal RemoveStoredDatasetCompleted(OpenProjectModel item) : base(14)
                {
                    this.item = item;
                }
                [CompilationMapping(SourceConstructFlags.Field, 14, 0)]
                public OpenProjectModel Item => item;
            }

            [Serializable]
            public class UpdateAnalysisSetName : Msg
            {
                internal readonly string item;
                internal UpdateAnalysisSetName(string item) : base(15)
                {
                    this.item = item;
                }
                [CompilationMapping(SourceConstructFlags.Field, 15, 0)]
                public string Item => item;
            }

            [Serializable]
            public class LoadDatasetSucceeded : Msg
            {
                internal readonly DelayCalculation.LoadedDataset item;
                internal LoadDatasetSucceeded(DelayCalculation.LoadedDataset item) : base(17)
                {
                    this.item = item;
                }
                [CompilationMapping(SourceConstructFlags.Field, 17, 0)]
                public DelayCalculation.LoadedDataset Item => item;
            }

            [Serializable]
            public class LoadDatasetFailed : Msg
            {
                internal readonly DelayCalculation.LoadFailureInfo item;
                internal LoadDatasetFailed(DelayCalculation.LoadFailureInfo item) : base(18)
                {
                    this.item = item;
                }
                [CompilationMapping(SourceConstructFlags.Field, 18, 0)]
                public DelayCalculation.LoadFailureInfo Item => item;
            }

            [Serializable]
            public class OperationCompleted : Msg
            {
                internal readonly OpenProjectModel item;
                internal OperationCompleted(OpenProjectModel item) : base(19)
                {
                    this.item = item;
                }
                [CompilationMapping(SourceConstructFlags.Field, 19, 0)]
                public OpenProjectModel Item => item;
            }

            [Serializable]
            public class OperationCompletedOrCanceled : Msg
            {
                internal readonly FSharpOption<OpenProjectModel> item;
                internal OperationCompletedOrCanceled(FSharpOption<OpenProjectModel> item) : base(20)
                {
                    this.item = item;
                }
                [CompilationMapping(SourceConstructFlags.Field, 20, 0)]
                public FSharpOption<OpenProjectModel> Item => item;
            }

            [Serializable]
            public class External : Msg
            {
                internal readonly ExternalMsg item;
                internal External(ExternalMsg item) : base(21)
                {
                    this.item = item;
                }
                [CompilationMapping(SourceConstructFlags.Field, 21, 0)]
                public ExternalMsg Item => item;
            }
        }
    }
}

using System;
using System.Collections;
using Microsoft.FSharp.Core;
using Controls;

namespace Da
{
    public static partial class Program
    {
        // The Msg cases Program/Msg.cs does not hold (tags 4-15), in its style, and the structural
        // equality Msg declares (IEquatable<Msg>, IStructuralEquatable).
        public partial class Msg
        {
            [Serializable]
            public class DatasetManagement : Msg
            {
                internal readonly Da.DatasetManagement.Msg item;

                internal DatasetManagement(Da.DatasetManagement.Msg item) : base(4)
                {
                    this.item = item;
                }

                public Da.DatasetManagement.Msg Item => item;
            }

            [Serializable]
            public class DatasetInitialized : Msg
            {
                internal readonly TimeSpan item1;
                internal readonly string item2;
                internal readonly Da.DelayCalculation.ScheduleInputsOutputsCache item3;
                internal readonly Da.DelayCalculation.PartitionedDataset item4;

                internal DatasetInitialized(TimeSpan item1, string item2, Da.DelayCalculation.ScheduleInputsOutputsCache item3,
                    Da.DelayCalculation.PartitionedDataset item4) : base(5)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                    this.item4 = item4;
                }

                public TimeSpan Item1 => item1;
                public string Item2 => item2;
                public Da.DelayCalculation.ScheduleInputsOutputsCache Item3 => item3;
                public Da.DelayCalculation.PartitionedDataset Item4 => item4;
            }

            [Serializable]
            public class CancelDatasetProcessing : Msg
            {
                internal readonly RestorationStep item;

                internal CancelDatasetProcessing(RestorationStep item) : base(6)
                {
                    this.item = item;
                }

                public RestorationStep Item => item;
            }

            [Serializable]
            public class SelectTimelineNode : Msg
            {
                internal readonly FSharpValueOption<(FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode)> item;

                internal SelectTimelineNode(FSharpValueOption<(FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode)> item) : base(7)
                {
                    this.item = item;
                }

                public FSharpValueOption<(FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode)> Item => item;
            }

            [Serializable]
            public class SelectScreen : Msg
            {
                internal readonly Da.Shared.Screen item;

                internal SelectScreen(Da.Shared.Screen item) : base(8)
                {
                    this.item = item;
                }

                public Da.Shared.Screen Item => item;
            }

            [Serializable]
            public class GoToReportSection : Msg
            {
                internal readonly int _sectionId;

                internal GoToReportSection(int _sectionId) : base(9)
                {
                    this._sectionId = _sectionId;
                }

                public int sectionId => _sectionId;
            }

            [Serializable]
            public class SetLabelsMode : Msg
            {
                internal readonly Da.Shared.LabelsMode item;

                internal SetLabelsMode(Da.Shared.LabelsMode item) : base(10)
                {
                    this.item = item;
                }

                public Da.Shared.LabelsMode Item => item;
            }

            [Serializable]
            public class SetColorsMode : Msg
            {
                internal readonly Da.Shared.ColorsMode item;

                internal SetColorsMode(Da.Shared.ColorsMode item) : base(11)
                {
                    this.item = item;
                }

                public Da.Shared.ColorsMode Item => item;
            }

            [Serializable]
            public class SetIsLegendPaneExpanded : Msg
            {
                internal readonly bool item;

                internal SetIsLegendPaneExpanded(bool item) : base(12)
                {
                    this.item = item;
                }

                public bool Item => item;
            }

            [Serializable]
            public class SetPartitionScheme : Msg
            {
                internal readonly Da.Shared.TimelinePartitionScheme item;

                internal SetPartitionScheme(Da.Shared.TimelinePartitionScheme item) : base(13)
                {
                    this.item = item;
                }

                public Da.Shared.TimelinePartitionScheme Item => item;
            }

            [Serializable]
            public class SetShowDelayAnnotations : Msg
            {
                internal readonly bool item;

                internal SetShowDelayAnnotations(bool item) : base(14)
                {
                    this.item = item;
                }

                public bool Item => item;
            }

            public partial class SetShowNearCritical : Msg
            {
                internal readonly bool item;

                internal SetShowNearCritical(bool item) : base(15)
                {
                    this.item = item;
                }
            }

            /// <summary>The payload of a case, in order (empty for the cases without one).</summary>
            internal static object[] fieldsOf(Msg msg)
            {
                switch (msg)
                {
                    case DatasetManagement m: return new object[] { m.item };
                    case DatasetInitialized m: return new object[] { m.item1, m.item2, m.item3, m.item4 };
                    case CancelDatasetProcessing m: return new object[] { m.item };
                    case SelectTimelineNode m: return new object[] { m.item };
                    case SelectScreen m: return new object[] { m.item };
                    case GoToReportSection m: return new object[] { m._sectionId };
                    case SetLabelsMode m: return new object[] { m.item };
                    case SetColorsMode m: return new object[] { m.item };
                    case SetIsLegendPaneExpanded m: return new object[] { m.item };
                    case SetPartitionScheme m: return new object[] { m.item };
                    case SetShowDelayAnnotations m: return new object[] { m.item };
                    case SetShowNearCritical m: return new object[] { m.item };
                    case SetNearCriticalThreshold m: return new object[] { m.item };
                    case SetNodeExpansion m: return new object[] { m.item1, m.item2 };
                    case SetIsFindActive m: return new object[] { m._isActive, m._openSearchAutomatically };
                    case SetActivityToFind m: return new object[] { m.item };
                    case SetTargetActivityView m: return new object[] { m.item };
                    case EditNearCritical m: return new object[] { m.item };
                    case ReanalysisCompletedAfterTargetChanged m: return new object[] { m.item };
                    case ReanalysisCompletedAfterNearCriticalEdit m: return new object[] { m.item };
                    case SelectNetworkNode m: return new object[] { m.item };
                    case SetAnnotationPages m: return new object[] { m.item };
                    case GoToNetworkActivity m: return new object[] { m.item };
                    case GoToGanttActivity m: return new object[] { m.item };
                    case ChangeRevisionSortKey m: return new object[] { m.item1, m._keyNumber, m.item3 };
                    case ChangeRevisionSortKeyDirection m: return new object[] { m.item1, m._keyNumber, m.item3 };
                    case ErrorOccurred m: return new object[] { m.item };
                    default: return new object[0];
                }
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (!(obj is Msg that) || _tag != that._tag)
                    return false;
                object[] these = fieldsOf(this), those = fieldsOf(that);
                for (int i = 0; i < these.Length; i++)
                    if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, these[i], those[i]))
                        return false;
                return true;
            }

            public bool Equals(Msg obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);

            public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);

            public int GetHashCode(IEqualityComparer comp)
            {
                int num = _tag;
                foreach (object field in fieldsOf(this))
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, field) + ((num << 6) + (num >> 2)));
                return num;
            }

            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
    }
}

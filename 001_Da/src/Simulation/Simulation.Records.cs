using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class Simulation
    {
        /// <summary>ScheduleRevisionBatch.CompareTo after the input batches compared equal or greater: the rest of the fields in order.</summary>
        internal static int CompareScheduleRevisionBatchRest(ScheduleRevisionBatch x, ScheduleRevisionBatch y, int inputBatchOrder, Unit unitVar) =>
            CompareScheduleRevisionBatchRestWithComparer(LanguagePrimitives.GenericComparer, x, y, inputBatchOrder, unitVar);

        internal static int CompareScheduleRevisionBatchRestWithComparer(IComparer comp, ScheduleRevisionBatch x, ScheduleRevisionBatch y, int inputBatchOrder, Unit unitVar)
        {
            if (inputBatchOrder > 0)
            {
                return inputBatchOrder;
            }
            int order = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x._generatedSyntheticEvents, y._generatedSyntheticEvents);
            if (order != 0)
            {
                return order;
            }
            order = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x._annotatedEvents, y._annotatedEvents);
            if (order != 0)
            {
                return order;
            }
            order = x._targetFinishPush.CompareTo(y._targetFinishPush);
            return order != 0 ? order : x._targetFinishPull.CompareTo(y._targetFinishPull);
        }

        public abstract partial class SimulationEventDetail
        {
            [SpecialName]
            internal class IntervalDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal SimulationEventDetail.Interval _obj;

                [DebuggerNonUserCode]
                public IntervalDebugView(SimulationEventDetail.Interval obj)
                {
                    _obj = obj;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
                public ActivityInterval[] Item => _obj.item;
            }

            [SpecialName]
            internal class RevisionDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal SimulationEventDetail.Revision _obj;

                [DebuggerNonUserCode]
                public RevisionDebugView(SimulationEventDetail.Revision obj)
                {
                    _obj = obj;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
                public ScheduleRevisionBatch Item => _obj.item;
            }

            [SpecialName]
            internal class ForwardPassModeChangedToDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal SimulationEventDetail.ForwardPassModeChangedTo _obj;

                [DebuggerNonUserCode]
                public ForwardPassModeChangedToDebugView(SimulationEventDetail.ForwardPassModeChangedTo obj)
                {
                    _obj = obj;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
                public Types.ForwardPassMode Item => _obj.item;
            }
        }
    }
}

/*
 * Provides value equality for SimulationPtr and declares two enums used to classify schedule
 * intervals. SimulationPtr equality checks its three fields in a fixed order, ckx, then cky, then
 * ckz, and stops at the first mismatch. IntervalStatus names the three interval classifications.
 * SampleDriver is a bit-flag set whose members are combined with bitwise OR.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class Simulation
    {
        public partial struct SimulationPtr : IEquatable<SimulationPtr>, IStructuralEquatable
        {
            public override int GetHashCode()
            {
                // Sends the default hash through the comparer-taking overload, using F#'s generic
                // equality comparer, so hashed collections follow the same structural rules as
                // Equals.
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // The type test fails on null and on any other type, so those compare unequal
                // rather than throwing.
                if (!(LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<SimulationPtr>(obj)))
                {
                    return false;
                }
                else
                {
                    SimulationPtr simulationPtr = (SimulationPtr)obj;
                    // ckx is compared with the supplied comparer first, and cky and ckz are only
                    // examined when it matches.
                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Simulation.DiffSimulation>(comp, this.simulationValue, simulationPtr.simulationValue))
                    {
                        FSharpValueOption<int> x = this.idxValue;
                        FSharpValueOption<int> obj2 = simulationPtr.idxValue;
                        // cky is an optional int, so two ValueNone values are equal, and two
                        // ValueSome values must carry the same number.
                        if (!(x.Equals(obj2, comp)))
                        {
                            return false;
                        }
                        else
                        {
                            return this.dataDateValue == simulationPtr.dataDateValue;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            public bool Equals(SimulationPtr obj)
            {
                // This typed overload avoids boxing and uses F#'s equivalence-relation equality
                // instead of a caller-supplied comparer, checking the same three fields in the
                // same order.
                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Simulation.DiffSimulation>(this.simulationValue, obj.simulationValue))
                {
                    if (!(LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpValueOption<int>>(this.idxValue, obj.idxValue)))
                    {
                        return false;
                    }
                    else
                    {
                        return this.dataDateValue == obj.dataDateValue;
                    }
                }
                else
                {
                    return false;
                }
            }

            public override bool Equals(object obj)
            {
                if (obj is SimulationPtr)
                {
                    SimulationPtr obj2 = (SimulationPtr)obj;
                    return this.Equals(obj2);
                }
                else
                {
                    return false;
                }
            }
        }

        [Serializable]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
        public enum IntervalStatus
        {
            /// <summary>
            /// Values start at 1, so default(IntervalStatus) is 0 and matches none of the named
            /// statuses.
            /// </summary>
            Executing = 1,
            Postponing = 2,
            Stalling = 3
        }

        [Serializable]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
        [System.FlagsAttribute()]
        internal enum SampleDriver
        {
            /// <summary>
            /// Each member has its own bit, so drivers combine: ActualStart | ActualFinish is 2 + 4
            /// = 6. Testing (value &amp; FinishJump) != 0 checks one driver regardless of the
            /// others, and NoDriver is the empty set.
            /// </summary>
            NoDriver = 0, // 0x00000000
            PeriodFinish = 1, // 0x00000001
            ActualStart = 2, // 0x00000002
            ActualFinish = 4, // 0x00000004
            SyntheticEvent = 8, // 0x00000008
            CriticalOvertake = 16, // 0x00000010
            StartJump = 32, // 0x00000020
            FinishJump = 64, // 0x00000040
            IsShiftingChange = 128, // 0x00000080
            FutureRemStart = 256, // 0x00000100
            PotentialProgressStall = 512, // 0x00000200
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Da
{
    public static partial class Types
    {
        /// <summary>
        /// The union of all snapshots' activities and relationships, with global ids. Its fields are
        /// read under these names only (cwg … cws in declaration order).
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class UnifiedNetwork : IEquatable<UnifiedNetwork>, IStructuralEquatable
        {
            /// <summary>Number of activities.</summary>
            public readonly int cwg;
            /// <summary>Number of relationships.</summary>
            public readonly int cwh;
            /// <summary>Relationships by id.</summary>
            public readonly TypedIndexArray<UnifiedRel> cwi;
            /// <summary>Relationships grouped by successor (in the ranges of cwm).</summary>
            public readonly TypedIndexArray<UnifiedRel> cwj;
            /// <summary>Relationships grouped by predecessor (in the ranges of cwn).</summary>
            public readonly UnifiedRel[] cwk;
            /// <summary>Relationship id → its position in cwk.</summary>
            public readonly TypedIndexArray<int> cwl;
            /// <summary>Per activity: its predecessor relationships in cwj.</summary>
            public readonly TypedIndexArray<RelsHandle> cwm;
            /// <summary>Per activity: its successor relationships in cwk.</summary>
            public readonly TypedIndexArray<RelsHandle> cwn;
            /// <summary>Activity codes.</summary>
            public readonly TypedIndexArray<string> cwo;
            /// <summary>Activity id by code.</summary>
            public readonly Dictionary<string, int> cwp;
            /// <summary>Activity names (by name id).</summary>
            public readonly TypedIndexArray<string> cwq;
            public readonly TypedIndexArray<int> cwr;
            public readonly TypedIndexArray<int> cws;

            public UnifiedNetwork(int cwg, int cwh, TypedIndexArray<UnifiedRel> cwi, TypedIndexArray<UnifiedRel> cwj, UnifiedRel[] cwk,
                TypedIndexArray<int> cwl, TypedIndexArray<RelsHandle> cwm, TypedIndexArray<RelsHandle> cwn, TypedIndexArray<string> cwo,
                Dictionary<string, int> cwp, TypedIndexArray<string> cwq, TypedIndexArray<int> cwr, TypedIndexArray<int> cws)
            {
                this.cwg = cwg; this.cwh = cwh; this.cwi = cwi; this.cwj = cwj; this.cwk = cwk; this.cwl = cwl; this.cwm = cwm;
                this.cwn = cwn; this.cwo = cwo; this.cwp = cwp; this.cwq = cwq; this.cwr = cwr; this.cws = cws;
            }

            public int GetHashCode(IEqualityComparer comp) => hashUnifiedNetwork(comp, this, null);
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp) =>
                obj is UnifiedNetwork o && cwg == o.cwg && cwh == o.cwh
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, cwi, o.cwi)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, cwj, o.cwj)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, cwk, o.cwk)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, cwl, o.cwl)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, cwm, o.cwm)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, cwn, o.cwn)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, cwo, o.cwo)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, cwp, o.cwp)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, cwq, o.cwq)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, cwr, o.cwr)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, cws, o.cws);

            public bool Equals(UnifiedNetwork obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
            public override bool Equals(object obj) => obj is UnifiedNetwork o && Equals(o);
        }

        /// <summary>
        /// The unified schedule of a dataset: cwt base date (time 0 of every minute value), cwu network,
        /// cwv calendars, cww WBS.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class UnifiedSchedule<TProcessedCalendar> : IEquatable<UnifiedSchedule<TProcessedCalendar>>, IStructuralEquatable
        {
            public readonly DateTime cwt;
            public readonly UnifiedNetwork cwu;
            public readonly UnifiedCalendars<TProcessedCalendar> cwv;
            public readonly UnifiedWbs cww;

            public UnifiedSchedule(DateTime cwt, UnifiedNetwork cwu, UnifiedCalendars<TProcessedCalendar> cwv, UnifiedWbs cww)
            {
                this.cwt = cwt; this.cwu = cwu; this.cwv = cwv; this.cww = cww;
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                var h = 0;
                h = -1640531527 + (cww.GetHashCode(comp) + ((h << 6) + (h >> 2)));
                h = -1640531527 + (cwv.GetHashCode(comp) + ((h << 6) + (h >> 2)));
                h = -1640531527 + (cwu.GetHashCode(comp) + ((h << 6) + (h >> 2)));
                h = -1640531527 + (cwt.GetHashCode() + ((h << 6) + (h >> 2)));
                return h;
            }

            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp) =>
                obj is UnifiedSchedule<TProcessedCalendar> o && cwt == o.cwt && cwu.Equals(o.cwu, comp) && cwv.Equals(o.cwv, comp) && cww.Equals(o.cww, comp);

            public bool Equals(UnifiedSchedule<TProcessedCalendar> obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
            public override bool Equals(object obj) => obj is UnifiedSchedule<TProcessedCalendar> o && Equals(o);
        }

        public partial struct UnifiedRel
        {
            public int CompareTo(object obj, IComparer comp) => CompareTo((UnifiedRel)obj);
            public bool Equals(UnifiedRel obj) => _id == obj._id && _predActId == obj._predActId && _succActId == obj._succActId && _relType == obj._relType;
            public override bool Equals(object obj) => obj is UnifiedRel other && Equals(other);
            public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);
            public int GetHashCode(IEqualityComparer comp)
            {
                var h = 0;
                h = -1640531527 + ((int)_relType + ((h << 6) + (h >> 2)));
                h = -1640531527 + (_succActId + ((h << 6) + (h >> 2)));
                h = -1640531527 + (_predActId + ((h << 6) + (h >> 2)));
                h = -1640531527 + (_id + ((h << 6) + (h >> 2)));
                return h;
            }
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
    }
}

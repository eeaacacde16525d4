using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Primavera
{
    /// <summary>An early-date constraint: the activity may not start/finish before the date.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class EarlyDateConstraint : IEquatable<EarlyDateConstraint>, IStructuralEquatable, IComparable<EarlyDateConstraint>, IComparable, IStructuralComparable
    {
        public static class Tags
        {
            public const int StartOnOrAfter = 0;
            public const int FinishOnOrAfter = 1;
        }

        [Serializable]
        public sealed class StartOnOrAfter : EarlyDateConstraint
        {
            internal StartOnOrAfter(DateTime item) : base(item) { }
            public override int Tag => Tags.StartOnOrAfter;
        }

        [Serializable]
        public sealed class FinishOnOrAfter : EarlyDateConstraint
        {
            internal FinishOnOrAfter(DateTime item) : base(item) { }
            public override int Tag => Tags.FinishOnOrAfter;
        }

        internal readonly DateTime item;

        internal EarlyDateConstraint(DateTime item) { this.item = item; }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public DateTime Item => item;

        public abstract int Tag { get; }

        public static EarlyDateConstraint NewStartOnOrAfter(DateTime item) => new StartOnOrAfter(item);
        public static EarlyDateConstraint NewFinishOnOrAfter(DateTime item) => new FinishOnOrAfter(item);

        public int CompareTo(EarlyDateConstraint obj) =>
            obj is null ? 1 : Tag != obj.Tag ? Tag.CompareTo(obj.Tag) : item.CompareTo(obj.item);
        public int CompareTo(object obj) => CompareTo((EarlyDateConstraint)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((EarlyDateConstraint)obj);
        public bool Equals(EarlyDateConstraint obj) => obj is not null && Tag == obj.Tag && item == obj.item;
        public override bool Equals(object obj) => obj is EarlyDateConstraint other && Equals(other);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);
        public override int GetHashCode() => -1640531527 + item.GetHashCode() + ((Tag << 6) + (Tag >> 2));
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
    }

    /// <summary>A late-date constraint: the activity may not start/finish after the date.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class LateDateConstraint : IEquatable<LateDateConstraint>, IStructuralEquatable, IComparable<LateDateConstraint>, IComparable, IStructuralComparable
    {
        public static class Tags
        {
            public const int StartOnOrBefore = 0;
            public const int FinishOnOrBefore = 1;
        }

        [Serializable]
        public sealed class StartOnOrBefore : LateDateConstraint
        {
            internal StartOnOrBefore(DateTime item) : base(item) { }
            public override int Tag => Tags.StartOnOrBefore;
        }

        [Serializable]
        public sealed class FinishOnOrBefore : LateDateConstraint
        {
            internal FinishOnOrBefore(DateTime item) : base(item) { }
            public override int Tag => Tags.FinishOnOrBefore;
        }

        internal readonly DateTime item;

        internal LateDateConstraint(DateTime item) { this.item = item; }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public DateTime Item => item;

        public abstract int Tag { get; }

        public static LateDateConstraint NewStartOnOrBefore(DateTime item) => new StartOnOrBefore(item);
        public static LateDateConstraint NewFinishOnOrBefore(DateTime item) => new FinishOnOrBefore(item);

        public int CompareTo(LateDateConstraint obj) =>
            obj is null ? 1 : Tag != obj.Tag ? Tag.CompareTo(obj.Tag) : item.CompareTo(obj.item);
        public int CompareTo(object obj) => CompareTo((LateDateConstraint)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((LateDateConstraint)obj);
        public bool Equals(LateDateConstraint obj) => obj is not null && Tag == obj.Tag && item == obj.item;
        public override bool Equals(object obj) => obj is LateDateConstraint other && Equals(other);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);
        public override int GetHashCode() => -1640531527 + item.GetHashCode() + ((Tag << 6) + (Tag >> 2));
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
    }

    /// <summary>
    /// An activity's scheduling constraint (primary constraint, with the secondary one where the
    /// primary is an early or a late date).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class ActivityConstraint : IEquatable<ActivityConstraint>, IStructuralEquatable, IComparable<ActivityConstraint>, IComparable, IStructuralComparable
    {
        public static class Tags
        {
            public const int StartOn = 0;
            public const int FinishOn = 1;
            public const int MandatoryStart = 2;
            public const int MandatoryFinish = 3;
            public const int EarlyDate = 4;
            public const int LateDate = 5;
            public const int AsSoonAsPossible = 6;
            public const int AsLateAsPossible = 7;
        }

        public abstract class DateCase : ActivityConstraint
        {
            internal readonly DateTime item;
            internal DateCase(DateTime item) { this.item = item; }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public DateTime Item => item;
        }

        [Serializable]
        public sealed class StartOn : DateCase
        {
            internal StartOn(DateTime item) : base(item) { }
            public override int Tag => Tags.StartOn;
        }

        [Serializable]
        public sealed class FinishOn : DateCase
        {
            internal FinishOn(DateTime item) : base(item) { }
            public override int Tag => Tags.FinishOn;
        }

        [Serializable]
        public sealed class MandatoryStart : DateCase
        {
            internal MandatoryStart(DateTime item) : base(item) { }
            public override int Tag => Tags.MandatoryStart;
        }

        [Serializable]
        public sealed class MandatoryFinish : DateCase
        {
            internal MandatoryFinish(DateTime item) : base(item) { }
            public override int Tag => Tags.MandatoryFinish;
        }

        /// <summary>An early-date constraint with an optional late-date secondary constraint.</summary>
        [Serializable]
        public sealed class EarlyDate : ActivityConstraint
        {
            internal readonly Tuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> item;
            internal EarlyDate(Tuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> item) { this.item = item; }

            [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
            public Tuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> Item => item;
            public override int Tag => Tags.EarlyDate;
        }

        /// <summary>A late-date constraint with an optional early-date secondary constraint.</summary>
        [Serializable]
        public sealed class LateDate : ActivityConstraint
        {
            internal readonly Tuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> item;
            internal LateDate(Tuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> item) { this.item = item; }

            [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
            public Tuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> Item => item;
            public override int Tag => Tags.LateDate;
        }

        [Serializable]
        internal sealed class Nullary : ActivityConstraint
        {
            private readonly int _tag;
            internal Nullary(int tag) { _tag = tag; }
            public override int Tag => _tag;
        }

        internal ActivityConstraint() { }

        public abstract int Tag { get; }

        public static ActivityConstraint NewStartOn(DateTime item) => new StartOn(item);
        public static ActivityConstraint NewFinishOn(DateTime item) => new FinishOn(item);
        public static ActivityConstraint NewMandatoryStart(DateTime item) => new MandatoryStart(item);
        public static ActivityConstraint NewMandatoryFinish(DateTime item) => new MandatoryFinish(item);
        public static ActivityConstraint NewEarlyDate(Tuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> item) => new EarlyDate(item);
        public static ActivityConstraint NewLateDate(Tuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> item) => new LateDate(item);

        public static ActivityConstraint AsSoonAsPossible { get; } = new Nullary(Tags.AsSoonAsPossible);
        public static ActivityConstraint AsLateAsPossible { get; } = new Nullary(Tags.AsLateAsPossible);

        public bool IsASAP => Tag == Tags.AsSoonAsPossible;
        public bool IsALAP => Tag == Tags.AsLateAsPossible;

        public int CompareTo(ActivityConstraint obj)
        {
            if (obj is null) return 1;
            if (Tag != obj.Tag) return Tag.CompareTo(obj.Tag);
            switch (this)
            {
                case DateCase d:
                    return d.item.CompareTo(((DateCase)obj).item);
                case EarlyDate e:
                {
                    var o = ((EarlyDate)obj).item;
                    int c = e.item.Item1.CompareTo(o.Item1);
                    return c != 0 ? c : compareOptions(e.item.Item2, o.Item2);
                }
                case LateDate l:
                {
                    var o = ((LateDate)obj).item;
                    int c = l.item.Item1.CompareTo(o.Item1);
                    return c != 0 ? c : compareOptions(l.item.Item2, o.Item2);
                }
                default:
                    return 0;
            }
        }

        private static int compareOptions<T>(FSharpValueOption<T> a, FSharpValueOption<T> b) where T : IComparable<T> =>
            a.IsNone ? (b.IsNone ? 0 : -1) : b.IsNone ? 1 : a.Item.CompareTo(b.Item);

        public int CompareTo(object obj) => CompareTo((ActivityConstraint)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((ActivityConstraint)obj);

        public bool Equals(ActivityConstraint obj) => obj is not null && CompareTo(obj) == 0;
        public override bool Equals(object obj) => obj is ActivityConstraint other && Equals(other);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);

        public override int GetHashCode()
        {
            int payload = this switch
            {
                DateCase d => d.item.GetHashCode(),
                EarlyDate e => e.item.Item1.GetHashCode() ^ (e.item.Item2.IsSome ? e.item.Item2.Item.GetHashCode() * 31 : 0),
                LateDate l => l.item.Item1.GetHashCode() ^ (l.item.Item2.IsSome ? l.item.Item2.Item.GetHashCode() * 31 : 0),
                _ => 0
            };
            return -1640531527 + payload + ((Tag << 6) + (Tag >> 2));
        }

        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
    }
}

using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class Program
    {
        // The members of ProcessingDisplay (NoProcessing | SimpleMessage of string |
        // CalculationProgress) that Program/Model.cs does not hold: the case without data, the
        // message's field, the factories, Tag and the structural equality and comparison it declares.
        public abstract partial class ProcessingDisplay
        {
            internal static readonly ProcessingDisplay _unique_NoProcessing = new _NoProcessing();
            internal static readonly ProcessingDisplay _unique_CalculationProgress = new _CalculationProgress();

            [Serializable]
            [DebuggerTypeProxy(typeof(NoProcessingDebugTypeProxy))]
            internal class _NoProcessing : ProcessingDisplay
            {
                [DebuggerNonUserCode]
                internal _NoProcessing()
                {
                }
            }

            [Serializable]
            [DebuggerTypeProxy(typeof(SimpleMessageDebugTypeProxy))]
            public partial class SimpleMessage
            {
                internal readonly string item;

                [DebuggerNonUserCode]
                internal SimpleMessage(string item)
                {
                    this.item = item;
                }
            }

            public static ProcessingDisplay NoProcessing => _unique_NoProcessing;

            public static ProcessingDisplay NewSimpleMessage(string item) => new SimpleMessage(item);

            public static ProcessingDisplay CalculationProgress => _unique_CalculationProgress;

            public int Tag => this is _NoProcessing ? 0 : this is SimpleMessage ? 1 : 2;

            public bool IsNoProcessing => Tag == 0;

            public bool IsSimpleMessage => Tag == 1;

            public bool IsCalculationProgress => Tag == 2;

            public override string ToString() =>
                this is SimpleMessage m ? "SimpleMessage \"" + m.item + "\"" : IsNoProcessing ? "NoProcessing" : "CalculationProgress";

            public int CompareTo(ProcessingDisplay obj)
            {
                if (obj == null)
                    return 1;
                if (Tag != obj.Tag)
                    return Tag < obj.Tag ? -1 : 1;
                return this is SimpleMessage m ? string.CompareOrdinal(m.item, ((SimpleMessage)obj).item) : 0;
            }

            public int CompareTo(object obj) => CompareTo((ProcessingDisplay)obj);

            public int CompareTo(object obj, IComparer comp) => CompareTo((ProcessingDisplay)obj);

            public int GetHashCode(IEqualityComparer comp) =>
                this is SimpleMessage m ? -1640531527 + ((m.item?.GetHashCode() ?? 0) + ((1 << 6) + (1 >> 2))) : Tag;

            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp) => obj is ProcessingDisplay that && Equals(that);

            public bool Equals(ProcessingDisplay obj) =>
                obj != null && Tag == obj.Tag && (!(this is SimpleMessage m) || string.Equals(m.item, ((SimpleMessage)obj).item));

            public override bool Equals(object obj) => obj is ProcessingDisplay that && Equals(that);
        }
    }
}

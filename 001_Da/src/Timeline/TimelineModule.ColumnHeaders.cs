/*
 * Three immutable record types each hold a label and a tooltip for two, three or six columns, and
 * give value-based equality, ordinal ordering and hashing over every field in the same
 * label-then-tooltip order. The shown code assigns their fields only in the constructors, and the
 * properties just read those fields back. The three- and six-column records settle their later
 * fields by passing both instances to helper methods in TimelineModule. Two function objects pass
 * a root timeline node to addSubtreeListBoxItems with an IsCollapsedChoice: ApplyCollapseState always passes false as the second
 * argument, while ApplyCollapseStateWithCollapsedRoots looks the node's period id up in a set of collapsed root ids. The other two
 * pick schedule revision group nodes: RevisionGroupChooser tests one node's type tag and pairs a match with its
 * props, and RevisionGroupsOfRevisedEvent applies RevisionGroupChooser to a revision node's list of nodes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Da.Shared;

namespace Da
{
    public static partial class TimelineModule
    {
        /// <summary>
        /// Immutable pair of column headers compared by value. Equality, ordering and hashing all
        /// cover the same four strings, so two instances built from equal strings behave as one
        /// value in sorting, sets and lookups.
        /// </summary>
        [Serializable]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class RevisionGroup2ColumnHeaders : IEquatable<RevisionGroup2ColumnHeaders>, IComparable<RevisionGroup2ColumnHeaders>, IComparable, System.Collections.IStructuralComparable, System.Collections.IStructuralEquatable
        {
            /// <summary>
            /// The fields are internal, so the comparison and hashing members read them directly
            /// rather than through the properties. DebuggerBrowsable Never hides them in the
            /// debugger, which shows the public properties instead.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column0Label;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column0ToolTip;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column1Label;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column1ToolTip;

            /// <summary>
            /// The index given to CompilationMapping (0 to 3) records each field's position in the
            /// F# record. The getter only returns the stored field, so a null passed to the
            /// constructor comes back as null.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public string Column0Label
            {
                get
                {
                    return this.column0Label;
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public string Column0ToolTip
            {
                get
                {
                    return this.column0ToolTip;
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public string Column1Label
            {
                get
                {
                    return this.column1Label;
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public string Column1ToolTip
            {
                get
                {
                    return this.column1ToolTip;
                }
            }

            /// <summary>
            /// Arguments follow declaration order, label then tooltip for each column. Nothing is
            /// checked, so nulls are stored as given and are handled later by the null-aware
            /// comparisons and hashing.
            /// </summary>
            public RevisionGroup2ColumnHeaders(string column0Label, string column0ToolTip, string column1Label, string column1ToolTip)
            {
                this.column0Label = column0Label;
                this.column0ToolTip = column0ToolTip;
                this.column1Label = column1Label;
                this.column1ToolTip = column1ToolTip;
            }

            /// <summary>
            /// Formats through FSharp.Core's %+A structured printing, which lists each field by
            /// name with its value; the text is meant for display and debugging.
            /// </summary>
            public override string ToString()
            {
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<Da.TimelineModule.RevisionGroup2ColumnHeaders, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Da.TimelineModule.RevisionGroup2ColumnHeaders, string>, Microsoft.FSharp.Core.Unit, string, string, Da.TimelineModule.RevisionGroup2ColumnHeaders>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders lexicographically: column0Label first, then column0ToolTip, column1Label and
            /// column1ToolTip, stopping at the first field that differs. string.CompareOrdinal
            /// compares UTF-16 code units without culture rules and sorts null before any string,
            /// so "B" (66) sorts before "a" (97). The result is the raw ordinal difference rather
            /// than only -1, 0 or 1, so callers should test only its sign.
            /// </summary>
            public int CompareTo(RevisionGroup2ColumnHeaders obj)
            {
                int num;
                // The null checks on both sides make null equal to null and place null before any
                // instance.
                if (object.ReferenceEquals(this, null))
                {
                    if (object.ReferenceEquals(obj, null))
                        num = 0;
                    else
                        num = -1;
                }
                else if (object.ReferenceEquals(obj, null))
                    num = 1;
                else
                {
                    int num1;
                    // A negative or positive difference ends the comparison at once; only an exact
                    // tie moves on to the next field.
                    int num2 = string.CompareOrdinal(this.column0Label, obj.column0Label);
                    if (num2 < 0)
                        num1 = num2;
                    else if (num2 > 0)
                        num1 = num2;
                    else
                    {
                        int num3 = string.CompareOrdinal(this.column0ToolTip, obj.column0ToolTip);
                        if (num3 < 0)
                            num1 = num3;
                        else if (num3 > 0)
                            num1 = num3;
                        else
                        {
                            int num4 = string.CompareOrdinal(this.column1Label, obj.column1Label);
                            if (num4 < 0)
                                num1 = num4;
                            else if (num4 > 0)
                                num1 = num4;
                            else
                            {
                                // The last field decides outright. A zero here means all four
                                // fields are ordinally equal, which are exactly the cases in which
                                // Equals returns true.
                                num1 = string.CompareOrdinal(this.column1ToolTip, obj.column1ToolTip);
                            }
                        }
                    }
                    num = num1;
                }
                return num;
            }

            /// <summary>
            /// The cast has no type check, so an object of another type throws
            /// InvalidCastException. A null argument casts to null and then sorts after this
            /// instance.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((RevisionGroup2ColumnHeaders)obj);
            }

            /// <summary>
            /// The structural comparer comp is accepted but never consulted. Fields are compared
            /// ordinally exactly as in the typed overload, so both overloads agree on every pair.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                // The cast runs before the null checks: a null obj casts to null without error,
                // while an object of another type throws InvalidCastException.
                RevisionGroup2ColumnHeaders column2Headers = (RevisionGroup2ColumnHeaders)obj;
                int num;
                if (object.ReferenceEquals(this, null))
                {
                    if (object.ReferenceEquals(obj, null))
                        num = 0;
                    else
                        num = -1;
                }
                else if (object.ReferenceEquals(obj, null))
                    num = 1;
                else
                {
                    // Uses the same field order as the typed overload, column0Label,
                    // column0ToolTip, column1Label and then column1ToolTip, so both overloads
                    // order records the same way.
                    int num1 = string.CompareOrdinal(this.column0Label, column2Headers.column0Label);
                    if (num1 < 0)
                        num = num1;
                    else if (num1 > 0)
                        num = num1;
                    else
                    {
                        int num2 = string.CompareOrdinal(this.column0ToolTip, column2Headers.column0ToolTip);
                        if (num2 < 0)
                            num = num2;
                        else if (num2 > 0)
                            num = num2;
                        else
                        {
                            int num3 = string.CompareOrdinal(this.column1Label, column2Headers.column1Label);
                            if (num3 < 0)
                                num = num3;
                            else if (num3 > 0)
                                num = num3;
                            else
                                num = string.CompareOrdinal(this.column1ToolTip, column2Headers.column1ToolTip);
                        }
                    }
                }
                return num;
            }

            /// <summary>
            /// Folds the four string hashes into one int, going from the last field back to the
            /// first; a null field contributes 0. Each step adds the fixed constant, the field
            /// hash, and the running value shifted left by 6 plus shifted right by 2. For a running
            /// value of 4 the mixing term is 256 + 1 = 257. comp is not used. string.GetHashCode is
            /// randomized per process on .NET 5, so these hashes must not be stored or compared
            /// across runs.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int i;
                // For any instance of this sealed class the test holds, so the zero branch is not
                // reached through a normal call.
                if (this is RevisionGroup2ColumnHeaders)
                {
                    int num = 0;
                    // Because num is 0, both shift terms vanish and the first step reduces to the
                    // constant plus the hash of column1ToolTip.
                    i = -1640531527 + ((this.column1ToolTip == null ? 0 : this.column1ToolTip.GetHashCode()) + ((num << 6) + (num >> 2))
                   );
                    i = -1640531527 + ((this.column1Label == null ? 0 : this.column1Label.GetHashCode()) + ((i << 6) + (i >> 2))
                   );
                    i = -1640531527 + ((this.column0ToolTip == null ? 0 : this.column0ToolTip.GetHashCode()) + ((i << 6) + (i >> 2))
                   );
                    // column0Label is added after the other three fields have been mixed. Swapping
                    // any two steps gives different hashes for the same field values, so every
                    // place that hashes these records must keep this one order.
                    i = -1640531527 + ((this.column0Label == null ? 0 : this.column0Label.GetHashCode()) + ((i << 6) + (i >> 2))
                   );
                }
                else
                    i = 0;
                return i;
            }

            /// <summary>
            /// Delegates to the structural overload with F#'s GenericEqualityComparer. That
            /// overload ignores its comparer, so the result is the same whichever comparer is
            /// passed, which keeps it consistent with Equals(object).
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Structural equality used by F# generic equality. All four fields are compared with
            /// string.Equals, which is ordinal and treats two nulls as equal, and the method
            /// returns false at the first mismatch. An obj of another type becomes null through as
            /// and gives false. comp is not used.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                bool flag;
                if (this is RevisionGroup2ColumnHeaders)
                {
                    RevisionGroup2ColumnHeaders column2Headers = obj as RevisionGroup2ColumnHeaders;
                    if (object.ReferenceEquals(column2Headers, null))
                        flag = false;
                    else if (!string.Equals(this.column0Label, column2Headers.column0Label))
                        flag = false;
                    else if (!string.Equals(this.column0ToolTip, column2Headers.column0ToolTip))
                        flag = false;
                    else if (!string.Equals(this.column1Label, column2Headers.column1Label))
                        flag = false;
                    else
                        flag = string.Equals(this.column1ToolTip, column2Headers.column1ToolTip);
                }
                else
                    flag = object.ReferenceEquals(obj, null);
                return flag;
            }

            /// <summary>
            /// Typed equality that makes the same four ordinal checks in the same order; a null
            /// argument gives false.
            /// </summary>
            public bool Equals(RevisionGroup2ColumnHeaders obj)
            {
                bool flag;
                if (this is RevisionGroup2ColumnHeaders)
                {
                    if (object.ReferenceEquals(obj, null))
                        flag = false;
                    else if (!string.Equals(this.column0Label, obj.column0Label))
                        flag = false;
                    else if (!string.Equals(this.column0ToolTip, obj.column0ToolTip))
                        flag = false;
                    else if (!string.Equals(this.column1Label, obj.column1Label))
                        flag = false;
                    else
                        flag = string.Equals(this.column1ToolTip, obj.column1ToolTip);
                }
                else
                    flag = object.ReferenceEquals(obj, null);
                return flag;
            }

            /// <summary>
            /// Returns false for null or any other type before delegating to the typed Equals, so a
            /// record never equals a string or a tuple holding the same text.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                bool flag;
                if (obj is RevisionGroup2ColumnHeaders)
                {
                    RevisionGroup2ColumnHeaders column2Headers = (RevisionGroup2ColumnHeaders)obj;
                    flag = this.Equals(column2Headers);
                }
                else
                    flag = false;
                return flag;
            }
        }

        /// <summary>
        /// Three-column header record with the same value semantics as the two-column record.
        /// Ordering, equality and hashing cover the six fields from column0Label through
        /// column2ToolTip.
        /// </summary>
        [Serializable]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class RevisionGroup3ColumnHeaders : IEquatable<RevisionGroup3ColumnHeaders>, IComparable<RevisionGroup3ColumnHeaders>, IComparable, System.Collections.IStructuralComparable, System.Collections.IStructuralEquatable
        {
            /// <summary>
            /// These internal fields are read directly by this class and by the revisionGroup3HeadersCompareFromSecond, revisionGroup3HeadersCompareFromSecondStructural and revisionGroup3HeadersHashCode
            /// helpers, which receive the whole instance.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column0Label;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column0ToolTip;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column1Label;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column1ToolTip;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column2Label;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column2ToolTip;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public string Column0Label
            {
                get
                {
                    return this.column0Label;
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public string Column0ToolTip
            {
                get
                {
                    return this.column0ToolTip;
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public string Column1Label
            {
                get
                {
                    return this.column1Label;
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public string Column1ToolTip
            {
                get
                {
                    return this.column1ToolTip;
                }
            }

            /// <summary>
            /// The property indices run on from 4 so that the record's field order stays label then
            /// tooltip for each column in turn.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            public string Column2Label
            {
                get
                {
                    return this.column2Label;
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            public string Column2ToolTip
            {
                get
                {
                    return this.column2ToolTip;
                }
            }

            /// <summary>
            /// Stores all six strings unchecked. Every parameter is a string, so arguments passed
            /// out of order still compile and swap labels and tooltips without any error.
            /// </summary>
            public RevisionGroup3ColumnHeaders(string column0Label, string column0ToolTip, string column1Label, string column1ToolTip, string column2Label, string column2ToolTip)
            {
                this.column0Label = column0Label;
                this.column0ToolTip = column0ToolTip;
                this.column1Label = column1Label;
                this.column1ToolTip = column1ToolTip;
                this.column2Label = column2Label;
                this.column2ToolTip = column2ToolTip;
            }

            public override string ToString()
            {
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<Da.TimelineModule.RevisionGroup3ColumnHeaders, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Da.TimelineModule.RevisionGroup3ColumnHeaders, string>, Microsoft.FSharp.Core.Unit, string, string, Da.TimelineModule.RevisionGroup3ColumnHeaders>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Compares column0Label here and settles an exact tie by passing both records to revisionGroup3HeadersCompareFromSecond.
            /// A difference in column0Label decides the result alone, whatever the later fields
            /// hold.
            /// </summary>
            public int CompareTo(RevisionGroup3ColumnHeaders obj)
            {
                int num;
                if (object.ReferenceEquals(this, null))
                {
                    if (object.ReferenceEquals(obj, null))
                        num = 0;
                    else
                        num = -1;
                }
                else if (object.ReferenceEquals(obj, null))
                    num = 1;
                else
                {
                    int num1;
                    int num2 = string.CompareOrdinal(this.column0Label, obj.column0Label);
                    if (num2 < 0)
                        num1 = num2;
                    else if (num2 > 0)
                        num1 = num2;
                    else
                    {
                        // Reached only on an exact tie in column0Label, with both records known to
                        // be non-null.
                        num1 = TimelineModule.revisionGroup3HeadersCompareFromSecond(this, obj, null);
                    }
                    num = num1;
                }
                return num;
            }

            /// <summary>
            /// Unchecked cast, as in the other records, so an object of another type throws
            /// InvalidCastException.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((RevisionGroup3ColumnHeaders)obj);
            }

            /// <summary>
            /// comp is not consulted. Ties on column0Label go to revisionGroup3HeadersCompareFromSecondStructural rather than revisionGroup3HeadersCompareFromSecond, with the two
            /// records passed in the same order.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                RevisionGroup3ColumnHeaders column3Headers = (RevisionGroup3ColumnHeaders)obj;
                int num;
                if (object.ReferenceEquals(this, null))
                {
                    if (object.ReferenceEquals(obj, null))
                        num = 0;
                    else
                        num = -1;
                }
                else if (object.ReferenceEquals(obj, null))
                    num = 1;
                else
                {
                    int num1 = string.CompareOrdinal(this.column0Label, column3Headers.column0Label);
                    if (num1 < 0)
                        num = num1;
                    else if (num1 > 0)
                        num = num1;
                    else
                    {
                        // The null cases are handled above, so both records are non-null on this
                        // path.
                        num = TimelineModule.revisionGroup3HeadersCompareFromSecondStructural(this, column3Headers, null);
                    }
                }
                return num;
            }

            /// <summary>
            /// The whole hash comes from revisionGroup3HeadersHashCode applied to the instance. comp is not forwarded, so any
            /// comparer gives the same value.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int i;
                if (this is RevisionGroup3ColumnHeaders)
                {
                    i = TimelineModule.revisionGroup3HeadersHashCode(this, null);
                }
                else
                    i = 0;
                return i;
            }

            public sealed override int GetHashCode()
            {
                return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Checks all six fields in order with ordinal string.Equals and stops at the first
            /// mismatch. A null obj or an obj of another type gives false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                bool flag;
                if (this is RevisionGroup3ColumnHeaders)
                {
                    RevisionGroup3ColumnHeaders column3Headers = obj as RevisionGroup3ColumnHeaders;
                    if (object.ReferenceEquals(column3Headers, null))
                        flag = false;
                    else if (!string.Equals(this.column0Label, column3Headers.column0Label))
                        flag = false;
                    else if (!string.Equals(this.column0ToolTip, column3Headers.column0ToolTip))
                        flag = false;
                    else if (!string.Equals(this.column1Label, column3Headers.column1Label))
                        flag = false;
                    else if (!string.Equals(this.column1ToolTip, column3Headers.column1ToolTip))
                        flag = false;
                    else if (!string.Equals(this.column2Label, column3Headers.column2Label))
                        flag = false;
                    else
                        flag = string.Equals(this.column2ToolTip, column3Headers.column2ToolTip);
                }
                else
                    flag = object.ReferenceEquals(obj, null);
                return flag;
            }

            /// <summary>
            /// Makes the same six checks on a typed argument. A field that is null on both sides
            /// counts as equal.
            /// </summary>
            public bool Equals(RevisionGroup3ColumnHeaders obj)
            {
                bool flag;
                if (this is RevisionGroup3ColumnHeaders)
                {
                    if (object.ReferenceEquals(obj, null))
                        flag = false;
                    else if (!string.Equals(this.column0Label, obj.column0Label))
                        flag = false;
                    else if (!string.Equals(this.column0ToolTip, obj.column0ToolTip))
                        flag = false;
                    else if (!string.Equals(this.column1Label, obj.column1Label))
                        flag = false;
                    else if (!string.Equals(this.column1ToolTip, obj.column1ToolTip))
                        flag = false;
                    else if (!string.Equals(this.column2Label, obj.column2Label))
                        flag = false;
                    else
                        flag = string.Equals(this.column2ToolTip, obj.column2ToolTip);
                }
                else
                    flag = object.ReferenceEquals(obj, null);
                return flag;
            }

            /// <summary>
            /// Null and other types give false before the typed Equals runs.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                bool flag;
                if (obj is RevisionGroup3ColumnHeaders)
                {
                    RevisionGroup3ColumnHeaders column3Headers = (RevisionGroup3ColumnHeaders)obj;
                    flag = this.Equals(column3Headers);
                }
                else
                    flag = false;
                return flag;
            }
        }

        /// <summary>
        /// Six-column header record with the same value semantics. Its twelve fields follow
        /// label-then-tooltip order for each column, and comparison and equality pass their
        /// remaining checks to helper calls.
        /// </summary>
        [Serializable]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class RevisionGroup6ColumnHeaders : IEquatable<RevisionGroup6ColumnHeaders>, IComparable<RevisionGroup6ColumnHeaders>, IComparable, System.Collections.IStructuralComparable, System.Collections.IStructuralEquatable
        {
            /// <summary>
            /// Twelve internal fields, two for each column. The helpers revisionGroup6HeadersCompareFromFourthIfTied, revisionGroup6HeadersCompareFromFourthIfTiedStructural, ced, cee and cef
            /// receive the whole instance and read these fields directly.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column0Label;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column0ToolTip;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column1Label;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column1ToolTip;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column2Label;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column2ToolTip;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column3Label;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column3ToolTip;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column4Label;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column4ToolTip;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column5Label;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal
            string column5ToolTip;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public string Column0Label
            {
                get
                {
                    return this.column0Label;
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public string Column0ToolTip
            {
                get
                {
                    return this.column0ToolTip;
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public string Column1Label
            {
                get
                {
                    return this.column1Label;
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public string Column1ToolTip
            {
                get
                {
                    return this.column1ToolTip;
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            public string Column2Label
            {
                get
                {
                    return this.column2Label;
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            public string Column2ToolTip
            {
                get
                {
                    return this.column2ToolTip;
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
            public string Column3Label
            {
                get
                {
                    return this.column3Label;
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
            public string Column3ToolTip
            {
                get
                {
                    return this.column3ToolTip;
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
            public string Column4Label
            {
                get
                {
                    return this.column4Label;
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 9)]
            public string Column4ToolTip
            {
                get
                {
                    return this.column4ToolTip;
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 10)]
            public string Column5Label
            {
                get
                {
                    return this.column5Label;
                }
            }

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 11)]
            public string Column5ToolTip
            {
                get
                {
                    return this.column5ToolTip;
                }
            }

            /// <summary>
            /// Twelve string parameters in label, tooltip order for columns 0 to 5. A misplaced
            /// argument still compiles, so the call order must match this list exactly.
            /// </summary>
            public RevisionGroup6ColumnHeaders(string column0Label, string column0ToolTip, string column1Label, string column1ToolTip, string column2Label, string column2ToolTip, string column3Label, string column3ToolTip, string column4Label, string column4ToolTip, string column5Label, string column5ToolTip)
            {
                this.column0Label = column0Label;
                this.column0ToolTip = column0ToolTip;
                this.column1Label = column1Label;
                this.column1ToolTip = column1ToolTip;
                this.column2Label = column2Label;
                this.column2ToolTip = column2ToolTip;
                this.column3Label = column3Label;
                this.column3ToolTip = column3ToolTip;
                this.column4Label = column4Label;
                this.column4ToolTip = column4ToolTip;
                this.column5Label = column5Label;
                this.column5ToolTip = column5ToolTip;
            }

            public override string ToString()
            {
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<Da.TimelineModule.RevisionGroup6ColumnHeaders, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Da.TimelineModule.RevisionGroup6ColumnHeaders, string>, Microsoft.FSharp.Core.Unit, string, string, Da.TimelineModule.RevisionGroup6ColumnHeaders>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Compares column0Label, column0ToolTip and column1Label in turn. A negative
            /// column1Label difference is returned directly, while any other column1Label result,
            /// zero included, goes to revisionGroup6HeadersCompareFromFourthIfTied along with both records.
            /// </summary>
            public int CompareTo(RevisionGroup6ColumnHeaders obj)
            {
                int num;
                if (object.ReferenceEquals(this, null))
                {
                    if (object.ReferenceEquals(obj, null))
                        num = 0;
                    else
                        num = -1;
                }
                else if (object.ReferenceEquals(obj, null))
                    num = 1;
                else
                {
                    int num1;
                    int num2 = string.CompareOrdinal(this.column0Label, obj.column0Label);
                    if (num2 < 0)
                        num1 = num2;
                    else if (num2 > 0)
                        num1 = num2;
                    else
                    {
                        int num3 = string.CompareOrdinal(this.column0ToolTip, obj.column0ToolTip);
                        if (num3 < 0)
                            num1 = num3;
                        else if (num3 > 0)
                            num1 = num3;
                        else
                        {
                            // Reached only when column0Label and column0ToolTip are ordinally
                            // equal.
                            int num4 = string.CompareOrdinal(this.column1Label, obj.column1Label);
                            if (num4 < 0)
                                num1 = num4;
                            else
                            {
                                // num4 is zero or positive at this point. revisionGroup6HeadersCompareFromFourthIfTied receives it together
                                // with both records, and revisionGroup6HeadersCompareFromFourthIfTied's return value becomes the result.
                                num1 = TimelineModule.revisionGroup6HeadersCompareFromFourthIfTied(this, obj, num4, null);
                            }
                        }
                    }
                    num = num1;
                }
                return num;
            }

            public int CompareTo(object obj)
            {
                return this.CompareTo((RevisionGroup6ColumnHeaders)obj);
            }

            /// <summary>
            /// Follows the typed CompareTo field for field, calling revisionGroup6HeadersCompareFromFourthIfTiedStructural where that overload calls
            /// revisionGroup6HeadersCompareFromFourthIfTied. comp is not consulted.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                RevisionGroup6ColumnHeaders column6Headers = (RevisionGroup6ColumnHeaders)obj;
                int num;
                if (object.ReferenceEquals(this, null))
                {
                    if (object.ReferenceEquals(obj, null))
                        num = 0;
                    else
                        num = -1;
                }
                else if (object.ReferenceEquals(obj, null))
                    num = 1;
                else
                {
                    int num1 = string.CompareOrdinal(this.column0Label, column6Headers.column0Label);
                    if (num1 < 0)
                        num = num1;
                    else if (num1 > 0)
                        num = num1;
                    else
                    {
                        int num2 = string.CompareOrdinal(this.column0ToolTip, column6Headers.column0ToolTip);
                        if (num2 < 0)
                            num = num2;
                        else if (num2 > 0)
                            num = num2;
                        else
                        {
                            int num3 = string.CompareOrdinal(this.column1Label, column6Headers.column1Label);
                            if (num3 < 0)
                                num = num3;
                            else
                            {
                                // num3 is zero or positive on this path and is passed to revisionGroup6HeadersCompareFromFourthIfTiedStructural as
                                // its third argument.
                                num = TimelineModule.revisionGroup6HeadersCompareFromFourthIfTiedStructural(this, column6Headers, num3, null);
                            }
                        }
                    }
                }
                return num;
            }

            /// <summary>
            /// The whole hash comes from ced; comp is not forwarded.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int i;
                if (this is RevisionGroup6ColumnHeaders)
                {
                    i = TimelineModule.revisionGroup6HeadersHashCode(this, null);
                }
                else
                    i = 0;
                return i;
            }

            public sealed override int GetHashCode()
            {
                return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Checks column0Label, column0ToolTip and column1Label here with ordinal
            /// string.Equals, then leaves the rest of the result to cee. A null obj or an obj of
            /// another type gives false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                bool flag;
                if (this is RevisionGroup6ColumnHeaders)
                {
                    RevisionGroup6ColumnHeaders column6Headers = obj as RevisionGroup6ColumnHeaders;
                    if (object.ReferenceEquals(column6Headers, null))
                        flag = false;
                    else if (!string.Equals(this.column0Label, column6Headers.column0Label))
                        flag = false;
                    else if (!string.Equals(this.column0ToolTip, column6Headers.column0ToolTip))
                        flag = false;
                    else if (!string.Equals(this.column1Label, column6Headers.column1Label))
                        flag = false;
                    else
                    {
                        // At this point both records are non-null and agree on the first three
                        // fields.
                        flag = TimelineModule.revisionGroup6HeadersEqualFromFourth(this, column6Headers, null);
                    }
                }
                else
                    flag = object.ReferenceEquals(obj, null);
                return flag;
            }

            /// <summary>
            /// Checks column0Label and column0ToolTip here and leaves the rest of the decision to
            /// cef. A null argument gives false.
            /// </summary>
            public bool Equals(RevisionGroup6ColumnHeaders obj)
            {
                bool flag;
                if (this is RevisionGroup6ColumnHeaders)
                {
                    if (object.ReferenceEquals(obj, null))
                        flag = false;
                    else if (!string.Equals(this.column0Label, obj.column0Label))
                        flag = false;
                    else if (!string.Equals(this.column0ToolTip, obj.column0ToolTip))
                        flag = false;
                    else
                    {
                        // Reached only when both first-column fields are equal.
                        flag = TimelineModule.revisionGroup6HeadersEqualFromThird(this, obj, null);
                    }
                }
                else
                    flag = object.ReferenceEquals(obj, null);
                return flag;
            }

            /// <summary>
            /// Null and other types give false. Records of this type go through the typed Equals
            /// and so through cef.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                bool flag;
                if (obj is RevisionGroup6ColumnHeaders)
                {
                    RevisionGroup6ColumnHeaders column6Headers = (RevisionGroup6ColumnHeaders)obj;
                    flag = this.Equals(column6Headers);
                }
                else
                    flag = false;
                return flag;
            }
        }

        /// <summary>
        /// Function object applied to a timeline root node. It holds an IsCollapsedChoice and
        /// passes it to addSubtreeListBoxItems with false in the position where ApplyCollapseStateWithCollapsedRoots passes its forced-collapse flag.
        /// </summary>
        [Serializable]
        internal sealed class ApplyCollapseState : Microsoft.FSharp.Core.FSharpFunc<TimelineNode, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Captured at construction and passed unchanged on every Invoke.
            /// </summary>
            public TimelineModule.IsCollapsedChoice isCollapsedChoice;

            public override Microsoft.FSharp.Core.Unit Invoke(TimelineNode rootNode)
            {
                TimelineModule.addSubtreeListBoxItems(this.isCollapsedChoice, false, rootNode);
                // F# represents the unit value as null, so returning null is the normal unit
                // result.
                return null;
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ApplyCollapseState(TimelineModule.IsCollapsedChoice isCollapsedChoice)
                : base()
            {
                this.isCollapsedChoice = isCollapsedChoice;
            }
        }

        /// <summary>
        /// Works like ApplyCollapseState but decides addSubtreeListBoxItems's second argument for each node, by looking the node's
        /// period id up in collapsedNodes.collapsedRootNodes.
        /// </summary>
        [Serializable]
        internal sealed class ApplyCollapseStateWithCollapsedRoots : Microsoft.FSharp.Core.FSharpFunc<TimelineNode, Microsoft.FSharp.Core.Unit>
        {
            public TimelineModule.IsCollapsedChoice isCollapsedChoice;
            /// <summary>
            /// Captured at construction; Invoke reads only its collapsedRootNodes set of period
            /// ids.
            /// </summary>
            public Da.Shared.CollapsedNodeSets<HashSet<(int, SyntheticEventKind)>, HashSet<int>, HashSet<int>> collapsedNodes;

            public override Microsoft.FSharp.Core.Unit Invoke(TimelineNode rootNode)
            {
                // getPeriodId gives the int key that collapsedRootNodes is keyed on.
                int periodId = TimelineModule.getPeriodId(rootNode);
                // HashSet.Contains tests membership in average constant time. An id absent from
                // the set gives false, which is the same flag that ApplyCollapseState always passes.
                bool isForcedCollapsed = this.collapsedNodes.collapsedRootNodes.Contains(periodId);
                TimelineModule.addSubtreeListBoxItems(this.isCollapsedChoice, isForcedCollapsed, rootNode);
                // Returns null, the unit value, as in ApplyCollapseState.
                return null;
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ApplyCollapseStateWithCollapsedRoots(TimelineModule.IsCollapsedChoice isCollapsedChoice, Da.Shared.CollapsedNodeSets<HashSet<(int, SyntheticEventKind)>, HashSet<int>, HashSet<int>> collapsedNodes)
                : base()
            {
                this.isCollapsedChoice = isCollapsedChoice;
                this.collapsedNodes = collapsedNodes;
            }
        }

        /// <summary>
        /// Chooser that keeps a node only when its type is the schedule revision group case,
        /// returning the node paired with that case's ScheduleRevisionGroupProps.
        /// </summary>
        [Serializable]
        internal sealed class RevisionGroupChooser : Microsoft.FSharp.Core.FSharpFunc<TimelineNode, Microsoft.FSharp.Core.FSharpValueOption<(TimelineNode, ScheduleRevisionGroupProps)>>
        {
            /// <summary>
            /// The class captures nothing, so this one shared instance is reused instead of
            /// creating a new closure on each use.
            /// </summary>
            internal static readonly TimelineModule.RevisionGroupChooser instance = new TimelineModule.RevisionGroupChooser();

            public override Microsoft.FSharp.Core.FSharpValueOption<(TimelineNode, ScheduleRevisionGroupProps)> Invoke(TimelineNode categoryNode)
            {
                // ard is read as the node's TimelineNodeType union value.
                TimelineNodeType nodeType = categoryNode.nodeType;
                Microsoft.FSharp.Core.FSharpValueOption<(TimelineNode, ScheduleRevisionGroupProps)> choiceResult;
                // Tag is the index of the F# union case. This code treats tag 5 as
                // ScheduleRevisionGroup, and the cast below succeeds only while that case keeps
                // that position in the union.
                if (nodeType.Tag == 5)
                {
                    TimelineNodeType.ScheduleRevisionGroup scheduleRevisionGroup = (TimelineNodeType.ScheduleRevisionGroup)nodeType;
                    ScheduleRevisionGroupProps revisionGroupProps = scheduleRevisionGroup.item;
                    // ValueSome pairs the original node with its props, so callers keep the node
                    // as well as its data. FSharpValueOption is a struct, so ValueNone carries no
                    // heap object.
                    choiceResult = Microsoft.FSharp.Core.FSharpValueOption<(TimelineNode, ScheduleRevisionGroupProps)>.NewValueSome((categoryNode, revisionGroupProps));
                }
                else
                    choiceResult = Microsoft.FSharp.Core.FSharpValueOption<(TimelineNode, ScheduleRevisionGroupProps)>.ValueNone;
                return choiceResult;
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal RevisionGroupChooser()
            {
            }
        }

        /// <summary>
        /// Maps a revision node to the schedule revision group entries among the nodes in its arg
        /// list, using RevisionGroupChooser as the chooser.
        /// </summary>
        [Serializable]
        internal sealed class RevisionGroupsOfRevisedEvent : Microsoft.FSharp.Core.FSharpFunc<TimelineNode, IEnumerable<(TimelineNode, ScheduleRevisionGroupProps)>>
        {
            /// <summary>
            /// A single shared instance, as with RevisionGroupChooser.instance, since this class also captures
            /// nothing.
            /// </summary>
            internal static readonly TimelineModule.RevisionGroupsOfRevisedEvent instance = new TimelineModule.RevisionGroupsOfRevisedEvent();

            public override IEnumerable<(TimelineNode, ScheduleRevisionGroupProps)> Invoke(TimelineNode revisionNode)
            {
                // arg is read as the list of nodes to scan.
                IReadOnlyList<TimelineNode> categoryNodes = revisionNode.children;
                // RevisionGroupChooser.instance is passed as the chooser; it returns ValueSome with a (node, props)
                // pair for schedule revision group nodes and ValueNone for every other node.
                return UtilFsCandidates.Seq.choosev<TimelineNode, (TimelineNode, ScheduleRevisionGroupProps)>(TimelineModule.RevisionGroupChooser.instance, categoryNodes);
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal RevisionGroupsOfRevisedEvent()
            {
            }
        }

        [Serializable]
        internal sealed partial class RevisionGroupsOfPeriod : Microsoft.FSharp.Core.FSharpFunc<PeriodTimelineEventNodes, IEnumerable<(TimelineNode, ScheduleRevisionGroupProps)>>
        {
            /// <summary>
            /// Takes no arguments because the function object captures nothing. Its input is a
            /// PeriodTimelineEventNodes value, and its output has the same (TimelineNode,
            /// ScheduleRevisionGroupProps) element type as RevisionGroupsOfRevisedEvent's.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal RevisionGroupsOfPeriod()
            {
            }
        }
    }
}

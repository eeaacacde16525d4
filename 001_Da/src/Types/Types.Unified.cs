/*
 * Defines immutable record types for a unified schedule model: a calendar set, a WBS node tree and
 * its container, a handle made of two ints, and a relationship between two activity ids. Each type
 * takes its values once through its constructor and exposes them through getters. Equality checks
 * the fields in declaration order and stops at the first mismatch. Hashes fold the fields in
 * reverse order through one mixing step, hash = C + (fieldHash + (hash << 6) + (hash >> 2)), using
 * a fixed constant C. The two structs also order values field by field.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Da
{
  using Microsoft.FSharp.Collections;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq.Expressions;
  using System.Runtime.CompilerServices;
  using Primavera;

  public static partial class Types
  {
    public sealed partial class UnifiedCalendar : IEquatable<UnifiedCalendar>, IStructuralEquatable
    {
      /// <summary>
      /// Compares cheap fields first: id by value, then name with ordinal, null-tolerant
      /// string.Equals (two null names match), and only then versions, using F# generic structural
      /// equality over the whole TypedIndexArray.
      /// </summary>
      public bool Equals(UnifiedCalendar obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            if (id == obj.id)
            {
              if (string.Equals(name, obj.name))
              {
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<UtilFs.Collections.TypedIndexArray<int>>(versions, obj.versions);
              }
              return false;
            }
            return false;
          }
          return false;
        }
        // Fallback when this is null: the result is true only if obj is also null.
        return !(obj != null);
      }
      /// <summary>
      /// Casts with "as", so null or any other type gives false without throwing. A matching type
      /// goes to the typed overload, so both overloads agree.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        UnifiedCalendar other = obj as UnifiedCalendar;
        if (other != null)
        {
          return Equals(other);
        }
        return false;
      }
    }

    /// <summary>
    /// Holds three TypedIndexArrays: calendars, calendar versions, and processed calendars of a
    /// type the caller chooses. Equality and hashing cover all three arrays, so TProcessedCalendar
    /// must support F# generic equality and hashing in a useful way.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class UnifiedCalendars<TProcessedCalendar> : IEquatable<UnifiedCalendars<TProcessedCalendar>>, IStructuralEquatable
    {
      /// <summary>
      /// The backing fields are written only in the constructor shown, and the getters return them
      /// as stored.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal UtilFs.Collections.TypedIndexArray<UnifiedCalendar> _calendars;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal UtilFs.Collections.TypedIndexArray<UnifiedCalendarVersion> _versions;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal UtilFs.Collections.TypedIndexArray<TProcessedCalendar> _processedCalendars;
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public UtilFs.Collections.TypedIndexArray<Types.UnifiedCalendar> calendars
      {
        get
        {
          return _calendars;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public UtilFs.Collections.TypedIndexArray<Types.UnifiedCalendarVersion> versions
      {
        get
        {
          return _versions;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public UtilFs.Collections.TypedIndexArray<TProcessedCalendar> processedCalendars
      {
        get
        {
          return _processedCalendars;
        }
      }
      /// <summary>
      /// Stores the three references as given, with no copy, null check or length check, so later
      /// changes to the arrays show through this record.
      /// </summary>
      public UnifiedCalendars(UtilFs.Collections.TypedIndexArray<Types.UnifiedCalendar> calendars, UtilFs.Collections.TypedIndexArray<Types.UnifiedCalendarVersion> versions, UtilFs.Collections.TypedIndexArray<TProcessedCalendar> processedCalendars)
      {
        _calendars = calendars;
        _versions = versions;
        _processedCalendars = processedCalendars;
      }
      public sealed override string ToString()
      {
        // Formats with F# "%+A", which prints the record's fields by name and recurses into their
        // contents.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<UnifiedCalendars<TProcessedCalendar>, string>>(new PrintfFormat<FSharpFunc<UnifiedCalendars<TProcessedCalendar>, string>, Unit, string, string, UnifiedCalendars<TProcessedCalendar>>("%+A")).Invoke(this);
      }
      /// <summary>
      /// Folds processedCalendars, then versions, then calendars. The first step starts from hash
      /// 0, so it reduces to C + h(processedCalendars). Each later step shifts and adds the running
      /// value before adding the next field's hash, so the field order changes the result. All
      /// arithmetic is unchecked and wraps on overflow.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int hash = 0;
          hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<UtilFs.Collections.TypedIndexArray<TProcessedCalendar>>(comp, _processedCalendars) + ((hash << 6) + (hash >> 2)));
          hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<UtilFs.Collections.TypedIndexArray<UnifiedCalendarVersion>>(comp, _versions) + ((hash << 6) + (hash >> 2)));
          hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<UtilFs.Collections.TypedIndexArray<UnifiedCalendar>>(comp, _calendars) + ((hash << 6) + (hash >> 2)));
          return hash;
        }
        return 0;
      }
      /// <summary>
      /// Uses the F# generic equality comparer, so element hashes come from structural hashing
      /// rather than reference identity.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Structural equality with a caller-supplied comparer. It checks calendars, versions, then
      /// processedCalendars, returns false at the first array that differs, and gives false for a
      /// null or differently typed obj.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          UnifiedCalendars<TProcessedCalendar> other = obj as UnifiedCalendars<TProcessedCalendar>;
          if (other != null)
          {
            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<UtilFs.Collections.TypedIndexArray<UnifiedCalendar>>(comp, _calendars, other._calendars))
            {
              if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<UtilFs.Collections.TypedIndexArray<UnifiedCalendarVersion>>(comp, _versions, other._versions))
              {
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<UtilFs.Collections.TypedIndexArray<TProcessedCalendar>>(comp, _processedCalendars, other._processedCalendars);
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return !(obj != null);
      }
      /// <summary>
      /// Same field order as the comparer overload, but uses F# generic ER equality for each array
      /// instead of an external comparer.
      /// </summary>
      public bool Equals(UnifiedCalendars<TProcessedCalendar> obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<UtilFs.Collections.TypedIndexArray<UnifiedCalendar>>(_calendars, obj._calendars))
            {
              if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<UtilFs.Collections.TypedIndexArray<UnifiedCalendarVersion>>(_versions, obj._versions))
              {
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<UtilFs.Collections.TypedIndexArray<TProcessedCalendar>>(_processedCalendars, obj._processedCalendars);
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return !(obj != null);
      }
      /// <summary>
      /// Type-checks with "as" and delegates to the typed overload; null or a foreign type gives
      /// false.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        UnifiedCalendars<TProcessedCalendar> other = obj as UnifiedCalendars<TProcessedCalendar>;
        if (other != null)
        {
          return Equals(other);
        }
        return false;
      }
    }

    /// <summary>
    /// A node in a WBS tree with an id, a full code, an initial name, a depth, an optional parent
    /// and a list of children. Equality and hashing include parent and children as well as the
    /// scalar fields, so two nodes match only if their linked neighbours also match.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class UnifiedWbsNode : IEquatable<UnifiedWbsNode>, IStructuralEquatable
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal int _id;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string _fullCode;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string _initialName;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal int _depth;
      /// <summary>
      /// FSharpValueOption is a struct, so an absent parent is ValueNone and never a null
      /// reference.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpValueOption<UnifiedWbsNode> _parent;
      /// <summary>
      /// Stored as the list passed in. The node exposes it read-only but does not own or copy it.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal System.Collections.Generic.IReadOnlyList<UnifiedWbsNode> _children;
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public int id
      {
        get
        {
          return _id;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public string fullCode
      {
        get
        {
          return _fullCode;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public string initialName
      {
        get
        {
          return _initialName;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public int depth
      {
        get
        {
          return _depth;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public FSharpValueOption<UnifiedWbsNode> parent
      {
        get
        {
          return _parent;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 5)]
      public System.Collections.Generic.IReadOnlyList<UnifiedWbsNode> children
      {
        get
        {
          return _children;
        }
      }
      /// <summary>
      /// Assigns each argument to its backing field unchanged; depth is not checked against the
      /// parent's depth.
      /// </summary>
      public UnifiedWbsNode(int id, string fullCode, string initialName, int depth, FSharpValueOption<UnifiedWbsNode> parent, System.Collections.Generic.IReadOnlyList<UnifiedWbsNode> children)
      {
        _id = id;
        _fullCode = fullCode;
        _initialName = initialName;
        _depth = depth;
        _parent = parent;
        _children = children;
      }

      /// <summary>
      /// Prints through F# "%+A", which walks parent and children too, so output grows with the
      /// size of the linked tree.
      /// </summary>
      public sealed override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<UnifiedWbsNode, string>>(new PrintfFormat<FSharpFunc<UnifiedWbsNode, string>, Unit, string, string, UnifiedWbsNode>("%+A")).Invoke(this);
      }
      /// <summary>
      /// Folds children, parent, depth, initialName, fullCode and id, in the reverse of declaration
      /// order. Each step mixes the running hash (shift left 6 plus shift right 2) before adding
      /// the next field's hash.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int hash = 0;
          hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<System.Collections.Generic.IReadOnlyList<UnifiedWbsNode>>(comp, _children) + ((hash << 6) + (hash >> 2)));
          int parentSeed = -1640531527;
          FSharpValueOption<UnifiedWbsNode> parentOption = _parent;
          // Uses the value option's own comparer-aware hash, so ValueNone and ValueSome hash
          // differently without a null check.
          hash = parentSeed + (parentOption.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
          // Depth goes in as its raw int value, with no separate hash.
          hash = -1640531527 + (_depth + ((hash << 6) + (hash >> 2)));
          int initialNameSeed = -1640531527;
          string text = _initialName;
          int initialNameHash;
          // A null initialName adds 0 instead of throwing, so a null name and an empty string can
          // still hash differently.
          if (text != null)
          {
            initialNameHash = text.GetHashCode();
          }
          else
          {
            initialNameHash = 0;
          }
          hash = initialNameSeed + (initialNameHash + ((hash << 6) + (hash >> 2)));
          int fullCodeSeed = -1640531527;
          text = _fullCode;
          int fullCodeHash;
          if (text != null)
          {
            fullCodeHash = text.GetHashCode();
          }
          else
          {
            fullCodeHash = 0;
          }
          hash = fullCodeSeed + (fullCodeHash + ((hash << 6) + (hash >> 2)));
          // id is added last and raw, so it affects the final mix most directly.
          hash = -1640531527 + (_id + ((hash << 6) + (hash >> 2)));
          return hash;
        }
        return 0;
      }
      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Checks id, fullCode, initialName and depth first. These are cheap and exit early on a
      /// mismatch before the parent and the children list are compared through the supplied
      /// comparer.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          UnifiedWbsNode other = obj as UnifiedWbsNode;
          if (other != null)
          {
            if (_id == other._id)
            {
              // Ordinal string.Equals: case-sensitive and null-safe, so two null codes count as
              // equal.
              if (string.Equals(_fullCode, other._fullCode))
              {
                if (string.Equals(_initialName, other._initialName))
                {
                  if (_depth == other._depth)
                  {
                    FSharpValueOption<UnifiedWbsNode> ownParent = _parent;
                    FSharpValueOption<UnifiedWbsNode> otherParent = other._parent;
                    // The value option's comparer-aware Equals treats two ValueNone as equal and
                    // compares ValueSome payloads with comp.
                    if (ownParent.Equals(otherParent, comp))
                    {
                      return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IReadOnlyList<UnifiedWbsNode>> (comp, _children, other._children);
                    }
                    return false;
                  }
                  return false;
                }
                return false;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return !(obj != null);
      }
      /// <summary>
      /// Same order as the comparer overload, but parent and children are compared with F# generic
      /// ER equality.
      /// </summary>
      public bool Equals(UnifiedWbsNode obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            if (_id == obj._id)
            {
              if (string.Equals(_fullCode, obj._fullCode))
              {
                if (string.Equals(_initialName, obj._initialName))
                {
                  if (_depth == obj._depth)
                  {
                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpValueOption<UnifiedWbsNode>>(_parent, obj._parent))
                    {
                      return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IReadOnlyList<UnifiedWbsNode>>(_children, obj._children);
                    }
                    return false;
                  }
                  return false;
                }
                return false;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return !(obj != null);
      }
      /// <summary>
      /// Delegates to the typed overload after an "as" cast; null or another type yields false.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        UnifiedWbsNode other = obj as UnifiedWbsNode;
        if (other != null)
        {
          return Equals(other);
        }
        return false;
      }
    }

    /// <summary>
    /// Groups a TypedIndexArray of WBS nodes, a root node and a TypedIndexArray of node names.
    /// Equality and hashing cover all three.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class UnifiedWbs : IEquatable<UnifiedWbs>, IStructuralEquatable
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal UtilFs.Collections.TypedIndexArray<UnifiedWbsNode> _nodes;
      /// <summary>
      /// Must be non-null when hashing or comparing: both methods call members on it directly and
      /// would throw NullReferenceException.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal UnifiedWbsNode _rootNode;
      /// <summary>
      /// A separate string array that is compared and hashed alongside the nodes. Its relation to
      /// each node's initialName is not enforced here.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal UtilFs.Collections.TypedIndexArray<string> _nodeNames;
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public UtilFs.Collections.TypedIndexArray<UnifiedWbsNode> nodes
      {
        get
        {
          return _nodes;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public UnifiedWbsNode rootNode
      {
        get
        {
          return _rootNode;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public UtilFs.Collections.TypedIndexArray<string> nodeNames
      {
        get
        {
          return _nodeNames;
        }
      }
      /// <summary>
      /// Stores the references as passed, with no copy and no check that rootNode is one of the
      /// nodes.
      /// </summary>
      public UnifiedWbs(UtilFs.Collections.TypedIndexArray<UnifiedWbsNode> nodes, UnifiedWbsNode rootNode, UtilFs.Collections.TypedIndexArray<string> nodeNames)
      {
        _nodes = nodes;
        _rootNode = rootNode;
        _nodeNames = nodeNames;
      }

      /// <summary>
      /// Prints via F# "%+A", which recurses into the nodes and the root.
      /// </summary>
      public sealed override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<UnifiedWbs, string>>(new PrintfFormat<FSharpFunc<UnifiedWbs, string>, Unit, string, string, UnifiedWbs>("%+A")).Invoke(this);
      }
      /// <summary>
      /// Folds nodeNames, then the root's comparer-aware hash, then nodes. The root's hash itself
      /// folds in its parent and children.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int hash = 0;
          hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<UtilFs.Collections.TypedIndexArray<string>>(comp, _nodeNames) + ((hash << 6) + (hash >> 2)));
          hash = -1640531527 + (_rootNode.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
          hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<UtilFs.Collections.TypedIndexArray<UnifiedWbsNode>>(comp, _nodes) + ((hash << 6) + (hash >> 2)));
          return hash;
        }
        return 0;
      }
      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Compares nodes, then the root via UnifiedWbsNode.Equals(object, comp), then nodeNames,
      /// returning false at the first mismatch.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          UnifiedWbs other = obj as UnifiedWbs;
          if (other != null)
          {
            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<UtilFs.Collections.TypedIndexArray<UnifiedWbsNode>>(comp, _nodes, other._nodes))
            {
              UnifiedWbsNode ownRoot = _rootNode;
              UnifiedWbsNode otherRoot = other._rootNode;
              if (ownRoot.Equals(otherRoot, comp))
              {
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<UtilFs.Collections.TypedIndexArray<string>>(comp, _nodeNames, other._nodeNames);
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return !(obj != null);
      }
      /// <summary>
      /// Root nodes are compared with the typed UnifiedWbsNode.Equals, so the whole chain uses ER
      /// equality with no external comparer.
      /// </summary>
      public bool Equals(UnifiedWbs obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<UtilFs.Collections.TypedIndexArray<UnifiedWbsNode>>(_nodes, obj._nodes))
            {
              if (_rootNode.Equals(obj._rootNode))
              {
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<UtilFs.Collections.TypedIndexArray<string>>(_nodeNames, obj._nodeNames);
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return !(obj != null);
      }
      /// <summary>
      /// Delegates to the typed overload after an "as" cast; null or another type gives false.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        UnifiedWbs other = obj as UnifiedWbs;
        if (other != null)
        {
          return Equals(other);
        }
        return false;
      }

    }

    /// <summary>
    /// Value type holding the two ints offset and count. It is compared, hashed and ordered by
    /// offset first and count second, so sorting handles groups them by offset.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    [StructAttribute]
    public struct RelsHandle : IEquatable<Types.RelsHandle>, IStructuralEquatable, IComparable<Types.RelsHandle>, System.IComparable, IStructuralComparable
    {
      /// <summary>
      /// Primary sort key; count only breaks ties between equal offsets.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal int _offset;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal int _count;
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public int offset
      {
        get
        {
          return _offset;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public int count
      {
        get
        {
          return _count;
        }
      }
      /// <summary>
      /// Stores both values unchecked; negative offset or count is accepted.
      /// </summary>
      public RelsHandle(int offset, int count)
      {
        _offset = offset;
        _count = count;
      }
      /// <summary>
      /// Prints the two fields by name through F# "%+A".
      /// </summary>
      public override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Types.RelsHandle, string>>(new PrintfFormat<FSharpFunc<Types.RelsHandle, string>, Unit, string, string, Types.RelsHandle>("%+A")).Invoke(this);
      }
      /// <summary>
      /// Orders by offset, then count, using &lt; and &gt; rather than subtraction, so extreme
      /// values cannot overflow. For example, (3,5) against (3,7) ties on offset and returns -1
      /// from count, and (4,0) against (3,9) returns 1 at once.
      /// </summary>
      public int CompareTo(Types.RelsHandle obj)
      {
        int result;
        IComparer comparer = LanguagePrimitives.GenericComparer;
        int left = _offset;
        int right = obj._offset;
        int offsetOrder;
        if (left < right)
        {
          offsetOrder = -1;
        }
        else
        {
          if (left > right)
          {
            offsetOrder = 1;
          }
          else
          {
            offsetOrder = 0;
          }
        }
        result = offsetOrder;
        if (result < 0)
        {
          return result;
        }
        if (result > 0)
        {
          return result;
        }
        comparer = LanguagePrimitives.GenericComparer;
        left = _count;
        right = obj._count;
        if (left < right)
        {
          return -1;
        }
        if (left > right)
        {
          return 1;
        }
        return 0;
      }
      /// <summary>
      /// The unboxing cast throws NullReferenceException for null and InvalidCastException for any
      /// boxed value that is not a RelsHandle.
      /// </summary>
      public int CompareTo(object obj)
      {
        return CompareTo((Types.RelsHandle)obj);
      }
      /// <summary>
      /// Gives the same offset-then-count ordering as the typed overload; the unboxing cast throws
      /// on null or a wrong type.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        Types.RelsHandle other = (Types.RelsHandle)obj;
        int result;
        int left = _offset;
        int right = other._offset;
        int offsetOrder;
        if (left < right)
        {
          offsetOrder = -1;
        }
        else
        {
          if (left > right)
          {
            offsetOrder = 1;
          }
          else
          {
            offsetOrder = 0;
          }
        }
        result = offsetOrder;
        if (result < 0)
        {
          return result;
        }
        if (result > 0)
        {
          return result;
        }
        left = _count;
        right = other._count;
        if (left < right)
        {
          return -1;
        }
        if (left > right)
        {
          return 1;
        }
        return 0;
      }
      /// <summary>
      /// Folds count and then offset, both as raw ints. Example: (offset 2, count 3) gives first C
      /// + 3 = -1640531524, then C + (2 + (-1914802432) + (-410132881)), which wraps to 329500458.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        int hash = 0;
        hash = -1640531527 + (_count + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (_offset + ((hash << 6) + (hash >> 2)));
        return hash;
      }
      public override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Runs a type test before unboxing, so null or a foreign boxed type returns false instead of
      /// throwing as CompareTo(object) does.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Types.RelsHandle>(obj))
        {
          return false;
        }
        Types.RelsHandle other = (Types.RelsHandle)obj;
        if (_offset == other._offset)
        {
          return _count == other._count;
        }
        return false;
      }
      /// <summary>
      /// Field-by-field value equality, with no boxing and no comparer.
      /// </summary>
      public bool Equals(Types.RelsHandle obj)
      {
        if (_offset == obj._offset)
        {
          return _count == obj._count;
        }
        return false;
      }
      /// <summary>
      /// Type-tests before unboxing, then reuses the typed overload so both paths agree.
      /// </summary>
      public override bool Equals(object obj)
      {
        if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Types.RelsHandle>(obj))
        {
          return false;
        }
        return Equals((Types.RelsHandle)obj);
      }
    }

    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    [StructAttribute]
    public partial struct UnifiedRel : IEquatable<Types.UnifiedRel>, IStructuralEquatable, IComparable<Types.UnifiedRel>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// First ordering key: two relationships with different ids compare by id alone, whatever
      /// their activity ids or types.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal int _id;
      /// <summary>
      /// Second and third ordering keys, compared only when the ids tie.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal int _predActId;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal int _succActId;
      /// <summary>
      /// Last ordering key, compared with RelationshipType's own &lt; and &gt; operators.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal RelationshipType _relType;
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public int id
      {
        get
        {
          return _id;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public int predActId
      {
        get
        {
          return _predActId;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public int succActId
      {
        get
        {
          return _succActId;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public RelationshipType relType
      {
        get
        {
          return _relType;
        }
      }
      /// <summary>
      /// Stores the four values as given; the activity ids are not checked against any activity
      /// list.
      /// </summary>
      public UnifiedRel(int id, int predActId, int succActId, RelationshipType relType)
      {
        _id = id;
        _predActId = predActId;
        _succActId = succActId;
        _relType = relType;
      }
      /// <summary>
      /// Prints all four fields by name through F# "%+A".
      /// </summary>
      public override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Types.UnifiedRel, string>>(new PrintfFormat<FSharpFunc<Types.UnifiedRel, string>, Unit, string, string, Types.UnifiedRel>("%+A")).Invoke(this);
      }
      /// <summary>
      /// Lexicographic order on id, predActId, succActId, then relType. Each stage returns -1 or 1
      /// at the first difference, so (id 1, pred 9) sorts before (id 2, pred 0). Equal ids fall
      /// through to the activity ids, and only full ties reach relType.
      /// </summary>
      public int CompareTo(Types.UnifiedRel obj)
      {
        int result;
        IComparer comparer = LanguagePrimitives.GenericComparer;
        int left = _id;
        int right = obj._id;
        int idOrder;
        if (left < right)
        {
          idOrder = -1;
        }
        else
        {
          if (left > right)
          {
            idOrder = 1;
          }
          else
          {
            idOrder = 0;
          }
        }
        result = idOrder;
        if (result < 0)
        {
          return result;
        }
        if (result > 0)
        {
          return result;
        }
        comparer = LanguagePrimitives.GenericComparer;
        left = _predActId;
        right = obj._predActId;
        int predOrder;
        if (left < right)
        {
          predOrder = -1;
        }
        else
        {
          if (left > right)
          {
            predOrder = 1;
          }
          else
          {
            predOrder = 0;
          }
        }
        result = predOrder;
        if (result < 0)
        {
          return predOrder;
        }
        if (result > 0)
        {
          return predOrder;
        }
        comparer = LanguagePrimitives.GenericComparer;
        left = _succActId;
        right = obj._succActId;
        int succOrder;
        if (left < right)
        {
          succOrder = -1;
        }
        else
        {
          if (left > right)
          {
            succOrder = 1;
          }
          else
          {
            succOrder = 0;
          }
        }
        result = succOrder;
        if (result < 0)
        {
          return succOrder;
        }
        if (result > 0)
        {
          return succOrder;
        }
        comparer = LanguagePrimitives.GenericComparer;
        RelationshipType leftType = _relType;
        RelationshipType rightType = obj._relType;
        if (leftType < rightType)
        {
          return -1;
        }
        if (leftType > rightType)
        {
          return 1;
        }
        return 0;
      }
      /// <summary>
      /// The unboxing cast throws NullReferenceException on null and InvalidCastException on a
      /// different boxed type, rather than returning an order.
      /// </summary>
      public int CompareTo(object obj)
      {
        return CompareTo((Types.UnifiedRel)obj);
      }
    }
  }
}

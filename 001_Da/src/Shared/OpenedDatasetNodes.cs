using System;
using System.Collections;
using Microsoft.FSharp.Core;
using Primavera;

namespace Da.Shared
{
    /// <summary>A node of the open-project dialog's tree: a folder (Da.DatasetManagement.OpenedFolder) or an XER file.</summary>
    public interface IOpenedDatasetNode
    {
        int Id { get; }
    }

    /// <summary>One project of an XER file, as listed in the dialog; its id is a node id of the tree.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class OpenedSnapshot : IEquatable<OpenedSnapshot>, IStructuralEquatable
    {
        internal readonly int _id;
        internal readonly ProjectInfo _info;

        public OpenedSnapshot(int id, ProjectInfo info)
        {
            _id = id;
            _info = info;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int id => _id;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public ProjectInfo info => _info;

        public bool Equals(OpenedSnapshot obj) =>
            obj != null && _id == obj._id && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_info, obj._info);

        public override bool Equals(object obj) => obj is OpenedSnapshot other && Equals(other);

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is OpenedSnapshot other && _id == other._id
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _info, other._info);

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _info) + ((num << 6) + (num >> 2)));
            return -1640531527 + (_id + ((num << 6) + (num >> 2)));
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>An XER file of the tree with its snapshots, sorted by (data date, project id).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class OpenedXerFile : IEquatable<OpenedXerFile>, IStructuralEquatable, IOpenedDatasetNode
    {
        internal readonly int _id;
        internal readonly string _path;
        internal readonly string _displayPath;
        internal readonly OpenedSnapshot[] _snapshots;

        public OpenedXerFile(int id, string path, string displayPath, OpenedSnapshot[] snapshots)
        {
            _id = id;
            _path = path;
            _displayPath = displayPath;
            _snapshots = snapshots;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int id => _id;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string path => _path;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public string displayPath => _displayPath;

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public OpenedSnapshot[] snapshots => _snapshots;

        int IOpenedDatasetNode.Id => _id;

        public bool Equals(OpenedXerFile obj) =>
            obj != null && _id == obj._id && string.Equals(_path, obj._path) && string.Equals(_displayPath, obj._displayPath)
            && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_snapshots, obj._snapshots);

        public override bool Equals(object obj) => obj is OpenedXerFile other && Equals(other);

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is OpenedXerFile other && _id == other._id && string.Equals(_path, other._path)
            && string.Equals(_displayPath, other._displayPath)
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _snapshots, other._snapshots);

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _snapshots) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((_displayPath?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((_path?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
            return -1640531527 + (_id + ((num << 6) + (num >> 2)));
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
}

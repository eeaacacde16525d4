using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Primavera
{
    /// <summary>
    /// One project of an XER file: what the open-project dialog lists and what identifies a
    /// snapshot (file and project ID) when its schedule is read.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ProjectInfo : IEquatable<ProjectInfo>, IStructuralEquatable
    {
        internal readonly string _containingFile;
        internal readonly string _projectId;
        internal readonly string _projectName;
        internal readonly DateTime _dataDate;
        internal readonly DateTime _plannedStart;
        internal readonly FSharpValueOption<DateTime> _currentFinish;

        /// <summary>The XER file's path.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string ContainingFile => _containingFile;

        /// <summary>The project ID shown to the user (proj_short_name).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string ProjectId => _projectId;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public string ProjectName => _projectName;

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public DateTime DataDate => _dataDate;

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public DateTime PlannedStart => _plannedStart;

        /// <summary>The scheduled finish, where the project has been scheduled.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public FSharpValueOption<DateTime> CurrentFinish => _currentFinish;

        public ProjectInfo(string containingFile, string projectId, string projectName, DateTime dataDate,
            DateTime plannedStart, FSharpValueOption<DateTime> currentFinish)
        {
            _containingFile = containingFile;
            _projectId = projectId;
            _projectName = projectName;
            _dataDate = dataDate;
            _plannedStart = plannedStart;
            _currentFinish = currentFinish;
        }

        public bool Equals(ProjectInfo obj) =>
            obj is not null && string.Equals(_containingFile, obj._containingFile) && string.Equals(_projectId, obj._projectId)
            && string.Equals(_projectName, obj._projectName) && _dataDate == obj._dataDate
            && _plannedStart == obj._plannedStart && _currentFinish.Equals(obj._currentFinish);

        public override bool Equals(object obj) => obj is ProjectInfo other && Equals(other);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);

        public override int GetHashCode()
        {
            int h = 0;
            h = -1640531527 + _currentFinish.GetHashCode() + ((h << 6) + (h >> 2));
            h = -1640531527 + _plannedStart.GetHashCode() + ((h << 6) + (h >> 2));
            h = -1640531527 + _dataDate.GetHashCode() + ((h << 6) + (h >> 2));
            h = -1640531527 + (_projectName?.GetHashCode() ?? 0) + ((h << 6) + (h >> 2));
            h = -1640531527 + (_projectId?.GetHashCode() ?? 0) + ((h << 6) + (h >> 2));
            return -1640531527 + (_containingFile?.GetHashCode() ?? 0) + ((h << 6) + (h >> 2));
        }

        public int GetHashCode(IEqualityComparer comp) => GetHashCode();

        public override string ToString() => $"{_projectId} ({_dataDate:yyyy-MM-dd HH:mm}) in {_containingFile}";
    }
}

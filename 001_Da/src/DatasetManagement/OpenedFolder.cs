using System;
using Da.Shared;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class DatasetManagement
    {
        /// <summary>
        /// Fields, constructor and properties of the folder record (its equality is in DatasetManagement/Records.cs):
        /// path is normalised with a trailing separator; displayPath is the folder's name, or its full path
        /// for a root folder.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed partial class OpenedFolder
        {
            internal readonly int bgs;
            internal readonly string bgt;
            internal readonly string bgu;
            internal readonly IOpenedDatasetNode[] bgv;

            public OpenedFolder(int id, string path, string displayPath, IOpenedDatasetNode[] subNodes)
            {
                bgs = id;
                bgt = path;
                bgu = displayPath;
                bgv = subNodes;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int id => bgs;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public string path => bgt;

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public string displayPath => bgu;

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public IOpenedDatasetNode[] subNodes => bgv;
        }
    }
}

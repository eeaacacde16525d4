using System;
using System.Globalization;
using Microsoft.FSharp.Core;

namespace Da.Shared
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Helpers
    {
        public static string getNiceDateTimeString(DateTime dt) => dt.ToString("dd-MMM HH:mm", CultureInfo.InvariantCulture);

        public static string getNiceDateTimeStringWithYear(DateTime dt) => dt.ToString("dd-MMM-yy HH:mm", CultureInfo.InvariantCulture);
    }
}

using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Da.Tests")]

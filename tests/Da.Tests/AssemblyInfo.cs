using Xunit;

// The timeline builder fills the program's static list-box buffer, as the program does one partitioning at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

using Xunit;

// Forms and the resource readers are first loaded by one test at a time (Mono).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

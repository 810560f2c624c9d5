using Xunit;

// Each test drives its own run of the start in real time; one at a time keeps their frames steady.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

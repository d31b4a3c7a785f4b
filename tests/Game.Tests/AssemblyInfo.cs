using Xunit;

// The game keeps statics, as in Unity: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

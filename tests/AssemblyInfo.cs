using Xunit;

// The parts share the registry, the working folder and static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

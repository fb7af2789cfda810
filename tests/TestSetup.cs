using Xunit;

// Engine state is static, as in Unity: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

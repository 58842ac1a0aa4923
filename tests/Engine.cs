using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The engine stand-in is static: every test class runs in this one collection.
[CollectionDefinition("engine")]
public class EngineCollection { }

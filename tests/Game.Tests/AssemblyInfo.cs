// The game's singletons are static: run the tests one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

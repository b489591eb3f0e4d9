using Xunit;

// The engine stand-in and the game keep static state (the scene, singletons): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

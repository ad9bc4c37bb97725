using Xunit;

// the tests share one process-wide |DataDirectory| and the stand-in servers: run them one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

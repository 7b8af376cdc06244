using Xunit;

// The stand-ins keep static state (live behaviours, pending notifications, log level).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

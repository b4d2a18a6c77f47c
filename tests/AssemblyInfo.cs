// The stand-ins keep their state in statics (the recorded tool runs, the host's selection), so the
// test classes run one after another.
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

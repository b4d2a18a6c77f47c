// The stand-ins keep their state in statics (the recorded tool runs, the histogram points), so the
// test classes run one after another.
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

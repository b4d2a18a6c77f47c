// The stand-ins keep their state in statics (the recorded tool runs, the histogram points), so the
// test classes run one after another.
// The tests run one at a time: the engine and host stand-ins keep their state (the last tool run, the
// host's selection) in static members that the tests read.
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

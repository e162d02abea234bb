// The tests set the one service locator of the process, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// The tests share one started program and its database (host/start.sh): they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

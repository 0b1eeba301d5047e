using Xunit;

// WinForms and the shared settings files are used by many tests: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

using Xunit;

// Every test works on the one database that stubs/iniciar.sh creates: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

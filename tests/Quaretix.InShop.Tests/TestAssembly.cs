using Xunit;

// The tests run one at a time. Started in parallel, the test threads load the tree's assemblies at
// the same moment, and Mono's loader then crashes now and then (SIGSEGV in native code, "Test host
// process crashed", while the other threads wait in mono_assembly_load_reference). Drawing and
// WinForms code under Mono (libgdiplus) is not safe on two threads at once either.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

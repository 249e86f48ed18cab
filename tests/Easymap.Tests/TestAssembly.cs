using Xunit;

// WinForms, GDI+ (libgdiplus) and the program's static settings are not safe to use from parallel test classes under Mono.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// WinForms tests share one display and the per-process desktop services: run them one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

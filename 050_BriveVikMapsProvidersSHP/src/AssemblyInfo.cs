using System;
using System.Runtime.CompilerServices;
using BriveVik.Maps.Providers;

[assembly: CLSCompliant(true)]

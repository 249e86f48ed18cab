/*
 * Handler signature taking a settings object and AsynchronInvalidationArgs.
 */
using BriveVik.Common.Logging;
using BriveVik.Common.Threading;
using BriveVik.Data.Common;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Analysis.Common.Services;

public delegate void AsynchronInvalidationHandler(object settings, AsynchronInvalidationArgs e);

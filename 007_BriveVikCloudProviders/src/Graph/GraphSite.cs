/*
 * Pairs a site URL and display name with a function that, given a Graph client, yields the drives
 * under that site. FromDrive wraps one already-known drive as a site with an empty URL and name.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Microsoft.Graph;

namespace BriveVik.Cloud.Providers.Graph
{
  internal readonly struct GraphSite
  {
    public string Url { get; }
    public Func<GraphServiceClient, Task<IEnumerable<DriveRootAndBuilder>>> DrivesFunc { get; }
    public string PrettyName { get; }

    public GraphSite(string url, Func<GraphServiceClient, Task<IEnumerable<DriveRootAndBuilder>>> drivesFunc, string prettyName)
    {
      Url = url;
      DrivesFunc = drivesFunc;
      PrettyName = prettyName;
    }

    public static GraphSite FromDrive(DriveRootAndBuilder drive)
    {
      var f = FromDriveFunc(drive);
      return new GraphSite("", f, "");
    }

    private static Func<GraphServiceClient, Task<IEnumerable<DriveRootAndBuilder>>> FromDriveFunc(DriveRootAndBuilder drive)
    {
      // The client argument is unused; each call returns the same drive in a one-element sequence.
      return cl =>
      {
        return Task.FromResult<IEnumerable<DriveRootAndBuilder>>(new[] { drive });
      };
    }
  }
}

/*
 * Declares contracts for a forced-visible state bracketed by Begin/End calls, for listing display
 * ranges, and for building JSON from a string property map.
 */
namespace Easymap.AddIn.Common
{
    using System.Collections.Generic;

    using BriveVik.Geometry;
    using BriveVik.Maps.Providers;

    public interface IForceVisible
    {
        void BeginForceVisible();
        void EndForceVisible();

    }

    public interface IDisplayRange
    {
        List<DisplayRange> GetDisplayRange();
    }

    public interface IGetJson
    {
        string GetJson(IDictionary<string, string> properties);
    }
}

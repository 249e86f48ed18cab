/*
 * Record of public fields with no behavior: geographic and pixel bounds, a Hashtable of projection
 * parameters, a file name and a description.
 */
using System.Collections;
using BriveVik.Drawing;

namespace BriveVik.OGRWrapper.GeoTiff;

public class GeoTiffInfos
{
    public RectangleF GeographicBounds;

    public Rectangle ImageBounds;

    public Hashtable Proj4Params;

    public string Filename;

    public string Description;
    public GeoTiffInfos()
    {
    }
}

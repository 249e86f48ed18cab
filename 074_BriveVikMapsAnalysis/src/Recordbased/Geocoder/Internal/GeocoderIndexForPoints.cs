/*
 * A point spatial index that gets each row's position from a geocoder. GetPoint asks the geocoder
 * for the row's coordinate and projects it with ProjectionSettings. Assigning Geocoder rebuilds
 * the set of columns IsRelevantColumn reports as relevant. Those columns come from the geocoder's
 * source field names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Data.Indices;
using BriveVik.Maps.Services.Geocoding;
using BriveVik.Projection;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder.Internal
{
  internal class GeocoderIndexForPoints : SpatialIndexForPoints
  {
    IGeocoderBase _geocoder;

    public GeocoderIndexForPoints(string name, IBindingList dataSource)
      : base(name, dataSource)
    {
      // The typed list is handed to the geocoder for every row, so a source without ITypedList is
      // rejected here.
      TypedList = dataSource as ITypedList;

      if (TypedList == null)
      {
        throw new ArgumentOutOfRangeException("dataSource muss ITypedList implementieren.");
      }
    }



    ITypedList TypedList { get; set; }

    public IGeocoderBase Geocoder
    {
      get { return _geocoder; }
      set
      {
        _geocoder = value;
        OnGeocoderChanged();
      }
    }

    private void OnGeocoderChanged()
    {
      // Resetting first means a null geocoder, or one without IGeocoderSourceInfos, leaves every
      // column relevant.
      _relevantColumns = null;
      if (Geocoder == null)
      {
        return;
      }
      IGeocoderSourceInfos gsi = Geocoder as IGeocoderSourceInfos;
      if (gsi != null)
      {
        _relevantColumns = new HashSet<string>(gsi.GetSourceFieldNames());
      }
    }

    public SpatialReference ProjectionSettings { get; set; }

    protected override PointF GetPoint(object row)
    {
      if (Geocoder == null)
      {
        // With no geocoder, every row maps to the empty point.
        return PointF.Empty;
      }

      IGeoCoordinate pos = Geocoder.GetPosition(TypedList, row);

      return pos.ToPoint(ProjectionSettings);
    }

    HashSet<string> _relevantColumns = null;

    protected override bool IsRelevantColumn(string column)
    {
      if (_relevantColumns == null)
      {
        // With no known source fields, any column is treated as relevant.
        return true;
      }

      bool b = _relevantColumns.Contains(column);
      return b;
    }



  }
}

/*
 * Contract for a disposable, XML-serializable component that turns a row of a data table into a
 * point and reports the binding descriptors it depends on.
 */
using System;
using System.Collections.Generic;
using BriveVik.Data;
using BriveVik.Common.ComponentModel;
using System.Xml.Serialization;
using System.Drawing;
using BriveVik.Maps.Analysis.Bindings;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder
{
    public interface IGeocoder: ILTComponent , IXmlSerializable, IDisposable
    {
        PointF GetPosition(IDataTable table,int nRow);
        void StartNewGeocoding();

        List<BindingDescriptor> GetBindingDesriptors();
    }

}

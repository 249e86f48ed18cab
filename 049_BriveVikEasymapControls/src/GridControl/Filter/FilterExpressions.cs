using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Resources;
using BriveVik.Data.Common;

namespace BriveVik.Easymap.Controls.GridControl.Filter
{
    /// <summary>
    /// Typen von Zahl-Filtern
    /// </summary>
    public enum ZahlFilterType : int
    { 
        /// <summary>
        /// None means no number filter is applied.
        /// </summary>
        None, 
        Equal, 
        NotEqual, 
        Greater,
        GreaterEqual,
        Less,
        LessEqual
    }

    /// <summary>
    /// Typen von Text-Filtern
    /// </summary>
    public enum TextFilterType : int 
    {
        /// <summary>
        /// None means no text filter is applied. Each match kind has a matching negated value.
        /// </summary>
        None,
        Equal,
        NotEqual,
        StartsWith,
        NotStartsWith,
        EndsWith,
        NotEndsWith,
        Contains,
        NotContains
    }

    /// <summary>
    /// Schnittstelle für die Filter-Objekte einer Spalte
    /// </summary>
    public interface IColumnFilterExpression : IXmlSerializable, ICloneable
    {
        /// <summary>
        /// Erzeugt zu der Spalte pd den entsprechenden Filter-Expression String für die Datenquelle dataSource
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="pd"></param>
        /// <returns></returns>
        string GetExpression(IDataSource dataSource, PropertyDescriptor pd);
    }
}

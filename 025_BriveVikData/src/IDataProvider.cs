using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;

namespace BriveVik.Data
{
  /// <summary>
  /// Serializable and disposable provider contract. Check CanUseProvider before reading and
  /// CanSerialize before saving.
  /// </summary>
  public interface IDataProvider : IXmlSerializable, IDisposable, ILTComponent, IIconProvider
  {
    string Title { get; }
    string Description {get;}

    /// <summary>
    /// Die Ressource, die der DataReader dann öffnet (i.e. Tabelle 'Orte')
    /// </summary>
    string TableTitle { get; }

    /// <summary>
    /// Gibt an, ob der aktuelle Provider im Moment verwendet werden kann.
    /// </summary>
    bool CanUseProvider { get; }

    /// <summary>
    /// Gibt an, ob der aktuelle Provider im Moment in XML serialisiert werden kann.
    /// </summary>
    bool CanSerialize { get; }

    /// <summary>
    /// Das Culture-Info Objekt, das das Ausgabeformat bestimmt; es wird von abstammenden
    /// Klassen typischerweise aus der Konfiguration befüllt.
    /// </summary>
    CultureInfo CultureInfo { get; set; }

    // DataProvider ist im Moment verwendbar; wenn Datenbank, dann ein testweises
    // Antwortverhalten abwarten.
    void TryRetrieveData();
    // Keine DataReader Objekte ablehn
    bool CanRetrieveData { get; }

    /// <summary>
    /// Die Ressource, die der DataReader dann öffnet (i.e. Tabelle 'Orte')
    /// </summary>
    string TableName { get; set; }

    /// <summary>
    /// Preview and Schema are read-only tables kept apart from Table.
    /// </summary>
    System.Data.DataTable Preview { get;  }
    System.Data.DataTable Schema { get; }



    /// <summary>
    /// Temporär geöffnete Objekte (also alle externen Objekte) so weit wie möglich freigeben.
    /// </summary>
    /// <returns></returns>
    bool Prepare();

    /// <summary>
    /// Liefert einen Datenreader auf Basis der aktuell spezifizierten Werte.
    /// </summary>
    /// <returns></returns>
    IDataReader CreateReader();

    /// <summary>
    /// Reader counterpart of Preview, next to CreateReader.
    /// </summary>
    IDataReader CreatePreviewReader();

    /// <summary>
    /// Liefert die Tabelle, die aus dem Datensatz gezogen wird
    /// </summary>
    System.Data.DataTable Table { get; }

    void Refresh();

    /// <summary>
    /// Tritt auf, wenn eine Einstellung hier im ConnectionController geändert wurde.
    /// </summary>
    event EventHandler SettingsChanged;
  }
}

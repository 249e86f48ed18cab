using System;
using System.Data;
using BriveVik.Common.ComponentModel;
using System.Xml.Serialization;
using BriveVik.Common.Controls.Wizard;
using System.Globalization;
using System.Drawing;

namespace BriveVik.Data
{
    /// <summary>
    /// Callback signature that receives a finished DataTable.
    /// </summary>
    public delegate void EndGetTable(DataTable tbl);

    /// <summary>
    /// Definiert eine allgemeine Zugriffsmöglichkeit auf die Daten
    /// im Stile einer Datentabelle. Hiermit soll ermöglicht werden,
    /// unterschiedliche Datenprovider anzubieten, indem dieses Objekt
    /// erzeugt wird und die IDataProvider-Schnittstelle dann all die nötige
    /// Funktionalität bietet, um auf die (jeweiligen) Daten zugreifen zu können.
    /// </summary>
    public interface IDataProvider : ILTComponent, IXmlSerializable, IDisposable, IPropertyPagesSupport
    {
        /// <summary>
        /// Identifiziert die Provider-Instanz visuell, indem ein Text zurückgegeben wird,
        /// der einen allgemeinen Titel für den Datenprovider angibt.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Beschreibung des Datenanbieters.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Identifiziert die Provider-Instanz visuell, indem ein Text zurückgegeben 
        /// wird, der einen allgemeinen Titel für die Tabellenzeilen angibt.
        /// 
        /// Der Provider kann zwar mehrere Tabellen zurückgeben,
        /// aber das TableTitle beschreibt hierbei, um welche Art von Objekten es sich handelt.
        /// </summary>
        string TableTitle { get; }

        /// <summary>
        /// Symbol des Datenanbieters
        /// </summary>
        Icon Icon { get; }

        /// <summary>
        /// Gibt an, ob der Datenanbieter verfügbar ist und verwendet werden kann.
        /// </summary>
        bool CanUseProvider { get; }

        /// <summary>
        /// Gibt an, ob der Datenprovider bzw. dessen Tabelle serialisiert werden kann.
        /// </summary>
        bool CanSerialize { get; }

        /// <summary>
        /// Settable culture of the provider. Implementations decide how it affects the data they
        /// return.
        /// </summary>
        CultureInfo CultureInfo { get; set; }

        /// <summary>
        /// Versucht, die Daten abzurufen.
        /// </summary>
        void TryRetrieveData();

        /// <summary>
        /// Gibt an, ob die Daten abgerufen werden können.
        /// </summary>
        bool CanRetrieveData { get; }

        /// <summary>
        /// Gibt die Bezeichnung der Tabelle, die abgerufen wird, wieder.
        /// </summary>
        string TableName { get; set; }

        /// <summary>
        /// Gibt eine Vorschau auf eine Tabelle wieder. In der Regel werden alle geladenen Spalten zurückgegeben.
        /// Ob nur die Werte einiger Datenzeilen zurückgegeben werden (bzw. durchlesen), das sei dem Anbieter überlassen.
        /// </summary>
        DataTable Preview { get; }

        /// <summary>
        /// Gibt das Schema der gelesenen Datentabelle wieder.
        /// </summary>
        DataTable Schema { get; }

        /// <summary>
        /// Initialisiert den Provider
        /// </summary>
        /// <returns></returns>
        bool Prepare();
        
        /// <summary>
        /// Erstellt einen Datenleser, mit dem alle Datenzeilen gelesen werden können.
        /// </summary>
        /// <returns></returns>
        IDataReader CreateReader();

        /// <summary>
        /// Erstellt einen Datenleser, mit dem eine Vorschau der Daten gelesen werden kann.
        /// </summary>
        /// <returns></returns>
        IDataReader CreatePreviewReader();

        /// <summary>
        /// Gibt die Datentabelle zurück.
        /// </summary>
        DataTable Table { get; }

        /// <summary>
        /// Zwingt den Datenprovider zu einer Aktualisierung der Daten. Ob das überhaupt noch erforderlich ist, wird hierbei nicht geprüft.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Tritt ein, wenn sich die Einstellungen geändert haben.
        /// </summary>
        event EventHandler SettingsChanged;
    }

    /// <summary>
    /// Optional interface a provider may implement in addition to IDataProvider. Callers must test
    /// for it before reading the flag.
    /// </summary>
    public interface IDataProviderDumpEmptyRows
    {
        /// <summary>
        /// Read-only. Only the implementing provider decides its value.
        /// </summary>
        bool DumpEmptyRows { get; }
    }

    /// <summary>
    /// Ein Datenanbieter, der seine Daten aus einer Datei liest.
    /// </summary>
    public interface IFileBasedDataProvider : IDataProvider
    {
        /// <summary>
        /// Gibt den Dateinamen an.
        /// </summary>
        string Filename { get; set; }
    }
}

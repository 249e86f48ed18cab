using System;
using System.Xml.Serialization;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Data
{
    /// <summary>
    /// Stellt den Namen eines Formats bereit.
    /// </summary>
    public interface IFormatName
    {
        /// <summary>
        /// Gibt den Namen des Formats wieder.
        /// </summary>
        string Name { get; }
    }

    /// <summary>
    /// Beschreibt das Format, wie in der Tabellenansicht eine Tabelle angezeigt werden soll.
    /// </summary>
    public interface IFormatSetting : IFormatName, IFormatAllignment, IFormatString, IXmlSerializable, ICloneable
    {
        /// <summary>
        /// Types this format can handle.
        /// </summary>
        Type[] SupportedTypes { get; }
        bool IsTypeSupported(Type t);
        Type DefaultType { get; }

        /// <summary>
        /// Formats o with the given provider. The provider decides culture-specific output.
        /// </summary>
        string Format(object o, System.IFormatProvider formatProvider);
        /// <summary>
        /// Returns the state as a string that LoadState accepts.
        /// </summary>
        string SaveState();
        void LoadState(string val);
        /// <summary>
        /// Resets the settings of this format.
        /// </summary>
        void Clear();

        /// <summary>
        /// Gibt ein WizardPage zurück, der für die Initialisierung des Formatters verwendet wird. Gibt es für diese IFormatSetting-Instanz
        /// keine Einstellungsmöglichkeiten, wird null zurückgegeben.
        /// </summary>
        WizardPage SettingsControl { get; }
    }

    /// <summary>
    /// Format that may require converting the value first, as indicated by MustConvertFrom.
    /// </summary>
    public interface IFormatSettingConvertFrom : IFormatSetting
    {
        bool MustConvertFrom { get; }
    }

    public interface IRoundingFormatSetting : IFormatSetting
    {
        /// <summary>
        /// Returns the value rounded as this format rounds it.
        /// </summary>
        object GetRoundedValue(object obj);
    }

    public interface IFormatString
    {
        /// <summary>
        /// Format pattern of the setting.
        /// </summary>
        string FormatString { get; }
    }
}

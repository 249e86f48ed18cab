using System;
using BriveVik.GDI;
using System.Diagnostics;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// Datenposten für einen Grenztext.<br/>
    /// Hat eine davon abgeleitete Klasse, die für die DIK benötigt wird, >> Dikborder
    /// </summary>
    [DebuggerDisplay("Name = {m_strName}, Type = {GetType()}")]
    public partial class MGrenztext
    {
        /// <summary>
        /// Mit ID kann beim Holen (GetGrenztext...()) ein bestimmter Eintrag ausgewählt werden, <br/>
        /// wenn der Parameter pclsGrenztextArray==NULL ist.
        /// </summary>
        public UInt16 m_wID;
        /// <summary>
        /// Der Text, der dargestellt werden soll. Der vom User eingegebene UNICODE-Text kommt
        /// so als UTF-8-kodiert wieder zurück, wie beim Setzen übergeben.
        /// </summary>
        public String m_strName;
        /// <summary>
        /// Index der Textdarstellung in der Textdarstellungstabelle. Index - nicht ID.
        /// </summary>
        public UInt16 m_wTextDarstIndex;
        /// <summary>
        /// Symboldarstellung des Symbols vor dem Text. Index - nicht ID.
        /// </summary>
        public UInt16 m_wSymbolDarstIndex;
        /// <summary>
        /// Ort der Grenzbeschriftung. Die DIK kennt hier nur einen Ort, andere wie die OSM-basierte Geographie kann mehrere Orte haben.
        /// Kann übrigens 'leer' sein.
        /// </summary>
        public MGrenztextLocation[] m_locations;

        /// <summary>
        /// ID der Darstellung
        /// </summary>
        [Description("ID der Darstellung")]
        public UInt16 ID
        {
            get {
                // Used to choose an entry when no array is given when the text is fetched.
                return m_wID;
            }
            set {
                m_wID = value;
            }
        }
        /// <summary>
        /// Wortlaut des Grenztextes
        /// </summary>
        [Description("Wortlaut des Grenztextes")]
        public String Name
        {
            get {
                // May be null; plain field access with no check.
                return m_strName;
            }
            set {
                m_strName = value;
            }
        }
        /// <summary>
        /// Index der verwendeten Textdarstellung
        /// </summary>
        [Description("Index der verwendeten Textdarstellung")]
        public UInt16 TextDarstIndex
        {
            get {
                // An index into the text style table, not an ID; it shifts when styles are added
                // or removed.
                return m_wTextDarstIndex;
            }
            set {
                m_wTextDarstIndex = value;
            }
        }
        /// <summary>
        /// Index der verwendeten Symboldarstellung
        /// </summary>
        [Description("Index der verwendeten Symboldarstellung")]
        public UInt16 SymbolDarstIndex
        {
            get {
                // An index into the symbol style table, not an ID.
                return m_wSymbolDarstIndex;
            }
            set {
                m_wSymbolDarstIndex = value;
            }
        }
    }
}

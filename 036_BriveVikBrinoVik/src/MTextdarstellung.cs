using System;
using System.Diagnostics;
using BriveVik.GDI;
using BriveVik.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace BriveVik.BrinoVik
{
    public class SpecialVisibilities
    {
        /// <summary>
        /// Unlimited and Always are the same value, so the two cannot be told apart when read back.
        /// </summary>
        public static float Unlimited = float.MaxValue;
        /// <summary>
        /// The smallest normal positive float, used as a marker; compare it exactly, not with a
        /// tolerance.
        /// </summary>
        public static float Invalid = 1.17549435E-38f;
        /// <summary>
        /// These are static fields that are not readonly, so any code can change them for the whole
        /// process.
        /// </summary>
        public static float Always = float.MaxValue;
    }

    [DebuggerDisplay("Id = {m_wID}, Name = {m_strLegendentext}, Type = {GetType()}")]
    public partial class MTextdarstellung : ICloneable, IDarstellung
    {
        /// <summary>
        /// ID dieser Darstellung
        /// </summary>
        public UInt16 m_wID;
        /// <summary>
        /// Text, der in der Legende erscheint
        /// </summary>
        public String m_strLegendentext;
        /// <summary>
        /// Kommentar
        /// </summary>
        public String m_strComment;
        /// <summary>
        /// Bildschirmsichtbarkeit von (deprecated API)
        /// </summary>
        public float m_wVisibleFrom;
        /// <summary>
        /// Bildschirmsichtbarkeit bis
        /// </summary>
        public float m_wVisibleTo;
        /// <summary>
        /// Schriftart
        /// </summary>
        public Font m_lfSchriftart;

        #region Colors

        /// <summary>
        /// Vordergrundfarbe
        /// </summary>
        public Color m_crVg;
        /// <summary>
        /// Hintergrundfarbe
        /// </summary>
        public Color m_crHg;
        /// <summary>
        /// Farben für gesperrte Texte (selten vorhanden)
        /// </summary>
        public Color m_crVgLocked;
        /// <summary>
        /// Farben für gesperrte Texte (selten vorhanden)
        /// </summary>
        public Color m_crHgLocked;
        #endregion
        #region Boolean values
        /// <summary>
        /// Transparenz an der Stelle, wo das Symbol platziert werden soll (so kann ein Linienmorgenstern auf einer Linie liegen)
        /// </summary>
        public Boolean m_bTransparent;
        /// <summary>
        /// Rahmen um den Text zeichnen
        /// </summary>
        public Boolean m_bBorder;
        /// <summary>
        /// Schatten um den Text zeichnen
        /// </summary>
        public Boolean m_bShadow;
        /// <summary>
        /// Halo um den Text zeichnen
        /// </summary>
        public Boolean m_bHalo;
        /// <summary>
        /// Soll der Text unsichtbar werden können
        /// </summary>
        public Boolean m_bInvisible;
        /// <summary>
        /// Text wird gezeichnet mit DrawText, nicht mit DrawStretchedText
        /// </summary>
        public Boolean m_bBorderShadow;
        #endregion

        #region Class implementation

        /// <summary>
        /// ID dieser Darstellung
        /// </summary>
        [Description("ID der Darstellung")]
        public virtual UInt16 ID
        { 
            get {
                return m_wID;
            } 
            set {
                m_wID = value;
            } 
        }
        /// <summary>
        /// Text, der in der Legende erscheint
        /// </summary>
        [Description("Text für die Verwendung in Legenden")]
        public virtual String Legendentext
        { 
            get {
                return m_strLegendentext;
            } 
            set {
                m_strLegendentext = value;
            } 
        }
        /// <summary>
        /// Kommentar
        /// </summary>
        [Description("Kommentar (nicht verwendet)")]
        public virtual String Comment
        { 
            get {
                return m_strComment;
            } 
            set {
                m_strComment = value;
            } 
        }

        /// <summary>
        /// Bildschirmsichtbarkeit von (deprecated API)
        /// </summary>
        [Description("Untere Grenze der Sichtbarkeit")]
        public virtual float VisibleFrom
        { 
            get {
                return m_wVisibleFrom;
            } 
            set {
                m_wVisibleFrom = value;
            } 
        }
        /// <summary>
        /// Bildschirmsichtbarkeit bis
        /// </summary>
        [Description("Obere Grenze der Sichtbarkeit")]
        public virtual float VisibleTo
        { 
            get {
                return m_wVisibleTo;
            } 
            set {
                m_wVisibleTo = value;
            } 
        }
        /// <summary>
        /// Schriftart. Achtung: Zeichenkettenlänge beachten, wenn gesetzt wird.
        /// </summary>
        [Description("Fontgröße in MELRANIA-Integerkoordinaten (Darstellungsmapping eingerechnet,Mapping aber nicht")]
        public Font Schriftart
        {
            get {
                return m_lfSchriftart;
            } 
            set {
                m_lfSchriftart = value;
            } 
        }
        /// <summary>
        /// Vordergrundfarbe
        /// </summary>
        [Description("Textfarbe")]
        public Color Vg
        { 
            get {
                return m_crVg;
            } 
            set {
                m_crVg = value;
            } 
        }
        /// <summary>
        /// Hintergrundfarbe
        /// </summary>
        [Description("Füllfarbe des Textkastens")]
        public Color Hg
        { 
            get {
                return m_crHg;
            } 
            set {
                m_crHg = value;
            } 
        }
        /// <summary>
        /// Farben für gesperrte Texte (selten vorhanden)
        /// </summary>
        [Description("Textfarbe für den deselektierten Fall")]
        public Color VgLocked
        { 
            get {
                return m_crVgLocked;
            } 
            set {
                m_crVgLocked = value;
            } 
        }
        /// <summary>
        /// Farben für gesperrte Texte (selten vorhanden)
        /// </summary>
        [Description("Füllfarbe des Textkastens, für den deselektierten Fall")]
        public Color HgLocked
        { 
            get {
                return m_crHgLocked;
            } 
            set {
                m_crHgLocked = value;
            } 
        }
        /// <summary>
        /// Transparenz an der Stelle, wo der Text platziert werden soll
        /// </summary>
        [Description("Transparentes Text-Kästchen verwenden")]
        public Boolean Transparent
        { 
            get {
                return m_bTransparent;
            } 
            set {
                m_bTransparent = value;
            } 
        }
        /// <summary>
        /// Rahmen um den Text zeichnen
        /// </summary>
        [Description("Rahmen um den Text zeichnen")]
        public Boolean Border
        { 
            get {
                return m_bBorder;
            } 
            set {
                m_bBorder = value;
            } 
        }
        /// <summary>
        /// Schatten um den Text zeichnen
        /// </summary>
        [Description("Schatten um den Text oder das Kästchen zeichnen")]
        public Boolean Shadow
        { 
            get {
                return m_bShadow;
            } 
            set {
                m_bShadow = value;
            } 
        }
        /// <summary>
        /// Halo um den Text zeichnen
        /// </summary>
        [Description("Halo um den Text zeichnen")]
        public Boolean Halo
        { 
            get {
                return m_bHalo;
            } 
            set {
                m_bHalo = value;
            } 
        }
        /// <summary>
        /// Unsichtbar schalten
        /// </summary>
        [Description("Unsichtbar schalten")]
        public virtual Boolean Invisible
        { 
            get {
                return m_bInvisible;
            } 
            set {
                m_bInvisible = value;
            } 
        }
        /// <summary>
        /// Text wird gezeichnet mit DrawText, nicht mit DrawStretchedText
        /// </summary>
        [Description("Textfarbe")]
        public Boolean BorderShadow
        { 
            get {
                return m_bBorderShadow;
            } 
            set {
                m_bBorderShadow = value;
            } 
        }

        /// <summary>
        /// Vergleicht andere Object-Instanzen.
        /// </summary>
        public override Boolean Equals(Object o)
        {
            // An object is never equal to null.
            if (o == null)
            {
                // Keine Instanz verglichen
                return false;
            }
            Type t = typeof(MTextdarstellung);
            // Types must match exactly, so a subclass instance is never equal to an
            // MTextdarstellung.
            if (o.GetType() != t)
            {
                System.GC.KeepAlive(this);
                return false;
            }
            if (m_wID != ((MTextdarstellung)(o)).m_wID)
            {
                return false;
            }
            // object.Equals also treats two null strings as equal.
            if (!object.Equals(m_strLegendentext, ((MTextdarstellung)(o)).m_strLegendentext))
            {
                System.GC.KeepAlive(this);
                return false;
            }
            if (!object.Equals(m_strComment, ((MTextdarstellung)(o)).m_strComment))
            {
                System.GC.KeepAlive(this);
                return false;
            }
            // Visibility values are compared exactly, so the NaN marker would never be equal to
            // itself; the special values above are ordinary numbers.
            if (this.m_wVisibleFrom != ((MTextdarstellung)(o)).m_wVisibleFrom)
            {
                return false;
            }
            if (this.m_wVisibleTo != ((MTextdarstellung)(o)).m_wVisibleTo)
            {
                return false;
            }
            // Fonts are compared with their own Equals; two null fonts count as equal.
            if (!object.Equals(m_lfSchriftart, ((MTextdarstellung)(o)).m_lfSchriftart))
            {
                System.GC.KeepAlive(this);
                return false;
            }
            if (m_crVg != ((MTextdarstellung)(o)).m_crVg)
            {
                System.GC.KeepAlive(this);
                return false;
            }
            if (m_crHg != ((MTextdarstellung)(o)).m_crHg)
            {
                System.GC.KeepAlive(this);
                return false;
            }
            if (m_crVgLocked != ((MTextdarstellung)(o)).m_crVgLocked)
            {
                System.GC.KeepAlive(this);
                return false;
            }
            if (m_crHgLocked != ((MTextdarstellung)(o)).m_crHgLocked)
            {
                System.GC.KeepAlive(this);
                return false;
            }
            if (m_bTransparent != ((MTextdarstellung)(o)).m_bTransparent)
            {
                return false;
            }
            if (m_bBorder != ((MTextdarstellung)(o)).m_bBorder)
            {
                return false;
            }
            if (m_bShadow != ((MTextdarstellung)(o)).m_bShadow)
            {
                return false;
            }
            if (m_bHalo != ((MTextdarstellung)(o)).m_bHalo)
            {
                return false;
            }
            if (m_bInvisible != ((MTextdarstellung)(o)).m_bInvisible)
            {
                return false;
            }
            if (m_bBorderShadow != ((MTextdarstellung)(o)).m_bBorderShadow)
            {
                return false;
            }
            // Every field counts, so two styles with the same ID but a different color are not
            // equal.
            return true;
        }

        /// <summary>
        /// Zur Anzeige im Anwenderbrowser
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            // Can return null when no legend text is set.
            return m_strLegendentext;
        }
        /// <summary>
        /// Korrigiert die in den Pens gespeicherten Größenangaben auf Werte,
        /// die tatsächlich in der Melrania gespeichert werden können (wegen der Umrechnung auf
        /// Integer)
        /// </summary>
        /// <param name="pGeo"></param>
        [Description("Korrigiert die in den Pens gespeicherten Größenangaben auf Werte, die tatsächlich in der Melrania gespeichert werden können (wegen der Umrechnung auf Integer)")]
        public unsafe void AdjustSizesToRaster(MGeographie pGeo)
        {
            // The native copy holds the values after rounding to what the engine can store; only
            // the font size is taken back from it.
            CTextdarstellung* pTd = GetAsCTextdarstellung();
            try
            {
            MTextdarstellung psTd = new MTextdarstellung(pTd);
            Double workingValue;
            // The comparison runs in double; when the size differs, the whole rounded font
            // replaces the current one, not just its size.
            workingValue = m_lfSchriftart.Size;
            if (workingValue != psTd.m_lfSchriftart.Size)
            {
                m_lfSchriftart = psTd.m_lfSchriftart;
            }
            }
            finally
            {
            // The temporary native object is freed and deleted here, after the managed copy has
            // been built from it, so that the copy does not read freed memory.
            if (pTd != null)
            {
                Impl.MelraniaFreeTextdarstellung(pTd);
                Impl.Delete(pTd);
            }
            }
            System.GC.KeepAlive(this);
        }
        #endregion
    }
}

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Analysis.Recordbased
{
    /// <summary>
    /// Einstellungen einer Diagrammanalyse neben dem Diagramm selbst: der Linienstil der
    /// Verschiebungspfeile und die Filter, die bestimmen, für welche Objekte ein Diagramm gezeichnet wird.
    /// </summary>
    public class DiagrammanalyseProperties : IXmlSerializable, INotifyPropertyChanged
    {
        private ILinearStyle m_stylePosArrows;
        private readonly DiagrammanalyseFilterCollection m_filterCollection = new DiagrammanalyseFilterCollection();

        public DiagrammanalyseProperties()
        {
            m_filterCollection.Changed += (s, e) => RaisePropertyChanged(nameof(FilterCollection));
        }

        /// <summary>
        /// Der Dienstanbieter (die Analyse), dem die Einstellungen gehören.
        /// </summary>
        [Browsable(false)]
        public IServiceProvider ServiceProvider { get; set; }

        /// <summary>Linienstil der Pfeile zu verschobenen Diagrammen; null zeichnet einfache Linien.</summary>
        [Browsable(false)]
        public ILinearStyle StylePosArrows
        {
            get { return m_stylePosArrows; }
            set
            {
                if (object.ReferenceEquals(m_stylePosArrows, value))
                    return;
                m_stylePosArrows = value;
                RaisePropertyChanged(nameof(StylePosArrows));
            }
        }

        /// <summary>
        /// Filter der Objekte: Ein Diagramm wird nur für Objekte gezeichnet, die alle Filter enthalten.
        /// Ohne Filter werden alle Objekte gezeichnet.
        /// </summary>
        [Browsable(false)]
        public DiagrammanalyseFilterCollection FilterCollection
        {
            get { return m_filterCollection; }
        }

        /// <summary>
        /// Skaliert die Größen (die Breite der Pfeillinien) mit dem Faktor.
        /// </summary>
        public void ScaleSizes(double faktor)
        {
            if (m_stylePosArrows == null)
                return;
            m_stylePosArrows.Scale((float)faktor, (float)faktor);
            RaisePropertyChanged(nameof(StylePosArrows));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper hlp = new LTXmlReaderHelper(reader);
            hlp.ReadDelayed("StylePosArrows", (ILinearStyle s) => m_stylePosArrows = s);
            hlp.ReadElements(null);
        }

        public void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper hlp = new LTXmlWriterHelper(writer);
            if (m_stylePosArrows != null)
                hlp.Write("StylePosArrows", m_stylePosArrows);
        }

        #endregion
    }

    /// <summary>
    /// Die Filter einer Diagrammanalyse. Ein Objekt ist gültig, wenn jeder Filter seinen Schlüssel enthält.
    /// </summary>
    public class DiagrammanalyseFilterCollection : Collection<IFilter>
    {
        internal event EventHandler Changed;

        /// <summary>
        /// Gibt an, ob für das Objekt mit dem Index ein Symbol gezeichnet wird: Der Schlüssel des Objekts
        /// (ObjectID) muss in allen Filtern enthalten sein. Objekte ohne Schlüssel sind ungültig,
        /// sobald ein Filter gesetzt ist.
        /// </summary>
        public bool IsValidForSymbol(RecordbasedAnalysis analysis, int objectIndex)
        {
            if (analysis == null)
                throw new ArgumentNullException(nameof(analysis));
            if (Count == 0)
                return true;
            object key = analysis.ObjectID(objectIndex);
            if (key == null)
                return false;
            foreach (IFilter filter in this)
            {
                if (filter != null && !filter.Contains(key))
                    return false;
            }
            return true;
        }

        protected override void InsertItem(int index, IFilter item)
        {
            base.InsertItem(index, item);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void SetItem(int index, IFilter item)
        {
            base.SetItem(index, item);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}

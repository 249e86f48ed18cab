/*
 * Holds the hatch settings of a multi-area fill: hatch width, hatch style and whether duplicates
 * are allowed. Each setter returns early on an unchanged value. Otherwise it raises
 * PropertyChanging, stores the value, then raises PropertyChanged. PreventChangeDuplicates can
 * lock Duplicates so that its setter ignores changes. ReadXml and WriteXml keep the three values
 * as attributes, and a missing attribute leaves the current field value.
 */
using System;
using BriveVik.Common.PropertyGrid;
using System.Drawing.Design;
using System.ComponentModel;
using BriveVik.Common.Controls.TypeEditors;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using BriveVik.Common.Xml;
using BriveVik.Drawing.Design;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Analysis.Mapbased
{
    [DefaultResourceClass(typeof(MapbasedAnalysis_Resources))]
    public class MultiFlaechenfarbungProperties
        : IXmlSerializable, IDisposable, INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region statischer Konstruktor
        static MultiFlaechenfarbungProperties()
        {
            // Registers the type with LtPropertySpecTypeDescriptionProvider once, before any
            // instance is created.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(MultiFlaechenfarbungProperties));
        }
        #endregion

        #region  IDisposable Members

        public void  Dispose()
        {
            // Clearing both events drops every subscriber, so changes made after Dispose notify no
            // one.
            PropertyChanging = null;
            PropertyChanged = null;
        }

        #endregion
        public int HatchWidth
        {
            get { return m_hatchWidth; }
            set
            {
                // Values below 1 throw before anything changes. For example, 0 throws, while 1 is
                // stored and raises both events.
                if (value < 1)
                    throw new ArgumentException(MapbasedAnalysis_Resources.WertMussGroesserOderGleich1Sein);
                if (m_hatchWidth == value)
                    return;
                RaisePropertyChanging("HatchWidth");
                m_hatchWidth = value;
                RaisePropertyChanged("HatchWidth");
            }
        }

      [CategoryResAttribute("Schraffur")]
      [LTPropertyResAttribute("Art", Order=10)]
      [Editor(typeof(WideHatchStyleEditor), typeof(LTTypeEditor))]
      [TypeConverter(typeof(ReadOnlyHatchStyleConverter))]
        public HatchStyle HatchStyle {
            get { return m_hatchStyle; }
            set
            {
                if (m_hatchStyle == value)
                    return;
                RaisePropertyChanging("HatchStyle");
                m_hatchStyle = value;
                RaisePropertyChanged("HatchStyle");
            }
        }

      #region INotifyPropertyChanging Members
      public event PropertyChangingEventHandler PropertyChanging;

      protected void RaisePropertyChanging(string propName)
      {
          // Raises only when there is at least one subscriber.
          if (PropertyChanging != null)
              PropertyChanging(this, new PropertyChangingEventArgs(propName));
      }
      #endregion

        public bool PreventChangeDuplicates { get; set; }

        public bool Duplicates
        {
            get { return m_bDuplicates; }
            set
            {
                if (m_bDuplicates == value)
                    return;
               // When locked, a differing value is ignored and no events are raised. This check
               // runs after the equality test.
               if (PreventChangeDuplicates)
                  return;
               RaisePropertyChanging("Duplicates");
                m_bDuplicates = value;
                RaisePropertyChanged("Duplicates");
            }
        }

      #region INotifyPropertyChanged Members
      public event PropertyChangedEventHandler PropertyChanged;
      protected void RaisePropertyChanged(string propName)
      {
          if (PropertyChanged != null)
              PropertyChanged(this, new PropertyChangedEventArgs(propName));
      }
      #endregion

      #region State
        /// <summary>
        /// Defaults that stay in effect when no XML attribute overrides them: width 5, backward
        /// diagonal hatch, duplicates allowed.
        /// </summary>
        private int m_hatchWidth = 5;
        private HatchStyle m_hatchStyle = HatchStyle.BackwardDiagonal;
        private bool m_bDuplicates = true;
        #endregion

        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
            // Fields are assigned directly, bypassing the setters. No change events fire, and
            // neither the width minimum nor PreventChangeDuplicates applies to loaded values.
            m_hatchWidth = h.GetAttribute<int>("HatchWidth", m_hatchWidth);
            m_hatchStyle = h.GetEnumValue<HatchStyle>("HatchStyle", m_hatchStyle);
            m_bDuplicates = h.GetAttribute("Duplicates", m_bDuplicates);
            h.ReadElements(null);
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
            // Uses the same three attribute names that ReadXml reads, so written values load back
            // into the same fields.
            h.WriteAttributeString("HatchWidth", m_hatchWidth);
            h.WriteEnumValue<HatchStyle>("HatchStyle", m_hatchStyle);
            h.WriteAttributeString("Duplicates", m_bDuplicates);
        }
        #endregion
    }
}

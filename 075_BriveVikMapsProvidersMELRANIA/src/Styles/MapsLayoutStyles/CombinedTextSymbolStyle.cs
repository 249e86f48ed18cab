/*
 * CombinedTextSymbolStyle presents a text style and a symbol style, built from an MTextdarstellung
 * and an MSymboldarstellung, as one style. The text and font come from the TextualStyle, while
 * Size and drawing come from the PunctiformStyle. Scaling goes to both parts. The scale range
 * covers both parts together and is read-only here. The unit is fixed at Pixel. In XML the two
 * parts are written as child elements, and ReadXml replaces them.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Drawing;
using BriveVik.BrinoVik;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.Renderer;
using BriveVik.Maps.Layout.Styles.SpecialSupports;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles
{
    internal class CombinedTextSymbolStyle : IStyle, IServiceProviderSite, ITextualStyle, IPunctiformStyle, IScaleDependentStyle
    {
        private IServiceProvider _sp;

        /// <summary>
        /// Created per instance, so a clone gets a different Guid.
        /// </summary>
        private readonly Guid guid = Guid.NewGuid();

        public CombinedTextSymbolStyle(MTextdarstellung td, MSymboldarstellung sd)
        {
            TextualStyle = new TextualStyle(td);
            PunctiformStyle = new PunctiformStyle(sd);
            // Name is copied once from the text part; later changes to either name do not affect
            // the other.
            Name = TextualStyle.Name;
        }

        public TextualStyle TextualStyle { get; internal set; }

        public PunctiformStyle PunctiformStyle { get; internal set; }

        public Brush Brush
        {
            get { return TextualStyle.Brush; }
        }

        public Font Font
        {
            get { return TextualStyle.Font; }
        }

        /// <summary>
        /// The returned renderer draws only the symbol part.
        /// </summary>
        public IPunctiformStyleRenderer CreateRenderer()
        {
            return new Renderer(this);
        }

        public string Name { get; set; }

        public Guid Guid
        {
            get { return guid; }
        }

        public void Scale(float fakX, float fakY)
        {
            TextualStyle.Scale(fakX, fakY);
            PunctiformStyle.Scale(fakX, fakY);
        }

        public Layout.Styles.Units Unit
        {
            get { return Layout.Styles.Units.Pixel; }
        }

        #region INotifyPropertyChange

        public event PropertyChangingEventHandler PropertyChanging;

        protected void RaisePropertyChanging(string propertyName)
        {
            if (PropertyChanging != null)
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region ICloneable

        public object Clone()
        {
            // The copy is rebuilt from the parts' darstellungen, so its Name goes back to the text
            // style's name and any Name set on this instance is not carried over.
            return new CombinedTextSymbolStyle(TextualStyle.Textdarstellung, PunctiformStyle.Symboldarstellung);
        }

        #endregion

        #region IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var reader2 = new LTXmlReaderHelper(reader);
            // The current parts are passed as the second argument of each Read. Name is neither
            // read nor written by this class's XML methods.
            reader2.ReadElements(null);
            TextualStyle = (TextualStyle)reader2.Read("TextualStyle", TextualStyle);
            PunctiformStyle = (PunctiformStyle)reader2.Read("PunctiformStyle", PunctiformStyle);
        }

        public void WriteXml(XmlWriter writer)
        {
            var writer2 = new LTXmlWriterHelper(writer);
            writer2.WriteBaseClass(null);
            writer2.Write("TextualStyle", TextualStyle, null);
            writer2.Write("PunctiformStyle", PunctiformStyle, null);
        }

        #endregion

        public float Size
        {
            get { return PunctiformStyle.Size; }
            set { PunctiformStyle.Size = value; }
        }

        #region IScaleDependentStyle

        public int ScaleDenominatorMin
        {
            get
            {
                int melraniaVal = TextualStyle.ScaleDenominatorMin;
                int intVal = PunctiformStyle.ScaleDenominatorMin;
                // The result is the lower of the two minimums. For example, text 1000..50000 and
                // symbol 500..25000 give a minimum of 500.
                return Math.Min(melraniaVal, intVal);
            }
            set
            {
                // The range is derived from the two parts and cannot be set here.
                throw new NotSupportedException();
            }
        }

        public int ScaleDenominatorMax
        {
            get
            {
                int melraniaVal = TextualStyle.ScaleDenominatorMax;
                int intVal = PunctiformStyle.ScaleDenominatorMax;
                // The same example gives a maximum of 50000, so the combined style is visible
                // wherever either part is.
                return Math.Max(melraniaVal, intVal);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        #region IServiceProviderSite

        IServiceProvider IServiceProviderSite.ServiceProvider
        {
            get { return _sp; }
            set { _sp = value; }
        }

        #endregion

        protected class Renderer : IPunctiformStyleRenderer
        {
            public Renderer(CombinedTextSymbolStyle ls)
            {
                Style = ls;
            }

            public CombinedTextSymbolStyle Style { get; set; }

            /// <summary>
            /// A new symbol renderer is created on every call from the current PunctiformStyle, so
            /// a part replaced by ReadXml is picked up.
            /// </summary>
            public void DrawSymbol(PunctiformStyleDrawArgs e)
            {
                IPunctiformStyleRenderer r = Style.PunctiformStyle.CreateRenderer();
                r.DrawSymbol(e);
            }
        }
    }
}

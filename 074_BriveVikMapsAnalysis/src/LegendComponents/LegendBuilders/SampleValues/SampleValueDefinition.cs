/*
 * Stores one sample value with its optional label, editable in the property grid and saved as XML.
 * The static constructor registers the type with the property description provider once, before
 * the first instance or static member is used. In XML the label is an attribute of the element,
 * and the value is a child "Value" element.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Serialization;
using BriveVik.Common.Xml;

using System;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.SampleValues
    {
    /// <summary>
    /// Stellt ein Werteentry + Bezeichnung dar.
    /// </summary>
    [DebuggerDisplay("Value={Value}, Label={Label}")]
    [DefaultResourceClass(typeof(LegendBuilders_Resources))]
    public class SampleValueDefinition : IXmlSerializable
        {
        static SampleValueDefinition()
            {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(SampleValueDefinition));
            }

        [LTPropertyRes("Value")]
        public IConvertible Value
            {
            get;
            set;
            }


        [LTPropertyRes("Label")]
        public string Label
            {
            get;
            set;
            }


        #region IXmlSerializable Member

        public System.Xml.Schema.XmlSchema GetSchema()
            {
            return null;
            }

        /// <summary>
        /// The Value callback is set up and the Label attribute is read while the reader is still
        /// on the start element, before ReadElements handles the children.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
            {
            var helper = new LTXmlReaderHelper(reader);
            helper.ReadDelayed<IConvertible>("Value", (_c) => Value = _c, null);
            this.Label = helper.GetAttribute("Label", Label);
            helper.ReadElements();
            }

        public void WriteXml(System.Xml.XmlWriter writer)
            {
            var helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("Label", Label);
            helper.WriteConvertible("Value", this.Value);
            }

        #endregion
        }
    }

/*
 * Defines a lightweight layer group on top of CompoundLayerBase. It registers its type with the
 * property-spec type description provider, sets a default caption and fixed description texts, and
 * supplies an icon built from a XAML resource. Its Z-order block is derived from its children
 * instead of using the base value, and XML reading and writing wrap the base implementations
 * through the helper classes.
 */
using System;
using System.Drawing;
using System.Xml;
using BriveVik.Drawing;
using BriveVik.Common.Xml;
using BriveVik.Common.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.WindowlessComponents.Special.Properties;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
    /// <summary>Ebenengruppe.</summary>
    [Ordereable, FixedLocation()]
    public class CompoundLayerLight : CompoundLayerBase, IIconProvider
    {
        static CompoundLayerLight()
        {
            // A static constructor runs once, before the type is first used, so the registration
            // happens only once.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(CompoundLayerLight));
        }

        /// <summary>Konstruktor der Klasse.</summary>
        public CompoundLayerLight()
        {
            this.Caption = Resources.CompoundLayerLight_Objekt_Defname;
        }

        protected override string GetObjectDescription()
        {
            return "Ebenengruppe";
        }

        protected override string GetObjectEditHints()
        {
            return "Stellt eine Gruppe dar, in der mehrere Ebenen gemeinsam angezeigt werden können.";
        }

        IImage IIconProvider.GetIcon(IconProviderArgs args)
        {
            return GetStaticIcon(args);
        }

        /// <summary>Liefert das gemeinsame Icon mit der GeoGruppe fest kodiert.</summary>
        /// <param name="args">Argumente für den Provider.</param>
        /// <returns>Das fertige Icon.</returns>
        public static IImage GetStaticIcon(IconProviderArgs args)
        {
            // The icon is keyed by UserContainer's full name rather than this type's name and
            // drawn from the group XAML at the requested size and back color.
            return IconHelper.GeticonFromXamlDef(typeof(UserContainer).FullName, Resources.GruppeXaml, args.Size, args.BackColor);
        }

        /// <summary>Liest das Xml des Objektes.</summary>
        /// <param name="reader">Der XmlReader.</param>
        public override void ReadXml(XmlReader reader)
        {            
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // base.ReadXml is CompoundLayerBase.ReadXml, which calls OnChildsChanged after
            // loading, so the geographic area is still informed of the loaded children.
            helper.ReadElements(base.ReadXml);
        }

        /// <summary>Schreibt den XML-Code des Objektes.</summary>
        /// <param name="writer">Der XmlWriter.</param>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteBaseClass(base.WriteXml);
        }

        protected override int InternalGetZOrderBlock()
        {
            // Int32.MaxValue marks that no child was seen; for example, children in blocks 2000
            // and 1200 give 1200.
            int min=Int32.MaxValue;

            foreach(WindowlessComponent item in this.Childs)
            {
                min = Math.Min(min, ZOrderHelper.GetZOrderBlock(item));
            }

            // With no children, min stays Int32.MaxValue and the base block 1500 is used; a child
            // that itself reports Int32.MaxValue also leads to this fallback.
            if(min!=Int32.MaxValue)
                return min;

            return base.InternalGetZOrderBlock();
        }
    }
}

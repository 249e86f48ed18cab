/*
 * Reads an obsolete XML form of line label settings (whether labels follow the line, vertical
 * position relative to it, and a minimum distance between repeated labels) and transfers them onto
 * StyleGeneratorDefaults. Only reading is supported; WriteXml throws. Apply turns the position
 * into a vertical alignment and the distance in kilometres into a repeat distance in map
 * coordinates.
 */
using System.Diagnostics;
using System.Xml;

using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.StyleSet;

#pragma warning disable 618 // is obsolete -> we do not care

namespace BriveVik.Maps.Providers.SHP.Layer.SpecialTextual.Legacy
{
    [System.Obsolete]
    class OldTextualStyleForLines
    : BriveVik.Maps.Layout.Styles.BasicTextualStyle2
    , ICanApplyToStyleGeneratorDefaults
    {
        /// <summary>
        /// Gibt an, ob ein aktuelles Label angeschmiegt werden soll oder, wenn es sich um ein Label an einer
        /// Linie handelt, ob das Label mit der Linie mitnorden soll
        /// </summary>
        public bool Anschmiegen { get; set; }

        #region Anchor LabelPos { get; set; }

        private static StringAlignment ConvertAnchorToStringAlignment(Anchor anchor)
        {
            // Above maps to Far and Below to Near; any other value, such as an integer outside
            // -1..1 cast to Anchor, throws.
            switch (anchor)
            {
                case Anchor.Above:
                    return StringAlignment.Far;
                case Anchor.On:
                    return StringAlignment.Center;
                case Anchor.Below:
                    return StringAlignment.Near;
                default:
                    throw new System.ArgumentOutOfRangeException("Unknown Anchor value: " + anchor.ToString());
            }

        }

        public enum Anchor : int
        {
            Above = 1,
            On = 0,
            Below = -1
        }

        public Anchor LabelPos { get; set; }

        #endregion Anchor LabelPos { get; set; }

        #region double NoDuplicatesWithinKm { get; set; }

        public double NoDuplicatesWithinKm { get; set; }

        #endregion double NoDuplicatesWithinKm { get; set; }

        public override void ReadXml(XmlReader reader)
        {
            Debug.Assert(reader.NodeType == XmlNodeType.Element);
            var helper = new LTXmlReaderHelper(reader);
            this.Anschmiegen = helper.GetAttribute("Anschmiegen", this.Anschmiegen);
            // This attribute is named NoDuplicatesWithin and falls back to 0, while the other two
            // fall back to the current property value.
            this.NoDuplicatesWithinKm = helper.GetAttribute("NoDuplicatesWithin", 0.0);
            this.LabelPos = helper.GetEnumValue<Anchor>("Anchor", this.LabelPos);

            // Child elements are passed to the base class reader.
            helper.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            throw new System.NotSupportedException();
        }

        public void Apply(StyleGeneratorDefaults styleGeneratorDefaults, double coordinatesPerMeter)
        {
            styleGeneratorDefaults.Anschmiegen = this.Anschmiegen;
            styleGeneratorDefaults.LabelVAlign = ConvertAnchorToStringAlignment(this.LabelPos);

            // Only metres-on-earth units are accepted; Anschmiegen and LabelVAlign have already
            // been set when this throws.
            if (styleGeneratorDefaults.Units != BriveVik.Maps.Layout.Styles.Units.MetersOnEarth)
                throw new System.NotImplementedException("958650897: Nur Units.MetersOnEarth unterstützt.");

            // Kilometres become metres and then map coordinates before MathEx.Glaetten is applied
            // with 5; for example, 2 km at 0.5 coordinates per metre gives 1000 going in.
            styleGeneratorDefaults.RepeatLabel = (float)System.MathEx.Glaetten(this.NoDuplicatesWithinKm * 1000 * coordinatesPerMeter, 5);
        }
    }
}
#pragma warning restore 618

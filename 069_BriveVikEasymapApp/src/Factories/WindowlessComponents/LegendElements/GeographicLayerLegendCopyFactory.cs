/*
 * Creates a geographic legend as a copy of a template legend. The copy uses the template's
 * provider layer, gets a clone of its builder made through XML serialization, and takes over its
 * headered grid settings after the application defaults.
 */
using BriveVik.Common.Xml;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
	public class GeographicLayerLegendCopyFactory : GeographicLayerLegendFactory
	{
		public GeographicLayerLegendCopyFactory(GeographicLegendComponent vorlage)
		{
			this.Vorlage = vorlage;
		}

		public GeographicLegendComponent Vorlage { get; private set; }


		public override object Create(WindowlessComponentFactory factory)
		{
			WindowlessComponent gl = Vorlage.LegendProvider as WindowlessComponent;
			// Without a provider component on the template, creation falls back to the base
			// factory's Create.
			if(gl == null) return base.Create(factory);

			LegendComponent c = this.CreateCore(factory, gl);
			c.LegendBuilder = SerializationBasedClone.CloneBySerialization(Vorlage.LegendBuilder as System.Xml.Serialization.IXmlSerializable, this.Document) as ILegendBuilder;

			return c;
		}


		protected override void InitWithAppDefaults(WindowlessComponent wc)
		{
			base.InitWithAppDefaults(wc);

			HeaderedGrid legende = wc as HeaderedGrid;

			if(legende != null && this.Vorlage != null)
			{
				// Runs after the base defaults, so the template's settings take precedence.
				legende.CopyHeaderedGridSettings(this.Vorlage);
			}
		}
	}
}

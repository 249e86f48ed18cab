using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace BriveVik.Maps.Providers.SHP
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
	[DebuggerNonUserCode]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					ResourceManager temp = new ResourceManager("BriveVik.Maps.Providers.SHP.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string AddColorRuleForElement => ResourceManager.GetString("AddColorRuleForElement", resourceCulture);

		internal static string AddColorRuleForElements => ResourceManager.GetString("AddColorRuleForElements", resourceCulture);

		internal static string AlleGebiete => ResourceManager.GetString("AlleGebiete", resourceCulture);

		internal static string ColorFromNames => ResourceManager.GetString("ColorFromNames", resourceCulture);

		internal static string ErrCreateProvider => ResourceManager.GetString("ErrCreateProvider", resourceCulture);

		internal static string ErrInvalidConnectionString => ResourceManager.GetString("ErrInvalidConnectionString", resourceCulture);

		internal static string ErrLayerNotFound => ResourceManager.GetString("ErrLayerNotFound", resourceCulture);

		internal static string ErrNoShpFiles => ResourceManager.GetString("ErrNoShpFiles", resourceCulture);

		internal static string ErrOpenShp => ResourceManager.GetString("ErrOpenShp", resourceCulture);

		internal static string ErrorMissingGeodata => ResourceManager.GetString("ErrorMissingGeodata", resourceCulture);

		internal static string GeklammertExpandieren => ResourceManager.GetString("GeklammertExpandieren", resourceCulture);

		internal static string GeoJSONFiles => ResourceManager.GetString("GeoJSONFiles", resourceCulture);

		internal static string GPKGDateien => ResourceManager.GetString("GPKGDateien", resourceCulture);

		internal static string Kartengrundlage => ResourceManager.GetString("Kartengrundlage", resourceCulture);

		internal static string KMLDateien => ResourceManager.GetString("KMLDateien", resourceCulture);

		internal static string NASDateien => ResourceManager.GetString("NASDateien", resourceCulture);

		internal static string ShapeDateien => ResourceManager.GetString("ShapeDateien", resourceCulture);

		internal static string StatusBuildAreaInformation => ResourceManager.GetString("StatusBuildAreaInformation", resourceCulture);

		internal static string StatusDetermineBorderInformation => ResourceManager.GetString("StatusDetermineBorderInformation", resourceCulture);

		internal static string StatusDetermineBorders => ResourceManager.GetString("StatusDetermineBorders", resourceCulture);

		internal static string StatusDeterminePolygons => ResourceManager.GetString("StatusDeterminePolygons", resourceCulture);

		internal static string TABDateien => ResourceManager.GetString("TABDateien", resourceCulture);

		internal static string TopoJSONDateien => ResourceManager.GetString("TopoJSONDateien", resourceCulture);

		internal static string VRTDateien => ResourceManager.GetString("VRTDateien", resourceCulture);
	}
}

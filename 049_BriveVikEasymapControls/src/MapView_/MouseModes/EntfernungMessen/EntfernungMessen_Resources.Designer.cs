using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace BriveVik.Easymap.Controls.MapView_.MouseModes.EntfernungMessen
{
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCode]
	internal class EntfernungMessen_Resources
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal EntfernungMessen_Resources() { }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new ResourceManager("BriveVik.Easymap.Controls.MapView_.MouseModes.EntfernungMessen.EntfernungMessen_Resources", typeof(EntfernungMessen_Resources).Assembly);
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get => resourceCulture;
			set => resourceCulture = value;
		}

		internal static string Dauer => ResourceManager.GetString("Dauer", resourceCulture);

		internal static string Routenberechnung => ResourceManager.GetString("Routenberechnung", resourceCulture);

		internal static string Verkehrsmittel => ResourceManager.GetString("Verkehrsmittel", resourceCulture);
	}
}

namespace BriveVik.Maps.Analysis.Common.Editors
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class Editors_Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal Editors_Resources()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Maps.Analysis.Common.Editors.Editors_Resources", typeof(Editors_Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static string Berechnung
		{
			get
			{
				return ResourceManager.GetString("Berechnung", resourceCulture);
			}
		}

		internal static string Darstellung
		{
			get
			{
				return ResourceManager.GetString("Darstellung", resourceCulture);
			}
		}

		internal static string Entfernung
		{
			get
			{
				return ResourceManager.GetString("Entfernung", resourceCulture);
			}
		}

		internal static string Fahrzeit
		{
			get
			{
				return ResourceManager.GetString("Fahrzeit", resourceCulture);
			}
		}

		internal static string Farbe
		{
			get
			{
				return ResourceManager.GetString("Farbe", resourceCulture);
			}
		}

		internal static string FmtOutOfRangeShowMax
		{
			get
			{
				return ResourceManager.GetString("FmtOutOfRangeShowMax", resourceCulture);
			}
		}

		internal static string Groesse
		{
			get
			{
				return ResourceManager.GetString("Groesse", resourceCulture);
			}
		}

		internal static string Groessenverlauf
		{
			get
			{
				return ResourceManager.GetString("Groessenverlauf", resourceCulture);
			}
		}

		internal static string Linienbreite
		{
			get
			{
				return ResourceManager.GetString("Linienbreite", resourceCulture);
			}
		}

		internal static string PlaceholderErrorColumn
		{
			get
			{
				return ResourceManager.GetString("PlaceholderErrorColumn", resourceCulture);
			}
		}

		internal static string Restklasse
		{
			get
			{
				return ResourceManager.GetString("Restklasse", resourceCulture);
			}
		}

		internal static string RoutingMode
		{
			get
			{
				return ResourceManager.GetString("RoutingMode", resourceCulture);
			}
		}

		internal static string RoutingModes_Fastest
		{
			get
			{
				return ResourceManager.GetString("RoutingModes_Fastest", resourceCulture);
			}
		}

		internal static string RoutingModes_Linear
		{
			get
			{
				return ResourceManager.GetString("RoutingModes_Linear", resourceCulture);
			}
		}

		internal static string RoutingModes_Shortest
		{
			get
			{
				return ResourceManager.GetString("RoutingModes_Shortest", resourceCulture);
			}
		}

		internal static string Strichlierung
		{
			get
			{
				return ResourceManager.GetString("Strichlierung", resourceCulture);
			}
		}

		internal static string Symbol
		{
			get
			{
				return ResourceManager.GetString("Symbol", resourceCulture);
			}
		}

		internal static string TransportMode
		{
			get
			{
				return ResourceManager.GetString("TransportMode", resourceCulture);
			}
		}
	}
}

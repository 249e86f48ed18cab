using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

#pragma warning disable 1591

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
	internal class Reporting_Resources
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal Reporting_Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(Reporting_Resources.resourceMan, null))
				{
					ResourceManager temp = new ResourceManager("BriveVik.WindowlessComponents.Special.Predefined.Reporting.Reporting_Resources", typeof(Reporting_Resources).Assembly);
					Reporting_Resources.resourceMan = temp;
				}
				return Reporting_Resources.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return Reporting_Resources.resourceCulture;
			}
			set
			{
				Reporting_Resources.resourceCulture = value;
			}
		}

		internal static string Ausblenden
		{
			get
			{
				return Reporting_Resources.ResourceManager.GetString("Ausblenden", Reporting_Resources.resourceCulture);
			}
		}

		internal static string Blatt
		{
			get
			{
				return Reporting_Resources.ResourceManager.GetString("Blatt", Reporting_Resources.resourceCulture);
			}
		}

		internal static string Einheit
		{
			get
			{
				return Reporting_Resources.ResourceManager.GetString("Einheit", Reporting_Resources.resourceCulture);
			}
		}

		internal static string GleicherMassstabFuerAlleBlaetter
		{
			get
			{
				return Reporting_Resources.ResourceManager.GetString("GleicherMassstabFuerAlleBlaetter", Reporting_Resources.resourceCulture);
			}
		}

		internal static string Kilometer
		{
			get
			{
				return Reporting_Resources.ResourceManager.GetString("Kilometer", Reporting_Resources.resourceCulture);
			}
		}

		internal static string Massstab
		{
			get
			{
				return Reporting_Resources.ResourceManager.GetString("Massstab", Reporting_Resources.resourceCulture);
			}
		}

		internal static string MaximalerMassstabFuerJedesBlatt
		{
			get
			{
				return Reporting_Resources.ResourceManager.GetString("MaximalerMassstabFuerJedesBlatt", Reporting_Resources.resourceCulture);
			}
		}

		internal static string Meter
		{
			get
			{
				return Reporting_Resources.ResourceManager.GetString("Meter", Reporting_Resources.resourceCulture);
			}
		}

		internal static string Objekt
		{
			get
			{
				return Reporting_Resources.ResourceManager.GetString("Objekt", Reporting_Resources.resourceCulture);
			}
		}

		internal static string Prozent
		{
			get
			{
				return Reporting_Resources.ResourceManager.GetString("Prozent", Reporting_Resources.resourceCulture);
			}
		}

		internal static string Randzugabe
		{
			get
			{
				return Reporting_Resources.ResourceManager.GetString("Randzugabe", Reporting_Resources.resourceCulture);
			}
		}

		internal static string Report
		{
			get
			{
				return Reporting_Resources.ResourceManager.GetString("Report", Reporting_Resources.resourceCulture);
			}
		}

		internal static string ReportBasisEigenschaften
		{
			get
			{
				return Reporting_Resources.ResourceManager.GetString("ReportBasisEigenschaften", Reporting_Resources.resourceCulture);
			}
		}

		internal static string TeilweiseZeigen
		{
			get
			{
				return Reporting_Resources.ResourceManager.GetString("TeilweiseZeigen", Reporting_Resources.resourceCulture);
			}
		}

		internal static string Umgebung
		{
			get
			{
				return Reporting_Resources.ResourceManager.GetString("Umgebung", Reporting_Resources.resourceCulture);
			}
		}

		internal static string Wert
		{
			get
			{
				return Reporting_Resources.ResourceManager.GetString("Wert", Reporting_Resources.resourceCulture);
			}
		}

		internal static string Zeigen
		{
			get
			{
				return Reporting_Resources.ResourceManager.GetString("Zeigen", Reporting_Resources.resourceCulture);
			}
		}

		internal static string ZoomNachInseldarstellung
		{
			get
			{
				return Reporting_Resources.ResourceManager.GetString("ZoomNachInseldarstellung", Reporting_Resources.resourceCulture);
			}
		}
	}
}

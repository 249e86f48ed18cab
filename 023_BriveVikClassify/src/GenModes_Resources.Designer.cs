namespace BriveVik.Classify
{
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCode]
	internal class GenModes_Resources
	{
		private static System.Resources.ResourceManager resourceMan;
		private static System.Globalization.CultureInfo resourceCulture;

		internal GenModes_Resources()
		{
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					var temp = new System.Resources.ResourceManager("BriveVik.Classify.GenModes_Resources", typeof(GenModes_Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string Aequidistant
		{
			get { return ResourceManager.GetString("Aequidistant", resourceCulture); }
		}

		internal static string Aequidistant_Tipp
		{
			get { return ResourceManager.GetString("Aequidistant_Tipp", resourceCulture); }
		}

		internal static string Benutzerdefiniert
		{
			get { return ResourceManager.GetString("Benutzerdefiniert", resourceCulture); }
		}

		internal static string Direkt
		{
			get { return ResourceManager.GetString("Direkt", resourceCulture); }
		}

		internal static string Durchschnitt
		{
			get { return ResourceManager.GetString("Durchschnitt", resourceCulture); }
		}

		internal static string Gauss
		{
			get { return ResourceManager.GetString("Gauss", resourceCulture); }
		}

		internal static string Gauss_Tipp
		{
			get { return ResourceManager.GetString("Gauss_Tipp", resourceCulture); }
		}

		internal static string Gleichverteilt
		{
			get { return ResourceManager.GetString("Gleichverteilt", resourceCulture); }
		}

		internal static string Gleichverteilt_Tipp
		{
			get { return ResourceManager.GetString("Gleichverteilt_Tipp", resourceCulture); }
		}

		internal static string Merkmal
		{
			get { return ResourceManager.GetString("Merkmal", resourceCulture); }
		}

		internal static string Merkmal_Tipp
		{
			get { return ResourceManager.GetString("Merkmal_Tipp", resourceCulture); }
		}

		internal static string Mittelwert
		{
			get { return ResourceManager.GetString("Mittelwert", resourceCulture); }
		}

		internal static string Mittelwert_Tipp
		{
			get { return ResourceManager.GetString("Mittelwert_Tipp", resourceCulture); }
		}

		internal static string Stufenlos
		{
			get { return ResourceManager.GetString("Stufenlos", resourceCulture); }
		}

		internal static string StufenlosLinearInterpoliert
		{
			get { return ResourceManager.GetString("StufenlosLinearInterpoliert", resourceCulture); }
		}

		internal static string StufenlosQuadratischInterpoliert
		{
			get { return ResourceManager.GetString("StufenlosQuadratischInterpoliert", resourceCulture); }
		}

		internal static string Summengleich
		{
			get { return ResourceManager.GetString("Summengleich", resourceCulture); }
		}

		internal static string Summengleich_Tipp
		{
			get { return ResourceManager.GetString("Summengleich_Tipp", resourceCulture); }
		}
	}
}

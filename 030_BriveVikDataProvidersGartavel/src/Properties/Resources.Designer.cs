namespace BriveVik.Data.Providers.Gartavel.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new global::System.Resources.ResourceManager("BriveVik.Data.Providers.Gartavel.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get => resourceCulture;
			set => resourceCulture = value;
		}

		internal static string Address => ResourceManager.GetString("Address", resourceCulture);
		internal static string Addresses => ResourceManager.GetString("Addresses", resourceCulture);
		internal static string Api_Url => ResourceManager.GetString("Api Url", resourceCulture);
		internal static string Auswahl => ResourceManager.GetString("Auswahl", resourceCulture);
		internal static string Bezeichnung => ResourceManager.GetString("Bezeichnung", resourceCulture);
		internal static string CaptionDialog => ResourceManager.GetString("CaptionDialog", resourceCulture);
		internal static string CartID => ResourceManager.GetString("CartID", resourceCulture);
		internal static string Cat_Allgemein => ResourceManager.GetString("Cat_Allgemein", resourceCulture);
		internal static string Category => ResourceManager.GetString("Category", resourceCulture);
		internal static string CommandImportB2BSelectCaption => ResourceManager.GetString("CommandImportB2BSelectCaption", resourceCulture);
		internal static string CommandStartB2BSelect_Hdr_KeineDatenauswahl => ResourceManager.GetString("CommandStartB2BSelect_Hdr_KeineDatenauswahl", resourceCulture);
		internal static string CommandStartB2BSelect_Opt_Abbrechen => ResourceManager.GetString("CommandStartB2BSelect_Opt_Abbrechen", resourceCulture);
		internal static string CommandStartB2BSelect_Opt_Fortfahren => ResourceManager.GetString("CommandStartB2BSelect_Opt_Fortfahren", resourceCulture);
		internal static string CommandStartB2BSelectCaption => ResourceManager.GetString("CommandStartB2BSelectCaption", resourceCulture);
		internal static string Credits => ResourceManager.GetString("Credits", resourceCulture);
		internal static string DataApiDescription => ResourceManager.GetString("DataApiDescription", resourceCulture);
		internal static string DataApiTitle => ResourceManager.GetString("DataApiTitle", resourceCulture);
		internal static string Debug => ResourceManager.GetString("Debug", resourceCulture);
		internal static string DetailsDialog => ResourceManager.GetString("DetailsDialog", resourceCulture);
		internal static string Entry_Url => ResourceManager.GetString("Entry Url", resourceCulture);
		internal static string ErrorTips => ResourceManager.GetString("ErrorTips", resourceCulture);
		internal static string Filter => ResourceManager.GetString("Filter", resourceCulture);
		internal static string FrageDatenImportieren => ResourceManager.GetString("FrageDatenImportieren", resourceCulture);
		internal static string Icon => ResourceManager.GetString("Icon", resourceCulture);
		internal static string icon_plus => ResourceManager.GetString("icon_plus", resourceCulture);
		internal static string icon_shop => ResourceManager.GetString("icon_shop", resourceCulture);
		internal static string Name => ResourceManager.GetString("Name", resourceCulture);
		internal static string Nochmal => ResourceManager.GetString("Nochmal", resourceCulture);
		internal static string NoCredits => ResourceManager.GetString("NoCredits", resourceCulture);
		internal static string NoData => ResourceManager.GetString("NoData", resourceCulture);
		internal static string OData1 => ResourceManager.GetString("OData1", resourceCulture);
		internal static string Primaerschlüssel => ResourceManager.GetString("Primaerschlüssel", resourceCulture);
		internal static string Rows => ResourceManager.GetString("Rows", resourceCulture);
		internal static string SavedQueries => ResourceManager.GetString("SavedQueries", resourceCulture);
		internal static string Columns => ResourceManager.GetString("Columns", resourceCulture);
		internal static string SelectionID => ResourceManager.GetString("SelectionID", resourceCulture);
		internal static string Waiting => ResourceManager.GetString("Waiting", resourceCulture);
		internal static string WarningCredits => ResourceManager.GetString("WarningCredits", resourceCulture);
	}
}

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents {
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class ControlUI_WindowlessComponents_Resources {

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal ControlUI_WindowlessComponents_Resources() {
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if(object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.ControlUI.WindowlessComponents.ControlUI_WindowlessComponents_Resources", typeof(ControlUI_WindowlessComponents_Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}

		internal static string AlleEbenenEinpassen => ResourceManager.GetString("AlleEbenenEinpassen", resourceCulture);

		internal static string Cat_Date => ResourceManager.GetString("Cat_Date", resourceCulture);

		internal static string Close => ResourceManager.GetString("Close", resourceCulture);

		internal static string CloseTable => ResourceManager.GetString("CloseTable", resourceCulture);

		internal static string ErrorInsertObject => ResourceManager.GetString("ErrorInsertObject", resourceCulture);

		internal static string ErrorLayoutInsert => ResourceManager.GetString("ErrorLayoutInsert", resourceCulture);

		internal static string GroesseDenEbenenAnpassen => ResourceManager.GetString("GroesseDenEbenenAnpassen", resourceCulture);

		internal static string IgnoreFilter => ResourceManager.GetString("IgnoreFilter", resourceCulture);

		internal static string Kartengroesse => ResourceManager.GetString("Kartengroesse", resourceCulture);

		internal static string KartengrundlagenWechseln => ResourceManager.GetString("KartengrundlagenWechseln", resourceCulture);

		internal static string LayoutInsert => ResourceManager.GetString("LayoutInsert", resourceCulture);

		internal static string LayoutKopieren => ResourceManager.GetString("LayoutKopieren", resourceCulture);
		internal static string LegendenbeschreibungExportieren => ResourceManager.GetString("LegendenbeschreibungExportieren", resourceCulture);
		internal static string LegendenbeschreibungFilter => ResourceManager.GetString("LegendenbeschreibungFilter", resourceCulture);

		internal static string Maximieren => ResourceManager.GetString("Maximieren", resourceCulture);

		internal static string NoObjectAvailable => ResourceManager.GetString("NoObjectAvailable", resourceCulture);

		internal static string Open => ResourceManager.GetString("Open", resourceCulture);

		internal static string OpenTable => ResourceManager.GetString("OpenTable", resourceCulture);

		internal static string P_FontName => ResourceManager.GetString("P_FontName", resourceCulture);

		internal static string P_FontName_Description => ResourceManager.GetString("P_FontName_Description", resourceCulture);

		internal static string P_Now => ResourceManager.GetString("P_Now", resourceCulture);

		internal static string P_Now_Description => ResourceManager.GetString("P_Now_Description", resourceCulture);

		internal static string P_Sheet => ResourceManager.GetString("P_Sheet", resourceCulture);

		internal static string P_TextElement => ResourceManager.GetString("P_TextElement", resourceCulture);

		internal static string Suchen => ResourceManager.GetString("Suchen", resourceCulture);

		internal static string TabelleUndKarteKoppeln => ResourceManager.GetString("TabelleUndKarteKoppeln", resourceCulture);

		internal static string Umprojizieren => ResourceManager.GetString("Umprojizieren", resourceCulture);

		internal static string Umwandeln => ResourceManager.GetString("Umwandeln", resourceCulture);

		internal static string UndoUpdateSignatureScale => ResourceManager.GetString("UndoUpdateSignatureScale", resourceCulture);
	}
}

/*
 * Gives access to a single ResourceManager over the resource set
 * "BriveVik.Easymap.App.Analysen.XmlDefs.Analysis_Defs_Resources" in this class's assembly. The
 * manager is created on the first read of ResourceManager and reused afterwards.
 */
namespace BriveVik.Easymap.App.Analysen.XmlDefs
{
	///<summary>
	///Ressourcenklasse der Texte in Analysis_Defs.xml (RES:Schlüssel ohne Klassenangabe).
	///</summary>
	internal class Analysis_Defs_Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal Analysis_Defs_Resources()
		{
		}

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.Analysen.XmlDefs.Analysis_Defs_Resources", typeof(Analysis_Defs_Resources).Assembly);
				}
				return resourceMan;
			}
		}
	}
}

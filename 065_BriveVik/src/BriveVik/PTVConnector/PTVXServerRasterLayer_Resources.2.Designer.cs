using System.Text;

namespace BriveVik.PTVConnector
{
	/// <summary>
	///  Strongly typed accessor to the resources (created by ResXFileCodeGenerator)
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class PTVXServerRasterLayer_Resources
	{
		#region Static Accessor Class Code

		private static System.Resources.ResourceManager resourceMan;
		private static System.Globalization.CultureInfo resourceCulture;

		internal PTVXServerRasterLayer_Resources()
		{
		}
		/// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					System.Resources.ResourceManager temp = new System.Resources.ResourceManager("BriveVik.PTVConnector.PTVXServerRasterLayer_Resources", typeof(PTVXServerRasterLayer_Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		///   Overrides the current thread's CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture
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
		#endregion

		internal static string Allgemein
		{
			get
			{
				return ResourceManager.GetString("Allgemein", resourceCulture);
			}
		}

		internal static string StrassennetzPTVXMapServer
		{
			get
			{
				return ResourceManager.GetString("StrassennetzPTVXMapServer", resourceCulture);
			}
		}

		internal static string URLDesXMapServer
		{
			get
			{
				return ResourceManager.GetString("URLDesXMapServer", resourceCulture);
			}
		}
	}
}

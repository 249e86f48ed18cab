/*
 * Abstract base for map browsers: subclasses supply BrowseAsync, and Dispose is an overridable
 * no-op.
 */
using System.Threading.Tasks;
using BriveVik.BrinoVik;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Browsing
{
	abstract class BaseBrowser : IPhysicalMapBrowser
	{
		protected BaseBrowser()
		{
		}

		public abstract Task BrowseAsync(string path, IBrowseContext browseContext);

		public virtual void Dispose()
		{
			
		}
	}
}

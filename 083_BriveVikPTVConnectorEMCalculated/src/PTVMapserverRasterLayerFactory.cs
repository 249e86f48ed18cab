using System.Collections;
using BriveVik.Common.Strings;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.App.Factories.WindowlessComponents;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;

namespace BriveVik.PTVConnector.EM
{
	/// <summary>
	/// Inserts a PTV map server street map into a map. The map comes from the connection string
	/// ("Provider=PTV;DSN=&lt;map.ini&gt;"): its DSN becomes the layer's DataDictionary.
	/// </summary>
	public class PTVMapserverRasterLayerFactory : RasterLayerFactory<PTVMapserverRasterLayer, BaseRasterLayerUI>, IPhysicalMapConnectionString
	{
		public string ConnectionString { get; set; }

		public override object Create(WindowlessComponentFactory factory)
		{
			PTVMapserverRasterLayer layer = base.Create(factory) as PTVMapserverRasterLayer;
			if (layer != null && !string.IsNullOrEmpty(ConnectionString))
			{
				Hashtable args = ArgumentParser.Parse(ConnectionString);
				// Without a DSN the layer keeps the provider's default map.
				if (args != null && args.ContainsKey("DSN"))
				{
					layer.DataDictionary = args["DSN"].ToString();
				}
			}
			return layer;
		}

		protected override void InitWithAppDefaults(WindowlessComponent wc)
		{
			base.InitWithAppDefaults(wc);

			PTVMapserverRasterLayer rl = wc as PTVMapserverRasterLayer;
			if (rl != null)
			{
				// The street map covers the whole map and lies beneath its other layers.
				rl.FillGeographicArea = true;

				rl.Parent.Childs.MoveToBegin(rl);
			}
		}
	}
}

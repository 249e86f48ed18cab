namespace BriveVik.Maps.Providers.SHP.Physical
{
	/// <summary>
	///		Ein Store für hier verwendbare tab-Dateien für den IOC-Container.
	///		Nur Cosmos.
	/// </summary>
	public class TabPhysicalMapCosmosOnly : TabPhysicalMap
	{
		protected override bool AllowFile(string filename)
		{
			// Only file names containing COSMOS, in any case, get past here. A null name falls
			// through to the base rule.
			if (null != filename && !filename.ToUpperInvariant().Contains("COSMOS"))
				return false;

			return base.AllowFile(filename);
		}
	}
}

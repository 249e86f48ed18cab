using System;

namespace BriveVik.Maps.Providers
{
	public static class GeographicStructureExtensionMethods
	{
		public static string GetFormattedElementName(this IGeographicStructure gs, object key)
		{
			// Produces the singular entity name followed by the key, separated by one space.
			return String.Format("{0} {1}", gs.GetEntityName(EntityNameArgs.Singular), key);
		}

		/// <summary>
		/// Short description of the structure for trace messages: its entity name and its type.
		/// </summary>
		public static string Info(this IGeographicStructure gs)
		{
			if (gs == null)
				return "null";
			return String.Format("{0} ({1})", gs.GetEntityName(EntityNameArgs.Singular), gs.GetType().Name);
		}
	}
}

/*
 * Copies every key/value entry of src into dst. A key already present in dst makes Add throw.
 */
using System.Data;

namespace BriveVik.Data.Internals
{
	public static class PropertyCollectionCopier
	{
		public static void CopyProperties(PropertyCollection dst, PropertyCollection src)
		{
			foreach (object key in src.Keys)
			{
				dst.Add( key, src[key] );
			}
		}
	}
}

/*
 * Finds the ToolStrip holding an item by climbing OwnerItem links to the topmost item, then
 * returning its Owner, or its current parent when it has none.
 */
using System;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.UIElements;


namespace System.Windows.Forms
{	
	[Obsolete("Bitte nach Aufsplittung der Command-Klasse (Auslagerung Toolstrip-Member) entfernen!")]
	internal static class CommandToolstripExtensions
	{
		public static ToolStrip GetToolStrip(this ToolStripItem itm)
		{
			// A null item returns null.
			while(itm != null)
			{
				if(itm.OwnerItem != null)
				{
					itm = itm.OwnerItem;
				}
				else
				{
					if(itm.Owner != null)
					{
						return itm.Owner;
					}
					else if(itm.OwnerItem == null)
					{
						return itm.GetCurrentParent();
					}
				}
			}
			return null;
		}
	}
}

/*
 * Requires a non-null component at construction, though the public setter takes later replacements
 * without that check; AllowUI starts as true.
 */
using System;

namespace BriveVik.Common.ComponentModel.Services
{
	public class DeleteComponentArgs
	{
		public DeleteComponentArgs(ILTComponent componentForDelete)
		{
			if (componentForDelete == null)
			{
				throw new ArgumentNullException(nameof(componentForDelete));
			}
			ComponentForDelete = componentForDelete;
		}

		public ILTComponent ComponentForDelete { get; set; }
		public bool AllowUI { get; set; } = true;
	}
}

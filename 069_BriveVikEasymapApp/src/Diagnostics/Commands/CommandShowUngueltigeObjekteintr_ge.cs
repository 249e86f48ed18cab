/*
 * Lists mismatches between the document's running object table and its manager containers, using
 * the base class's running-object display. GetRunningObjects makes two passes. The first collects
 * running objects that no manager holds. The second collects components that a manager holds but
 * the running table lacks. GetObjectCollections yields the eight managers lazily and is evaluated
 * again on every call, so the membership test walks all managers anew for each running object.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;
using BriveVik.Undo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO.Ports;
using System.IO.Compression;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using System.Windows;
using BriveVik.Easymap.App.Diagnostics.Commands.Forms;
using BriveVik.Easymap.App.Factories.Kopieren;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Melrania.Customizing;
using BriveVik.GeocoderService.Models.Common.Transportation;
using BriveVik.Services.GeoJson;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using C1.Win.C1FlexGrid;
namespace BriveVik.Easymap.App.Diagnostics.Commands
{
	internal class CommandShowUngueltigeObjekteinträge : CommandShowRunningObjects
	{
		#region construction
		public CommandShowUngueltigeObjekteinträge()
			: base("CommandShowUngueltigeObjekteinträge", "Differenzen RunningObjetTable/Manager anzeigen")
		{
			IconProvider = new StaticImageIconProvider(BriveVik.Drawing.SystemIcons.Warning.ToBitmap());
		}
		#endregion
		#region private methods
		/// <summary>
		/// Fixed order of the managers checked; an item found in any one of them counts as
		/// registered.
		/// </summary>
		private IEnumerable<LTContainer> GetObjectCollections()
		{
			yield return Document.DataManager;
			yield return Document.ViewManager;
			yield return Document.NodeManager;
			yield return Document.AnalysisManager;
			yield return Document.ReportsManager;
			yield return Document.ControlUIManager;
			yield return Document.DataBindingManager;
			yield return Document.AggregationStructureManager;
		}
		/// <summary>
		/// Linear search through each manager's Items that stops at the first hit; it returns false
		/// only after all eight managers were checked.
		/// </summary>
		private bool ContainedInSomeCollection(ILTComponent c)
		{
			foreach (LTContainer container in GetObjectCollections())
			{
				if (container.Items.Contains(c))
				{
					return true;
				}
			}
			return false;
		}
		#endregion
		#region CommandShowRunningObjects overrides
		protected override object GetRunningObjects()
		{
			var l = new List<_RunningObject>();
			// One counter shared by both passes, so numbering continues. For example, three
			// orphans in the table get 1 to 3, and the first unregistered manager item gets 4.
			int index = 0;

			foreach (var ro in Document.RunningObjectTable)
			{
				if (!ContainedInSomeCollection(ro))
				{
					l.Add(CreateRunningObject(ro, ++index));
				}
			}
			foreach (var container in GetObjectCollections())
			{
				foreach (var o in container.Items)
				{
					// Items are untyped here; anything that is not an ILTComponent is skipped and
					// never compared against the running table.
					var c = o as ILTComponent;
					if (c != null)
					{
						if (!Document.RunningObjectTable.Contains(c))
						{
							l.Add(CreateRunningObject(c, ++index));
						}
					}
				}
			}
			// An empty list means the table and the managers agree.
			return l;
		}
		#endregion
	}
}

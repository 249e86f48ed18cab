using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using BriveVik.Common.Controls.UIElements;

namespace BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals
{
	/// <summary>
	/// UITypeEditor für SettingsGridItem
	/// </summary>
	class SettingsGridItemCollectionEditor : CollectionEditor
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public SettingsGridItemCollectionEditor() : base(typeof(SettingsGridItemCollection))
		{
		}

		/// <summary>
		/// Zugriff auf Kontextinhalte
		/// </summary>
		private SettingsGridItemCollection SettingsGridItems
		{
			get
			{
				// Read on every access from the context's property; null when the value is not a
				// SettingsGridItemCollection.
				return this.Context.PropertyDescriptor.GetValue(this.Context.Instance) as SettingsGridItemCollection;
			}
		}

		///	<summary>
		/// Einträge dürfen immer entfernt werden
		///	</summary>
		protected override bool CanRemoveInstance(object value)
		{
			return true;
		}

		/// <summary>
		/// Liefert alle Controls rekursiv
		/// </summary>
		/// <param name="controls">Controls</param>
		private static IEnumerable<Control> GetRecursive(Control.ControlCollection controls)
		{
			// Depth-first: each control is yielded before its children.
			foreach (Control ctrl in controls)
			{
				yield return ctrl;
				foreach (var c in GetRecursive(ctrl.Controls))
				{
					yield return c;
				}
			}
		}

		/// <summary>
		/// Die Types, welche unterstützt werden
		/// </summary>
		/// <returns>Types</returns>
		protected override Type[] CreateNewItemTypes()
		{
			// The order here is the order of types offered for new items.
			return new Type[] { typeof(SettingsGridItem), typeof(SettingsGridComboboxItem), typeof(SettingsGridCountItem), typeof(SettingsGridCategoryItem) };
		}

		/// <summary>
		/// Item killen
		/// </summary>
		/// <param name="instance">Item</param>
		protected override void DestroyInstance(object instance)
		{
			var instanceSgi = instance as SettingsGridItem;
			if (instanceSgi != null)
			{
				// The item is removed from the grid's collection before the base destroys it.
				this.SettingsGridItems.Remove(instanceSgi);
			}
			base.DestroyInstance(instance);
		}

		/// <summary>
		/// Item erstellen
		/// </summary>
		/// <param name="itemType">Type des Items</param>
		/// <returns>Item</returns>
		protected override object CreateInstance(Type itemType)
		{
			// True allows types with a non-public parameterless constructor.
			var tmpSetting = Activator.CreateInstance(itemType, true);
			IComponent tmpAsComponent = tmpSetting as IComponent;
			if (tmpAsComponent != null)
			{
				IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
				if (host != null)
				{
					// Components are added to the designer container so the designer tracks them;
					// without a host they stay unsited.
					host.Container.Add(tmpAsComponent);
				}
			}
			return tmpSetting;
		}
	}
}

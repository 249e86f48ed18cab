using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BriveVik.Common.Controls.TypeEditors
{
	using PropertyGrid = System.Windows.Forms.PropertyGrid;

	/// <summary>
	/// collection editor that only allows editing the existing items
	/// </summary>
	public class EditOnlyCollectionEditor : System.ComponentModel.Design.CollectionEditor
	{
		#region Methods
		/// <summary>
		/// constructor
		/// </summary>
		public EditOnlyCollectionEditor() : base(null)
		{
		}
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="t">the collection type</param>
		public EditOnlyCollectionEditor(Type t) : base(t)
		{
		}
		#endregion

		#region Methoden der Basisklasse überschreiben
		/// <summary>
		/// items can not be removed
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		protected override bool CanRemoveInstance(object value)
		{
			// Returning false disables removing items.
			return false;
		}

		/// <summary>
		/// no new item types
		/// </summary>
		/// <returns></returns>
		protected override Type[] CreateNewItemTypes()
		{
			// An empty type list means no new items can be added.
			return new Type[0];
		}

		/// <summary>
		/// creates the collection form
		/// </summary>
		/// <returns></returns>
		protected override System.ComponentModel.Design.CollectionEditor.CollectionForm CreateCollectionForm()
		{
			System.ComponentModel.Design.CollectionEditor.CollectionForm collectionForm = base.CreateCollectionForm();

			// The standard form's controls are adjusted after it is built, since the base editor
			// gives no other way to change them.
			foreach (Control ctl in collectionForm.GetControlsRecursive())
			{
				PropertyGrid propertyGrid = ctl as PropertyGrid;
				if (propertyGrid != null)
				{
					InitPropertyGrid(propertyGrid);
				}

				Button button = ctl as Button;
				if (button != null)
				{
					// Every button on the form is hidden, including add, remove, move, OK and
					// Cancel.
					button.Visible = false;
				}

				Label label = ctl as Label;
				// The label is matched by its control name in the standard form; if that name
				// changes, the header is no longer replaced.
				if (label != null && label.Name == "membersLabel")
				{
					label.Text = GetListHeaderText();
				}
			}
			collectionForm.Text = GetTitle();
			collectionForm.HelpButton = false;
			return collectionForm;
		}
		#endregion

		#region Überschreibbare Members
		/// <summary>
		/// initializes the property grid
		/// </summary>
		/// <param name="propertyGrid"></param>
		protected virtual void InitPropertyGrid(PropertyGrid propertyGrid)
		{
			propertyGrid.PropertySort = PropertySort.NoSort;
			propertyGrid.ToolbarVisible = false;
		}

		/// <summary>
		/// gets the list header text
		/// </summary>
		/// <returns></returns>
		protected virtual string GetListHeaderText()
		{
			return "Liste:";
		}

		/// <summary>
		/// gets the title
		/// </summary>
		/// <returns></returns>
		protected virtual string GetTitle()
		{
			return string.Empty;
		}
		#endregion
	}
}

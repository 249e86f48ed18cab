/*
 * Wraps a CommitablePropertyGrid as a wizard page so an object's properties can be edited with
 * commit and rollback. Page lifecycle calls map onto the grid: validating runs its Validate,
 * modification checks ask HasModifications, apply commits and cancel discards. Assigning
 * SelectedObject can also set the page caption, and EditPropertiesSimple shows one object in a
 * one-page tabbed dialog.
 */
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.UIServices;
using System.Windows.Forms;
using System.Drawing;
using System;

namespace BriveVik.Common.Controls.Wizard.Special
{
	using IPropertyGrid = BriveVik.Common.Controls.PropertyEditors.IPropertyGrid;

    /// <summary>
    /// Der Titel wird automatisch aktualisiert, wenn sich das gewählte Objekt ändert.
    /// </summary>
	public class PageProperties : WizardPage, IMinimumSizeEx, IPropertyGrid
	{
		private System.ComponentModel.IContainer components;
		private BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid propertyGrid1;

		public PageProperties()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            UseAutoCaption = true;
        }

        public bool UseAutoCaption
        {
            get;
            set;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SelectedObject
        {
            get
            {
                return propertyGrid1.SelectedObject;
            }
            set
            {
                propertyGrid1.SelectedObject = value;

                if (UseAutoCaption)
                {
                    // An ILTComponent supplies its own Caption, null gives an empty caption, and
                    // anything else gives its ToString. The SelectedObjects setter below never
                    // changes the caption.
                    Caption = value is ILTComponent? ((ILTComponent)value).Caption: value == null? string.Empty: value.ToString();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object[] SelectedObjects
        {
            get
            {
                return propertyGrid1.SelectedObjects;
            }
            set
            {
                propertyGrid1.SelectedObjects = value;
            }
        }

        public CommitablePropertyGrid PropertyGrid
        {
            get
            {
                return propertyGrid1;
            }
        }

        public void RefreshProperties()
        {
            propertyGrid1.Refresh();
        }
        protected override void OnAutoSizeChanged(EventArgs e)
        {
            base.OnAutoSizeChanged (e);
            AutoSizeHelper.HandleAutoSizeChanged(this);
        }
		
		/// <summary>
		/// Caption and description are set after SelectedObject, so they replace any automatic
		/// caption, and with UsePageCaptionAsTitle the caption also becomes the dialog title.
		/// Returns true only for OK; page and dialog are disposed on return.
		/// </summary>
		public static bool EditPropertiesSimple(IWin32Window owner, string caption, string description, object editedObject)
		{
			using (WizardDialog dlg = new WizardDialog())
			{
				dlg.UsePageCaptionAsTitle = true;
				dlg.WizardMode = WizardModes.Tabbed;


				using (PageProperties page = new PageProperties())
				{
					page.SelectedObject = editedObject;
					page.Caption = caption;
					page.Description = description;

					dlg.Pages.Add(page);

					return dlg.ShowDialog(owner) == DialogResult.OK;
				}
			}
		}

        #region IMinimumSizeEx Members

        /// <summary>
        /// Plain settable size; GetPreferredSize below does not read it but computes the size from
        /// the child controls.
        /// </summary>
        public Size PreferredSize { get; set; }
        public override Size GetPreferredSize(Size proposedSize)
        {
            Size size = PreferredSizeCalculations.CalcPreferredSizeFromChilds(this, proposedSize);
            return size;
        }
        Size IMinimumSizeEx.GetScrollFreeMinimumSize()
        {
            Size size = PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(this);
            return size;
        }

        #endregion

        protected override bool OnPageValidating()
		{
            // Base validation runs first; the grid is validated only when it passes.
            if (!base.OnPageValidating()) return false;
			return propertyGrid1.Validate();
		}
		protected override bool InternalIsModified()
		{
			return propertyGrid1.HasModifications();
		}

        protected override bool OnPageApply(ApplyReasons r)
		{
			// Grid edits are committed before the base apply runs, and they stay committed even
			// when that apply then returns false.
			propertyGrid1.Commit();

			return base.OnPageApply (r);
		}
		protected override bool InternalHasRollbacks()
		{
			// Always reports rollback support, which OnPageCancel provides by discarding the
			// grid's pending edits.
			return true;
		}
		protected override bool OnPageCancel()
		{
			propertyGrid1.Discard();
			// Cancel always succeeds after the discard.
			return true;
		}
        
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageProperties));
			this.propertyGrid1 = new BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid(this.components);
			((System.ComponentModel.ISupportInitialize)(this.propertyGrid1)).BeginInit();
			this.SuspendLayout();
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.CategoryForeColor = System.Drawing.Color.Empty;
			this.propertyGrid1.CommandsForeColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.propertyGrid1, "propertyGrid1");
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.SelectedObject = null;
			this.propertyGrid1.SelectedObjects = null;
			// 
			// PageProperties
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.propertyGrid1);
			this.Name = "PageProperties";
			((System.ComponentModel.ISupportInitialize)(this.propertyGrid1)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}

/*
 * Hosts an arbitrary control as a wizard page, docked to fill, and makes the page take on the
 * control's size, caption and size limits plus the control's margin. Apply, Finish and Cancel,
 * modification checks and rollback queries go to the hosted control when it implements
 * ICommitablePage or IDiscardablePage. Otherwise they report no change. The page relays the
 * control's modification-change events while the control is attached. ControlHostingDlg shows one
 * such page in a tabbed wizard dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls.Containers;

namespace BriveVik.Common.Controls.Wizard
{
	[DebuggerDisplay("ControlHostingPage Control={Control}")]
	public class ControlHostingPage : WizardPage, IDiscardablePage, IMinimumSizeEx
	{
		/// <summary>
		/// Set at the start of Dispose so that size, modification and rollback queries stop reading
		/// the hosted control once teardown has begun.
		/// </summary>
		private bool _Disposing = false;
		/// <summary>
		/// These flags record whether a limit was set on the page itself; without them the size
		/// getters ignore the base value and use only the control's limits.
		/// </summary>
		private bool _explicitSetMinimumSize = false;
		private bool _explicitSetMaximumSize = false;
		
		public ControlHostingPage()
		{
			InitializeComponent();
		}
		
		public ControlHostingPage(Control c)
			: this()
		{
			this.Control = c;
		}
		
		public ControlHostingPage(Control c, string caption, string description)
			: this(c)
		{
			this.Caption = caption;
			this.Description = description;
		}
		
		protected override void Dispose(bool disposing)
		{
			_Disposing = true;
			
			// With DisposeControl true (the default), the hosted control is disposed along with
			// the page; otherwise it is only detached and unsubscribed, so the caller can keep
			// using it.
			if (disposing && (this.Control != null) && this.DisposeControl)
				this.Control.Dispose();
			else if (disposing && (this.Control != null))
				RemoveControl(this.Control);
			
			if (disposing && (components != null))
				this.components.Dispose();
			
			base.Dispose(disposing);
		}
		
		private bool m_bDisposeControl = true;
		
		public bool DisposeControl
		{
			get { return this.m_bDisposeControl; }
			set { this.m_bDisposeControl = value; }
		}
		
		private void RemoveControl(Control c)
		{
			ICommitablePage cp = c as ICommitablePage;
			if (cp != null)
			{
				cp.HasModificationsChanged -= new EventHandler(Cp_HasModificationsChanged);
			}
			this.Controls.Remove(c);
		}
		
		/// <summary>
		/// The page size is set before docking so the page starts out as large as the control plus
		/// its margin, e.g. a 200x100 control with a margin of 3 on each side gives a 206x106 page.
		/// </summary>
		private void SetControl(Control c)
		{
			// Größe der Seite an Konrollgröße anpassen.
			this.Width = c.Width + c.Margin.Horizontal;
			this.Height = c.Height + c.Margin.Vertical;
			
			this.SuspendLayout();
			
			// The three-argument constructor sets Caption after Control, so its caption argument
			// replaces this control Text.
			this.Caption = c.Text;
			
			this.Controls.Add(c);
			c.BringToFront();
			
			c.Dock = DockStyle.Fill;
			
			ResumeLayout(true);
			this.PerformLayout();
			
			// Event-Handler hinzufügen
			ICommitablePage cp = c as ICommitablePage;
			if (cp != null)
			{
				cp.HasModificationsChanged +=new EventHandler(Cp_HasModificationsChanged);
			}
		}
		
		public override System.Drawing.Size MinimumSize
		{
			get
			{
				// For example, an explicit minimum of 300x0 and a control minimum of 200x150 with
				// a horizontal margin of 4 and a vertical margin of 2 give max(300,204) x
				// max(0,152) = 300x152.
				System.Drawing.Size size = _explicitSetMinimumSize ? base.MinimumSize : Size.Empty;
				
				if ((Control != null) && !_Disposing)
				{
					System.Drawing.Size ctrlSize = Control.MinimumSize;
				    ctrlSize.Width += Control.Margin.Horizontal;
				    ctrlSize.Height += Control.Margin.Vertical;
					
					size.Width = Math.Max(size.Width, ctrlSize.Width);
					size.Height = Math.Max(size.Height, ctrlSize.Height);
				}
				return size;
			}
			set
			{
				_explicitSetMinimumSize = true;
				base.MinimumSize = value;
			}
		}
		
		public override System.Drawing.Size MaximumSize
		{
			get
			{
				System.Drawing.Size size = _explicitSetMaximumSize ? base.MaximumSize : Size.Empty;
				
				// A control maximum of Size.Empty leaves the page's own value in place. For
				// example, an explicit 0x400 and a control maximum of 500x300 with no margin give
				// a width of 500, because 0 means no limit, and a height of min(400,300) = 300.
				if ((Control != null) && (Control.MaximumSize != Size.Empty) && !_Disposing)
				{
					System.Drawing.Size ctrlSize = Control.MaximumSize;
				    ctrlSize.Width += Control.Margin.Horizontal;
				    ctrlSize.Height += Control.Margin.Vertical;
					
					// Takes the smaller value; a value of 0 means no limit, so the other value is
					// used then.
					if (Control.MaximumSize.Width != 0)
						size.Width = (size.Width == 0) ? ctrlSize.Width : Math.Min(size.Width, ctrlSize.Width);
					if (Control.MaximumSize.Height != 0)
						size.Height = (size.Height == 0) ? ctrlSize.Height : Math.Min(size.Height, ctrlSize.Height);
				}
				return size;
			}
			set
			{
				_explicitSetMaximumSize = true;
				base.MaximumSize = value;
			}
		}
		
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			// Base scaling can assign the scaled limits through the overridden setters, which
			// would mark them as explicit; restoring the flags keeps the earlier state.
			bool maxSizeExplicitlySet = _explicitSetMaximumSize;
			bool minSizeExplicitlySet = _explicitSetMinimumSize;
			
			base.ScaleControl(factor, specified);
			
			_explicitSetMaximumSize = maxSizeExplicitlySet;
			_explicitSetMinimumSize = minSizeExplicitlySet;
		}
		
		/// <summary>
		/// Limits the error report to once per page instance, however often layout asks for a size.
		/// </summary>
		private bool _GeneratedError = false;
		
		public override Size GetPreferredSize(Size proposedSize)
		{
			if (_Disposing)
				return proposedSize;
			
			Size size = PreferredSizeCalculations.CalcPreferredSizeFromChilds(this, proposedSize);

			if ((size == Size.Empty) && !_GeneratedError && (Control != null))
			{
				TraceHelper.TraceAndReportError(
					new Exception("Die Klasse " + Control.GetType().FullName + " liefert keine korrekten Größen für PreferredSize!"),
					true, true);
				_GeneratedError = true;
			}
			
			return size;
		}
		
		System.Drawing.Size IMinimumSizeEx.GetScrollFreeMinimumSize()
		{
			// Returns a fixed size during teardown instead of asking the control.
			if (_Disposing)
				return new Size(10, 10);
			
			IMinimumSizeEx mse = this.Control as IMinimumSizeEx;

			return (mse != null) ? mse.GetScrollFreeMinimumSize() : (Control?.MinimumSize ?? Size.Empty);
		}
		
		protected override void OnAutoSizeChanged(System.EventArgs e)
		{
			base.OnAutoSizeChanged(e);
			System.Windows.Forms.AutoSizeHelper.HandleAutoSizeChanged(this);
		}
		
		/// <summary>
		/// Replacing the control detaches the old one without disposing it; assigning null only
		/// detaches.
		/// </summary>
		public Control Control
		{
			get { return m_Control; }
			set
			{
				if (m_Control != null)
				{
					RemoveControl(m_Control);
				}
				m_Control = value;
				if (m_Control != null)
				{
					SetControl(m_Control);
				}
			}
		}
		
		/// <summary>
		/// Cancel discards, while Finish and Apply commit, each only if the control implements the
		/// matching interface.
		/// </summary>
		private void ControlHostingPage_CancelPressed(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (m_Control is IDiscardablePage)
			{
				((IDiscardablePage)m_Control).Discard();
			}
		}
		
		private void ControlHostingPage_FinishPressed(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (m_Control is ICommitablePage)
			{
				((ICommitablePage)m_Control).Commit();
			}
		}
		
		private void ControlHostingPage_ApplyPressed(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (m_Control is ICommitablePage)
			{
				((ICommitablePage)m_Control).Commit();
			}
		}
		
		protected override bool OnPageValidating()
		{
			if (!base.OnPageValidating())
				return false;
			
			// This runs only after base validation passed; a false result from either step blocks
			// the page.
			bool res = this.ValidateChildren();
			
			return res;
		}
		
		protected override bool OnPageApply(ApplyReasons r)
		{
			// The control commits before base apply processing runs.
			if (m_Control is ICommitablePage)
			{
				((ICommitablePage)m_Control).Commit();
			}
			return base.OnPageApply(r);
		}
		
		protected override bool InternalIsModified()
		{
			if (_Disposing)
				return false;
			
			ICommitablePage cp = m_Control as ICommitablePage;
			if (cp == null)
			{
				return false;
			}
			return cp.HasModifications();
		}
		
		private void Cp_HasModificationsChanged(object sender, EventArgs e)
		{
			// Forwards the hosted control's event as this page's own modification change.
			RaiseHasModificationsChanged();
		}
		
		void IDiscardablePage.Discard()
		{
			if (m_Control is IDiscardablePage)
			{
				((IDiscardablePage)m_Control).Discard();
			}
		}
		
		bool IDiscardablePage.HasRollbacks()
		{
			if (_Disposing)
				return false;
			
			IDiscardablePage cp = m_Control as IDiscardablePage;
			if (cp == null)
			{
				return false;
			}
			return cp.HasRollbacks();
		}
		
		private Control m_Control = null;
		
		private System.ComponentModel.IContainer components = null;
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.Margin = new Padding(0);
			this.Name = "ControlHostingPage";
			this.ApplyPressed += new System.ComponentModel.CancelEventHandler(this.ControlHostingPage_ApplyPressed);
			this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.ControlHostingPage_FinishPressed);
			this.CancelPressed += new System.ComponentModel.CancelEventHandler(this.ControlHostingPage_CancelPressed);
			this.ResumeLayout(false);
		}
		#endregion
	}

	public class ControlHostingDlg : WizardDialog
	{
		public ControlHostingDlg(Control c, string caption, string description)
		{
			this.WizardMode = WizardModes.Tabbed;
			this.Pages.Add(new ControlHostingPage(c, caption, description));
		}
	}
}

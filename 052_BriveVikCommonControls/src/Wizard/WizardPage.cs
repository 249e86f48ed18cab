using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;

namespace BriveVik.Common.Controls.Wizard
{
	/// <summary>
	/// One page of a <see cref="WizardDialog"/>. The page tells the dialog which navigation buttons
	/// are shown and enabled (Can.../Show...), and may refuse to be left: Next, Finish, Back,
	/// Cancel and Apply return false when the page or one of its event handlers vetoes.
	/// </summary>
	[ToolboxItem(false)]
	public class WizardPage : UserControl, ICommitablePage
	{
		/// <summary>
		/// Why a page is asked to take over its settings.
		/// </summary>
		public enum ApplyReasons
		{
			/// <summary>The user goes on to the next page.</summary>
			Next,
			/// <summary>The user finishes the dialog (OK/Finish).</summary>
			PreferredNext,
			/// <summary>The Apply button of a tabbed dialog.</summary>
			Apply,
			/// <summary>The dialog is cancelled.</summary>
			Cancel,
			/// <summary>Help was requested.</summary>
			Help
		}

		private bool m_canNext = true;
		private bool m_canBack = true;
		private bool m_canFinish = true;
		private bool m_canCancel = true;
		private bool m_canApply = true;
		private bool m_showNext = true;
		private bool m_showBack = true;
		private bool m_showFinish = true;
		private bool m_showCancel = true;
		private bool m_showApply = true;
		private bool m_modified;
		private bool m_skip;
		private string m_caption = string.Empty;
		private string m_description = string.Empty;
		private Image m_captionImage;
		private Image m_tabImage;
		private string m_captionXaml;
		private IIconProvider m_captionIconProvider;
		private WizardDialog m_parentWizard;

		public WizardPage()
		{
			AutoScaleMode = DefaultAutoScaleMode;
		}

		#region navigation state

		private void SetNav(ref bool field, bool value)
		{
			if (field == value)
				return;
			field = value;
			FireChanged();
		}

		[DefaultValue(true), Category("Wizard")]
		public bool CanNext { get { return m_canNext; } set { SetNav(ref m_canNext, value); } }

		[DefaultValue(true), Category("Wizard")]
		public bool CanBack { get { return m_canBack; } set { SetNav(ref m_canBack, value); } }

		[DefaultValue(true), Category("Wizard")]
		public bool CanFinish { get { return m_canFinish; } set { SetNav(ref m_canFinish, value); } }

		[DefaultValue(true), Category("Wizard")]
		public bool CanCancel { get { return m_canCancel; } set { SetNav(ref m_canCancel, value); } }

		[DefaultValue(true), Category("Wizard")]
		public bool CanApply { get { return m_canApply; } set { SetNav(ref m_canApply, value); } }

		[DefaultValue(true), Category("Wizard")]
		public bool ShowNext { get { return m_showNext; } set { SetNav(ref m_showNext, value); } }

		[DefaultValue(true), Category("Wizard")]
		public bool ShowBack { get { return m_showBack; } set { SetNav(ref m_showBack, value); } }

		[DefaultValue(true), Category("Wizard")]
		public bool ShowFinish { get { return m_showFinish; } set { SetNav(ref m_showFinish, value); } }

		[DefaultValue(true), Category("Wizard")]
		public bool ShowCancel { get { return m_showCancel; } set { SetNav(ref m_showCancel, value); } }

		[DefaultValue(true), Category("Wizard")]
		public bool ShowApply { get { return m_showApply; } set { SetNav(ref m_showApply, value); } }

		/// <summary>
		/// A skipped page is passed over by Next and Back of the wizard.
		/// </summary>
		[DefaultValue(false), Category("Wizard")]
		public bool Skip
		{
			get { return m_skip; }
			set
			{
				if (m_skip == value)
					return;
				m_skip = value;
				if (m_skip && Skipped != null)
					Skipped(this, EventArgs.Empty);
				FireChanged();
			}
		}

		/// <summary>
		/// When true the wizard's help keyword is switched to <see cref="Control.Name"/>-independent
		/// page help on activation (see WizardPageWithHelp); kept for the designer.
		/// </summary>
		[DefaultValue(false), Category("Wizard")]
		public bool ApplyPageHelpKeyword { get; set; }

		#endregion

		#region texts and images

		[Localizable(true), DefaultValue(""), Category("Wizard")]
		public string Caption
		{
			get { return m_caption; }
			set
			{
				m_caption = value ?? string.Empty;
				FireChanged();
			}
		}

		[Localizable(true), DefaultValue(""), Category("Wizard")]
		public string Description
		{
			get { return m_description; }
			set
			{
				m_description = value ?? string.Empty;
				FireChanged();
			}
		}

		[DefaultValue(null), Category("Wizard")]
		public Image CaptionImage
		{
			get { return m_captionImage; }
			set
			{
				m_captionImage = value;
				FireChanged();
			}
		}

		/// <summary>
		/// XAML definition of the caption image; rendered at the size of the wizard's image area.
		/// </summary>
		[Localizable(false), DefaultValue(null), Category("Wizard")]
		public string CaptionXamlImageDefinition
		{
			get { return m_captionXaml; }
			set
			{
				m_captionXaml = value;
				FireChanged();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IIconProvider CaptionImageIconProvider
		{
			get { return m_captionIconProvider; }
			set
			{
				m_captionIconProvider = value;
			}
		}

		/// <summary>
		/// Icon of the page's tab when the wizard runs in tabbed mode.
		/// </summary>
		[DefaultValue(null), Category("Wizard")]
		public Image TabImage
		{
			get { return m_tabImage; }
			set
			{
				m_tabImage = value;
				FireChanged();
			}
		}

		#endregion

		/// <summary>
		/// The wizard that holds this page (set by <see cref="WizardPageCollection"/>).
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WizardDialog ParentWizard
		{
			get { return m_parentWizard; }
			set { m_parentWizard = value; }
		}

		#region events

		/// <summary>Raised when a navigation flag, text or image changes.</summary>
		public event EventHandler Changed;

		/// <summary>Raised when the page becomes the active page.</summary>
		public event EventHandler PageActivating;

		/// <summary>Raised when the page stops being the active page.</summary>
		public event EventHandler PageDeactivating;

		/// <summary>Raised when <see cref="Skip"/> is switched on.</summary>
		public event EventHandler Skipped;

		public event CancelEventHandler NextPressed;
		public event CancelEventHandler BackPressed;
		public event CancelEventHandler FinishPressed;
		public event CancelEventHandler CancelPressed;
		public event CancelEventHandler ApplyPressed;

		/// <summary>Handlers set Cancel to keep the user on the page.</summary>
		public event CancelEventHandler ValidatingPage;

		public event EventHandler HasModificationsChanged;

		public void FireChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		private bool Fire(CancelEventHandler h)
		{
			if (h == null)
				return true;
			CancelEventArgs e = new CancelEventArgs();
			h(this, e);
			return !e.Cancel;
		}

		/// <summary>Raises NextPressed; false when a handler cancelled.</summary>
		public bool FireNextPressed() { return Fire(NextPressed); }

		public bool FireBackPressed() { return Fire(BackPressed); }

		/// <summary>Raises FinishPressed; false when a handler cancelled.</summary>
		public bool FireFinishPressed() { return Fire(FinishPressed); }

		public bool FireCancelPressed() { return Fire(CancelPressed); }

		public bool FireApplyPressed() { return Fire(ApplyPressed); }

		protected void RaiseHasModificationsChanged()
		{
			if (HasModificationsChanged != null)
				HasModificationsChanged(this, EventArgs.Empty);
		}

		#endregion

		#region activation

		/// <summary>
		/// Called by the wizard when the page becomes the active page.
		/// </summary>
		public virtual void Activate()
		{
			OnPageActivating();
		}

		/// <summary>
		/// Called by the wizard when another page becomes active or the wizard closes.
		/// </summary>
		public virtual void Deactivate()
		{
			OnPageDeactivating();
		}

		protected virtual void OnPageActivating()
		{
			if (PageActivating != null)
				PageActivating(this, EventArgs.Empty);
		}

		protected virtual void OnPageDeactivating()
		{
			if (PageDeactivating != null)
				PageDeactivating(this, EventArgs.Empty);
		}

		#endregion

		#region navigation

		/// <summary>
		/// Checks the page: raises ValidatingPage, then <see cref="OnPageValidating"/>.
		/// </summary>
		/// <param name="messageAllowed">false when the check must not show any message.</param>
		public virtual bool ValidatePage(bool messageAllowed)
		{
			if (!Fire(ValidatingPage))
				return false;
			return OnPageValidating();
		}

		protected virtual bool OnPageValidating()
		{
			return true;
		}

		/// <summary>
		/// Takes over the page's settings; false keeps the user on the page.
		/// </summary>
		protected virtual bool OnPageApply(ApplyReasons r)
		{
			return true;
		}

		/// <summary>
		/// Rolls back what the page changed; false refuses to cancel.
		/// </summary>
		protected virtual bool OnPageCancel()
		{
			return true;
		}

		/// <summary>
		/// The Next logic of the page: validate, NextPressed, apply. False refuses to go on.
		/// </summary>
		public virtual bool Next()
		{
			if (!ValidatePage(true))
				return false;
			if (!FireNextPressed())
				return false;
			return OnPageApply(ApplyReasons.Next);
		}

		/// <summary>
		/// Takes over the page's settings as Next does, without its checks; false keeps the user on the page.
		/// </summary>
		internal bool ApplyNext()
		{
			return OnPageApply(ApplyReasons.Next);
		}

		/// <summary>
		/// The Back logic of the page; false refuses to go back.
		/// </summary>
		public virtual bool Back()
		{
			return FireBackPressed();
		}

		/// <summary>
		/// The Finish/OK logic of the page: validate, FinishPressed, apply. False keeps the dialog open.
		/// </summary>
		public virtual bool Finish()
		{
			if (!ValidatePage(true))
				return false;
			if (!FireFinishPressed())
				return false;
			return OnPageApply(ApplyReasons.PreferredNext);
		}

		/// <summary>
		/// The Apply logic of a tabbed page: validate, ApplyPressed, apply.
		/// </summary>
		public virtual bool Apply()
		{
			if (!ValidatePage(true))
				return false;
			if (!FireApplyPressed())
				return false;
			bool ok = OnPageApply(ApplyReasons.Apply);
			if (ok)
			{
				m_modified = false;
				RaiseHasModificationsChanged();
			}
			return ok;
		}

		/// <summary>
		/// The Cancel logic of the page: CancelPressed, roll back; false keeps the dialog open.
		/// </summary>
		public virtual bool Cancel()
		{
			if (!FireCancelPressed())
				return false;
			if (HasRollbacks() && !OnPageCancel())
				return false;
			return OnPageApply(ApplyReasons.Cancel);
		}

		#endregion

		#region modification state

		/// <summary>
		/// Set by the page when the user changed something; read together with InternalIsModified.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Modified
		{
			get { return m_modified || InternalIsModified(); }
			set
			{
				if (m_modified == value)
					return;
				m_modified = value;
				RaiseHasModificationsChanged();
			}
		}

		protected virtual bool InternalIsModified()
		{
			return false;
		}

		protected virtual bool InternalHasRollbacks()
		{
			return false;
		}

		public bool HasModifications()
		{
			return Modified;
		}

		public bool HasRollbacks()
		{
			return InternalHasRollbacks();
		}

		bool ICommitablePage.Commit()
		{
			return Apply();
		}

		#endregion

		#region scaling

		/// <summary>
		/// AutoScaleMode the page starts with; pages that scale with their parent return Inherit.
		/// </summary>
		protected virtual AutoScaleMode DefaultAutoScaleMode
		{
			get { return AutoScaleMode.Font; }
		}

		/// <summary>
		/// Called from the constructor of a page class after InitializeComponent: a page of exactly
		/// that class scales by font unless it inherits the mode from its parent.
		/// </summary>
		protected void ApplyAutoScaleModeFont(Type pageType)
		{
			if (GetType() == pageType)
				AutoScaleMode = AutoScaleMode.Font;
		}

		#endregion
	}
}

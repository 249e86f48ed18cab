/*
 * Remembers and restores the bounds and window state of a bound control in the user registry.
 * Setting Control subscribes to its SizeChanged and Move events, which call Update to record the
 * state and, while it is Normal, the bounds. A form gets its saved state from its Load event and
 * is saved when it closes; any other control, or one bound with NoForm, is loaded at once. Save
 * writes both absolute bounds and bounds relative to the screen's working area; Set prefers the
 * relative ones and falls back to a default position when the result lies mostly off-screen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Win32;
using System.Xml;
using BriveVik.Common.Logging;
using BriveVik.WinApi;


namespace BriveVik.Common.Utilities.UI_Helper
{
    public class WindowState : System.ComponentModel.Component, IDisposable
    {
        private System.ComponentModel.Container components = null;

		protected Control m_BoundControl = null;
		protected FormWindowState m_WindowState = FormWindowState.Normal;
		protected Rectangle m_Position = new Rectangle();
		protected RectangleF m_PositionRelative;
		protected bool m_CheckScreen = true;
		/// <summary>
		/// Set by the control constructor; makes a form be treated like any other control, loaded
		/// at binding instead of from its Load event.
		/// </summary>
		protected bool NoForm = false;
        protected bool maximizeOnDefault = false;
		protected bool isModalDialog = false;
		/// <summary>
		/// True only while Form_Load runs Load; Set and SetToDefaultPos use it to tell the first
		/// display apart from a later restore.
		/// </summary>
		protected bool _fromLoading = false;
        protected bool savePosition = true;
		protected bool versionIndependend = true;

		public WindowState( System.ComponentModel.IContainer container )
		{
			container.Add( this );
			InitializeComponent();
		}

		public WindowState()
		{
			InitializeComponent();
		}

		/// <summary>
		/// NoForm is set before Control, so the setter already sees it when deciding whether to
		/// load at once.
		/// </summary>
		public WindowState( Control Cntrl, bool ChkScreen )
		{
			InitializeComponent();
			NoForm = true;
			CheckScreen = ChkScreen;
			Control = Cntrl;
		}

		[Category( "Behavior" )]
		public Control Control { get { return m_BoundControl; } set
			{
				// In the designer the control is only stored, with no handlers and no registry
				// access.
				if ( DesignMode )
				{
					m_BoundControl = value;
					return;
				}
				if ( m_BoundControl == value )
					return;
				// The previous control is saved before its handlers are removed, so switching or
				// clearing the control persists its state.
				if ( m_BoundControl != null )
				{
					Save();
					UnregisterControl();
				}
				m_BoundControl = value;
				RegisterControl();
				if ( !( m_BoundControl is Form ) || NoForm )
					Load();
			}
		}

        [Category("Behavior")]
        [Description("Der WindowState wird unter einem Versions(un)abhängigen Registrykey gespeichert...")]
        [DefaultValue(true)]
        public bool VersionIndependend
        {
            get { return versionIndependend; }
            set { versionIndependend = value; }
        }

		[Category( "Behavior" )]
        [DefaultValue(false)]
		public bool IsModalDialog
		{ 
			get { return isModalDialog; }
			set { isModalDialog = value; } 
		}
		/// <summary>
		/// Clearing Control saves and unhooks the bound control before the component is disposed.
		/// </summary>
		public new void Dispose()
		{
			Control = null;
			base.Dispose();
		}
        [Category("Behavior")]
        [DefaultValue(true)]
        public bool SavePosition { get { return savePosition; } set { savePosition = value; } }

        [Category("Behavior")]
        [DefaultValue(false)]
        public bool RestoreWindowMinimized { get; set; }
        #region Control Events ------------------------------------------------------------------------------------------------------------------------
        protected void Resize_Handler( Object sender, EventArgs e )
		{
			Update();
		}

		protected void Move_Handler( Object sender, EventArgs e )
		{
			Update();
		}

		/// <summary>
		/// Bounds are recorded only in Normal state, so a maximized or minimized window keeps its
		/// last normal bounds for Save.
		/// </summary>
		public void Update()
		{
			if ( m_BoundControl == null )
				return;
			var c = m_BoundControl;
			if ( c is Form )
				m_WindowState = ( (Form)c ).WindowState;
			else
				m_WindowState = FormWindowState.Normal;
			if ( m_WindowState == FormWindowState.Normal )
				m_Position = c.Bounds;
		}
       
        protected void Form_Load( Object sender, EventArgs e )
		{
			_fromLoading = true;
			try
			{
				Load();
			}
			finally
			{
				_fromLoading = false;
			}
		}

		/// <summary>
		/// Clearing Control runs the setter, which saves the position and removes the handlers.
		/// </summary>
		protected void Form_Close( Object sender, EventArgs e )
		{
			Control = null;
		}
		#endregion Control Events ------------------------------------------------------------------------------------------------------------------------

		#region Register & Unregister ------------------------------------------------------------------------------------------------------------------------
		protected void RegisterControl()
		{
			if ( m_BoundControl == null )
				return;
			var c = m_BoundControl;
			c.SizeChanged += Resize_Handler;
			c.Move += Move_Handler;
			// Load and Closed are hooked only for forms not in NoForm mode; those forms get their
			// saved state from Form_Load.
			if ( m_BoundControl is Form && !NoForm )
			{
				var f = (Form)m_BoundControl;
				f.Load += Form_Load;
				f.Closed += Form_Close;
			}
		}

		/// <summary>
		/// Removes the resize and move handlers and, for forms, the Load and Closed handlers.
		/// </summary>
		protected void UnregisterControl()
		{
			if ( m_BoundControl == null )
				return;
			var c = m_BoundControl;
			c.SizeChanged -= Resize_Handler;
			c.Move -= Move_Handler;
			if ( m_BoundControl is Form )
			{
				var f = (Form)m_BoundControl;
				f.Load -= Form_Load;
				f.Closed -= Form_Close;
			}
		}
        #endregion Register & Unregister ------------------------------------------------------------------------------------------------------------------------


        public Rectangle SavedPosition { get { return m_Position; } }

        public bool Save()
		{
			if ( m_BoundControl == null )
				return false;

			var c = m_BoundControl;

			// A hidden control is not saved and keeps its earlier stored values.
			if ( !c.Visible )
				return false;

			Rectangle r = m_Position;
			var scale = c.GetAutoScaleFactor();
			var scr = Screen.FromControl(c);
			var wa = scr.WorkingArea.ToRectangleF();
			// Relative bounds are fractions of the current screen's working area, e.g. an area of
			// 0,0 1920x1040 and bounds of 192,104 960x520 give 0.1, 0.1, 0.6, 0.6.
			var posRelative = RectangleF.FromLTRB( 
				(r.Left - wa.Left) / wa.Width, 
				(r.Top - wa.Top) / wa.Height, 
				(r.Right - wa.Left) / wa.Width, 
				(r.Bottom - wa.Top) / wa.Height 
				);

			// Modal dialogs store their bounds divided by the auto-scale factor, and Load
			// multiplies them back, e.g. a width of 600 at factor 1.5 is stored as 400.
			if ( IsModalDialog )
			{
				r.X = ( int )( r.X / scale.Width );
				r.Y = ( int )( r.Y / scale.Height );
				r.Width = ( int )( r.Width / scale.Width );
				r.Height = ( int )( r.Height / scale.Height );
			}

			// Values are keyed by the control's full type name and Name, so two instances of one
			// type with the same Name share one entry.
			var key = c.GetType().FullName + "_" + c.Name;
			// Stored as "X,Y,Width,Height,State" with the state as its integer value; the relative
			// bounds go to a separate _STATE2 value in invariant XML number format.
			var data = string.Format( "{0},{1},{2},{3},{4}", r.X, r.Y, r.Width, r.Height, ( int )m_WindowState );
            var data2 = XmlConvert.ToString(posRelative.Left) + "," + XmlConvert.ToString(posRelative.Top) + "," + XmlConvert.ToString(posRelative.Right) + "," + XmlConvert.ToString(posRelative.Bottom);
            if(versionIndependend)
            {
                // CreateSubKey opens or creates the company and product key, which, unlike
                // UserAppDataRegistry, carries no version.
                using (var appReg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(string.Format(@"Software\{0}\{1}",
                                                                        Application.CompanyName,
                                                                        Application.ProductName)))
                {
                    appReg?.SetValue(key + "_STATE", data);
                    appReg?.SetValue(key + "_STATE2", data2);
                }
            }
            else
            {
                Application.UserAppDataRegistry.SetValue(key + "_STATE", data);
                Application.UserAppDataRegistry.SetValue(key + "_STATE2", data2);
            }

            return true;
		}

		public bool Load() { return Load( true ); }

		public bool Load( bool setFormState )
		{
			if ( m_BoundControl == null )
				return false;

			var c = m_BoundControl;

			var key = c.GetType().FullName + "_" + c.Name;

            var data = "";
            var data2 = "";
            if (versionIndependend)
            {
                using (var appReg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(string.Format(@"Software\{0}\{1}",
                                                                        Application.CompanyName,
                                                                        Application.ProductName)))
                {
                    data = (string)appReg?.GetValue(key + "_STATE", "") ?? "";
                    data2 = (string)appReg?.GetValue(key + "_STATE2", "") ?? "";
                }
            }
            else
            {
                data = (string)Application.UserAppDataRegistry.GetValue(key + "_STATE", "");
                data2 = (string)Application.UserAppDataRegistry.GetValue(key + "_STATE2", "");
            }

            try
			{
				// Reset first, so missing or unreadable relative bounds leave it empty and Set
				// uses the absolute bounds.
				m_PositionRelative = RectangleF.Empty;

				var t2 = data2.Split(',');
				if(t2.Length >= 4)
				{
					m_PositionRelative = RectangleF.FromLTRB( XmlConvert.ToSingle(t2[0]), XmlConvert.ToSingle(t2[1]), XmlConvert.ToSingle(t2[2]), XmlConvert.ToSingle(t2[3]));
				}
			}
			catch { }

			try
			{
				var t = data.Split( ',' );

				// Fewer than five fields, as with an empty first-run value, or any parse error
				// goes to SetToDefaultPos and returns false.
				if ( t.Length >= 5 )
				{
					m_Position.X = Convert.ToInt32( t[0] );
					m_Position.Y = Convert.ToInt32( t[1] );
					m_Position.Width = Convert.ToInt32( t[2] );
					m_Position.Height = Convert.ToInt32( t[3] );

					if ( IsModalDialog )
					{
						var scale = c.GetAutoScaleFactor();

						m_Position.X = ( int )( m_Position.X * scale.Width );
						m_Position.Y = ( int )( m_Position.Y * scale.Height );
						m_Position.Height = ( int )( m_Position.Height * scale.Height );
						m_Position.Width = ( int )( m_Position.Width * scale.Width );
					}

					m_WindowState = (FormWindowState)Convert.ToInt32( t[4] );
					Set( setFormState );
					return true;
				}
				else
					SetToDefaultPos(setFormState);
			}
			catch
			{
				SetToDefaultPos(setFormState);
			}

			return false;
		}

		/// <summary>
		/// Acts only on a form in its first load with MaximizeOnDefault set. It sets normal bounds
		/// inset from the primary monitor's maximized size and then maximizes, e.g. a 1000x800 size
		/// gives bounds 50,40 900x720.
		/// </summary>
		private void SetToDefaultPos(bool setFormState)
		{
			if ( MaximizeOnDefault && _fromLoading && setFormState && ( m_BoundControl is Form ) )
			{
				var f = ( Form )m_BoundControl;
				Size smax = SystemInformation.PrimaryMonitorMaximizedWindowSize;

				int fw = ( int )( smax.Width * 0.95f );
				int fh = ( int )( smax.Height * 0.95f );

				m_Position.X = smax.Width - fw;
				m_Position.Y = smax.Height - fh;
				m_Position.Width = fw - m_Position.X;
				m_Position.Height = fh - m_Position.Y;

				f.SetBounds( m_Position.X, m_Position.Y, m_Position.Width, m_Position.Height );
				f.WindowState = FormWindowState.Maximized;
			}
		}

		[Category( "Behavior" ),
		Description( "Es wird überprüft, ob das Fenster innerhalb des Desktop liegt" )]
		[DefaultValue(true)]
        public bool CheckScreen
		{
			get { return m_CheckScreen; }
			set
			{
				m_CheckScreen = value;
			}
		}

		[Category( "Behavior" ),
		Description( "Fenster wird maximiert wenn kein Zustand gespeichert ist" )]
		[DefaultValue( false )]
		public bool MaximizeOnDefault
		{
			get { return maximizeOnDefault; }
			set { maximizeOnDefault = value; }
		}

		/// <summary>
		/// Applies m_Position and m_WindowState to the control. When relative bounds exist they are
		/// mapped onto the working area of the screen under m_Position, so a saved layout scales to
		/// that screen's current size.
		/// </summary>
		protected void Set( bool setFormState )
		{
			if ( m_BoundControl == null )
				return;

			var c = m_BoundControl;

			bool b = false;

			Screen s = Screen.FromRectangle( m_Position );

			var pos = m_Position;

			if(!m_PositionRelative.IsEmpty)
			{
				var wa = s.WorkingArea;
				var nr = RectangleF.FromLTRB(	wa.Left + wa.Width * m_PositionRelative.Left,
											    wa.Top + wa.Height * m_PositionRelative.Top,
											    wa.Left + wa.Width * m_PositionRelative.Right,
											    wa.Top + wa.Height * m_PositionRelative.Bottom );
				pos = Rectangle.Truncate(nr);
			}

			var p1 = pos.Location;
			var p2 = RectangleOps.GetCenter(pos);
			// The third point adds the stored size to the possibly relative location.
			var p3 = pos.Location + m_Position.Size;

			var wsh1 = Screen.FromPoint( p1 ).WorkingArea;
			var wsh2 = Screen.FromPoint( p2 ).WorkingArea;
			var wsh3 = Screen.FromPoint( p3 ).WorkingArea;

			// Counts how many of the three points lie in the working area of the screen found for
			// them; at least two of the three make the position valid.
			int wshi = ( wsh1.Contains( p1 ) ? 1 : 0 ) + ( wsh2.Contains( p2 ) ? 1 : 0 ) + ( wsh3.Contains( p3 ) ? 1 : 0 );

			if ( wshi >= 2 )
				b = true;

			var curWindowState = m_WindowState;
			var curFrmWindowState = FormWindowState.Normal;

			if ( b || !m_CheckScreen )
			{
                c.SuspendLayout();

                // A maximized or minimized form is set to Normal before SetBounds, except during
                // its first load; its current state is kept in curFrmWindowState to be put back
                // later.
                if ( c is Form && ( ( Form )c ).WindowState != FormWindowState.Normal )
				{
					curFrmWindowState = ( ( Form )c ).WindowState;
					if ( !_fromLoading )
						( ( Form )c ).WindowState = FormWindowState.Normal;
				}

				// When SavePosition is false only the size is applied, or a modal dialog with an
				// owner is centred on it, e.g. owner 100,100 800x600 and size 400x300 give
				// location 300,250.
				if ( savePosition )
					c.SetBounds( pos.X, pos.Y, pos.Width, pos.Height );
				else
				{
					if ( IsModalDialog && c is Form )
					{
                        var ownerBounds = (( Form )c).Owner?.Bounds ?? Rectangle.Empty;
						if ( !ownerBounds.IsEmpty )
						{
							var owner = ( ( Form )c ).Owner.Bounds;
							int x = owner.X + owner.Width / 2;
							int y = owner.Y + owner.Height / 2;
							x -= pos.Width / 2;
							y -= pos.Height / 2;
							c.SetBounds( x, y, pos.Width, pos.Height );
						}
						else
							c.SetBounds( pos.X, pos.Y, pos.Width, pos.Height, BoundsSpecified.Size );
					}
					else
						c.SetBounds( pos.X, pos.Y, pos.Width, pos.Height, BoundsSpecified.Size );
				}
                if ( c is Form & setFormState )
				{
					// On the first load of a form in Normal state the saved state is applied, with
					// a saved Minimized turned into Normal unless RestoreWindowMinimized is set;
					// otherwise the form gets back the state it had before Set.
					if ( _fromLoading && curFrmWindowState == FormWindowState.Normal )
					{
						if ( curWindowState != FormWindowState.Normal )
							c.PerformLayout();

                        if (!RestoreWindowMinimized && curWindowState == FormWindowState.Minimized)
							curWindowState = FormWindowState.Normal;

						( ( Form )c ).WindowState = curWindowState;
					}
					else
					{
						( ( Form )c ).WindowState = curFrmWindowState;
						c.PerformLayout();
					}
				}
				c.ResumeLayout();
			}
			else
				SetToDefaultPos(setFormState);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
	}
}

/*
 * A RichTextBox set up to look like a label: system control colors, no border, arrow cursor, no
 * scrollbars, shortcuts off and no tab stop. Each re-declared property only forwards to the base.
 * It adds a DefaultValueAttribute that tells the designer which value it need not serialize.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Textfields
{
	public partial class RichTextLabel : System.Windows.Forms.RichTextBox
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public RichTextLabel()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();	
		}

		[DefaultValueAttribute("")]
		new public Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}

		[DefaultValueAttribute("")]
		new public Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
			}
		}

		/// <summary>
		/// BorderStyle, ScrollBars, ShortcutsEnabled and TabStop get defaults equal to what
		/// InitializeComponent sets, so a fresh label keeps them out of designer code.
		/// </summary>
		[DefaultValueAttribute(BorderStyle.None)]
		new public BorderStyle BorderStyle
		{
			get
			{
				return base.BorderStyle;
			}
			set
			{
				base.BorderStyle = value;
			}
		}

		[DefaultValueAttribute("")]
		new public Cursor Cursor
		{
			get
			{
				return base.Cursor;
			}
			set
			{
				base.Cursor = value;
			}
		}

		[DefaultValueAttribute(true)]
		new public bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;
			}
		}

		[DefaultValueAttribute(RichTextBoxScrollBars.None)]
		new public RichTextBoxScrollBars ScrollBars
		{
			get
			{
				return base.ScrollBars;
			}
			set
			{
				base.ScrollBars = value;
			}
		}

		[DefaultValueAttribute(false)]
		new public bool ShortcutsEnabled
		{
			get
			{
				return base.ShortcutsEnabled;
			}
			set
			{
				base.ShortcutsEnabled = value;
			}
		}

		[DefaultValueAttribute(false)]
		new public bool TabStop
		{
			get
			{
				return base.TabStop;
			}
			set
			{
				base.TabStop = value;
			}
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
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

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.ForeColor = System.Drawing.SystemColors.ControlText;
			this.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.ShortcutsEnabled = false;
			this.Size = new System.Drawing.Size(621, 79);
			this.TabStop = false;

		}
		#endregion
	}
}

/*
 * Keeps a toolbar of font, style, colour, alignment, bullet and indent controls in step with an
 * attached RichTextBox, and writes the user's choices back to that box's selection. Setting
 * RichTextBox hooks the box's TextChanged and SelectionChanged events, and both call
 * UpdateControls to copy the selection's formatting into the toolbar items. While UpdateControls
 * runs, nInUpdateControls is above zero, so the item handlers it triggers return without writing
 * back to the box. When the selection mixes fonts, SelectionFont is null, and edits are applied
 * only through AdvRichTextBox's per-attribute properties; a plain RichTextBox ignores them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.Textfields
{
	public class RTFBoxToolbar : UserControl
	{
		/// <summary>
		/// Pixel step added to or removed from SelectionIndent per indent click; static, so it is
		/// shared by every toolbar instance.
		/// </summary>
		private static int AddIndent = 45;

		private RichTextBox m_richTextBox;
		/// <summary>
		/// Re-entrancy counter: above zero only inside UpdateControls, where setting Checked,
		/// SelectedItem or Text raises the item events that this class also handles.
		/// </summary>
		private int nInUpdateControls;
		/// <summary>
		/// Point sizes offered in the size combo box; the box also accepts typed text.
		/// </summary>
		private int[]	    nSizes = new int[]{2,3,4,5,6,8,10,12,14,16,18,20,24,26,28,36,48,72};

		/// <summary>
		/// InitializeComponent must run before the Fill calls because they add to the combo boxes
		/// it creates; UpdateControls then returns at once, since no box is attached yet.
		/// </summary>
		public RTFBoxToolbar()
		{
			Dock = DockStyle.Top;
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			FillFonts();
			FillSizes();
			UpdateControls();
		}

		protected override void Dispose( bool disposing )
		{
			// Assigning null through the property unsubscribes from the box's events, so the box
			// stops calling into this disposed toolbar.
			RichTextBox = null;
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Lists the family names of the installed fonts; cbFontname is a DropDownList, so only
		/// these names can be chosen.
		/// </summary>
		private void FillFonts()
		{
			var fonts = new System.Drawing.Text.InstalledFontCollection();

			var fontFamilies = fonts.Families;
			for(var i = 0; i < fontFamilies.Length; i++)
			{
				cbFontname.Items.Add(fontFamilies[i].Name);
			}
		}

		private void FillSizes()
		{
			for(var i = 0; i < nSizes.Length; i++)
			{
				cbFontsize.Items.Add(nSizes[i].ToString());
			}
		}

		/// <summary>
		/// The setter moves both event subscriptions from the old box to the new one but does not
		/// call UpdateControls, so the toolbar shows the new box's formatting only after its next
		/// text or selection change. The justify button is shown only for an AdvRichTextBox and
		/// keeps its visibility when null is assigned.
		/// </summary>
		public RichTextBox RichTextBox
		{
			get { return m_richTextBox; }
			set
			{
				if( m_richTextBox != null )
				{
					m_richTextBox.TextChanged -= m_richTextBox_TextChanged;
					m_richTextBox.SelectionChanged -=
					                               m_richTextBox_SelectionChanged;
				}
				m_richTextBox = value;
				if( m_richTextBox != null )
				{
					m_richTextBox.TextChanged += m_richTextBox_TextChanged;
					m_richTextBox.SelectionChanged +=
					                 m_richTextBox_SelectionChanged;
					btnAlignJustify.Visible = m_richTextBox is AdvRichTextBox;
				}
			}
		}

		private void m_richTextBox_SelectionChanged(object sender, EventArgs e)
		{
			UpdateControls();
		}

		private void m_richTextBox_TextChanged(object sender, EventArgs e)
		{
			UpdateControls();
		}

		/// <summary>
		/// Compares adjacent RTF \fs tokens (size in half-points) in the selected RTF: "\fs24 …
		/// \fs24" gives true and "\fs24 … \fs28" gives false. Empty RTF, or fewer than two tokens,
		/// counts as unique. Reads RichTextBox without a null check, so it relies on UpdateControls
		/// having checked first.
		/// </summary>
		private bool UniqueFontSizeSelected
		{
			get
			{
				string rtf = RichTextBox.SelectedRtf;
				if( string.IsNullOrEmpty(rtf) )
				{
					return true;
				}
				var exp = new System.Text.RegularExpressions.Regex(@"\\fs[0-9]+");
				var matches = exp.Matches(rtf);
				for( var i = 1; i < matches.Count; i++ )
				{
					if( !Equals(matches[i].Value, matches[i - 1].Value) )
					{
						return false;
					}
				}
				return true;
			}
		}

		private void UpdateControls()
		{
			if( nInUpdateControls > 0 || RichTextBox == null )
			{
				return;
			}
			nInUpdateControls++;
			Font currentFont = null;
			// Any exception from SelectionFont is swallowed, and the font then stays null, which
			// is treated like a mixed selection.
			try
			{
				currentFont = RichTextBox.SelectionFont;
			}
			catch
			{
			}
			// if null, a selection spans various styles an is therefore indeterminate
			if( RichTextBox is AdvRichTextBox arb )
			{
				// AdvRichTextBox reports each attribute even when the selection mixes fonts.
				btnBold.Checked = arb.SelectionFontBoldness;
				btnItalics.Checked = arb.SelectionFontItalics;
				btnUnderline.Checked = arb.SelectionFontUnderline;
			}
			cbFontname.SelectedItem = currentFont?.FontFamily.Name;
			// The size is left blank when the font is mixed or the \fs values differ.
			cbFontsize.Text = currentFont == null
			                  || false == UniqueFontSizeSelected
				? string.Empty : currentFont.SizeInPoints.ToString();
			// For a plain box, the state comes from the single selection font, and a null font
			// clears all three buttons.
			if( RichTextBox is not AdvRichTextBox )
			{
				btnBold.Checked = currentFont != null
				                  && (currentFont.Style
				                      & FontStyle.Bold) == FontStyle.Bold;
				btnItalics.Checked = currentFont != null
				                     && (currentFont.Style
				                         & FontStyle.Italic) ==
				                     FontStyle.Italic;
				btnUnderline.Checked = currentFont != null
				                       && (currentFont.Style
				                           & FontStyle.Underline) ==
				                       FontStyle.Underline;
			}

			if( RichTextBox is AdvRichTextBox advRichTextBox )
			{
				btnAlignJustify.Checked
					= advRichTextBox.SelectionAlignmentAdv
					  == TextAlign.Justify;
			} else
			{
				btnAlignJustify.Checked = false;
			}
			// Justify excludes the other three buttons, so at most one of the four alignment
			// buttons ends up checked.
			btnAlignLeft.Checked = false == btnAlignJustify.Checked
			                       && RichTextBox.SelectionAlignment
			                       == HorizontalAlignment.Left;
			btnAlignCentered.Checked = false == btnAlignJustify.Checked
			                        && RichTextBox.SelectionAlignment
			                        == HorizontalAlignment.Center;
			btnAlignRight.Checked = false == btnAlignJustify.Checked
			                        && RichTextBox.SelectionAlignment
			                        == HorizontalAlignment.Right;
			btnAufzaehlung.Checked = RichTextBox.SelectionBullet;
			nInUpdateControls--;
		}

		/// <summary>
		/// With a single selection font, the flag is added or cleared in its Style and a new Font
		/// is assigned. For example, Bold|Italic with Bold released gives Italic. With mixed fonts,
		/// only an AdvRichTextBox can change one attribute across the whole selection.
		/// </summary>
		private void ModifyFontStyle(FontStyle fs, bool bPressed)
		{
			if( RichTextBox == null || nInUpdateControls > 0 )
			{
				return;
			}
			var currentFont = RichTextBox.SelectionFont;
			if( currentFont == null )
			{
				if( RichTextBox is AdvRichTextBox arb )
				{
					if( fs == FontStyle.Bold )
					{
						arb.SelectionFontBoldness = bPressed;
					} else if( fs == FontStyle.Italic )
					{
						arb.SelectionFontItalics = bPressed;
					} else if( fs == FontStyle.Underline )
					{
						arb.SelectionFontUnderline = bPressed;
					} else if( fs == FontStyle.Strikeout )
					{
						arb.SelectionFontStrikeout = bPressed;
					}
				}
			} else
			{
				var newStyle = currentFont.Style;
				if( bPressed )
				{
					newStyle |= fs;
				} else
				{
					newStyle &= ~fs;
				}
				RichTextBox.SelectionFont = new Font(currentFont, newStyle);
			}
		}

		#region Toolstrip

		private void btnBold_CheckedChanged(object sender, EventArgs e)
		{
			ModifyFontStyle(FontStyle.Bold, btnBold.Checked);
		}

		private void btnItalics_CheckedChanged(object sender, EventArgs e)
		{
			ModifyFontStyle(FontStyle.Italic, btnItalics.Checked);
		}

		private void btnUnderline_CheckedChanged(object sender, EventArgs e)
		{
			ModifyFontStyle(FontStyle.Underline, btnUnderline.Checked);
		}

		/// <summary>
		/// Seeds the chooser with the selection's current colour, converted from GDI, before the
		/// drop-down opens.
		/// </summary>
		private void BtnColor_DropDownOpening(object sender, EventArgs e)
		{
			if( RichTextBox == null )
			{
				return;
			}
			btnColor.Color = RichTextBox.SelectionColor.FromGDI();
		}
		private void btnColor_Click(object sender, EventArgs e)
		{
			if( RichTextBox == null || nInUpdateControls > 0 )
			{
				return;
			}
			RichTextBox.SelectionColor = btnColor.NewColor.ToGDI();
		}

		private void ModifyAlignment(HorizontalAlignment ha)
		{
			if( RichTextBox == null || nInUpdateControls > 0 )
			{
				return;
			}
			RichTextBox.SelectionAlignment = ha;
		}
		/// <summary>
		/// Acts only when the button becomes checked; unchecking it does not change the box.
		/// </summary>
		private void btnAlignLeft_CheckedChanged(object sender, EventArgs e)
		{
			if( btnAlignLeft.Checked )
			{
				ModifyAlignment(HorizontalAlignment.Left);
			}
		}

		private void btnAlignCentered_CheckedChanged(object sender, EventArgs e)
		{
			if( btnAlignCentered.Checked )
			{
				ModifyAlignment(HorizontalAlignment.Center);
			}
		}

		private void btnAlignRight_CheckedChanged(object sender, EventArgs e)
		{
			if( btnAlignRight.Checked )
			{
				ModifyAlignment(HorizontalAlignment.Right);
			}
		}
		/// <summary>
		/// Needs its own nInUpdateControls check because the AdvRichTextBox branch bypasses
		/// ModifyAlignment's guard. With a null box, the "is not" test is true and ModifyAlignment
		/// returns on null.
		/// </summary>
		private void btnAlignJustify_CheckedChanged(object sender, EventArgs e)
		{
			if( false == btnAlignJustify.Checked || nInUpdateControls > 0 )
			{
				return;
			}
			if( RichTextBox is not AdvRichTextBox advRichTextBox )
			{
				ModifyAlignment(HorizontalAlignment.Center);
			} else
			{
				advRichTextBox.SelectionAlignmentAdv = TextAlign.Justify;
			}
		}

		private void btnAufzaehlung_CheckedChanged(object sender, EventArgs e)
		{
			if( RichTextBox == null || nInUpdateControls > 0 )
			{
				return;
			}
			RichTextBox.SelectionBullet = btnAufzaehlung.Checked;
		}

		private void cbFontname_SelectedIndexChanged(object sender, EventArgs e)
		{
			if( RichTextBox == null || nInUpdateControls > 0 )
			{
				return;
			}
			// Focus returns to the box first, so the change applies to its selection rather than
			// leaving focus in the combo box.
			RichTextBox.Focus();
			var currentFont = RichTextBox.SelectionFont;
			if( currentFont == null )
			{
				if( RichTextBox is AdvRichTextBox arb )
				{
					arb.SelectionFontFaceName = cbFontname.SelectedItem as string;
				}
			} else
			{
				// Keeps the current size and style. Any exception from creating or assigning the
				// font is swallowed, and the selection stays unchanged.
				try
				{
					RichTextBox.SelectionFont = new Font(cbFontname.SelectedItem as string, currentFont.Size, currentFont.Style);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Wired to both SelectedIndexChanged and TextUpdate, so a typed size is applied on every
		/// keystroke: typing "12" applies 1 and then 12. Text that int.Parse rejects, such as
		/// "10.5" or "", is ignored by the catch blocks. Sizes are in points.
		/// </summary>
		private void cbFontsize_TextUpdate(object sender, EventArgs e)
		{
			if( RichTextBox == null || nInUpdateControls > 0 )
			{
				return;
			}
			RichTextBox.Focus();
			var currentFont = RichTextBox.SelectionFont;
			if( currentFont == null )
			{
				if( RichTextBox is AdvRichTextBox arb )
				{
					try
					{
						var size = int.Parse(cbFontsize.Text);
						arb.SelectionFontSize = size;
					}
					catch
					{
					}
				}
			} else
			{
				try
				{
					var size = int.Parse(cbFontsize.Text);
					if( size > 0 )
					{
						RichTextBox.SelectionFont = new Font(currentFont.FontFamily, size, currentFont.Style, GraphicsUnit.Point);
					}
				}
				catch
				{
				}
			}
		}

		private void btnIncIndent_Click(object sender, EventArgs e)
		{
			if( RichTextBox == null || nInUpdateControls > 0 )
			{
				return;
			}
			// Each click adds AddIndent pixels, so 0 becomes 45 and then 90.
			RichTextBox.SelectionIndent = RichTextBox.SelectionIndent + AddIndent;
		}

		private void btnDecIndent_Click(object sender, EventArgs e)
		{
			if( RichTextBox == null || nInUpdateControls > 0 )
			{
				return;
			}
			// Clamped at zero: an indent of 30 becomes Max(0, -15) = 0.
			RichTextBox.SelectionIndent = Math.Max(0, RichTextBox.SelectionIndent - AddIndent);
		}

		#endregion

		#region WindowsFormDesigner generated code

		/// <summary>
		/// Wires each item's CheckedChanged or Click handler, so every Checked value that
		/// UpdateControls sets reaches those handlers, and that is why they check
		/// nInUpdateControls.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RTFBoxToolbar));
			toolStrip1 = new DefaultSizeToolStrip();
			cbFontname = new ToolStripComboBox();
			cbFontsize = new ToolStripComboBox();
			toolStripSeparator1 = new ToolStripSeparator();
			btnBold = new XamlToolStripButton();
			btnItalics = new XamlToolStripButton();
			btnUnderline = new XamlToolStripButton();
			btnColor = new TextColorChooser();
			toolStripSeparator2 = new ToolStripSeparator();
			btnAlignLeft = new XamlToolStripButton();
			btnAlignCentered = new XamlToolStripButton();
			btnAlignRight = new XamlToolStripButton();
			btnAlignJustify = new XamlToolStripButton();
			toolStripSeparator3 = new ToolStripSeparator();
			btnAufzaehlung = new XamlToolStripButton();
			toolStripSeparator4 = new ToolStripSeparator();
			btnIncIndent = new XamlToolStripButton();
			btnDecIndent = new XamlToolStripButton();
			toolStrip1.SuspendLayout();
			SuspendLayout();
			//
			// toolStrip1
			//
			resources.ApplyResources(toolStrip1, "toolStrip1");
			toolStrip1.Items.AddRange(new ToolStripItem[] {
				cbFontname,
				cbFontsize,
				toolStripSeparator1,
				btnBold,
				btnItalics,
				btnUnderline,
				btnColor,
				toolStripSeparator2,
				btnAlignLeft,
				btnAlignCentered,
				btnAlignRight,
				btnAlignJustify,
				toolStripSeparator3,
				btnAufzaehlung,
				toolStripSeparator4,
				btnIncIndent,
				btnDecIndent});
			toolStrip1.Name = "toolStrip1";
			//
			// cbFontname
			//
			resources.ApplyResources(cbFontname, "cbFontname");
			cbFontname.DropDownStyle = ComboBoxStyle.DropDownList;
			cbFontname.Name = "cbFontname";
			cbFontname.SelectedIndexChanged += cbFontname_SelectedIndexChanged;
			//
			// cbFontsize
			//
			resources.ApplyResources(cbFontsize, "cbFontsize");
			cbFontsize.DropDownWidth = 30;
			cbFontsize.Name = "cbFontsize";
			cbFontsize.SelectedIndexChanged += cbFontsize_TextUpdate;
			cbFontsize.TextUpdate += cbFontsize_TextUpdate;
			//
			// toolStripSeparator1
			//
			resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
			toolStripSeparator1.Name = "toolStripSeparator1";
			//
			// btnBold
			//
			resources.ApplyResources(btnBold, "btnBold");
			btnBold.CheckOnClick = true;
			btnBold.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnBold.XamlImageDefinition = Resources.Fett;
			btnBold.Name = "btnBold";
			btnBold.CheckedChanged += btnBold_CheckedChanged;
			//
			// btnItalics
			//
			resources.ApplyResources(btnItalics, "btnItalics");
			btnItalics.CheckOnClick = true;
			btnItalics.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnItalics.XamlImageDefinition = Resources.Kursiv;
			btnItalics.Name = "btnItalics";
			btnItalics.CheckedChanged += btnItalics_CheckedChanged;
			//
			// btnUnderline
			//
			resources.ApplyResources(btnUnderline, "btnUnderline");
			btnUnderline.CheckOnClick = true;
			btnUnderline.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnUnderline.XamlImageDefinition = Resources.Unterstrichen;
			btnUnderline.Name = "btnUnderline";
			btnUnderline.CheckedChanged += btnUnderline_CheckedChanged;
			//
			// btnColor
			//
			resources.ApplyResources(btnColor, "btnColor");
			btnColor.Name = "btnColor";
			btnColor.Click += btnColor_Click;
			btnColor.DropDownOpening += BtnColor_DropDownOpening;
			//
			// toolStripSeparator2
			//
			resources.ApplyResources(toolStripSeparator2, "toolStripSeparator2");
			toolStripSeparator2.Name = "toolStripSeparator2";
			//
			// btnAlignLeft
			//
			resources.ApplyResources(btnAlignLeft, "btnAlignLeft");
			btnAlignLeft.CheckOnClick = true;
			btnAlignLeft.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnAlignLeft.XamlImageDefinition = Resources.TextLeftJustify16x;
			btnAlignLeft.Name = "btnAlignLeft";
			btnAlignLeft.CheckedChanged += btnAlignLeft_CheckedChanged;
			//
			// btnAlignCentered
			//
			resources.ApplyResources(btnAlignCentered, "btnAlignCentered");
			btnAlignCentered.CheckOnClick = true;
			btnAlignCentered.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnAlignCentered.XamlImageDefinition = Resources.TextCenter16x;
			btnAlignCentered.Name = "btnAlignCentered";
			btnAlignCentered.CheckedChanged += btnAlignCentered_CheckedChanged;
			//
			// btnAlignRight
			//
			resources.ApplyResources(btnAlignRight, "btnAlignRight");
			btnAlignRight.CheckOnClick = true;
			btnAlignRight.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnAlignRight.XamlImageDefinition = Resources.TextRightJustify16x;
			btnAlignRight.Name = "btnAlignRight";
			btnAlignRight.CheckedChanged += btnAlignRight_CheckedChanged;
			//
			// btnAlignJustify
			//
			resources.ApplyResources(btnAlignJustify, "btnAlignJustify");
			btnAlignJustify.CheckOnClick = true;
			btnAlignJustify.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnAlignJustify.XamlImageDefinition = Resources.TextJustify16x;
			btnAlignJustify.Name = "btnAlignJustify";
			btnAlignJustify.CheckedChanged += btnAlignJustify_CheckedChanged;
			//
			// toolStripSeparator3
			//
			resources.ApplyResources(toolStripSeparator3, "toolStripSeparator3");
			toolStripSeparator3.Name = "toolStripSeparator3";
			//
			// btnAufzaehlung
			//
			resources.ApplyResources(btnAufzaehlung, "btnAufzaehlung");
			btnAufzaehlung.CheckOnClick = true;
			btnAufzaehlung.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnAufzaehlung.XamlImageDefinition = Resources.Aufzaehlung_16x;
			btnAufzaehlung.Name = "btnAufzaehlung";
			btnAufzaehlung.CheckedChanged += btnAufzaehlung_CheckedChanged;
			//
			// toolStripSeparator4
			//
			resources.ApplyResources(toolStripSeparator4, "toolStripSeparator4");
			toolStripSeparator4.Name = "toolStripSeparator4";
			//
			// btnIncIndent
			//
			resources.ApplyResources(btnIncIndent, "btnIncIndent");
			btnIncIndent.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnIncIndent.XamlImageDefinition = Resources.Increase_indent_16x;
			btnIncIndent.Name = "btnIncIndent";
			btnIncIndent.Click += btnIncIndent_Click;
			//
			// btnDecIndent
			//
			resources.ApplyResources(btnDecIndent, "btnDecIndent");
			btnDecIndent.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnDecIndent.XamlImageDefinition = Resources.Decrease_indent_16x;
			btnDecIndent.Name = "btnDecIndent";
			btnDecIndent.Click += btnDecIndent_Click;
			//
			// RTFBoxToolbar
			//
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(toolStrip1);
			Name = "RTFBoxToolbar";
			toolStrip1.ResumeLayout(false);
			toolStrip1.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion Windows Form Designer generated code

		private DefaultSizeToolStrip toolStrip1;
		private ToolStripComboBox cbFontname;
		private ToolStripComboBox cbFontsize;
		private ToolStripSeparator toolStripSeparator1;
		private XamlToolStripButton btnBold;
		private XamlToolStripButton btnItalics;
		private XamlToolStripButton btnUnderline;
		private TextColorChooser btnColor;
		private ToolStripSeparator toolStripSeparator2;
		private XamlToolStripButton btnAlignLeft;
		private XamlToolStripButton btnAlignCentered;
		private XamlToolStripButton btnAlignRight;
		private ToolStripSeparator toolStripSeparator3;
		private XamlToolStripButton btnAufzaehlung;
		private ToolStripSeparator toolStripSeparator4;
		private XamlToolStripButton btnIncIndent;
		private XamlToolStripButton btnDecIndent;
		private XamlToolStripButton btnAlignJustify;
		/// <summary>
		/// Disposed in Dispose only when disposing is true and it is not null.
		/// </summary>
		private	  IContainer	  components;
	}
}

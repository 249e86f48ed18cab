using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using LTLibWin308 = BriveVik.Drawing.Winforms;
using MELRANIALibBMP = BriveVik.Drawing;



namespace BriveVik.Common.Controls.Boxes
{
	#region GrayedComboBox

	/// <summary>
	/// A Combobox that is capable of drawing some text entries grayed.
	/// </summary>
	/// <remarks>Handy for shortcut lists e.g. disabled shortcuts appear grayed out.</remarks>
	public partial class GrayedComboBox: ComboBoxPlus
	{
		#region Events
		/// <summary>
		/// Called when grayed color has changed.
		/// </summary>
		[Description("Called when grayed color has changed.")]
		public event GrayedColorChangedEventHandler GrayedColorChanged;

		#endregion


		#region Properties
		/// <summary>
		/// Called when drawing items. Determines if the item is to be drawn grayed.
		/// </summary>
		[Description("Called when drawing items. Determines if the item is to be drawn grayed.")]
		public GetGrayedStateDelegate GetGrayedState {
			set { getGrayedState = value; }
		}

		/// <summary>
		/// Color for drawing grayed items.
		/// </summary>
		[Description("Color for drawing grayed items.")]
		public Color GrayedColor {
			get { return grayedColor; }
			set {
				grayedColor = value;
				// A new brush is made on every set, so repeated sets allocate repeatedly.
				Brush oldGrayedBrush = grayedColorBrush;
				grayedColorBrush = new SolidBrush(value);
				if (oldGrayedBrush != System.Drawing.SystemBrushes.GrayText) {
					oldGrayedBrush.Dispose();
				}

				// raise event
				if (GrayedColorChanged!=null) {
					GrayedColorChanged(this, new EventArgs());
				}
			}
		}
		#endregion


		#region Construction/Destruction
		/// <summary>
		/// Ctor
		/// </summary>
		public GrayedComboBox()
		{
			// These system defaults apply until GrayedColor or ForeColor is set.
			grayedColor = System.Drawing.SystemColors.GrayText;
			foreColorBrush = System.Drawing.SystemBrushes.WindowText;
			grayedColorBrush = System.Drawing.SystemBrushes.GrayText;

			this.InitializeComponent();

		}

		#endregion

	
		#region Initialization
		/// <summary>
		/// Init
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.OnDrawItem);
			this.ForeColorChanged += new EventHandler(OnForeColorChanged);
			this.ResumeLayout(false);
		}

		#endregion

		
		#region Event Handlers
		/// <summary>
		/// Method for drawing items. 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnDrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			// don't draw empty items
			if (e.Index==-1) {
				return;
			}

			e.DrawBackground();

			Brush brush;

			// Order matters: a disabled control outranks selection, and selection outranks the
			// grayed callback, so a grayed entry still shows highlight text while selected.
			if ((e.State & DrawItemState.Disabled)==DrawItemState.Disabled) {
				brush = SystemBrushes.GrayText;
			} else if ((e.State & DrawItemState.Selected)==DrawItemState.Selected) {
				brush = SystemBrushes.HighlightText;
			} else if (getGrayedState!=null && getGrayedState(Items[e.Index])==true) {
				brush = grayedColorBrush;
			} else {
				brush = foreColorBrush; 
			}

			// retrieve entry from combo box
			object comboEntry = this.Items[e.Index];

			// retrieve additional textual data shown in combobox from display member
			string text = this.DisplayMember=="" || !(comboEntry is System.ComponentModel.ICustomTypeDescriptor) ? comboEntry.ToString() : 
				((System.ComponentModel.ICustomTypeDescriptor)comboEntry).GetProperties()[this.DisplayMember].GetValue(comboEntry).ToString();

			e.Graphics.DrawString(text, e.Font, brush, e.Bounds, System.Drawing.StringFormat.GenericDefault);
		
			// Draw the focus rectangle if the item has the focus.
			e.DrawFocusRectangle();
		}


		/// <summary>
		/// Called when foreground color changed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnForeColorChanged(object sender, EventArgs e)
		{
			// Rebuilt here because OnDrawItem draws with the cached brush, not with ForeColor
			// directly.
			Brush oldForeBrush = foreColorBrush;
			foreColorBrush = new SolidBrush(this.ForeColor);
			if (oldForeBrush != System.Drawing.SystemBrushes.WindowText) {
				oldForeBrush.Dispose();
			}
		}
		#endregion

		
	}

	#endregion

}

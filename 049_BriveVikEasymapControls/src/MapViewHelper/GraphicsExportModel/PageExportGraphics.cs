/*
 * Drives a wizard page where the user picks an image format, an export area and an output size for
 * a graphics export, and copies those choices into a WindowlessComponentGraphicsExportDocument
 * each time Document is read. Pixel size, centimetre size and resolution are three views of one
 * size. Committing any one of them recomputes the others through PixToCm and CmToPix, and the
 * width-to-height ratio of the exported component's location ties width to height. The page's own
 * writes to its text boxes raise commit events, so several counters stop re-entry while a
 * recomputation runs. Changing the format enables only the inputs that format supports, and a
 * non-positive pixel size turns off CanNext through CheckAllowNext.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.Collections.GenericBinaryTree;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Reflection;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Easymap.Controls.MapViewHelper;
using BriveVik.Easymap.Controls.MapViewHelper.ExportFormats;
using BriveVik.Export.ImageFormats;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;

using Size = BriveVik.Drawing.Size;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.Easymap.Controls.MapViewHelper.GraphicsExportModel;

public class PageExportGraphics : WizardPage
{
	/// <summary>
	/// Sizes above 2^15 pixels only get a warning icon; CheckAllowNext still lets Next through as
	/// long as both sizes are positive.
	/// </summary>
	private const float warningLimit = 32768;

	private WindowlessComponentGraphicsExportDocument m_doc;
	private WindowlessHostControl m_host;
	/// <summary>
	/// While above zero, the ImageWidth and ImageHeight setters return at once. This stops a pixel
	/// box's commit handler from writing the other box back while a setter is already running.
	/// </summary>
	private int m_nIngoreSetImageWidthOrHeight;
	/// <summary>
	/// Re-entry guard for the ImageWidthCM and ImageHeightCM setters.
	/// </summary>
	private int m_IgnoreSetImageCM;
	/// <summary>
	/// While above zero, combo selection events and OnImageFormatChanged do nothing, so rebinding
	/// or reselecting the format list does not refresh the page partway through.
	/// </summary>
	private int m_ImageFormatsChanging;
	private Export.ImageFormats.BaseImageFormat[] m_ImageFormats;

	/// <summary>
	/// Holds the selected format; the ImageFormat getter asserts that it equals the combo box's
	/// SelectedItem.
	/// </summary>
	private Export.ImageFormats.BaseImageFormat _currentImageFormat;
	/// <summary>
	/// While above zero, the centimetre commit handlers return without converting to pixels.
	/// </summary>
	private int m_nIngoreCmEvents;
	/// <summary>
	/// While above zero, the pixel commit handlers skip re-deriving the other dimension from the
	/// aspect ratio. This lets both centimetre values be converted one after the other.
	/// </summary>
	private int m_nIgnorePixEvents;

	public PageExportGraphics()
	{
		OnBeforeInitializeComponent();
		InitializeComponent();
		OnAfterInitializeComponent();

		if (DesignMode)
			return;

		// The designer sets these converters to null, so they are assigned here after
		// InitializeComponent.
		textBoxCmHeight.TypeConverter = new SizeFloatConverterCm();
		textBoxCmWidth.TypeConverter = new SizeFloatConverterCm();

		RegisterAusschnittRadioButton(radioButtonAlles);
		RegisterAusschnittRadioButton(radioButtonVisibleArea);
		RegisterAusschnittRadioButton(radioButtonSelectedObject);

		// Selecting the first resolution raises ResolutionChanged, which calls the centimetre
		// commit handlers. The counter makes them return before they read centimetre boxes that
		// are still empty.
		m_nIngoreCmEvents++;
		comboBoxResolutions.SelectedIndex = 0;
		m_nIngoreCmEvents--;

		CaptionImageIconProvider = WindowlessComponentGraphicsExportDocument.GetStaticIconProvider();
	}

	protected virtual void OnBeforeInitializeComponent() { }

	protected virtual void OnAfterInitializeComponent() { }
		
	protected override void Dispose( bool disposing ) {
		if( disposing && components != null ) 
			components.Dispose();
		if( disposing ) 
		{
			// The subscriber lists are cleared so the disposed page no longer holds references to
			// its listeners.
			DocumentChanged = null;
			HostChanged = null;
		}
		base.Dispose (disposing);

		_currentImageFormat = null;
		m_doc = null;
		m_host = null;
		m_ImageFormats = null;
	}

	/// <summary>
	/// Invalid parameters block the Next button.
	/// </summary>
	private bool InError {
		get { return !CanNext; }
		set { CanNext = !value; }
	}

	private void CheckAllowNext() {
		// Empty or unparsable text reads as 100, so this error appears only for an entered zero or
		// negative number.
		InError = ImageHeight <= 0 || ImageWidth <= 0;
		errorProviderInvalidParams.SetError( textBoxPixWidth, ImageWidth > 0?null:localizedTextBreiteMussGroesser0Sein.UnescapedValue );
		errorProviderInvalidParams.SetError( textBoxPixHeight, ImageHeight > 0?null:localizedTextHoeheMussGroesser0Sein.UnescapedValue );

		// This runs after the positive-size checks, so the warning replaces whatever those checks
		// set on the same box.
		if( ImageHeight > warningLimit )
			errorProviderInvalidParams.SetError( textBoxPixHeight, localizedTextWarnungGroesser2Pow15.UnescapedValue );

		if( ImageWidth > warningLimit )
			errorProviderInvalidParams.SetError( textBoxPixWidth, localizedTextWarnungGroesser2Pow15.UnescapedValue );
	}

	protected virtual void InitDocWithSettings() {
		int width = ImageWidth;
		int height = ImageHeight;
		int resolution = ToInt(Resolution);

		// Formats with a fixed resolution get their pixel size rescaled to that resolution. For
		// example, 1000 px at 300 dpi with a fixed 72×72 becomes round(1000*72/300) = 240 px.
		if(ImageFormat is IFormatWithFixedResolution fwfr ) {
			Drawing.SizeF res = fwfr.FixedResolution;

			width = ToInt(width*res.Width/Resolution );
			height = ToInt(height*res.Height/Resolution );
			resolution = ToInt(res.Width + res.Height) / 2;
		}

		ImageFormat.Width = width;
		ImageFormat.Height = height;
		m_doc.ImageFormat = ImageFormat;
		m_doc.Component = Component;
		m_doc.Clip = Clip;
		m_doc.ImageFormat.Viewport = Viewport;
		m_doc.ExportPaper = ExportPaper;
		// A format with a free resolution gets the resolution from the combo box, used for both
		// axes.
		if( ImageFormat is IFormatWithResolution ifr )
			ifr.Resolution = new BriveVik.Drawing.Size(ToInt(Resolution), ToInt(Resolution) );
		// Transparency is requested only when the paper is not exported.
		if( ImageFormat is IUseTransparency trans && trans.SupportsTransparency )
			trans.UseTransparency = !ExportPaper;

		if( ImageFormat is ExportFormats.GEOTIFFImageFormat gtif )
			gtif.ExportRoot = Component;
	}

	public event PropertyChangedEventHandler DocumentChanged;
	[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
	public WindowlessComponentGraphicsExportDocument Document {
		// Every read writes the current page settings into the document, so callers always get it
		// in sync. The Host setter's null check goes through this getter too.
		get	{
			if(m_doc!=(WindowlessComponentGraphicsExportDocument)null)
				InitDocWithSettings();
			return m_doc;
		}
		set	{
			m_doc = value;
			// The document's own format is taken over first, so that the later refresh and the
			// paper checkbox reflect that format.
			if(m_doc!=(WindowlessComponentGraphicsExportDocument)null && m_doc.ImageFormat !=null )
				ImageFormat = m_doc.ImageFormat;
			if(Host!=(WindowlessHostControl)null)
				AusschnittTypChanged(null, null);
			// A greyed box (a format that cannot leave the background empty) stays ticked.
			if(m_doc!=(WindowlessComponentGraphicsExportDocument)null)
				ExportPaper = m_doc.ExportPaper || !chkExportPaper.Enabled;
			if( DocumentChanged != null ) 
				DocumentChanged( this, new System.ComponentModel.PropertyChangedEventArgs( "Document" ));
		}
	}

	public event PropertyChangedEventHandler HostChanged;
	public WindowlessHostControl Host {
		get	{
			return m_host;
		}
		set	{
			m_host = value;
			// Reading Document here also pushes the settings into it before the export area is
			// recomputed for the new host.
			if(Document!=(WindowlessComponentGraphicsExportDocument)null)
				AusschnittTypChanged(null, null);
			if( HostChanged != null ) 
				HostChanged( this, new System.ComponentModel.PropertyChangedEventArgs( "Host" ));
		}
	}

	[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
	private int ImageWidth {
		// Empty text and text that cannot be parsed (letters, or a number outside the int range)
		// both fall back to 100.
		get {
			try {
				if (!String.IsNullOrEmpty(textBoxPixWidth.Text))
					return int.Parse(textBoxPixWidth.Text);
				return 100;
			}
			catch {
				return 100;
			}
		}
		set {
			if( m_nIngoreSetImageWidthOrHeight > 0 || DesignMode )
				return;

			// Writing Text fires the width box's commit event, and through it the height setter.
			// The counter makes that nested setter return, so the chain stops after one step.
			m_nIngoreSetImageWidthOrHeight++;
			textBoxPixWidth.Text = value.ToString();
			CalcCmBoxes();
			m_nIngoreSetImageWidthOrHeight--;
			CheckAllowNext();
		}
	}
	[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
	private int ImageHeight {
		get {
			try {
				if (String.IsNullOrEmpty(textBoxPixHeight.Text))
					return 100;
				return int.Parse(textBoxPixHeight.Text);
			}
			catch {
				return 100;
			}
		}
		set {
			if( m_nIngoreSetImageWidthOrHeight > 0 || DesignMode )
				return;

			m_nIngoreSetImageWidthOrHeight++;
			textBoxPixHeight.Text = value.ToString();
			CalcCmBoxes();
			m_nIngoreSetImageWidthOrHeight--;
			CheckAllowNext();
		}
	}

	private float ImageWidthCM {
		get {
			return (float)textBoxCmWidth.Value;
		}
		set {
			if( m_IgnoreSetImageCM > 0 || DesignMode )
				return ;
			m_IgnoreSetImageCM++;
			textBoxCmWidth.Value = value;
			m_IgnoreSetImageCM--;
		}
	}

	private float ImageHeightCM{
		get {
			return (float)textBoxCmHeight.Value;
		}
		set {
			if( m_IgnoreSetImageCM > 0 || DesignMode )
				return;
			m_IgnoreSetImageCM++;
			textBoxCmHeight.Value = value;
			m_IgnoreSetImageCM--;
		}
	}

	public bool ExportPaper {
		get	{
			return chkExportPaper.Checked;
		}
		set	{
			chkExportPaper.Checked = value;
		}
	}

	private Export.ImageFormats.BaseImageFormat[] AvailableImageFormats {
		get	{
			// Only available formats are offered, sorted by caption. The result is null when no
			// format list has been set.
			if(this.m_ImageFormats != null)
				return (from _if in m_ImageFormats where _if.Available
					orderby _if.Caption select _if).ToArray();
			return null;
		}
	}

	[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
	public Export.ImageFormats.BaseImageFormat[] ImageFormats {
		get	{
			return m_ImageFormats;
		}
		set	{
			// The counter keeps the combo box's selection events, and the ImageFormat setter's
			// refresh, from running while the data source is rebound. OnImageFormatChanged then
			// runs once after the counter drops.
			m_ImageFormatsChanging ++;
			try{
				var lastImgFormatTypeName = String.Empty;
				m_ImageFormats = value;
				comboBoxImageFormat.DataSource = null;
				comboBoxImageFormat.Items.Clear();
				comboBoxImageFormat.DataSource = this.AvailableImageFormats;

				comboBoxImageFormat.DisplayMember = "Caption";

				// The name starts empty, so the loop picks the first listed format, which is the
				// first by caption.
				if(String.IsNullOrEmpty(lastImgFormatTypeName) && comboBoxImageFormat.Items.Count > 0)
					lastImgFormatTypeName = comboBoxImageFormat.Items[0].GetType().FullName;
				foreach( object i in comboBoxImageFormat.Items )
				{
					if( i.GetType().FullName == lastImgFormatTypeName ) 
					{
						ImageFormat = i as BaseImageFormat;
						break;
					}
				}
			}finally {
				m_ImageFormatsChanging --;
			}
			OnImageFormatChanged();
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public BaseImageFormat ImageFormat
	{
		get
		{
			Common.Logging.TraceHelper.Assert( object.Equals( comboBoxImageFormat.SelectedItem, _currentImageFormat ), false ); 
			return _currentImageFormat;

		}
		set
		{
			// Setting the same format again does no UI refresh. A null format is stored, but the
			// combo box and the enabled states are left unchanged.
			if (_currentImageFormat == value)
				return;

			_currentImageFormat = value;

			if (DesignMode || value == null)
				return;
			{
				this.m_ImageFormatsChanging++;
				try
				{
					if (comboBoxImageFormat.SelectedItem != _currentImageFormat)
						comboBoxImageFormat.SelectedItem = _currentImageFormat;
				}
				finally
				{
					this.m_ImageFormatsChanging--;
				}
				OnImageFormatChanged();
			}
		}
	}

	private void comboBoxImageFormat_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (DesignMode || m_ImageFormatsChanging > 0)
			return;

		ImageFormat = comboBoxImageFormat.SelectedItem as BaseImageFormat;
	}

	protected WindowlessComponent DefaultComponent {
		get {
			// Uses the first child of the host's root container as the component to export when no
			// selected object is asked for.
			return (this.Host.Root as WindowlessContainer).Childs[0];
		}
	}

	protected virtual WindowlessComponent Component {
		set {}
		get {
			// With "selected object" checked, the root value of the host's selection is exported;
			// otherwise the default component.
			if(this.radioButtonSelectedObject.Checked)
				return this.Host.SelectedObjects.RootValue;
			return DefaultComponent;
		}
	}

	protected virtual ParallelogramF Clip {
		set {}
		get {
			if(radioButtonAlles.Checked) 
				return null;
			if(radioButtonVisibleArea.Checked)
				return null;
			if(radioButtonSelectedObject.Checked)
				return null;

			return null;
		}
	}

	/// <summary>
	/// Volle Sicht
	/// </summary>
	protected virtual ParallelogramF Viewport {
		// Uses the component's own location whenever Clip yields null.
		get {
			if(Clip!=null)
				return Clip;
			return Component.Location;
		}
	}


	[Browsable(false)]
	[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
	public float CurrentRatio {
		get {
			if( DesignMode )
				return 1;
			
			ParallelogramF l = Component.Location;
			
			if(Clip!= null)
				l = Clip;

			// Float division, so a zero height gives an infinite or NaN ratio instead of an
			// exception.
			return l.Width/l.Height;
		}
	}

	[Browsable(false)]
	[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
	public float CurrentCmWidth {
		get {
			if( DesignMode )
				return 0;
			if( Component is WindowlessRoot ){
				//100:2,54
				ParallelogramF loc = Component.Location;
				float dpiX = 72;// Default
				
				// The graphics object is created only to read the host's horizontal DPI; it is
				// disposed right away. For example, 960 units at 96 dpi give 960/(96/2.54) = 25.4
				// cm.
				using( Graphics gr = this.Host.CreateGraphics() )
				{
					dpiX = gr.DpiX;
				}

				return loc.Width/ (dpiX/2.54f);
			}

			ParallelogramF l = Component.Location;

			if(Clip!= null)
				l = Clip;
			
			// Other components lie in the coordinates of their parent, converted to centimetres
			// through the layout metric of that parent.
			return l.Width*LayoutMetricHelper.GetCmPerCoord(Component.Parent);
		}
	}

	public bool AllowExportAreaSelected
	{
		get
		{
			return this.radioButtonSelectedObject.Enabled;
		}
		set
		{
			this.radioButtonSelectedObject.Enabled = value;
		}
	}

	protected void RegisterAusschnittRadioButton(RadioButton rb) {	
		rb.CheckedChanged += AusschnittTypChanged;
	}

	private void  AusschnittTypChanged(object sender, EventArgs e) {
		if( DesignMode ) 
			return;

		// When there is no centimetre width, only the pixel height is re-derived from the current
		// width and ratio. Otherwise the centimetre size is set to the area's real size and
		// converted to pixels.
		if(CurrentCmWidth == 0 )
		{
			ImageHeight = ToInt(ImageWidth/CurrentRatio);
			return;
		}

		ImageWidthCM = CurrentCmWidth;
		ImageHeightCM = ImageWidthCM/CurrentRatio;
		// Writing each pixel box would otherwise make its commit handler re-derive the other
		// dimension from the ratio, between the width and height conversions.
		m_nIgnorePixEvents++;
		try {
			textBoxCmWidth_CommitChange( null, EventArgs.Empty );
			textBoxCmHeight_CommitChange( null, EventArgs.Empty );
		} finally {
			m_nIgnorePixEvents--;
		}
	}

	public float Resolution	{
		get {
			try {
				// Text that cannot be parsed falls back to 300.
				return Convert.ToSingle(comboBoxResolutions.Text);
			}
			catch { 
				return 300f;
			}
		}
	}

	/// <summary>
	/// In Pix
	/// </summary>
	private float PixToCm(int x){
		// For example, 1000 px at 300 dpi gives 1000/300*2.54 ≈ 8.47 cm.
		float cmpieces = x/Resolution;
		float cm = cmpieces * 2.54f;
		return cm;
	}

	/// <summary>
	/// x in Cm
	/// </summary>
	private int CmToPix(float x){
		// For example, 10 cm at 300 dpi gives 10/2.54*300 ≈ 1181.1, rounded to 1181 px.
		float inchpieces = x/2.54f;
		float res = inchpieces*Resolution;

		return ToInt(res);
	}

	private void CalcCmBoxes() {
		textBoxCmHeight.Value = PixToCm( ImageHeight );
		textBoxCmWidth.Value = PixToCm( ImageWidth );
	}

	private static int ToInt( float f ) {
		return (int) Math.Round( f );
	}

	private void textBoxPixWidth_CommitChange(object sender, EventArgs e) {
		if( m_nIgnorePixEvents > 0 || DesignMode )
			return;
		// For example, a width of 1000 and a ratio of 1.5 give a height of round(666.7) = 667.
		ImageHeight = ToInt(ImageWidth/CurrentRatio);
		CalcCmBoxes();
	}

	private void textBoxPixHeight_CommitChange(object sender, EventArgs e) {
		if( m_nIgnorePixEvents > 0 || DesignMode )
			return;
		ImageWidth = ToInt(ImageHeight*CurrentRatio);
		CalcCmBoxes();
	}

	private void textBoxCmWidth_CommitChange(object sender, EventArgs e) {
		if( m_nIngoreCmEvents > 0 || DesignMode )
			return;
		// Writing the pixel box below fires its commit handler, which refills the centimetre boxes
		// through CalcCmBoxes. The counter keeps that refill from converting back to pixels again.
		m_nIngoreCmEvents++;
		int pix = CmToPix( (float)textBoxCmWidth.Value );
		textBoxPixWidth.Text = pix.ToString();
		CheckAllowNext();
		m_nIngoreCmEvents--;
	}

	private void textBoxCmHeight_CommitChange(object sender, EventArgs e) {
		if( m_nIngoreCmEvents > 0 || DesignMode )
			return;
		m_nIngoreCmEvents++;
		int pix = CmToPix( (float)textBoxCmHeight.Value );
		textBoxPixHeight.Text = pix.ToString();
		CheckAllowNext();
		m_nIngoreCmEvents--;
	}

	private void ResolutionChanged(object sender, EventArgs e) {
		if(DesignMode)
			return;

		this.errorProviderInvalidParams.SetError(comboBoxResolutions, null);
		// Unparsable values and values up to 9.9 are flagged and leave the sizes unchanged.
		if(!float.TryParse(this.comboBoxResolutions.Text, out float resolution))
		{
			this.errorProviderInvalidParams.SetError(comboBoxResolutions, localizedTextAufloesungMussGroesser0Sein.UnescapedValue);
			return;
		}
		if(resolution <= 9.9f)
		{
			this.errorProviderInvalidParams.SetError(comboBoxResolutions, localizedTextAufloesungMussGroesser0Sein.UnescapedValue);
			return;
		}
		// The centimetre sizes are kept and the pixel sizes follow the new resolution. For
		// example, 10 cm at 150 dpi becomes 591 px.
		textBoxCmWidth_CommitChange( this, e );
		textBoxCmHeight_CommitChange( this, e );
	}

	private void OnImageFormatChanged() {
		if( DesignMode || m_ImageFormatsChanging > 0 )
			return ;

		// Centimetre input needs a resolution, free or fixed. Pixel input is switched off for
		// formats marked as having no pixels. The resolution combo is editable only for free
		// resolutions in pixel formats.
		bool resEnabled = ImageFormat is IFormatWithResolution || ImageFormat is IFormatWithFixedResolution;
		bool pixEnable = !HasNoPixelsAttribute.FormatHasNoPixels(ImageFormat);
		bool comboboxResEnabled = ImageFormat is IFormatWithResolution && pixEnable;
		textBoxCmHeight.Enabled = resEnabled;
		textBoxCmWidth.Enabled = resEnabled;
		textBoxPixHeight.Enabled = pixEnable;
		textBoxPixWidth.Enabled = pixEnable;
		this.comboBoxResolutions.Enabled = comboboxResEnabled;

		// Shows the average of the fixed resolution using integer division, so 72×73 shows as
		// 145/2 = 72. Setting Text raises ResolutionChanged, which recomputes pixels at that
		// value.
		if( ImageFormat is IFormatWithFixedResolution fwfr && !comboBoxResolutions.Enabled )
			comboBoxResolutions.Text = (ToInt(fwfr.FixedResolution.Width + fwfr.FixedResolution.Height)/2).ToString();

		if (textBoxPixWidth.Enabled)
			textBoxPixWidth.Focus();
		else if (textBoxCmWidth.Enabled)
			textBoxCmWidth.Focus();


		if (ImageFormat != null)
			this.propertyGrid1.SelectedObject = ImageFormat;
		// The property grid and its rule are hidden when the format exposes no properties.
		this.propertyGrid1.Visible = this.propertyGrid1.GridItems.Count > 0;
		this.horizontalRule4.Visible = this.propertyGrid1.Visible;

		// Formats that can neither be transparent nor leave the background empty force paper
		// export on and lock the checkbox.
		if( ImageFormat is IUseTransparency trans1 && trans1.SupportsTransparency || ImageFormat is IVectorImageFormat vec && vec.SupportsEmptyBackground) {
			this.chkExportPaper.Enabled = true;
		} else {
			this.chkExportPaper.Checked = true;
			this.chkExportPaper.Enabled = false;
		}
	}

	#region Set 1:1 Size
	private void btnSet1_1Size_Click(object sender, EventArgs e) {
		// Sets the centimetre size to the real size of the export area and converts it to pixels.
		// It uses the same steps as an area change but has no zero-width check.
		ImageWidthCM = CurrentCmWidth;
		ImageHeightCM = ImageWidthCM/CurrentRatio;
		m_nIgnorePixEvents++;
		try {
			textBoxCmWidth_CommitChange( null, EventArgs.Empty );
			textBoxCmHeight_CommitChange( null, EventArgs.Empty );
		} finally {
			m_nIgnorePixEvents--;
		}
	}
	#endregion

	#region Component Designer generated code

	private System.ComponentModel.IContainer components;
	protected System.Windows.Forms.ToolTip toolTip1;
	protected System.Windows.Forms.RadioButton radioButtonSelectedObject;
	protected System.Windows.Forms.RadioButton radioButtonVisibleArea;
	protected System.Windows.Forms.RadioButton radioButtonAlles;
	protected Common.Controls.Textfields.EditCommit textBoxPixHeight;
	protected Common.Controls.Textfields.EditCommit textBoxPixWidth;
	protected System.Windows.Forms.Label label2;
	protected System.Windows.Forms.Label label1;
	protected Common.Controls.Boxes.ComboBoxPlus comboBoxImageFormat;
	protected Common.Controls.Boxes.HorizontalRule horizontalRule1;
	protected Common.Controls.Boxes.HorizontalRule horizontalRule2;
	protected Common.Controls.Boxes.HorizontalRule horizontalRule3;
	protected Common.Controls.Textfields.ConvertingTextBox textBoxCmHeight;
	protected System.Windows.Forms.Label label3;
	protected System.Windows.Forms.Label label4;
	protected Common.Controls.Textfields.ConvertingTextBox textBoxCmWidth;
	protected System.Windows.Forms.Label label5;
	protected System.Windows.Forms.Label label6;
	protected System.Windows.Forms.ComboBox comboBoxResolutions;
	protected System.Windows.Forms.Label label7;
	protected System.Windows.Forms.TextBox textBoxExpectedFilesize;
	protected Common.Controls.Boxes.HorizontalRule horizontalRule4;
	protected Common.Controls.PropertyEditors.CommitablePropertyGrid propertyGrid1;
	protected System.Windows.Forms.CheckBox chkExportPaper;
	protected Common.Controls.Localization.LocalizedText localizedTextWirdErmittelt;
	protected System.Windows.Forms.ErrorProvider errorProviderInvalidParams;
	protected Common.Controls.Localization.LocalizedText localizedTextBreiteMussGroesser0Sein;
	protected Common.Controls.Localization.LocalizedText localizedTextHoeheMussGroesser0Sein;
	protected Common.Controls.Localization.LocalizedText localizedTextAufloesungMussGroesser0Sein;
	protected System.Windows.Forms.Button btnSet1_1Size;
	private Common.Controls.Localization.LocalizedText localizedTextWarnungGroesser2Pow15;

	/// <summary>
	/// The pixel boxes fire CommitChange on every Text assignment, including the page's own writes,
	/// which is why their handlers are guarded by counters. The resolution combo calls
	/// ResolutionChanged on both index and text changes.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageExportGraphics));
		this.radioButtonSelectedObject = new System.Windows.Forms.RadioButton();
		this.radioButtonVisibleArea = new System.Windows.Forms.RadioButton();
		this.radioButtonAlles = new System.Windows.Forms.RadioButton();
		this.label2 = new System.Windows.Forms.Label();
		this.label1 = new System.Windows.Forms.Label();
		this.textBoxPixHeight = new Common.Controls.Textfields.EditCommit();
		this.textBoxPixWidth = new Common.Controls.Textfields.EditCommit();
		this.horizontalRule1 = new Common.Controls.Boxes.HorizontalRule();
		this.comboBoxImageFormat = new Common.Controls.Boxes.ComboBoxPlus();
		this.horizontalRule2 = new Common.Controls.Boxes.HorizontalRule();
		this.horizontalRule3 = new Common.Controls.Boxes.HorizontalRule();
		this.textBoxCmHeight = new Common.Controls.Textfields.ConvertingTextBox();
		this.label3 = new System.Windows.Forms.Label();
		this.label4 = new System.Windows.Forms.Label();
		this.textBoxCmWidth = new Common.Controls.Textfields.ConvertingTextBox();
		this.label5 = new System.Windows.Forms.Label();
		this.label6 = new System.Windows.Forms.Label();
		this.comboBoxResolutions = new System.Windows.Forms.ComboBox();
		this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
		this.chkExportPaper = new System.Windows.Forms.CheckBox();
		this.btnSet1_1Size = new System.Windows.Forms.Button();
		this.label7 = new System.Windows.Forms.Label();
		this.textBoxExpectedFilesize = new System.Windows.Forms.TextBox();
		this.horizontalRule4 = new Common.Controls.Boxes.HorizontalRule();
		this.propertyGrid1 = new Common.Controls.PropertyEditors.CommitablePropertyGrid(this.components);
		this.localizedTextWirdErmittelt = new Common.Controls.Localization.LocalizedText(this.components);
		this.errorProviderInvalidParams = new System.Windows.Forms.ErrorProvider(this.components);
		this.localizedTextBreiteMussGroesser0Sein = new Common.Controls.Localization.LocalizedText(this.components);
		this.localizedTextHoeheMussGroesser0Sein = new Common.Controls.Localization.LocalizedText(this.components);
		this.localizedTextAufloesungMussGroesser0Sein = new Common.Controls.Localization.LocalizedText(this.components);
		this.localizedTextWarnungGroesser2Pow15 = new Common.Controls.Localization.LocalizedText(this.components);
		((System.ComponentModel.ISupportInitialize)(this.propertyGrid1)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.errorProviderInvalidParams)).BeginInit();
		this.SuspendLayout();
		// 
		// radioButtonSelectedObject
		// 
		resources.ApplyResources(this.radioButtonSelectedObject, "radioButtonSelectedObject");
		this.radioButtonSelectedObject.Name = "radioButtonSelectedObject";
		this.radioButtonSelectedObject.UseVisualStyleBackColor = true;
		// 
		// radioButtonVisibleArea
		// 
		resources.ApplyResources(this.radioButtonVisibleArea, "radioButtonVisibleArea");
		this.radioButtonVisibleArea.Name = "radioButtonVisibleArea";
		this.radioButtonVisibleArea.UseVisualStyleBackColor = true;
		// 
		// radioButtonAlles
		// 
		resources.ApplyResources(this.radioButtonAlles, "radioButtonAlles");
		this.radioButtonAlles.Checked = true;
		this.radioButtonAlles.Name = "radioButtonAlles";
		this.radioButtonAlles.TabStop = true;
		this.toolTip1.SetToolTip(this.radioButtonAlles, resources.GetString("radioButtonAlles.ToolTip"));
		this.radioButtonAlles.UseVisualStyleBackColor = true;
		// 
		// label2
		// 
		resources.ApplyResources(this.label2, "label2");
		this.label2.Name = "label2";
		// 
		// label1
		// 
		resources.ApplyResources(this.label1, "label1");
		this.label1.Name = "label1";
		// 
		// textBoxPixHeight
		// 
		this.textBoxPixHeight.FireCommitEventAtTextPropertyChange = true;
		this.textBoxPixHeight.InputFormat = Common.Controls.Textfields.EditCommitFormat.Integer;
		resources.ApplyResources(this.textBoxPixHeight, "textBoxPixHeight");
		this.textBoxPixHeight.Name = "textBoxPixHeight";
		this.toolTip1.SetToolTip(this.textBoxPixHeight, resources.GetString("textBoxPixHeight.ToolTip"));
		this.textBoxPixHeight.CommitChange += new System.EventHandler(this.textBoxPixHeight_CommitChange);
		// 
		// textBoxPixWidth
		// 
		this.textBoxPixWidth.FireCommitEventAtTextPropertyChange = true;
		this.textBoxPixWidth.InputFormat = Common.Controls.Textfields.EditCommitFormat.Integer;
		resources.ApplyResources(this.textBoxPixWidth, "textBoxPixWidth");
		this.textBoxPixWidth.Name = "textBoxPixWidth";
		this.toolTip1.SetToolTip(this.textBoxPixWidth, resources.GetString("textBoxPixWidth.ToolTip"));
		this.textBoxPixWidth.CommitChange += new System.EventHandler(this.textBoxPixWidth_CommitChange);
		// 
		// horizontalRule1
		// 
		resources.ApplyResources(this.horizontalRule1, "horizontalRule1");
		this.horizontalRule1.Name = "horizontalRule1";
		// 
		// comboBoxImageFormat
		// 
		resources.ApplyResources(this.comboBoxImageFormat, "comboBoxImageFormat");
		this.comboBoxImageFormat.DisplayMember = "Caption";
		this.comboBoxImageFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBoxImageFormat.Name = "comboBoxImageFormat";
		this.toolTip1.SetToolTip(this.comboBoxImageFormat, resources.GetString("comboBoxImageFormat.ToolTip"));
		this.comboBoxImageFormat.SelectedIndexChanged += new System.EventHandler(this.comboBoxImageFormat_SelectedIndexChanged);
		// 
		// horizontalRule2
		// 
		resources.ApplyResources(this.horizontalRule2, "horizontalRule2");
		this.horizontalRule2.Name = "horizontalRule2";
		// 
		// horizontalRule3
		// 
		resources.ApplyResources(this.horizontalRule3, "horizontalRule3");
		this.horizontalRule3.Name = "horizontalRule3";
		// 
		// textBoxCmHeight
		// 
		this.textBoxCmHeight.InputFormat = Common.Controls.Textfields.EditCommitFormat.Text;
		resources.ApplyResources(this.textBoxCmHeight, "textBoxCmHeight");
		this.textBoxCmHeight.Name = "textBoxCmHeight";
		this.toolTip1.SetToolTip(this.textBoxCmHeight, resources.GetString("textBoxCmHeight.ToolTip"));
		this.textBoxCmHeight.TypeConverter = null;
		this.textBoxCmHeight.Value = null;
		this.textBoxCmHeight.CommitChange += new System.EventHandler(this.textBoxCmHeight_CommitChange);
		// 
		// label3
		// 
		resources.ApplyResources(this.label3, "label3");
		this.label3.Name = "label3";
		// 
		// label4
		// 
		resources.ApplyResources(this.label4, "label4");
		this.label4.Name = "label4";
		// 
		// textBoxCmWidth
		// 
		this.textBoxCmWidth.InputFormat = Common.Controls.Textfields.EditCommitFormat.Text;
		resources.ApplyResources(this.textBoxCmWidth, "textBoxCmWidth");
		this.textBoxCmWidth.Name = "textBoxCmWidth";
		this.toolTip1.SetToolTip(this.textBoxCmWidth, resources.GetString("textBoxCmWidth.ToolTip"));
		this.textBoxCmWidth.TypeConverter = null;
		this.textBoxCmWidth.Value = null;
		this.textBoxCmWidth.CommitChange += new System.EventHandler(this.textBoxCmWidth_CommitChange);
		// 
		// label5
		// 
		resources.ApplyResources(this.label5, "label5");
		this.label5.Name = "label5";
		// 
		// label6
		// 
		resources.ApplyResources(this.label6, "label6");
		this.label6.Name = "label6";
		// 
		// comboBoxResolutions
		// 
		this.comboBoxResolutions.FormattingEnabled = true;
		this.comboBoxResolutions.Items.AddRange(new object[] {
			resources.GetString("comboBoxResolutions.Items"),
			resources.GetString("comboBoxResolutions.Items1"),
			resources.GetString("comboBoxResolutions.Items2"),
			resources.GetString("comboBoxResolutions.Items3")});
		resources.ApplyResources(this.comboBoxResolutions, "comboBoxResolutions");
		this.comboBoxResolutions.Name = "comboBoxResolutions";
		this.toolTip1.SetToolTip(this.comboBoxResolutions, resources.GetString("comboBoxResolutions.ToolTip"));
		this.comboBoxResolutions.SelectedIndexChanged += new System.EventHandler(this.ResolutionChanged);
		this.comboBoxResolutions.TextChanged += new System.EventHandler(this.ResolutionChanged);
		// 
		// chkExportPaper
		// 
		resources.ApplyResources(this.chkExportPaper, "chkExportPaper");
		this.chkExportPaper.Name = "chkExportPaper";
		this.toolTip1.SetToolTip(this.chkExportPaper, resources.GetString("chkExportPaper.ToolTip"));
		this.chkExportPaper.UseVisualStyleBackColor = true;
		// 
		// btnSet1_1Size
		// 
		resources.ApplyResources(this.btnSet1_1Size, "btnSet1_1Size");
		this.btnSet1_1Size.Name = "btnSet1_1Size";
		this.toolTip1.SetToolTip(this.btnSet1_1Size, resources.GetString("btnSet1_1Size.ToolTip"));
		this.btnSet1_1Size.UseVisualStyleBackColor = true;
		this.btnSet1_1Size.Click += new System.EventHandler(this.btnSet1_1Size_Click);
		// 
		// label7
		// 
		resources.ApplyResources(this.label7, "label7");
		this.label7.Name = "label7";
		// 
		// textBoxExpectedFilesize
		// 
		this.textBoxExpectedFilesize.BorderStyle = System.Windows.Forms.BorderStyle.None;
		resources.ApplyResources(this.textBoxExpectedFilesize, "textBoxExpectedFilesize");
		this.textBoxExpectedFilesize.Name = "textBoxExpectedFilesize";
		this.textBoxExpectedFilesize.ReadOnly = true;
		// 
		// horizontalRule4
		// 
		resources.ApplyResources(this.horizontalRule4, "horizontalRule4");
		this.horizontalRule4.Name = "horizontalRule4";
		// 
		// propertyGrid1
		// 
		resources.ApplyResources(this.propertyGrid1, "propertyGrid1");
		this.propertyGrid1.Name = "propertyGrid1";
		this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.NoSort;
		// 
		// localizedTextWirdErmittelt
		// 
		resources.ApplyResources(this.localizedTextWirdErmittelt, "localizedTextWirdErmittelt");
		// 
		// errorProviderInvalidParams
		// 
		this.errorProviderInvalidParams.ContainerControl = this;
		// 
		// localizedTextBreiteMussGroesser0Sein
		// 
		resources.ApplyResources(this.localizedTextBreiteMussGroesser0Sein, "localizedTextBreiteMussGroesser0Sein");
		// 
		// localizedTextHoeheMussGroesser0Sein
		// 
		resources.ApplyResources(this.localizedTextHoeheMussGroesser0Sein, "localizedTextHoeheMussGroesser0Sein");
		// 
		// localizedTextAufloesungMussGroesser0Sein
		// 
		resources.ApplyResources(this.localizedTextAufloesungMussGroesser0Sein, "localizedTextAufloesungMussGroesser0Sein");
		// 
		// localizedTextWarnungGroesser2Pow15
		// 
		resources.ApplyResources(this.localizedTextWarnungGroesser2Pow15, "localizedTextWarnungGroesser2Pow15");
		// 
		// PageExportGraphics
		// 
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
		this.CanFinish = false;
		resources.ApplyResources(this, "$this");
		this.Controls.Add(this.btnSet1_1Size);
		this.Controls.Add(this.chkExportPaper);
		this.Controls.Add(this.textBoxExpectedFilesize);
		this.Controls.Add(this.label7);
		this.Controls.Add(this.propertyGrid1);
		this.Controls.Add(this.horizontalRule4);
		this.Controls.Add(this.textBoxCmHeight);
		this.Controls.Add(this.label3);
		this.Controls.Add(this.label4);
		this.Controls.Add(this.textBoxCmWidth);
		this.Controls.Add(this.textBoxPixHeight);
		this.Controls.Add(this.label2);
		this.Controls.Add(this.horizontalRule3);
		this.Controls.Add(this.label1);
		this.Controls.Add(this.textBoxPixWidth);
		this.Controls.Add(this.radioButtonSelectedObject);
		this.Controls.Add(this.horizontalRule2);
		this.Controls.Add(this.radioButtonVisibleArea);
		this.Controls.Add(this.comboBoxImageFormat);
		this.Controls.Add(this.radioButtonAlles);
		this.Controls.Add(this.horizontalRule1);
		this.Controls.Add(this.label6);
		this.Controls.Add(this.label5);
		this.Controls.Add(this.comboBoxResolutions);
		this.Name = "PageExportGraphics";
		((System.ComponentModel.ISupportInitialize)(this.propertyGrid1)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.errorProviderInvalidParams)).EndInit();
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	#endregion
}

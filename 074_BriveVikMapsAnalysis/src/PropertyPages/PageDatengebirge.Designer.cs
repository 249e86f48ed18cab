namespace BriveVik.Maps.Analysis.PropertyPages
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;

	using BriveVik.WindowlessComponents;
	using BriveVik.WindowlessComponents.Special;

	using BriveVik.Geometry;

	using BriveVik.Drawing;
	using BriveVik.Drawing.Winforms;

	using BriveVik.Common;
	using BriveVik.Common.Conversion;
	using BriveVik.Common.Graphics;
	using static BriveVik.Common.Resources;
	using BriveVik.Common.Controls.HighDPI;
	using BriveVik.Common.Controls.Localization;
	using BriveVik.Common.Controls.PropertyEditors;
	using BriveVik.Common.TypeConverter;

	using BriveVik.Data.Common;
	using BriveVik.Data.Aggregation;

	using BriveVik.Charts;
	using BriveVik.Charts.Winforms;

	using BriveVik.Classify;
	using BriveVik.Classify.WinForms.UI;

	using BriveVik.Maps.Providers;
	using BriveVik.Maps.Analysis.Common;
	using BriveVik.Maps.Analysis.Mapbased;
	using BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl;
	using DatengebirgeImpl = BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl;

	[System.ComponentModel.ToolboxItem(false)]
	public class PageDatengebirge : PageKlassifizierung
	{
		private KlassifizierungMeasuremtUnits m_unit = KlassifizierungMeasuremtUnits.LayerMetric;
		private double m_dAbstand;

		
		public PageDatengebirge()
		{
			BeforeDerivateInitialize();
			InitializeComponent();
			AfterDerivateInitialize();
			Init();
		}

	
		public PageDatengebirge(IKlassifizierungEditCtrl replacedControl) : base(replacedControl)
		{
			_ = this.MinimumSize;

			InitializeComponent();

			Init();
		}

		
		private void Init()
		{
			TypeConverter	conv;
			var grid =this.GetSettingsGrid();
			if(grid == null)throw new System.InvalidOperationException();

			grid.GridItems.Add(this.settingsGridCategoryItemBerechnung);
			this.settingsGridItemUmkreis.Converter = new SizeFloatConverterMButShowKm();
			this.settingsGridItemUmkreis.PropertyValue = 1.0f;
			grid.GridItems.Add(this.settingsGridItemUmkreis);

			conv = new KlassifizierungMeasuremtUnitsSpecialConverter();
			this.settingsGridComboboxItemBezug.Converter = conv;
			this.settingsGridComboboxItemBezug.Editor = new BriveVik.Drawing.Winforms.Design.Generic.LTOnUITypeEditor<KlassifizierungMeasuremtUnitsSpecialEditor>();
			grid.GridItems.Add(this.settingsGridComboboxItemBezug);

			this.settingsGridItemGewichtungsmodus.PropertyValue = DatengebirgeImpl.WeightingMode.WeightConstant;
			this.settingsGridItemGewichtungsmodus.Converter = new DatengebirgeImpl.WeightingModeConverter();
			this.settingsGridItemGewichtungsmodus.Editor = new DatengebirgeImpl.WeightingModeEditor();
			grid.GridItems.Add(this.settingsGridItemGewichtungsmodus);
			PerformLayout();
		}

		protected
		override void
			Dispose
				(
					bool
						disposing
				)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			if (disposing)
				{
				this.WeightingModeChanged = null;
				this.AbstandChanged = null;
			}

			base.Dispose(disposing);
		}

		#region Generated code

		private IContainer components;
		private BriveVik.Common.Controls.HighDPI.ErrorProvider	errorProvider1 ;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextBiteZahlEingeben;
		private BriveVik.Common.Controls.PropertyEditors.SettingsGridCategoryItem settingsGridCategoryItemBerechnung;
		private BriveVik.Common.Controls.PropertyEditors.SettingsGridItem settingsGridItemUmkreis;
		private BriveVik.Common.Controls.PropertyEditors.SettingsGridItem settingsGridComboboxItemBezug;
		private BriveVik.Common.Controls.PropertyEditors.SettingsGridItem settingsGridItemGewichtungsmodus;

		#endregion
		public event System.EventHandler WeightingModeChanged ;
		public DatengebirgeImpl.WeightingMode WeightingMode
		{
			get
			{
				
				if(!(this.settingsGridItemGewichtungsmodus.PropertyValue is DatengebirgeImpl.WeightingMode))return DatengebirgeImpl.WeightingMode.WeightConstant;
				return (DatengebirgeImpl.WeightingMode)this.settingsGridItemGewichtungsmodus.PropertyValue;
			}
			set
			{
				this.settingsGridItemGewichtungsmodus.PropertyValue = value;
			}
}

		public event System.EventHandler AbstandChanged ;
		public double Abstand
		{
			get
			{
				return this.m_dAbstand;
			}
			set
			{
				m_dAbstand = value;
				settingsGridItemUmkreis.PropertyValue = (float)value;
			}
		}

		private void settingsGridItemUmkreis_PropertyValueChanged(System.Object sender, System.EventArgs e)
		{
			
			double dValue;
			if(!LTConvert.TryToDouble(this.settingsGridItemUmkreis.PropertyValue, out dValue))return;
			this.m_dAbstand = dValue;
			if(this.AbstandChanged  != null)this.AbstandChanged(this, System.EventArgs.Empty);
		}

		private void settingsGridItemGewichtungsmodus_PropertyValueChanged(System.Object sender, System.EventArgs e)
		{
			if(this.WeightingModeChanged  != null)this.WeightingModeChanged(this, System.EventArgs.Empty);
		}

		public bool AllowEditKlassifizierungGroesseUnit
		{
			get
			{
				return settingsGridComboboxItemBezug.Visible;
			}
			set
			{
				settingsGridComboboxItemBezug.Visible = value;
			}
		}

		public event System.EventHandler KlassifizierungGroesseUnitChanged;
		
		public KlassifizierungMeasuremtUnits KlassifizierungGroesseUnit
		{
			get{return m_unit;}
			set
			{
				
				var old=this.KlassifizierungGroesseUnit;
				m_unit = value;
				settingsGridComboboxItemBezug.PropertyValue = m_unit;
				if(m_unit == KlassifizierungMeasuremtUnits.MeasurementTarget)this.settingsGridItemUmkreis.Converter = new BriveVik.Common.TypeConverter.SizeFloatConverterCm();
				else this.settingsGridItemUmkreis.Converter = new BriveVik.Common.TypeConverter.SizeFloatConverterMButShowKm();
				if(m_unit != old)
					if(this.KlassifizierungGroesseUnitChanged  != null)this.KlassifizierungGroesseUnitChanged(this, System.EventArgs.Empty);
			}
		}

		
		private void settingsGridComboboxItemBezug_PropertyValueChanged(System.Object sender, System.EventArgs e)
		{
			KlassifizierungMeasuremtUnits	z;
			double		wert;
			KlassifizierungMeasuremtUnits		old;

			if (!(settingsGridComboboxItemBezug.PropertyValue is KlassifizierungMeasuremtUnits)) return; 
			z = (KlassifizierungMeasuremtUnits)settingsGridComboboxItemBezug.PropertyValue;
			wert = this.Abstand;

			old = this.KlassifizierungGroesseUnit;
			this.KlassifizierungGroesseUnit = z;

			if(z == KlassifizierungMeasuremtUnits.LayerMetric && old == KlassifizierungMeasuremtUnits.MeasurementTarget)this.Abstand = wert * 100000.0;
			else if(z == KlassifizierungMeasuremtUnits.MeasurementTarget && old == KlassifizierungMeasuremtUnits.LayerMetric)this.Abstand = wert / 100000.0;
			if(wert != this.Abstand)if(this.AbstandChanged  != null)this.AbstandChanged(this, System.EventArgs.Empty);
		}

		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(PageDatengebirge));
			this.errorProvider1 = new BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
			this.localizedTextBiteZahlEingeben = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.settingsGridCategoryItemBerechnung = new BriveVik.Common.Controls.PropertyEditors.SettingsGridCategoryItem();
			this.settingsGridItemUmkreis = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
			this.settingsGridComboboxItemBezug = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
			this.settingsGridItemGewichtungsmodus = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// localizedTextBiteZahlEingeben
			// 
			resources.ApplyResources(this.localizedTextBiteZahlEingeben, "localizedTextBiteZahlEingeben");
			// 
			// settingsGridCategoryItemBerechnung
			// 
			resources.ApplyResources(this.settingsGridCategoryItemBerechnung, "settingsGridCategoryItemBerechnung");
			((BriveVik.Common.Controls.PropertyEditors.SettingsGridItem)(this.settingsGridCategoryItemBerechnung)).ReadOnly = true;
			// 
			// settingsGridItemUmkreis
			// 
			resources.ApplyResources(this.settingsGridItemUmkreis, "settingsGridItemUmkreis");
			this.settingsGridItemUmkreis.PropertyValueChanged += new System.EventHandler(this.settingsGridItemUmkreis_PropertyValueChanged);
			// 
			// settingsGridComboboxItemBezug
			// 
			resources.ApplyResources(this.settingsGridComboboxItemBezug, "settingsGridComboboxItemBezug");
			this.settingsGridComboboxItemBezug.PropertyValueChanged += new System.EventHandler(this.settingsGridComboboxItemBezug_PropertyValueChanged);
			// 
			// settingsGridItemGewichtungsmodus
			// 
			resources.ApplyResources(this.settingsGridItemGewichtungsmodus, "settingsGridItemGewichtungsmodus");
			this.settingsGridItemGewichtungsmodus.PropertyValueChanged += new System.EventHandler(this.settingsGridItemGewichtungsmodus_PropertyValueChanged);
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "PageDatengebirge";
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
	}

	class KlassifizierungMeasuremtUnitsSpecialConverter
		: KlartextTypeConverter
	{
		public
		KlassifizierungMeasuremtUnitsSpecialConverter()
			: base
				(
					new object[]
					{
						KlassifizierungMeasuremtUnits.LayerMetric
						, KlassifizierungMeasuremtUnits.MeasurementTarget
						}
					, new string[]
					{
						BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl.DatengebirgeImpl_Resources.KlassifizierungMeasuremtUnits_LayerMetric
						, BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl.DatengebirgeImpl_Resources.KlassifizierungMeasuremtUnits_MeasurementTarget
						}
				   )
		{
		}
	}
	public class KlassifizierungMeasuremtUnitsSpecialEditor
		: System.Drawing.Design.UITypeEditor
	{

		public
		override
		bool
			GetPaintValueSupported
				(
					ITypeDescriptorContext
						context
				)
		{
			
			return true;
		}
		public
		override
		void
			PaintValue
				(
					PaintValueEventArgs
						e
				)
		{
			System.Drawing.Bitmap	img;
			string		icoXaml;

			if(!(e.Value is KlassifizierungMeasuremtUnits))return;
			var d = (KlassifizierungMeasuremtUnits)e.Value;

			icoXaml = null;
			if(d == KlassifizierungMeasuremtUnits.MeasurementTarget)icoXaml = BriveVik.WindowlessComponents.Special.Predefined.Paper.GetStaticXamlIconDef();
			else icoXaml = BriveVik.WindowlessComponents.Special.Predefined.GeographicArea.GetStaticXamlIconDef();
			if(icoXaml == null)return;

			img = XamlImageCache.Instance.GetBitmap(icoXaml, e.Bounds.Size.FromGDI()).ToGDI();
			e.Graphics.DrawImage(img, e.Bounds);
		}
	}
}

/*
 * Read-only holder for one feature's style, split into brush, pen, symbol and label parts plus a
 * name and a unit. Values come only from the constructor that takes a native OGRStyleMgr pointer,
 * through InitFromOgrStyleManager; the parameterless constructor leaves every field at its
 * default.
 */
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.OGRWrapper
{
	public partial class FeatureStyleProperties
	{
		/// <summary>
		/// _Name and _Unit hold the style-wide values; each group below keeps its own colour, size
		/// and unit fields.
		/// </summary>
		private string      _Name;
		private FeatureStyleUnits  _Unit;


        private string            _OgrBrushDefinition;
		private string            _BrushForeColor;
		private HatchStyle        _OgrBrushHatchStyle;

        private string            _OgrPenDefinition;
		private string            _PenStrokeColor;
		private double            _PenStrokeWidth;
		private FeatureStyleUnits  _PenUnit;
		private DashStyle         _PenDashStyle;

        private string            _OgrSymbolDefinition;
		private string            _Symbol;
		private string            _SymbolColor;
		private double            _SymbolSize;
		private FeatureStyleUnits  _SymbolUnit;

        private string            _OgrLabelDefinition;
		private string            _FontColor;
		private string            _FontName;
		private double            _FontSize;
		private FeatureStyleUnits  _FontUnit;

		/// <summary>
		/// Starts true, so an instance from the parameterless constructor reports IsEmpty, with
		/// null strings, zero sizes and default enum values.
		/// </summary>
		private bool _IsEmpty = true;

        /// <summary>
        /// Takes an unsafe native pointer, so callers need an unsafe context; every field value
        /// comes from InitFromOgrStyleManager.
        /// </summary>
        public unsafe FeatureStyleProperties( OGRStyleMgr* pOgrStyleManager)
		{
			InitFromOgrStyleManager( pOgrStyleManager);
		}

        public FeatureStyleProperties()
        {
        }

        /// <summary>
        /// Gibt an, ob eine OGR-Featurestyle-Spezifikation enthalten war
        /// Oder ob nur Standardwerte vorhanden sind.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return _IsEmpty;
            }
        }
        
        public string Name
        {
            get { return _Name;}
        }

		public FeatureStyleUnits Unit
		{
			get { return _Unit;}
		}

		public string BrushDefinition
		{
			get { return _OgrBrushDefinition;}
		}

		public string PenDefinition
		{
			get { return _OgrPenDefinition;}
		}

		public string SymbolDefinition
		{
			get { return _OgrSymbolDefinition;}
		}

		public string LabelDefinition
		{
			get { return _OgrLabelDefinition;}
		}
                                
		public string BrushForeColor
		{
			get{ return _BrushForeColor;}
		}

		public HatchStyle BrushHatchStyle
		{
			get{return _OgrBrushHatchStyle;}
		}

		public string PenStrokeColor
		{
			get { return _PenStrokeColor;}
		}

		/// <summary>
		/// The unit for this width is kept apart from Unit, in _PenUnit.
		/// </summary>
		public double StrokeWidth
		{
			get { return _PenStrokeWidth;}
		}

		public string FontName
		{
			get {return _FontName;}
		}

		public string FontColor
		{
			get{return _FontColor;}
		}

		/// <summary>
		/// On an instance built without a style manager this is 0.
		/// </summary>
		public double FontSize
		{
			get{return _FontSize;}
		}
    
		//
		// Return symbol string like '1' or '12'
		//
		public string Symbol
		{
			get{return _Symbol;}
		}

		public double SymbolSize
		{
			get { return _SymbolSize;}
		}

		public string SymbolColor
		{
			get { return _SymbolColor;}
		}
	}
}

/*
 * Declares the dispatch interfaces through which COM clients reach sheets, shapes, text elements,
 * table and view data sources, a text data provider, symbols, tile export settings, transforms and
 * unhandled-exception arguments. Most component interfaces open with the same four members: Name,
 * Caption, Items and Deleted. The shape, text element and windowless component interfaces then
 * repeat one long list of geometry, selection, visibility and hit-test members in the same order.
 * These members are declared in each interface rather than inherited, so a change to a shared
 * member has to be copied into every interface that lists it. Apart from the array indexer at the
 * end, no member carries a DispId, so the runtime assigns the dispatch identifiers.
 */
using Easymap.AddIn.Analyse;
using Easymap.AddIn.Common;
using Easymap.AddIn.Common.Graphics;
using Easymap.AddIn.Elements;
using Easymap.AddIn.Data;
using Easymap.AddIn.Mapping;
using System;
using System.Runtime.InteropServices;

namespace Easymap.AddIn.COM
{
	// => siehe Intf.Wnd.....
	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IShape
	{
		#region ILTBaseComponent

		/// <summary>
		/// These four members recur at the head of ISheet, ISymbolAnalysis, ITableDataSource,
		/// ITextDataProvider, ITextElement, IView and IViewDataSource; IWindowlessComponent lists
		/// them without the region.
		/// </summary>
		string Name { get; set; }

		string Caption { get; set; }

		/// <summary>
		/// Items has no setter, so a client cannot replace the collection object with another one.
		/// </summary>
		LTComponentCollection Items { get; }

		bool Deleted { get; }
		#endregion

		bool AllowCopy { get; }

		Pen Border { get; }

		bool CanDrag { get; }

		bool CanFocus { get; }

		bool CanInsertInto(WindowlessComponent container);

		bool CanSelect { get; }

		Document Document { get; }

		bool EffectiveVisible { get; }

		Brush Fill { get; }

		/// <summary>
		/// Gibt der Komponente den Eingabefokus
		/// </summary>
		void Focus();

		bool HasFocus { get; }

		bool HideSelection { get; }

		bool Highlighted { get; set; }

		bool HitsOutsideLocation { get; }

		/// <summary>
		/// Erzwingt das Neuzeichnen
		/// </summary>
		void Invalidate();

		bool IsBorderVisible { get; }

		bool IsShadowVisible { get; }

		bool KeepAspectRatio { get; }

		/// <summary>
		/// Location is exposed as a Get/Set method pair rather than as a property; the
		/// root-relative pair and the viewport pair further down follow the same pattern.
		/// </summary>
		Location GetLocation();

		void SetLocation(Location location);

		Measurement Measurement { get; }

		bool Moveable { get; }

		MoveMode MoveMode { get; }

		WindowlessComponent Parent { get; }

		string Path { get; }

		WindowlessComponent Root { get; }

		Location GetRootLocation();

		void SetRootLocation(Location location);

		/// <summary>
		/// Setzt das Objekt in der Selektion
		/// </summary>
		/// <param name="multiselect">Multiselekt: vorhandene Selektion bleibt bestehen</param>
		bool Select(bool multiselect);

		/// <summary>
		/// Selected can be set directly and can also be changed through Select and UnSelect, both
		/// of which return a bool.
		/// </summary>
		bool Selected { get; set; }

		Location SensitiveLocation { get; }

		Pen Shadow { get; }

		Sheet Sheet { get; }

		bool Sizable { get; }

		Transform Transform { get; }

		/// <summary>
		/// Entfernt die Auswahl vom Objekt
		/// </summary>
		bool UnSelect();

		/// <summary>
		/// gibt die nutzbare Fläche eines Objekts zurück
		/// </summary>
		Location UsableArea { get; }

		/// <summary>
		/// Gibt den Kartenausschnitt als Rechteck inaktueller Koordinaten-Einheit zurück
		/// </summary>
		Location GetViewport();

		/// <summary>
		/// Setzt den Kartenausschnitt
		/// </summary>
		void SetViewport(Location location);

		bool Visible { get; set; }
		/// <summary>
		/// HitTest, GetChildsAt and GetFirstChildAt take a point plus a HitTestAccuracy, whereas
		/// GetAllElementsAtLocation takes only the point.
		/// </summary>
		bool HitTest(PointF location, HitTestAccuracy accuracy);
		WindowlessComponentArray GetChildsAt(PointF location, HitTestAccuracy accuracy);
		/// <summary>
		/// The ToScreen and ToParent conversions come in a rectangle form and a point form, and
		/// each returns the converted value.
		/// </summary>
		RectangleF RectangleToScreen(RectangleF value);
		RectangleF RectangleToParent(RectangleF value);
		PointF PointToScreen(PointF value);
		PointF PointToParent(PointF value);
		WindowlessComponent GetFirstChildAt(PointF location, HitTestAccuracy accuracy);
		bool CanSelectChilds { get; }
		/// <summary>
		/// Bounds and ClientBounds can be set as a whole RectangleF, or through SetBounds and
		/// SetClientBounds with separate left, top, width and height floats.
		/// </summary>
		RectangleF Bounds { get; set; }
		void SetBounds(float left, float top, float width, float height);
		RectangleF ClientBounds { get; set; }
		void SetClientBounds(float left, float top, float width, float height);
		WindowlessComponentArray GetAllElementsAtLocation(PointF pt);
		ScaleSettings ScaleSettings { get; }
		string ExclusiveVisibilityGroup { get; set; }
		string UniformVisibilityGroup { get; set; }
		/// <summary>
		/// Appearance is the one member IShape has beyond the list it shares with ITextElement and
		/// IWindowlessComponent.
		/// </summary>
		ShapeAppearance Appearance { get; set; }
	}

	// => siehe Intf.Wnd.ISheet
	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ISheet
	{
		#region ILTBaseComponent

		string Name { get; set; }

		string Caption { get; set; }

		LTComponentCollection Items { get; }

		bool Deleted { get; }
		#endregion
		/// <summary>
		/// CurrentMode has no setter; the Set...Mode methods below are what this interface offers
		/// for switching modes.
		/// </summary>
		SheetCurrentMode CurrentMode { get; }

		/// <summary>
		/// IsDirty has no setter, and SetDirty is the only dirty-related member a client can call.
		/// </summary>
		bool IsDirty { get; }

		bool ReadOnly { get; set; }

		void Redraw();

		bool Selectable { get; set; }

		SelectedObjectCollection SelectedObjects { get; }

		void SetDefaultMode();

		void SetDirty();

		void SetMeasureMode();

		void SetPanMode();

		void SetSelectPolygonMode();

		void SetSelectRadiusMode();

		void SetSelectRectangleMode();

		void SetZoomMode();

		bool ShowLineal { get; set; }

		bool ShowProperties { get; set; }

		/// <summary>
		/// Every zoom member takes no arguments except ZoomToRectangle and ZoomToLayerElements,
		/// which are declared further down.
		/// </summary>
		void Zoom100();

		void ZoomAll();

		void ZoomIn();

		void ZoomLast();

		void ZoomOut();

		void ZoomSelection();

		MapCollection Maps { get; }

		/// <summary>
		/// Root returns a Paper here, whereas Root on the shape interfaces returns a
		/// WindowlessComponent.
		/// </summary>
		Paper Root { get; }

		bool LockSelectionContainer { get; set; }

		/// <summary>
		/// SelectionContainer is settable alongside LockSelectionContainer; SheetEvents declares
		/// Before and After callbacks for changes of the selection container.
		/// </summary>
		WindowlessComponent SelectionContainer { get; set; }

		void ZoomToRectangle(RectangleF rect);

		bool ShowWorkspace { get; set; }

		/// <summary>
		/// keys is marshalled as a SAFEARRAY of strings and passed by ref. A COM caller must
		/// therefore pass a variable holding the array, and any array the callee assigns is
		/// returned through it.
		/// </summary>
		void ZoomToLayerElements(MapLayer referenceLayer, [MarshalAs(UnmanagedType.SafeArray)] ref string[] keys);

		/// <summary>
		/// Unlike ClientBounds on the shape interfaces, ClientBounds on the sheet is get-only and
		/// has no Set method.
		/// </summary>
		RectangleF ClientBounds { get; }
		WindowlessComponent Window { get; }
		HighlightedObjectCollection HighlightedObjects { get; }
		bool UseDisplayScale { get; set; }
	}

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ISymbol
	{
		string Filename { get; }
		SizeF Size { get; }
		/// <summary>
		/// imageSize is a single int, while Size reports width and height as a SizeF; the
		/// replacement colour is passed as a string.
		/// </summary>
		void SaveToBitmap(string filename, int imageSize, string htmlReplacementColor);
	}

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ISizeF
	{
		/// <summary>
		/// Both dimensions are settable floats.
		/// </summary>
		float Width { get; set; }
		float Height { get; set; }
	}

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ISymbolAnalysis
	{
		#region ILTBaseComponent

		string Name { get; set; }

		string Caption { get; set; }

		LTComponentCollection Items { get; }

		bool Deleted { get; }
		#endregion
		/// <summary>
		/// The input DataSource is a read-only property, while GetResultDataSource is a separate
		/// method returning a second DataSource; KeyColumnName is read-only.
		/// </summary>
		AnalysisLayer AnalysisLayer { get; }
		bool Visible { get; set; }
		AnalysisClassificationCollection Classifications { get; }
		DataSource DataSource { get; }
		string KeyColumnName { get; }
		DataSource GetResultDataSource();
	}

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITableDataSource
    {
        #region ILTBaseComponent

        string Name { get; set; }

        string Caption { get; set; }

        LTComponentCollection Items { get; }

        bool Deleted { get; }
        #endregion

        /// <summary>
        /// Find and FindKey return one int, while FindAny, FindAnyKey and FilterAny return int
        /// arrays. FilterAny takes one filter expression string instead of a column name and value.
        /// </summary>
        ColumnCollection Columns { get; }
        RowCollection Rows { get; }
        bool ReadOnly { get; }
        bool AllowNew { get; }
        bool AllowEdit { get; }
        bool AllowRemove { get; }
        int Find(string columnName, object value);
        int[] FindAny(string columnName, object key);
        int FindKey(string columnName, object value);
        int[] FindAnyKey(string columnName, object key);
        int[] FilterAny(string filterExpression);

        /// <summary>
        /// Linked and DataProvider are settable here, whereas IViewDataSource has neither member.
        /// </summary>
        bool Linked { get; set; }
        Easymap.AddIn.Data.Provider.DataProvider DataProvider { get; set; }
        void Refresh();
        string[] PrimaryKey { get; }
        /// <summary>
        /// XML and OLE DB input each come as a Load and an Add pair. The XML pair takes one string,
        /// and the OLE DB pair takes a connection string plus SQL text.
        /// </summary>
        void LoadDataFromXmlString(string xml);
        void AddDataFromXmlString(string xml);
        void LoadDataFromOleDBConnection(string oleDBConnectionString, string oleDBSql);
        void AddDataFromOleDBConnection(string oleDBConnectionString, string oleDBSql);
        /// <summary>
        /// DataViewEnabled and GetDataView also appear on IView, with the same types.
        /// </summary>
        bool DataViewEnabled { get; set; }
        FilteredDataSource GetDataView();
    }
    
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ITextDataProvider
	{
		#region ILTBaseComponent

		string Name { get; set; }

		string Caption { get; set; }

		LTComponentCollection Items { get; }

		bool Deleted { get; }
		#endregion

		string Title { get; }
		string TableTitle { get; }
		System.Drawing.Icon Icon { get; }
		/// <summary>
		/// CanUse and CanRetrieveData are two separate read-only flags.
		/// </summary>
		bool CanUse { get; }
		bool CanRetrieveData { get; }
		string SelectedTableName { get; set; }
		Column[] Schema { get; }
		void Refresh();
		string Filename { get; set; }
		bool AutoDetectColumnHeaders { get; set; }
		/// <summary>
		/// SkipRows is an int, and Separator and DelimiterChar are single chars, so this interface
		/// cannot express a separator longer than one character.
		/// </summary>
		int SkipRows { get; set; }
		char Separator { get; set; }
		char DelimiterChar { get; set; }
		Easymap.AddIn.Data.Provider.TextEncoding Encoding { get; set; }
	}

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITextElement  // aus InterfaceWindowless kopiert
    {
        #region ILTBaseComponent

        string Name { get; set; }

        string Caption { get; set; }

        LTComponentCollection Items { get; }

        bool Deleted { get; }
        #endregion

        bool AllowCopy { get; }

        Pen Border { get; }

        bool CanDrag { get; }

        bool CanFocus { get; }

        bool CanInsertInto(WindowlessComponent container);

        bool CanSelect { get; }

        Document Document { get; }

        bool EffectiveVisible { get; }

        Brush Fill { get; }

        /// <summary>
        /// Gibt der Komponente den Eingabefokus
        /// </summary>
        void Focus();

        bool HasFocus { get; }

        bool HideSelection { get; }

        bool Highlighted { get; set; }

        bool HitsOutsideLocation { get; }

        /// <summary>
        /// Erzwingt das Neuzeichnen
        /// </summary>
        void Invalidate();

        bool IsBorderVisible { get; }

        bool IsShadowVisible { get; }

        bool KeepAspectRatio { get; }

        Location GetLocation();

        void SetLocation(Location location);

        Measurement Measurement { get; }

        bool Moveable { get; }

        MoveMode MoveMode { get; }

        WindowlessComponent Parent { get; }

        string Path { get; }

        WindowlessComponent Root { get; }

        Location GetRootLocation();

        void SetRootLocation(Location location);

        /// <summary>
        /// Setzt das Objekt in der Selektion
        /// </summary>
        /// <param name="multiselect">Multiselekt: vorhandene Selektion bleibt bestehen</param>
        bool Select(bool multiselect);

        bool Selected { get; set; }

        Location SensitiveLocation { get; }

        Pen Shadow { get; }

        Sheet Sheet { get; }

        bool Sizable { get; }

        Transform Transform { get; }

        /// <summary>
        /// Entfernt die Auswahl vom Objekt
        /// </summary>
        bool UnSelect();

        /// <summary>
        /// gibt die nutzbare Fläche eines Objekts zurück
        /// </summary>
        Location UsableArea { get; }

        /// <summary>
        /// Gibt den Kartenausschnitt als Rechteck inaktueller Koordinaten-Einheit zurück
        /// </summary>
        Location GetViewport();

        /// <summary>
        /// Setzt den Kartenausschnitt
        /// </summary>
        void SetViewport(Location location);

        bool Visible { get; set; }
        bool HitTest(PointF location, HitTestAccuracy accuracy);
        WindowlessComponentArray GetChildsAt(PointF location, HitTestAccuracy accuracy);
        RectangleF RectangleToScreen(RectangleF value);
        RectangleF RectangleToParent(RectangleF value);
        PointF PointToScreen(PointF value);
        PointF PointToParent(PointF value);
        WindowlessComponent GetFirstChildAt(PointF location, HitTestAccuracy accuracy);
        bool CanSelectChilds { get; }
        RectangleF Bounds { get; set; }
        void SetBounds(float left, float top, float width, float height);
        RectangleF ClientBounds { get; set; }
        void SetClientBounds(float left, float top, float width, float height);
        WindowlessComponentArray GetAllElementsAtLocation(PointF pt);
        ScaleSettings ScaleSettings { get; }
        string ExclusiveVisibilityGroup { get; set; }
        string UniformVisibilityGroup { get; set; }

        /// <summary>
        /// Text, Font and GetDisplayText are the members ITextElement adds to the component list it
        /// shares with IShape and IWindowlessComponent; Text and Font are settable.
        /// </summary>
        string Text { get; set; }
        cFont Font { get; set; }

        string GetDisplayText();
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ITileImageFormatInfo
	{
        /// <summary>
        /// ImageFormat is the only read-only member. ExportRoot is typed as the ILTComponent
        /// interface rather than a concrete class.
        /// </summary>
        ILTComponent ExportRoot { get; set; }
        string Filename { get; set; }
        int ImageDPI { get; set; }
        Easymap.AddIn.Export.ImageFormat ImageFormat { get; }
        int ImageHeight { get; set; }
        /// <summary>
        /// ZoomLevel, TileX and TileY are three separate settable ints.
        /// </summary>
        int ZoomLevel { get; set; }
        int TileX { get; set; }
        int TileY { get; set; }
        bool AntiAlias { get; set; }
        bool VectorOutput { get; set; }
    }

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ITransform
	{
		/// <summary>
		/// Each child and parent matrix has an inverse companion, and all four are read-only.
		/// </summary>
		Matrix ChildTransform { get; }

		Matrix InverseChildTransform { get; }

		Matrix ParentTransform { get; }

		Matrix InverseParentTransform { get; }
	}

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IUnhandledExceptionArgs
	{
		/// <summary>
		/// Handled is the only settable member; Exception, Message and TypeName are read-only.
		/// </summary>
		bool Handled { get; set; }

		Exception Exception { get; }

		string Message { get; }

		string TypeName { get; }
	}

	// => siehe Intf.Wnd.IView
	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IView
	{
		#region ILTBaseComponent

		string Name { get; set; }

		string Caption { get; set; }

		LTComponentCollection Items { get; }

		bool Deleted { get; }
		#endregion

		/// <summary>
		/// ViewMode is read-only. The data source is obtained through the GetDataSource method,
		/// which returns a ViewDataSource rather than exposing it as a property.
		/// </summary>
		ViewMode ViewMode { get; }

		ViewDataSource GetDataSource();

		bool DataViewEnabled { get; set; }

		FilteredDataSource GetDataView();
	}

	// => siehe Intf.Wnd.IViewDataSource
	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IViewDataSource
	{
		#region ILTBaseComponent

		string Name { get; set; }

		string Caption { get; set; }

		LTComponentCollection Items { get; }

		bool Deleted { get; }
		#endregion

		ColumnCollection Columns { get; }
		RowCollection Rows { get; }
		bool ReadOnly { get; }
		bool AllowNew { get; }
		bool AllowEdit { get; }
		bool AllowRemove { get; }
		int Find(string columnName, object value);
		int[] FindAny(string columnName, object key);
		int FindKey(string columnName, object value);
		int[] FindAnyKey(string columnName, object key);
		int[] FilterAny(string filterExpression);
		/// <summary>
		/// View and FilterExpression are what IViewDataSource adds beyond the search members it
		/// shares with ITableDataSource; FilterExpression is settable.
		/// </summary>
		View View { get; }
		string FilterExpression { get; set; }
	}

	// => siehe Intf.Wnd.IWindowlessComponent
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWindowlessComponent
    {
        /// <summary>
        /// These are the same four members grouped under the ILTBaseComponent region elsewhere,
        /// declared here without the region.
        /// </summary>
        string Name { get; set; }
        string Caption { get; set; }
        LTComponentCollection Items { get; }
        bool Deleted { get; }
        bool AllowCopy { get; }

        Pen Border { get; }

        bool CanDrag { get; }

        bool CanFocus { get; }

        bool CanInsertInto(WindowlessComponent container);

        bool CanSelect { get; }

        Document Document { get; }

        bool EffectiveVisible { get; }

        Brush Fill { get; }

        /// <summary>
        /// Gibt der Komponente den Eingabefokus
        /// </summary>
        void Focus();

        bool HasFocus { get; }

        bool HideSelection { get; }

        bool Highlighted { get; set; }

        bool HitsOutsideLocation { get; }

        /// <summary>
        /// Erzwingt das Neuzeichnen
        /// </summary>
        void Invalidate();

        bool IsBorderVisible { get; }

        bool IsShadowVisible { get; }

        bool KeepAspectRatio { get; }

        Location GetLocation();

        void SetLocation(Location location);

        Measurement Measurement { get; }

        bool Moveable { get; }

        MoveMode MoveMode { get; }

        WindowlessComponent Parent { get; }

        string Path { get; }

        WindowlessComponent Root { get; }

        Location GetRootLocation();

        void SetRootLocation(Location location);

        /// <summary>
        /// Setzt das Objekt in der Selektion
        /// </summary>
        /// <param name="multiselect">Multiselekt: vorhandene Selektion bleibt bestehen</param>
        bool Select(bool multiselect);

        bool Selected { get; set; }

        Location SensitiveLocation { get; }

        Pen Shadow { get; }

        Sheet Sheet { get; }

        bool Sizable { get; }

        Transform Transform { get; }

        /// <summary>
        /// Entfernt die Auswahl vom Objekt
        /// </summary>
        bool UnSelect();

        /// <summary>
        /// gibt die nutzbare Fläche eines Objekts zurück
        /// </summary>
        Location UsableArea { get; }

        /// <summary>
        /// Gibt den Kartenausschnitt als Rechteck inaktueller Koordinaten-Einheit zurück
        /// </summary>
        Location GetViewport();

        /// <summary>
        /// Setzt den Kartenausschnitt
        /// </summary>
        void SetViewport(Location location);

        bool Visible { get; set; }

        bool HitTest(PointF location, HitTestAccuracy accuracy);

        WindowlessComponentArray GetChildsAt(PointF location, HitTestAccuracy accuracy);
        RectangleF RectangleToScreen(RectangleF value);
        RectangleF RectangleToParent(RectangleF value);
        PointF PointToScreen(PointF value);
        PointF PointToParent(PointF value);
        WindowlessComponent GetFirstChildAt(PointF location, HitTestAccuracy accuracy);
        bool CanSelectChilds { get; }
        RectangleF Bounds { get; set; }
        void SetBounds(float left, float top, float width, float height);
        RectangleF ClientBounds { get; set; }
        void SetClientBounds(float left, float top, float width, float height);
        WindowlessComponentArray GetAllElementsAtLocation(PointF pt);
        ScaleSettings ScaleSettings { get; }
        string ExclusiveVisibilityGroup { get; set; }
        string UniformVisibilityGroup { get; set; }
    }

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWindowlessComponentArray
    {
        /// <summary>
        /// DispId 0 makes the indexer the default member for late-bound clients; it is the only
        /// DispId in this file.
        /// </summary>
        [DispId(0)]
        WindowlessComponent this[int index] { get;}
        /// <summary>
        /// Count together with the int indexer lets a client walk the array by position.
        /// </summary>
        int Count { get; }
    }
}

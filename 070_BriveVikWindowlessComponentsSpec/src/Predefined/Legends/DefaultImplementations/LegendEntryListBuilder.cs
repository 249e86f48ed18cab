/*
 * Builds a legend's grid from a LegendEntryList. ClassLabel is split into one column definition
 * per grid column, and each non-null entry becomes a row whose cells are either a sample box drawn
 * in the SampleValueStyle or a text element evaluated against a per-entry scripting context.
 * Rebuild clears the hit-info manager, reshapes the columns and fills the rows inside a
 * BeginInit/EndInit pair on the legend. It records one hit info per entry row, so
 * GetHitInfosForPoint and the highlightable regions can map points back to entries.
 * GetTransformedDescription attaches the expanded column text to each entry, and WriteXml and
 * ReadXml keep attributes, base-class data and the sample style in the same order.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Controls;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Internal;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse;
using BriveVik.WindowlessComponents.Special.Scripting;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;

public class LegendEntryListBuilder
    : BaseLegendBuilder
    , ILegendEntryHitInfo
    , IHighlightableRegions
{
    #region Standard Lisenbeschreibungen

    private static readonly Pen s_penThinBorder = new(Color.Gray, 0);

    #endregion

    private string m_classLabel;

    /// <summary>
    /// Starts as a plain rectangle sample; ReadXml may replace it from the stored element or from
    /// the DefRectElementAppearance attribute.
    /// </summary>
    private SampleValueStyle m_sampleValueStyle = new(RectElementAppearance.Rect);

    private bool m_drawSampleBorders = true;

    /// <summary>
    /// A value of 1 leaves the sample sized by the grid; any other value gives each sample box an
    /// explicit extent in InsertSampleBox.
    /// </summary>
    private float m_symbolEmlargement = 1.0f;

    /// <summary>
    /// This is the default first column, added by InitializeLegend and resized by UpdateSampleWidth
    /// when the parent font changes.
    /// </summary>
    private readonly GridColumn gcSample = new();

    private readonly GridColumn gcBezeichnung = new();

    /// <summary>
    /// Width of a sample cell relative to the font size: at 10pt the sample column is 15 wide.
    /// Derived classes may change it.
    /// </summary>
    protected float m_cgSampleWidthFactor = 1.5f;

    /// <summary>
    /// Created on first use by the EntryHitInfoManager property; it maps grid rows to the entries
    /// they show.
    /// </summary>
    private EntryHitInfoManager? _hitInfoMgr;

    public LegendEntryListBuilder()
    {
        // GetDefaultClassLabel is virtual, so an override runs before a derived constructor body
        // and must not rely on fields set there.
        m_classLabel = GetDefaultClassLabel();
    }

    public override bool IsSupported(DescriptionType legendDescriptionTypes)
    {
        // Any other description type returns false.
        return legendDescriptionTypes == LegendEntryList.DescriptionType_LegendEntryList;
    }

    public override LegendDescriptionRequirements GetRebuildRequirements(DescriptionType descriptionType)
    {
        return LegendDescriptionRequirements.Default;
    }

    public override void ParentFontChanged()
    {
        base.ParentFontChanged();
        // Keeps the default sample column's width in step with the new font size.
        UpdateSampleWidth();
    }

    public override void SortOrderChanged()
    {
        base.SortOrderChanged();
        // Without an attached legend there is nothing to rebuild, so no rebuild is requested.
        if (Legende == null)
        {
            return;
        }

        RaiseRebuildRequired();
    }

    #region Für den Designer

    /// <summary>
    /// Serialized as a data member under the name ColorDisplayGeometry, while the XML methods use
    /// SampleValueStyle.
    /// </summary>
    [DataMember(Name = "ColorDisplayGeometry")]
    public SampleValueStyle SampleValueStyle
    {
        get => m_sampleValueStyle;

        set
        {
            // The == operator compares references here, because SampleValueStyle overrides Equals
            // but declares no operator. Assigning an equal but separate instance therefore still
            // raises the events and requests a rebuild.
            if (m_sampleValueStyle == value)
            {
                return;
            }

            RaisePropertyChanging(nameof(SampleValueStyle));
            m_sampleValueStyle = value;
            RaisePropertyChanged(nameof(SampleValueStyle));
            RaiseRebuildRequired();
        }
    }

    /// <summary>
    /// Chooses, for each sample box, between the legend's InnerBorders pen and a transparent pen; a
    /// change requests a rebuild so the boxes get the new border.
    /// </summary>
    public bool DrawSampleBorder
    {
        get => m_drawSampleBorders;

        set
        {
            if (m_drawSampleBorders == value)
            {
                return;
            }

            RaisePropertyChanging(nameof(DrawSampleBorder));
            m_drawSampleBorders = value;
            RaisePropertyChanged(nameof(DrawSampleBorder));
            RaiseRebuildRequired();
        }
    }

    #endregion

    #region Nach außen

    public IScriptingContextProvider GetClassLabelScriptingContextProvider()
    {
        // The description is fetched once, when the provider is created. The first entry is looked
        // up only when the provider's delegate runs, and it is null for an empty or missing list.
        var entryList = Legende?.GetCurrentLegendDescription(true, LegendDescriptionRequirements.Default) as LegendEntryList;
        return new DefaultScriptingContextProvider(() =>
        {
            var firstEntry = entryList?.Entries?.FirstOrDefault();
            return CreateEntryContext(firstEntry, entryList);
        });
    }

    #endregion

    #region Für den Designer

    /// <summary>
    /// Stored as a data member under the name ColumnDefinition. Rebuild splits the text into one
    /// grid column per part, and TransformListEntry expands it for each entry.
    /// </summary>
    [DataMember(Name = "ColumnDefinition")]
    public string ClassLabel
    {
        get => m_classLabel;

        set
        {
            if (m_classLabel == value)
            {
                return;
            }

            RaisePropertyChanging(nameof(ClassLabel));
            m_classLabel = value;
            RaisePropertyChanged(nameof(ClassLabel));
            RaiseRebuildRequired();
        }
    }

    [DataMember(Name = "PatternEnlargement")]
    public float SymbolEnlargement
    {
        get => m_symbolEmlargement;

        set
        {
            // object.Equals on boxed floats treats NaN as equal to NaN, so setting NaN a second
            // time raises no events.
            if (Equals(SymbolEnlargement, value))
            {
                return;
            }

            RaisePropertyChanging(nameof(SymbolEnlargement));
            m_symbolEmlargement = value;
            RaisePropertyChanged(nameof(SymbolEnlargement));
            // Unlike the other setters, this one only invalidates child elements and does not
            // request a rebuild.
            InvalidateChildElements();
        }
    }

    #endregion

    #region für die Ableitung

    /// <summary>
    /// Null means there is no row limit; with a limit, Rebuild stops after that many entry rows, as
    /// described under GetLastRowText.
    /// </summary>
    protected virtual int? GetMaxRows() => null;
    /// <summary>
    /// Text for the overflow row; null or empty means no overflow text is written and the loop
    /// stops.
    /// </summary>
    protected virtual string GetLastRowText() => null;

    #endregion

    #region Für den Builder

    protected void InsertSampleBox(int spalte, int zeile, ILegendListEntry legendEntry)
    {
        // Gets this cell's sample element from the legend and configures it between
        // BeginInit/SuspendChangedEvent and the reversed ResumeChangedEvent/EndInit. It is placed
        // with SetChild before resuming.
        var elza = Legende.GetSubItem<LegendEntrySampleBox>(spalte, zeile, out _);
        elza.BeginInit();
        elza.SuspendChangedEvent();
        elza.LegendListEntry = legendEntry;
        elza.SampleValueStyle = SampleValueStyle;

        if (DrawSampleBorder)
        {
            elza.Border = Legende.InnerBorders;
        }
        else
        {
            elza.Border = Pens.Transparent;
        }

        // An empty extent at factor 1 leaves the sample sized by the grid; otherwise at 10pt and
        // factor 2 the extent is 30 by 20.
        if (SymbolEnlargement != 1)
        {
            elza.Extent = new SizeF(Legende.Font.Size * SymbolEnlargement * m_cgSampleWidthFactor, Legende.Font.Size * SymbolEnlargement);
        }
        else
        {
            elza.Extent = SizeF.Empty;
        }

        Legende.SetChild(spalte, zeile, elza);
        elza.ResumeChangedEvent();
        elza.EndInit();
    }

    protected void InsertTextBox(int spalte, int zeile, string s, Func<IScriptingContext> scriptingContextDelegate, out bool hasContent)
    {
        // Configures the cell's text element inside the same init and suspend brackets as
        // InsertSampleBox. The context provider is only set when a delegate is given, and the
        // overflow row passes none.
        var tx = Legende.GetSubItem<FixedTextElement>(spalte, zeile, out _);
        tx.BeginInit();
        tx.SuspendChangedEvent();
        tx.Text = s;

        if (scriptingContextDelegate != null)
        {
            tx.SetDefaultContextProvider(scriptingContextDelegate);
        }

        // Empty text is treated as a minimal box, and the rectangle fits the text, aligned near
        // and drawn in the legend's font.
        tx.EmptyStringSizing = TextElement.EmptyStringSizingModes.TreatAsMinimalBox;
        tx.TextScaleMode = TextScaleMode.FitRectToText;
        tx.HorizontalAlignment = StringAlignment.Near;
        tx.Font = Legende.Font;
        Legende.SetChild(spalte, zeile, tx);
        tx.ResumeChangedEvent();
        tx.EndInit();
        // Read from GetDisplayText after EndInit, not from s, so it reflects what the element
        // displays.
        hasContent = !string.IsNullOrEmpty(tx.GetDisplayText());
    }

    #endregion

    #region Nach Außen

    /// <summary>
    /// Override point for filtering or reordering entries; the default yields the description's
    /// entries as stored.
    /// </summary>
    protected virtual IEnumerable<ILegendListEntry> GetLegendEntries(LegendEntryList legendEntryList)
    {
        return legendEntryList.Entries;
    }

    protected virtual string GetEntryLabel(ILegendListEntry entry)
    {
        return entry?.Label;
    }

    /// <summary>
    /// Baut die Tabelle der Legende aus der Beschreibung auf.
    /// </summary>
    public override void Rebuild(ILegendDescription description)
    {
        // Cleared first, even when no legend is attached, so hit tests never report rows from an
        // earlier build.
        EntryHitInfoManager.Clear();
        if (Legende == null)
        {
            return;
        }

        // A description of any other type leaves the grid as it is and only inserts the error text
        // when one is set.
        if (description is not LegendEntryList entryList || Legende == null)
        {
            if (!string.IsNullOrEmpty(ErrorText))
            {
                InsertError();
            }

            return;
        }

        ((WindowlessComponent)Legende).BeginInit();
        try
        {
            Legende.Rows.Clear();
            // Yields one label per grid column. EnsureColumnCount then adds or removes columns so
            // the grid has exactly that many; for example, two labels give two columns.
            var classRows = ColumnSplitter.SplitToColumns(ClassLabel).ToArray();
            EnsureColumnCount(classRows.Length);
            var maxRows = GetMaxRows();

            int idx = 0;

            var columnHeightWasUsed = new bool[classRows.Length];

            // Null entries are skipped without a row and without advancing idx, so they do not
            // count toward the row limit.
            foreach (var entry in GetLegendEntries(entryList))
            {
                if (entry == null)
                {
                    continue;
                }

                // Each row is as high as the legend font size and centres its cells vertically.
                var zeile = new GridRow
                {
                    PreferredHeight = Legende.Font.Size, VerticalAlign = GridCellAlignment.Center
                };
                Legende.Rows.Add(zeile);

                // The row is added before this check. With a limit of 3 and 5 entries, the fourth
                // row becomes the overflow row: its sample cells are cleared and its text cells
                // get the last-row text, giving 4 rows. With no last-row text, the loop stops
                // right after adding that fourth row.
                if (maxRows != null && (idx >= maxRows.Value))
                {
                    var lastRowText = GetLastRowText();
                    if (string.IsNullOrEmpty(lastRowText))
                    {
                        break;
                    }

                    for (var i = 0; i < classRows.Length; i++)
                    {
                        if (ColumnSplitter.IsFarbmusterfeld(classRows[i]))
                        {
                            Legende.ClearChild(i, zeile.Index);
                        }
                        else
                        {
                            InsertTextBox(i, zeile.Index, lastRowText, null, out _);
                        }
                    }

                    break;
                }
                else
                {
                    for (var i = 0; i < classRows.Length; i++)
                    {
                        if (i >= Legende.Columns.Count || Legende.Columns[i] == null)
                        {
                            //Default Columns sollten eigentlich schon existieren!
                            throw new InvalidOperationException();
                        }

                        var col = Legende.Columns[i];
                        var label = classRows[i];
                        if (ColumnSplitter.IsFarbmusterfeld(label))
                        {
                            // Sample columns are fixed at the font size times the width factor (15
                            // at 10pt) and centred. Text columns get PreferredWidth 0 and left
                            // alignment.
                            col.PreferredWidth = Legende.Font.Size * m_cgSampleWidthFactor;
                            col.HorizontalAlign = GridCellAlignment.Center;
                            columnHeightWasUsed[i] = true;

                            InsertSampleBox(i, zeile.Index, entry);
                        }
                        else
                        {
                            col.PreferredWidth = 0;
                            col.HorizontalAlign = GridCellAlignment.Left;
                            // The delegate captures this entry, so each cell is evaluated against
                            // its own row's entry.
                            Func<IScriptingContext> ctxDelegate = () => CreateEntryContext(entry, entryList);

                            InsertTextBox(i, zeile.Index, label, ctxDelegate, out var textExists);
                            columnHeightWasUsed[i] |= textExists;
                        }
                    }
                }

                // Records which entry this row shows. Overflow rows break out before this line, so
                // they have no hit info.
                EntryHitInfoManager.Add(zeile, new LegendBuilderHitInfo(entryList, entry));
                idx++;
            }
        }
        finally
        {
            ((WindowlessComponent)Legende).EndInit();
        }

        // Runs after the EndInit in the finally block, and only when filling the rows did not
        // throw.
        SetChildElementsValid();
        Legende.Rebuild();
    }
    #endregion

    #region Konstruktor

    protected override ILegendDescription GetTransformedDescription(ILegendDescription originalDescription)
    {
        // Changes the entries of the given description in place and returns that same instance
        // rather than a copy.
        var legendEntryList = originalDescription as LegendEntryList;

        foreach (var entry in legendEntryList.Entries)
        {
            TransformListEntry(entry, originalDescription);
        }

        return legendEntryList;
    }

    private void TransformListEntry(ILegendListEntry entry, ILegendDescription originalDescription)
    {
        // Each entry gets its own context provider, so ClassLabel is expanded with that entry's
        // values and stored on the entry under the key ColumnDefinition.
        var scriptingContextProvider = new DefaultScriptingContextProvider(() => CreateEntryContext(entry, originalDescription as LegendEntryList));

        TransformedDescriptionHelper.AppendExpandedMacrosAsExtendedProperty(
            entry,
            scriptingContextProvider,
            ClassLabel, "ColumnDefinition");
    }

    #endregion

    #region Diverse Event-Handler

    public override void InitDefaults(ILegendDescription description, InitDefaultsModes mode)
    {
        //does nothing
    }

    #endregion

    #region Allgemeines bei Eigenschaften

    private void UpdateSampleWidth()
    {
        // Only the default sample column follows font changes here; other sample columns get their
        // width on the next Rebuild.
        if (gcSample != null && Legende != null)
        {
            gcSample.PreferredWidth = Legende.Font.Size * m_cgSampleWidthFactor;
        }
    }

    #endregion

    #region Serialisierunghandling

    protected virtual string GetDefaultClassLabel()
    {
        // Default column definition used by the constructor; derived classes override it to change
        // the default columns.
        return "{Patch}|{Label}";
    }

    protected virtual IScriptingContext InternalCreateContextCore(ILegendListEntry entry, LegendEntryList list)
    {
        // Override point for a different context. The result must still be a
        // LegendListEntryContext to satisfy the assertion in CreateEntryContext.
        return new LegendListEntryContext(entry, Legende);
    }

    public IScriptingContext CreateEntryContext(ILegendListEntry entry, LegendEntryList list)
    {
        // The legend may replace the core context with its own through CreateScriptingContext;
        // without a legend, the core context is returned as is.
        var cb = InternalCreateContextCore(entry, list);
        var res = cb;
        if (Legende != null)
        {
            res = Legende.CreateScriptingContext(cb);
        }

        // Asserts through TraceHelper that the legend's processing still returned a
        // LegendListEntryContext.
        TraceHelper.Assert(res is LegendListEntryContext, "Ein Event-Handler hat den Typ des Scripting-Contexts verändert.");
        return res;
    }

    //sichert die Spaltenanzahl im Grid zu.
    private void EnsureColumnCount(int n)
    {
        // Adds empty columns, or removes them from the end, until the count equals n; an n of 0
        // removes every column.
        while (Legende.Columns.Count < n)
        {
            Legende.Columns.Add(new GridColumn());
        }

        while (Legende.Columns.Count > n)
        {
            Legende.Columns.RemoveAt(Legende.Columns.Count - 1);
        }

        ApplyPaddingRight();
    }

    private void ApplyPaddingRight()
    {
        foreach (GridColumn co in Legende.Columns)
        {
            // Right padding is half the font size (5 at 10pt), applied to every column, including
            // existing ones.
            co.PaddingRight = Legende.Font.Size / 2;
        }
    }

    protected override void InitializeLegend()
    {
        base.InitializeLegend();
        if (Legende == null)
        {
            return;
        }

        // Resets the grid to the two default columns, sample column first; Rebuild later adjusts
        // the count to match ClassLabel.
        Legende.Columns.Clear();
        Legende.Columns.Add(gcSample);
        gcSample.HorizontalAlign = GridCellAlignment.Center;

        Legende.Columns.Add(gcBezeichnung);
    }

    public override void WriteXml(XmlWriter writer)
    {
        // Attributes are written first, then the base class's content, then the SampleValueStyle
        // element; ReadXml reads them in the same order.
        var xwh = new LTXmlWriterHelper(writer);
        xwh.WriteAttributeString("DrawSampleBorder", DrawSampleBorder);
        xwh.WriteAttributeString("ClassLabel", ClassLabel);
        xwh.WriteAttributeString("SymbolEnlargement", SymbolEnlargement, 1.0f);
        xwh.WriteBaseClass(base.WriteXml);
        xwh.Write("SampleValueStyle", SampleValueStyle);
    }

    public override void ReadXml(XmlReader reader)
    {
        var xrh = new LTXmlReaderHelper(reader);

        //Das muß man leider machen für ältere Versionen.
        var def = xrh.GetEnumValue("DefRectElementAppearance", RectElementAppearance.UserDefinedPolygon);

        // Each assignment goes through the property setter, so reading can raise change events and
        // rebuild requests. The current values serve as defaults for missing attributes.
        DrawSampleBorder = xrh.GetAttribute("DrawSampleBorder", DrawSampleBorder);

        ClassLabel = xrh.GetAttribute("ClassLabel", ClassLabel);
        SymbolEnlargement = xrh.GetAttribute(nameof(SymbolEnlargement), SymbolEnlargement);
        xrh.ReadElements(base.ReadXml);

        SampleValueStyle = xrh.Read("SampleValueStyle", SampleValueStyle) as SampleValueStyle;

        if (def != RectElementAppearance.UserDefinedPolygon)
        {
            SampleValueStyle = new SampleValueStyle(def);
        }
    }

    #endregion

    /// <summary>
    /// Created lazily, so Rebuild and hit testing share one manager for the builder's lifetime.
    /// </summary>
    private EntryHitInfoManager EntryHitInfoManager
    {
        get
        {
            if (_hitInfoMgr == null)
            {
                _hitInfoMgr = new EntryHitInfoManager();
            }

            return _hitInfoMgr;
        }
    }

    public LegendBuilderHitInfo GetHitInfosForPoint(PointF pt)
    {
        // Looks up the entry of the row under pt, using the hit infos recorded by the last
        // Rebuild.
        return EntryHitInfoManager.GetHitInfo(pt);
    }

    IEnumerable<IHighlightableRegion> IHighlightableRegions.GetHighlightableRegions()
    {
        return ((IHighlightableRegions)EntryHitInfoManager).GetHighlightableRegions();
    }
}

/*
 * Extends the headered-grid settings page for legends whose LegendBuilder is a
 * LegendEntryListBuilder, and adds the ClassLabel property with its scripting context. The
 * constructor rejects a null legend and any legend whose builder is of another type. The builder
 * is looked up from the legend on every access rather than stored. InternalGetService returns that
 * builder for any requested type it can be assigned to and passes every other request to the base
 * class.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting;

using CategoryInhalt = BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendEinstellungen.CategoryInhalt;
using HeaderedGridSurrogateEinstellungen = BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.HeaderedGrid.HeaderedGridSurrogateEinstellungen;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GeographicLayerLegend;

[DefaultResourceClass(typeof(PropertyPages_Resources))]
public class MapLegendSurrogateEinstellungen : HeaderedGridSurrogateEinstellungen
{
    BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendComponent m_legende;

    public MapLegendSurrogateEinstellungen(BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendComponent legende)
        : base(legende)
    {
        // The base constructor has already run at this point. The shown base constructor only
        // stores the grid, so this check still comes before any member uses the legend.
        if (legende == null)
        {
            throw new ArgumentNullException(nameof(legende));
        }

        m_legende = legende;

        // This check must follow the assignment above, because LegendEntryListBuilder reads
        // m_legende. A null result means the builder is missing or has another type.
        if (this.LegendEntryListBuilder == null)
        {
            throw new ArgumentException($"{nameof(legende)}.{nameof(legende.LegendBuilder)} muss vom Typ {nameof(LegendEntryListBuilder)} sein.", nameof(legende));
        }
    }// public MapLegendSurrogateEinstellungen(BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendComponent legende)

    static MapLegendSurrogateEinstellungen()
    {
        LtPropertySpecTypeDescriptionProvider.Register(typeof(MapLegendSurrogateEinstellungen));
    }// static MapLegendSurrogateEinstellungen()

    /// <summary>
    /// Evaluated on every access, so it follows the legend's current builder and returns null if
    /// that builder is later replaced with another type.
    /// </summary>
    private LegendEntryListBuilder LegendEntryListBuilder => m_legende.LegendBuilder as LegendEntryListBuilder;

    protected override object InternalGetService(Type serviceType)
    {
        // IsAssignableFrom also matches interfaces and base types of the builder. For example,
        // asking for typeof(object) returns the builder too.
        if (this.LegendEntryListBuilder != null && serviceType.IsAssignableFrom(this.LegendEntryListBuilder.GetType()))
        {
            return this.LegendEntryListBuilder;
        }

        return base.InternalGetService(serviceType);
    }
    [Editor(typeof(DefaultClassLabelEditor), typeof(LTTypeEditor)),
     TypeConverter(typeof(DefaultClassLabelConverter)),
     CategoryInhalt,
     LTPropertyRes(nameof(ClassLabel), Order = 10),
     ContentLegendUsage,
     ScriptingContextProviderProperty(nameof(ClassLabelScriptingContextProvider))]
    public string ClassLabel
    {
        // Null-conditional, so the grid shows null instead of throwing when no suitable builder is
        // present.
        get => this.LegendEntryListBuilder?.ClassLabel;
        set
        {
            // If no suitable builder is present, the new value is dropped without an error.
            if (this.LegendEntryListBuilder != null)
            {
                this.LegendEntryListBuilder.ClassLabel = value;
            }
        }
    }

    /// <summary>
    /// Named by the ScriptingContextProviderProperty attribute on ClassLabel. Unlike ClassLabel, it
    /// does not check for a missing builder.
    /// </summary>
    public IScriptingContextProvider ClassLabelScriptingContextProvider => this.LegendEntryListBuilder.GetClassLabelScriptingContextProvider();
}// public class MapLegendSurrogateEinstellungen : HeaderedGridSurrogateEinstellungen

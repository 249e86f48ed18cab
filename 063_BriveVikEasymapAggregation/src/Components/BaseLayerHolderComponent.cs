/*
 * Wraps one logical layer as a component that aggregation structures can share as their base
 * layer, and handles these holders at document level. Find matches layers with BaseLayerComparer
 * rather than by reference. GetUnused compares every holder in the aggregation structure manager
 * with the holders reached by name from BaseMapBinding objects. DeleteUnused removes the remainder
 * inside one undo container. XML output adds an optional browse result to the base serialization,
 * switched by a static flag shared by all instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Help;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Components.Helper;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Layer.Helper;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.Components;
using BriveVik.Undo;

namespace BriveVik.Easymap.Aggregation.Components;

/// <summary>
/// Logikkomponente die einen Verweis auf die basis Ebene
/// hält. Einmal erzeugt kann sie von allen Aggregationsstrukturen
/// benutzt werden.
/// </summary>
[LTHelp("Grundbausteinebene")]
public class BaseLayerHolderComponent : LogicalLayerComponentWrapper, IDynamicGeographicStructure, IRectBound,
    IXmlSerializable, IEditingMetaDescription
{
    /// <summary>
    /// Runs once before the type is first used, registering it with the property-spec description
    /// provider.
    /// </summary>
    static BaseLayerHolderComponent()
    {
        LtPropertySpecTypeDescriptionProvider.Register(typeof(BaseLayerHolderComponent));
    }

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="BaseLayerHolderComponent"/> Klasse.
    /// </summary>
    public BaseLayerHolderComponent()
        : base()
    {
    }

    /// <summary>
    /// Initialisiert eine neue Instanz mit der angegebenen Ebene.
    /// </summary>
    /// <param name="logicalLayer">is the initial base layer</param>
    public BaseLayerHolderComponent(ILogicalLayer logicalLayer)
        : base(logicalLayer)
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    /// <summary>
    /// Returns the first existing <see cref="BaseLayerHolderComponent"/> in the list
    /// with the indicated <see cref="ILogicalLayer"/> or null.
    /// </summary>
    /// <param name="list">ILTList to Search for a <see cref="BaseLayerHolderComponent"/></param>
    /// <param name="ll">Layer to search for</param>
    /// <returns>The indicated BaseLayerHolderComponent or null</returns>
    public static BaseLayerHolderComponent? Find(IEnumerable list, ILogicalLayer? ll)
    {
        // A null list or layer gives null instead of throwing.
        if (ll is null || list is null)
        {
            return null;
        }

        foreach (var item in list)
        {
            // Items of other types become null through the as cast rather than throwing.
            var bhc = item as BaseLayerHolderComponent;
            if (bhc.IsNullOrDeleted())
            {
                continue;
            }
            // The first match in enumeration order wins, so later holders for an equal layer are
            // never returned.
            if (BaseLayerComparer.Instance.Equals(ll, bhc.LogicalLayer))
            {
                return bhc;
            }
        }

        return null;
    }

    /// <summary>
    /// Resolves the binding's BindTo name through the document; an unknown name or an object of
    /// another type gives null.
    /// </summary>
    private static BaseLayerHolderComponent? GetBaseLayerHolder(BaseMapBinding b)
    {
        return b.Document.FindNamedObject(b.BindTo) as BaseLayerHolderComponent;
    }

    /// <summary>
    /// Gibt alle nicht referenzierten <see cref="BaseLayerHolderComponent"/> zurück
    /// </summary>
    public static BaseLayerHolderComponent[] GetUnused(EMDocument doc)
    {
        var allHolders = doc.AggregationStructureManager.FindByType<BaseLayerHolderComponent>();
        var boundHolders = doc.DataBindingManager.FindByType<BaseMapBinding>()
                       .Select(bdg => GetBaseLayerHolder(bdg))
                       .Where(x => x != null)
                       .Cast<BaseLayerHolderComponent>();
        // Except compares with default equality and returns distinct items, e.g. holders A, B and
        // C with two bindings to A yield B and C.
        return allHolders.Except(boundHolders).ToArray();
    }

    /// <summary>
    /// Löscht alle unbenutzten Grundbausteinebenen Holder.
    /// </summary>
    public static void DeleteUnused(EMDocument doc)
    {
        var unused = GetUnused(doc);

        // Alle unbenutzten Grundbausteinebenen löschen
        if (unused.Length == 0)
        {
            // Returning early avoids opening an empty undo container.
            return;
        }

        // Groups all deletions into one undo step; the finally block closes the container even if
        // a delete throws.
        doc.UndoManager.BeginContainer(Components_Resources.AutomatischesLoeschenNichtMehrBenoetigterGrundbausteinebenen);
        try
        {
            foreach (var bhc in unused)
            {
                doc.DeleteComponent(bhc);
            }
        }
        finally
        {
            doc.UndoManager.EndContainer();
        }
    }

    public override void WriteXml(XmlWriter writer)
    {
        var wh = new LTXmlWriterHelper(writer);

        // Base content is written first, then the optional browse result element.
        wh.WriteBaseClass(base.WriteXml);

        // Static flag, so turning it on changes serialization for every holder in the process.
        if (WriteBrowseResult)
        {
            if (SerializableBrowseResult is { } sbr)
            {
                wh.Write("PhysicalMap_BrowseResult", sbr);
            }
        }
    }

    /// <summary>
    /// Defaults to false, so browse results are left out of saved XML unless it is set.
    /// </summary>
    public static bool WriteBrowseResult { get; set; } = false;

    private IXmlSerializable? SerializableBrowseResult
    {
        get
        {
            try
            {
                // Also returns null when the physical layer cannot supply a browse result.
                if (LogicalLayer.PhysicalLayer is not IHasBrowseResult pm)
                {
                    return null;
                }

                var br = pm.GetBrowseResult();
                return br;
            }
            catch
            {
                return null;
            }
        }
    }

    #region IEditingMetaDescription Members

    string IEditingMetaDescription.ObjectDescription
    {
        get
        {
            // Uses the short entity name, or an empty string when no layer is set.
            if (LogicalLayer is not null)
            {
                return LogicalLayer.GetEntityName(EntityNameArgs.Short);
            }
            return string.Empty;
        }
    }

    string IEditingMetaDescription.EditHints
    {
        get
        {
            return Components_Resources.BaseLayerHolderEditHint;
        }
    }

    protected override IImage InternalGetIcon(IconProviderArgs args)
    {
        var iconX2 = base.InternalGetIcon(args);
        // Builds arguments at half the base icon size with integer division, e.g. 32x32 gives
        // 16x16 and 15x15 gives 7x7.
        var smallerArgs = new IconProviderArgs(new(iconX2.Width / 2, iconX2.Height / 2),
                                               args.BackColor,
                                               args.DrawingFactory);
        var smallerRootIcon = Helper.IconHelper.GetRootIcon(smallerArgs) as IBitmap;
        // The root modifier is only added when the base icon is a bitmap; otherwise the base icon
        // is returned as is.
        if (iconX2 is IBitmap bigIcon)
        {
            BriveVik.Maps.Aggregation.Layer.Helper.IconHelper.AddModifierIcon(bigIcon, smallerRootIcon);
        }

        return iconX2;
    }

    #endregion
}

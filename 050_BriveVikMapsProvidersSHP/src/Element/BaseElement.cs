/*
 * Wraps one feature of a shapefile-backed logical layer, held only as the layer reference plus its
 * FeatureID, and answers map queries by reading through the layer and its OGR layer on each
 * access. Visibility comes from the layer's element filter or mask and is then stored per element
 * index in the layer's visibility cache, so later reads skip the geometry test. Geometry, bounds
 * and output shape flow through protected virtual Internal* hooks that subclasses override, while
 * the public members Shape, GetOutputBounds and GetOutputShape only forward to them. Invalidation
 * goes to element subscribers or, when there are none, to the layer.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Drawing.Interop;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.ElementProperties;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.Masks.VisibilityCache;
using BriveVik.Maps.Providers.SHP.Element.Properties;
using BriveVik.Maps.Providers.SHP.Internal;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Layer.Data;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.OGRWrapper;
using BriveVik.OGRWrapper.Geometries;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using VisibilityCache = BriveVik.Maps.Providers.Masks.VisibilityCache;

namespace BriveVik.Maps.Providers.SHP.Element;

[DefaultResourceClass(typeof(Element_Resources))]
public class BaseElement : ILayerElement, IRectBound, IPolygonBound, IOutputBoundsSupport, IDisposable, INameProperty, IAreaNameProvider, IOutputShapeSupport, IHasStyle
{
	/// <summary>
	/// Set once in the constructor; geometry, keys, names and styles are all read through it.
	/// </summary>
	protected ShpLogicalLayer m_layer;
	/// <summary>
	/// Identity of the feature inside the layer, expected to be non-empty with a non-negative OGR
	/// fid.
	/// </summary>
	protected FeatureID m_featureID;

	private static readonly bool _nervMichNicht = false;

	public BaseElement(ShpLogicalLayer pl, FeatureID fid)
	{
		this.m_layer = pl;
		this.m_featureID = fid;

		TraceHelper.Assert(!fid.IsEmpty);
		TraceHelper.Assert(fid.OgrFidValue >= 0);
	}

	/// <summary>
	/// Clears both event invocation lists; the layer and fid references stay set, so ToString and
	/// IsConnected can still use them afterwards.
	/// </summary>
	public virtual void Dispose()
	{
		this.ComponentPropertyChanged = null;
		this.Invalidated = null;
	}

	public event ComponentPropertyChangedEventHandler? ComponentPropertyChanged;

	#region ILayerElement Members

	/// <summary>
	/// Elements of this layer cannot be deleted, and the Deleted setter ignores any value, so
	/// Deleted always reads false.
	/// </summary>
	public bool CanDelete => false;

	public bool Deleted
	{
		get => false;

		set
		{
		}
	}
	public FeatureID FID => this.m_featureID;
	/// <summary>
	/// Looked up from the layer on every read; it serves as the slot of this element in the
	/// visibility cache.
	/// </summary>
	public uint Index => this.m_layer.GetElementIndex(this.FID);
	public event InvalidationHandler? Invalidated;

	public ILogicalLayer? Layer => this.m_layer;

	/// <summary>
	/// Tests against the layer mask in rising cost: the mask's bounding box against the extent,
	/// then a touch test against the extent, then a touch test of the full shape. Any early stage
	/// that fails returns false, and an exception from the shape test is logged and counted as
	/// inside.
	/// </summary>
	protected virtual bool IsInMask()
	{
		if (!(this.Layer is ShpLogicalLayer layer))
		{
			return true;
		}

		// Hier muss man aufpassen, es gibt auch potentiell leere Masken die nichts bedeuten.
		var mask = MaskGeometryOps.ToPolyPolygon(layer.Mask);
		if (mask is not null)
		{
			// Cheap rejection: if the mask's box misses the extent, the shape cannot touch the
			// mask either.
			if (!mask.BoundingBox.IntersectsWith(ParentPlacement))
			{
				return false;
			}
		}

		if (mask is not null)
		{
			// Ne leere Maske ist möglich, dann haben wir direkt false.
			if (!mask.Touches(ParentPlacement))
			{
				return false;
			}
		}

		// The shape is obtained from the geometry on each access and disposed when the test ends.
		using var shape = Shape;

		// Dieser Fall tritt beim starken Vereinfachen auf.
		if (shape is null)
		{
			return false;
		}

		// Wenn ein Element kein gültiges polygon hat, dann liefert die Berechnung eine Exception,
		// In diesem Fall kann man true zurückgeben.
		try
		{
			return shape.Touches(mask);
		}
		catch (Exception ex)
		{
			MapProviderLogging.TraceError(ex);
			return true;
		}
	}

	/// <summary>
	/// The filter takes precedence: with an element filter only membership of this element's key
	/// counts and the mask is not consulted; without a filter, a missing mask means visible.
	/// </summary>
	private bool InternalGetPartiallyVisible()
	{
		if (!(this.Layer is ShpLogicalLayer layer))
		{
			return true;
		}

		if (layer.ElementFilter is not null)
		{
			return layer.ElementFilter.Contains(this.Key);
		}

		return layer.Mask is null || this.IsInMask();
	}

	/// <summary>
	/// Computed lazily: a known cached state is returned directly, while Unknown runs the filter or
	/// mask test once and stores the result. Before storing, the cache capacity is raised to the
	/// element count so the index fits, e.g. 500 elements with capacity 100 grow the cache to 500.
	/// </summary>
	public virtual bool PartiallyVisible
	{
		get
		{
			if (!(this.Layer is ShpLogicalLayer layer))
			{
				return true;
			}

			var visState = layer.VisibilityCache.GetVisibility(this.Index);
			if (visState == VisibilityCache.VisibilityState.Unknown)
			{
				var res = this.InternalGetPartiallyVisible();
				if (layer.VisibilityCache.Capacity < layer.Elements.Count)
				{
					layer.VisibilityCache.Capacity = (int)layer.Elements.Count;
				}
				visState = res.ToVisibilityState();
				layer.VisibilityCache.SetVisibility(this.Index, visState);
			}

			return visState.ToBoolean();
		}
	}

	protected BriveVik.OGRWrapper.Geometries.Geometry GetGeometry()
	{
		return this.m_layer.GetGeometry(this.FID);
	}

	protected float GetDefaultWidth()
	{
		return this.m_layer.GetDefaultWidth();
	}

	/// <summary>
	/// Returns the point already cached by the OGR layer when it is non-empty; otherwise it is
	/// computed from the feature geometry by GeometryHelper and stored back, so later calls take
	/// the first branch. With no OGR layer, an empty point is returned.
	/// </summary>
	protected virtual PointF CalcRepresentativePoint(BriveVik.OGRWrapper.Layer ogrLayer, FeatureID fid, Func<IStylingContext> getDisplayContext)
	{
		if (ogrLayer is null)
		{
			return Drawing.Point.Empty;
		}

		var pnt = ogrLayer.GetRepresentativePoint(fid);
		if (!pnt.IsEmpty)
		{
			return pnt;
		}

		#region GDAL ermittelt den Repräsentativ-Punkt aus dem Sehnenverschnitt.
		// Der liegt bei unzulässigen (ungültige Ringrichtung, mehrellige Teilgeoms) faktisch zufällig.
		// Ohne Löschungsmaske

		var fi = ogrLayer.GetFeatureInfos(fid, RequiredFeatureInfos.BasicPropertyInfos);
		using (var geometry = ogrLayer.CreateGeometry(fid))
		{
			pnt = GeometryHelper.GetRepresentativePoint(geometry);
		}

		#endregion // GDAL ermittelt den Repräsentativ-Punkt aus dem Sehnenverschnitt.

		ogrLayer.SetRepresentativePoint(fid, pnt);

		return pnt;
	}

	public PointF RepresentativePoint
	{
		get => this.CalcRepresentativePoint(this.m_layer?.OgrLayer, this.FID, () => this.m_layer.GetLastDisplayContext());
	}

	/// <summary>
	/// Extent reported by the OGR layer for this feature, or an empty rectangle when no feature
	/// info is available.
	/// </summary>
	protected virtual RectangleF InternalGetParentPlacement()
	{
		var fi = this.FeatureInfos;
		return fi?.Extent ?? RectangleF.Empty;
	}

	/// <summary>Gibt die Begrenzungsrechteck des Elements in der Datenquelle für die Anordnung des Elements zurück.</summary>
	/// <value>Rechteck der Anordnung des Elements in der Datenquelle als RectangleF. Das Koordinatensystem liegt in der Datenquelle.</value>
	public RectangleF ParentPlacement => this.InternalGetParentPlacement();

	#endregion

	#region IAreaProvider Members

	public RectangleF GetOutputBounds(OutputBoundsArgs args) => this.InternalGetOutputBounds(args);

	/// <summary>
	/// By default the output bounds equal the source extent; PointElement overrides this to add the
	/// symbol size.
	/// </summary>
	protected virtual RectangleF InternalGetOutputBounds(OutputBoundsArgs args)
	{
		return this.ParentPlacement;
	}

	/// <summary>
	/// Passes an empty size to GetShape, whereas PointElement passes the layer default width; the
	/// geometry is disposed once the shape is built.
	/// </summary>
	protected virtual PolyPolygonF? InternalGetGeometry()
	{
		using var geom = this.GetGeometry();
		return geom.GetShape(SizeF.Empty);
	}

	public PolyPolygonF? Shape => this.InternalGetGeometry();

	/// <summary>Löst Repaintrequest aus.</summary>
	protected void RaiseInvalidated()
	{
		// Sizes the dirty rectangle with the layer's last display context, so it matches the
		// bounds of what was last drawn.
		var frt = this.GetOutputBounds(new(this.m_layer.GetLastDisplayContext()));
		this.RaiseInvalidated(frt);
	}

	/// <summary>
	/// Normalizes the rectangle first, then notifies element subscribers if any exist; only when
	/// nobody subscribed does the layer raise the invalidation itself, so the request never goes to
	/// both.
	/// </summary>
	protected void RaiseInvalidated(RectangleF frt)
	{
		frt = frt.GetNormalized();
		if (Invalidated is not null)
		{
			Invalidated?.Invoke(this, new InvalidationEventArgs(frt));
		}
		else
		{
			this.m_layer?.RaiseInvalidated(m_layer, frt);
		}
	}

	#endregion

	/// <summary>
	/// Joins entity name, key and table text, dropping the table text when it equals the key
	/// ignoring case, e.g. key 12 with text "12" gives only the entity name and 12.
	/// </summary>
	public override string ToString()
	{
		// Once the OGR layer is closed no attributes can be read, so only the generic label and
		// the fid are shown.
		if (!this.m_layer.OgrLayer.IsOpen)
		{
			// Element has been Disposed
			return $"{Element_Resources.Element} {this.FID}";
		}
		var anzeigenameOhneText = Key?.ToString();
		var tabletext = GetTabletext(FID);
		if (string.Equals(anzeigenameOhneText, tabletext, StringComparison.OrdinalIgnoreCase))
		{
			return $"{m_layer.GetEntityName(default)} {anzeigenameOhneText}";
		}
		return $"{m_layer.GetEntityName(default)} {anzeigenameOhneText} {tabletext}";
	}

	/// <summary>
	/// Gibt den Text dieses Layers zurück der für das Gebiet angezeigt werden soll.
	/// </summary>
	public string GetTabletext(FeatureID fid)
	{
		if (Layer == null)
		{
			return ToString();
		}

		if (!(this.Layer is ShpLogicalLayer shpLayer))
		{
			throw new InvalidOperationException();
		}

		return shpLayer.GetElementName(this.FID);
	}

	/// <summary>
	/// True only while the layer exists and still recognizes this FID; Key and Name return null
	/// otherwise.
	/// </summary>
	protected bool IsConnected()
	{
		var res = this.m_layer is not null && this.m_layer.IsValidFID(this.FID);
		TraceHelper.Assert(res);
		return res;
	}

	/// <summary>
	/// Shown in the property grid; yields the layer's key for this FID, or null once the element is
	/// no longer connected.
	/// </summary>
	[CategoryRes(@"Eigenschaften", 10)]
	[LTPropertyRes("Gebietsnummer", Order = 1, CacheValues = true)]
	[MergableProperty(false)]
	public object? Key
	{
		get
		{
			if (!this.IsConnected())
			{
				// Element wurde bereits disposed
				return null;
			}

			var res = this.m_layer.GetElementKey(this.FID);
			return res;
		}
	}

	[CategoryRes(@"Eigenschaften", 10)]
	[LTPropertyRes("Name", Order = 2, CacheValues = true)]
	[MergableProperty(false)]
	public string? Name
	{
		get
		{
			if (!this.IsConnected())
			{
				// Element wurde bereits disposed
				return null;
			}

			var res = this.GetTabletext(this.FID);
			return res;
		}
	}

	/// <summary>
	/// Plain holder for attribute name and value pairs exposed for display.
	/// </summary>
	public class _AreaDisplayableData
	{
		public Dictionary<string, object?> Pairs = [];
	}

	/// <summary>
	/// Reads the feature's data context, initializes the layer's column definitions, wraps the data
	/// in FeatureProperties and copies each pair into a new dictionary, a repeated name overwriting
	/// the earlier value. Any exception is logged and yields null instead of propagating.
	/// </summary>
	public _AreaDisplayableData? AreaDisplayableData
	{
		get
		{
			try
			{
				var dataInfos = this.m_layer.OgrLayer.GetFeatureInfos(this.FID, RequiredFeatureInfos.DataContext);
				var fp = new FeatureProperties(this.m_layer.OgrLayer, dataInfos, this.m_layer);

				var columns = this.m_layer.OgrLayer.GetColumnDefinition();
				FeatureColumnHelper.InitializeColumns(columns, this.m_layer);

				_ = columns.Count;
				var areaData = new _AreaDisplayableData();
				foreach (var item in fp)
				{
					areaData.Pairs[item.Key] = item.Value;
				}

				return areaData;
			}
			catch (Exception ex)
			{
				MapProviderLogging.TraceError(ex);
				return null;
			}

		}
	}

	protected double GetLastScale()
	{
		return this.m_layer.LastScale;
	}

	/// <summary>
	/// The data-context variant carries the attribute values that style selection needs; the plain
	/// variant supplies the extent used for placement.
	/// </summary>
	protected internal FeatureInfos FeatureDataInfos => this.m_layer.OgrLayer.GetFeatureInfos(this.FID, RequiredFeatureInfos.DataContext);
	protected internal FeatureInfos FeatureInfos => m_layer.OgrLayer.GetFeatureInfos(this.FID);
	/// <summary>
	/// Styles in effect at the layer's last scale, chosen by the feature's attribute data.
	/// </summary>
	protected internal IEnumerable<IStyle> GetCurrentStyles()
	{
		return this.m_layer.GetStyles(this.GetLastScale(), this.FeatureDataInfos);
	}

	protected double GetReferenceScale()
	{
		return this.m_layer.ReferenceScale;
	}

	protected IEnumerable<IStyle> GetStylesAtReferenceScale()
	{
		return this.m_layer.GetStyles(this.GetReferenceScale(), this.FeatureDataInfos);
	}

	protected IEnumerable<IStyle> GetStyles(IStylingContext stylingContext)
	{
		return this.m_layer.GetStyles(stylingContext.GetMapScale(), this.FeatureDataInfos);
	}
	protected float ToLayerCoordinates(float value, Units unit, IStylingContext displayContext)
	{
		return this.m_layer.ToLayerCoordinates(value, unit, displayContext);
	}

	/// <summary>
	/// Lists the styles active at the last scale, then in parentheses the styles matching the
	/// feature at other scales, compared by name ignoring case; e.g. active A and scale-limited B
	/// give "A (B)", and the parentheses are omitted when nothing is left over.
	/// </summary>
	[CategoryRes(@"Darstellung", 7)]
	[LTPropertyRes("AppliedStyles", Order = 2, CacheValues = true)]
	[MergableProperty(false)]
	public string AppliedStyles
	{
		get
		{
			var res = this.GetCurrentStyles();
			var styliops = this.m_layer.GetStylesIgnoreScale(this.FeatureDataInfos);
			var oops = styliops.Except(res, new StyleNameComparer());
			var tmp = string.Join(@", ", res.Select(s => s.Name).ToArray());
			var tmp2 = string.Join(@", ", oops.Select(s => s.Name).ToArray());

			var sb = new StringBuilder();
			_ = sb.Append(tmp);
			if (tmp2.Any())
			{
				_ = sb.AppendFormat(" ({0})", tmp2);
			}

			return sb.ToString();
		}
	}

	#region IHasStyle Members

	/// <summary>
	/// Returns the first style at the last scale, or null when none applies.
	/// </summary>
	IStyle IHasStyle.GetStyle()
	{
		if (!_nervMichNicht)
		{
			TraceHelper.Assert(false, "Diese Funktion kann bei Styles mit zoomabhängigem Inhalt nicht mehr korrekt umgesetzt werden!");
		}

		var st = this.GetCurrentStyles(); // Bei Punkt und Linie OK
		TraceHelper.Assert(st.Count() < 2, "Das Element verwendet mehr als einen Stil!");
		return st.FirstOrDefault();
	}

	#endregion

	#region INameProvider Members

	/// <summary>
	/// Both name interfaces expose the same table text as the public Name.
	/// </summary>
	string? INameProperty.Name => this.GetTabletext(this.FID);

	#endregion


	#region IAreaNameProvider Members

	string? IAreaNameProvider.AreaName => this.GetTabletext(this.FID);

	#endregion IAreaNameProvider Members

	protected virtual PolyPolygonF? InternalGetOutputShape(OutputBoundsArgs args)
	{
		return this.Shape;
	}

	public PolyPolygonF? GetOutputShape(OutputBoundsArgs args)
	{
		return InternalGetOutputShape(args);
	}

	/// <summary>
	/// Treats styles as equal by name ignoring case, with null names hashing to 0, so Except
	/// removes styles that are distinct objects sharing a name.
	/// </summary>
	private class StyleNameComparer : IEqualityComparer<IStyle>
	{
		public bool Equals(IStyle? x, IStyle? y)
		{
			return string.Equals(x?.Name, y?.Name, StringComparison.OrdinalIgnoreCase);
		}

		public int GetHashCode(IStyle obj)
		{
			return obj?.Name is null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Name);
		}
	}
}

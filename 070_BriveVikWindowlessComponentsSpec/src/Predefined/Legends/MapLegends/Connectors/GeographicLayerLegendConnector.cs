/*
 * Builds a legend for a whole geographic area by collecting the parent legend entries of every
 * visible geographic layer in it that UseLayer accepts and whose logical layer provides entries.
 * Layers are ordered by LayerSortOrder before their entries are gathered. Each entry keeps
 * delegates that read its layer's current transform and styling context when used. It stays
 * current by hooking layer events, including LegendEntriesChanged and compound-layer Changed. That
 * hook set is rebuilt around provider changes and on layer-set changes, and every hooked event
 * ends in a description-changed notification.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Internal;
using BriveVik.WindowlessComponents.Special.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using IImage = BriveVik.Drawing.IImage;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors
{
	public class GeographicLayerLegendConnector : GenericMapLegendConnector, IIconProvider
	{
		public GeographicLayerLegendConnector()
		{
			// Invalidation of the area itself raises no change; layer events are hooked separately
			// in AttachLayers.
			this.RaiseChangeAtInvalidation = false;
		}
		/// <summary>
		/// Pairs an entry with delegates rather than values, so the matrix and styling context are
		/// read when the description is used, not when it is built.
		/// </summary>
		private class _EntryDesc
		{
			public IGeographicLegendEntry LegendEntry;
			public Func<Matrix> GetDrawMatrix;
			public Func<IStylingContext> GetDisplayContext;
		}

		private IEnumerable<_EntryDesc> GetLegendEntries()
		{
			// Runs lazily, so layers are found and sorted again on each enumeration. Layers that
			// are invisible, have no entries provider or are rejected by UseLayer are skipped.
			var gls = this.GeographicArea.FindByType<GeographicLayer>(false);
			this.SortLayers(gls);
			foreach(var gl in gls)
			{
				if(!gl.EffectiveVisible)
					continue;
				var lap = gl.LogicalLayer as IGeographicLegendEntriesProvider;
				if(lap == null)
					continue;
				if(!this.UseLayer(gl))
					continue;

				foreach(var ent in lap.GetLegendEntries(LegendEntryType.Parent))
				{
					var ret = new _EntryDesc();
					ret.LegendEntry = ent;
					// The lambdas capture the foreach variable; since C# 5 each iteration gets its
					// own variable, so every entry refers to its own layer.
					ret.GetDrawMatrix = () => gl.CompositeTransform;
					ret.GetDisplayContext
						= () => StylingContextHelper.GetStylingContext(gl);
					yield return ret;
				}
			}
		}

		public override DescriptionType GetLegendDescriptionType()
		{
			return LegendEntryList.DescriptionType_LegendEntryList;
		}

		public override ILegendDescription GetLegendDescription(LegendDescriptionArgs args)
		{
			// A missing or deleted area gives null.
			if(this.GeographicArea == null || this.GeographicArea.Deleted)
				return null;
			var entMan
				= from _entry in GetLegendEntries()
				  select new GeographicLegendDescriptionEntry(_entry.LegendEntry, _entry.GetDrawMatrix, _entry.GetDisplayContext);
			var retMan = new LegendEntryList(entMan);

			AppendCommonProperties(retMan);
			return retMan;
		}

		protected override void OnSetNewProvider(ILTComponent provider)
		{
			// This runs before any handlers change, so a provider that is not a GeographicArea
			// throws and leaves the current state intact; null is allowed.
			if(provider != null && !(provider is GeographicArea))
				throw new NotSupportedException("Nur für GeographicArea erlaubt.");
			base.OnSetNewProvider(provider);
		}

		public GeographicArea GeographicArea
		{
			get
			{
				return Provider as GeographicArea;
			}
		}

		protected override void BeforeSetNewRoot()
		{
			// Layer handlers are released before the base unhooks the area and attached after the
			// base hooks it, so layers stay hooked only while their area is the provider.
			this.DetachLayers();
			base.BeforeSetNewRoot();
		}

		protected override void AfterSetNewRoot()
		{
			base.AfterSetNewRoot();
			this.AttachLayers();
		}

		/// <summary>
		/// The same filter decides both which layers contribute entries and which are hooked; by
		/// default null and deleted containers are rejected.
		/// </summary>
		protected virtual bool UseLayer(WindowlessContainer gl)
		{
			return gl != null && !gl.Deleted;
		}

		protected override void OnStructuralChange(LTComponentChangedEventArgs e)
		{
			base.OnStructuralChange(e);
			// HasFlag also catches LayerSet when other categories come with it; a full detach then
			// attach releases removed layers and hooks added ones.
			if(e.Category.HasFlag(ChangeCategory.LayerSet))
			{
				this.DetachLayers();
				this.AttachLayers();
			}
		}

		public GeographicLayerLegendSortOrder LayerSortOrder
		{
			get
			{
				return this.m_glSort;
			}
			set
			{
				if(value == this.m_glSort)
					return;
				this.m_glSort = value;
				this.RaiseDescriptionChanged();
			}
		}

		private GeographicLayerLegendSortOrder m_glSort = GeographicLayerLegendSortOrder.SortAreabordersFirst;

		private void SortLayers(List<GeographicLayer> gls)
		{
			// Only SortAreabordersFirst sorts; any other value keeps the order returned by
			// FindByType.
			switch(this.LayerSortOrder)
			{
				case GeographicLayerLegendSortOrder.SortAreabordersFirst:
					gls.Sort(SortAreabordersFirstCmp.Instance);
					break;
			}
		}

		private List<GeographicLayer> _attachedLayers;
		private List<CompoundLayer> _attachedCompoundLayers;

		private void AttachLayers()
		{
			// Attaching twice would double every handler, so an existing attachment triggers an
			// assert and is released first.
			if(this._attachedLayers != null)
			{
				TraceHelper.Assert(false);
				this.DetachLayers();
			}
			var ga = this.GeographicArea;
			if(ga == null || ga.Deleted)
				return;

			// find all layers in GA
			var layers = ga.FindByType<GeographicLayer>(false);
			// The list is created even if no layer passes the filter, and a non-null list is what
			// DetachLayers takes as attached.
			this._attachedLayers = new List<GeographicLayer>();

			// iterate
			foreach(var gl in layers)
			{
				// filter UseLayer
				if(!this.UseLayer(gl))
					continue;
				// store
				this._attachedLayers.Add(gl);
				// find LegendProvider
				var glip = gl.LogicalLayer as IGeographicLegendEntriesProvider;
				// hook on Invalidated and LegendEntriesChanged
				gl.Invalidated += new InvalidateEventHandlerF(LayerInvalidated);
				gl.Changed += new LTComponentChangedEventHandler(LayerChanged);
				// A layer without an entries provider still gets its Invalidated and Changed
				// hooks.
				if(glip != null)
					glip.LegendEntriesChanged += new EventHandler(this.GeographicLayerLegend_LegendEntriesChanged);
			}

			// find all CompoundLayers
			var compoundLayers = ga.FindByType<CompoundLayer>(false);
			this._attachedCompoundLayers = new List<CompoundLayer>();

			// iterate
			foreach(var compGl in compoundLayers)
			{
				// filter UseLayer
				if(!this.UseLayer(compGl))
					continue;
				// store
				this._attachedCompoundLayers.Add(compGl);
				// hook on Changed
				compGl.Changed += new LTComponentChangedEventHandler(LayerChanged);
			}
		}

		private void DetachLayers()
		{
			// When nothing is attached there is nothing to undo, and the compound list is not
			// touched.
			if(this._attachedLayers == null)
				return;
			foreach(var gl in this._attachedLayers)
			{
				var glip = gl.LogicalLayer as IGeographicLegendEntriesProvider;
				// Removing a newly created delegate works because delegates compare equal by
				// target and method, so it matches the one added in AttachLayers.
				gl.Invalidated -= new InvalidateEventHandlerF(LayerInvalidated);
				gl.Changed -= new LTComponentChangedEventHandler(LayerChanged);
				if(glip != null)
					glip.LegendEntriesChanged -= new EventHandler(this.GeographicLayerLegend_LegendEntriesChanged);
			}
			this._attachedLayers = null;

			foreach(var compSubGl in this._attachedCompoundLayers)
				compSubGl.Changed -= new LTComponentChangedEventHandler(LayerChanged);
			this._attachedCompoundLayers = null;
		}

		protected void GeographicLayerLegend_LegendEntriesChanged(object sender, EventArgs e)
		{
			this.RaiseDescriptionChanged();
		}

		private void LayerChanged(object sender, LTComponentChangedEventArgs e)
		{
			// This is an equality test, not a flag test, so only an event whose category is
			// exactly LayerConfiguration passes.
			if(e.Category != ChangeCategory.LayerConfiguration)
				return;
			this.LayerInvalidated(sender, null);
		}

		private bool m_glInvalidating = false;

		private void LayerInvalidated(object sender, InvalidateEventArgsF e)
		{
			// Re-entry guard: a change that causes another invalidation while it is being raised
			// is dropped instead of recursing.
			if(m_glInvalidating == true)
				return;
			m_glInvalidating = true;
			try
			{
				this.RaiseDescriptionChanged();
			}
			finally
			{
				m_glInvalidating = false;
			}
		}

		IImage IIconProvider.GetIcon(IconProviderArgs args)
		{
			return
				XamlImageCache.Instance.GetBitmap(Resources.GrenzlegendeXaml, args.Size, args.BackColor);
		}
	}
}

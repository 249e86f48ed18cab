/*
 * Supplies legend descriptions for a geographic layer whose logical layer carries colors, with one
 * entry per layer element keyed by that element's key. The layer is either the provider itself or
 * a compound layer's main child, and setting any other provider throws. Invalidation events are
 * not used. Instead, a visible-element list and a colored-element change notifier are re-hooked
 * around each provider change, and both are turned into description-changed notifications. It also
 * maps a legend hit back to the matching child on the map and maps element keys to legend entries.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Notify;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Internal;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse;
using BriveVik.WindowlessComponents.Special.Properties;
using System;
using System.Collections.Generic;
using System.Linq;


namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors
{
	public class AreaLegendConnector : GenericMapLegendConnector, ILegendEntryHitInfoSelectionTarget, IMatchingElementsProvider, IIconProvider
	{
		/// <summary>
		/// Its Layer follows the current provider: it is cleared in BeforeSetNewRoot and set in
		/// AfterSetNewRoot, and a change in its visible keys marks the description as changed.
		/// </summary>
		private VisibleElementList m_visElemList = new VisibleElementList();
		private IColoredElementChangedNotifier _currentColorChangeNotifier;

		public AreaLegendConnector()
		{
			m_visElemList.VisibleElementKeysChanged += m_visElemList_VisibleElementKeysChanged;
			// Together with ListenToInvalidatedEvent returning false, updates come only from the
			// element list, the color notifier and the provider's Changed event.
			this.RaiseChangeAtInvalidation = false;
		}

		/// <summary>
		/// Nur für Layer mit Farbinformation
		/// </summary>
		public static bool IsAvailable(ILTComponent provider)
		{
			// A null provider, or one that is neither a geographic layer nor a compound layer with
			// one as its main child, gives a null here and so false.
			var p = provider.ToGeographicLayer();
			if(p?.LogicalLayer is IColoredLayer) 
				return true;
			else
				return false;
		}

		protected override void OnSetNewProvider(ILTComponent provider)
		{
			// This runs inside the Provider setter before any handlers move, so throwing leaves
			// the old provider and its hooks in place; null is accepted.
			base.OnSetNewProvider(provider);

			var gl = provider.ToGeographicLayer();
			if(provider != null)
				if(gl == null
					|| !(gl.LogicalLayer is IColoredLayer))
					throw new NotSupportedException("Nur für GeographicLayer, deren LogicalLayer IColoredLayer implementiert, erlaubt.");
		}

		/// <summary>
		/// Stops the base from subscribing to the provider's Invalidated event; Changed is still
		/// subscribed.
		/// </summary>
		protected override bool ListenToInvalidatedEvent
		{
			get
			{
				return false;
			}
		}

		public GeographicLayer Layer
		{
			get
			{
				return Provider.ToGeographicLayer();
			}
		}

		private IColoredElementChangedNotifier GetColoredElementChangedNotifier()
		{
			// The layer itself is preferred as the notifier; otherwise the first element's
			// notifier is used. The result is null when there is no layer, when the layer has no
			// elements, or when the first element is not an IColoredElement.
			var n = this.Layer as IColoredElementChangedNotifier;
			if(n != null || this.Layer == null)
				return n;
			var f = this.Layer.LogicalLayer.Elements.Cast<ILayerElement>().FirstOrDefault();
			var ce = f as IColoredElement;
			if(ce == null)
				return null;
			return ce.ChangeNotifier;
		}

		protected override void BeforeSetNewRoot()
		{
			// The handler is removed through the stored notifier rather than a fresh lookup, so
			// the instance hooked in AfterSetNewRoot is released even if the layer's elements have
			// changed since.
			this.m_visElemList.Layer = null;
			var n = GetColoredElementChangedNotifier();
			if(_currentColorChangeNotifier != null)
				_currentColorChangeNotifier.ColoredElementChanged -= m_currentChangeNotifier_ColoredElementChanged;
			_currentColorChangeNotifier = null;
			base.BeforeSetNewRoot();
		}

		protected override void AfterSetNewRoot()
		{
			// The base runs first, so the provider's Changed handler is attached before the
			// element list and the notifier are pointed at the new layer.
			base.AfterSetNewRoot();
			this.m_visElemList.Layer = this.Layer;
			_currentColorChangeNotifier = GetColoredElementChangedNotifier();
			if(_currentColorChangeNotifier != null)
				_currentColorChangeNotifier.ColoredElementChanged += m_currentChangeNotifier_ColoredElementChanged;
		}

		private void m_visElemList_VisibleElementKeysChanged(object sender, EventArgs e)
		{
			this.RaiseDescriptionChanged();
		}

		private void m_currentChangeNotifier_ColoredElementChanged(object sender, EventArgs e)
		{
			this.RaiseDescriptionChanged();
		}

		private IEnumerable<AreaLegendDescriptionEntry> GetLegendEntries()
		{
			// The sequence is lazy: entries are created when it is enumerated, one per element in
			// the logical layer's order. Layer must be non-null at that point.
			return
				this.Layer.LogicalLayer.Elements
				.Cast<ILayerElement>()
				.Select(_elem => new AreaLegendDescriptionEntry(this.Layer.LogicalLayer, _elem.Key));
		}

		public override DescriptionType GetLegendDescriptionType()
		{
			return LegendEntryList.DescriptionType_LegendEntryList;
		}

		public override ILegendDescription GetLegendDescription(LegendDescriptionArgs args)
		{
			// A missing or deleted layer gives null rather than an empty list.
			if(this.Layer == null || this.Layer.Deleted)
				return null;
			var entMan = GetLegendEntries();
			var retMan = new LegendEntryList(entMan);

			AppendMacrosAsExtendedProperties(retMan);
			AppendCommonProperties(retMan);
			return retMan;
		}

		private void AppendMacrosAsExtendedProperties(ILegendDescription desc)
		{
			if(this.Layer == null || this.Layer.Deleted || this.Layer.LogicalLayer == null)
				return;
			// The singular and plural entity names are stored in capitalized form under fixed
			// keys; for a missing or deleted layer the keys are left unset.
			desc.ExtendedProperties["LayerNameSingular"]
				= this.Layer.LogicalLayer.GetEntityName(EntityNameArgs.SingularCaps);
			desc.ExtendedProperties["LayerNamePlural"]
				= this.Layer.LogicalLayer.GetEntityName(EntityNameArgs.PluralCaps);
		}

		IWindowlessContainer ILegendEntryHitInfoSelectionTarget.GetTargetContainer()
		{
			return Provider.ToGeographicLayer();
		}

		IEnumerable<IWindowlessComponent> ILegendEntryHitInfoSelectionTarget.GetMatchingChilds(LegendBuilderHitInfo hitInfo)
		{
			// Yields at most one child, the one whose key equals the hit entry's key. Nothing is
			// yielded for other entry types or for a missing or deleted layer.
			var legEntry = hitInfo.LegendListEntry as AreaLegendDescriptionEntry;
			var gl = Provider.ToGeographicLayer();
			if(legEntry == null
				|| gl == null
				|| gl.Deleted)
				yield break;
			var match = gl.GetChildByKey(legEntry.Key);
			if(match != null)
				yield return match;
		}

		IEnumerable<ILegendListEntry> IMatchingElementsProvider.GetMatchingEntriesForElements(IEnumerable<object> componentKeys, IEnumerable<ILegendListEntry> entries)
		{
			// Nothing is yielded when the layer is missing, deleted or not effectively visible.
			// Otherwise each key found among the logical layer's elements gives a fresh entry, and
			// keys whose lookup returns null are skipped.
			var gl = Provider.ToGeographicLayer();
			if(gl == null || gl.Deleted)
				yield break;
			if(!gl.EffectiveVisible)
				yield break;
			foreach(var key in componentKeys)
			{
				var mat = gl.LogicalLayer.Elements[key];
				if(mat == null)
					continue;
				yield return new AreaLegendDescriptionEntry(this.Layer.LogicalLayer, mat.Key);
			}
		}

		IImage IIconProvider.GetIcon(IconProviderArgs args)
		{
			return XamlImageCache.Instance.GetBitmap(Resources.GebietslegendeXaml, args.Size, args.BackColor);
		}
	}
}

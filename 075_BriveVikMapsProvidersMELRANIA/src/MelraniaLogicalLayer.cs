using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using BriveVik.BrinoVik;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.MELRANIA.Masks;
using BriveVik.Maps.Providers.MELRANIA.Physical;
using BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles;
using BriveVik.Maps.Providers.MELRANIA.Styles.PartialPaint;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.MELRANIA
{
	/// <summary>
	/// Basis aller logischen Ebenen auf einer MELRANIA-Ebene (<see cref="MGeoEbene"/>): Flächen, Grenzen,
	/// Beschriftungen, Symbole und Dekorationen. Hält die Ebene, die verwendete Vorlage (die Standardvorlage
	/// der Geographie oder eine eigene, geänderte Kopie), Maske, Ereignisse und die Speicherung.
	/// </summary>
	[BriveVik.Common.PropertyGrid.DefaultResourceClass(typeof(Melrania_Abstraction_Resource))]
	public abstract class MelraniaLogicalLayer : ILogicalLayer, IPhysicalMapBound, IFilterProvider, IResetable,
		IBatchUpdate, IHasScaleDependentStyles, ILayerSearchHints, IMaskable, IServiceProvider
	{
		#region Members

		private MGeoEbene m_ebene;
		private IPhysicalMap m_physicalMap;
		private MGeoMemTemplate m_differentialTemplate;
		private IMask m_mask;
		private Guid m_uniqueID = Guid.NewGuid();
		private int m_nBatchUpdate;
		private bool m_bFullPaintOccured;
		private ILinearStyle m_stylePosArrows, m_stylePosArrowsBefore;
		private readonly Dictionary<object, bool> m_showOrgPos = new Dictionary<object, bool>();
		private readonly GrenztypVisibilityDictionary m_legendVisibilities = new GrenztypVisibilityDictionary();
		private string m_singularname, m_pluralname, m_shortname, m_grenzname;

		#endregion

		static MelraniaLogicalLayer()
		{
			Initializer.Initialize();
		}

		/// <summary>
		/// Sichtbarkeiten der Darstellungen werden als Maßstabszahlen geführt.
		/// </summary>
		public static bool UseScaleBasedVisibilities { get; set; } = Properties.Settings.Default.UseScaleBasedVisibilities;

		protected MelraniaLogicalLayer()
		{
			UseZoomdependentDetails = true;
		}

		protected MelraniaLogicalLayer(MGeoEbene ebene)
			: this()
		{
			m_ebene = ebene;
		}

		#region Ebene, Geographie, Vorlage

		/// <summary>
		/// Die MELRANIA-Ebene, deren Inhalt diese Ebene zeigt.
		/// </summary>
		[Browsable(false)]
		public MGeoEbene Ebene
		{
			get { return m_ebene; }
			set
			{
				if (m_ebene == value)
					return;
				if (value != null && !IsValidEbene(value))
					throw new ArgumentException("Die Ebene passt nicht zu dieser logischen Ebene.", nameof(value));
				MGeoEbene old = m_ebene;
				m_ebene = value;
				// A template belongs to one geography; it cannot follow the level to another map.
				if (old != null && value != null && old.GetMyGeo() != value.GetMyGeo())
					m_differentialTemplate = null;
				VisibilityCache.Invalidate();
				AfterChangePhysicalMap(old, value);
			}
		}

		/// <summary>
		/// Prüft, ob die Ebene von der Art ist, die diese logische Ebene zeigt.
		/// </summary>
		protected virtual bool IsValidEbene(MGeoEbene ebene)
		{
			return ebene != null;
		}

		/// <summary>
		/// Wird nach dem Wechsel der Ebene (z.B. beim Wechsel der Kartengrundlage) aufgerufen.
		/// </summary>
		protected virtual void AfterChangePhysicalMap(MGeoEbene ebAlt, MGeoEbene ebNeu)
		{
			m_bFullPaintOccured = false;
			RaiseInvalidated();
		}

		[Browsable(false)]
		public MGeographie Geographie
		{
			get { return m_ebene?.GetMyGeo(); }
		}

		/// <summary>
		/// Geographie, deren Metadaten (Namen, Stand) diese Ebene beschreiben, falls sie aus einer anderen
		/// Grundlage erzeugt wurde.
		/// </summary>
		[Browsable(false)]
		public MGeographie MetadataSource { get; set; }

		/// <summary>
		/// Die geänderte Vorlage dieser Ebene; null, solange die Standardvorlage der Geographie gilt.
		/// </summary>
		[Browsable(false)]
		public MGeoMemTemplate DifferentialTemplate
		{
			get { return m_differentialTemplate; }
			set
			{
				if (m_differentialTemplate == value)
					return;
				m_differentialTemplate = value;
				m_bFullPaintOccured = false;
				RaiseInvalidated();
			}
		}

		/// <summary>
		/// Solange gesetzt, liefert <see cref="Template"/> die Standardvorlage (die ursprünglichen Werte).
		/// </summary>
		[Browsable(false)]
		public bool IngnoreDifferentialTemplate { get; set; }

		/// <summary>
		/// Die zum Zeichnen und Bearbeiten verwendete Vorlage.
		/// </summary>
		[Browsable(false)]
		public MGeoTemplate Template
		{
			get
			{
				if (!IngnoreDifferentialTemplate && m_differentialTemplate != null)
					return m_differentialTemplate;
				return Geographie?.GetStandardTemplate();
			}
		}

		/// <summary>
		/// Vor jeder Änderung der Vorlage aufzurufen: legt bei Bedarf die eigene Kopie der Standardvorlage an,
		/// damit die Standardvorlage der Geographie unverändert bleibt.
		/// </summary>
		public void WantModTemplate()
		{
			if (m_differentialTemplate != null || Geographie == null)
				return;
			MGeoMemTemplate t = new MGeoMemTemplate(Geographie);
			t.CopyFrom(Geographie.GetStandardTemplate());
			m_differentialTemplate = t;
		}

		/// <summary>
		/// Gibt eine eigene Vorlage auf, die keine Änderungen gegenüber der Standardvorlage mehr enthält.
		/// </summary>
		protected void NewTemplateUnused()
		{
			if (m_differentialTemplate == null || Geographie == null)
				return;
			if (m_differentialTemplate.ContentEquals(Geographie.GetStandardTemplate()))
			{
				m_differentialTemplate.Dispose();
				m_differentialTemplate = null;
			}
		}

		/// <summary>
		/// Übernimmt den Inhalt einer (z.B. aus einer .ltt geöffneten) Vorlage als Vorlage dieser Ebene.
		/// Die übergebene Vorlage bleibt beim Aufrufer und darf danach geschlossen werden.
		/// </summary>
		public void SetExternalTemplate(MGeoTemplate template, bool disposePreviousTemplate)
		{
			if (template == null)
				throw new ArgumentNullException(nameof(template));
			MGeoMemTemplate old = m_differentialTemplate;
			MGeoMemTemplate t = new MGeoMemTemplate(Geographie);
			t.CopyFrom(template);
			m_differentialTemplate = t;
			if (old != null && disposePreviousTemplate)
				old.Dispose();
			m_bFullPaintOccured = false;
			VisibilityCache.Invalidate();
			RaiseInvalidated();
			RaiseComponentPropertyChanged(nameof(Template), old, t);
		}

		/// <summary>
		/// Name der Kartengrundlage, auf der die Ebene liegt (der ursprüngliche, nicht die ggf. kopierte Datei).
		/// </summary>
		[Browsable(false)]
		public string OriginalMapName
		{
			get
			{
				var bpm = PhysicalMap as MelraniaBasedPhysicalMap;
				if (bpm != null)
					return bpm.OriginalFileName;
				return Geographie?.GetFileName();
			}
		}

		#endregion

		#region Darstellungen

		/// <summary>
		/// Die Textdarstellungen der Vorlage; das Setzen ersetzt alle Textdarstellungen.
		/// </summary>
		[Browsable(false)]
		public List<MTextdarstellung> Textdarstellungen
		{
			get { return GetTextdarstellungen(true); }
			set
			{
				WantModTemplate();
				MGeoTemplate t = Template;
				List<MTextdarstellung> old = GetTextdarstellungen(true);
				foreach (MTextdarstellung td in old)
				{
					if (value == null || !value.Any(_td => _td.ID == td.ID))
						t.DeleteTextdarstellung(td.ID);
				}
				if (value != null)
				{
					foreach (MTextdarstellung td in value)
						t.SetTextdarstellung(td);
				}
				OnDarstellungenChanged();
				RaiseComponentPropertyChanged(nameof(Textdarstellungen), old, value);
			}
		}

		/// <summary>
		/// Liefert die Textdarstellungen der Vorlage (mit oder ohne die Darstellung 0).
		/// </summary>
		public List<MTextdarstellung> GetTextdarstellungen(bool includeDarstellung0)
		{
			MGeoTemplate t = Template;
			if (t == null)
				return new List<MTextdarstellung>();
			return t.Textdarstellungen().Where(_td => includeDarstellung0 || _td.ID != 0).ToList();
		}

		[Browsable(false)]
		public List<MSymboldarstellung> Symboldarstellungen
		{
			get
			{
				MGeoTemplate t = Template;
				return t == null ? new List<MSymboldarstellung>() : t.Symboldarstellungen().ToList();
			}
			set
			{
				WantModTemplate();
				MGeoTemplate t = Template;
				List<MSymboldarstellung> old = Symboldarstellungen;
				foreach (MSymboldarstellung sd in old)
				{
					if (value == null || !value.Any(_sd => _sd.ID == sd.ID))
						t.DeleteSymboldarstellung(sd.ID);
				}
				if (value != null)
				{
					foreach (MSymboldarstellung sd in value)
						t.SetSymboldarstellung(sd);
				}
				OnDarstellungenChanged();
				RaiseComponentPropertyChanged(nameof(Symboldarstellungen), old, value);
			}
		}

		[Browsable(false)]
		public List<MGrenzdarstellung> Grenzdarstellungen
		{
			get
			{
				MGeoTemplate t = Template;
				return t == null ? new List<MGrenzdarstellung>() : t.Grenzdarstellungen().ToList();
			}
			set
			{
				WantModTemplate();
				MGeoTemplate t = Template;
				List<MGrenzdarstellung> old = Grenzdarstellungen;
				foreach (MGrenzdarstellung gd in old)
				{
					if (value == null || !value.Any(_gd => _gd.ID == gd.ID))
						t.DeleteGrenzdarstellung(gd.ID);
				}
				if (value != null)
				{
					foreach (MGrenzdarstellung gd in value)
						t.SetGrenzdarstellung(gd);
				}
				OnDarstellungenChanged();
				RaiseComponentPropertyChanged(nameof(Grenzdarstellungen), old, value);
			}
		}

		public MTextdarstellung GetTextdarstellung(ushort id)
		{
			return Template?.GetTextdarstellung(id);
		}

		public MSymboldarstellung GetSymboldarstellung(ushort id)
		{
			return Template?.GetSymboldarstellung(id);
		}

		public MGrenzdarstellung GetGrenzdarstellung(ushort id)
		{
			return Template?.GetGrenzdarstellung(id);
		}

		/// <summary>
		/// Setzt (ersetzt oder ergänzt) eine Darstellung in der Vorlage dieser Ebene.
		/// </summary>
		public void SetDarstellung(MTextdarstellung td)
		{
			WantModTemplate();
			MTextdarstellung old = Template.GetTextdarstellung(td.ID);
			Template.SetTextdarstellung(td);
			OnDarstellungenChanged();
			RaiseComponentPropertyChanged(nameof(Textdarstellungen), old, td);
		}

		public void SetDarstellung(MSymboldarstellung sd)
		{
			WantModTemplate();
			MSymboldarstellung old = Template.GetSymboldarstellung(sd.ID);
			Template.SetSymboldarstellung(sd);
			OnDarstellungenChanged();
			RaiseComponentPropertyChanged(nameof(Symboldarstellungen), old, sd);
		}

		public void SetDarstellung(MGrenzdarstellung gd)
		{
			WantModTemplate();
			MGrenzdarstellung old = Template.GetGrenzdarstellung(gd.ID);
			Template.SetGrenzdarstellung(gd);
			OnDarstellungenChanged();
			RaiseComponentPropertyChanged(nameof(Grenzdarstellungen), old, gd);
		}

		/// <summary>
		/// Nach Änderungen an Darstellungen: Textgrößen und Sichtbarkeiten neu bestimmen und neu zeichnen.
		/// </summary>
		protected virtual void OnDarstellungenChanged()
		{
			m_bFullPaintOccured = false;
			VisibilityCache.Invalidate();
			RaiseScaleDependentStylesChanged();
			RaiseInvalidated();
			OnLegendEntriesChanged();
		}

		/// <summary>
		/// Nach Änderungen an Darstellungen oder ihrer Sichtbarkeit in Legenden.
		/// </summary>
		protected virtual void OnLegendEntriesChanged()
		{
		}

		/// <summary>
		/// Schattenfarbe der Vorlage.
		/// </summary>
		[Browsable(false)]
		public Color Schattenfarbe
		{
			get { return Template?.Schattenfarbe ?? Color.Gray; }
			set
			{
				if (Template != null && Template.Schattenfarbe == value)
					return;
				WantModTemplate();
				Color old = Template.Schattenfarbe;
				Template.Schattenfarbe = value;
				RaiseInvalidated();
				RaiseComponentPropertyChanged(nameof(Schattenfarbe), old, value);
			}
		}

		/// <summary>
		/// Schattenbreite der Vorlage.
		/// </summary>
		[Browsable(false)]
		public float Schattenbreite
		{
			get { return Template?.Schattenbreite ?? 0f; }
			set
			{
				if (Template != null && Template.Schattenbreite == value)
					return;
				WantModTemplate();
				float old = Template.Schattenbreite;
				Template.Schattenbreite = value;
				RaiseInvalidated();
				RaiseComponentPropertyChanged(nameof(Schattenbreite), old, value);
			}
		}

		/// <summary>
		/// Ob die Grenzdarstellung in Legenden erscheint (Standard: ja).
		/// </summary>
		public bool GetGrenzdarstellungLegendVisibility(ushort id)
		{
			bool b;
			if (m_legendVisibilities.TryGetValue(id, out b))
				return b;
			return true;
		}

		public void SetGrenzdarstellungLegendVisibility(ushort id, bool visible)
		{
			if (GetGrenzdarstellungLegendVisibility(id) == visible)
				return;
			ushort[] old = HiddenLegendEntries;
			m_legendVisibilities[id] = visible;
			OnLegendEntriesChanged();
			RaiseComponentPropertyChanged(nameof(HiddenLegendEntries), old, HiddenLegendEntries);
		}

		/// <summary>
		/// Die IDs der Grenzdarstellungen, die nicht in Legenden erscheinen.
		/// </summary>
		[Browsable(false)]
		public ushort[] HiddenLegendEntries
		{
			get { return m_legendVisibilities.Where(_kv => !_kv.Value).Select(_kv => _kv.Key).ToArray(); }
			set
			{
				ushort[] old = HiddenLegendEntries;
				m_legendVisibilities.Clear();
				foreach (ushort id in value)
					m_legendVisibilities[id] = false;
				OnLegendEntriesChanged();
				RaiseComponentPropertyChanged(nameof(HiddenLegendEntries), old, value);
			}
		}

		#endregion

		#region Bezeichnungen

		/// <summary>
		/// Ob die Bezeichnungen (Singular, Plural, ...) der Elemente an dieser Ebene eingestellt werden.
		/// </summary>
		protected virtual bool ShouldShowEntityNameProps()
		{
			return false;
		}

		[Browsable(false)]
		public int ShowEntityNameProps
		{
			get { return ShouldShowEntityNameProps() ? 1 : 0; }
		}

		[Browsable(false)]
		public string Singularname
		{
			get { return m_singularname ?? m_ebene?.GetSingName(); }
			set { SetName(ref m_singularname, value, nameof(Singularname)); }
		}

		[Browsable(false)]
		public string Pluralname
		{
			get { return m_pluralname ?? m_ebene?.GetPlurName(); }
			set { SetName(ref m_pluralname, value, nameof(Pluralname)); }
		}

		[Browsable(false)]
		public string Shortname
		{
			get { return m_shortname ?? m_ebene?.GetKurzName(); }
			set { SetName(ref m_shortname, value, nameof(Shortname)); }
		}

		[Browsable(false)]
		public string Grenzname
		{
			get { return m_grenzname ?? m_ebene?.GetGrenzName(); }
			set { SetName(ref m_grenzname, value, nameof(Grenzname)); }
		}

		private void SetName(ref string field, string value, string property)
		{
			string old = field;
			if (old == value)
				return;
			field = value;
			RaiseComponentPropertyChanged(property, old, value);
		}

		/// <summary>
		/// Name der Ebene für die Anzeige.
		/// </summary>
		[Browsable(false)]
		public string LocalizedLayerName
		{
			get
			{
				if (m_pluralname != null)
					return m_pluralname;
				return m_ebene == null ? string.Empty : m_ebene.GetDisplayName();
			}
		}

		public virtual string GetEntityName(EntityNameArgs args)
		{
			if (args == EntityNameArgs.Plural)
				return Pluralname ?? string.Empty;
			return Singularname ?? string.Empty;
		}

		public override string ToString()
		{
			return LocalizedLayerName;
		}

		#endregion

		#region ILogicalLayer / IGeographicStructure

		public event InvalidationHandler Invalidated;

		public event ComponentPropertyChangedEventHandler ComponentPropertyChanged;

		public event ComponentPropertyChangedEventHandler ChildComponentPropertyChanged;

		[Browsable(false)]
		public bool UseZoomdependentDetails { get; set; }

		public abstract ILayerElements Elements { get; }

		[Browsable(false)]
		public abstract Type ElementType { get; }

		[Browsable(false)]
		public abstract Type KeyType { get; }

		public abstract ILayerElement this[uint n] { get; }

		public abstract ILayerElement this[object o] { get; }

		[Browsable(false)]
		public Guid UniqueID
		{
			get { return m_uniqueID; }
		}

		[Browsable(false)]
		public Guid FamilyID { get; set; }

		protected virtual int GetPreferredZOrderBlock()
		{
			return DefaultZOrderBlocks.GetDefaultValue(this);
		}

		[Browsable(false)]
		public int PreferredZOrderBlock
		{
			get { return GetPreferredZOrderBlock(); }
		}

		[Browsable(false)]
		public abstract RectangleF ParentPlacement { get; }

		[Browsable(false)]
		public IPhysicalLayer PhysicalLayer
		{
			get
			{
				if (m_ebene == null)
					return null;
				return new MelraniaPhysicalLayer(m_ebene, PhysicalMap);
			}
		}

		[Browsable(false)]
		public SpatialReference ProjectionSettings
		{
			get
			{
				var map = PhysicalMap;
				if (map != null)
					return map.ProjectionSettings;
				string proj4 = Geographie?.GetProj4Settings();
				if (string.IsNullOrEmpty(proj4))
					return null;
				return Physical.Internal.SpatialReferenceCache.Instance.ToSpatialReference(proj4);
			}
		}

		public abstract ILayerElements Pick(PickArgs pickArgs);

		#endregion

		#region IPhysicalMapBound

		public event EventHandler PhysicalMapChanged;

		/// <summary>
		/// Die Kartengrundlage. Beim Setzen wird die Ebene mit derselben ID in der neuen Grundlage gesucht.
		/// </summary>
		[Browsable(false)]
		public IPhysicalMap PhysicalMap
		{
			get
			{
				if (m_physicalMap == null && Geographie != null)
					m_physicalMap = new MelraniaPhysicalMap(Geographie);
				return m_physicalMap;
			}
			set
			{
				if (m_physicalMap == value)
					return;
				var bpm = value as MelraniaBasedPhysicalMap;
				if (value != null && bpm == null)
					throw new ArgumentException("Keine MELRANIA-Kartengrundlage", nameof(value));
				m_physicalMap = value;
				if (bpm != null && m_ebene != null)
				{
					MGeoEbene neu = bpm.Geographie.GetEbene(m_ebene.GetEbenenID(), true);
					if (neu == null)
						throw new InvalidOperationException(string.Format("Die Ebene {0} fehlt in der neuen Kartengrundlage.", m_ebene.GetEbenenID()));
					Ebene = neu;
				}
				PhysicalMapChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		#endregion

		/// <summary>
		/// Merkt die Kartengrundlage, aus der die Ebene erzeugt wurde (ohne die Ebene neu zu suchen).
		/// </summary>
		internal void SetPhysicalMapCore(IPhysicalMap map)
		{
			m_physicalMap = map;
		}

		#region Ereignisse

		public void RaiseInvalidated(object obj, RectangleF rect)
		{
			if (m_nBatchUpdate > 0)
				return;
			Invalidated?.Invoke(obj, new InvalidationEventArgs(rect));
		}

		public void RaiseInvalidated()
		{
			if (m_ebene == null)
				return;
			RaiseInvalidated(this, ParentPlacement);
		}

		public void RaiseComponentPropertyChanged(string property, object oldVal, object newVal)
		{
			ComponentPropertyChanged?.Invoke(this, property, oldVal, newVal);
		}

		public void RaiseChildComponentPropertyChanged(object child, string property, object oldVal, object newVal)
		{
			ChildComponentPropertyChanged?.Invoke(child, property, oldVal, newVal);
		}

		/// <summary>
		/// Alle Elemente sind ungültig (z.B. nach dem Verschieben vieler Texte).
		/// </summary>
		public void InvalidateElements()
		{
			m_bFullPaintOccured = false;
			VisibilityCache.Invalidate();
			RaiseInvalidated();
		}

		#endregion

		#region BatchUpdate

		[Browsable(false)]
		public bool BatchUpdateInProgress
		{
			get { return m_nBatchUpdate > 0; }
		}

		public void BeginBatchUpdate()
		{
			m_nBatchUpdate++;
		}

		public void EndBatchUpdate()
		{
			if (m_nBatchUpdate == 0)
				throw new InvalidOperationException("EndBatchUpdate ohne BeginBatchUpdate");
			m_nBatchUpdate--;
			if (m_nBatchUpdate == 0)
				OnEndBatchUpdate();
		}

		protected virtual void OnEndBatchUpdate()
		{
			RaiseInvalidated();
		}

		#endregion

		#region Maske und Filter

		[Browsable(false)]
		public IMask Mask
		{
			get { return m_mask; }
			set
			{
				if (m_mask == value)
					return;
				if (m_mask != null)
					m_mask.Changed -= Mask_Changed;
				IMask old = m_mask;
				m_mask = value;
				if (m_mask != null)
					m_mask.Changed += Mask_Changed;
				VisibilityCache.Invalidate();
				MaskChanged.Fire(this, new MaskChangedEventArgs(old, value));
				RaiseInvalidated();
			}
		}

		private void Mask_Changed(object sender, EventArgs e)
		{
			VisibilityCache.Invalidate();
			RaiseInvalidated();
		}

		[Browsable(false)]
		public BriveVik.Common.EventsHandling.WeakEvent<MaskChangedEventHandler> MaskChanged { get; set; } = new BriveVik.Common.EventsHandling.WeakEvent<MaskChangedEventHandler>();

		/// <summary>
		/// Filter auf die Schlüssel, falls die Maske aus Flächen derselben Ebene besteht; sonst null.
		/// </summary>
		[Browsable(false)]
		public IFilter ElementFilter
		{
			get
			{
				MelraniaAreaMask am = m_mask as MelraniaAreaMask;
				if (am != null && m_ebene != null && am.IsCompatibleTo(this))
					return am.ElementFilter;
				return null;
			}
		}

		public IFilter GetElementFilterFor(IGeographicStructure gs)
		{
			if (gs != this)
				return null;
			return ElementFilter;
		}

		/// <summary>
		/// Ein Filter, der über Flächen einer Ebene derselben Geographie bestimmt wurde, lässt sich übernehmen.
		/// </summary>
		protected bool _CanApplyFilterDefinedBy(object filterSource)
		{
			MelraniaLogicalLayer ll = filterSource as MelraniaLogicalLayer;
			return ll != null && ll.Ebene != null && m_ebene != null && ll.Geographie == Geographie &&
				ll.Ebene.GetEbenenID() == m_ebene.GetEbenenID();
		}

		protected IFilter _TransformFilterDefinedBy(object filterSource, IFilter elementFilter, IFilterFactory filterFactory)
		{
			if (!_CanApplyFilterDefinedBy(filterSource))
				return null;
			return elementFilter;
		}

		/// <summary>
		/// Zwischengespeicherte Sichtbarkeit der Elemente (bezüglich der Maske).
		/// </summary>
		[Browsable(false)]
		public VisibilityCache VisibilityCache { get; } = new VisibilityCache();

		#endregion

		#region Zeichnen

		/// <summary>
		/// Der zuletzt zum Zeichnen verwendete Darstellungskontext.
		/// </summary>
		[Browsable(false)]
		public IStylingContext LastStylingContext { get; protected set; } = StylingContextExtensions.CreateDummyContext();

		public IStylingContext GetLastDisplayContext()
		{
			return LastStylingContext;
		}

		public void Draw(DrawArgs drawArgs)
		{
			if (drawArgs == null)
				throw new ArgumentNullException(nameof(drawArgs));
			if (drawArgs.StylingContext != null)
				LastStylingContext = drawArgs.StylingContext;
			if (m_ebene == null || !m_ebene.Valid)
				return;
			// The engine sizes a text in points by the map units a point takes on the sheet (by its layout), so it zooms with the sheet.
			var layout = drawArgs.StylingContext as BriveVik.Maps.Layout.Styles.StyleSizeConversion.LayoutMetricStylingContext;
			MGeographie.UnitsPerPoint = layout != null && layout.LayoutMetric != null ? layout.ToOutputSize(1f, Units.Points) : 0f;
			InternalDraw(drawArgs);
			m_bFullPaintOccured = true;
		}

		protected abstract void InternalDraw(DrawArgs drawArgs);

		/// <summary>
		/// Überträgt die eingestellte Zeichentechnik an die Engine.
		/// </summary>
		protected void InitDrawingQuality()
		{
			var wval = ToWindowsDrawingTechnologies(AssemblyGlobalProperties.DefaultDrawingQuality);
			if (wval != MGeographie.WindowsDrawingTechnology)
				MGeographie.WindowsDrawingTechnology = wval;
		}

		private static WindowsDrawingTechnologies ToWindowsDrawingTechnologies(AssemblyGlobalProperties.DrawingQuality q)
		{
			switch (q)
			{
				case AssemblyGlobalProperties.DrawingQuality.GDI:
					return WindowsDrawingTechnologies.Gdi;
				case AssemblyGlobalProperties.DrawingQuality.D2D_Software:
				case AssemblyGlobalProperties.DrawingQuality.D2D_Hardware:
					return WindowsDrawingTechnologies.Direct2D;
				default:
					return WindowsDrawingTechnologies.GdiPlus;
			}
		}

		private readonly Stack<BriveVik.Drawing.Drawing2D.GraphicsState> m_savedStates = new Stack<BriveVik.Drawing.Drawing2D.GraphicsState>();

		/// <summary>
		/// Sichert den Zustand der Grafik vor dem Zeichnen durch die Engine.
		/// </summary>
		protected internal void PrepareGraphics(DrawArgs drawArgs)
		{
			m_savedStates.Push(drawArgs.Graphics.Save());
		}

		/// <summary>
		/// Stellt den mit <see cref="PrepareGraphics"/> gesicherten Zustand wieder her.
		/// </summary>
		protected internal void RestoreGraphics(DrawArgs drawArgs)
		{
			if (m_savedStates.Count == 0)
				throw new InvalidOperationException("RestoreGraphics ohne PrepareGraphics");
			drawArgs.Graphics.Restore(m_savedStates.Pop());
		}

		/// <summary>
		/// <see cref="PrepareGraphics(DrawArgs)"/> for drawing a single element with its style.
		/// </summary>
		protected internal void PrepareGraphics(BriveVik.Maps.Layout.Styles.SpecialSupports.DrawWithStyleArgs e)
		{
			m_savedStates.Push(e.Graphics.Save());
		}

		/// <summary>
		/// <see cref="RestoreGraphics(DrawArgs)"/> for drawing a single element with its style.
		/// </summary>
		protected internal void RestoreGraphics(BriveVik.Maps.Layout.Styles.SpecialSupports.DrawWithStyleArgs e)
		{
			if (m_savedStates.Count == 0)
				throw new InvalidOperationException("RestoreGraphics ohne PrepareGraphics");
			e.Graphics.Restore(m_savedStates.Pop());
		}

		private readonly Stack<IGraphicsStateEx> m_savedClipRgns = new Stack<IGraphicsStateEx>();
		private readonly Stack<bool> m_appliedMasks = new Stack<bool>();

		protected virtual float GetMaskPixelInflation(IGraphics g)
		{
			return 0f;
		}

		/// <summary>
		/// Der tatsächlich gezeichnete Bereich (zur Vereinfachung der Maske), null wenn unbekannt.
		/// </summary>
		protected virtual IRegion GetDrawnRegion(IGraphics g)
		{
			return null;
		}

		/// <summary>
		/// Schneidet die Zeichnung auf die Maske zu. Jeder Aufruf muss mit <see cref="RemoveMask"/> abgeschlossen werden.
		/// </summary>
		protected void ApplyMask(DrawArgs drawArgs)
		{
			m_appliedMasks.Push(false);
			PolyPolygonF curMask = MaskGeometryOps.ToPolyPolygon(Mask);
			if (curMask == null)
				return;
			// An element filter replaces the clip.
			if (ElementFilter != null)
				return;
			m_appliedMasks.Pop();
			m_appliedMasks.Push(true);
			IGraphics g = drawArgs.Graphics;
			m_savedClipRgns.Push(g.SaveClip());
			try
			{
				float fltGap = GetMaskPixelInflation(g) / g.Transform.Elements[0];
				// The drawn region only for printer output, as the other layers take it: on the screen and in exports the
				// border layer's region of its hairlines cut the clip down to nothing, and a masked map drew no borders.
				IRegion drawn = Providers.Masks.RegionFuncs.PolylineLayerMaskSimplification.ShouldUse(g) ? GetDrawnRegion(g) : null;
				if (drawn != null)
					Providers.Geometry.PolygonClippingOps.IntersectClip(g, curMask, fltGap, drawn);
				else
					Providers.Geometry.PolygonClippingOps.IntersectClip(g, curMask, fltGap);
			}
			catch (Exception ex)
			{
				TraceHelper.TraceError(ex, true);
			}
		}

		protected void RemoveMask(DrawArgs drawArgs)
		{
			if (m_appliedMasks.Count == 0)
				throw new InvalidOperationException("Inkonsistenter Aufruf von ApplyMask/RemoveMask.");
			if (!m_appliedMasks.Pop())
				return;
			drawArgs.Graphics.RestoreClip(m_savedClipRgns.Pop());
		}

		/// <summary>
		/// Die Sichtbarkeitsstufe (MELRANIA-Sicht) für das Zeichnen auf g, aus dem Maßstab des Darstellungskontexts.
		/// </summary>
		protected float GetVisibilityLevel(IGraphics g)
		{
			if (!UseZoomdependentDetails)
				return SpecialVisibilities.Always;
			double scale = LastStylingContext == null ? 0 : LastStylingContext.GetMapScale();
			if (scale <= 0 || double.IsNaN(scale) || double.IsInfinity(scale))
				return SpecialVisibilities.Always;
			if (UseScaleBasedVisibilities)
				return VisibilityConversion.MassstabszahlToMelraniaVisibility(scale, false);
			// Without scale-based visibilities the level is the scale in the same heuristic unit.
			return (float)(scale / 2300.0);
		}

		protected void InitPartialPaint(DrawArgs drawArgs, object style)
		{
			IStyleSupportPartialPaint pp = style as IStyleSupportPartialPaint;
			if (pp != null)
				pp.PartialPaintSupport = new PartialPaintSupport(drawArgs);
		}

		protected void ReworkPartialPaint(object style)
		{
			IStyleSupportPartialPaint pp = style as IStyleSupportPartialPaint;
			if (pp == null || pp.PartialPaintSupport == null)
				return;
			if (pp.PartialPaintSupport.IsInterrupted)
				m_bFullPaintOccured = false;
			pp.PartialPaintSupport.Rework();
			pp.PartialPaintSupport = null;
		}

		/// <summary>
		/// Die Umgrenzungen (Gstv) der Texte und Symbole werden beim vollständigen Zeichnen bestimmt;
		/// danach gelten sie bis zur nächsten Änderung.
		/// </summary>
		protected internal void SetFullPaintOccuredInvalid()
		{
			m_bFullPaintOccured = false;
		}

		/// <summary>
		/// Sorgt dafür, dass die Umgrenzungen aller Texte und Symbole bestimmt sind (auch ohne vorheriges Zeichnen).
		/// </summary>
		protected internal void ForceBoundingBoxesAvailable()
		{
			if (m_bFullPaintOccured || m_ebene == null || !m_ebene.Valid)
				return;
			// The engine computes the boxes of the template layer on demand.
			MGeoTemplateEbene te = m_ebene.GetMyTemplateEbene(Template);
			m_bFullPaintOccured = te != null;
		}

		#endregion

		#region Originalpositionen

		/// <summary>
		/// Stil der Pfeile von der Originalposition zur aktuellen Position verschobener Elemente.
		/// </summary>
		[Browsable(false)]
		public ILinearStyle StylePosArrowsInternal
		{
			get
			{
				if (m_stylePosArrows == null)
					WatchStylePosArrows(m_stylePosArrows = new MelraniaOriginalPositionPointerStyle(), true);
				return m_stylePosArrows;
			}
			set
			{
				ILinearStyle old = m_stylePosArrows;
				WatchStylePosArrows(old, false);
				m_stylePosArrows = value;
				WatchStylePosArrows(value, true);
				RaiseInvalidated();
				RaiseComponentPropertyChanged("StylePosArrows", old, value);
			}
		}

		/// <summary>
		/// Eine Änderung am Stil selbst (seine Zeilen auf der Seite der Ebene) ist eine Änderung von StylePosArrows,
		/// von einer Kopie des Stils davor.
		/// </summary>
		private void WatchStylePosArrows(ILinearStyle style, bool watch)
		{
			if (style == null)
				return;
			style.PropertyChanging -= StylePosArrows_PropertyChanging;
			style.PropertyChanged -= StylePosArrows_PropertyChanged;
			if (!watch)
				return;
			style.PropertyChanging += StylePosArrows_PropertyChanging;
			style.PropertyChanged += StylePosArrows_PropertyChanged;
		}

		private void StylePosArrows_PropertyChanging(object sender, PropertyChangingEventArgs e)
		{
			m_stylePosArrowsBefore = (ILinearStyle)m_stylePosArrows.Clone();
		}

		private void StylePosArrows_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RaiseInvalidated();
			RaiseComponentPropertyChanged("StylePosArrows", m_stylePosArrowsBefore, m_stylePosArrows);
		}

		public bool GetShowElementOrgPos(object key)
		{
			bool b;
			return key != null && m_showOrgPos.TryGetValue(key, out b) && b;
		}

		public void SetShowElementOrgPos(object key, bool show)
		{
			if (key == null)
				return;
			if (show)
				m_showOrgPos[key] = true;
			else
				m_showOrgPos.Remove(key);
		}

		/// <summary>
		/// Zeichnet die Pfeile von den Originalpositionen zu den verschobenen Positionen.
		/// </summary>
		protected void DrawOrgPosArrows(DrawArgs drawArgs, bool bOnlyMarked)
		{
			if (m_showOrgPos.Count == 0 && bOnlyMarked)
				return;
			Pen pen = StylePosArrowsInternal?.Pen;
			if (pen == null)
				return;
			IGraphics g = drawArgs.Graphics;
			IEnumerable keys = bOnlyMarked ? (IEnumerable)m_showOrgPos.Keys.ToList() : Elements.Cast<ILayerElement>().Select(_e => _e.Key).ToList();
			foreach (object key in keys)
			{
				ILayerElement el = this[key];
				if (el == null)
					continue;
				PointF ptCur = el.RepresentativePoint;
				PointF ptOrg;
				IngnoreDifferentialTemplate = true;
				try
				{
					ptOrg = this[key].RepresentativePoint;
				}
				finally
				{
					IngnoreDifferentialTemplate = false;
				}
				if (ptCur.Equals(ptOrg))
					continue;
				g.DrawLine(pen, ptOrg, ptCur);
			}
		}

		#endregion

		#region IResetable

		/// <summary>
		/// Verwirft die eigene Vorlage; danach gilt wieder die Standardvorlage der Geographie.
		/// </summary>
		public virtual bool Reset()
		{
			MGeoMemTemplate old = m_differentialTemplate;
			if (old == null)
				return false;
			m_differentialTemplate = null;
			m_showOrgPos.Clear();
			m_bFullPaintOccured = false;
			VisibilityCache.Invalidate();
			RaiseInvalidated();
			RaiseComponentPropertyChanged(nameof(Template), old, null);
			old.Dispose();
			return false;
		}

		public bool CanReset()
		{
			return m_differentialTemplate != null;
		}

		#endregion

		#region IHasScaleDependentStyles

		public event EventHandler<ScaleDependentStylesChangedArgs> ScaleDependentStylesChanged;

		protected void RaiseScaleDependentStylesChanged()
		{
			ScaleDependentStylesChanged?.Invoke(this, new ScaleDependentStylesChangedArgs(ScaleDependentStylesChangedArgsReason.StyleChanged));
		}

		public bool HasScaleDependentStyles()
		{
			return UseScaleBasedVisibilities && GetScaleDependentStyleDescriptions().Any();
		}

		public virtual IEnumerable<IScaleDependentStyleDescription> GetScaleDependentStyleDescriptions()
		{
			return Enumerable.Empty<IScaleDependentStyleDescription>();
		}

		#endregion

		#region ILayerSearchHints

		protected virtual bool InternalIncludeInSearch(PropertyDescriptor pd)
		{
			return false;
		}

		bool ILayerSearchHints.IncludeInSearch(PropertyDescriptor pd)
		{
			if (pd == null)
				throw new ArgumentNullException(nameof(pd));
			return InternalIncludeInSearch(pd);
		}

		#endregion

		#region Flächenberechnung

		/// <summary>
		/// Rundet eine Fläche (in Quadratmetern) auf eine der Größe angemessene Zahl gültiger Stellen.
		/// </summary>
		public double RoundMetric(double value)
		{
			if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
				return value;
			int digits = 4 - (int)Math.Floor(Math.Log10(Math.Abs(value))) - 1;
			if (digits < 0)
			{
				double f = Math.Pow(10, -digits);
				return Math.Round(value / f) * f;
			}
			return Math.Round(value, Math.Min(digits, 15));
		}

		#endregion

		#region ICloneable

		public virtual object Clone()
		{
			MelraniaLogicalLayer ll = (MelraniaLogicalLayer)MemberwiseClone();
			ll.m_uniqueID = Guid.NewGuid();
			ll.Invalidated = null;
			ll.ComponentPropertyChanged = null;
			ll.ChildComponentPropertyChanged = null;
			ll.PhysicalMapChanged = null;
			ll.ScaleDependentStylesChanged = null;
			ll.m_mask = m_mask == null ? null : (IMask)m_mask.Clone();
			ll.MaskChanged = new BriveVik.Common.EventsHandling.WeakEvent<MaskChangedEventHandler>();
			if (m_differentialTemplate != null)
			{
				ll.m_differentialTemplate = new MGeoMemTemplate(Geographie);
				ll.m_differentialTemplate.CopyFrom(m_differentialTemplate);
			}
			ll.m_stylePosArrows = m_stylePosArrows == null ? null : (ILinearStyle)m_stylePosArrows.Clone();
			ll.WatchStylePosArrows(ll.m_stylePosArrows, true);
			ll.CloneCollections(this);
			return ll;
		}

		private void CloneCollections(MelraniaLogicalLayer src)
		{
			// MemberwiseClone shares the readonly collections; the clone gets its own copies.
			typeof(MelraniaLogicalLayer).GetField(nameof(m_showOrgPos), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.SetValue(this, new Dictionary<object, bool>(src.m_showOrgPos));
			var vis = new GrenztypVisibilityDictionary();
			foreach (var kv in src.m_legendVisibilities)
				vis[kv.Key] = kv.Value;
			typeof(MelraniaLogicalLayer).GetField(nameof(m_legendVisibilities), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.SetValue(this, vis);
			typeof(MelraniaLogicalLayer).GetField("<" + nameof(VisibilityCache) + ">k__BackingField", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.SetValue(this, new VisibilityCache());
		}

		#endregion

		#region IDisposable

		public virtual void Dispose()
		{
			if (m_mask != null)
				m_mask.Changed -= Mask_Changed;
			if (m_differentialTemplate != null)
			{
				m_differentialTemplate.Dispose();
				m_differentialTemplate = null;
			}
			Invalidated = null;
			ComponentPropertyChanged = null;
			ChildComponentPropertyChanged = null;
		}

		#endregion

		#region IXmlSerializable

		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Liest die Kartengrundlage (Connection-String), die Ebene, die eigene Vorlage und die Einstellungen.
		/// </summary>
		public virtual void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper readerHelper = new LTXmlReaderHelper(reader);
			string connectionString = readerHelper.GetAttribute("ConnectionString", null);
			ushort ebenenID = (ushort)readerHelper.GetAttribute("Ebene", 0);
			m_uniqueID = readerHelper.GetAttribute("UniqueId", m_uniqueID);
			FamilyID = readerHelper.GetAttribute("Family", FamilyID);
			UseZoomdependentDetails = readerHelper.GetAttribute("UseZoomdependentDetails", UseZoomdependentDetails);
			m_singularname = readerHelper.GetAttribute("Singularname", null);
			m_pluralname = readerHelper.GetAttribute("Pluralname", null);
			m_shortname = readerHelper.GetAttribute("Shortname", null);
			m_grenzname = readerHelper.GetAttribute("Grenzname", null);
			string[] hidden = readerHelper.GetAttributeStrings("HiddenLegendEntries", null);
			string[] orgPos = readerHelper.GetAttributeStrings("ShowOrgPos", null);

			readerHelper.ReadElements(null);

			if (string.IsNullOrEmpty(connectionString))
				throw new XmlException("MELRANIA-Ebene ohne Kartengrundlage");
			IPhysicalMap map = PhysicalMapFactory.Open(readerHelper.ServiceProvider, connectionString);
			var bpm = map as MelraniaBasedPhysicalMap;
			if (bpm == null)
				throw new XmlException("Die Kartengrundlage ist keine MELRANIA-Kartengrundlage: " + connectionString);
			MGeoEbene ebene = bpm.Geographie.GetEbene(ebenenID, true);
			if (ebene == null)
				throw new XmlException(string.Format("Die Ebene {0} fehlt in der Kartengrundlage {1}.", ebenenID, bpm.Filename));
			m_physicalMap = map;
			m_ebene = ebene;

			byte[] template = readerHelper.Read("Template", null, true);
			if (template != null)
			{
				MGeoMemTemplate t = new MGeoMemTemplate(Geographie);
				if (t.BinaryRead(template, TemplateOpenFlags.Normal))
					m_differentialTemplate = t;
				else
					readerHelper.AddStatusInfo(XmlStatusInfoType.Warning, ToString(), "Die Vorlage der Ebene konnte nicht gelesen werden.");
			}

			m_mask = (IMask)readerHelper.Read("Mask", null);
			if (m_mask != null)
				m_mask.Changed += Mask_Changed;
			ILinearStyle arrows = (ILinearStyle)readerHelper.Read("StylePosArrows", null);
			if (arrows != null)
				WatchStylePosArrows(m_stylePosArrows = arrows, true);

			if (hidden != null)
			{
				foreach (string s in hidden)
				{
					ushort id;
					if (ushort.TryParse(s, out id))
						m_legendVisibilities[id] = false;
				}
			}
			ReadLayerXml(readerHelper);
			if (orgPos != null)
			{
				foreach (string s in orgPos)
				{
					ILayerElement el = this[s];
					if (el != null)
						m_showOrgPos[el.Key] = true;
				}
			}
		}

		public virtual void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper writerHelper = new LTXmlWriterHelper(writer);
			writerHelper.WriteAttributeString("ConnectionString", (PhysicalMap as MelraniaBasedPhysicalMap)?.ConnectionString);
			writerHelper.WriteAttributeString("Ebene", (int)(m_ebene?.GetEbenenID() ?? 0));
			writerHelper.WriteAttributeString("UniqueId", m_uniqueID);
			writerHelper.WriteAttributeString("Family", FamilyID);
			writerHelper.WriteAttributeString("UseZoomdependentDetails", UseZoomdependentDetails);
			if (m_singularname != null)
				writerHelper.WriteAttributeString("Singularname", m_singularname);
			if (m_pluralname != null)
				writerHelper.WriteAttributeString("Pluralname", m_pluralname);
			if (m_shortname != null)
				writerHelper.WriteAttributeString("Shortname", m_shortname);
			if (m_grenzname != null)
				writerHelper.WriteAttributeString("Grenzname", m_grenzname);
			string[] hidden = m_legendVisibilities.Where(_kv => !_kv.Value).Select(_kv => _kv.Key.ToString()).ToArray();
			if (hidden.Length > 0)
				writerHelper.WriteAttributeString("HiddenLegendEntries", hidden);
			if (m_showOrgPos.Count > 0)
				writerHelper.WriteAttributeString("ShowOrgPos", m_showOrgPos.Keys.Select(_k => _k.ToString()).ToArray());
			writerHelper.WriteBaseClass(null);

			if (m_differentialTemplate != null)
			{
				byte[] data;
				if (m_differentialTemplate.BinaryWrite(out data))
					writerHelper.Write("Template", data, true, "template_" + m_uniqueID + ".ltt", FolderType.Unknown());
			}
			if (m_mask != null)
				writerHelper.Write("Mask", m_mask);
			if (m_stylePosArrows != null && !MelraniaOriginalPositionPointerStyle.EqualsDefault(m_stylePosArrows))
				writerHelper.Write("StylePosArrows", m_stylePosArrows);
			WriteLayerXml(writerHelper);
		}

		/// <summary>
		/// Liest die Elemente, die eine abgeleitete Ebene selbst schreibt (die Ebene ist dann bereits verbunden).
		/// </summary>
		protected virtual void ReadLayerXml(LTXmlReaderHelper readerHelper)
		{
		}

		/// <summary>
		/// Schreibt die Elemente einer abgeleiteten Ebene.
		/// </summary>
		protected virtual void WriteLayerXml(LTXmlWriterHelper writerHelper)
		{
		}

		#endregion

		#region IServiceProvider

		/// <summary>
		/// Offers the layer itself (and what it is), its geography and its template, e.g. to the
		/// dialogs that create a new style for the layer.
		/// </summary>
		public virtual object GetService(Type serviceType)
		{
			if (serviceType == null)
				return null;
			if (serviceType.IsInstanceOfType(this))
				return this;
			if (serviceType == typeof(MGeographie))
				return Geographie;
			if (serviceType == typeof(MGeoTemplate))
				return Template;
			if (serviceType == typeof(MGeoEbene))
				return Ebene;
			return null;
		}

		#endregion
	}

	/// <summary>
	/// Zwischenspeicher der Sichtbarkeit von Elementen (nach Index) bezüglich Maske und Filter.
	/// </summary>
	public class VisibilityCache
	{
		public enum VisibilityState : byte
		{
			Unknown = 0,
			Visible = 1,
			Invisible = 2
		}

		private readonly Dictionary<uint, VisibilityState> m_states = new Dictionary<uint, VisibilityState>();

		public VisibilityState GetVisibility(uint index)
		{
			VisibilityState s;
			lock (m_states)
			{
				return m_states.TryGetValue(index, out s) ? s : VisibilityState.Unknown;
			}
		}

		public void SetVisibility(uint index, VisibilityState state)
		{
			lock (m_states)
			{
				if (state == VisibilityState.Unknown)
					m_states.Remove(index);
				else
					m_states[index] = state;
			}
		}

		public void Invalidate()
		{
			lock (m_states)
			{
				m_states.Clear();
			}
		}
	}
}

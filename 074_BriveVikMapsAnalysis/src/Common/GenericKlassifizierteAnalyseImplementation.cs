/*
 * Holds one Klassifizierung for each design feature that InternalGetGestaltungsmerkmale returns.
 * Each one is created on first access and gets the default tag in every class. When Univariat is
 * set there is a single classification at index 0, and its feature is the OR of all features.
 * Subclasses override the Internal hooks to choose the features, tag type, captions and editor.
 * Changes from every held classification are passed on through KlassifizierungChanged. XML stores
 * the two flags as attributes and each classification as an element named by
 * GetKlassifizierungAttributeName.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Classify;
using BriveVik.Common.Xml;
using BriveVik.Maps.Analysis.Common.Editors;
using BriveVik.Maps.Analysis.Layers.PendingUpdateSyncSupport;

namespace BriveVik.Maps.Analysis.Common
{
	/// <summary>
	/// Basis der klassifizierten Analyse-Implementierungen. Jedes Gestaltungsmerkmal
	/// (InternalGetGestaltungsmerkmale) hat eine eigene Klassifizierung; univariat gibt es nur eine
	/// Klassifizierung, die alle Merkmale zugleich trägt.
	/// </summary>
	public class GenericKlassifizierteAnalyseImplementation : IKlassifizierteAnalyseImplementation,
		IKlassifizierteAnalyseImplementationEditHints, IUnivariatProperty, IXmlSerializable,
		INotifyPropertyChanging, INotifyPropertyChanged, IServiceProvider
	{
		/// <summary>
		/// The features and the classification array are created together in Features. The array
		/// has one slot per feature even in univariate mode, where only slot 0 is used.
		/// </summary>
		private EditedFeature[] m_features;
		private Klassifizierung[] m_klassifizierungen;
		private bool m_bUnivariat;
		private bool m_bAllowModifyUnivariat = true;
		private IServiceProvider m_serviceProvider;

		public event KlassifizierungEventHandler KlassifizierungChanged;
		public event PropertyChangedEventHandler PropertyChanged;
		public event PropertyChangingEventHandler PropertyChanging;

		public GenericKlassifizierteAnalyseImplementation()
		{
		}

		#region Gestaltungsmerkmale

		/// <summary>
		/// Die Gestaltungsmerkmale, je eines pro Klassifizierung (im multivariaten Fall).
		/// </summary>
		protected virtual EditedFeature[] InternalGetGestaltungsmerkmale()
		{
			return new[] { EditedFeature.Color };
		}

		protected virtual EditedFeature InternalGetMostImportantGestaltungsmerkmal()
		{
			// The default choice is the first classification's feature, or None when there are no
			// features.
			return Count == 0 ? EditedFeature.None : GetEditedFeature(0);
		}

		private EditedFeature[] Features
		{
			get
			{
				if(m_features == null)
				{
					// A null result from the hook counts as no features, so Count is 0 and
					// GetKlassifizierung throws for every index.
					m_features = InternalGetGestaltungsmerkmale() ?? new EditedFeature[0];
					m_klassifizierungen = new Klassifizierung[m_features.Length];
				}
				return m_features;
			}
		}

		/// <summary>
		/// Alle Merkmale zusammen, so wie sie die eine univariate Klassifizierung trägt.
		/// </summary>
		private EditedFeature CombinedFeature
		{
			get
			{
				EditedFeature ef = EditedFeature.None;
				// For example, Color, Size and Strichlierung combine into one value with all three
				// flags set. A lookup by containment for any of them therefore finds the single
				// univariate classification.
				foreach(var f in Features)
					ef |= f;
				return ef;
			}
		}

		#endregion

		#region IKlassifizierteAnalyseImplementation

		public int Count
		{
			get
			{
				int n = Features.Length;
				// For example, three features give 3 classifications, or 1 when univariate. Zero
				// features give 0 even when univariate.
				return m_bUnivariat && n > 0 ? 1 : n;
			}
		}

		public Klassifizierung GetKlassifizierung(int n)
		{
			// The access checker, when one is set, runs before each public access. WriteXml uses
			// the unchecked variant, so it skips the checker.
			PendingKlassifizierungAccessChecker?.Check();
			return GetKlassifizierungUnchecked(n);
		}

		private Klassifizierung GetKlassifizierungUnchecked(int n)
		{
			var features = Features;
			if(n < 0 || n >= Count)
				throw new ArgumentOutOfRangeException(nameof(n));

			// An empty slot is filled on first request, including the default tags. A
			// classification set earlier through SetKlassifizierung or XML is returned as it is.
			if(m_klassifizierungen[n] == null)
			{
				var k = new Klassifizierung();
				SetKlassifizierung(n, k);
				OnCreatedNewKlassifizierung(GetEditedFeature(n), k);
			}
			return m_klassifizierungen[n];
		}

		/// <summary>
		/// Setzt die Klassifizierung für Index n; die Änderungsmeldungen der alten werden abgemeldet.
		/// </summary>
		protected void SetKlassifizierung(int n, Klassifizierung k)
		{
			// Reading Features first makes sure the array exists before it is indexed. n itself is
			// not range-checked here.
			var features = Features;
			var old = m_klassifizierungen[n];
			// Setting the same instance again returns early, so its Changed handler is never
			// attached twice.
			if(object.ReferenceEquals(old, k))
				return;
			if(old != null)
				old.Changed -= Klassifizierung_Changed;
			m_klassifizierungen[n] = k;
			if(k != null)
				k.Changed += Klassifizierung_Changed;
		}

		public Type TagType => InternalGetTagType();

		public EditedFeature GetEditedFeature(int n)
		{
			var features = Features;
			// In univariate mode any n returns the combined feature, without checking the index.
			if(m_bUnivariat && features.Length > 0)
				return CombinedFeature;
			return features[n];
		}

		public string GetCaption(EditedFeature ef)
		{
			return InternalGetCaption(ef);
		}

		public AnalysisEditor GetEditor()
		{
			return InternalGetEditor();
		}

		EditedFeature IKlassifizierteAnalyseImplementationEditHints.GetMostImportantKlassifizierung()
		{
			return InternalGetMostImportantGestaltungsmerkmal();
		}

		protected virtual Type InternalGetTagType()
		{
			return null;
		}

		protected virtual object InternalGetDefaultTag()
		{
			return null;
		}

		protected virtual string InternalGetCaption(EditedFeature ef)
		{
			return KlassifizierteAnalyseImplementationHelper.GetDefaultCaption(ef);
		}

		protected virtual AnalysisEditor InternalGetEditor()
		{
			return new KlassifizierteAnalyseImplementationEditor(this);
		}

		#endregion

		#region Zugriff über Gestaltungsmerkmale

		public Klassifizierung GetKlassifizierungByEditedFeature(EditedFeature ef, EditedFeatureMatchMode matchMode = EditedFeatureMatchMode.Contained)
		{
			return KlassifizierteAnalyseImplementationExtensions.GetKlassifizierungByEditedFeature(this, ef, matchMode);
		}

		/// <summary>Die Klassifizierung der Farbe (univariat die einzige).</summary>
		public Klassifizierung KlassifizierungFarbe => GetKlassifizierungByEditedFeature(EditedFeature.Color, EditedFeatureMatchMode.Contained);

		/// <summary>Die Klassifizierung der Größe; null, wenn die Analyse keine Größe klassifiziert.</summary>
		public Klassifizierung KlassifizierungGroesse => GetKlassifizierungByEditedFeature(EditedFeature.Size, EditedFeatureMatchMode.Contained);

		/// <summary>Die Klassifizierung der Form; null, wenn die Analyse keine Form klassifiziert.</summary>
		public Klassifizierung KlassifizierungForm => GetKlassifizierungByEditedFeature(EditedFeature.Form, EditedFeatureMatchMode.Contained);

		/// <summary>
		/// Die Größe für einen Datensatz: die Symbolgröße der Klasse, in die der Größenwert fällt.
		/// 0, wenn keine Größe klassifiziert wird oder keine Klasse passt.
		/// </summary>
		public double GetSize(IDrawObjectDataProvider dodp)
		{
			var k = KlassifizierungGroesse;
			if(k == null || dodp == null)
				return 0;
			var wk = k.Analyse(dodp.WertGroesse);
			return wk == null ? 0 : wk.Symbolsize;
		}

		/// <summary>
		/// Der Pinsel für einen Datensatz aus der ersten Klassifizierung (dem ersten
		/// Gestaltungsmerkmal), bestimmt über den Farbwert. null, wenn keine Klasse passt.
		/// </summary>
		public virtual BriveVik.Drawing.Brush GetBrush(IDrawObjectDataProvider dodp)
		{
			if(Count == 0 || dodp == null)
				return null;
			// In univariate mode, classification 0 is the combined one, so the colour value picks
			// the brush from it.
			return GetKlassifizierung(0).Analyse(dodp.WertFarbe)?.farbe;
		}

		/// <summary>
		/// Skaliert die Größen aller Klassifizierungen, die eine Größe tragen.
		/// </summary>
		public virtual void ScaleSizes(double faktor)
		{
			var features = Features;
			// Only classifications that already exist are scaled; empty slots are skipped, not
			// created.
			for(int i = 0; i < m_klassifizierungen.Length; i++)
			{
				var k = m_klassifizierungen[i];
				if(k == null)
					continue;
				// For example, with the features Color and Size only slot 1 is scaled. In
				// univariate mode the combined feature contains Size, so slot 0 is scaled.
				if((GetEditedFeatureUnchecked(i) & EditedFeature.Size) == EditedFeature.Size)
					k.ScaleSizes(faktor);
			}
		}

		private EditedFeature GetEditedFeatureUnchecked(int i)
		{
			return m_bUnivariat ? CombinedFeature : Features[i];
		}

		#endregion

		#region Univariat

		public bool Univariat
		{
			get { return m_bUnivariat; }
			set
			{
				// An unchanged value raises no events. Otherwise Changing is raised before the
				// assignment and Changed after it. This setter does not consult
				// AllowModifyUnivariat.
				if(m_bUnivariat == value)
					return;
				RaisePropertyChanging(nameof(Univariat));
				m_bUnivariat = value;
				RaisePropertyChanged(nameof(Univariat));
			}
		}

		public bool AllowModifyUnivariat
		{
			get { return m_bAllowModifyUnivariat; }
			set { m_bAllowModifyUnivariat = value; }
		}

		#endregion

		#region Änderungen

		internal PendingKlassifizierungAccessChecker PendingKlassifizierungAccessChecker { get; set; }

		private void Klassifizierung_Changed(Klassifizierung sender)
		{
			OnSomeKlassifizierungChanged(sender);
		}

		protected virtual void OnSomeKlassifizierungChanged(Klassifizierung sender)
		{
			KlassifizierungChanged?.Invoke(sender);
		}

		/// <summary>
		/// Neue Klassifizierungen bekommen den Standard-Tag des Analysetyps in jede Klasse.
		/// </summary>
		protected virtual void OnCreatedNewKlassifizierung(EditedFeature ef, Klassifizierung k)
		{
			var tagType = InternalGetTagType();
			if(tagType != null)
				KlassifizierungHelper.InitKlassifizierungTags(k, tagType, true);
		}

		protected void RaisePropertyChanging(string propertyName)
		{
			PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
		}

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		#region IServiceProvider

		public void SetServiceProvider(IServiceProvider serviceProvider)
		{
			m_serviceProvider = serviceProvider;
		}

		public virtual object GetService(Type serviceType)
		{
			// Returns this object for any type it implements, such as IUnivariatProperty.
			// Otherwise the request goes to the stored provider, and without one the result is
			// null.
			if(serviceType.IsInstanceOfType(this))
				return this;
			return m_serviceProvider?.GetService(serviceType);
		}

		#endregion

		#region IXmlSerializable

		/// <summary>
		/// Der Elementname, unter dem Klassifizierung n geschrieben wird.
		/// </summary>
		protected virtual string GetKlassifizierungAttributeName(int n)
		{
			// For example, n = 0 gives the element name "Klassifizierung0".
			return "Klassifizierung" + n;
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		public virtual void ReadXml(XmlReader reader)
		{
			var xml = new LTXmlReaderHelper(reader);
			// The flags are read before Count because Count depends on m_bUnivariat. This way the
			// number of delayed reads matches the number of elements written.
			m_bUnivariat = xml.GetAttribute("Univariat", m_bUnivariat);
			m_bAllowModifyUnivariat = xml.GetAttribute("AllowModifyUnivariat", m_bAllowModifyUnivariat);
			int count = Count;
			for(int i = 0; i < count; i++)
			{
				// Each callback captures its own copy of the index instead of the shared loop
				// variable.
				int n = i;
				xml.ReadDelayed(GetKlassifizierungAttributeName(n), (Klassifizierung k) => SetKlassifizierung(n, k));
			}
			xml.ReadElements();
		}

		public virtual void WriteXml(XmlWriter writer)
		{
			var xml = new LTXmlWriterHelper(writer);
			xml.WriteAttributeString("Univariat", m_bUnivariat);
			xml.WriteAttributeString("AllowModifyUnivariat", m_bAllowModifyUnivariat);
			for(int i = 0; i < Count; i++)
				xml.Write(GetKlassifizierungAttributeName(i), GetKlassifizierungUnchecked(i));
		}

		#endregion
	}
}

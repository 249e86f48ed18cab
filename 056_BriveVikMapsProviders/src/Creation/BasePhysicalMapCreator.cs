using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.Logging.CommandLog;
using BriveVik.Common.Xml;
using BriveVik.Maps.Providers.Coordinates;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Drawing;
using Log = BriveVik.Common.Logging.CommandLog.Log;
using BriveVik.Maps.Providers.Properties;
using ProgressEventArgs = BriveVik.Common.Interfaces.ProgressEventArgs;
using BriveVik.Projection;
using ProgressHelper = BriveVik.Common.Interfaces.ProgressHelper;

namespace BriveVik.Maps.Providers.Creation {
	/// <summary>
	/// Base for exporters. Each added logical layer gets its own layer creator from the derived
	/// class, and Create runs them in insertion order on one shared progress bar.
	/// </summary>
	public abstract class BasePhysicalMapCreator: IPhysicalMapCreator, IDisposable, IProgressReporter, IHasMapComments, IXmlSerializable, IServiceProviderSite
	{
		static BasePhysicalMapCreator()
		{
			// Runs once per type, before any instance is shown in a property grid.
			BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(BasePhysicalMapCreator));
		}

		/// <summary>
		/// Passed to BeforeExportLayers so a derived class sees the property overrides from the
		/// current creation args.
		/// </summary>
		protected class BeforeExportLayersArgs
		{
			public BeforeExportLayersArgs(PropertyBag overrideProviderSpecificProperties)
			{
				OverrideProviderSpecificProperties = overrideProviderSpecificProperties;
			}
			public PropertyBag OverrideProviderSpecificProperties	{ get; private set; }
		}

		#region Datenmember
		private ExportUsages exportUsage;
		#endregion

		/// <summary>
		/// One args instance is reused for every progress event of this creator. Create gives it a
		/// new ActionID per run.
		/// </summary>
		private ProgressEventArgs m_pea;
		#region ctor

		/// <summary>
		/// Konstruktor.
		/// </summary>
		public BasePhysicalMapCreator()
		{
			// Erzeugen der Events

			ProgressChanged = new WeakEvent<ProgressEventHandler>();

			// Vorbereiten Datenmember
			m_pea = new ProgressEventArgs(this, "Kartenexport");
		}
		#endregion
		#region IDispose-Implementierung

		/// <summary>
		/// IDispose-Implementierung
		/// </summary>
		public virtual void Dispose()
		{
		}
		#endregion

		#region Geodatenformat

		/// <summary>
		/// Das Geodatenformat dieses Provider.
		/// </summary>
		public IGeoDataFormat GeoDataFormat => InternalGeoDataFormat();

		/// <summary>
		/// Das Geodatenformat dieses Provider.
		/// </summary>
		protected abstract IGeoDataFormat InternalGeoDataFormat();

		#endregion

		#region LayerCreators
		private List<IPhysicalLayerCreator> m_layerCreators = new List<IPhysicalLayerCreator>();

		/// <summary>
		/// Methode, die nach dem Einfügen aller LayerCreators aufgerufen wird.
		/// Die abgeleitete Klasse kann diese überschreiben und spezifische Anpassungen machen.
		/// </summary>
		protected virtual void AfterInsertLayerCreators()
		{
		}

		/// <summary>
		/// Diese Methode wird vor dem Exportvorgang aufgerufen.
		/// Abgeleitete Klassen können diese implementieren, um vorbereitende Schritte durchzuführen.
		/// </summary>
		protected virtual void BeforeExportLayers(BeforeExportLayersArgs e)
		{
		}

		/// <summary>
		/// Methode um das Progressgewicht für die Methode AfterExportLayers abzufragen.
		/// Damit die Progress-Anzeige zu 100% ausschöpft wird durch diesen Wert der zu verbringendste
		/// Platz für die Methode AfterExportLayers reserviert.
		/// </summary>
		protected virtual int GetAfterExportLayersProgressWeight()
		{
			// Added to the sum of element counts, so it is measured in the same units as one
			// element of a layer.
			return 0;
		}

		/// <summary>
		/// Methode die aufgerufen wird, nachdem der AfterExportLayersProgressWeight-Wert gesetzt wurde. 
		/// Wenn success = true gilt, dann konnte der Export erfolgreich ausgeführt werden.
		/// </summary>
		/// <param name="success">Gibt an, ob der durchzuführende Export erfolgreich war.</param>
		protected virtual void AfterExportLayers(bool success)
		{
		}

		/// <summary>
		/// Diese Methode sagt aus, ob mehrere Layer exportiert werden können.
		/// </summary>
		protected virtual bool SupportsMultipleLayers()
		{
			// When false, AddLayer rejects every layer after the first.
			return true;
		}

		public RectangleF VisibleArea { get; private set; }

		public SpatialReference VisibleAreaCoordinateSystem { get; private set; }

		public Log Log { get; set; }
		/// <summary>
		/// Does nothing without a Log. A non-empty point with a geographic log goes to ReportError,
		/// otherwise a plain item is added. fmt goes through string.Format, so literal braces must
		/// be doubled.
		/// </summary>
		private void LogSomething(LogItemTypes lit, PointF fptError, string action, string fmt, params object[] args)
		{
			if (Log == null)
				return;
			string item = string.Format(fmt, args);
			IGeographicLog2 gl= Log as IGeographicLog2;
			if(gl!=null && !fptError.IsEmpty)
			{
				gl.ReportError(lit, action, item, fptError);
				return;
			}

			LogItem li = new LogItem(null, action, item, lit);
			Log.Add(li);
		}

		public void LogError(PointF fptError, string action, string fmt, params object[] args)
		{
			LogSomething(LogItemTypes.Error, fptError, action, fmt, args);
		}
		public void LogWarning(PointF fptError, string action, string fmt, params object[] args)
		{
			LogSomething(LogItemTypes.Warning, fptError, action, fmt, args);
		}

		/// <summary>
		/// Führt den Export aller hinzugefügten Ebenen aus.
		/// </summary>
		public void Create(PhysicalMapCreationArgs e)
		{
			// With no layer creators there are no progress events and neither BeforeExportLayers
			// nor AfterExportLayers runs.
			if (m_layerCreators.Count == 0)
				return;

			// Neue ProgressActionID erstellen
			m_pea.ActionID = Guid.NewGuid();
			m_pea.Finished = false;

			// vor Ausführung des Hauptvorgangs
			var argsBeforeExport = new BeforeExportLayersArgs(e.OverrideProviderSpecificProperties);
			// Runs before the element counts are summed, so layer creators replaced here are the
			// ones counted and exported.
			BeforeExportLayers(argsBeforeExport);

			ProgressChanged.Fire(this, m_pea);

			// Einzelne Gewichtungen der Layer berechnen um damit das Progress richtig anzuzeigen.
			int gesamtObjekt = 0;
			// Each layer gets a share of the bar in proportion to its element count. The
			// after-export weight reserves the remaining share.
			foreach (IPhysicalLayerCreator pvl in m_layerCreators)
			{
				gesamtObjekt += (int)pvl.LogicalLayer.Elements.Count;
			}
			gesamtObjekt += this.GetAfterExportLayersProgressWeight();

			var success = false;

			// VisibleArea is reset to empty in the finally block, but VisibleAreaCoordinateSystem
			// keeps its value after Create.
			VisibleArea = e.VisibleArea;
			VisibleAreaCoordinateSystem = e.VisibleAreaCoordinateSystem;
			try
			{
				// Für die einzelnen Layer den Export ausführen
				int vorherigeObjektAnzahlen = 0;
				foreach (IPhysicalLayerCreator iplc in m_layerCreators)
				{
					int aktuelleObjektAnzahl = (int)iplc.LogicalLayer.Elements.Count;

					// Progress-Delegator erzeugen
					ProgressHelper.ProgressDelegator pd = new ProgressHelper.ProgressDelegator(this, m_pea);
					// With counts 100 and 150 and an after-export weight of 50, the total is 300.
					// The first layer then maps to 0–33.3 %, the second to 33.3–83.3 %, and
					// 83.3–100 % is left for AfterExportLayers.
					pd.ProzentIntervall = new ProgressHelper.ProzentIntervall((vorherigeObjektAnzahlen * 100.0f / gesamtObjekt),
																										 ((vorherigeObjektAnzahlen + aktuelleObjektAnzahl) * 100.0f / gesamtObjekt));

					
					// Advanced only after the interval is built, so the next layer starts where
					// this one ends.
					vorherigeObjektAnzahlen = vorherigeObjektAnzahlen + aktuelleObjektAnzahl;

					// Prüfen ob ProgressCreator
					IProgressReporter pc = iplc as IProgressReporter;
					// Only creators that report progress are attached. Others leave the bar where
					// it is while they run.
					if (pc != null)
					{
						pd.Attach(pc);
					}
					// Detaching in finally keeps a failing layer creator from staying attached to
					// the shared progress args.
					try {
						// Export
						iplc.Create(this, e);
					}
					finally
					{
						// ProgressDelegator-Schnittstelle freigeben
						if (pc != null) {
							pd.Detach(pc);
						}
					}
				}
				// Reached only if every layer creator returned. An exception skips the remaining
				// layers, runs the finally block and then propagates.
				success = true;
			}
			finally
			{
				// Finishfunktion ausführen
				m_pea.Percent = gesamtObjekt == 0 ? 100f : 100f - GetAfterExportLayersProgressWeight() * 100.0f / gesamtObjekt;
				m_pea.Text = Resources.ExportFinish;
				ProgressChanged.Fire(this, m_pea);
				// Runs after a failure too, with success false. Finished is fired only after it
				// returns.
				AfterExportLayers(success);
				m_pea.Finished = true;
				ProgressChanged.Fire(this, m_pea);
				VisibleArea = RectangleF.Empty;
			}
		}

		/// <summary>
		/// Fügt eine Ebene hinzu und erzeugt den zugehörigen LayerCreator.
		/// </summary>
		public IPhysicalLayerCreator AddLayer(ILogicalLayer ll)
		{
			// Checked before a creator is made, so a rejected call leaves the list unchanged.
			if (!SupportsMultipleLayers() && m_layerCreators.Count > 0)
			{
				throw new NotImplementedException("Dieser Exporttyp unterstützt z.Zt. nur das Exportieren einer einzelnen Ebene.");
			}

			// A new creator per call. Adding the same layer twice gives two creators for it.
			IPhysicalLayerCreator iplc = InternalCreateNewLayerCreator();
			iplc.LogicalLayer = ll;
			m_layerCreators.Add(iplc);

			return iplc;
		}

		/// <summary>
		/// Muss von den abgeleiteten Klassen überschrieben werden.
		/// Die überschriebene Methode muss eine Instanz des Exporttyp erzeugen und zurückliefern.
		/// Der Exporttyp gilt de facto als Provider. Er exportiert das Layer in ein bestimmtes Format.
		/// Die Export-MapCreator besitzen spezifische weitere Einstellungen.
		/// </summary>
		protected abstract IPhysicalLayerCreator InternalCreateNewLayerCreator();

		/// <summary>
		/// Diese Methode muss aufgerufen werden, wenn alle Layer hinzugefügt worden sind.
		/// </summary>
		public void AddLayersComplete()
		{
			// AddLayer never calls this hook, so callers must call this once after the last
			// AddLayer.
			AfterInsertLayerCreators();
		}

		public IEnumerable<IPhysicalLayerCreator> LayerCreators
		{
			get { return m_layerCreators; }
		}

		/// <summary>
		/// Ersetzt alle LayerCreators durch die übergeben Enumeration.
		/// </summary>
		protected void ReplaceLayerCreators(IEnumerable<IPhysicalLayerCreator> layerCreators)
		{
			// Copies the sequence, so later changes to the passed collection are not seen.
			m_layerCreators = new List<IPhysicalLayerCreator>(layerCreators);
		}
		#endregion


		/// <summary>
		/// Gibt an bzw. steuert mögliche spezifische Eigenschaften des Programm-Kontexts, wie Export ein polygonorientierter Export ist, oder ein listenoritentierter Export, External Link, Preview, PrintPreview, ...
		/// </summary>
		public ExportUsages ExportUsage
		{
			get
			{
				return exportUsage;
			}
			set
			{
				// Wert-Gleichheit überprüfen
				if (exportUsage == value)
				{
					// Assigning the current value does not call OnExportUsageChanged.
					return;
				}

				exportUsage = value;
				OnExportUsageChanged();
			}
		}
		#region Progress

		/// <summary>
		/// Wird aufgerufen, wenn das Progress geändert wird.
		/// </summary>
		public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }

		/// <summary>
		/// Liefert ein ProgressEvent aus.
		/// </summary>
		/// <param name="text">Der anzuzeigende Text.</param>
		/// <param name="percent">Wert in Prozent</param>
		protected void RaiseProgressChanged(string text, float? percent)
		{
			// ProgressChanged has a public setter, so it may have been set to null.
			if ((m_pea == null) || (ProgressChanged == null))
			{
				return;
			}
			m_pea.Text = text;
			m_pea.Percent = percent;
			ProgressChanged.Fire(this, m_pea);
		}


		protected float? GetProgressPercent()
		{
			return m_pea == null ? (float?)null : m_pea.Percent;
		}
		#endregion
		#region IXmlSerializable
		/// <summary>
		/// Liefert null.
		/// </summary>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Importiert den Provider aus dem XmlReader. Wird von der abgeleiteten Klasse überschrieben.	
		/// </summary>
		/// <param name="reader">Reader.</param>
		public virtual void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
			h.ReadElements(null);
		}

		/// <summary>
		/// Exportiert den Provider auf den XmlWriter. Wird von der abgeleiteten Klasse überschrieben.
		/// </summary>
		/// <param name="writer">Writer</param>
		public virtual void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
		}
		#endregion
		#region IServiceProviderSite

		/// <summary>
		/// IServiceProviderSite
		/// </summary>
		public IServiceProvider ServiceProvider { get; set; }
		#endregion

		/// <summary>
		/// Beschreibt den Exportvorgang probe (seine Konfiguration und Layerzusammenstellung).
		/// </summary>
		public MapComments MapComments
		{
			get { return m_mapComments; }
		}
		private readonly MapComments m_mapComments = new MapComments();

		#region protected Methods

		/// <summary>
		/// Diese Methode wird aufgerufen, wenn sich die ExportUsage-Eigenschaft ändert. 
		/// Quasi ein Event. Eine Überschreibung kann Anpassungen vornehmen, die der jeweiligen
		/// ExportUsage-Eigenschaft entsprechen und muss die Basisklassenimplementierung aufrufen,
		/// vorher oder nachher.
		/// </summary>
		protected virtual void OnExportUsageChanged()
		{
		}
		#endregion

	}
}

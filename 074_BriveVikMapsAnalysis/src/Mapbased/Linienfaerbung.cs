/*
 * Abstract map analysis that colors border lines. It creates a LinienfaerbungLayer through the
 * component factory, copies its settings from the source layer in m_layer, and hooks the layer's
 * BorderPaint event to OnBorderPaint, which hands each border to the subclass's Fill. If the
 * source layer is not yet ready, setup is deferred through a ReadyStateChanged subscription.
 * Dispose removes the paint handler again.
 */
using System;
using System.Xml;
using v2=BriveVik.Maps.Analysis.Layers;
using v1=BriveVik.Maps.Providers;

namespace BriveVik.Maps.Analysis.Mapbased
{
	public abstract class Linienfaerbung : MapBasedAnalysis
	{            
		/// <summary>
		/// Subclasses color one border here; the result is passed back to the layer through
		/// OnBorderPaint, which also catches anything Fill throws.
		/// </summary>
		protected abstract bool Fill( v1.BorderPaintEventArgs args);
		public Linienfaerbung()
		{
            // The checker is given this analysis; CheckAccessKlassifizierung runs it.
            PendingKlassifizierungAccessChecker = 
                            new v2.PendingUpdateSyncSupport.PendingKlassifizierungAccessChecker(this);
        }
		
		
		#region IDisposable Members

		public override void Dispose()
		{
			
			// Event aus dem Layer aushängen
			if (AnalyseLayer is v2.LinienfaerbungLayer layer)
			{
				// Removing the handler keeps the layer from calling into an analysis that has been
				// disposed.
				layer.BorderPaint -= this.OnBorderPaint;
			}

			base.Dispose();
		}
		#endregion			

		public override Type[] RequiredLayerTypes
		{
			get
			{
				return new System.Type[] { typeof(v1.ILogicalBorderLayer) };
			}
		}

        protected override BriveVik.WindowlessComponents.WindowlessComponent CreateSpecificAnalyseLayer()
        {
            // A null result passes the cast and is caught by the check below; an object of another
            // type makes the cast itself throw.
            v2.LinienfaerbungLayer layer = (v2.LinienfaerbungLayer)this.WindowlessComponentFactory.Create(typeof(v2.LinienfaerbungLayer));

            if (layer == null)
            {
                throw new Exception("Error creating LinienfaerbungLayer");
            }

            InitializeSpecificAnalyseLayer(layer);
            return layer;
        }

        protected override void InitializeSpecificAnalyseLayer(WindowlessComponents.WindowlessComponent wc)
		{
			v2.LinienfaerbungLayer linienfaerbungLayer = wc as v2.LinienfaerbungLayer;
			
			if ((linienfaerbungLayer == null))
				return;

			linienfaerbungLayer.Analyse = this;
				
			// Without a source layer, only Analyse is set and no paint handler is hooked.
			if (m_layer != null)
            {
                var ready = GetLayerAsReadyState();
                if (ready != null && !ready.Ready)
                {
                    ready.ReadyStateChanged += this.UpdateLayerAfterReadyStateChange;

                    // The remaining steps are skipped in this call while the source layer is not
                    // ready.
                    return;
                }

                // Event im alten Layer aushängen
                if (linienfaerbungLayer.LogicalLayer != null)
                {
                    // Event des alten Layers aushängen
                    linienfaerbungLayer.BorderPaint -= this.OnBorderPaint;
                }

                //Auf neuen Layer vorbereiten
                v2.AnalysisGeographicLayerExtensions.InitializeFromSourceLayer(linienfaerbungLayer, m_layer);
					
                // This throws before BorderPaint is hooked, so a layer of the wrong kind never
                // gets the handler.
                if (!(linienfaerbungLayer.LogicalLayer is v1.ILogicalBorderLayer))
                    throw new Exception("Als Layer für Linienfärbungen können nur BorderLayer verwendet werden");
					
                // Event im Layer einhängen
                linienfaerbungLayer.BorderPaint += this.OnBorderPaint;
				
            }
		}

		public bool OnBorderPaint(object sender, v1.BorderPaintEventArgs args)
		{
			// Returning false here tells the layer that nothing was painted.
			if (AggregatedTable == null || this.Deleted)
				return false;
			try
			{
				return Fill(args);
			}
			catch (Exception ex)
			{
				// The error is logged and false is returned, so one failing border does not escape
				// the paint event.
				BriveVik.Common.Logging.TraceHelper.TraceError(ex, true);
				return false;
			}
		}

		#region IXmlSerializable Members

		public override void ReadXml(XmlReader reader)
		{
			BriveVik.Common.Xml.LTXmlReaderHelper xmlHelper = new BriveVik.Common.Xml.LTXmlReaderHelper(reader);

			xmlHelper.ReadElements(new BriveVik.Common.Xml.XmlReaderDelegate(base.ReadXml));
		}

		public override void WriteXml(XmlWriter writer)
		{
			BriveVik.Common.Xml.LTXmlWriterHelper xmlHelper = new BriveVik.Common.Xml.LTXmlWriterHelper(writer);

			xmlHelper.WriteBaseClass(new BriveVik.Common.Xml.XmlWriterDelegate(base.WriteXml));
		}

		#endregion						

        protected override string GetXamlImageContent()
		{
			return Analysenicons_Resources.LinienXaml;
		}


        #region PendingUpdate Access

        private v2.PendingUpdateSyncSupport.PendingKlassifizierungAccessChecker PendingKlassifizierungAccessChecker { get; set; }

        /// <summary>
        /// This does nothing when no checker is set.
        /// </summary>
        protected void CheckAccessKlassifizierung()
        {
            if (PendingKlassifizierungAccessChecker != null)
                PendingKlassifizierungAccessChecker.Check();
        }

        #endregion
    }
}

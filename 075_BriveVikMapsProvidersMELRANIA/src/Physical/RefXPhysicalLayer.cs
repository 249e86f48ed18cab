using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.MELRANIA.Physical.Internal;
using BriveVik.Maps.Providers.MELRANIA.Physical.Refx;
using BriveVik.Projection;
using System;
using System.Collections.Generic;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.MELRANIA.Physical
{
    /// <summary>
    /// Repräsentiert eine physikalische Ebene mittels Providers für das Format Refx.
    /// </summary>
    /// <seealso cref="IPhysicalLayer"/>
    public class RefXPhysicalLayer : MelraniaPhysicalLayer
	{
		RefxPhysicalMap m_rxPm;
		

		/// <summary>
		/// Konstruiert eine neue Instanz von <see cref="RefXPhysicalLayer"/>.
		/// </summary>
		/// <param name="eb">Die von diesem Objekt zu repräsentierende Ebene.</param>
		/// <param name="rxPm">Die Karte, zu der die Ebene gehört.</param>
		public RefXPhysicalLayer(MGeoEbene eb, RefxPhysicalMap rxPm) : base(eb, rxPm)
		{
			m_rxPm = rxPm;
		}

		/// <summary>
		/// Gibt eine Liste mit den mit dieser Ebene korrespondierenden logischen Ebenen zurück.
		/// </summary>
		/// <param name="args">Die Argumente für die Auflistung.</param>
		/// <returns>Jedes Ergebnis entspricht einer logischen Ebene.</returns>
		public override IEnumerable<ILogicalLayer> GetLogicalLayers(EnumerateLogicalLayerArgs args)
		{
			// The XML is read again for every call, so colors always reflect the current contents
			// of the file.
			MelraniaCreationController cc = new MelraniaCreationController(m_rxPm.Filename, m_rxPm.FinestTier);
			


			// Colors are applied to the logical layer objects in r, and the same sequence is
			// returned. This relies on enumerating r again yielding those same objects.
			var r = base.GetLogicalLayers(args);
			


			foreach (var ll in r)
			{
				TryApplyColors(ll, cc);
			}



			return r;
		}



		/// <summary>
		/// Only area layers carry per-area brushes; any other logical layer is left unchanged.
		/// </summary>
		private void TryApplyColors(ILogicalLayer logLayer, MelraniaCreationController cc)
		{
			MelraniaAreaLayer? areaLayer = logLayer as MelraniaAreaLayer;
			if (areaLayer == null)
			{
				return;
			}

			var ebenenId = areaLayer.Ebene.GetEbenenID();
			try
			{
				for (uint l = 0; l < areaLayer.Ebene.GetAnzahlGebiete(); l++)
				{
					// An area without a color attribute gives null and keeps its existing brush.
					Brush? c = cc.GetAreaColor(ebenenId, areaLayer.Ebene.IndexToAreaID(l));
					if (c != null)
					{
						areaLayer.SetAreaBrush(l, c);
					}
				}
			}
			catch (Exception ex)
			{
				TraceHelper.TraceError(ex, true);
			}
		}
	}
}

/*
 * Finds a chain of level-to-level steps from a source level to a destination level and appends
 * them to a caller's list. The public FillBelongsToPath starts a private recursion at depth 0,
 * which gives up at depth 6 and accepts only levels of type 1. A step is added directly when both
 * levels share one geography and the source ID is not below the destination ID. Otherwise
 * IsSubGeoOf lets the search move to the same-ID level of a matching geography, and an embedded
 * destination geography is reached through the level attached to its finest level.
 */
using BriveVik.BrinoVik;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Maps.Providers.MELRANIA.Masks {
	public static class BelongsToPaths {
		[System.Diagnostics.DebuggerDisplay("{Source} -> {Destination}, Type = {GetType()}")]
		public class _BelongsToOp {
			public MGeoEbene Source;
			public MGeoEbene Destination;

			public _BelongsToOp(MGeoEbene source, MGeoEbene destination) {
				Source = source;
				Destination = destination;
			}

			/// <summary>
			/// Compares references, so two distinct but equal level objects do not form an identity
			/// step.
			/// </summary>
			public bool IsIdentity { get { return (object)Source == (object)Destination; } }
		}
		private enum SubGeoRelationship {
			No,
			Equal,
			FirstIsSubGeo,
			SecondIsSubGeo
		};
		/// <summary>
		/// Two geographies match when hierarchy, coordinate system and stand agree, and every level
		/// number they share has the same area count, GetPlurName and GetStellen values and sampled
		/// area IDs. The one with fewer area levels counts as the sub-geography.
		/// </summary>
		private static SubGeoRelationship IsSubGeoOf(MGeographie geo1, MGeographie geo2) {
			if ((object)geo1 == (object)geo2)
				return SubGeoRelationship.Equal;

			if (geo1.GetGeoLevel().Hierarchie != geo2.GetGeoLevel().Hierarchie)
				return SubGeoRelationship.No;
			if (geo1.GetGeoLevel().KoorSystem != geo2.GetGeoLevel().KoorSystem)
				return SubGeoRelationship.No;
			if (!object.Equals(geo1.GetStand(), geo2.GetStand()))
				return SubGeoRelationship.No;

			UInt16 maxEbLevel = Math.Min(geo1.GetAreaEbenenCount(), geo2.GetAreaEbenenCount());
			for (UInt16 iEbLevel = 1; iEbLevel <= maxEbLevel; iEbLevel++) {
				MGeoEbene eb1 = geo1.GetEbene(iEbLevel, true);
				MGeoEbene eb2 = geo2.GetEbene(iEbLevel, true);

				if (eb1.GetAnzahlGebiete() != eb2.GetAnzahlGebiete())
					return SubGeoRelationship.No;
				if (!object.Equals(eb1.GetPlurName(), eb2.GetPlurName()))
					return SubGeoRelationship.No;
				if (eb1.GetStellen() != eb2.GetStellen())
					return SubGeoRelationship.No;
				const uint maxTestItems = 5;
				for (uint i = 0; i < maxTestItems; i++) {
					// Samples five spread-out indices; with 100 areas, j is 0, 20, 40, 60 and 80.
					uint j = eb1.GetAnzahlGebiete() * i / maxTestItems;
					if (!object.Equals(eb1.IndexToAreaID(j), eb2.IndexToAreaID(j)))
						return SubGeoRelationship.No;
				}
			}

			if (geo1.GetAreaEbenenCount() == geo2.GetAreaEbenenCount())
				return SubGeoRelationship.Equal;

			if (geo1.GetAreaEbenenCount() < geo2.GetAreaEbenenCount())
				return SubGeoRelationship.FirstIsSubGeo;
			else return SubGeoRelationship.SecondIsSubGeo;
		}
		public static bool FillBelongsToPath(MGeoEbene ebSrc, MGeoEbene ebDst, List<_BelongsToOp> path) {
			return FillBelongsToPath(ebSrc, ebDst, path, 0);
		}
		private static bool FillBelongsToPath(MGeoEbene ebSrc, MGeoEbene ebDst, List<_BelongsToOp> path, int recDepth) {
			if (ebSrc.GetEbenentyp() != 1 || ebDst.GetEbenentyp() != 1)
				return false;

			if (recDepth >= 6)
				return false;

			if ((object)ebSrc == (object)ebDst)
				return true;

			MGeographie geoSrc = ebSrc.GetMyGeo();
			MGeographie geoDst = ebDst.GetMyGeo();
			// For equal but separate geography objects, the destination level is swapped for the
			// same-ID level of the source geography so that the reference checks below can
			// succeed.
			if (geoSrc.Equals(geoDst) && (object)geoSrc != (object)geoDst) {
				ebDst = geoSrc.GetEbene(ebDst.GetEbenenID(), true);
				geoDst = geoSrc;
			}


			if ((object)ebSrc == (object)ebDst)
				return true;

			if ((object)geoSrc == (object)geoDst && ebSrc.GetEbenenID() >= ebDst.GetEbenenID()) {
				path.Add(new _BelongsToOp(ebSrc, ebDst));
				return true;
			}

			SubGeoRelationship issub = IsSubGeoOf(geoSrc, geoDst);
			if (issub != SubGeoRelationship.No && ebSrc.GetEbenenID() >= ebDst.GetEbenenID()) {
				if (issub == SubGeoRelationship.FirstIsSubGeo) {
					if (FillBelongsToPath(geoDst.GetEbene(ebSrc.GetEbenenID(), true), ebDst, path, recDepth + 1))
						return true;
				} else {
					if (FillBelongsToPath(ebSrc, geoSrc.GetEbene(ebDst.GetEbenenID(), true), path, recDepth + 1))
						return true;
				}
			}
			MEmbeddedGeographie embeddedGeo = geoDst as MEmbeddedGeographie;
			if (embeddedGeo != null) {
				// The attached level must be reached first. The step from the finest level to the
				// destination is appended afterwards, which keeps the list in order of
				// application.
				if (FillBelongsToPath(ebSrc, embeddedGeo.GetFeinsteEbene().GetAttachedEbene(), path, recDepth + 1)) {
					path.Add(new _BelongsToOp(embeddedGeo.GetFeinsteEbene(), ebDst));
					return true;
				}
			}
			return false;
		}
	}
}

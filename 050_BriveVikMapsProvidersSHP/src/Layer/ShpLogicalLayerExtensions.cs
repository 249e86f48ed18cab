/*
 * Extension methods on ShpLogicalLayer that map a feature ID to its label column, name text, key
 * and index, and find nearby layers with the same physical key. The name is read from the OGR
 * layer's attributes at NameColumnIndex, and the key and index come from EvolvingIndex. Missing
 * data yields null or uint.MaxValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data = System.Data;
using OGR = BriveVik.OGRWrapper;
using PK = BriveVik.Maps.Providers.SpecialSupports.IPhysicalKey;
using Smo = BriveVik.Common.Logging.TraceHelper;
namespace BriveVik.Maps.Providers.SHP.Layer
{
	//------------------------------------------- ShpLogicalLayerExtensions

	public static class ShpLogicalLayerExtensions
	{
		//--------------------------------------- GetTextColumn

		/// <returns>The FeatureDataTable column containing the text
		/// to be painted for each feature instance, or null if this layer
		/// doesn't have particular text.
		/// </returns>
		public static System.Data.DataColumn GetTextColumn(this ShpLogicalLayer logicalLayer)
		{
			// Assert.
			//
			System.Data.DataColumn RC = (logicalLayer.NameColumnIndex < 0 ||
				logicalLayer.NameColumnIndex >= logicalLayer.FeatureDataTable.Columns.Count) ?
				null : logicalLayer.FeatureDataTable.Columns[
				logicalLayer.NameColumnIndex];

			// Fertig.
			//
			return RC;
		}//GetTextColumn

		//-------------------------------------- GetElementName

		public static string GetElementName(this ShpLogicalLayer logicalLayer, FeatureID fid)
		{
			// Assert.
			//
			if (logicalLayer.NameColumnIndex < 0 ||
				logicalLayer.NameColumnIndex >= logicalLayer.FeatureDataTable.Columns.Count)
			{
				// A NameColumnIndex outside the table's columns (for example -1, or a value equal
				// to Columns.Count) is reported and gives a null name, matching the range rule in
				// GetTextColumn.
				Smo.Assert(false, "TextColumnIndex out of range", false);
				return null;
			}

			// Fertig.
			//
			OGR.FeatureInfos feat = logicalLayer?.OgrLayer.GetFeatureInfos(fid, 
				OGR.RequiredFeatureInfos.Attributes);
			// If the OGR layer returns no feature infos for this FID, the name is null.
			if (feat == null)
			{
				return null;
			}
			// The attribute at the name column index is turned into text, and a null attribute
			// value gives a null name.
			string RC = feat.GetData(logicalLayer.NameColumnIndex)?.ToString();
			return RC;
		}//GetElementName

		//-------------------------------------- GetElementKey

		public static object GetElementKey(this ShpLogicalLayer logicalLayer, FeatureID fid)
		{
			// Preconditions.
			//
			if (logicalLayer != null && false == logicalLayer.IsValidFID(fid))
			{
				Smo.Assert(false, "Dieses LayerElement kann mit keinem Feature im Shape-File " +
					"assoziiert werden.", false);
				return null;
			}

			// Fertig.
			//
			try
			{
				// The key lookup runs only for an FID that passed IsValidFID, and a null layer or
				// EvolvingIndex gives null.
				return logicalLayer?.EvolvingIndex?.FIDToKey(fid);
			}
			catch (Exception ex)
			{
				// Exceptions from the key lookup are logged and become a null key instead of
				// propagating.
				MapProviderLogging.TraceError(ex);
				return null;
			}
		}//GetElementKey

		//------------------------------------- GetElementIndex

		public static uint GetElementIndex(this ShpLogicalLayer logicalLayer, FeatureID fid)
		{
			// uint.MaxValue stands for "no index" when the layer or its EvolvingIndex is null.
			return logicalLayer?.EvolvingIndex?.FIDToIndex(fid) ?? uint.MaxValue;
		}//GetElementIndex

		public static IEnumerable<T> GetCompatibleLayersNearby<T>(this ShpLogicalLayer logicalLayer)
			where T : ShpLogicalLayer
		{
			// Each layer is cast to IPhysicalKey, so the source layer and every candidate of type
			// T must implement it or the cast throws.
			Func<ShpLogicalLayer, string> getPhysicalKey = (_sl) => ((PK)_sl).GetPhysicalKey();
			string pk = getPhysicalKey(logicalLayer);
			IEnumerable<T>
				RC = logicalLayer.GetLayersNearby()
				.OfType<T>().Where((_ll) => pk == getPhysicalKey(_ll));
			// The query is deferred, so nearby layers are fetched and filtered only when the
			// result is enumerated.
			return RC;
		}//GetCompatibleLayersNearby

	}//end class ShpLogicalLayerExtensions
}//end namespace BriveVik.Maps.Providers.SHP.Layer

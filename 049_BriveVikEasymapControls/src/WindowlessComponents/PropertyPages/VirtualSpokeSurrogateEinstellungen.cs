/*
 * Property-grid surrogate for a VirtualSpoke of a graph analysis layer that shows read-only record
 * and distance information. Record rows appear only when the layer's analysis is a
 * RecordbasedAnalysis, and the key row also needs persistent object IDs. Road distance and travel
 * time depend on ShowDuration. Air-line and road lengths use the nested LengthConverter, which is
 * built on a fixed FliesskommazahllFormatSetting format.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Layers.Elements;
using DefaultResourceClass= BriveVik.Common.PropertyGrid.DefaultResourceClass;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Common.Winforms;
using BriveVik.Data.FormatSettings;
using C1.Win.C1FlexGrid;
using BriveVik.WindowlessComponents;
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using  System.ComponentModel;
using  System;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	internal class VirtualSpokeSurrogateEinstellungen
	{
		private BriveVik.Maps.Analysis.Layers.Elements.VirtualSpoke m_vs;

		static VirtualSpokeSurrogateEinstellungen()
		{
			// Unlike most surrogates here it has no GenericSurrogate base, so only the rows
			// declared in this class are available.
			LtPropertySpecTypeDescriptionProvider.Register(typeof(VirtualSpokeSurrogateEinstellungen));
		}

		public VirtualSpokeSurrogateEinstellungen(BriveVik.Maps.Analysis.Layers.Elements.VirtualSpoke vs)
		{
			m_vs = vs;
		}

		#region Recordbased Analysis

		public bool IsRecordbasedAnalysis => m_vs.GraphAnalysisLayer.Analyse is RecordbasedAnalysis ;
		public bool IsRecordbasedAnalysisWithPersistantObjectIDs => IsRecordbasedAnalysis && ((RecordbasedAnalysis)m_vs.GraphAnalysisLayer.Analyse).HasPersistentObjectIDs;
		#region CategoryRecordInfos
		[CategoryRecordInfos]
		[LTPropertyRes("Nummer", Condition= "IsRecordbasedAnalysis", Order = 10)]
		public string Row => m_vs.Index.ToString();

		[CategoryRecordInfos]
		[LTPropertyRes("Schluessel", Condition = "IsRecordbasedAnalysisWithPersistantObjectIDs", Order = 11)]
		public string RecordKey
		{
			get
			{
				var analysis = m_vs.GraphAnalysisLayer.Analyse as RecordbasedAnalysis;
				// Analyses that are not record-based yield an empty key.
				if (analysis == null)
					return string.Empty;
				var objectID = analysis.ObjectID(m_vs.Index);
				try
				{
					// Joins the caption of the table's first primary-key column with the object
					// ID, so caption "Id" and ID 42 give "Id=42"; any exception, such as a table
					// without a primary key, yields an empty string.
					return analysis.GeoReferencableSelectedTable.Columns[analysis.GeoReferencableSelectedTable.PrimaryKey[0]].Caption
						+ "=" + objectID.ToString();
				}
				catch
				{
					return string.Empty;
				}
			}
		}
		#endregion
		#endregion


		#region Kategorie Information
		[CategoryInformationen]
		[LTPropertyRes("EntfernungLuftlinie")]
		[TypeConverter(typeof(LengthConverter))]
		public float? Length => m_vs.Length;

		/// <summary>
		/// Road distance and travel time are shown only in route line display mode; a missing
		/// implementation or properties object counts as no route.
		/// </summary>
		private bool ShowDuration => m_vs.GraphanalyseImplementation?.Properties?.LineDisplayMode == BriveVik.Maps.Analysis.Common.LineDisplayModes.Route;

		[CategoryInformationen]
		[LTPropertyRes("EntfernungStrasse", Condition = "ShowDuration")]
		[TypeConverter(typeof(LengthConverter))]
		public float? Distance => m_vs.Distance;

		[CategoryInformationen]
		[LTPropertyRes("Fahrzeit", Condition = "ShowDuration")]
		[TypeConverter(typeof(BriveVik.Common.TypeConverter.TimeSpanConverterSecondsButShowMinutes))]
		public float? Duration => m_vs.Duration;

		/// <summary>
		/// All formatting comes from the SonderformatType passed to the base; the constructor adds
		/// nothing of its own.
		/// </summary>
		private class LengthConverter : BriveVik.Data.FormatSettings.FliesskommazahllFormatSetting
		{
			public LengthConverter()
				: base(BriveVik.Data.FormatSettings.SonderformatType.DoubleViertelZahlenOhneTausendertrennerMitAlwaysPlusAndEinsToHundredSignificantMitEinheit)
			{ }
		}
		#endregion
	}
}

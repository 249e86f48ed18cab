/*
 * Draws each map area as stripes: the area's rows give a colour value and a width value each, and
 * one area becomes a hatch of colour bands or a single solid colour. Fill sorts each area's value
 * pairs, classifies them with the colour Klassifizierung and with KlassifizierungHatchWidths,
 * merges neighbouring pairs into bands, and builds a wide hatch brush or a solid brush. The brush
 * is cached per area index. A geo-selected base table mirrors the group-by column and the data
 * columns for dynamic classification. Changes to the properties or to the hatch-width classes
 * dispose the brush cache and invalidate the layer. Tooltips list one text per base row of an
 * area.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Classify;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Data.Common;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Layout;

namespace BriveVik.Maps.Analysis.Mapbased
{
	/// <summary>
	/// Schraffur bei kontinuierlichen bzw. diskretnominalen Thematisierungen
	/// </summary>
	[BriveVik.Common.PropertyGrid.DefaultResourceClass(typeof(MapbasedAnalysis_Resources))]
	public class MultiFlaechenfarbung : EinfacheFlaechenfarbung, BriveVik.Common.Graphics.IIconProvider
	{
		static MultiFlaechenfarbung()
		{
			// Runs once per type, before first use, so the property grid finds the resource-based
			// descriptions of this class.
			BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(MultiFlaechenfarbung));
		}
		
		#region members
		
		/// <summary>
		/// Classes that map the second value of each pair to a stripe width through their
		/// Symbolsize.
		/// </summary>
		private Klassifizierung m_klassifizierungHatchWidths;
		
		/// <summary>
		/// if = Restklasse, entstehen zuviele solide Brushes, die Speicher beanspruchen; 
		/// wenn größer als ein bestimmter Wert, muss der gesamte BrushCache disposed werden,
		/// weshalb es bei sehr vielen Features zu einer deutlichen Verzögerung kommen kann
		/// </summary>
		private static int s_createdWideHatchBrushes;
		
		/// <summary>
		/// Replaced by ReadXml, so every place that subscribes to its PropertyChanged event must
		/// move the handler to the new instance.
		/// </summary>
		private MultiFlaechenfarbungProperties m_mfProperties;

		private const char TooltipSeparator = '\u0001';
		
		/// <summary>
		/// Column 0 mirrors the group-by column, and column i+1 mirrors DataColumnNames[i];
		/// GetCurrentDataForDynamicKlassifizierung indexes into this layout.
		/// </summary>
		private readonly MapBoundGeocodableTable m_geoSelectedBaseTable = new MapBoundGeocodableTable();

		protected readonly MapObjectGeocoder m_dummyGeocoder = new MapObjectGeocoder();
		#endregion members
		
		public MultiFlaechenfarbung()
		{
			// Set after the base constructor, so it follows this type's TypeDescription.
			Caption = TypeDescription;
			
			// Index 1 already exists from the base; index 2 is only added below, which is why it
			// is assigned after the AddRange.
			AgrregationModes[1] = BriveVik.Data.Aggregation.AggregationMode.SeparatedList;
			
			m_mfProperties = CreateProperties();
			
			MffProperties.PropertyChanged += Properties_Changed;
			
			
			// Goes through the setter, so the Changed handler is attached from the start.
			KlassifizierungHatchWidths = new Klassifizierung();
			KlassifizierungHatchWidths.ApplySizes(3, 7);
			
			// Adds a second, initially null, data column for the stripe widths; null is allowed
			// there by InternalAllowNullDataColumnNames.
			DataColumnNames.AddRange(new string[1]);
			AgrregationModes.AddRange(new BriveVik.Data.Aggregation.AggregationMode[1]);
			AgrregationModes[2] = BriveVik.Data.Aggregation.AggregationMode.SeparatedList;
		}
		
		public override void Dispose()
		{
			if (m_mfProperties != null)
				m_mfProperties.Dispose();
			
			if (m_geoSelectedBaseTable != null)
				m_geoSelectedBaseTable.Dispose();
			
			base.Dispose();
		}
		
		// it is ok to set DataColumnNames[1] to null
		protected override bool InternalAllowNullDataColumnNames(int n)
		{
			// Only the first data column (the colour value) is required; with n = 1 null is
			// accepted, so the widths come out uniform.
			return n >= 1;
		}

		// Fill takes an area's rows as a vector, colour and width value of each row side by side: the list columns
		// are aggregated as lists of the values (object[]), not as one string of the distinct values.
		protected override IEnumerable<DataColumnInfo> GetDataColumnInfos()
		{
			foreach (DataColumnInfo info in base.GetDataColumnInfos())
			{
				// Only entries in SeparatedList mode are switched; the others pass through
				// unchanged.
				if (info.GroupByMode == BriveVik.Data.Common.Specialized.GroupByMode.SeparatedList)
					info.GroupByMode = (BriveVik.Data.Common.Specialized.GroupByMode)BriveVik.Data.Aggregation.AggregationMode.ObjectList;
				yield return info;
			}
		}

		#region TableHierarchy

		protected override void InitAggregationTable()
		{
			base.InitAggregationTable();

			// The mirror table is only set up when a table hierarchy can be built; otherwise it
			// keeps its previous state.
			if (!CanBuildTableHierarchy()) return;

			InitGeoSelectedBaseTable();
		}

		protected virtual void InitGeoSelectedBaseTable()
		{
			// A shift distance of 0 keeps geocoded points where the dummy geocoder puts them.
			m_dummyGeocoder.ShiftDistance = 0;
			m_geoSelectedBaseTable.Geocoder = m_dummyGeocoder;

			// Columns are rebuilt only when the data source changes; the loop further down
			// re-binds them on every call.
			if (m_geoSelectedBaseTable.InnerDataSource != DataSource)
			{
				m_geoSelectedBaseTable.SetDataSource(DataSource);

				m_geoSelectedBaseTable.Columns.Clear();

				// kopiere GroupBy Column (kann auch aus DataColumnNames stammen)
				if (BaseTable.Columns.Contains(GroupByColumnName))
				{
					m_geoSelectedBaseTable.Columns.Add(new BriveVik.Data.Common.Column(BaseTable.Columns[GroupByColumnName]));
				}
				else
				{
					// Placeholder for a group-by column that BaseTable lacks, typed double to suit
					// the dummy geocoder.
					BriveVik.Data.Common.Column colGroupBy = new BriveVik.Data.Common.Column();
					colGroupBy.HasIdentity = true;
					colGroupBy.HasSettings = true;
					colGroupBy.DataType = typeof(double); /*asume dummy geocoder */
					colGroupBy.Name = "GeoSelectedBaseTableGroupByColumnName";
					colGroupBy.Caption = String.Empty;
					colGroupBy.InnerColumnName = null;

					m_geoSelectedBaseTable.Columns.Add(colGroupBy);
				}

				// die restlichen Columns kopieren
				for (int i = 0; i < this.DataColumnNames.Count; i++)
				{
					if (BaseTable.Columns.Contains(DataColumnNames[i]))
					{
						m_geoSelectedBaseTable.Columns.Add(new BriveVik.Data.Common.Column(BaseTable.Columns[DataColumnNames[i]]));
					}
					else
					{
						// Missing columns are only expected where null names are allowed, so from
						// index 1 upwards.
						BriveVik.Common.Logging.TraceHelper.Assert(AllowNullDataColumnNames(i), false);

						BriveVik.Data.Common.Column col = new BriveVik.Data.Common.Column();
						col.HasIdentity = true;
						col.HasSettings = true;
						col.DataType = typeof (double); /*assume dummy geocoder, may change*/
						// Example: i = 1 gives "GeoSelectedBaseTableCol2", matching table column
						// index 2.
						col.Name = String.Format("GeoSelectedBaseTableCol{0}", i + 1);
						col.Caption = String.Empty;
						col.InnerColumnName = null;

						m_geoSelectedBaseTable.Columns.Add(col);
					}
				}

			}

			// anpassen, Werte können sich geändert haben
			if (m_geoSelectedBaseTable.Columns[0].InnerColumn != BaseTable.Columns[GroupByColumnName])
				m_geoSelectedBaseTable.Columns[0].InnerColumnName = GroupByColumnName;

			// Keeps the columns in step with the current names; column i+1 belongs to
			// DataColumnNames[i] because column 0 holds the group-by.
			for (int i = 0; i < this.DataColumnNames.Count; i++)
			{
				string strDataColName = DataColumnNames[i];
				BriveVik.Data.Common.Column col = m_geoSelectedBaseTable.Columns[i + 1]; /* GroupBy-Column */

				if (strDataColName != null)
				{
					// A named column reads real data, so it drops the identity and settings that
					// placeholders get.
					col.HasIdentity = false;
					col.HasSettings = false;

					if (col.InnerColumn != BaseTable.Columns[strDataColName])
						col.InnerColumnName = strDataColName;

					// datentyp kann sich geändert haben, dies ist insbesondere bei einem
					// Wechsel zwischen DummyGeocoder und Geocoderm, der auf das gesamte Layer abbildet, wichtig
					if (col.InnerColumn != null && m_geoSelectedBaseTable.Columns[i + 1].InnerColumn.DataType != m_geoSelectedBaseTable.Columns[i + 1].DataType)
						col.DataType = m_geoSelectedBaseTable.Columns[i + 1].InnerColumn.DataType;
				}
				else
				{
					BriveVik.Common.Logging.TraceHelper.Assert(AllowNullDataColumnNames(i), false);
					/* nur Random-Column */
					col.HasIdentity = true;
					col.HasSettings = true;
					col.DataType = typeof (double); /*assume dummy geocoder, may change*/
					col.Name = String.Format("GeoSelectedBaseTableCol{0}", i + 1);
					col.Caption = String.Empty;
					col.InnerColumnName = null;
				}
			}
		}

		public override string GroupByColumnName 
		{ 
			set 
			{
				base.GroupByColumnName = value;

				// The dummy geocoder keys its objects by the group-by column, so it must follow
				// every change of it.
				m_dummyGeocoder.m_FieldKey = GroupByColumnName;

				OnFinalTableChanged();
			} 
		}

		/// <summary>
		/// Any property change can alter every brush, so the whole cache is dropped before
		/// listeners are told and the layer is redrawn.
		/// </summary>
		private void Properties_Changed(object sender, PropertyChangedEventArgs e)
		{
			DisposeBrushCache();

			base.RaiseChanged(BriveVik.Common.ComponentModel.ChangeCategory.Data);
			InvalidateLayer();
		}

		protected override void OnLayerChanged(BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer previousLayer)
		{
			base.OnLayerChanged (previousLayer);

			// The geocoder and the mirror table both follow the layer; without a layer the map is
			// cleared.
			m_dummyGeocoder.Layer = Layer;

			if(Layer != null)
				m_geoSelectedBaseTable.Map = Layer.GeographicArea;
			else
				m_geoSelectedBaseTable.Map = null;

			OnFinalTableChanged();
		}
		#endregion TableHierarchy

		#region dynamic indexing

		public Klassifizierung KlassifizierungHatchWidths
		{
			get{return m_klassifizierungHatchWidths;}
			// Moves the Changed handler from the old classification to the new one, so a replaced
			// classification no longer triggers redraws.
			set
			{
				if(m_klassifizierungHatchWidths != null)
					m_klassifizierungHatchWidths.Changed -= m_klassifizierungHatchWidths_Changed;

				m_klassifizierungHatchWidths = value;

				if(m_klassifizierungHatchWidths != null)
					m_klassifizierungHatchWidths.Changed += m_klassifizierungHatchWidths_Changed;
			}
		}

		/// <summary>
		/// es gibt Modi (z.B. Gebietsabstandstoleranz), 
		/// bei denen die Kombinationen zu Duplikaten führen (wenn z.B. bei 3 Regionen Gleichheit vorliegt, auch bei nicht angrenzenden)
		/// </summary>
		public bool HasUniformHatchWidth
		{
			get
			{
				// True when there is no width column or it is unset; then every stripe gets its
				// width from the same missing value.
				return DataColumnNames.Count < 2 || DataColumnNames[1] == null;
			}
		}

		/// <summary>
		/// With varying widths, Duplicates is forced on and locked; with uniform widths it is
		/// unlocked and kept as it is.
		/// </summary>
		private void UpdateAllowDuplicates()
		{
			if(MffProperties == null)
				return;

			// Cleared first, so that Duplicates is set while the flag is off.
			MffProperties.PreventChangeDuplicates = false;

			if(!HasUniformHatchWidth)
				MffProperties.Duplicates = true;

			MffProperties.PreventChangeDuplicates = !HasUniformHatchWidth;
		}

		protected override void OnAfterUpdateColumns()
		{
			base.OnAfterUpdateColumns();

			UpdateAllowDuplicates();
		}

		private void m_klassifizierungHatchWidths_Changed(Klassifizierung sender)
		{
			// New width classes change the stripe widths, so the cached brushes go first.
			DisposeBrushCache();

			UpdateAllowDuplicates();

			RaiseChanged(AnalysisChangeType.KlassifizierungChanged, BriveVik.Common.ComponentModel.ChangeCategory.DataDisplayRange);
			InvalidateLayer();
		}

		public BriveVik.Data.Common.IDataSource GeoSelectedBaseTable
		{
			get { return m_geoSelectedBaseTable; }
		}

		public override Common.Data.DataInspectionOps DataInspectionOps
		{
			get
			{
				return base.DataInspectionOps;
			}
			set
			{
				base.DataInspectionOps = value;
				// Kept in step with the base, so the mirror table inspects data the same way.
				m_geoSelectedBaseTable.DataInspectionOptions = value;
			}
		}

		protected override IEnumerable GetCurrentDataForDynamicKlassifizierung(int finalColumnIndex)
		{
			// Returns null when the index is past the mirror table's columns, e.g. index 3 with a
			// group-by column and two data columns.
			if (GeoSelectedBaseTable == null || finalColumnIndex >= GeoSelectedBaseTable.Columns.Count)
				return null;

			return GeoSelectedBaseTable.Columns[finalColumnIndex];
		}
		#endregion dynamic indexing

		/// <summary>
		/// prüft - nach gleichen Kombinationen suchen, damit auf unnötige Änderung der
		/// Keys untereinander geprüft werden kann (Cache, effiziente Dispose())
		/// </summary>
		private static bool EqualsSpec(Werteklasse wk1, Werteklasse wk2)
		{
			// Two non-null classes only match if they come from the same Klassifizierung object.
			if (!ReferenceEquals(wk1, null) && !ReferenceEquals(wk2, null))
			{
				if(!ReferenceEquals(wk1.Klassifizierung, wk2.Klassifizierung))
					return false;

				// bei Klassenlos ist farbe ausschlaggebend
				if (wk1.Klassifizierung.Klassenlos)
				{
					if(wk1.Equals(wk2))
						return true;

					// In classless mode, two distinct classes still match when their brushes
					// compare equal.
					if(BriveVik.Common.Graphics.CommonBrushComparer.Instance.Compare(wk1.farbe, wk2.farbe) == 0)
						return true;
				}

				return wk1.Equals(wk2);
			}

			// With a null on either side, this is true only when both are null.
			return Equals(wk1, wk2);
		}

		#region IBaseMapAnalysisImplementation Members

		#region fill

		protected override bool Fill(Providers.AreaPaintEventArgs args)
		{
			// Sized by ObjectCount, so areas whose index lies beyond that length are never cached.
			if (m_brushCache == null)
				m_brushCache = new EinfacheFlaechenfaerbungImpl.BrushCache(ObjectCount);

			if (EditingMode)
				return false;
			if (DataSource == null)
				return false;

			// Cache hit: brush and pen are set and the properties applied; a null entry falls
			// through to build the brush.
			if (m_brushCache != null && args.AreaIndex < m_brushCache.Length)
			{
				args.Brush = m_brushCache[args.AreaIndex];
				args.Pen = Drawing.Pens.Transparent;

				// always apply properties overrides
				ApplyProperties(args);

				// if cached, may not exist
				if (m_brushCache[args.AreaIndex] != null)
					return true;
			}

			bool bAfterKlassifizierung = false;

			// Fill relies on both data columns being aggregated as SeparatedList and forces the
			// mode back if it was changed.
			BriveVik.Common.Logging.TraceHelper.Assert(AgrregationModes[1] == BriveVik.Data.Aggregation.AggregationMode.SeparatedList, false);
			if (AgrregationModes[1] != BriveVik.Data.Aggregation.AggregationMode.SeparatedList)
				AgrregationModes[1] = BriveVik.Data.Aggregation.AggregationMode.SeparatedList;

			BriveVik.Common.Logging.TraceHelper.Assert(AgrregationModes[2] == BriveVik.Data.Aggregation.AggregationMode.SeparatedList, false);
			if (AgrregationModes[2] != BriveVik.Data.Aggregation.AggregationMode.SeparatedList)
				AgrregationModes[2] = BriveVik.Data.Aggregation.AggregationMode.SeparatedList;

			Datenschnittstellen.IKeyData data = GetData(args.AreaKey);
			// Each area's data holds the colour values at index 0 and the width values at index 1.
			BriveVik.Common.Logging.TraceHelper.Assert(data == null ||data.Length == 2, false);
			
			Drawing.Brush brush = null;
			if (data == null) // nicht verwendeter Bereich
			{
				// Areas without data become transparent or take the Restklasse colour, depending
				// on IgnoreUnmatchedAreas.
				if (IgnoreUnmatchedAreas)
					brush = Drawing.Brushes.Transparent;
				else
					brush = Klassifizierung.Restklasse.farbe;
			}
			else
			{
				#region aggregate

				// vernünftigerweise sind Vektoren ohne explizite DataDimension

				int len;
				object[] names1 = data[0] as object[];
				object[] names2 = data[1] as object[];

				// if single value, make it a vector of size 1
				if (names1 == null && names2 == null)
				{
					// A value that is not an object[] is replaced by DBNull entries matching the
					// other vector's length; e.g. data[0] with 3 entries and a scalar data[1]
					// gives names2 = DBNull[3].
					names1 = names2 = new DBNull[1];
				}
				else if (names1 == null)
				{
					names1 = new DBNull[names2.Length];
				}
				else if (names2 == null)
				{
					names2 = new DBNull[names1.Length];
				}

				// Pairs are formed by position, so both vectors must be the same length.
				if (names1.Length != names2.Length)
					throw new Exception("Datenfelder haben falsche Größe");

				len = names1.Length;

				DataVector[] datac = new DataVector[len];

				for (int i = 0; i < datac.Length; i++)
					datac[i] = new DataVector(names1[i], names2[i]);
					
				if (datac == null || datac.Length == 0)
				{
					brush = Klassifizierung.Restklasse.farbe;
				}
				else
				{
					// Sortieren hilft, wegen Rastereffekte möglichst viele gleiche Brushe (des Caches isn Dispose()) zu erhalten :)
					Array.Sort(datac);

					// problematisch: farben müssen aufsteigend sein, aber ich muss die Description zu der Farbe merken :(
					List<Drawing.Color> lColors = new List<Drawing.Color>();
					bool bDifferentColors = false, bDifferentSpacings = false;

					Werteklasse lastWk = null;
					List<float> aHatchWidths = new List<float>();
					int i4Duplicate = 0;
					
					#region determine lines
					// Sorting puts equal colour values next to each other, which matters because
					// each value is only compared with the one before it.
					for (int i = 0; i < datac.Length; i++)
					{
						// Counts the values merged into the current stripe, minus one; it is reset
						// to 0 when a new stripe starts.
						i4Duplicate++;

						Werteklasse wk = Klassifizierung.Analyse(datac[i].data1);
						Werteklasse wkHw = KlassifizierungHatchWidths.Analyse(datac[i].data2);
						
						// wenn Properties.Duplicates == false, dann nur verschieden viele Farben möglich
						// (die Überlagerung ist vermutlich günstiger als aufwändige nachträgliche Durchmischung)
						if (!MffProperties.Duplicates && EqualsSpec(lastWk, wk))
						{
							// Running mean of the widths of equal classes: widths 3, 5 and 7 give
							// (3·1+5)/2 = 4, then (4·2+7)/3 = 5.
							aHatchWidths[aHatchWidths.Count - 1] =
								(float)(aHatchWidths[aHatchWidths.Count - 1] * i4Duplicate + wkHw.Symbolsize) / (i4Duplicate + 1);
						}
						else
						{
							i4Duplicate = 0;

							Drawing.Color dummy = BriveVik.Common.Graphics.CommonBrush.GetRepresentativeColor(wk.farbe);
							// Compares only the representative colour, so two classes with the
							// same colour become one band.
							bool addFarbe = lColors.Count == 0 || lColors[lColors.Count - 1] != dummy;

							bDifferentColors |= lColors.Count > 0 && lColors[lColors.Count-1] != dummy;
							lastWk = wk;

							if (addFarbe)
							{
								lColors.Add(dummy);
								aHatchWidths.Add((float)wkHw.Symbolsize);
							}
							else
							{
								int j = aHatchWidths.Count - 1;
								// Same colour but a different class: the widths add up, e.g. 3 and
								// 4 give one band of width 7.
								aHatchWidths[j] = aHatchWidths[j] + (float)wkHw.Symbolsize;
							}
						}
					}
					#endregion

					// Tells whether a single width can be passed instead of the array.
					for (int i=1; i < aHatchWidths.Count; i++)
						bDifferentSpacings |= aHatchWidths[i] != aHatchWidths[i-1];

					if (bDifferentColors)
					{
						// Folgende Try-Catch-Fallunterscheidung war notwendig seit wir Restklasse nicht mehr als final betrachten,
						// da die wideHatchBrushes hieran gekoppelt sind; Durchführung schlägt fehl
						int count = 2;
						// At most two attempts; each OutOfMemoryException frees the cached brushes
						// before the next try.
						for (;count > 0; count--)
						{
							#region inner catch block
							try
							{
								if (bDifferentSpacings)
									brush = Drawing.SpecialBrushes.WideHatchBrushExtensions.CreateWideHatchBrushOptimized(lColors.ToArray(),
									                                                                 aHatchWidths.ToArray(),
									                                                                 MffProperties.HatchStyle);
								else
									brush = Drawing.SpecialBrushes.WideHatchBrushExtensions.CreateWideHatchBrushOptimized(lColors.ToArray(),
									                                                                 aHatchWidths[0],
									                                                                 MffProperties.HatchStyle);
							}
							catch (OutOfMemoryException)
							{
								DisposeBrushCache();
								continue;
							}
							#endregion

							break; // clean exit
						}

						bAfterKlassifizierung = true;

						// Static, so it counts across all instances; every 100th wide hatch brush,
						// e.g. the 200th, drops this instance's cache.
						s_createdWideHatchBrushes++;
						if (s_createdWideHatchBrushes % 100 == 0)
							DisposeBrushCache();
					}
					else
					{
						// Just one colour: solid, unless the first band's width is 0, which leaves
						// the area transparent.
						if(aHatchWidths == null || aHatchWidths[0] > 0)
							brush = new Drawing.SolidBrush(lColors[0]);
						else
							brush = Drawing.Brushes.Transparent;

						bAfterKlassifizierung = true;
					}
				}

				#endregion
			}
			#region invalidate cache

			args.Brush = brush;
			args.Pen = Drawing.Pens.Transparent;
			// The flag tells the cache whether the brush came from classification rather than from
			// the no-data branches.
			if (m_brushCache != null && args.AreaIndex < m_brushCache.Length)
				m_brushCache.SetBrush((int)args.AreaIndex, brush, bAfterKlassifizierung);

			#endregion

			ApplyProperties(args);

			return true;
		}

		#endregion fill

		#region IXmlSerializable Members

		public override void ReadXml(System.Xml.XmlReader reader)
		{
			BriveVik.Common.Xml.LTXmlReaderHelper helper = new BriveVik.Common.Xml.LTXmlReaderHelper(reader);

			// The base elements are read first, so the base state is restored before the
			// properties and classes of this type.
			helper.ReadElements(base.ReadXml);

			// The handler moves from the replaced properties object to the one that was read.
			MffProperties.PropertyChanged -= Properties_Changed;
			m_mfProperties = (MultiFlaechenfarbungProperties)helper.Read("Properties", MffProperties);
			MffProperties.PropertyChanged += Properties_Changed;

			// Goes through the setter, so the Changed handler is attached to the classes read.
			KlassifizierungHatchWidths = (Klassifizierung)helper.Read("KlassifizierungHatchWidths", KlassifizierungHatchWidths);

			if (AgrregationModes[1] != BriveVik.Data.Aggregation.AggregationMode.SeparatedList ||
				AgrregationModes[2] != BriveVik.Data.Aggregation.AggregationMode.SeparatedList)
			{
				AgrregationModes[1] = BriveVik.Data.Aggregation.AggregationMode.SeparatedList;
				AgrregationModes[2] = BriveVik.Data.Aggregation.AggregationMode.SeparatedList;

				// Stored files with other aggregation modes are corrected and reported as an
				// automatic correction.
				this.AddReadStatusInfoAutoCorrection(reader);
			}
		}

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            BriveVik.Common.Xml.LTXmlWriterHelper helper = new BriveVik.Common.Xml.LTXmlWriterHelper(writer);

            helper.WriteBaseClass(base.WriteXml);
            // The element names match those that ReadXml reads.
            helper.Write("Properties", MffProperties);
            helper.Write("KlassifizierungHatchWidths", KlassifizierungHatchWidths);
        }
		#endregion

		protected override AnalysisEditor InternalGetEditor()
		{
			return new Editors.MultiFlaechenfarbungEditor(this);
		}

		public override string TypeDescription
		{
			get { return MapbasedAnalysis_Resources.Flaechenschraffur; }
		}

		protected override string GetXamlImageContent()
		{
			return Analysenicons_Resources.FlaechenschraffurXaml;
		}
		#endregion

		#region IMultiFlaechenfarbung Members

		/// <summary>
		/// Routine defined by subclasses for creating the propterties of this class
		/// </summary>
		protected virtual MultiFlaechenfarbungProperties CreateProperties()
		{
			return new MultiFlaechenfarbungProperties();
		}


		[BriveVik.Common.PropertyGrid.LtNestedObjectAttribute()]
		public MultiFlaechenfarbungProperties MffProperties
		{
			get { return m_mfProperties; }
		}

		#endregion

		#region IIconProvider Members

		public override Drawing.IImage GetIcon(BriveVik.Common.Graphics.IconProviderArgs args)
		{
			// Paired with EndIgnoreKlassifizierungUpToDate in the finally block, so it is undone
			// even on a null icon or an exception.
			BeginIgnoreKlassifizierungUpToDate();
			
			#region inner try-finally

			try
			{
				Drawing.IImage img = base.GetIcon(args);
				if(img == null)
					return null;

				Drawing.IBitmap bmp = args.DrawingFactory.CreateBitmap(args.Size.Width,args.Size.Height);
				Drawing.IGraphics g = args.DrawingFactory.CreateGraphics(bmp);

				float iAngle = 0;
				// Turns the base icon to match the hatch direction: Horizontal 90°,
				// BackwardDiagonal −45°, ForwardDiagonal 45°, and any other style 0°.
				switch(MffProperties.HatchStyle)
				{
					case Drawing.Drawing2D.HatchStyle.Horizontal:
						iAngle = 90;
						break;
					case Drawing.Drawing2D.HatchStyle.BackwardDiagonal:
						iAngle = -45;
						break;
					case Drawing.Drawing2D.HatchStyle.ForwardDiagonal:
						iAngle = 45;
						break;
				}

				// Middle half of the icon's height; e.g. 16×16 gives (0, 4, 15, 8).
				Drawing.Rectangle rect = new Drawing.Rectangle(0,args.Size.Height/4,args.Size.Width-1,args.Size.Height/2);

				Drawing.IGraphicsStateEx clipState = Drawing.GraphicsStateHelper.SaveClip(g);
				g.IntersectClip(rect);

				BriveVik.Common.Graphics.Transformation.Rotation rot = new BriveVik.Common.Graphics.Transformation.Rotation(iAngle);
				BriveVik.Common.Graphics.Transformation.Scaling scale = new BriveVik.Common.Graphics.Transformation.Scaling();
				// Doubles the size around the centre and then rotates, so the turned image still
				// fills the clipped band.
				scale.BeginScale(g, new Drawing.PointF(args.Size.Width/2f, args.Size.Height/2f), 2);
				rot.StartRotation(g, new Drawing.PointF(args.Size.Width/2f, args.Size.Height/2f));
		
				g.DrawImage(img, new Drawing.Point(0, 0));

				rot.EndRotation(g);
				scale.EndScale(g);
				Drawing.GraphicsStateHelper.RestoreClip(g, clipState);

				g.DrawRectangle(Drawing.Pens.DarkGray, rect);

				g.Dispose();
				img.Dispose();
			
				return bmp;
			}
			finally
			{
				EndIgnoreKlassifizierungUpToDate();
			}
			#endregion
		}
		#endregion

		#region IPopupProvider Members

		protected override Common.IKlassifizierteAnalyseImplementation CreateAnalysisImplementationStub()
		{
		 	return new MultiFlaechenfaerbungImplementationStub(this);
		}

		/// <summary>
		/// −1 means no filter; otherwise only the base row at this position is returned for a key.
		/// </summary>
		int m_nFilterToIndex = -1;
		protected override int[] GetBaseTableIndicesForKey(object key)
		{
			int[] a = base.GetBaseTableIndicesForKey(key);

			if(m_nFilterToIndex < 0)
				return a;

			// A position past the key's rows yields no rows at all.
			if (m_nFilterToIndex >= a.Length)
				return new int[]{};

			return new int[]{a[m_nFilterToIndex]};
		}

		public override string GetTooltipText(object key)
		{
			m_nFilterToIndex = -1;
			int[] a = GetBaseTableIndicesForKey(key);

			System.Text.StringBuilder sb = new StringBuilder();
			m_nFilterToIndex = 0;
			
			while(m_nFilterToIndex < a.Length)
			{
				if (sb.Length > 0) sb.Append(TooltipSeparator);

				string dummy = base.GetTooltipText(key);
				sb.Append(dummy);

				m_nFilterToIndex++;
			}

			// Reset, so later calls to GetBaseTableIndicesForKey see every row again.
			m_nFilterToIndex = -1;
			return sb.ToString();
		}

		public override char GetTooltipSeparator()
		{
			return TooltipSeparator;
		}
		#endregion

		#region nested class

		/// <summary>
		/// implements a sortable vector
		/// </summary>
		private class DataVector : IComparable
		{
			public object data1;
			public object data2;

			public DataVector(object data1, object data2)
			{
				this.data1 = data1;
				this.data2 = data2;
			}

			#region IComparable Members

			/// <summary>
			/// Sorts by the colour value first and by the width value only on ties, which keeps
			/// equal colours next to each other for Fill.
			/// </summary>
			public int CompareTo(object obj)
			{
				DataVector o = (DataVector)obj;

				int i = BriveVik.Common.Comparison.DefaultComparer.Default.Compare(this.data1, ((DataVector)obj).data1);
				if (i != 0)
					return i;

				return BriveVik.Common.Comparison.DefaultComparer.Default.Compare(this.data2, ((DataVector)obj).data2);
			}

			#endregion
		}
		#endregion
	}
}

/*
 * Builds legend descriptions for a classified analysis and links legend entries and map objects in
 * both directions. The analysis's classified implementation supplies the classification for the
 * stored edited feature. That classification is transformed, paired with data from the result
 * table's value column and handed to the description support; sample texts, tag type and
 * statistics state are added afterwards. For hit tests, a legend entry's bounds are compared with
 * the result-table values of each virtual child of the analysis layer. For a map object, its
 * values are matched against the legend entries through a one-class clone of the classification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using BriveVik.Classify;
using BriveVik.Classify.WinForms;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Data.ResultTables;
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.AnalysisLegendDescriptionSupport;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Xml;
using BriveVik.Common.Logging;

namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.Internal
{
	public abstract class ClassifiedAnalysisLegendDescriptionProvider : IInternalLegendDescriptionProvider, IInternalTransformedLegendDescriptionProvider, ILegendEntryHitInfoSelectionTarget, IMapObjectLegendEntryProvider
	{
		#region Class props

        /// <summary>
        /// Wird dieser Timeout überschritten, so wird die Gesamtstatistik abgebrochen und nur noch die Statistik des Anteils berechnet.
        /// </summary>
        public static int DefaultTimeoutMillisStatistics { get; set; } = 10000;

        /// <summary>
        /// Never null once constructed, because the constructor rejects a null analysis.
        /// </summary>
        protected Analysis Analyse { get; private set; }

		/// <summary>
		/// Feature whose classification this provider describes; it may combine several flags, as
		/// the SizeVariableFontStyle test below shows.
		/// </summary>
		public EditedFeature EditedFeature { get; private set; }

		protected IKlassifizierteAnalyseImplementation KlassifizierteAnalyseImplementation
		{
			get
			{
				// Null when the analysis does not provide a classified implementation, so
				// classification lookups then give null and index lookups give -1.
				return (Analyse as IKlassifizierteAnalyseImplementationProvider)?.AnalysisImplementation;
			}
		}

		#endregion

		#region ctor

		/// <summary>
		/// The analysis must not be null; the edited feature is stored unchecked and drives every
		/// later lookup.
		/// </summary>
		public ClassifiedAnalysisLegendDescriptionProvider(Analysis a, EditedFeature editedFeature)
		{
			if (a == null) throw new ArgumentNullException("a");

			this.Analyse = a;
			this.EditedFeature = editedFeature;
		}

		#endregion

		/// <summary>
		/// Copied from DefaultTimeoutMillisStatistics when the instance is created, so changing the
		/// default later only affects providers created afterwards.
		/// </summary>
		public int TimeoutMillisStatistics { get; set; } = DefaultTimeoutMillisStatistics;

		#region Class methods

		public bool IsSupported(EditedFeature ef)
		{
			// Supported when an aspect of the implementation contains the stored feature; a
			// missing implementation gives -1 and fails the test.
			int index = this.KlassifizierteAnalyseImplementation?.GetAspectIndexByEditedFeature(this.EditedFeature, EditedFeatureMatchMode.Contained) ?? -1;
			return index >= 0;
		}	

		/// <summary>
		/// Returns null while there is no usable table, a statistics-free block for requirements
		/// None, uniform weights when no value column exists, and otherwise a column-backed block.
		/// </summary>
		protected
            virtual
			IAnalyisData GetDaten(LegendDescriptionRequirements requirements)
		{
			IDataSource table = this.Analyse.GetResultTable();

			// No data while the result table is missing or not yet ready.
			if ((table == null) || (!table.Ready)) return null;

			Column col = ResultTableHelper.GetValueColumn(table, this.EditedFeature);
			// The empty block still carries the column's type converter and caption, so the
			// description can format values and show a title without any statistics.
			if (requirements == LegendDescriptionRequirements.None)
			{
				// Wenn keine Statistik verlangt wird, wird ein spezieller DatenBlock genommen
				// der kein Bedarf an einer Statistikberechnung stellt
				AnalysisData res1 = new AnalysisData(new object[0], StatisticsAvailability.Unavailable);
				res1.TypeConverter = col?.TypeConverter;
                res1.Description = col?.InnerMostColumnCaption;
				return res1;
			}

			// Without a value column every row counts equally: a table of 3 rows gives {1.0, 1.0,
			// 1.0} with complete statistics.
			if (col == null)
			{
				AnalysisData res1 = new AnalysisData(Enumerable.Cast<object>(GetUniformData(table.Count)).ToArray(), StatisticsAvailability.Complete);
				return res1;
			}

			TraceHelper.Assert(col.InnerMostColumn!=null);

			// Statistics over the column are computed within this provider's timeout.
			ColumnAnalysisData res = new ColumnAnalysisData(col, this.TimeoutMillisStatistics);
			return res;
		}

		protected int EditedFeatureIndex
		{
			get
			{
				// -1 when the analysis is not classified or no aspect contains the feature.
				int res = this.KlassifizierteAnalyseImplementation?.GetAspectIndexByEditedFeature(this.EditedFeature, EditedFeatureMatchMode.Contained) ?? -1;
				return res;
			}
		}
		protected Klassifizierung GetKlassifizierung(EditedFeature editedFeature)
		{
			if (this.KlassifizierteAnalyseImplementation == null) return null;
			Klassifizierung res = this.KlassifizierteAnalyseImplementation?.GetKlassifizierungByEditedFeature(editedFeature, EditedFeatureMatchMode.Contained);

			// The result is either null or a classification that passes validation.
			TraceHelper.Assert((res == null) || Validator.IsValid(res));
			return res;
		}
		protected Klassifizierung GetKlassifizierung()
		{
			return this.GetKlassifizierung(this.EditedFeature);
		}

		/// <summary>
		/// Lazy sequence of nCount copies of 1.0; zero or a negative count gives an empty sequence.
		/// </summary>
		internal static IEnumerable GetUniformData(int nCount)
		{
			for (int i = 0; i < nCount; i++)
			{
				yield return 1.0;
			}
		}

		#endregion

		#region Serialisierung

		public virtual void ReadXml(XmlReader reader)
		{
			var helper = new LTXmlReaderHelper(reader);
			helper.ReadElements(null);
		}


		public virtual void WriteXml(XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);
			helper.WriteBaseClass(null);
		}

		#endregion

		#region IInternalLegendDescriptionProvider Members

		public DescriptionType GetLegendDescriptionType()
		{
			Klassifizierung k = this.GetKlassifizierung();
			// No classification for the feature means no valid description type.
			if ((k == null) || (this.Analyse == null)) return DescriptionType.Invalid;
			// Uses the same transform as InternalGetLegendDescription, so the reported type
			// matches the description that is built later.
			Klassifizierung k1 = Helper.TransformKlassifizierung(this.Analyse, k);
			DescriptionType res = KlassifizierungDescriptionSupport.GetDescriptionType(k1);
			return res;
		}

		public ILegendDescription GetLegendDescription(LegendDescriptionRequirements requirements)
		{
			Klassifizierung k = this.GetKlassifizierung();

			return this.InternalGetLegendDescription(k, requirements);
		}

		private ILegendDescription InternalGetLegendDescription(Klassifizierung k, LegendDescriptionRequirements requirements)
		{
			if (k == null) return null;

			Analysis a = this.Analyse;
			Klassifizierung k1 = Helper.TransformKlassifizierung(a, k);

			// When every bit of SizeVariableFontStyle is set and all classes share one sizeless
			// font, sample texts are required. The flag is added before the data is fetched, so
			// the data and the later checks see the extended requirements.
			if ((this.EditedFeature & EditedFeature.SizeVariableFontStyle) == EditedFeature.SizeVariableFontStyle)
			{
				object tag = k1.GetUniformTag();

				if (tag is SizelessFont)
				{
					requirements = requirements | LegendDescriptionRequirements.SampleText;
				}
			}

            SizingContext sz = SizingContextHelper.GetSizingContext(a);
			IAnalyisData data = this.GetDaten(requirements);
			ILegendDescription res = KlassifizierungDescriptionSupport.GetDescription(k1, data, this.EditedFeature, sz, requirements);
            // Fills defaults in the finished description from the implementation's other
            // classifications.
            KlassifizierungDescriptionSupport.ApplyDefaultsFromOtherKlassifizierungen(res, this.KlassifizierteAnalyseImplementation);

            if (requirements.HasFlag(LegendDescriptionRequirements.SampleText))
			{
				this.InsertSampleTexts(res);
			}

			// Die Informationen zum TagType als eine Erweiterbare Eigenschaft im res ablegen
			res.SetCustomTagType(this.KlassifizierteAnalyseImplementation?.TagType);

			// Type converter, caption and statistics state come from the same data block that
			// built the description.
			if (data != null)
			{
				res.SetTypeConverter(data.TypeConverter);
				res.SetDataDescription(data.Description);
				res.SetStatisticsAvailability(data.StatisticsAvailability);
			}

			// Overrides the data's availability when no statistics were asked for; if SampleText
			// was added above, the requirements no longer equal None and this step is skipped.
			if (requirements == LegendDescriptionRequirements.None)
			{
				res.SetStatisticsAvailability(StatisticsAvailability.Unavailable);
			}
			return res;
		}

		ILegendDescription IInternalTransformedLegendDescriptionProvider.GetLegendDescription(DescriptionType type, LegendDescriptionRequirements requirements)
		{
			Klassifizierung k = this.GetKlassifizierung();

			// Derives a classification of the requested description type from the feature's
			// classification and its data; gives no description when none can be derived.
			Klassifizierung k1 = Helper.GetAlternateKlassifizierung(k, this.GetDaten(requirements), type);

			if (k1 == null) return null;

			return this.InternalGetLegendDescription(k1, requirements);
		}

		protected virtual string GetSampleText(Werteklasse wk)
		{
			string res = SampleTextHelper.GetSampleText(wk, this.Analyse, this.EditedFeature);
			// A missing sample text becomes an empty string.
			return res ?? string.Empty;
		}

		protected void InsertSampleTexts(ILegendDescription ld)
		{
			ClassificationDescription cd = ld as ClassificationDescription;
			Klassifizierung k = this.GetKlassifizierung();

			// Entries are paired with classes by index, so a non-classification description or any
			// count mismatch leaves every sample text unset.
			if ((cd == null) || (cd.Entries.Count != k.Klassen.Count)) return;

			for (int i = 0; i < cd.Entries.Count; i++)
			{
				Werteklasse wk = k[i];
				string text = this.GetSampleText(wk);

				cd.Entries[i].SampleText = text;
			}
		}

		#endregion

		#region IMouseObjectLegendEntryProvider Members

		IWindowlessContainer ILegendEntryHitInfoSelectionTarget.GetTargetContainer()
		{
			// Null when the analysis layer is not a windowless container.
			var wc = this.Analyse?.AnalyseLayer;
			IWindowlessContainer res = wc as IWindowlessContainer;
			return res;
		}

		/// <summary>
		/// Ist das mow Element, so ist enumeration ein leeres Enumerable
		/// </summary>
		/// <param name="objectKey"></param>
		/// <returns></returns>
		protected virtual IEnumerable<IComparable> GetDatenwerte(object objectKey)
		{
			// Only indexed-output analyses map object keys to result rows; otherwise, and for a
			// null key, the sequence is empty.
			if (!(this.Analyse is IIndexedOutputObjectsAnalysis analyse)) yield break;
			if (objectKey == null) yield break;

			IDataSource table = this.Analyse?.GetResultTable();
			if (table == null) yield break;

			Column keyCol = ResultTableHelper.GetKeyColumn(table);
			if (keyCol == null) yield break;

			// Finds the rows whose key equals objectKey through a key-comparer index; the grouping
			// element holds the matching row indices.
			var ge = table.FindAny(keyCol.PropertyDescriptor, typeof(LTKeyComparerIndex), objectKey) as GroupingElement;
			if (ge == null) yield break;

			Column wertspalte = ResultTableHelper.GetValueColumn(table, this.EditedFeature);
			if (wertspalte == null)
			{
				TraceHelper.Assert(false);
				yield break;
			}

			// Exactly one row per object key is expected.
			TraceHelper.Assert(ge.Values.Count() == 1);

			foreach (int index in ge.Values)
			{
				object value = wertspalte.PropertyDescriptor.GetValue(table[index]);

				// Multi-area colouring analyses hold several values per cell, so the cell is split
				// into single comparables.
				foreach (IComparable c in GetComparables(value, this.Analyse is MultiFlaechenfarbung))
				{
					yield return c;
				}
			}
		}

		private static IEnumerable<IComparable> GetComparables(object obj, bool multiValueExpected)
		{
			// Tested first, so a string, which is both IComparable and IEnumerable, is yielded
			// whole. Only non-comparable enumerables are split, their non-comparable items are
			// skipped, and any other object yields nothing.
			if (obj is IComparable c)
			{
				TraceHelper.Assert(!multiValueExpected);
				yield return c;
			}
			else if (obj is IEnumerable objects)
			{
				TraceHelper.Assert(multiValueExpected);

				foreach (object c1 in objects)
				{
					if (c1 is IComparable c2)
					{
						yield return c2;
					}
				}
			}
		}

		/// <summary>
		/// Ermittelt alle virtuellen Childs, die mit dem hitInfo korrespondieren.
		/// </summary>
		/// <param name="hitInfo"></param>
		IEnumerable<IWindowlessComponent> ILegendEntryHitInfoSelectionTarget.GetMatchingChilds(LegendBuilderHitInfo hitInfo)
		{
			// A null hit info, or an entry that is neither interval nor discrete, leaves both
			// bounds null. Any child with at least one value then matches, including null values
			// when the classification is not data bound.
			RetrieveMinMaxFromEntry(hitInfo?.LegendListEntry, out IComparable min, out IComparable max);

			return this.InternalGetMatchingChilds(min, max);
		}

        private static void RetrieveMinMaxFromEntry(ILegendListEntry entry, out IComparable min, out IComparable max)
		{
			min = null;
			max = null;

			if (entry is IntervalClassEntry ice)
			{
				min = ice.From as IComparable;
				max = ice.To as IComparable;
			}
			// A discrete entry gives the degenerate range min == max, which IsValueContained
			// accepts through its equality check.
			if (entry is DiscreteClassEntry dce)
			{
				min = dce.Value as IComparable;
				max = min;
			}
		}

        /// <summary>
        /// Ermittelt alle virtuellen Childs, die mit dem hitInfo korrespondieren.
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        protected IEnumerable<IWindowlessComponent> InternalGetMatchingChilds(IComparable min, IComparable max)
		{
			// Only layers that expose virtual children can be searched.
			if (!(this.Analyse.AnalyseLayer is IVirtualChildProvidingLayer layer)) yield break;

			Klassifizierung k = this.GetKlassifizierung();
			bool dataBound = k?.IsDataBound() == true;

			for (int i = 0; i < layer.VChildCount; i++)
			{
				IVirtualChild child = layer.GetVChild(i);
				if (child == null) continue;

				// Each child is yielded at most once, because the first value inside the range
				// ends its inner loop.
				foreach (IComparable value in this.GetDatenwerte(child.Key))
				{
					TraceHelper.Assert((value == null) || k.DataType.IsAssignableFrom(value.GetType()));

					if (this.IsValueContained(value, min, max, dataBound) && (child != null))
					{
						yield return child;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Tests the range [min, max) with both bounds optional and with value == min always
		/// inside; a null value never matches when the classification is data bound.
		/// </summary>
		protected bool IsValueContained(IComparable value, IComparable min, IComparable max, bool isDataBound)
		{
			if ((value == null) && isDataBound)
            {
				return false;
            }

			// Wenn key==null, so soll das Objekt keine Beziehung
			// zu den angegebenen Grenzen haben, außend die ergibt sich
			// wenn beidde Grenzen nicht angegeben werden.

			bool res = false;

			// A value whose runtime type differs from a bound's never matches, for example an int
			// value against double bounds.
			if ((value != null) && (min != null) && (value.GetType() != min.GetType()))
			{
				TraceHelper.Assert(false, "Typ von 'value' passt nicht zum Typ von 'min'");
				return res;
			}
			if ((value != null) && (max != null) && (value.GetType() != max.GetType()))
			{
				TraceHelper.Assert(false, "Typ von 'value' passt nicht zum Typ von 'max'");
				return res;
			}

			// A null value lies only in the range with no bounds at all.
			if (value == null) return (min == null) && (max == null);

			// Needed for discrete ranges: with min = max = 5, the value 5 fails the half-open test
			// below (5 < 5 is false) but matches here.
			if ((min != null) && (value.CompareTo(min) == 0))
			{
				res = true;
			}
			// Half-open interval: min = 10, max = 20 contains 10 and 19.9 but not 20.
			if ((min == null) || (value.CompareTo(min) >= 0))
			{
				if ((max == null) || (value.CompareTo(max) < 0))
				{
					res = true;
				}
			}

			return res;
		}

		#endregion

		/// <summary>
		/// Returns the legend entries a map object belongs to, each at most once, and an empty set
		/// when there is no classification or the object is not a virtual child.
		/// </summary>
		IEnumerable<ILegendListEntry> IMapObjectLegendEntryProvider.GetMatchingEntriesForElement(IWindowlessComponent mow, IEnumerable<ILegendListEntry> entries)
		{
			HashSet<ILegendListEntry> res = new HashSet<ILegendListEntry>();

			Klassifizierung k = this.GetKlassifizierung();
			if (k == null) return res;

			IVirtualChild child = mow as IVirtualChild;

			if (child == null) return res;

			foreach (IComparable key in this.GetDatenwerte(child.Key))
			{
				// Null values of a data-bound classification belong to no entry.
				if ((key == null) && (k.IsDataBound()))
				{
					continue;
				}

				// A fresh clone with a single class is made for each value. Its bounds are
				// overwritten below with each entry's range, so the classification's own Analyse
				// decides whether the value falls in that range.
				Klassifizierung clone = k.CloneTyped();
				clone.GenAequidistant(1, 0.0, 1.0);
				Werteklasse wk = clone.Klassen[0];

				// When the classification is not bound to data and the only entry is not a class
				// entry, that single entry matches every value.
				if ((!k.IsDataBound()) && (entries.Count() == 1) && !(entries.FirstOrDefault() is ClassEntry))
				{
					res.Add(entries.FirstOrDefault());
					continue;
				}

				foreach (ILegendListEntry cl in entries)
				{
					if (cl is IntervalClassEntry ice)
					{
						wk.von = (IComparable)ice.From;
						wk.bis = (IComparable)ice.To;
					}
					else if (cl is DiscreteClassEntry dce)
					{
						wk.von = (IComparable)dce.Value;
						// A discrete entry's class starts and ends at its own value.
						wk.bis = (IComparable)dce.Value;
					}
					else
					{
						// sollte nicht vorkommen
						continue;
					}
					// Matches when the clone puts the value into its one class, which now carries
					// this entry's bounds.
					Werteklasse werteklasse = clone.Analyse(key);

					if (werteklasse == wk)
					{
						res.Add(cl);
					}
				}
			}

			return res;
		}
	}
}

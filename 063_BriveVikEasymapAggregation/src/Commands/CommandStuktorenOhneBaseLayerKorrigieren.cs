/*
 * Repairs district structures in the document that have no base layer. OnExecute walks the
 * aggregation structure container. For each component without a base layer,
 * GetBestMatchingBaseLayer picks the container item whose element keys best overlap the
 * structure's reference source keys. The pick is then bound, either by redirecting an existing
 * BaseMapBinding found by caption or by setting BaseLayer and creating a new binding. Document
 * must be set before execution, and the run ends with a message box reporting how many gaps were
 * repaired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Components;

using BriveVik.Common.Comparison;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.Doc;

using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Physical;

using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands
{
	/// <summary>
	/// Kommando zum Korrigieren von Distriktebenen ohne Grundbaustein
	/// </summary>
	public class CommandStuktorenOhneBaseLayerKorrigieren : Command, IEMDocumentProperty
	{
		/// <summary>Constructor</summary>
		public CommandStuktorenOhneBaseLayerKorrigieren()
			: base("Distriktebenen ohne Basis wieder einhängen")
		{ }

		/// <summary>
		/// Dokument
		/// </summary>
		public EMDocument Document { get; set; }

		/// <summary>
		/// Liefert den am ehesten passenden Grundbaustein für die gegebene Distriktebene
		/// </summary>
		/// <param name="ast">Distriktebene</param>
		/// <returns>Grundbaustein</returns>
		private IGeographicStructure GetBestMatchingBaseLayer(AggregationStructureComponent ast)
		{
			// Any exception during matching, such as a failed cast, ends in a null result, which
			// the caller counts as not fixed.
			try
			{
				IEnumerable<object> sourceKeys = ((AggregationStructure) ast).Reference.SourceKeys.Cast<object>();
				// Starting at 0 with a strict comparison means a candidate sharing no keys is
				// never chosen, and on equal scores the first candidate seen wins.
				float bestMatchValue = 0;
				IGeographicStructure bestMatchingBaseLayer = null;
				foreach (IGeographicStructure _test in ((LTContainer) Document.AggregationStructureManager).Items)
				{
					IEnumerable<object> _compare = _test.Elements.Cast<ILayerElement>().Select(_elem => _elem.Key);
					int _equalKeys = _compare.Intersect<object>(sourceKeys, LTGeneralKeyComparer.Instance).Count();
					uint _allCompareKeys = _test.Elements.Count;
					// The score is the share of the candidate's elements whose keys also occur in
					// the source keys, e.g. 3 shared keys among 4 elements gives 0.75.
					float _curMatch = (float)_equalKeys/_allCompareKeys;
					if (_curMatch > bestMatchValue)
					{
						bestMatchingBaseLayer = _test;
						bestMatchValue = _curMatch;
					}
				}

				return bestMatchingBaseLayer;
			}
			catch (Exception)
			{}

			return null;
		}

		/// <summary>Hauptmethode. Hier erfolgt die Ausführung</summary>
		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			// Document is injected through IEMDocumentProperty, so execution before it is assigned
			// is rejected.
			if (Document == null)
				throw new InvalidOperationException("Document == null");

			int numMissingBaseLayers = 0;
			int NotFixedBaseLayers = 0;
			
			foreach (object item in ((LTContainer) Document.AggregationStructureManager).Items)
			{
				AggregationStructureComponent cgs = item as AggregationStructureComponent;
				if ((cgs != null) && cgs.BaseLayer == null)
				{
					numMissingBaseLayers++;
					
					IGeographicStructure _candidate = GetBestMatchingBaseLayer(cgs);
					if (_candidate == null)
					{
						NotFixedBaseLayers++;
						continue;
					}
					
					// A candidate that is not itself a component is resolved to the component
					// holding it, because the binding needs a component name.
					ILTComponent _bestMatchingBaseLayerComponent = _candidate as ILTComponent;
					if (_bestMatchingBaseLayerComponent == null)
						_bestMatchingBaseLayerComponent = BaseLayerHolderComponent.Find(((LTContainer) Document.AggregationStructureManager).Items, _candidate as ILogicalLayer) as ILTComponent;
					
					if (_bestMatchingBaseLayerComponent == null)
					{
						NotFixedBaseLayers++;
						continue;
					}

					// An existing binding for this structure is looked up by caption and
					// redirected to the new base layer, so no second binding is created.
					BaseMapBinding mb = Document.DataBindingManager.FindFrom<BaseMapBinding>(cgs.Caption).FirstOrDefault();
					
					if (mb != null)
					{
						mb.BindTo = _bestMatchingBaseLayerComponent.Name;
						mb.Bind();

						continue;
					}
					
					cgs.BaseLayer = _candidate;
					// Only when no binding exists is BaseLayer set directly, and a fresh binding
					// is built and bound for it.
					mb = new BaseMapBinding(Document, cgs);
					mb.Bind();
				}
			}
			
			// The repaired count is missing minus not fixed, e.g. 5 missing and 2 unresolved gives
			// "3 von 5".
			if (numMissingBaseLayers == 0)
				MessageBox.Show(executeArgs.GetParentWindow(), "Es wurden keine Fehler gefunden");
			else
				MessageBox.Show(executeArgs.GetParentWindow(), string.Format("{0} von {1} Fehlern konnten behoben werden", numMissingBaseLayers-NotFixedBaseLayers , numMissingBaseLayers));
		}
	}
}

using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems;
using BriveVik.Common.Xml;
using BriveVik.Common.Logging;



using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.DataBinding.DataSourceDependencies;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Maps.Aggregation.References;

using System.Xml;
using System;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using BriveVik.Data.Common;
using Exception = System.Exception;
using BriveVik.Easymap.Aggregation.Factories.Bindings;

namespace BriveVik.Easymap.Aggregation.Data.LinkedReferenceIntegrityCheckedDataSource_Internal
{
	/// <summary>
	/// Upgrade-Item für <see cref="LinkedReferenceIntegrityCheckedDataSource"/>
	/// </summary>
	public class LinkedReferenceIntegrityCheckedDataSourceUpgradeItem : UpgradeFixItem
	{
		/// <summary>
		/// Dieser Konstruktor erstellt die Instanz für Dokumente von Version 10.0.0 bis 10.0.2.
		/// </summary>
		public LinkedReferenceIntegrityCheckedDataSourceUpgradeItem() : base(new Version(10, 0, 0), new Version(10, 0, 2))
		{
		}
		
		/// <summary>
		/// Replaces each structure's init-only dependent source with a linked reference integrity
		/// checked source built on the same base table, keeping the binding order and the from and
		/// to columns.
		/// </summary>
		protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
		{
			EvtaRix ltr = (EvtaRix)reader;

			foreach(EMAggregationStructureComponent ast in doc.AggregationStructureManager.Strukturen)
			{
				if(ast != null && ast.Reference != null)
				{
					DataSourceReference dsRef = ast.Reference as DataSourceReference;
					if(dsRef != null)
					{
						if(dsRef.DataSource is InitOnlyDependentDataSource idds)
						{
							DataSource existingBaseTable = idds.InitializingList as DataSource;
							if(existingBaseTable == null)
							{
								throw new Exception("Fehler im Upgrade-Item für verknüpfte Zuordnungstabellen");
							}
							
							ltr.SetStatusText(string.Format("Interne Umstellung der verknüpften Zuordnungstabelle {0}->{1}", ast.BaseLayer, ast));
							
							// Definition der Quelle der Zuordnung
							ExternalReferenceDef definition = new ExternalReferenceDef();
							definition.ExternalDataSource = existingBaseTable;
							definition.ExternalReferenceAccessMode = CreateSelectedRefTableCopyOps.CreateWrapper;
							definition.ExternalRefFromColumn = dsRef.FromColumnName;
							definition.ExternalRefToColumn = dsRef.ToColumnName;
							
							int bindingCountBeforeAddNewStructure = doc.DataBindingManager.DataBindings.Count;
							// Snapshot of the bindings, so the bindings the factory adds can be
							// found by difference afterwards.
							IList<ILTComponent> bindingsBeforeAction = doc.DataBindingManager.DataBindings.ToList();
							
							// Anlegen einer Zwischenstruktur, in dem die Schutzquelle angelegt werden soll.
							EMAggregationStructureComponent tmpStruktur = new EMAggregationStructureComponent();
							// The temporary structure's integrity helpers are detached and cleared
							// so they do not act on the real document while the factory builds the
							// new source.
							tmpStruktur.ReferenceIntegrity.Struktur = null;
							tmpStruktur.ReferenceIntegrity = null;
							tmpStruktur.PropertyStoreIntegrity.Struktur = null;
							tmpStruktur.PropertyStoreIntegrity = null;
							tmpStruktur.BaseLayer = ast.BaseLayer;
							
							EMAggregationStructureFactory factory = new EMAggregationStructureFactory();
							factory.Document = doc;
							factory.ExternalReferenceDefinition = definition;
							factory.ShouldCreateInvariantDataSource = false;
							factory.InitReferenceExternal(tmpStruktur);
							
							// Gibt es Bindungen, die unter Umständen verschoben werden müssen?
							ILTComponent[] addedBindings = doc.DataBindingManager.DataBindings.Except(bindingsBeforeAction).ToArray();
							
							// The factory is expected to add at most one binding; the move below
							// only handles the first added binding.
							TraceHelper.Assert(doc.DataBindingManager.DataBindings.Count <= bindingCountBeforeAddNewStructure + 1);
							
							// Datenbindung, von der die alte Quelle abhängt; die neu hinzugekommene Bindung wird an ihre Position verschoben
							IDataBinding dependencyDataSourceBinding = doc.DataBindingManager.FindFromTo(idds.Name, existingBaseTable.Name, typeof(DataSourceDependencyBinding)).FirstOrDefault();
							if(dependencyDataSourceBinding == null)
							{
								throw new Exception("0986493057");
							}
							
							// The new binding takes the position of the old dependency binding, so
							// it is bound in the same order as the source it replaces.
							int dependedDataBindingListIndex = doc.DataBindingManager.DataBindings.IndexOf(dependencyDataSourceBinding);
							ILTComponent firstAddedBinding = addedBindings.FirstOrDefault();
							doc.DataBindingManager.DataBindings.MoveTo(firstAddedBinding, dependedDataBindingListIndex);
							
							DataSourceReference tempAstRef = tmpStruktur.Reference as DataSourceReference;
							// Quelle vor dem Entsorgen der Zwischenstruktur merken
							DataSource refDataSource = tempAstRef.DataSource;
							TraceHelper.Assert(refDataSource is LinkedReferenceIntegrityCheckedDataSource);
							
							// Zwischenstruktur entsorgen.
							tmpStruktur.Reference = null;
							tmpStruktur.Dispose();
							tmpStruktur = null;
							
							// Informationsbindungen zur Quelle müssen umleiten bzw. hinzugefügt werden im Dokument, diese holen wir uns von dem Manager.
							AggregationStructureFactoryBindingManager bindingManager = new AggregationStructureFactoryBindingManager();
							bindingManager.Document = doc;
							// Lösche Bindungen der originalen Struktur zu den originalen DSs (egal ob interne, oder informationsbindungen für die Struktur)
							bindingManager.RemoveBindings(ast);
							
							// Umleitung auf den neuen Referenzdatenprovider
							dsRef.DataSource = refDataSource;
							
							// Alle Bindungen vom und zum idds auf die neue Quelle umleiten
							SwitchBindingsToNewTable(doc, idds.Name, refDataSource.Name);
							
							bindingManager.InsertBindings(ast);

							List<ILTComponent> idsDependencies = doc.RunningObjectTable.GetDependencyTree(idds, null);
							// More than two entries in the dependency tree means other components
							// still depend on the old source, so deletion would break them and the
							// upgrade aborts.
							if(idsDependencies.Count > 2)
							{
								throw new Exception("9375972684");
							}
							// Alte Quelle entfernen
							DocumentHelper.DeleteComponent(doc, idds);
							
							// Nochmal durch die Referenzjustiereinheit, damit die Struktur stimmt
							ast.ReferenceIntegrity.Run();
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Leitet Bindungen von der alten zur neuen Tabelle um und bindet sie neu; bei Datenquellen-Abhängigkeitsbindungen wird nur das Ziel umgeleitet
		/// </summary>
		/// <param name="doc">Dokument</param>
		/// <param name="oldTableName">Alte Tabelle</param>
		/// <param name="newTableName">Neue Tabelle</param>
		void SwitchBindingsToNewTable(EMDocument doc, string oldTableName, string newTableName)
		{
			foreach(IDataBinding dataBinding in doc.DataBindingManager.DataBindings)
			{
				bool isDataSourceDependencyBinding = dataBinding is DataSourceDependencyBinding;
				bool shouldBeBinded = false;
				// Dependency bindings keep their origin; only their target is redirected, so the
				// new source's own dependency on the base table stays intact.
				if(dataBinding.BindFrom == oldTableName && !isDataSourceDependencyBinding)
				{
					dataBinding.BindFrom = newTableName;
					shouldBeBinded = true;
				}
				if(dataBinding.BindTo == oldTableName)
				{
					dataBinding.BindTo = newTableName;
					shouldBeBinded = true;
				}
				// Only bindings that actually changed are bound again.
				if(shouldBeBinded)
				{
					dataBinding.Bind();
				}
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Xsl;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.List;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.DataBinding.DataSourceDependencies
{
	/// <summary>
	/// Bindet eine DataSource auf eine andere DataSource.
	/// Dies ist rückgängig zu machen, wenn die DataSource selbst gelöscht wird. (ForceDeletion)
	/// Anwendung: Nachträglich eine Verknüpfung von Daten mit Layout einfügen (MacroDataSource-Vorbelegung).
	/// Ansonsten werden besser Bindungen wie <see cref="NodeSorterBinding" /> verwendet.
	/// </summary>
	[BoundProperty("BindFrom", BindingType.forceDeletion)]
	[BoundProperty("BindTo", BindingType.normal)]
	[System.Diagnostics.DebuggerDisplay("Caption={Caption}, Type={GetType()}")]
	public class DataSourceDependencyBinding : BaseDataBinder
	{
		/// <summary>
		/// Standartkonstructor
		/// </summary>
		public DataSourceDependencyBinding()
		{
		}

		/// <summary>
		/// Konstructor
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="dataSource"></param>
		/// <param name="innerDataSource"></param>
		public DataSourceDependencyBinding(EMDocument doc, DataSource dataSource, ILTComponent innerDataSource)
			: base(doc)
		{
			// The binding runs from the supplying source (BindFrom) to the inner source it feeds
			// (BindTo).
			BindFrom = dataSource.Name;
			BindTo = innerDataSource.Name;

			// The caption shows the flow as inner->outer, e.g. "Datenquellenbindung A->B" when B
			// is fed by A.
			if (BindFrom != null && BindTo != null)
			{
				Caption = $"Datenquellenbindung {innerDataSource.Caption}->{dataSource.Caption}";
			}
		}

		private static object GetInnerDataSource(object obj)
		{
			return ListHelper.GetTypedList(obj);
		}

		/// <summary>
		/// DataSourceDependencyBinding anlegen
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="dds"></param>
		/// <returns></returns>
		public static DataSourceDependencyBinding? CreateDataSourceDependencyBinding(EMDocument doc, DataSource dds)
		{
			// A missing inner source and one that is not an ILTComponent both throw, because the
			// binding needs a component name for BindTo.
			ILTComponent? innerDSLTC = dds.InnerDataSource as ILTComponent;

			if (innerDSLTC == null)
			{
				throw new Exception("Inner DataSource muss ILTComponent sein.");
			}

			return CreateDataSourceDependencyBinding(doc, dds, innerDSLTC);
		}

		/// <summary>
		/// DataSourceDependencyBinding löschen
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="dds"></param>
		/// <returns></returns>
		public static bool RemoveDataSourceDependencyBinding(EMDocument doc, DataSource dds)
		{
			// The cast may yield null; the overload then throws instead of returning false.
			ILTComponent? ltcInnerDs = dds.InnerDataSource as ILTComponent;

			return RemoveDataSourceDependencyBinding(doc, dds, ltcInnerDs);
		}

		/// <summary>
		/// DataSourceDependencyBinding löschen, wobei bereits die Inner DataSource bekannt ist.
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="dds"></param>
		/// <param name="ltcInnerDs"></param>
		/// <returns></returns>
		public static bool RemoveDataSourceDependencyBinding(EMDocument doc, DataSource dds, ILTComponent? ltcInnerDs)
		{
			if (ltcInnerDs == null)
			{
				throw new Exception("Inner DataSource muss ILTComponent sein.");
			}

			IDataBinding[] bindings = doc.DataBindingManager.FindFromTo(dds.Name, ltcInnerDs.Name, typeof(DataSourceDependencyBinding));

			// False only when nothing matched; every matching binding is deleted, so duplicates
			// are all removed.
			if (bindings == null || bindings.Length == 0)
			{
				return false;
			}

			foreach (DataSourceDependencyBinding binding in bindings)
			{
				DocumentHelper.DeleteBinding(doc, binding);
			}

			return true;
		}

		/// <summary>
		/// DataSourceDependencyBinding anlegen
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="from"></param>
		/// <param name="to"></param>
		/// <returns></returns>
		public static DataSourceDependencyBinding? CreateDataSourceDependencyBinding(EMDocument doc, DataSource from, ILTComponent to)
		{
			// Goes through DocumentHelper so the binding is registered with the document; the
			// result is null when the created object is not a DataSourceDependencyBinding.
			DataSourceDependencyBinding? binding = DocumentHelper.CreateBinding(doc, new DataSourceDependencyBinding(), from.Name, to.Name, false, true) as DataSourceDependencyBinding;

			return binding;
		}

		/// <summary>
		/// Die versorgende Datenquelle.
		/// </summary>
		public virtual DataSource? DataSource
		{
			get
			{
				return Document.FindNamedObject(BindFrom) as DataSource;
			}
		}

		/// <summary>
		/// Die versorgte Datenquelle.
		/// </summary>
		public virtual ILTComponent? InnerDataSource
		{
			get
			{
				return Document.FindNamedObject(BindTo);
			}
		}

		protected void CheckValid()
		{
			if (InnerDataSource == null)
			{
				return;
			}

			DataSource? innerDS = InnerDataSource as DataSource;
		}

		/// <summary>
		/// Setzt die Innere Datenquelle.
		/// </summary>
		protected virtual void SetInnerDataSource(DataSource? ds, ILTComponent? innerDs)
		{
			// Sources that cannot take an inner source are left as they are; the setter is skipped
			// when the same inner source is already set.
			if (ds is ICanSetInnerDataSource innerDSs)
			{
				if (innerDSs.InnerDataSource != innerDs)
				{
					innerDSs.SetInnerDataSource(innerDs, false);
				}
			}
		}

		/// <summary>
		/// Do the binding for from and to.
		/// </summary>
		public override void Bind()
		{
			// The data manager is assigned before the inner source is set, so the source already
			// has it when its inner source changes.
			if (DataSource is IDataManagerPropertyEx ds)
			{
				ds.DataManager = Document.DataManager;
			}

			CheckValid();

			// Setting the inner source may change the caption; the old caption is saved here and
			// put back afterwards.
			string? s = DataSource?.Caption;
			SetInnerDataSource(DataSource, InnerDataSource);

			if (DataSource != null && DataSource.Caption != s)
			{
				DataSource.Caption = s;
			}
		}

		/// <summary>
		/// Löst die Binding wieder auf.
		/// </summary>
		public override void UnBind()
		{
		}

		/// <summary>
		/// Korrigiert die Reihenfolge der Bindings am dds.
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="dds"></param>
		public static void KorrigiereReihenfolge(EMDocument doc, DataSource? dds)
		{
			// Works on dds and then on every inner DataSource below it, so each level's dependency
			// bindings are moved to the front for that level.
			ILTComponent? innerDS = dds?.InnerDataSource as ILTComponent;

			if (innerDS == null || dds == null)
			{
				return;
			}

			IDataBinding[] bindings = doc.DataBindingManager.FindFromTo(dds.Name, innerDS.Name, typeof(DataSourceDependencyBinding));

			for (int i = 0; i < bindings.Length; ++i)
			{
				doc.DataBindingManager.EnsureFirstBinding((DataSourceDependencyBinding)bindings[i], dds.Name);
			}

			// Recursion ends at the first inner source that is not a DataSource.
			if (dds.InnerDataSource is DataSource innerDs)
			{
				KorrigiereReihenfolge(doc, innerDs);
			}
		}

		/// <summary>
		/// Bestimmt die datasource, die keine weitere datasource beeinflußt. Logischerweise die letzte datasource, die auf dds aufbaut.
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="dds"></param>
		/// <returns></returns>
		public static IEnumerable<DataSource> GetOutermostDependentDataSources(EMDocument doc, DataSource dds)
		{
			// überprüft, ob dds auf eine andere ds basiert und liefert die dependency bindings von/nach datasource
			IDataBinding[] dependencyBindings = doc.DataBindingManager.FindTo(dds.Name, typeof(DataSourceDependencyBinding));

			// falls es dependencies gibt, dann existieren bindings
			bool bExistDependencies = false;

			// Each supplier that still exists is followed up the chain; bindings whose BindFrom no
			// longer resolves are skipped.
			foreach (DataSourceDependencyBinding binding in dependencyBindings)
			{
				DataSource? outerDS = doc.FindNamedObject(binding.BindFrom) as DataSource;

				if (outerDS != null)
				{
					bExistDependencies = true;

					// solange dependency bindings existieren, gebe die outermost iteration von GetOutermostDependentDataSources zurück
					foreach (DataSource ds in GetOutermostDependentDataSources(doc, outerDS))
					{
						yield return ds;
					}
				}
			}

			// wenn es keine dependencies gibt, gebe dds zurück on the deepest dependency level
			if (!bExistDependencies)
			{
				// dds counts as outermost only when no existing source is built on it; a source
				// reached along several paths is returned once per path.
				yield return dds;
			}
		}
	}
}

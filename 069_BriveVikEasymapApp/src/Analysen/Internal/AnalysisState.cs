using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;  // für TabControl...
using System.Xml;            // für das speichern des Zustands im Speicher...
using System.IO;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Collections;
using BriveVik.Common.Graphics;    //für die Farben...
using BriveVik.Common.Logging;
using LtMaps = BriveVik.Maps;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.App.Analysen.Internal
{
	/// <summary>
	/// Holds one snapshot of an analysis for undo and redo: its serialized XML state, the binding
	/// descriptors at save time, and the data columns seen at construction. Undo and Redo swap the
	/// snapshot with the live state, so the same object serves both directions.
	/// </summary>
	internal sealed class AnalysisState
	{
		List<BriveVik.Maps.Analysis.Bindings.BindingDescriptor> m_Descriptors;
		BriveVik.Maps.Analysis.Analysis m_Analyse;
		byte[] m_State;
		// Die Datenspaltenobjekte dürfen nicht als Referenz auf die Datenspalte gehalten werden, denn 
		// eine Spalte wird ja gelöscht und neu erstellt. Deshalb müssen wir uns in diesem Fall das 
		// erste undo/redo merken und bei weiteren undo/redos die Spalte anhand des Namens aus der
		// Datentabelle ziehen.
		List<BriveVik.Data.Common.Column> m_dataColumns;

		public AnalysisState(BriveVik.Maps.Analysis.Analysis a)
		{
			m_Analyse = a;
			m_State = null;
			SaveDataColumnCaptions();
		}

		public Analysis Analyse
		{
			get
			{
				return m_Analyse;
			}
		}

		public List<BindingDescriptor> Descriptors
		{
			get
			{
				return m_Descriptors;
			}
		}


		public void RefreshObjects(EMDocument doc)
		{
			object a = doc.FindNamedObject(m_Analyse.Name);
			m_Analyse = a as Analysis;  // Das sollte eigentlich immer richtig sein.
		}


		private static byte[] SaveAnalysis(EMDocument doc, Analysis a)
		{
			byte[] ret;

			MemoryStream ms = new MemoryStream();
			StreamWriter sw = new StreamWriter(ms);
			LTXmlTextWriter xmlw = new LTXmlTextWriter(sw);
			xmlw.ServiceProvider = doc;
			xmlw.Formatting = System.Xml.Formatting.Indented;
			xmlw.WriteStartDocument();
			LTXmlWriterHelper h = new LTXmlWriterHelper(xmlw);

			xmlw.WriteStartElement("root");
			h.Write("analysis_base", a);
			xmlw.WriteEndElement();

			xmlw.WriteEndDocument();
			xmlw.Flush();
			ret = ms.ToArray();
			return ret;
		}

		private static void RestoreAnalysis(EMDocument doc, byte[] buffer, Analysis a)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
			{
                using (StreamReader sr = new StreamReader(ms))
                {
                    using (EvtaRix xmlr = new EvtaRix(sr))
                    {
                        xmlr.ServiceProvider = doc;
                        xmlr.WhitespaceHandling = WhitespaceHandling.None;
                        LTXmlReaderHelper xh = new LTXmlReaderHelper(xmlr);
                        AnalysisDeserialisierng d = new AnalysisDeserialisierng();
                        d.Analyse = a;
                        xh.AddCustomHandler("analysis_base", d.ReadEmbeddedAnalysis);
                        xh.ReadElements();
                    }
                }
			}
			a.RaiseChangedExternal(ChangeCategory.LayoutAndDisplay);
		}

		private class AnalysisDeserialisierng
		{
			public object Analyse;
			public void ReadEmbeddedAnalysis(XmlReader reader)
			{
				//Wir müssen den Typen wissen, um die Analyse neu zu erstellen...
				string typename = reader.GetAttribute("Type");
				Type tp = Type.GetType(typename, false, true);
				LTXmlReaderHelper xh = new LTXmlReaderHelper(reader);
				object o = xh.ReadSerializableObject((System.Xml.Serialization.IXmlSerializable)Analyse);
			}
		}

		public void Save(EMDocument doc)
		{
			m_Descriptors = m_Analyse.GetBindingDesriptors();
			m_State = AnalysisState.SaveAnalysis(doc, m_Analyse);
		}

		// True if the analysis is as saved. The classes' marks of a colour or size kept by hand are no change of
		// it: a Merkmal classification generated anew (a class count it does not take) marks each value it keeps.
		public bool IsUnchanged(EMDocument doc)
		{
			Func<byte[], string> shown = state => System.Text.RegularExpressions.Regex.Replace(System.Text.Encoding.UTF8.GetString(state), " (FarbeExpl|SizeExpl)=\"\\w+\"", "");
			return m_State != null && shown(m_State) == shown(AnalysisState.SaveAnalysis(doc, m_Analyse));
		}

		/*Stellt die Analyse wieder her. Die Datenkopplung wird
		 * Hierbei in den Zustand vor der Änderung gebracht. Zuerst wird die Analyse
		 * ohne ihre Datenkopplung wiederhergestellt, dann werden die alten Datenkopplungen
		 * in der alten Phasenlage wieder eingefügt und die neuen Datenkopplungen werden
		 * automatisch entfernt.
		 * */
		public Analysis Restore(EMDocument doc)
		{
			//Zuerst müssen wir die momentanen Datenkopplungen haben.
			List<BindingDescriptor> oldDescriptors = m_Analyse.GetBindingDesriptors();
			// The position is only used for the error check below; a missing analysis is reported
			// and restoring still goes ahead.
			int insertAt = doc.AnalysisManager.Items.IndexOf(m_Analyse);
			if (insertAt < 0)
			{
                TraceHelper.DisplayError(doc.Form.ToIWindow(),
					null, Analysen_Resources.AnalysisNotFound, true, true); /*"Die Analyse wurde nicht gefunden."*/
				insertAt = 0;
			}

            //event unterbrechnen um überflüssiges Gekoche zu verhindern...
            var x = m_Analyse.SuspendResultTableEvents();   /*don't update results table as this is about to be deleted*/
            // BeginInit/EndInit wrap the deserialization so the analysis can rebuild in one step;
            // EndInit and the event resume sit in finally so a failed restore does not leave the
            // analysis suspended.
            m_Analyse.BeginInit();
			try
			{
				//Damit die Analyse so gut als möglich mit allen Kolonnen zurückkommen kann,
				//löschen wir die Bindungen vorerst und erstellen nachträglich die neuen wieder.
				//schreiben wir die Analyse wie im Undo wieder in die Karte.
				AnalysisState.RestoreAnalysis(doc, m_State, m_Analyse);
			}
			finally
			{
				m_Analyse.EndInit();
                //Cache zurücksetzen...
                m_Analyse.ResumeResultTableEvents(x);
            }
			//Als nächstes müssen wir die Datenkopplung wieder rückgängig machen.
            //Nun aber event steuern...

            x = m_Analyse.SuspendResultTableEvents();
            // Dynamic classification is switched off while bindings are merged and restored in
            // finally, so rebinding the columns one by one does not reclassify on each step.
            bool dyn = m_Analyse.EnableDynamicKlassifizierung;
            m_Analyse.EnableDynamicKlassifizierung = false;
			try
			{
				// Here the live descriptors are the "old" list and the saved ones the "current"
				// list, so bindings created after the snapshot are removed and the saved ones are
				// recreated.
				MergeBindings(doc, oldDescriptors, m_Descriptors, true);
			}
			finally
			{
				m_Analyse.EnableDynamicKlassifizierung = dyn;
                //Cache zurücksetzen...
                m_Analyse.ResumeResultTableEvents(x);
            }
			m_Analyse.RaiseChangedExternal(ChangeCategory.LayoutAndDisplay);
			return m_Analyse;
		}

		/// <summary>
		/// Used after a change to the analysis itself: it moves from the saved descriptors to the
		/// ones it has now, then re-registers the row state, the table view source and cleans up
		/// the registry.
		/// </summary>
		public void MergeBindings(EMDocument doc, bool updateUnchangedBindings)
		{
			//Wir sollten eine Analyse herstellen. Die Datenkopplung wird aus den Descriptoren
			//mit denen die Analyse momentan angezeigt wird, hergestellt.
			MergeBindings(doc, m_Descriptors, m_Analyse.GetBindingDesriptors(), updateUnchangedBindings);
			AddRowState(doc, m_Analyse);
			AnalysisTableViewBinder.InitializeAnalysisDataSource(doc, m_Analyse);
			doc.RowStateManager.CleanUpReg();
		}

		#region RowState-Helper
		/// <summary>
		/// verwaltet das Entfernen und Hinzufügen von Registrierungseinträgen im Rowstate-Manager. So wird 
		/// verhindert, dass veraltete Informationen gespeichert sind.
		/// </summary>
		/// <param name="doc">in welchem Dokument sollen die Informationen verwaltet werden</param>
		/// <param name="a">Analyse.</param>
		internal static void AddRowState(EMDocument doc, Analysis a)
		{
			// Raster analyses never get a row-state entry.
			if (a is Rasteranalyse)
				return;
			if (a is MapBasedAnalysis)
			{
				MapBasedAnalysis m = (MapBasedAnalysis)a;
				object dataSrc = a.DataSource;
				string gcName = m.GroupByColumnName;
				string layKey = m.Layer.Key();
				// A missing data source, group column or layer key means nothing can be
				// registered, so this returns quietly.
				if (dataSrc == null || gcName == null || layKey == null)
					return;
				doc.RowStateManager.AddRegEntry((ILTComponent)dataSrc, gcName, layKey, dataSrc is GeographicLayer);
			}
			else if (a is RecordbasedAnalysis)
			{
				RecordbasedAnalysis r = (RecordbasedAnalysis)a;
				object dataSrc = r.DataSource;
				// Without an ID column the row index serves as the key; the same "__RowIndex"
				// fallback must be used in RemoveRowState, or the entry would never be matched and
				// removed.
				string gcName = string.IsNullOrEmpty(r.IDColumn) ? "__RowIndex" : r.IDColumn;
				string layKey = a.AnalyseLayer.Key();
				if (dataSrc == null || gcName == null || layKey == null)
					return;
				doc.RowStateManager.AddRegEntry((ILTComponent)dataSrc, gcName, layKey, true);
			}
		}

		/// <summary>
		/// verwaltet das Entfernen und Hinzufügen von Registrierungseinträgen im Rowstate-Manager. So wird 
		/// verhindert, dass veraltete Informationen gespeichert sind.
		/// Diese Methode wird von der Klasse AnalysePropertiesPage aufgerufen, um die alten Eigenschaften zu löschen.
		/// </summary>
		/// <param name="doc">in welchem Dokument sollen die Informationen verwaltet werden</param>
		/// <param name="a">Analyse.</param>
		internal static void RemoveRowState(EMDocument doc, Analysis a)
		{
			// Geographic layers other than shape output layers are left registered here.
			if (a.AnalyseLayer is GeographicLayer && !(a.AnalyseLayer is LtMaps.Analysis.Layers.ShapeOutputLayer))
				return;
			if (a is LtMaps.Analysis.Recordbased.Rasteranalyse)
				return;
			if (a is MapBasedAnalysis)
			{
				MapBasedAnalysis m = (MapBasedAnalysis)a;
				object dataSrc = a.DataSource;
				string gcName = m.GroupByColumnName;
				string layKey = a.AnalyseLayer.Key();
				// Da die Registrierung hier angezeigt wird, müssen wir sie auch entfernen...
				doc.RowStateManager.RemoveRegEntry((ILTComponent)dataSrc, gcName, layKey, false);
			}
			else if (a is RecordbasedAnalysis)
			{
				RecordbasedAnalysis r = (RecordbasedAnalysis)a;
				object dataSrc = a.DataSource;
				string gcName = string.IsNullOrEmpty(r.IDColumn) ? "__RowIndex" : r.IDColumn;
				string layKey = a.AnalyseLayer.Key();
				doc.RowStateManager.RemoveRegEntry((ILTComponent)dataSrc, gcName, layKey, true);
			}
		}
		#endregion

		/// <summary>
		/// Collects every binding in the document whose source is named by a descriptor, each
		/// source name only once, so a source used by several descriptors does not yield its
		/// bindings twice.
		/// </summary>
		private IEnumerable<IDataBinding> GetDependentBindings(List<BindingDescriptor> bindingDescriptors, EMDocument doc)
		{
			List<string> alreadyProcessed = new List<string>();
			foreach (BindingDescriptor descriptor in bindingDescriptors)
			{
				if (!alreadyProcessed.Contains(descriptor.FromName))
					alreadyProcessed.Add(descriptor.FromName);
			}
			var deleteBindings = new List<IDataBinding>();
			foreach (string name in alreadyProcessed)
			{
				deleteBindings.AddRange(doc.DataBindingManager.Find(name));
			}
			return deleteBindings;
		}

		private IEnumerable<IDataBinding> GetDependentBindings(Analysis a, EMDocument doc)
		{
			return GetDependentBindings(a.GetBindingDesriptors(), doc);
		}

		private void MergeBindings(EMDocument doc, List<BindingDescriptor> oldList, List<BindingDescriptor> curList, bool updateUnchangedBindings)
		{
			string name = m_Analyse.Name;

			// A descriptor in both lists counts as unchanged; only the differences are unbound or
			// created, and unchanged bindings are merely unbound and rebound when
			// updateUnchangedBindings is set.
			List<BindingDescriptor> oldBindings = new List<BindingDescriptor>();
			foreach (BindingDescriptor d in oldList)
			{
				if (!curList.Contains(d))
					oldBindings.Add(d);
			}
			List<BindingDescriptor> newBindings = new List<BindingDescriptor>();
			foreach (BindingDescriptor d in curList)
			{
				if (!oldList.Contains(d))
					newBindings.Add(d);
			}

			//Zuerst müssen wir sämtliche alten Bindungen entkoppeln
			if (updateUnchangedBindings)
			{
				foreach (IDataBinding b in GetDependentBindings(oldList, doc))
				{
					b.UnBind();
				}
			}

			//Nun müssen wir noch die Bindungen, welche vor der ersten Änderung vorhanden waren
			//wieder koppeln.
			foreach (BindingDescriptor d in oldBindings)
			{
				// Only bindings not yet marked deleted are matched; more than one hit is treated
				// as an error only when debug features are on.
				IDataBinding[] q = GetBindingsFromDescriptor(doc.DataBindingManager.Items, d);
				if (GlobalConfig.DebugFeatures && q.Length > 1)
					throw new Exception("GetBindingsFromDescriptor lieferte mehr als 1 Bindung.");
				foreach (IDataBinding b in q)
				{
					b.UnBind();
					//eintragen, dass die Bindung gelöscht wurde. Sie wird hier nicht wirklich gelöscht, da ein Undo des
					//vorgangs dann sehr schwierig wird.
					b.Deleted = true;
				}
			}

			//Da wir die alten Bindungen aufgelöst haben, müssen wir die neuen nun herstellen...

			foreach (BindingDescriptor d in newBindings)
			{
				IDataBinding b = Bindings.EMBindingDescriptorConverter.CreateBindingForBindingDescriptor(doc, d);
				// By default the new binding goes to the end; if it replaces an old binding with
				// the same source name and property, it takes the place of the deleted one so the
				// binding order is kept.
				int insertAt = doc.DataBindingManager.Items.Count;
				//die neuen Bindngen an den Stellen einfügen, wo die früheren Bindings
				foreach (BindingDescriptor oldBinding in oldBindings)
				{
					//sofern sie von der Analyse stammen.
					if (d.FromName == oldBinding.FromName && d.FromProp == oldBinding.FromProp)
					{
						//damit wir sie am gleichen Ort einfügen können...
						IDataBinding[] c = GetBindingsFromDescriptor(doc.DataBindingManager.Items, oldBinding, true);
						if (c.GetLength(0) > 0)
							insertAt = doc.DataBindingManager.Items.IndexOf(c[0]);
					}
				}
				// The binding is inserted before Bind is called.
				doc.DataBindingManager.Items.InsertAt(insertAt, b);
				b.Bind();
			}

			//Zu letzt machen wir die unveränderten Bindungen wieder...
			if (updateUnchangedBindings)
				foreach (IDataBinding b in GetDependentBindings(curList, doc))
				{
					b.Bind();
				}
		}

		private IDataBinding[] GetBindingsFromDescriptor(IEnumerable lst, BindingDescriptor find)
		{
			// finden der Bindings ohne die gelöschten 
			return GetBindingsFromDescriptor(lst, find, false);
		}
		private IDataBinding[] GetBindingsFromDescriptor(IEnumerable lst, BindingDescriptor find, bool findDeleted)
		{
			List<IDataBinding> ret = new List<IDataBinding>();
			// A detached binding is built from the descriptor only so IsEqualTo can compare it
			// with the document's bindings; it is never added to the manager.
			IDataBinding fwBind = Bindings.EMBindingDescriptorConverter.CreateBindingForBindingDescriptor(null, find);

			foreach (IDataBinding binding in lst)
				if (binding.Deleted == findDeleted)
				{
					if (fwBind.IsEqualTo(binding))
						ret.Add(binding);
				}
			return ret.ToArray();
		}

		public void Undo(EMDocument doc)  //To undo. stellt anhand der beiden internen Kopien die eigentliche Analyse wieder her.
		{
			// The current state is captured before Restore and becomes the snapshot in finally, so
			// the next call reverts this one even if Restore throws.
			List<BindingDescriptor> oldDescriptors = m_Analyse.GetBindingDesriptors();
			byte[] buffer = AnalysisState.SaveAnalysis(doc, m_Analyse);
			try
			{
				Restore(doc);
			}
			finally
			{
				m_Descriptors = oldDescriptors;
				m_State = buffer;
			}
		}

		public void Redo(EMDocument doc)
		{
			List<BindingDescriptor> oldDescriptors = m_Analyse.GetBindingDesriptors();
			byte[] buffer = AnalysisState.SaveAnalysis(doc, m_Analyse);
			try
			{
				Restore(doc);
			}
			finally
			{
				m_Descriptors = oldDescriptors;
				m_State = buffer;
			}
		}

		#region DataColumnCaptions
		/// <summary>
		/// Speichert die Spaltenbeschriftung in eigener Datenstruktur.
		/// </summary>
		/// <remarks>Mit Resetbindung gehen die Kolonnenbeschriftungen für die Farbkolonnen verloren. Diese Methode 
		/// wird bei der Analysenerstellung aufgerufen.</remarks>
		public void SaveDataColumnCaptions()
		{
			// Only analyses that need and have a data source record columns; otherwise any earlier
			// list stays as it is.
			if (m_Analyse == null || !m_Analyse.DataSourceRequired || m_Analyse.DataSource == null)
				return;
			try
			{
				List<BriveVik.Data.Common.Column> lst = new List<BriveVik.Data.Common.Column>();
				if (m_Analyse is MapBasedAnalysis)
				{
					MapBasedAnalysis mba = (MapBasedAnalysis)m_Analyse;
					for (int i = 0; i < m_Analyse.DataColumnNames.Count; i++)
					{
						BriveVik.Data.Common.Column kol = mba.BaseTable.Columns[m_Analyse.DataColumnNames[i]];
						// A null entry keeps the list aligned by index with DataColumnNames, so
						// GetSavedDataColumn(n) matches the nth data column.
						if (kol != null)
							lst.Add(mba.BaseTable.Columns[kol.Name]);
						else
							lst.Add(null);
					}
				}
				else
				{
					RecordbasedAnalysis rba = (RecordbasedAnalysis)m_Analyse;
					for (int i = 0; i < m_Analyse.DataColumnNames.Count; i++)
					{
						lst.Add(rba.Table.Columns[m_Analyse.DataColumnNames[i]]);
					}
				}

				m_dataColumns = lst;
			}
			catch // bei allen Unnötigkeiten soll es kein Abbruch geben.
			{
				// Any failure just drops the saved columns; GetSavedDataColumn then returns null.
				m_dataColumns = null;
			}
		}

		/// <summary>
		/// Liest alte Spaltenbeschriftung aus.
		/// </summary>
		/// <param name="n"></param>
		/// <returns></returns>
		/// <remarks>Mit Resetbindung gehen die Kolonnenbeschriftungen für die Farbkolonnen verloren. Diese Methode 
		/// holt die alte Spaltenbeschriftung aus eigener Datenstruktur.</remarks>
		public BriveVik.Data.Common.Column GetSavedDataColumn(int n)
		{
			// An index past the end, or no saved list, yields null.
			if (m_dataColumns == null || n >= m_dataColumns.Count)
				return null;
			return m_dataColumns[n];
		}
		#endregion
	}
}

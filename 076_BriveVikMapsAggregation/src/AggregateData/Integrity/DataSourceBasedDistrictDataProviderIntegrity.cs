/*
 * Keeps the rows behind a DataSourceBasedDistrictDataProvider consistent: fill values are
 * rewritten as HTML color strings, keys are trimmed and adapted to the key schema, and rows whose
 * string key is blank are removed. Assigning Struktur subscribes to its PropertyChanged, so
 * replacing its DistrictPropertyStore re-targets PropertyStore. The PropertyStore setter moves the
 * district event subscriptions and, with AtInitialization set, runs a check at once. Additions and
 * non-cancelled deletions queue a deferred Run when AtPropertyStoreChange is set. The m_nRunning
 * counter is shared by Run and the suspend/resume pair, so nested or suspended runs return without
 * work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Data.Common;

namespace BriveVik.Maps.Aggregation.AggregateData.Integrity
{
	public class DataSourceBasedDistrictDataProviderIntegrity : IProgressReporter
	{
		#region Attribuben

		AggregationStructure m_ast;
		DataSourceBasedDistrictDataProvider m_ddp;
		/// <summary>
		/// Holds one entry per active Run: OnBeforeRun pushes the store it began, null included, so
		/// OnAfterRun ends that same store even if PropertyStore was replaced meanwhile.
		/// </summary>
		Stack<ISupportInitialize> m_propStoresInitializing = new Stack<ISupportInitialize>();
		/// <summary>
		/// Nesting depth of running or suspended checks; any value above zero makes Run return at
		/// once and keeps the change handlers from queuing a run.
		/// </summary>
		int m_nRunning;

		#endregion

		#region Daten

		/// <summary>
		/// Flags are tested as (RunAt &amp; flag) == flag, so Always, with every bit set, enables
		/// every check.
		/// </summary>
		[Flags]
		public enum CheckOptions : uint
		{
			AtInitialization        = 0x00000001,
			AtPropertyStoreChange   = 0x00000002,
			RelayKeyChangesAtOnce   = 0x00001000,
			Always                  = 0xffffffff,
		}

		#endregion

		#region Konstruktion

		public DataSourceBasedDistrictDataProviderIntegrity()
		{
			Init();
			RunAt = CheckOptions.Always;
		}

		public DataSourceBasedDistrictDataProviderIntegrity(AggregationStructure struktur, CheckOptions checkOptions)
		{
			Init();
			// RunAt is set before Struktur so that the AtInitialization check, reached through the
			// PropertyStore setter, already sees the requested options.
			RunAt = checkOptions;
			Struktur = struktur;
		}

		void Init()
		{
			this.ProgressChanged = new WeakEvent<ProgressEventHandler>();
		}

		#endregion

		#region Eigenschaften

		public CheckOptions RunAt
		{
			get; set;
		}

		public AggregationStructure Struktur
		{
			get
			{
				return m_ast;
			}
			set
			{
				// Detaches from the old structure first; clearing PropertyStore also unhooks the
				// old store's district events.
				if (m_ast != null)
				{
					m_ast.PropertyChanged -= m_ast_PropertyChanged;
					this.PropertyStore = null;
				}

				m_ast = value;

				if (m_ast != null)
				{
					m_ast.PropertyChanged += m_ast_PropertyChanged;
					// The cast yields null when the structure's store is another kind, which
					// leaves the checks idle.
					this.PropertyStore = m_ast.DistrictPropertyStore as DataSourceBasedDistrictDataProvider;
				}
			}
		}

		/// <summary>
		/// Only a change of DistrictPropertyStore matters; the new store is cast again and
		/// assigned, which may start an initial Run.
		/// </summary>
		void m_ast_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "DistrictPropertyStore":
					this.PropertyStore = m_ast.DistrictPropertyStore as DataSourceBasedDistrictDataProvider;
					break;
			}
		}

		protected DataSourceBasedDistrictDataProvider PropertyStore
		{
			get
			{
				return m_ddp;
			}
			set
			{
				if (m_ddp != null)
				{
					m_ddp.DistrictAdded -= m_ddp_ListChanged2;
					m_ddp.DistrictDeleted -= m_ddp_DistrictDeleted;
					m_ddp.DistrictKeyChanged -= m_ddp_KeyChanged;
				}
				m_ddp = value;
				if (m_ddp != null)
				{
					m_ddp.DistrictAdded += m_ddp_ListChanged2;
					m_ddp.DistrictDeleted += m_ddp_DistrictDeleted;
					m_ddp.DistrictKeyChanged += m_ddp_KeyChanged;	
					
					// With AtInitialization set, the new store is checked synchronously, inside
					// this setter.
					if ((RunAt & CheckOptions.AtInitialization) == CheckOptions.AtInitialization)
					{
						Run();
					}
				}
			}
		}

		#region Abgeleitet

		protected virtual IEnumerable<IReference> UpperReferences
		{
			get
			{
				return Enumerable.Empty<IReference>();
			}
		}

		#endregion

		#endregion

		#region Funktionen

		/// <summary>
		/// Pushes even a null store so that the Pop in OnAfterRun always has a matching entry.
		/// </summary>
		protected virtual void OnBeforeRun()
		{
			ISupportInitialize d = this.PropertyStore;
			if (d != null)
			{
				d.BeginInit();
			}
			m_propStoresInitializing.Push(d);
		}

		protected virtual void OnAfterRun()
		{
			ISupportInitialize d = m_propStoresInitializing.Pop();
			if (d != null)
			{
				d.EndInit();
			}
		}

		#region Event Handlers

		void m_ddp_KeyChanged(object sender, DistrictKeyChangeEventArgs e)
		{
		}

		/// <summary>
		/// Raised on DistrictAdded; the check is queued through Deferrer instead of running inside
		/// the event, and changes made while a run is active queue nothing.
		/// </summary>
		void m_ddp_ListChanged2(object sender, EventArgs e)
		{
			if (m_nRunning == 0 && (RunAt & CheckOptions.AtPropertyStoreChange) == CheckOptions.AtPropertyStoreChange)
			{
				Deferrer.EnqueueDeferredAction(new Action(Run));
			}
		}

		void m_ddp_DistrictDeleted(object sender, DistrictDeletionEventArgs e)
		{
			// Cancelled deletions never queue a check.
			if (e.Cancel || m_nRunning != 0 || (RunAt & CheckOptions.AtPropertyStoreChange) != CheckOptions.AtPropertyStoreChange)
			{
				return;
			}

			Deferrer.EnqueueDeferredAction(new Action(Run));

			return;			
		}

		#endregion

		#region Integritätsfunktionen

		/// <summary>
		/// Calls nest: each must be matched by ResumeIntegrityChecks, and checks start again only
		/// when the count is back at zero.
		/// </summary>
		public void SuspendIntegrityChecks()
		{
			m_nRunning++;
		}

		public void ResumeIntegrityChecks()
		{
			m_nRunning--;
		}

		public void Run()
		{
			if (m_nRunning > 0)
			{
				return;
			}

			// Incremented before OnBeforeRun so events raised during the check see a non-zero
			// count; the finally block pops the store and restores the count even if the check
			// throws.
			m_nRunning++;
			// Kept in _pea so RaiseProgressAction can reuse the same args; cancelling is not
			// offered.
			_pea = new ProgressEventArgs(this, string.Format("{0} ({1})", AggregateData_Integrity_Resources.PruefungDerDistriktdaten, Struktur));
            _pea.CancelSupported = false;
			OnBeforeRun();
			try
			{
                this.RaiseProgressAction(_pea.Text);

                // Pending removals are committed before the rows are checked; this reads the store
                // from Struktur, not from PropertyStore.
                DataSourceBasedDistrictDataProvider pp = Struktur == null ? null : Struktur.DistrictPropertyStore as DataSourceBasedDistrictDataProvider;
                if (pp != null && pp.DataSource != null)
                {
                    pp.DataSource.CommitRemove();
                }
				WertePruefen();
				// A null action marks the progress as finished.
				this.RaiseProgressAction(null);
			}
			finally
			{
				OnAfterRun();
				m_nRunning--;
			}
		}

		/// <summary>
		/// Returns without changes when the store or its data source is missing, the store cannot
		/// be modified, or the fill column is missing or read-only, so key cleanup also depends on
		/// a writable fill column.
		/// </summary>
		public void WertePruefen()
		{
			if (this.PropertyStore == null || this.PropertyStore.DataSource == null)
			{
				return;
			}
			if (!this.PropertyStore.CanModify(DistrictMetadataCategories.None))
			{
				return;
			}

			PropertyDescriptor fillDESC = this.PropertyStore.FillColumnDescriptor;
			PropertyDescriptor keyDESC = this.PropertyStore.KeyColumnDescriptor;
			if (fillDESC == null || fillDESC.IsReadOnly)
			{
				return;
			}

			IKeySchema keySchema = this.PropertyStore;
			// One batch update covers every row edit and removal and is ended in finally.
			this.PropertyStore.DataSource.BeginDataBatchUpdate();
			try
			{
				// Rows are enumerated in order, so these indexes come out ascending.
				List<int> invalidRows = new List<int>();
				ColorRGBTypeConverter converter = new ColorRGBTypeConverter();
				foreach (DataSourceRowBase row in this.PropertyStore.DataSource.Rows)
				{
					if (fillDESC != null && !fillDESC.IsReadOnly)
					{
						object val = fillDESC.GetValue(row);
						string vs = val ==null ? string.Empty : val.ToString();
						
						// Text that fails to parse is treated like an empty value and falls
						// through to the white default below.
						try 
						{
							Color c = (Color)converter.ConvertFromString(vs);
							string vs1 = ColorTranslator.ToHtml(c);
							// Writes back only when the stored text differs from the HTML form of
							// the parsed color, so rows already in that form are left untouched.
							if (vs != vs1)
							{
								fillDESC.SetValue(row, vs1);
							}
						}
						catch (Exception)
						{
							vs = string.Empty;
						}
						// An empty value, or one that failed to parse, becomes "#FFFFFF".
						if (vs.Length == 0)
						{
							fillDESC.SetValue(row, "#FFFFFF");
						}
					}
					if (keyDESC != null && !keyDESC.IsReadOnly)
					{
						// For example, " A12 " is trimmed to "A12", adapted to the schema and
						// written back because it differs from the original. A blank key still
						// goes through adaptation as well as being queued for deletion; a write
						// that throws is ignored.
						object val2 = keyDESC.GetValue(row);
						object val3 = val2;
						if (val3 is string)
						{
							val3 = (val3 as string).Trim();
						}
						if ((val3 is string) && (string.IsNullOrEmpty(val3 as string)))
						{
							invalidRows.Add(this.PropertyStore.DataSource.Rows.IndexOf(row));
						}
						if (keySchema != null)
						{
							val3 = keySchema.AdaptToSchema(val3);
						}
						if (!object.Equals(val3, val2))
						{
							try
							{
								keyDESC.SetValue(row, val3);
							}
							catch (Exception)
							{
							}
						}
					}
				}
				// Indexes are gathered in ascending order and removed back to front, so no
				// removal shifts a row that is still to be removed.
				foreach (int ix in Enumerable.Reverse(invalidRows))
				{
					this.PropertyStore.DataSource.RemoveAt(ix);
				}
				// The log reports the number of deleted rows together with the structure's entity
				// name for EntityNameArgs.VorgangSchluessel.
				if (invalidRows.Count > 0)
				{
					this.RaiseLogMessage(AggregateData_Integrity_Resources.LoeschenUngueltigerDatensaetze, string.Format(AggregateData_Integrity_Resources.FmtEsWurdenZeilenGeloescht,
						invalidRows.Count, Struktur.GetEntityName(EntityNameArgs.VorgangSchluessel)));
				}
			}
			finally
			{
				this.PropertyStore.DataSource.EndDataBatchUpdate();
			}
		}

		public event EventHandler<LogEventArgs> LogMessage;

        private void RaiseLogMessage(string messageCategory, string message)
        {
            // Nothing is built when LogMessage has no subscribers.
            if (LogMessage == null)
            {
                return;
            }
            LogEventArgs e = new LogEventArgs();
            e.Message = message;
            e.MessageCategory = messageCategory;
            LogMessage(this, e);
            return;
        }

        public class LogEventArgs : EventArgs
        {
            public string MessageCategory;
            public string Message;
        }

		#endregion

		#endregion
		#region IProgressReporter Member

		public WeakEvent<ProgressEventHandler> ProgressChanged
		{
			get;
			set;
		}

		/// <summary>
		/// Created by Run; before the first Run it is null and RaiseProgressAction raises nothing.
		/// </summary>
		ProgressEventArgs _pea = null;

		private void RaiseProgressAction(string action)
		{
			if (_pea == null || this.ProgressChanged == null)
			{
				return;
			}
			_pea.Text = action;
			_pea.Finished = (action == null);
            this.ProgressChanged.Fire(this, _pea);
    	}

		#endregion

	}
}

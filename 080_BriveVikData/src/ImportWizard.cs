using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using BriveVik.Common.Controls.Wizard;
using BriveVik.Common;
using BriveVik.Common.Help;

namespace BriveVik.Data
{
	/// <summary>
	/// Hilfeklasse für ImportWizards.
	/// </summary>
	[LTHelp("ImportWizard")]
	public partial class ImportWizard : WizardDialog
	{
		WizardPage m_FirstPage;
		WizardPage m_LastPage;
		IDataProvider dataProvider;
		DataTable m_TargetSchema;
		System.Globalization.CultureInfo m_TargetCultureInfo;
		bool m_Verknuepfen;

		/// <summary>
		/// 
		/// </summary>
		public ImportWizard()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 
		/// </summary>
		public BriveVik.Common.Controls.Wizard.WizardPage FirstPage
		{
			get
			{
				return m_FirstPage;
			}
			set
			{
				// Re-assigning the same page leaves the wizard's page list untouched.
				if (m_FirstPage != value)
				{
					if (m_FirstPage != null)
					{
						this.RemovePage(m_FirstPage);
					}
					if (value != null)
					{
						// The first page always goes to position 0.
						this.InsertPage(value, 0);
					}
				}
				m_FirstPage = value;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public BriveVik.Common.Controls.Wizard.WizardPage LastPage
		{
			get
			{
				return m_LastPage;
			}
			set
			{
				if (m_LastPage != value)
				{
					if (m_LastPage != null)
					{
						this.RemovePage(m_LastPage);
					}
					if (value != null)
					{
						// The last page is appended after the pages already there.
						this.AddPage(value);
					}
				}
				m_LastPage = value;
			}
		}

		/// <summary>
		/// Bestimmt die vom ImportWizard zu verwendende DataProvider-Instanz.
		/// </summary>
		public IDataProvider DataProvider
		{
			get
			{
				return dataProvider; 
			}
			set
			{
				// The value is stored only after the check, so a failed check keeps the previous
				// provider; null throws when Verknuepfen is set.
				if (Verknuepfen && !value.CanSerialize)
				{
					throw new Exception("Dieser Provider kann sich nicht serializieren!");
				}
				dataProvider = value;
			}
		}

		/// <summary>
		/// Gibt an - bzw. bestimmt, was das Ziel für den Import ist.
		/// </summary>
		public virtual DataTable TargetSchema
		{
			get
			{
				return m_TargetSchema;
			}
			set
			{
				m_TargetSchema = value;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual System.Globalization.CultureInfo TargetCultureInfo
		{
			get
			{
				return m_TargetCultureInfo;
			}
			set
			{
				m_TargetCultureInfo = value;
			}
		}
		
		/// <summary>
		/// 
		/// </summary>
		public string TargetTableName
		{
			get;
			set;
		}

		/// <summary>
		/// 
		/// </summary>
		public string TargetTableCaption
		{
			get;
			set;
		}

		/// <summary>
		/// 
		/// </summary>
		protected virtual DataTable CreateSchema(DataTable sourceSchema)
		{
			DataTable dt = sourceSchema.Clone();
			// Only the name changes; columns, types and constraints come from the source schema.
			dt.TableName = this.TargetTableName;
			return dt;
		}

		/// <summary>
		/// Versucht, die mit dem DataProvider verbundene Spaltendefinition zu übernehmen.
		/// </summary>
		public virtual void GetProviderDefaults()
		{
			if (DataProvider != null)
			{
			    DataTable dt = DataProvider.Schema;
				if (dt != null)
				{
					// The caption is reset to the table name, overwriting any caption set earlier.
					this.TargetTableName = DataProvider.TableName; // die Constraints des DataProviders werden noch nicht berücksichtigt!
					this.TargetTableCaption = this.TargetTableName;
					this.TargetSchema = CreateSchema(dt);
				}
				else
				{
					this.TargetSchema = null;
				}
			}
			else
			{
				this.TargetSchema = null;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual void GetProviderDefaultsIfChanged()
		{
			if (this.DataProvider != null)
			{
				// Reloads only when the table name has changed, so edits made to the schema under
				// the same name are kept.
				if (this.DataProvider.TableName != this.TargetTableName)
				{
					GetProviderDefaults();
				}
			}
			else
			{
				this.TargetSchema = null;
			}
		}
		
		/// <summary>
		/// Bestimmt, ob per Verknüpfung importiert wird.
		/// </summary>
		public bool Verknuepfen
		{
			get
			{
				return m_Verknuepfen;
			}
			set
			{
				m_Verknuepfen = value;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		private void ImportWizard_Finish(object sender, CancelEventArgs e)
		{
			// Brings the target schema in line with the provider before the wizard closes.
			GetProviderDefaultsIfChanged();
		}
	}
}

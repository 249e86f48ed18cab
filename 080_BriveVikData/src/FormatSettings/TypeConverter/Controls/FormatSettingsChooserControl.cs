/*
 * Lets the user pick one of the provider's format settings from a list, or edit the selected one
 * through the provider's settings dialog. The list holds clones of the provider's settings;
 * setting Value puts the given setting in place of the entry with the same runtime type, and a
 * user selection or an edit updates Value and raises ValueChanged. m_bInitializing keeps the
 * selection changes made by the Value setter from raising the event.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Data.FormatSettings.TypeConverter.Controls
{
	/// <summary>
	/// 
	/// </summary>
	public partial class FormatSettingsChooserControl : UserControl
	{
		IFormatSetting m_fs;
		bool m_bInitializing;

		/// <summary>
		/// 
		/// </summary>
		public FormatSettingsChooserControl()
		{
			InitializeComponent();
			
			listBox1.DisplayMember = "Name";
			foreach (IFormatSetting fs in FormatSettingsProvider.Current.FormatSettings)
			{
				listBox1.Items.Add(((ICloneable)fs).Clone());
			}
			if (listBox1.Items.Count > 0)
			{
				// Value starts as the first entry although no list item is selected yet.
				m_fs = listBox1.Items[0] as IFormatSetting;
			}
		}
		
		/// <summary>
		/// 
		/// </summary>
		public IFormatSetting Value
		{
			get
			{
				return m_fs;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				m_fs = value;
				int nIndex = -1;
				for (int i = 0; i < listBox1.Items.Count; i++)
				{
					// Entries are matched by exact runtime type, not by name, and with several
					// matches the last one is replaced.
					if (listBox1.Items[i].GetType() == value.GetType())
					{
						nIndex = i;
					}
				}
				m_bInitializing = true;
				if (nIndex >= 0)
				{
					listBox1.Items.RemoveAt(nIndex);
					listBox1.Items.Insert(nIndex, value);
					listBox1.SelectedIndex = nIndex;
				}
				else
				{
					listBox1.Items.Add(value);
					listBox1.SelectedIndex = listBox1.Items.Count - 1;
				}
				m_bInitializing = false;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public event EventHandler ValueChanged;

		/// <summary>
		/// 
		/// </summary>
		private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_bInitializing)
			{
				return;
			}
			m_fs = listBox1.SelectedItem as IFormatSetting;
			if (ValueChanged != null)
			{
				ValueChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		private void toolStripButtonEditFormatSettings_Click(object sender, EventArgs e)
		{
			IFormatSetting fs = listBox1.SelectedItem as IFormatSetting;
			if (fs == null)
			{
				return;
			}
			(FormatSettingsProvider.Current as BriveVik.Data.Common.Winforms.IFormatSettingsProviderUI)?.DisplaySettingsDialog(this.ToIWindow(), fs);
			// Raised after the dialog closes whatever its result, and also when the provider
			// offers no settings dialog at all.
			if (ValueChanged != null)
			{
				ValueChanged(this, EventArgs.Empty);
			}
		}
	}
}

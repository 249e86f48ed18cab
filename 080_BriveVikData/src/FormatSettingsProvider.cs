/*
 * Central registry of format settings for data columns. It lists the available setting types,
 * caches one instance of each, and picks a default per data type. It also stores a setting in a
 * DataColumn's ExtendedProperties under FormatSettingsType, FormatSetting and Format, and restores
 * it from there. Current holds one shared instance, created lazily; since the constructor is
 * protected, a replacement must come from a subclass. FormatSettings, GetDefaultFormatSetting and
 * Find work on the cached instances, while FromString, FromDataColumn and
 * GetAvailableFormatSettingsFromType create new ones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Xml;

namespace BriveVik.Data
{
    // nach Protected Umgestellt, ist Singleton
	public class FormatSettingsProvider
	{
		protected List<IFormatSetting> m_FormatSettings;

        private static FormatSettingsProvider m_CurrentProvider;
        public static FormatSettingsProvider Current
        {
            get
            {
                if (m_CurrentProvider == null)
                    m_CurrentProvider = new FormatSettingsProvider();
                return m_CurrentProvider;
            }
            set
            {
                m_CurrentProvider = value;
            }
        }


        protected FormatSettingsProvider()
        { 
        // KEIN code kommt hier rein !!!
        
        }


		/// <summary>
		/// The instances are built once from EnumFormatSettings and kept until ClearFormatSettings.
		/// Each call returns a new array holding the same objects. Each listed type needs a public
		/// parameterless constructor.
		/// </summary>
		public IFormatSetting[] FormatSettings {
			get {
				if(m_FormatSettings == null) {
					Type[] ts = EnumFormatSettings;

					m_FormatSettings = new List<IFormatSetting>();
					foreach(Type t in ts) {
						m_FormatSettings.Add((IFormatSetting)Activator.CreateInstance(t));
					}
				}
				return m_FormatSettings.ToArray();
			}
		}
		public void ClearFormatSettings() {
			m_FormatSettings = null;
		}

		/// <summary>
		/// The order matters: the first entry is the fallback default, and GetDefaultFormatSetting
		/// checks the others in this order.
		/// </summary>
		public virtual Type[] EnumFormatSettings {
			get {
			    return new[]
			               {
			               	typeof (FormatSettings.TextFormatSetting), 
			               	typeof (FormatSettings.GanzzahlFormatSetting), 
			               	typeof(FormatSettings.FliesskommazahllFormatSetting), 
			               	typeof(FormatSettings.ProzentFormatSetting),
									  typeof(FormatSettings.BooleanFormatSetting)
			               };
			}
		}

		/// <summary>
		/// The name must resolve through Type.GetType; an unknown name gives a null type and thus a
		/// null result.
		/// </summary>
		public IFormatSetting FromString(string type, string settings) {
			if(string.IsNullOrEmpty(type)) return null;
			return FromString(Type.GetType(type), settings);
		}

		public virtual IFormatSetting FromString(Type type, string settings) {
			Type FormatSettingType = type;
			IFormatSetting Ret = null;

			if(Ret == null)
				if(FormatSettingType != null)
					Ret = (IFormatSetting)Activator.CreateInstance(type);

			// Without a settings string the new instance keeps its own defaults; otherwise
			// LoadState restores the saved state.
			if(Ret == null) return null;
			if(string.IsNullOrEmpty(settings)) return Ret;
			Ret.LoadState(settings);
			return Ret;
		}

		/// <summary>
		/// Builds fresh instances of every listed type on each call, not the cached ones, and keeps
		/// those whose IsTypeSupported accepts t.
		/// </summary>
		public virtual IFormatSetting[] GetAvailableFormatSettingsFromType(Type t) {
			List<IFormatSetting> lstRes = new List<IFormatSetting>();
			foreach(Type t2 in EnumFormatSettings) {
				IFormatSetting fs1 = (IFormatSetting)Activator.CreateInstance(t2);
				if(fs1.IsTypeSupported(t))
					lstRes.Add(fs1);
			}
		
			return lstRes.ToArray();
		}

		/// <summary>
		/// The loop starts at index 1, so entry 0 is returned only when no later entry supports the
		/// type. If entries 1 and 2 both accept DataType, entry 1 wins.
		/// </summary>
		public virtual IFormatSetting GetDefaultFormatSetting(Type DataType) {
			for(int i = 1; i < this.FormatSettings.GetLength(0); i++) {
				IFormatSetting fs = this.FormatSettings[i];
				if(fs.IsTypeSupported(DataType))
					return fs;
			}
			return this.FormatSettings[0];
		}

		public virtual IFormatSetting FromDataColumn(System.Data.DataColumn col) {
			Type FormatSettingsType = null;
			string HandlerName = (string)col.ExtendedProperties["FormatSettingsType"];
			// A column without a stored type name gets the default for its DataType; a stored name
			// that doesn't resolve yields null.
			if(string.IsNullOrEmpty(HandlerName)) return GetDefaultFormatSetting(col.DataType);
			string FormatSetting = (string)col.ExtendedProperties["FormatSetting"];
			FormatSettingsType = Type.GetType(HandlerName);

			return FromString(FormatSettingsType, FormatSetting);
		}

		/// <summary>
		/// The setting must also implement IFormatString, or the cast throws. Reading it back
		/// through FromDataColumn depends on Type.GetType resolving the short name written here.
		/// </summary>
		public virtual void ToDataColumn(System.Data.DataColumn col, IFormatSetting setting) {
			if(col==null || setting==null) return;
			col.ExtendedProperties["FormatSettingsType"] = ShortTypeNames.GetShortTypeName(setting.GetType());
			col.ExtendedProperties["FormatSetting"] = setting.SaveState();
			col.ExtendedProperties["Format"] = ((IFormatString)setting).FormatString;
		}

		public void ToDataColumn(System.Data.DataColumn col, string formatSettingsType, string formatSetting, string format) {
			if(col == null) return;
			col.ExtendedProperties["FormatSettingsType"] = formatSettingsType;
			col.ExtendedProperties["FormatSetting"] = formatSetting;
			col.ExtendedProperties["Format"] = format;
		}

		public virtual void SaveSetting(IFormatSetting setting, out string Format, out string FormatSetting, out string FormatSettingType) {
			Format = ((IFormatString)setting).FormatString;
			FormatSetting = setting.SaveState();
			FormatSettingType = ShortTypeNames.GetShortTypeName(setting.GetType());
		}

		/// <summary>
		/// Returns the first cached instance whose Name matches exactly, or null.
		/// </summary>
		public IFormatSetting Find(string name) {
			foreach (IFormatSetting result in FormatSettings)
			{
				if (result.Name == name)
				{
					return result;
				}
			}
			return null;
		}

		public bool CanDisplaySettingsDialog(System.Data.DataColumn col) {
			IFormatSetting fs = FromDataColumn(col);
			return (CanDisplaySettingsDialog(fs));
		}

		public bool CanDisplaySettingsDialog(IFormatSetting setting) {
			return (setting != null && setting.SettingsControl != null);
		}

		public DialogResult DisplaySettingsDialog(IWin32Window wnd, System.Data.DataColumn col) {
			IFormatSetting fs = FromDataColumn(col);
			return DisplaySettingsDialog(wnd, fs);
		}

		/// <summary>
		/// The dialog takes the page's size and is shown modally over wnd. The placeholder texts
		/// Caption and Description are blanked, and the dialog is disposed when it closes.
		/// </summary>
		public virtual DialogResult DisplaySettingsDialog(IWin32Window wnd, WizardPage settingsPage) {
			using(WizardDialog wd = new WizardDialog()) {
			
			wd.Text = BriveVik.Data.FormatSettingsProvider_Resources.Formateinstellungen;
			wd.Caption = "";
			wd.Description = "";
			wd.FormBorderStyle = FormBorderStyle.FixedDialog;
			wd.AutoFillCaption = false;

			wd.WizardMode = WizardModes.WizardPage;

			wd.Width = settingsPage.Width;
			wd.Height = settingsPage.Height;

			if(settingsPage.Caption == "Caption") settingsPage.Caption = "";
			if(settingsPage.Description == "Description") settingsPage.Description = "";
			
			wd.Pages.Add(settingsPage);
			return wd.ShowDialog(wnd);
			}
		}

		/// <summary>
		/// Abort signals that there is nothing to show: either no setting or no SettingsControl.
		/// </summary>
		public virtual DialogResult DisplaySettingsDialog(IWin32Window wnd, IFormatSetting setting) {
			if(setting == null) return DialogResult.Abort;
			WizardPage settingsPage = setting.SettingsControl;
			if(settingsPage == null) return DialogResult.Abort;
			return DisplaySettingsDialog(wnd, settingsPage);
		}
	}
}

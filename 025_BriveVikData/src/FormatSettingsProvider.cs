/*
 * Maps DataColumns to IFormatSetting objects through three ExtendedProperties:
 * "FormatSettingsType", "FormatSetting" and "Format". A process-wide instance in Current is
 * created lazily and can be replaced by a subclass that overrides the virtual members. Settings
 * are always new instances created from the EnumFormatSettings type list, either by type name plus
 * a saved state string, or as the default for a column's data type. ToDataColumn and
 * FromDataColumn form the write and read halves of the same round trip.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using BriveVik.Common;
using BriveVik.Data.FormatSettings;


namespace BriveVik.Data
{
    public class FormatSettingsProvider
    {
        private static FormatSettingsProvider m_CurrentProvider;
        
		/// <summary>
		/// On first access, this uses the assembly-wide default provider if one is configured, and
		/// otherwise a plain instance. Setting null makes the next read choose again.
		/// </summary>
		public static FormatSettingsProvider Current 
        {
		    get {
                if (m_CurrentProvider == null) {
                    if (Common.Properties.AssemblyProperties.DefaultFormatSettingsProvider != null) {
                        m_CurrentProvider = Common.Properties.AssemblyProperties.DefaultFormatSettingsProvider;
                    } else {
				        m_CurrentProvider = new FormatSettingsProvider();
				    }
                }
                return m_CurrentProvider;
		    }

            set {
                m_CurrentProvider = value;
            }
        }
        
        
		protected FormatSettingsProvider()
		{
		}
		
        /// <summary>
        /// Every access creates fresh instances, in EnumFormatSettings order, so changes to a
        /// returned setting are never seen by later calls.
        /// </summary>
        public IFormatSetting[] FormatSettings
		{
			get 
			{
                List<IFormatSetting> result = new List<IFormatSetting>();
                Type[] theList = EnumFormatSettings;
                
                result = new List<IFormatSetting>();
                foreach (Type t in theList)
                {
                    result.Add((IFormatSetting)Activator.CreateInstance(t));
                }
                
                return result.ToArray();
            }
		}

        public void ClearFormatSettings()
        {
        }
		
        
		public virtual Type[] EnumFormatSettings
		{
			get
			{
				// Die Reihenfolge der Formate im Array hat Auswirkungen auf die Feldzuordnung in Datenblättern beim Import
				// TextFormatSetting unbedingt am Anfang lassen!
				return new[] {
				    typeof(TextFormatSetting),
				    typeof(GanzzahlFormatSetting),
				    typeof(FliesskommazahllFormatSetting),
				    typeof(ProzentFormatSetting),
				    typeof(BooleanFormatSetting),
				    typeof(LatLngFormatSetting)
				};
			}
		}
        
		/// <summary>
		/// Returns null when the type name is empty or Type.GetType cannot resolve it.
		/// </summary>
		public IFormatSetting FromString(string type, string settings)
		{
			if (string.IsNullOrEmpty(type))
				return null;
				
			return FromString(Type.GetType(type), settings);
		}
		
		public virtual IFormatSetting FromString(Type type, string settings)
		{
            Type t = type;
            
			IFormatSetting result = null;

            if (result == null && t != null)
            {
                result = (IFormatSetting)Activator.CreateInstance(type);
            }

            if (result == null)
            {
                return null;
            }

            // Without a saved state string, the setting keeps its constructor defaults.
            if (string.IsNullOrEmpty(settings))
            {
                return result;
            }

            result.LoadState(settings);
			
			return result;
		}
		
		public virtual IFormatSetting[] GetAvailableFormatSettingsFromType(Type t)
		{
			List<IFormatSetting> result = new List<IFormatSetting>();
			
            foreach (Type type in EnumFormatSettings) {
                IFormatSetting currSetting = (IFormatSetting)Activator.CreateInstance(type);

                if (currSetting.IsTypeSupported(t)) {   
                    result.Add(currSetting);
                }
            }

            return result.ToArray();
		}
		
		public virtual IFormatSetting GetDefaultFormatSetting(Type DataType)
		{
			// Simple Models
            IFormatSetting[] formatSettingsEnum = FormatSettings;

            // The loop starts at 1, so the first listed type (TextFormatSetting) is only the
            // fallback. Of the others, the first one that supports the data type or matches it
            // wins, so list order decides ties.
            for (int I = 1; I < formatSettingsEnum.GetLength(0); I++) {
                IFormatSetting fs = formatSettingsEnum[I];

                if (fs.IsTypeSupported(DataType) || BriveVik.Common.Utilities.TypeHelpers.MatchType(fs.GetType(), DataType)) {
                    return fs;
                }
            }
            
			// Last-Resolver
            return FormatSettings[0];
		}
        
        /// <summary>
        /// Asks each setting that implements IFormatSettingDataType, in list order, to infer a type
        /// from the value. The first non-null answer wins; otherwise the result is null.
        /// </summary>
        public virtual Type GetDefaultDataType(object value)
        {
            foreach (IFormatSettingDataType item in FormatSettings.OfType<IFormatSettingDataType>())
            {
                Type t = item.GetDataType(value);
                if (t != null)
                    return t;
            }

            return null;
        }
		
		
		public virtual IFormatSetting FromDataColumn(DataColumn col, bool returnDefault = true)
		{
			Type t = null;
			

			string Settings = (string) col.ExtendedProperties["FormatSettingsType"];
			string Format = (string) col.ExtendedProperties["FormatSetting"];
            
			// Without a stored type, either the default setting for the column's DataType or null
			// is returned, depending on returnDefault.
			if (string.IsNullOrEmpty(Settings)) {
                if (!returnDefault) {
                    return null;
                }
                var defaultSetting = GetDefaultFormatSetting(col.DataType);
				return defaultSetting;
			}

            
			// The stored type name must be resolvable by Type.GetType; if it is not, FromString
			// returns null.
			t = Type.GetType(Settings);

			return FromString(t, Format);
		}

        
        public virtual void ToDataColumn(DataColumn dest, Common.Column src)
        {
            if (src == null || dest == null)
                return;

            IFormatSetting fs = src.TypeConverter as IFormatSetting;
            
            if (fs != null)
            {
                ToDataColumn(dest, fs); 
                return;
            }

            // A source column without an IFormatSetting converter clears all three format
            // properties, so no stale setting stays on the destination.
            dest.ExtendedProperties.Remove("FormatSettingsType");
            dest.ExtendedProperties.Remove("FormatSetting");
            dest.ExtendedProperties.Remove("Format");
        }


        public virtual DataColumn ToDataColumn(DataColumn col, IFormatSetting setting)
		{
            if (col == null || setting == null)
                return null;

			// The type is stored under its short name, together with the serialized state and the
			// display format string.
			col.ExtendedProperties["FormatSettingsType"] = BriveVik.Common.Xml.ShortTypeNames.GetShortTypeName(setting.GetType());
			col.ExtendedProperties["FormatSetting"] = setting.SaveState();
			col.ExtendedProperties["Format"] = setting.FormatString;
            return col;
		}

        public DataColumn ToDataColumn(DataColumn col, string formatSettingsType, string formatSetting, string format)
        {
            if (col == null) { return null; }

            col.ExtendedProperties["FormatSettingsType"] = formatSettingsType;
            col.ExtendedProperties["FormatSetting"] = formatSetting;
            col.ExtendedProperties["Format"] = format;
            return col;
        }

		public virtual void SaveSetting(IFormatSetting setting, out string Format, out string FormatSetting, out string FormatSettingType)
		{
			Format = setting.FormatString;
			FormatSetting = setting.SaveState();
			FormatSettingType = BriveVik.Common.Xml.ShortTypeNames.GetShortTypeName(setting.GetType());
		}

		/// <summary>
		/// Returns the first setting whose Name matches exactly, or null.
		/// </summary>
		public IFormatSetting Find(string name)
		{
			foreach (IFormatSetting itm in FormatSettings) {
                if (itm.Name == name)
                    return itm;
            }
            return null;
		}

        public bool CanDisplaySettingsDialog(DataColumn col)
        {
            IFormatSetting setting = FromDataColumn(col);
            return CanDisplaySettingsDialog(setting);
        }

        /// <summary>
        /// The base provider never offers a settings dialog; subclasses can enable one.
        /// </summary>
        public virtual bool CanDisplaySettingsDialog(IFormatSetting setting)
        {
            return false;
        }
	}
}

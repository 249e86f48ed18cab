/*
 * Defines tree-view nodes for a publisher: two container nodes that keep child objects in an
 * ordered list, and a plugin entry whose settings are parsed from a JSON string.
 * ContentAndAnalysisModel sends caption edits to the attached view's workbook info as change
 * notifications. LegendsModel takes its caption from resources. PluginModel checks whether a
 * location string appears in the parsed settings' option lists. Both containers register with the
 * property-grid type description provider in static constructors, which the runtime runs before
 * the first instance is created.
 */
using System;
using System.Collections.Generic;
using EasyView.Api.V1;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.Publisher.Model.Attributes;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;
using BriveVik.Easymap.Publisher.Properties;
using Newtonsoft.Json;

#pragma warning disable CS1591

namespace BriveVik.Easymap.Publisher.Model.Treeview
{
    [DefaultResourceClass("BriveVik.Easymap.Publisher.Model.Resources")]
    public class ContentAndAnalysisModel : IModelWithChilds, IParentModel, ICaption
    {
        static ContentAndAnalysisModel()
        {
            // The static constructor runs once per type, so registration happens once and not on
            // each construction.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(ContentAndAnalysisModel));
        }

        private string _Caption = "";
        private string _Name = "InhaltUndAnalysen";

        private readonly List<object> _childs = new List<object>();


        public ContentAndAnalysisModel()
        {
            _Caption = "";
        }

        public ViewModel View { get; set; }

        [LTContextMenu]
        [CategoryResAttribute("Cat_Allgemein", 0)]
        [LTPropertyResAttribute("BaseCaptionContentAndAnalysis", Order = 1)]
        public string Caption
        {
            get => _Caption;
            set
            {
                // Surrounding whitespace is removed, so "  Maps " is stored as "Maps". A null
                // value throws here, before any notification is sent.
                _Caption = value.Trim();
                NotifyChanged("Caption");
            }
        }

        public string Name
        {
            get => _Name;
            set => _Name = value;
        }

        public IModelWithChilds Parent { get; set; }

        #region IModelWithChilds Member

        public void AddChild(object value)
        {
            _childs.Add(value);
        }

        public void AddChild(object value, int index)
        {
            // An index equal to the current count appends. A negative index or one above the count
            // makes List.Insert throw.
            _childs.Insert(index, value);
        }

        public bool RemoveChild(object value)
        {
            // Only the first equal occurrence is removed. The result is false when the value is
            // not present.
            return _childs.Remove(value);
        }

        public IEnumerable<object> Childs => _childs;

        #endregion

        public void NotifyChanged(string propertyName)
        {
            // Notifications are dropped silently until both a view and its workbook info are
            // attached, so captions set earlier raise no change event.
            if (View == null)
            {
                return;
            }

            if (View.WorkbookInfo == null)
            {
                return;
            }

            View.WorkbookInfo.NotifyPropertyChanged(this, propertyName);
        }

        public int ShowCaption => 1;
        public int ShowName => 0;

        /// <summary>
        /// Returning false tells serializers that follow the ShouldSerialize naming convention,
        /// such as Json.NET and the property grid, to leave this property out.
        /// </summary>
        public bool ShouldSerializeCaption()
        {
            return false;
        }

        public bool ShouldSerializeName()
        {
            return false;
        }
    }

    [DefaultResourceClass("BriveVik.Easymap.Publisher.Model.Resources")]
    internal class LegendsModel : IModelWithChilds, IParentModel, ICaption, IMaster
    {
        static LegendsModel()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendsModel));
        }

        private readonly List<object> _childs = new List<object>();

        public LegendsModel()
        {
            Caption = Resources.LegendsModelCaption;
        }

        public object Master { get; set; }

        public string Caption { get; set; }

        public string Name => "Legenden";

        public IModelWithChilds Parent { get; set; }

        #region IModelWithChilds Member

        public void AddChild(object value)
        {
            _childs.Add(value);
        }

        public void AddChilds(IEnumerable<object> value)
        {
            // Items are appended in the order the sequence yields them, after any existing
            // children.
            _childs.AddRange(value);
        }

        public void AddChild(object value, int index)
        {
            _childs.Insert(index, value);
        }

        public IEnumerable<object> Childs => _childs;

        #endregion

        public int ShowCaption => 1;
        public int ShowName => 0;

        public bool ShouldSerializeCaption()
        {
            return false;
        }

        public bool ShouldSerializeName()
        {
            return false;
        }
    }

    public class PluginModel
    {
        private PluginProviderSettings _settings;

        public PluginModel()
        {
            IsEnabled = false;
        }

        public string Key { get; set; }

        public string Description { get; set; }

        public string SettingsString { get; set; }

        public bool IsEnabled { get; set; }

        public PluginProviderSettings Settings
        {
            get
            {
                // The JSON is parsed on first access and cached. Later changes to SettingsString
                // are not picked up. If parsing yields null, nothing is cached and the string is
                // parsed again on the next read.
                if (_settings == null)
                {
                    _settings = JsonConvert.DeserializeObject<PluginProviderSettings>(SettingsString);
                }

                return _settings;
            }
        }

        public PluginModel Clone()
        {
            // The clone shares the same parsed settings object as the source rather than parsing
            // its own.
            return new PluginModel { Key = Key, Description = Description, SettingsString = SettingsString, _settings = _settings, IsEnabled = IsEnabled };
        }

        public bool CheckEnabled(string location)
        {
            PluginProviderSettings providerSettings = Settings;

            if (providerSettings == null)
            {
                return false;
            }

            // A match at any position counts. If the option list is null, the conditional access
            // gives a null int?, and comparing null with 0 is false, so the method returns false.
            return providerSettings.pluginOptions?.IndexOf(location) >= 0;
        }

        public bool CheckDefaultEnabled(string location)
        {
            PluginProviderSettings providerSettings = Settings;

            if (providerSettings == null)
            {
                return false;
            }

            // This uses the same rule as CheckEnabled, but checks the default-enabled list instead
            // of the options list.
            return providerSettings.pluginDefaultEnabled?.IndexOf(location) >= 0;
        }
    }

    internal class ReportPermissionSettings
    {
        public ReportPermissionSettings()
        {
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.Publisher.Model.Attributes;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;
using BriveVik.Easymap.Publisher.Properties;
using EasyView.WorkbookInfo;

namespace BriveVik.Easymap.Publisher.Model.Treeview
{
    /// <summary>
    /// Root of the publisher tree: the workbook with its maps (<see cref="ViewModel"/>) as
    /// children. Every change of a model below is reported through <see cref="PropertyChanged"/>,
    /// with the changed model as sender.
    /// </summary>
    [DefaultResourceClass("BriveVik.Easymap.Publisher.Model.Resources")]
    public class WorkbookInfoModel : IBaseModel, IModelWithChilds, IParentModel, ICaption, IMaster, IPlugin
    {
        static WorkbookInfoModel()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(WorkbookInfoModel));
        }

        private readonly List<object> _childs = new List<object>();
        private string _Caption = "";
        private string _Name = "Kartenmappe";

        public WorkbookInfoModel()
        {
            ActivatedPlugins = new List<PluginModel>();
            SearchMethod = SearchMethodType.SuggestionSearch;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for a model of the tree (sender).
        /// </summary>
        public void NotifyPropertyChanged(object sender, string propertyName)
        {
            PropertyChanged?.Invoke(sender, new PropertyChangedEventArgs(propertyName));
        }

        #region ICaption

        [LTContextMenu]
        [CategoryResAttribute("Cat_Allgemein", 0)]
        [LTPropertyResAttribute("BaseCaption", Condition = "ShowCaption", Order = 0)]
        public string Caption
        {
            get { return _Caption; }
            set
            {
                _Caption = value?.Trim() ?? "";
                NotifyPropertyChanged(this, "Caption");
            }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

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

        #endregion

        /// <summary>
        /// The document (copy) the tree was built from.
        /// </summary>
        public object Master { get; set; }

        public Management Management { get; set; }

        /// <summary>
        /// IBaseModel: the root belongs to no map.
        /// </summary>
        public ViewModel View { get; set; }

        /// <summary>
        /// Tab of the layer switcher shown at start.
        /// </summary>
        public ViewLayerSwitcherStateEnum TabState { get; set; }

        /// <summary>
        /// Name ("__N" + name) of the map that was active in the document.
        /// </summary>
        public string CurrentSheetName { get; set; }

        [CategoryResAttribute("Cat_Search", 6)]
        [LTPropertyResAttribute("SearchMethodType", Order = 0)]
        public SearchMethodType SearchMethod { get; set; }

        #region IModelWithChilds

        /// <summary>
        /// The root has no parent.
        /// </summary>
        public IModelWithChilds Parent
        {
            get { return null; }
            set { }
        }

        public void AddChild(object value)
        {
            _childs.Add(value);
        }

        public void AddChild(object value, int index)
        {
            _childs.Insert(index, value);
        }

        public bool RemoveChild(object value)
        {
            return _childs.Remove(value);
        }

        public IEnumerable<object> Childs => _childs;

        #endregion

        #region IPlugin

        /// <summary>
        /// All plugin providers offered by the server, loaded once (see Management.GetPluginProviders).
        /// </summary>
        public List<PluginModel> AllPlugins { get; set; }

        public List<PluginModel> ActivatedPlugins { get; set; }

        public string Plugins { get; set; }

        public string PluginSettings { get; set; }

        #endregion
    }
}

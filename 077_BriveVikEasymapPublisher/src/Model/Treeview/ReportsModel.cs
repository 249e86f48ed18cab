/*
 * Tree node for a group with the fixed name "Reports". It keeps child objects in a list, appended
 * at the end or inserted at a position, and takes its caption from resources.
 */
namespace BriveVik.Easymap.Publisher.Model.Treeview
{
    using System.Collections.Generic;
    using Common.PropertyGrid;
    using Interfaces;

    [DefaultResourceClass("BriveVik.Easymap.Publisher.Model.Resources")]
    class ReportsModel : IModelWithChilds, IParentModel, ICaption, IMaster
    {
        public ReportsModel()
        {
            this.Caption = Resources.ReportsModelCaption;
        }

        static ReportsModel()
        {
            // Runs once, before the type is first used, so the descriptor provider registration
            // happens per type and not per instance.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(ReportsModel));
        }

        private List<object> _childs = new List<object>();

        public object Master { get; set; }

        public string Caption { get; set; }

        public string Name => "Reports";

        public IModelWithChilds Parent { get; set; }

        public void AddChild(object value)
        {
            this._childs.Add(value);
        }

        public void AddChild(object value, int index)
        {
            // List.Insert takes an index from 0 to the current count. Outside that range it throws
            // ArgumentOutOfRangeException.
            this._childs.Insert(index, value);
        }

        public IEnumerable<object> Childs => this._childs;

        public int ShowCaption => 1;

        public int ShowName => 0;

        /// <summary>
        /// By the ShouldSerialize naming convention, returning false marks Caption as not needing
        /// to be persisted.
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
}

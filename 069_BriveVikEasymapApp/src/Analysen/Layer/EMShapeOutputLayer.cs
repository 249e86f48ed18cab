/*
 * Shape output layer that adds four things to its base. It has an optional asynchronous
 * property-edit callback. It has two visibility group names that raise change notifications only
 * on real changes. It has a report flag. It creates EMShapeOutputElement objects as its children.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents;

using BriveVik.Maps.Analysis.Layers;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using System;

using System.Threading.Tasks;

using ChangeCategory = BriveVik.Common.ComponentModel.ChangeCategory;


namespace BriveVik.Easymap.App.Analysen.Layer
{
    internal class EMShapeOutputLayer : ShapeOutputLayer, ICustomPropertyEditing, ISupportsEditPropertiesFunc,
        IReportVisibilityEx,
        BriveVik.Easymap.Controls.WindowlessComponents.Interfaces.IVisibilityGroup
    {
        /// <summary>
        /// Gruppe für controllierte Sichtbarkeit
        /// </summary>
        public const string DefaultVisibilityGroup = null;

        // ISupportsEditPropertiesFunc
        private EditPropertiesDelegateAsync m_editPropertiesFunc;

        /// <summary>
        /// Stored as given. EditPropertiesAsync is the only shown caller.
        /// </summary>
        public EditPropertiesDelegateAsync EditPropertiesFunc
        {
            get { return m_editPropertiesFunc; }
            set { m_editPropertiesFunc = value; }
        }

        public async Task EditPropertiesAsync()
        {
            // With no callback set, the task completes at once and nothing is edited.
            if (null != m_editPropertiesFunc)
                await m_editPropertiesFunc();
        }

        // IVisibilityGroup
        private string _GroupExclusive;

        public string GroupExclusive
        {
            get { return _GroupExclusive; }
            set
            {
                // The previous value is kept so that a notification fires only on an actual
                // change. For example, setting "A" when it is already "A", or null over null,
                // stays silent, because string != compares contents.
                var oldvalue = _GroupExclusive;
                _GroupExclusive = value;
                if (_GroupExclusive != oldvalue)
                    RaisePropertyChanged(ChangeCategory.Changed, nameof(GroupExclusive), oldvalue, _GroupExclusive);
            }
        }

        private string _GroupUniform;

        public string GroupUniform
        {
            get { return _GroupUniform; }
            set
            {
                // Same change-only notification rule as GroupExclusive, with the old and new
                // values passed along.
                var oldvalue = _GroupUniform;
                _GroupUniform = value;
                if (_GroupUniform != oldvalue)
                    RaisePropertyChanged(ChangeCategory.Changed, nameof(GroupUniform), oldvalue, _GroupUniform);
            }
        }
        /// <summary>
        /// Unlike the group names, changing this flag raises no property-changed notification.
        /// </summary>
        public bool ShowIfPartialReportUmgebung { get; set; }


        public EMShapeOutputLayer() : base() { }

        /// <summary>
        /// Every child this layer creates is an EMShapeOutputElement.
        /// </summary>
        protected override MapObjectWrapper InternalCreateChild()
        {
            EMShapeOutputElement eSOE = new EMShapeOutputElement();
            return eSOE;
        }

    }
}

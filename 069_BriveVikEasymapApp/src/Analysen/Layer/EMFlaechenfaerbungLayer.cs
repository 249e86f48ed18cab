/*
 * Extends the area colouring layer with two visibility-group names, a report flag and an
 * asynchronous property editor that is assigned from outside. Each group setter stores the new
 * value first and raises a Changed notification only when the value differs from the old one, so
 * listeners see real changes alone. EditPropertiesAsync forwards to the assigned callback and
 * awaits it.
 */
using System.Threading.Tasks;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using ChangeCategory = BriveVik.Common.ComponentModel.ChangeCategory;

namespace BriveVik.Easymap.App.Analysen.Layer
{
    /// <summary>
    /// Area colouring analysis layer. The program's variant: it can join visibility groups, and property editing is
    /// handed to a callback assigned from outside.
    /// </summary>
    public class EMFlaechenfaerbungLayer : BriveVik.Maps.Analysis.Layers.FlaechenfarbungLayer, ICustomPropertyEditing, ISupportsEditPropertiesFunc,
        IReportVisibilityEx,
        BriveVik.Easymap.Controls.WindowlessComponents.Interfaces.IVisibilityGroup
    {
        /// <summary>
        /// This stays null until assigned from outside; while it is null, EditPropertiesAsync
        /// completes at once without editing anything.
        /// </summary>
        private EditPropertiesDelegateAsync m_editPropertiesFunc;

        public EditPropertiesDelegateAsync EditPropertiesFunc
        {
            get { return m_editPropertiesFunc; }
            set { m_editPropertiesFunc = value; }
        }

        /// <summary>
        /// Does nothing when no callback is set.
        /// </summary>
        public async Task EditPropertiesAsync()
        {
            if (null != m_editPropertiesFunc)
                await m_editPropertiesFunc();
        }

        private string _GroupExclusive;

        public string GroupExclusive
        {
            get { return _GroupExclusive; }
            set
            {
                // The old value is kept so the notification can carry both values. String equality
                // decides whether anything is raised: "A" assigned over "A" raises nothing, while
                // "A" changed to "B" raises one event with old "A" and new "B".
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
                // Follows the same pattern as GroupExclusive, so null assigned over null, or equal
                // text, raises no event.
                var oldvalue = _GroupUniform;
                _GroupUniform = value;
                if (_GroupUniform != oldvalue)
                    RaisePropertyChanged(ChangeCategory.Changed, nameof(GroupUniform), oldvalue, _GroupUniform);
            }
        }

        /// <summary>
        /// This is a plain auto-property, so changing it raises no property-changed notification,
        /// unlike the two group names.
        /// </summary>
        public bool ShowIfPartialReportUmgebung { get; set; }

        public EMFlaechenfaerbungLayer() : base() { }
    }
}

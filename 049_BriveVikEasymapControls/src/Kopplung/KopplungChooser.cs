/*
 * A user control that lets the user pick one coupling definition from a combo box tree. The list
 * comes from the assigned Kopplungen, narrowed to entries whose DataSource matches the control's
 * DataSource and sorted with KopplungDefinitionSorter. Setting either property rebuilds the list
 * and tries to keep the current selection by structural equality. Three toolbar buttons stay
 * hidden until something subscribes to the matching event. Each of those events keeps its own
 * handler list, which ignores a handler that is already subscribed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.UIElements;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.Kopplung
{
    public partial class KopplungChooser : UserControl
    {
        private object dataSource;
        private IEnumerable<IStructuralKopplungDefinition> _kopplungen;
        /// <summary>
        /// Holds the combo box's designer tooltip so the filter hint can be appended to it and
        /// removed again without piling up.
        /// </summary>
        private string OriginalEmptySelectionTooltip;
        
        /// <summary>
        /// Custom event storage: the add accessors below use these lists to show or hide their
        /// buttons by handler count.
        /// </summary>
        private List<EventHandler> _kopplungHandlers = new List<EventHandler>();
        private List<EventHandler> _filterHandlers = new List<EventHandler>();
        private List<EventHandler> _showMatchInfosHandlers = new List<EventHandler>();

        public KopplungChooser()
        {
            InitializeComponent();
            comboBox1.Descriptor = KopplungUITypeDescriptor.Instance;
            comboBox1.Expand = BriveVik.Common.Controls.UIElements.TypeDescriptionTreeView.ExpandStyle.ShowPath;
            // The buttons start hidden; the event add accessors make them visible once a handler
            // is subscribed.
            this.btnAddKopplung.Visible = false;
            this.btnFilter.Visible = false;
            this.btnShowInfos.Visible = false;
            OriginalEmptySelectionTooltip = this.comboBox1.EmptySelectionTooltipText;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object DataSource
        {
            get
            {
                return this.dataSource;
            }
            set
            {
                // Changing the data source changes which definitions pass the filter in
                // GetAvaialbleKopplungen, so the list is rebuilt.
                this.dataSource = value;
                this.UpdateEntries();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<IStructuralKopplungDefinition> Kopplungen
        {
            get
            {
                return this._kopplungen;
            }
            set
            {
                // Taken as an array so later enumerations see a fixed set; a null value throws
                // here, because ToArray does not accept null.
                this._kopplungen = value.ToArray();
                this.UpdateEntries();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IStructuralKopplungDefinition Value
        {
            get
            {
                // Null when nothing is selected or the selected item is not a coupling definition.
                return comboBox1.SelectedItem as IStructuralKopplungDefinition;
            }
            set
            {
                // The same instance needs no lookup. Otherwise the first available entry that
                // KopplungDefinitionEqualityComparer treats as equal is selected, so an equal copy
                // selects the listed item. If nothing matches, the selection becomes null.
                if (ReferenceEquals(value, Value))
                {
                    return;
                }

                var toSelect = this.AvailableValues
                    .Where(_ki => KopplungDefinitionEqualityComparer.Instance.Equals(_ki, value))
                    .FirstOrDefault();
                comboBox1.SelectedItem = toSelect; 
            }
        }

        /// <summary>
        /// Lazy and re-filtered on every enumeration, in the order of Kopplungen rather than the
        /// sorted order the combo box shows.
        /// </summary>
        public IEnumerable<IStructuralKopplungDefinition> AvailableValues => GetAvaialbleKopplungen();

        public IEnumerable<IStructuralKopplungDefinition> AvailableValuesSorted
            => GetAvaialbleKopplungen()
                .OrderBy(KopplungDefinitionSorter.Instance);

        /// <summary>
        /// Passes the combo box change on with this control as sender, so subscribers never see the
        /// inner combo box.
        /// </summary>
        private void ControlValueChanged(object sender, EventArgs e) => ValueChanged?.Invoke(this, EventArgs.Empty);
        public event EventHandler ValueChanged;

        private void UpdateEntries()
        {
            if (comboBox1 != null)
            {
                // The selection is read before rebinding and restored afterwards by equality. A
                // previously chosen definition that no longer passes the filter ends up as a null
                // selection.
                var previous = this.Value;
                comboBox1.DataSource = this.GetAvaialbleKopplungen()
                    .OrderBy(KopplungDefinitionSorter.Instance)
                    .ToArray();
                this.Value = previous;
            }
        }

        private IEnumerable<IStructuralKopplungDefinition> GetAvaialbleKopplungen()
        {
            // With no Kopplungen assigned the sequence is empty, so the combo box is bound to an
            // empty array.
            if (Kopplungen == null) yield break;

            // Entries are kept only when their DataSource equals the control's DataSource by ==,
            // which evaluated at enumeration time, not when the properties are set.
            foreach (var entry in Kopplungen.Where(_kp => _kp.DataSource == this.DataSource))
            {
                yield return entry;
            }
        }

        private void BtnAddKopplung_Click(object sender, EventArgs e) => RaiseAddKopplung();
        public event EventHandler AddKopplung
        {
            add 
            {
                // Unlike a plain delegate event, subscribing the same handler twice leaves one
                // entry, so it runs once per click.
                if (!_kopplungHandlers.Contains(value))
                {
                    _kopplungHandlers.Add(value);
                }
                this.btnAddKopplung.Visible = _kopplungHandlers.Count > 0;
                // Forces the toolstrip to re-lay out so the newly shown button takes its place.
                this.toolStrip1.PerformLayout();
            }
            remove
            {
                _kopplungHandlers.Remove(value);
                this.btnAddKopplung.Visible = _kopplungHandlers.Count > 0;
            }
        }

        private void RaiseAddKopplung()
        {
            // Handlers run one after another in the order they were subscribed.
            foreach (var h in _kopplungHandlers)
            {
                h(this, EventArgs.Empty);
            }
        }


        private void BtnFilter_CheckedChanged(object sender, EventArgs e)
        {
            // The tooltip is reset first and only extended in one branch, so the hint appears at
            // most once. Example: with the button available and unchecked, the tooltip becomes the
            // original text, a newline, then the localized hint; checking it returns to the
            // original text.
            if (this.Filtered || !this.btnFilter.Available)
            {
                this.comboBox1.EmptySelectionTooltipText = OriginalEmptySelectionTooltip;
            }
            else
            {
                this.comboBox1.EmptySelectionTooltipText = OriginalEmptySelectionTooltip + "\n" + localizedTextHinweisFilter.Value;
            }
            RaiseFilterChanged();
        }

        private void RaiseFilterChanged()
        {
            foreach (var h in _filterHandlers)
            {
                h(this, EventArgs.Empty);
            }
        }

        public event EventHandler FilterChanged
        {
            add 
            {
                if (!_filterHandlers.Contains(value))
                {
                    _filterHandlers.Add(value);
                }
                this.btnFilter.Visible = _filterHandlers.Count > 0;
                this.toolStrip1.PerformLayout();
            }
            remove
            {
                _filterHandlers.Remove(value);
                this.btnFilter.Visible = _filterHandlers.Count > 0;
            }
        }

        /// <summary>
        /// Maps straight onto the filter button's checked state, so setting it in code runs
        /// BtnFilter_CheckedChanged when the value changes.
        /// </summary>
        [DefaultValue(false)]
        public bool Filtered
        {
            get => this.btnFilter.Checked;
            set => this.btnFilter.Checked = value;
        }

        /// <summary>
        /// Only enables or disables the info button; whether it is visible still depends on
        /// ShowMatchInfos having a subscriber.
        /// </summary>
        [DefaultValue(true)]
        public bool EnableShowMatchInfos
        {
            get => btnShowInfos.Enabled;
            set => btnShowInfos.Enabled = value;
        }

        public event EventHandler ShowMatchInfos
        {
            add
            {
                if (!_showMatchInfosHandlers.Contains(value))
                {
                    _showMatchInfosHandlers.Add(value);
                }
                this.btnShowInfos.Visible = _showMatchInfosHandlers.Count > 0;
                this.toolStrip1.PerformLayout();
            }
            remove
            {
                _showMatchInfosHandlers.Remove(value);
                this.btnShowInfos.Visible = _showMatchInfosHandlers.Count > 0;
            }
        }
        private void RaiseShowMatchInfos()
        {
            foreach (var h in _showMatchInfosHandlers)
            {
                h(this, EventArgs.Empty);
            }
        }
        private void BtnShowInfos_Click(object sender, EventArgs e) => RaiseShowMatchInfos();
    }
}

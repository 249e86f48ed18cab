/*
 * A grid item whose value is picked from a list. It keeps a local list of standard values, and the
 * ValuesRequested event may replace that list on each request. An optional TooltipRequested event
 * supplies a tooltip for each list entry. The two small event-args classes carry the current value
 * into those handlers and bring the handler's answer back out, and disposal drops both handler
 * lists.
 */
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Common.Controls.PropertyEditors {
    public class ValuesRequestedEventArgs {
        internal ValuesRequestedEventArgs(object currentValue) {
            CurrentValue = currentValue;
        }

        public object CurrentValue { private set; get; }
        public System.Collections.IEnumerable AvailableValues { set; get; }
    }

    public class TooltipForValueRequestedEventArgs {
        internal TooltipForValueRequestedEventArgs(object currentValue) {
            CurrentValue = currentValue;
        }

        public object CurrentValue { private set; get; }

        public string ToolTipText { set; get; }
    }
    public delegate void ValuesRequestedEventHandler(object sender, ValuesRequestedEventArgs e);

    public delegate void TooltipForValueRequestedEventHandler(object sender, TooltipForValueRequestedEventArgs e);

    public class SettingsGridComboboxItem : SettingsGridItem {

        /// <summary>
        /// Holds the standard values: it is filled by the three-argument constructor and replaced
        /// whenever a ValuesRequested handler answers.
        /// </summary>
        private List<object> _Items = new List<object>();

        public SettingsGridComboboxItem() : base() {
        }

        public SettingsGridComboboxItem(string propertyName, object propertyValue)
            : base(propertyName, propertyValue) {
        }

        public SettingsGridComboboxItem(string propertyName, object propertyValue, IEnumerable<object> standardValues)
            : base(propertyName, propertyValue) {
            _Items.AddRange(standardValues);
        }

        protected override void OnDispose() {
            base.OnDispose();
            ValuesRequested = null;
            TooltipRequested = null;
        }

        public event ValuesRequestedEventHandler ValuesRequested;

        /// <summary>
        /// Without a handler, the list as built is returned. With one, the handler gets a snapshot
        /// array of that list in AvailableValues, and whatever it leaves there becomes the new
        /// list.
        /// </summary>
        public override IEnumerable<object> GetStandardValues() {
            if (ValuesRequested != null) {
                ValuesRequestedEventArgs e = new ValuesRequestedEventArgs(PropertyValue);
                e.AvailableValues = (from x in _Items
                                     select x).ToArray();
                ValuesRequested(this, e);
                // Clearing before reading AvailableValues works because AvailableValues began as a
                // copied array, not as _Items itself. A handler must not set it to null, since
                // Cast rejects null.
                _Items.Clear();
                _Items.AddRange(e.AvailableValues.Cast<object>());
            }
            // Returns the live list rather than a copy, so later requests change what earlier
            // callers hold.
            return _Items;
        }

        public override bool SupportsStandardValues {
            get { return true; }
        }
        public bool SupportsTooltipsForItems => TooltipRequested != null;

        /// <summary>
        /// Returns null when no handler is attached. Otherwise the item is passed in CurrentValue
        /// and the handler's ToolTipText is returned, which is null if the handler sets none.
        /// </summary>
        public string GetItemTooltip(object itemValue) {
            if (TooltipRequested == null) {
                return null;
            }
            var ea = new TooltipForValueRequestedEventArgs(itemValue);
            this.TooltipRequested(this, ea);
            return ea.ToolTipText;
        }

        public event TooltipForValueRequestedEventHandler TooltipRequested;
    }
}

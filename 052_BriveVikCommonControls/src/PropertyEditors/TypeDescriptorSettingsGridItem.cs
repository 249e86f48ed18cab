/*
 * A grid item bound to one property of a component through a PropertyDescriptor. It takes the
 * converter, display name, read-only flag, value and editor from the descriptor, and keeps item
 * and component in sync in both directions. Changes on the component arrive through the
 * descriptor's value-changed callback or INotifyPropertyChanged and are copied into PropertyValue,
 * while grid edits go back through PropertyDescriptor.SetValue. The counter _settingPropertyValue
 * marks when the item itself is writing, so that neither direction bounces into the other.
 * Failures while applying a value go to PropertyValueApplyError, whose handler decides whether the
 * exception is rethrown.
 */
using BriveVik.Common.Logging;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace BriveVik.Common.Controls.PropertyEditors {
    public class TypeDescriptorSettingsGridItem : SettingsGridItem {

        /// <summary>
        /// Set once disposal has run, so a second dispose does not detach the value-changed handler
        /// again.
        /// </summary>
        private bool _removedValueChanged;

        /// <summary>
        /// A counter rather than a flag, so that nested writes stack. Each increment is paired with
        /// a decrement in a finally block, and any value above zero suppresses both write-back to
        /// the component and handling of its change callback.
        /// </summary>
        private int _settingPropertyValue;

        public TypeDescriptorSettingsGridItem(object component, PropertyDescriptor pd) {
            Init(component, pd);
        }

        public TypeDescriptorSettingsGridItem(object component, PropertyDescriptor pd, int indentCount) : base(indentCount) {
            Init(component, pd);
        }

        /// <summary>
        /// Detaches both subscriptions made during initialization.
        /// </summary>
        protected override void OnDispose() {
            if (PropertyDescriptor != null && Component != null && !_removedValueChanged) {
                PropertyDescriptor.RemoveValueChanged(Component, Component_PropertyChanged);
            }
            _removedValueChanged = true;
            base.OnDispose();
            if (NotifyComponent != null) {
                NotifyComponent.PropertyChanged -= NotifyComponent_PropertyChanged;
            }
        }

        public object Component { get; private set; }

        public PropertyDescriptor PropertyDescriptor { get; private set; }

        private INotifyPropertyChanged NotifyComponent => Component as INotifyPropertyChanged;

        private void Init(object component, PropertyDescriptor pd) {
            Component = component;
            PropertyDescriptor = pd;
            Init();
        }

        /// <summary>
        /// The first value goes through InternalSetPropertyValue so that setting it does not write
        /// back to the component. Both change subscriptions are attached after this.
        /// </summary>
        private void Init() {
            Converter = PropertyDescriptor.Converter;
            PropertyName = PropertyDescriptor.DisplayName;
            ReadOnly = PropertyDescriptor.IsReadOnly;
            InternalSetPropertyValue(PropertyDescriptor.GetValue(Component));
            Editor = PropertyDescriptor.GetEditor(
                typeof(BriveVik.Drawing.Design.LTTypeEditor)) as BriveVik.Drawing.Design.LTTypeEditor;
            if (NotifyComponent != null) {
                NotifyComponent.PropertyChanged += this.NotifyComponent_PropertyChanged;
            }
            PropertyDescriptor.AddValueChanged(Component, Component_PropertyChanged);
        }

        private void NotifyComponent_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Only notifications naming this item's own property are handled.
            if (e.PropertyName != this.PropertyDescriptor?.Name) {
                return;
            }
            this.InternalSetPropertyValue(PropertyDescriptor.GetValue(Component));
            this.CheckSettingsChanged();
        }

        private void Component_PropertyChanged(object sender, EventArgs e) {
            // A callback raised while this item is writing is its own echo, and it is ignored.
            if (_settingPropertyValue > 0) {
                return;
            }
            // The counter is also raised around GetValue, so a getter that raises a change
            // callback does not recurse into this method.
            _settingPropertyValue++;
            object newValue;
            try {
                newValue = PropertyDescriptor.GetValue(Component);
            } finally {
                _settingPropertyValue--;
            }
            this.InternalSetPropertyValue(newValue);
            this.CheckSettingsChanged();
        }

        /// <summary>
        /// After each external change, the read-only flag, converter and editor are compared with
        /// what the descriptor now reports. A difference raises a non-fatal trace assertion and the
        /// new setting is taken.
        /// </summary>
        private void CheckSettingsChanged() {
            if (ReadOnly != PropertyDescriptor.IsReadOnly) {
                TraceHelper.Assert(false, "Sollte nur in wenigen Spezialfällen vorkommen", false);
                ReadOnly = PropertyDescriptor.IsReadOnly;
            }
            if (Converter != PropertyDescriptor.Converter) {
                TraceHelper.Assert(false, "Sollte nur in wenigen Spezialfällen vorkommen", false);
                Converter = PropertyDescriptor.Converter;
            }
            BriveVik.Drawing.Design.LTTypeEditor newEditor = 
                    PropertyDescriptor.GetEditor(typeof(BriveVik.Drawing.Design.LTTypeEditor))
                    as BriveVik.Drawing.Design.LTTypeEditor;
            if (Editor != newEditor) {
                TraceHelper.Assert(false, "Sollte nur in wenigen Spezialfällen vorkommen", false);
                Editor = newEditor;
            }
        }

        /// <summary>
        /// The counter is raised so that OnPropertyValueChanged does not push the value back. The
        /// formatted value is refreshed only when a component instance exists.
        /// </summary>
        private void InternalSetPropertyValue(object newValue) {
            _settingPropertyValue++;
            try {
                PropertyValue = newValue;
                var instance = GetPropertyInstance();
                if (instance != null) {
                    CheckFormattedValueChanged();
                }
            } finally {
                _settingPropertyValue--;
            }
        }

        public event PropertyValueApplyErrorEventHandler PropertyValueApplyError;

        /// <summary>
        /// Without a handler the exception is rethrown. With a handler, RethrowException decides,
        /// and it starts false, so a handler that does nothing swallows the error.
        /// </summary>
        protected virtual bool OnPropertyValueApplyError(Exception exception) {
            bool rethrow = true;
            if (PropertyValueApplyError != null) {
                var args = new PropertyValueApplyErrorEventArgs(this, exception);
                PropertyValueApplyError(this, args);
                rethrow = args.RethrowException;
            }
            return rethrow;
        }

        protected override void OnPropertyValueChanged() {
            base.OnPropertyValueChanged();

            // Only edits not made by this item itself are written to the component.
            if (_settingPropertyValue == 0) {
                try {
                    PropertyDescriptor.SetValue(Component, PropertyValue);
                } catch (Exception exception) {
                    // Dies fängt auch ab, wenn die Eingabe bei Zeichenketten zu lang ist.
                    // Dabei soll der Wert auch korrigiert werden.
                    if (OnPropertyValueApplyError(exception)) {
                        throw;
                    }
                }

                // The component's value is read back after the write, since the setter may adjust
                // it or reject it. A differing value is taken with the counter raised so that it
                // is not written again, and the check compares references, so an equal value in
                // another object also counts.
                var currentValue = PropertyDescriptor.GetValue(Component);
                if (currentValue != PropertyValue) {
                    _settingPropertyValue++;
                    try {
                        PropertyValue = currentValue;
                    } finally {
                        _settingPropertyValue--;
                    }
                }
            }
        }

        protected override PropertyDescriptor GetPropertyDescriptor() {
            return PropertyDescriptor;
        }

        public override bool IsPassword {
            // Any PasswordPropertyTextAttribute counts, whatever its flag, and a null descriptor
            // gives false.
            get => PropertyDescriptor?.Attributes?.OfType<PasswordPropertyTextAttribute>().Any() == true;
        }

        protected override object GetPropertyInstance() {
            return Component;
        }
    }
    public static class TypeDescriptorSettingsGridItemExtensions {
		/// <summary>
		/// Returns the setting of the first RefreshPropertiesAttribute on the item's descriptor. A
		/// null item, or a descriptor without that attribute, gives None.
		/// </summary>
		public static RefreshProperties GetRefreshPropertiesMode(this TypeDescriptorSettingsGridItem itm)
		{
            if (itm == null) {
                return RefreshProperties.None;
            }
			foreach (object att in itm.PropertyDescriptor.Attributes) {
				if (att is RefreshPropertiesAttribute) {
					return ((RefreshPropertiesAttribute)att).RefreshProperties;
				}
			}
			return RefreshProperties.None;
		}
	}

    public class PropertyValueApplyErrorEventArgs {

        internal PropertyValueApplyErrorEventArgs(TypeDescriptorSettingsGridItem gridItem, Exception exception) {
            this.GridItem = gridItem;
            this.Exception = exception;
        }

        public TypeDescriptorSettingsGridItem GridItem { private set; get; }


        public Exception Exception { private set; get; }

        /// <summary>
        /// False unless a PropertyValueApplyError handler sets it, in which case the apply error is
        /// rethrown.
        /// </summary>
        public bool RethrowException { get; set; }
    }

}

using System;
using System.ComponentModel;

namespace BriveVik.Maps.Providers.Data;
        /// <summary>
        /// Eine Eigenschaft des Elementes.
        /// </summary>
        internal class ElementToStringPropertyDescriptor : PropertyDescriptor
        {
            /// <summary>
            /// Initialisiert eine neue Instanz der <see cref="ElementToStringPropertyDescriptor">ElementToStringPropertyDescriptor-Klasse</see> 
            /// unter Verwendung einer angegebenen Eigenschaft für die Entwurfsansicht.
            /// </summary>
            public ElementToStringPropertyDescriptor() : base("ToString", new Attribute[0])
            {
            }

            /// <summary>
            /// Returns whether resetting an object changes its value. Always false
            /// </summary>
            public override bool CanResetValue(object component)
            {
                return false;
            }

            /// <summary>
            /// Returns the type of the component this PropertyDescriptor is bound to.
            /// </summary>
            public override Type ComponentType
            {
                // Binds to layer elements and shows each one's ToString text as a single read-only
                // column.
                get { return typeof(ILayerElement); }
            }

            /// <summary>
            /// Returns the current value of the property on component.
            /// </summary>
            public override object GetValue(object component)
            {
                if (component == null)
                {
                    // A null row has no text to show, so it is rejected rather than shown as an
                    // empty value.
                    throw new ArgumentNullException();
                }
                return component.ToString();
            }

            /// <summary>
            /// Gets a value indicating whether this property is read-only. Always true
            /// </summary>
            public override bool IsReadOnly
            {
                get { return true; }
            }

            /// <summary>
            /// Gets the type of the property. Always a String
            /// </summary>
            public override Type PropertyType
            {
                get { return typeof(string); }
            }

            /// <summary>
            /// Resets the value for this property of the component to the default value. Throws an <see cref="InvalidOperationException">InvalidOperationException</see> as PropertyDescriptor is nreadonly
            /// </summary>
            public override void ResetValue(object component)
            {
                throw new InvalidOperationException("PropertyDescriptor ist ReadOnly");
            }

            /// <summary>
            /// Sets the value of the component to a different value. Throws an <see cref="InvalidOperationException">InvalidOperationException</see> as PropertyDescriptor is nreadonly
            /// </summary>
            public override void SetValue(object component, object value)
            {
                throw new InvalidOperationException("PropertyDescriptor ist ReadOnly");
            }

            /// <summary>
            /// Checks whether this property should be serialized. Always false as unsupported
            /// </summary>
            public override bool ShouldSerializeValue(object component)
            {
                // The value comes from ToString and cannot be set, so there is nothing to persist.
                return false;
            }
        }

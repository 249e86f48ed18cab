/*
 * Arguments of category PropertyChanged that carry the property name, its old and new value, and
 * optional PropertyChangeFlags. The flags can only be set through the four-argument constructor.
 * An implicit conversion builds one from LTPropertyChangedArgs.
 */
namespace BriveVik.Common.ComponentModel
{
    using BriveVik.Common.EventHandlers;

    public class LTComponentPropertyChangedEventArgs : LTComponentChangedEventArgs
    {
        private object m_objOldVal;
        private object m_objNewVal;
        private string m_propertyName;
        private PropertyChangeFlags m_flags;

        public LTComponentPropertyChangedEventArgs()
            : base(ChangeCategory.PropertyChanged)
        {
        }

        public LTComponentPropertyChangedEventArgs(string propertyName, object oldValue, object newValue)
            : base(ChangeCategory.PropertyChanged)
        {
            this.PropertyName = propertyName;
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        /// <summary>
        /// Chains to the three-argument constructor, so name and values are set before the flags.
        /// </summary>
        public LTComponentPropertyChangedEventArgs(string propertyName, object oldValue, object newValue, PropertyChangeFlags flags)
            : this(propertyName, oldValue, newValue)
        {
            this.Flags = flags;
        }

        public object OldValue
        {
            get
            {
                return this.m_objOldVal;
            }

            set
            {
                this.m_objOldVal = value;
            }
        }

        public object NewValue
        {
            get
            {
                return this.m_objNewVal;
            }

            set
            {
                this.m_objNewVal = value;
            }
        }

        public string PropertyName
        {
            get
            {
                return this.m_propertyName;
            }

            set
            {
                this.m_propertyName = value;
            }
        }

        public PropertyChangeFlags Flags
        {
            get
            {
                return this.m_flags;
            }

            // A private setter fixes the flags once the constructor has run.
            private set
            {
                this.m_flags = value;
            }
        }

        /// <summary>
        /// Always creates a new instance and copies only name and values, so Flags keeps its
        /// default.
        /// </summary>
        public static implicit operator LTComponentPropertyChangedEventArgs(LTPropertyChangedArgs e)
        {
            return new LTComponentPropertyChangedEventArgs(e.PropertyName, e.OldValue, e.NewValue);
        }
    }
}

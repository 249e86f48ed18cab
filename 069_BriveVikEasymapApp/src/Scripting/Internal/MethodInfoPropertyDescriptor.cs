/*
 * Presents a reflected method as a read-only PropertyDescriptor, so code that enumerates property
 * descriptors can list a method under its name with its return type as the property type. The
 * component type is the method's declaring type. Reading a value always yields null, and every
 * reset or set is rejected.
 */
namespace BriveVik.Easymap.App.Scripting.Internal
{
    using System;
    using System.ComponentModel;
    using System.Reflection;

    class MethodInfoPropertyDescriptor : PropertyDescriptor
    {
        #region CTOR
        /// <summary>C'tor to set the method.</summary>
        public MethodInfoPropertyDescriptor(MethodInfo methodInfo,
          Attribute[] attributes)
            : base(methodInfo.Name, attributes)
        {
            // This is the only state; ComponentType and PropertyType are both derived from it.
            _MethodInfo = methodInfo;
        }
        #endregion

        #region Properties
        /// <summary>The MethodInfo to show.</summary>
        public MethodInfo MethodInfo
        {
            get
            {
                return _MethodInfo;
            }
        }

        private MethodInfo _MethodInfo;
        #endregion

        #region Custom Overloads
        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get
            {
                return _MethodInfo.DeclaringType;
            }
        }

        /// <summary>Not used.</summary>
        public override object GetValue(object component)
        {
            // Always null for any component, because the method is never invoked.
            return null;
        }

        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return _MethodInfo.ReturnType;
            }
        }

        public override void ResetValue(object component)
        {
            // Matches CanResetValue returning false.
            throw new NotSupportedException();
        }

        /// <summary>Not used.</summary>
        public override void SetValue(object component, object value)
        {
            // Matches IsReadOnly returning true, so callers should check that before setting.
            throw new NotSupportedException();
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
        #endregion
    }
}

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using BriveVik.Common.Logging;

namespace BriveVik.Common.PropertyGrid
{
    /// <summary>
    /// A class that enables you to save and retrieve the values of public properties
    /// </summary>
    public class ObjectState
    {
        /// <summary>
        /// UseReflection goes through public CLR properties and their attributes;
        /// UseTypeDescription goes through the object's type descriptor, so added or filtered
        /// properties are included.
        /// </summary>
        public enum Modes
        {
            UseReflection,
            UseTypeDescription
        }

        private object m_obj;

        /// <summary>
        /// Creates an object ready to store the current state of the public properties of the object given.
        /// Uses default reflection in the storing and retrieving the state.
        /// </summary>
        /// <param name="obj">The object whose public properties should be saved.</param>
        public ObjectState(object obj)
            : this(obj, Modes.UseReflection)
        {
        }

        /// <summary>
        /// Creates an object ready to store the current state of the public properties of the object given.
        /// Uses default reflection in the storing and retrieving the state.
        /// <see cref="M:BriveVik.Common.PropertyGrid.ObjectState.#ctor(System.Object)" />
        /// </summary>
        public ObjectState()
            : this(null, Modes.UseReflection)
        { }

        /// <summary>
        /// Creates an object ready to store the current state of the public properties of the object given.
        /// Uses default reflection in the storing and retrieving the state.
        /// <see cref="M:BriveVik.Common.PropertyGrid.ObjectState.#ctor(System.Object)" />
        /// </summary>
        /// <param name="mode"></param>
        public ObjectState(Modes mode)
            : this(null, mode)
        {
        }

        private Dictionary<string, object> m_saveValues = new Dictionary<string, object>();

        /// <summary>
        /// Creates an object ready to store the current state of the object given.
        /// <see cref="M:BriveVik.Common.PropertyGrid.ObjectState.#ctor(System.Object)" />
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="mode"></param>
        public ObjectState(object obj, Modes mode)
        {
            m_obj = obj;
            Mode = mode;
        }

        /// <summary>
        /// Gets or sets the object that this class works on.
        /// </summary>
        public object Object
        {
            get
            {
                return m_obj;
            }
            set
            {
                m_obj = value;
            }
        }

        public Modes Mode { get; internal set; }

        private ICustomTypeDescriptor GetTypeDescriptor()
        {
            if (m_obj == null)
            { return null; }

            TypeDescriptionProvider tdp = TypeDescriptor.GetProvider(m_obj);
            if (tdp == null)
            { return null; }

            ICustomTypeDescriptor ctd = tdp.GetTypeDescriptor(m_obj);
            return ctd;
        }

        /// <summary>
        /// Only readable and writable properties that are neither marked ReadOnly(true) nor
        /// Redundant are saved or restored.
        /// </summary>
        private static bool StoreProperty(PropertyInfo pi)
        {
            if (pi == null)
            { return false; }
            if (!pi.CanWrite)
            { return false; }
            if (!pi.CanRead)
            { return false; }
            if (HasReadOnlyAttribute(pi))
            { return false; }
            if (HasRedundantPropertyAttribute(pi))
            { return false; }
            return true;
        }


        /// <summary>
        /// Saves the current state of the object.
        /// </summary>
        public void SaveState()
        {
            // Cleared first, so a state saved for a previous object never mixes with the new one.
            m_saveValues.Clear();
            if (m_obj == null)
            {
                return;
            }

            if (Mode == Modes.UseReflection)
            {
                // Use reflection
                foreach (PropertyInfo pi in m_obj.GetType().GetProperties())
                {
                    if (StoreProperty(pi))
                    {
                        // A nested object is saved as its own ObjectState, so RestoreState can
                        // restore its properties recursively.
                        if (LtNestedObjectAttribute.IsLtNestedPropertyUseCache(pi))
                        {
                            // Save nested
                            ObjectState subObjState = new ObjectState(pi.GetValue(m_obj, null));
                            subObjState.SaveState();
                            m_saveValues.Add(pi.Name, subObjState);
                        }
                        else if (LTPropertyAttribute.IsLtPropertyUseCache(pi))
                        {
                            // Save normal property
                            try
                            {
                                // A getter that throws leaves no entry for that property.
                                m_saveValues.Add(pi.Name, pi.GetValue(m_obj, null));
                            }
                            catch
                            { }
                        }
                    }
                }
            }
            else
            {
                // Use TypeDescriptior
                ICustomTypeDescriptor ctd = this.GetTypeDescriptor();

                if (ctd == null)
                {
                    return;
                }

                foreach (PropertyDescriptor pd in ctd.GetProperties())
                {
                    // Redundant properties are skipped because they can be rebuilt from other
                    // properties.
                    if (pd.IsReadOnly == false && pd.IsBrowsable && HasRedundantPropertyAttribute(pd) == false)
                    {
                        try
                        {
                            m_saveValues.Add(pd.Name, pd.GetValue(m_obj));
                        }
                        catch
                        { }
                    }
                }
            }
        }

        private static bool HasReadOnlyAttribute(PropertyInfo pi)
        {
            object[] attr = pi.GetCustomAttributes(typeof(ReadOnlyAttribute), false);
            foreach (var item in attr)
            {
                ReadOnlyAttribute r = item as ReadOnlyAttribute;
                if (r.IsReadOnly)
                    return true;
            }
            return false;
        }

        private static bool HasRedundantPropertyAttribute(PropertyInfo pi)
        {
            object[] attr = pi.GetCustomAttributes(typeof(RedundantPropertyAttribute), false);
            return (attr.Length > 0);
        }

        private static bool HasRedundantPropertyAttribute(PropertyDescriptor pd)
        {
            foreach (Attribute attr in pd.Attributes)
            {
                if (attr is RedundantPropertyAttribute)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Restores the last state saved.
        /// </summary>
        public void RestoreState()
        {
            if (m_obj == null)
            {
                return;
            }

            // BeginInit and EndInit bracket the whole restore so the object can defer reacting
            // until all values are set.
            ISupportInitialize si = m_obj as ISupportInitialize;
            if (si != null)
            {
                si.BeginInit();
            }

            if (Mode == Modes.UseReflection)
            {
                // Use reflection
                ICustomTypeDescriptor tdp = GetTypeDescriptor();

                PropertyDescriptorCollection pdc = ((tdp != null) ? tdp.GetProperties() : null);

                foreach (PropertyInfo pi in m_obj.GetType().GetProperties())
                {
                    if (StoreProperty(pi))
                    {
                        // Properties that the type descriptor shows as read-only or hidden are
                        // left unchanged, even if writable through reflection.
                        PropertyDescriptor pd = ((pdc == null) ? null : pdc[pi.Name]);
                        if (pd != null)
                        {
                            if ((pd.IsReadOnly == true) || (pd.IsBrowsable == false))
                            {
                                continue;
                            }
                        }

                        // Don't try to overwrite readonly or invisible properties

                        if (LtNestedObjectAttribute.IsLtNestedPropertyUseCache(pi))
                        {
                            // Restore nested
                            object saved;
                            m_saveValues.TryGetValue(pi.Name, out saved);
                            var objState = saved as ObjectState;
                            if (objState == null)
                            {
                                continue;
                            }
                            objState.RestoreState();

                            // The saved object is set back only if the property now holds a
                            // different instance.
                            if (pi.GetValue(m_obj, null) != objState.Object)
                            {
                                pi.SetValue(m_obj, objState.Object, null);
                            }
                        }
                        else if (LTPropertyAttribute.IsLtPropertyUseCache(pi))
                        {
                            // Restore normal property
                            try
                            {
                                // A property whose value could not be read at save time has no
                                // entry and lands here as an error report.
                                pi.SetValue(m_obj, m_saveValues[pi.Name], null);
                            }
                            catch (Exception ex)
                            {
                                StackTrace st = new StackTrace(0);
                                string message = string.Format("RestoreState-Error at property \"{1}\" of object \"{2}\" . StackTrace: {0}", st.ToString(), pi.Name, m_obj.ToString());
                                TraceHelper.TraceAndReportError(message, ex, true, true);
                                TraceHelper.TraceCallStack(null);
                            }
                        }
                    }
                }
            }
            else
            {
                // Use TypeDescriptior
                ICustomTypeDescriptor ctd = this.GetTypeDescriptor();

                if (ctd == null)
                {
                    // This return skips EndInit although BeginInit may already have been called.
                    return;
                }

                foreach (PropertyDescriptor pd in ctd.GetProperties())
                {
                    if (pd.IsReadOnly == false && pd.IsBrowsable && HasRedundantPropertyAttribute(pd) == false)
                    {
                        try
                        {
                            pd.SetValue(m_obj, m_saveValues[pd.Name]);
                        }
                        catch (Exception ex)
                        {
                            StackTrace st = new StackTrace(0);
                            string message = string.Format("RestoreState Error. StackTrace: {0}", st.ToString());
                            TraceHelper.TraceAndReportError(message, ex, true, true);
                            TraceHelper.TraceCallStack(null);
                        }
                    }
                }
            }

            if (si != null)
            {
                si.EndInit();
            }
        }

        /// <summary>
        /// Copies all public properties of the object given to this copy object. Only properties where both objects implements the property are copied.
        /// </summary>
        /// <param name="dst"></param>
        /// <param name="src"></param>
        /// <returns>false, if OK, true, if errors (set breakpoint in code to debug errors).</returns>
        public static bool CopyPublicProperties(object dst, object src)
        {
            return CopyPublicProperties(dst, src, null);
        }

        [DebuggerHidden]
        private static PropertyInfo TryGetProperty(Type t, string name)
        {
            try
            {
                // GetProperty throws on ambiguous names, e.g. a hidden property redeclared in a
                // derived class; such properties are skipped.
                return t.GetProperty(name);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Copies all public properties of the object given to this copy object.Only properties where both objects implements the property are copied.
        /// </summary>
        /// <param name="dst"></param>
        /// <param name="src"></param>
        /// <param name="doCopy">A predicate that allows only specific properties to be copied.</param>
        /// <returns>false, if OK, true, if errors (set breakpoint in code to debug errors).</returns>
        public static bool CopyPublicProperties(object dst, object src, Predicate<PropertyInfo> doCopy)
        {
            // Copies by property name only; types are not checked, so a mismatched type fails at
            // SetValue and is counted as an error.
            if (dst == null)
            {
                throw new ArgumentNullException("dst");
            }
            if (src == null)
            {
                throw new ArgumentNullException("src");
            }

            Type t1 = dst.GetType();

            // Becomes true on the first failed get or set; copying still goes on with the
            // remaining properties.
            bool res = false;
            foreach (PropertyInfo pi1 in src.GetType().GetProperties())
            {
                if (pi1.CanRead)
                {
                    PropertyInfo pi2 = TryGetProperty(t1, pi1.Name);

                    if (!(pi2 == null))
                    {
                        if (pi2.CanWrite)
                        {
                            if (!HasReadOnlyAttribute(pi2))
                            {
                                if (doCopy == null || doCopy(pi1))
                                {
                                    try
                                    {
                                        object val1 = pi1.GetValue(src, null);
                                        pi2.SetValue(dst, val1, null);
                                    }
                                    catch
                                    {
                                        res = true;
                                    }
                                }
                            }
                        }
                    }
                }

            }
            return res;
        }

        /// <summary>
        /// Returns a description of this object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (Mode == Modes.UseReflection)
            {
                // Throws when no object is set; every readable property is listed, not only the
                // saved ones.
                foreach (PropertyInfo pi in m_obj.GetType().GetProperties())
                {
                    if (pi != null)
                    {
                        if (pi.CanRead && pi.GetIndexParameters().Length == 0)
                        {
                            sb.Append(pi.Name);
                            sb.Append(":\t");
                            object value = pi.GetValue(m_obj, null);
                            if (value == null)
                            {
                                value = string.Empty;
                            }
                            sb.AppendLine(value.ToString());
                        }
                    }
                }
            }
            else
            {
                ICustomTypeDescriptor ctd = this.GetTypeDescriptor();
                // Throws here if the object is null or has no type descriptor.
                foreach (PropertyDescriptor pd in ctd.GetProperties())
                {
                    if (pd != null)
                    {
                        sb.Append(pd.DisplayName);
                        sb.Append(":\t");
                        var value = pd.GetValue(Object);
                        if (pd.Converter != null && pd.Converter.CanConvertTo(typeof(string)) == true)
                        {
                            value = pd.Converter.ConvertToString(value);
                        }
                        if (value == null)
                        {
                            value = string.Empty;
                        }
                        sb.AppendLine(value.ToString());
                    }
                }
            }
            return sb.ToString();
        }
    }
}

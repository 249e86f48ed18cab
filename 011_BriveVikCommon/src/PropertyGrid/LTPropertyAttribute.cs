/*
 * Marks properties for the custom property grid with a display name, description, category, sort
 * order, value-caching flag, an optional condition member and an optional callback member that
 * supplies the display name at run time. CheckCondition finds the condition by name on the
 * component's type or its base types, converts its value to an int and maps 0, 1 and 2 to Hide,
 * Show and ReadOnly; a missing member, an exception or an out-of-range value falls back to Show.
 * IsLtProperty tests a PropertyInfo for this attribute or LTPropertyResAttribute.
 * IsLtPropertyUseCache runs that test through a static PropertyAttributeCache, created on first
 * use, which keeps the ten most recent hits and the ten most recent misses in separate lists.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using System.Linq;

using Trace = System.Diagnostics.Trace;

namespace BriveVik.Common.PropertyGrid
{
    public class LTPropertyAttribute : Attribute
    {
        private string m_userDisplayName;
        private string m_userDisplayDescription;
        private string m_category;
        private int m_nOrder;
        private bool m_bCacheValues;
        private string m_condition;
        private string m_callbackUserDisplayName;

        /// <summary>
        /// Created on the first call of IsLtPropertyUseCache and then shared by all callers in the
        /// process.
        /// </summary>
        private static PropertyAttributeCache s_ltPropCache;

        /// <summary>
        /// When true, CheckCondition returns Show without evaluating anything, so every conditioned
        /// property becomes visible and editable.
        /// </summary>
        public static bool CheckConditionOverride;

        /// <summary>
        /// The numbers are what a condition member must return: 0 hides the property, 1 shows it
        /// and 2 shows it read-only. CheckCondition rejects any value outside 0..2.
        /// </summary>
        public enum PropertyStates
        {
            Show = (1),
            ReadOnly = (2),
            Hide = (0)
        }

        #region Constructors

        public LTPropertyAttribute()
        {
        }

        /// <summary>
        /// With only a name given, the description repeats the name.
        /// </summary>
        public LTPropertyAttribute(string sName)
        {
            m_userDisplayName = sName;
            m_userDisplayDescription = sName;
        }

        public LTPropertyAttribute(string sName, string sDescription)
        {
            m_userDisplayName = sName;
            m_userDisplayDescription = sDescription;
        }

        public LTPropertyAttribute(string sName, string sDescription, string category)
            : this(sName, sDescription)
        {
            m_category = category;
        }

        /// <summary>
        /// condition names an instance property or parameterless method on the component;
        /// CheckCondition evaluates it.
        /// </summary>
        public LTPropertyAttribute(string sName, string sDescription, string category,
            string condition)
            : this(sName, sDescription, category)
        {
            m_condition = condition;
        }

        #endregion Constructors

        public string UserDisplayName
        {
            get { return m_userDisplayName; }
            set { m_userDisplayName = value; }
        }

        /// <summary>
        /// Virtual so that LTPropertyResAttribute can treat UserDisplayName as a resource key
        /// resolved against the component type; this base version ignores componentType.
        /// </summary>
        public virtual string GetUserDisplayName(Type componentType)
        {
            return UserDisplayName;
        }

        public string UserDisplayDescription
        {
            get { return m_userDisplayDescription; }
            set { m_userDisplayDescription = value; }
        }

        public virtual string GetUserDisplayDescription(Type componentType)
        {
            return UserDisplayDescription;
        }

        public virtual string Category
        {
            get { return m_category; }
            set { m_category = value; }
        }

        public int Order
        {
            get { return m_nOrder; }
            set { m_nOrder = value; }
        }

        public bool CacheValues
        {
            get { return m_bCacheValues; }
            set { m_bCacheValues = value; }
        }


        public string Condition
        {
            get { return m_condition; }
            set { m_condition = value; }
        }

        /// <summary>
        /// Name of an instance property on the component whose string value replaces
        /// UserDisplayName when RealizeCallbackUserDisplayName runs.
        /// </summary>
        public string CallbackUserDisplayName
        {
            get { return m_callbackUserDisplayName; }
            set { m_callbackUserDisplayName = value; }
        }


        /// <summary>
        /// Looks the callback up by name, public first and then non-public, from the component's
        /// runtime type up through its base types until one declares it. A null or non-string value
        /// leaves UserDisplayName unchanged. A found name is written into this attribute object, so
        /// it stays there for later reads. Reflection and getter exceptions are traced and
        /// swallowed.
        /// </summary>
        public void RealizeCallbackUserDisplayName(object component)
        {
            if (component == null)
                return;
            if (String.IsNullOrEmpty(CallbackUserDisplayName))
                return;
            try
            {
                PropertyInfo pi = null;
                for (Type t = component.GetType();
                    pi == null && t != null;
                    t = t.BaseType)
                {
                    pi = t.GetProperty(CallbackUserDisplayName, BindingFlags.Instance | BindingFlags.Public);
                    if (pi == null)
                        pi = t.GetProperty(CallbackUserDisplayName, BindingFlags.Instance | BindingFlags.NonPublic);

                    if (t == t.BaseType)
                        break;
                } // for
                // No type in the chain declares the member: trace a warning and keep the declared
                // name.
                if (pi == null)
                {
                    string sWarning = String.Format("Die Property-CallbackUserDisplay-Funktion \"{0}\" für das Objekt {1} (Typ;{2}) konnte nicht abgerufen werden.",
                        CallbackUserDisplayName, component, component.GetType());
                    Trace.TraceWarning(sWarning);
                    return;
                }

                string sDisplayName = pi.GetValue(component, null) as string;
                if (sDisplayName != null)
                    UserDisplayName = sDisplayName;
            }
            catch (Exception ex)
            {
                Logging.TraceHelper.TraceError(ex, true);
            }
        }

        /// <summary>
        /// Returns true if the property carries LTPropertyAttribute or LTPropertyResAttribute,
        /// inherited attributes included; a null property gives false.
        /// </summary>
        public static bool IsLtProperty(PropertyInfo pi)
        {
            if (pi == null)
            {
                return false;
            }
            object[] attribs = pi.GetCustomAttributes(typeof(LTPropertyAttribute), true);
            if (attribs != null && attribs.Length > 0)
                return true;

            attribs = pi.GetCustomAttributes(typeof(LTPropertyResAttribute), true);
            if (attribs != null && attribs.Length > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Type.GetProperty(name) finds only public properties and throws AmbiguousMatchException
        /// when several match; a missing property gives false.
        /// </summary>
        public static bool IsLtProperty(Type t, string name)
        {
            PropertyInfo prop = t.GetProperty(name);
            return prop != null && IsLtProperty(prop);
        }

        public static bool IsLtProperty(object obj, string name)
        {
            return IsLtProperty(obj.GetType(), name);
        }

        /// <summary>
        /// Gives the same answer as IsLtProperty(PropertyInfo) but through the shared cache. For
        /// example, asking twice about the same PropertyInfo runs the reflection check only once,
        /// as long as the entry is still among the ten newest of its list.
        /// </summary>
        public static bool IsLtPropertyUseCache(PropertyInfo pi)
        {
            if (s_ltPropCache == null)
                s_ltPropCache = new PropertyAttributeCache(IsLtProperty);
            return s_ltPropCache.Check(pi);
        }


        /// <summary>
        /// A property is tried before a method, and Convert.ToInt32 turns the member's value into
        /// the state. For example, a bool condition gives 0 (Hide) for false and 1 (Show) for true,
        /// and a member returning 2 makes the property ReadOnly. A member returning 3 logs a
        /// warning and gives Show.
        /// </summary>
        internal static PropertyStates CheckCondition(string condition, object component)
        {
            if (component == null)
                return PropertyStates.Show;
            if (String.IsNullOrEmpty(condition))
                return PropertyStates.Show;
            if (CheckConditionOverride)
                return PropertyStates.Show;
            try
            {
                PropertyInfo pi = null;
                MethodInfo mi = null;
                // The search stops at the first type in the hierarchy that declares a matching
                // property or method. On one type, a property takes precedence over a method.
                for (Type t = component.GetType();
                    pi == null && mi == null && t != null;
                    t = t.BaseType)
                {
                    pi = t.GetProperty(condition, BindingFlags.Instance | BindingFlags.Public);
                    if (pi == null)
                        pi = t.GetProperty(condition, BindingFlags.Instance | BindingFlags.NonPublic);
                    if (pi == null)
                    {
                        mi = t.GetMethod(condition);
                        if (mi == null)
                            mi = t.GetMethod(condition, BindingFlags.Instance | BindingFlags.NonPublic);
                    }
                    if (t == t.BaseType)
                        break;
                } // for
                if (pi == null && mi == null)
                {
                    string sWarning = String.Format("Die Property-Condition \"{0}\" für das Objekt {1} (Typ;{2}) konnte nicht abgerufen werden.",
                        condition, component, component.GetType());
                    // A missing member asserts and traces, but the property is still shown.
                    Logging.TraceHelper.Assert(false, sWarning, false);
                    Trace.TraceWarning(sWarning);
                    return PropertyStates.Show;
                }
                int nShow = 0;
                if (pi != null)
                    nShow = Convert.ToInt32(pi.GetValue(component, null));
                else
                    nShow = Convert.ToInt32(mi.Invoke(component, null));

                // Out-of-range values such as -1 or 3 are never cast, so no undefined
                // PropertyStates value is returned.
                if (nShow < 0 || nShow > 2)
                {
                    string sFailure = String.Format("Die Condition \"{0}\" für das Objekt {1} (Typ;{2}) lieferte einen ungültigen Wert: {3}.",
                        condition, component, component.GetType(), nShow);
                    Trace.TraceWarning(sFailure);
                    return PropertyStates.Show;
                }

                PropertyStates propState = (PropertyStates)nShow;
                return propState;
            }
            catch (Exception ex)
            {
                // Exceptions from the getter, from the invoked method or from Convert.ToInt32 (for
                // example on a non-numeric string) are logged and end in Show.
                Logging.TraceHelper.TraceError(ex, true);
                return PropertyStates.Show;
            }
        }


        /// <summary>
        /// A null attribute or component gives Show. An attribute without a Condition also gives
        /// Show, through the inner overload.
        /// </summary>
        public static PropertyStates CheckCondition(LTPropertyAttribute prop, object component)
        {
            if (prop == null || component == null)
                return PropertyStates.Show;

            return CheckCondition(prop.Condition, component);
        }

    }

    /// <summary>
    /// Keeps two bounded lists, newest entry first, of PropertyInfo objects for which the check
    /// delegate returned true or false. Contains scans a list linearly, which stays short at this
    /// size.
    /// </summary>
    internal class PropertyAttributeCache
    {
        private PropertyInfoCheck m_pic;
        private LinkedList<PropertyInfo> lastFoundLtProperties = new LinkedList<PropertyInfo>();
        private LinkedList<PropertyInfo> lastFoundNonLtProperties = new LinkedList<PropertyInfo>();
        /// <summary>
        /// Maximum length of each of the two lists.
        /// </summary>
        private int lastFoundLtPropertiesCacheSize = 10;

        public delegate bool PropertyInfoCheck(PropertyInfo pi);

        public PropertyAttributeCache(PropertyInfoCheck pic)
        {
            if (pic == null)
                throw new ArgumentNullException("pic");
            m_pic = pic;
        }

        /// <summary>
        /// A hit is answered without moving the entry, so eviction drops the oldest inserted entry,
        /// not the least recently used one. For example, after eleven distinct positive properties
        /// are checked in turn, the first one has fallen off, and checking it again calls the
        /// delegate.
        /// </summary>
        public bool Check(PropertyInfo pi)
        {
            if (lastFoundLtProperties.Contains(pi))
                return true;
            if (lastFoundNonLtProperties.Contains(pi))
                return false;

            bool result = m_pic(pi);
            if (result)
            {
                lastFoundLtProperties.AddFirst(pi);
                if (lastFoundLtProperties.Count > lastFoundLtPropertiesCacheSize)
                    lastFoundLtProperties.RemoveLast();
                return true;
            }
            else
            {
                lastFoundNonLtProperties.AddFirst(pi);
                if (lastFoundNonLtProperties.Count > lastFoundLtPropertiesCacheSize)
                    lastFoundNonLtProperties.RemoveLast();
                return false;
            }
        }


    }

}

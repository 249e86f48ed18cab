/*
 * A type description provider attached to a type through Register. It wraps the provider that was
 * in effect before it and returns LtPropertySpecTypeDescriptor instances built on that provider's
 * descriptors. A static dictionary records the registered types, so a second Register for the same
 * type only traces a warning and adds no further provider. DisableLtProperties is a process-wide
 * switch that the descriptor reads to return the unfiltered property list.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using BriveVik.Common.TypeEditors;
using System.Security;
using BriveVik.Common.Utilities;
using System.Diagnostics;

namespace BriveVik.Common.PropertyGrid
{
    public class LtPropertySpecTypeDescriptionProvider : TypeDescriptionProvider, IPropertyDescriptorCache
    {
        protected TypeDescriptionProvider _baseProvider;
        protected PropertyDescriptorCollection _propCache = null;


        private static Dictionary<Type, bool> s_registeredTypes = new Dictionary<Type, bool>(1737);

        static LtPropertySpecTypeDescriptionProvider()
        {
        }


        public LtPropertySpecTypeDescriptionProvider()
        {
        }

        /// <summary>
        /// Takes the type's current provider before Register adds this one, so calls go on to the
        /// earlier provider and not back to this one.
        /// </summary>
        public LtPropertySpecTypeDescriptionProvider(Type t)
        {
            _baseProvider = TypeDescriptor.GetProvider(t);
        }

        /// <summary>
        /// Needs _baseProvider, which only the Type constructor sets.
        /// </summary>
        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            LtPropertySpecTypeDescriptor psTd = new
                LtPropertySpecTypeDescriptor(this,
                _baseProvider.GetTypeDescriptor(objectType, instance), objectType);
            return psTd;
        }

        public static void Register(Type t)
        {
            if (IsRegistered(t))
            {
                Trace.TraceWarning(
                    String.Format(
                    "Für den Typ {0} wurde mehrfach " +
                    "LtPropertySpecTypeDescriptionProvider.Register aufgerufen. " +
                    "Zweite Registrierung wird ignoriert.", t));
                return;
            }
            TypeDescriptor.AddProvider(new LtPropertySpecTypeDescriptionProvider(t), t);
            s_registeredTypes.Add(t, true);
        }

        /// <summary>
        /// Only types registered through Register are counted; providers added any other way are
        /// not seen here.
        /// </summary>
        public static bool IsRegistered(Type t)
        {
            return s_registeredTypes.ContainsKey(t);
        }

        protected internal TypeDescriptionProvider GetBaseProvider()
        {
            return _baseProvider;
        }

        public static bool DisableLtProperties
        {
            get;
            set;
        }

        #region IPropertyDescriptorCache Member

        PropertyDescriptorCollection IPropertyDescriptorCache.GetCache()
        {
            return _propCache;
        }

        #endregion
    }
}

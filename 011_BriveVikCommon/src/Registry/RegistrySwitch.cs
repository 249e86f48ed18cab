/*
 * Holds a setting of any type T that is stored as a string in a Registry at a path and name and
 * converted with a TypeConverter in the invariant culture. The first read of Value, under a lock,
 * loads and converts the stored string; a missing entry or any exception gives DefaultValue. Save
 * stores the converted value, or null when it equals the default. Reset clears the entry and
 * reloads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace BriveVik.Common.Registry
{
    using TypeConverter = System.ComponentModel.TypeConverter;
    public class RegistrySwitch<T>
    {
        private readonly object _lock = new object();

        #region ctor
        public RegistrySwitch(string path, string name, T defaultValue, TypeConverter converter, Registry registry)
        {
            // The converter is required because both Read and Save depend on it.
            if (converter == null) throw new ArgumentNullException("converter");
            _TypeConverter = converter;

            this.Path = path;
            this.Name = name;
            this.DefaultValue = defaultValue;
            _Registry = registry;
        }
        #endregion

        #region Members
        private Registry _Registry;
        protected TypeConverter _TypeConverter;
        private bool _Initialized;
        #endregion

        #region Properties
        public string Path
        {
            get;
            protected set;
        }
        public string Name
        {
            get;
            protected set;
        }
        public T DefaultValue
        {
            get;
            protected set;
        }

        protected T _Value;
        public T Value
        {
            get 
            {
                lock (_lock)
                {
                    if (!_Initialized)
                    {
                        // The flag is set before Read, and Read assigns through the setter, which
                        // re-enters the lock on the same thread.
                        _Initialized = true;
                        Read();
                    }
                    return _Value;
                }
            }
            set 
            { 
                lock (_lock)
                {
                    _Value = value;
                    _Initialized = true;
                }
            }
        }
        #endregion

        #region Methods
        protected void Read()
        {
            try
            {
                // A null default tells a missing entry apart from a stored empty string; an empty
                // string is passed to the converter.
                string s = _Registry.ReadValue(Path, Name, (string)null);
                if (s == null)
                {
                    Value = DefaultValue;
                }
                else
                {
                    // Invariant parsing matches ConvertToInvariantString in Save. Example with
                    // EnumConverter: a stored "Info" becomes TraceLevel.Info, while "Foo" throws
                    // and falls back to DefaultValue.
                    Value = (T)_TypeConverter.ConvertFromInvariantString(s);
                }
            }
            catch(Exception ex)
            {
                Value = DefaultValue;
                System.Diagnostics.Trace.TraceError("RegistrySwitch.Read: path: {0}, name: {1}: {2}", Path, Name, ex);
            }
        }

        public void Save()
        {
            // A value equal to the default under EqualityComparer<T>.Default is written as null,
            // the same write that ResetValue makes, so only values that differ from the default
            // stay stored.
            if(EqualityComparer<T>.Default.Equals(Value,DefaultValue))
            {
                _Registry.WriteValue(Path, Name, (string)null);
                return;
            }
            string s = _TypeConverter.ConvertToInvariantString(Value);
            _Registry.WriteValue(Path, Name, s);
        }

        public void Reset()
        {
            _Registry.ResetValue(Path, Name);
            Read();
        }

        public bool IsValueUserSet
        {
            get
            {
                return _Registry.IsValueUserSet(Path, Name);
            }
        }
        #endregion

    }
}

/*
 * Loads a string setting from a Registry at a path and name on first use, with a default, and
 * writes or resets it. The first get of Value loads it under a lock; a set before that marks it
 * loaded and skips the store. Save writes Value unchanged; Reset clears the entry and reloads.
 */
using System;
using System.Diagnostics;

namespace BriveVik.Common.Registry
{
    public class StringRegistrySwitch
    {
        private readonly object _lock = new object();

        #region ctor
        public StringRegistrySwitch(string path, string name, string defaultValue, Registry registry)
        {
            this.Path = path;
            this.Name = name;
            this.DefaultValue = defaultValue;
            _Registry = registry;
        }
        #endregion

        #region Members
        private Registry _Registry;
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
        public string DefaultValue
        {
            get;
            protected set;
        }

        protected string _Value;
        public string Value
        {
            get 
            {
                lock (_lock)
                {
                    if (!_Initialized)
                    {
                        _Initialized = true;
                        // Read goes through the setter, which takes the same lock again; this
                        // works because the lock is re-entrant on the owning thread.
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
                // DefaultValue is handed to the provider as its fallback; the catch covers only
                // exceptions.
                Value = _Registry.ReadValue(Path, Name, DefaultValue);
            }
            catch (Exception ex)
            {
                Value = DefaultValue;
                System.Diagnostics.Trace.TraceError("RegistrySwitch.Read: path: {0}, name: {1}: {2}", Path, Name, ex);
            }
        }

        public void Save()
        {
            // Value is passed unchanged, so a null value makes the same null write that ResetValue
            // performs.
            _Registry.WriteValue(Path, Name, Value);
        }

        public void Reset()
        {
            _Registry.ResetValue(Path, Name);
            // Reloads so Value reflects what the provider returns after the entry was cleared.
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

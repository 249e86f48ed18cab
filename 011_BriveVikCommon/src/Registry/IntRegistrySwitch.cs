/*
 * Loads an integer setting from a Registry at a path and name on first use, with a default, and
 * writes or resets it. The first get of Value loads it from the store under a lock. Setting Value
 * before that marks the switch initialized, so no load happens. Save writes the current value;
 * Reset clears the stored entry and reloads.
 */
using System;
using System.Diagnostics;

namespace BriveVik.Common.Registry
{
    public class IntRegistrySwitch
    {
        private readonly object _lock = new object();

        #region ctor
        public IntRegistrySwitch(string path, string name, int defaultValue, Registry registry)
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
        public int DefaultValue
        {
            get;
            protected set;
        }

        protected int _Value;
        public int Value
        {
            get 
            {
                lock (_lock)
                {
                    if (!_Initialized)
                    {
                        _Initialized = true;
                        // Read assigns through the setter, which re-enters the same lock on this
                        // thread; Monitor allows that.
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
                // The Registry int overload returns DefaultValue itself when the stored text is
                // not a valid XML integer, e.g. "12a".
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
            // Reading Value here first loads the stored value if nothing was read or set yet.
            _Registry.WriteValue(Path, Name, Value);
        }

        public void Reset()
        {
            _Registry.ResetValue(Path, Name);
            // Read reloads after the entry was cleared, so Value reflects what the provider now
            // returns for it.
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

/*
 * Loads a boolean setting from a Registry at a given path and name on first use, with a fallback
 * default, and lets callers write or reset it. The first read of Value, under a lock, loads the
 * stored value and then calls the optional initialized callback. Save writes the current value and
 * calls the saved callback. Reset clears the stored entry, calls the reset callback and then
 * reloads.
 */
using System;
using System.Diagnostics;

namespace BriveVik.Common.Registry
{
    public class BoolRegistrySwitch
    {
        private readonly object _lock = new object();

        #region ctor
        /// <summary>
        /// All three callbacks are optional and receive this switch and the value at that moment.
        /// </summary>
        public BoolRegistrySwitch(string path, string name, bool defaultValue, Registry registry, Action<BoolRegistrySwitch, bool> valueInitialized = null, Action<BoolRegistrySwitch, bool> valueSaved = null, Action<BoolRegistrySwitch, bool> valueReset = null)
        {
            this.Path = path;
            this.Name = name;
            this.DefaultValue = defaultValue;
            _Registry = registry;
            _ValueInitialized = valueInitialized;
            _ValueSaved = valueSaved;
            _ValueReset = valueReset;
        }
        #endregion

        #region Members
        private Registry _Registry;
        private Action<BoolRegistrySwitch, bool> _ValueInitialized;
        private Action<BoolRegistrySwitch, bool> _ValueSaved;
        private Action<BoolRegistrySwitch, bool> _ValueReset;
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
        public bool DefaultValue
        {
            get;
            protected set;
        }

        protected bool _Value;
        public bool Value 
        {
            get 
            {
                lock (_lock)
                {
                    // _Initialized is set before Read, and Read assigns through the Value setter,
                    // which takes the same lock again. Monitor locks are re-entrant, so the nested
                    // lock on the same thread does not block.
                    if (!_Initialized)
                    {
                        _Initialized = true;
                        Read();
                        try
                        {
                            // An exception from the callback is discarded, so it cannot keep the
                            // loaded value from being returned.
                            _ValueInitialized?.Invoke(this, _Value);
                        }
                        catch
                        {

                        }

                    }
                    return _Value;
                }
            }
            set 
            { 
                // The setter takes the lock and marks the switch initialized, so a value set
                // before first read is never overwritten from the store.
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
                // The Registry bool overload already falls back to DefaultValue when the stored
                // text cannot be converted; this catch covers any other exception.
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
            _Registry.WriteValue(Path, Name, Value);
            _ValueSaved?.Invoke(this, Value);
        }

        public void Reset()
        {
            _Registry.ResetValue(Path, Name);
            // The callback runs before Read. If Value was already loaded, it receives the value
            // from before the reset. If Value was never read, the getter loads it now, after the
            // entry was cleared.
            _ValueReset?.Invoke(this, Value);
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

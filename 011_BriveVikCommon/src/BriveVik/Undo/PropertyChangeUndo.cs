using System;

namespace BriveVik.Undo
{
    /// <summary>
    /// Stores an object, a property name and old and new values, and writes them back by
    /// reflection.
    /// </summary>
    public class PropertyChangeUndo : IUndo, IDisposable
	{
		private object m_object;
		private string m_property;
		private object m_oldValue;
		private object m_newValue;
        private Type m_interfaceType;

		public PropertyChangeUndo()
		{
		}

		public PropertyChangeUndo(object obj, string property, object oldVal, object newVal)
		{
			this.Object = obj;
			this.Property = property;
			// With InterfaceType set, the property is looked up on that interface, so same-named
			// members on other interfaces are not hit.
			this.NewValue = newVal;
			this.OldValue = oldVal;
		}

        public PropertyChangeUndo(object obj, Type tInterface, string property, object oldVal, object newVal)
            : this(obj, property, oldVal, newVal)
        {
            this.InterfaceType = tInterface;
        }

		public virtual object Object
		{
			set
			{
				m_object = value;
			}
			get
			{
				return m_object;
			}
		}

		/// <summary>
		/// Name der Property, die geändert wurde.
		/// </summary>
		public string Property
		{
			set 
			{
				m_property=value;
			}
			get 
			{ 
				return m_property;
			}
		}
		public object OldValue
		{
			set 
			{
				m_oldValue=value;
			}
			get 
			{
				return m_oldValue;
			}
		}
		public object NewValue
		{
			set 
			{
				m_newValue=value;
			}
			get 
			{
				return m_newValue;
			}
		}
        /// <summary>
        /// Manchmal ist es nötig, dass die Eigenschaft nur des Interfaces
        /// verwendet wird, z.B. wenn dasselbe Object mehrere Interfaces
        /// implementiert, die beide Eigenschaften mehrfachübergreifenden
        /// Namens (also z.B. beide haben eine Property "Name") aufweisen.
        /// 
        /// InterfaceType wird dann auf den gewünschten Interfacetyp gesetzt.
        /// </summary>
        public Type InterfaceType
        {
            get
            {
                return m_interfaceType;
            }
            set
            {
                m_interfaceType = value;
            }
        }
        private Type GetObjectType()
        {
            if (InterfaceType != null)
            {
                return InterfaceType;
            }
            // Object must not be null here; DoUndo and DoRedo check that first.
            return Object.GetType();
        }

        public void DoUndo()
        {
            if (Object == null)
			{
                throw new Exception("Undo-Object not set.");
            }
            Type t = GetObjectType();
			
			// Klassentyp und Property-Namen verwenden, um das Property zu holen.
			System.Reflection.PropertyInfo pi = t.GetProperty(m_property, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
			if (pi == null)
			{
				// don't ignore non-public properties
				pi = t.GetProperty(m_property, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			}
			if (pi == null)
			{
				throw new Exception(string.Format("Undo-Object ({0}, Typ {1}) hat gespeicherte Property \"{2}\" nicht.", Object.ToString(), t.ToString(), m_property));
			}

			// readonly-Properties dürfen nicht geändert werden (denk an AssociatedCollection1 etc);
			if (!pi.CanWrite) return;

            try
            {
                // set-Methode vorhanden?
                pi.SetValue(Object, m_oldValue, null);
            }
            catch (Exception ex)
            {
				// The error is logged before the wrapped exception is thrown; the original stays
				// as InnerException.
				BriveVik.Common.Logging.TraceHelper.TraceError(ex, true); 
                throw new System.Exception(
                    string.Format("Undo-Operation (Setzen der Property {2} auf Objekt {0}, Typ={1}, auf Wert {3}) konnte nicht durchgeführt werden.", 
                                  Object.ToString(), t.ToString(), m_property, (m_oldValue == null ? "null" : m_oldValue.ToString())), ex);
            }
        }

        /// <summary>
        /// DoRedo: Setzt die Property wieder auf NewValue.
        /// </summary>
        public void DoRedo()
        {
            if (Object == null)
            {
                throw new Exception("Undo-Object not set.");
            }
            Type t = GetObjectType();

            // Klassentyp und Property-Namen verwenden, um das Property zu holen.
            System.Reflection.PropertyInfo pi = t.GetProperty(m_property, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
			if (pi == null)
			{
				// don't ignore non-public properties
				pi = t.GetProperty(m_property, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			}
			if (pi == null)
			{
				throw new Exception(string.Format("Undo-Object ({0}, Typ {1}) hat gespeicherte Property \"{2}\" nicht.", Object.ToString(), t.ToString(), m_property));
			}

			// readonly-Properties dürfen nicht geändert werden (denk an AssociatedCollection1 etc);
			if (!pi.CanWrite) return;

			try
			{
				// set-Methode vorhanden?
				pi.SetValue(Object, m_newValue, null);
			}
			catch (Exception ex)
			{
				BriveVik.Common.Logging.TraceHelper.TraceError(ex, true);
				throw new System.Exception(
					string.Format("Redo-Operation (Setzen der Property {2} auf Objekt {0}, Typ={1}, auf Wert {3}) konnte nicht durchgeführt werden.",
								  Object.ToString(), t.ToString(), m_property, (m_newValue == null ? "null" : m_newValue.ToString())), ex);
			}
        }


		#region IDisposable Member
        /// <summary>
        /// Dispose: Alle Objektreferenzen vernichten, damit der Garbage-Collector in den Genuß kommt,
        /// diesen Haufen Müll rauszuschmeissen.
        /// </summary>
		public void Dispose()
		{
			m_newValue = null;
			m_object = null;
			m_oldValue = null;
			m_property = null;
            m_interfaceType = null;
		}
		#endregion

    }
}

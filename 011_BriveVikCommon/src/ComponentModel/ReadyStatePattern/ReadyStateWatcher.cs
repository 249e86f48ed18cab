/*
 * Reports whether a chosen set of properties on OuterObject is ready. Every value must be
 * non-null, and values that implement IReadyState must also report Ready.
 * InformInnerPropertyChanged re-reads the properties, re-subscribes to the ReadyStateChanged
 * events of the current values, and calls ReadyStateChangedFunc only when readiness flips. Inner
 * events lead back into the same method.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BriveVik.Common.ComponentModel.ReadyStatePattern
{
	/// <summary>
	/// Erlaubt, die Eigenschaften eines beliebigen Objekts, 
	/// das die Schnittstelle IReadyState implementiert, 
	/// auf Ready-Status zu überwachen
	/// </summary>
	public class ReadyStateWatcher
	{
		public ReadyStateWatcher()
		{
		}

		public ReadyStateWatcher(IReadyState outerObject, Action readyStateChangedFunc)
		{
			this.OuterObject = outerObject;
			this.ReadyStateChangedFunc = readyStateChangedFunc;
		}

		private IReadyState m_component;

		public IReadyState OuterObject
		{
			get
			{
				return m_component;
			}
			set
			{
				m_component = value;
				// Takes the current readiness as the baseline without raising the callback;
				// registered properties must already be readable on the new value.
				m_lastReady = IsReady();
			}
		}

		private Action m_readyStateChangedFunc;
		public Action ReadyStateChangedFunc
		{
			get
			{
				return m_readyStateChangedFunc;
			}
			set
			{
				m_readyStateChangedFunc = value;
			}
		}

		private bool m_lastReady;

		public void AddProperty(object component, string propertyName)
		{
			if (component == null)
			{
				throw new ArgumentNullException("component");
			}
			if (propertyName == null)
			{
				throw new ArgumentNullException("propertyName");
			}

			PropertyInfo pi = component.GetType().GetProperty(propertyName);
			if (pi == null)
			{
				throw new ArgumentException(string.Format("31249063: component '{0}' enthält Property '{1}' nicht.", component.ToString(), propertyName));
			}
			AddProperty(pi);
		}

		/// <summary>
		/// Not checked against the component type, and not reflected in the cached baseline until
		/// the next InformInnerPropertyChanged.
		/// </summary>
		public void AddProperty(PropertyInfo pd)
		{
			m_requiredSetProperties.Add(pd);
		}

		List<PropertyInfo> m_requiredSetProperties = new List<PropertyInfo>();
		List<IReadyState> m_listenedReadyStateObjects = new List<IReadyState>();

		/// <summary>
		/// Only called from InformInnerPropertyChanged, so no inner events are heard until that
		/// method has run once.
		/// </summary>
		private void ListenToReadyStates()
		{
			foreach (PropertyInfo prop in m_requiredSetProperties)
			{
				var o = prop.GetValue(m_component, null);
				var rs = o as IReadyState;
				if (rs != null)
				{
					m_listenedReadyStateObjects.Add(rs);
					rs.ReadyStateChanged += this.InnerObjectReadyStateChanged;
				}
			}
		}

		private void UnlistenToReadyStates()
		{

			foreach (IReadyState item in this.m_listenedReadyStateObjects)
			{
				item.ReadyStateChanged -= this.InnerObjectReadyStateChanged;
			}
			this.m_listenedReadyStateObjects.Clear();
		}

		private void InnerObjectReadyStateChanged(object sender, EventArgs e)
		{
			InformInnerPropertyChanged();
		}

		public void InformInnerPropertyChanged()
		{
			// Unsubscribing first drops objects that were replaced in the properties and avoids
			// adding the same handler twice.
			UnlistenToReadyStates();
			ListenToReadyStates();
			bool ready = IsReady();
			if (ready != m_lastReady)
			{
				RaiseReadyStateChanged();
			}
			m_lastReady = ready;
		}

		private void RaiseReadyStateChanged()
		{
			if (this.m_readyStateChangedFunc != null)
			{
				m_readyStateChangedFunc();
			}
		}

		/// <summary>
		/// With no properties registered the result is true.
		/// </summary>
		public bool IsReady()
		{
			foreach (PropertyInfo prop in m_requiredSetProperties)
			{
				object val = prop.GetValue(m_component, null);
				if (val == null)
				{
					return false;
				}
				else
				{
					IReadyState rs = val as IReadyState;
					if (rs != null)
					{
						if (!rs.Ready)
						{
							return false;
						}
					}
				}
			}
			return true;
		}

	}
}

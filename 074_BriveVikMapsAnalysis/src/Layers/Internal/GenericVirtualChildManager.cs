/*
 * Creates GenericAnalysisLayerElement children on demand for a host layer, keyed by the object IDs
 * of the assigned point analysis. Elements are cached by key, so each key yields one element. When
 * the host is a WindowlessContainer, each new element is also added as its child. Lookups return
 * nothing until Layer and Punktanalyse are both set. Clear marks cached elements deleted and
 * empties both the cache and the container.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Collections.Generic;
using System.ComponentModel;


namespace BriveVik.Maps.Analysis.Layers.Internal
{
	public class GenericVirtualChildManager:IVirtualChildProvidingLayer, ILTHasVirtualChilds
	{
		public GenericVirtualChildManager()
		{
			SupressAddChildEvents = true;
		}

		private ILayerBoundPointAnalysis m_punktanalyse;
		[DefaultValue(true)]
		public bool SupressAddChildEvents
		{
			get ;set;
		}

		private IGenericAnalysisLayerElementHost m_layer;

		public ILayerBoundPointAnalysis Punktanalyse
		{
			get
			{
				return m_punktanalyse;
			}
			set
			{
				m_punktanalyse = value;
			}
		}

		public IGenericAnalysisLayerElementHost Layer
		{
			get
			{ 
				return m_layer;
			}
			set
			{
				m_layer = value; 
			}
		}

		private WindowlessContainer WindowlessContainer
		{
			get
			{
				return Layer as WindowlessContainer;
			}
		}

		/// <summary>
		/// Cache of generated elements by key; IsVChildGenerated checks only this cache, not the
		/// analysis.
		/// </summary>
		private Dictionary<object, GenericAnalysisLayerElement> m_existingElements 
			= new Dictionary<object,GenericAnalysisLayerElement>();


		private bool Ready
		{
			get
			{
				return Layer != null && Punktanalyse != null;
			}
		}

		#region IVirtualChildProvidingLayer Members

		public void Clear()
		{
			foreach (var item in m_existingElements.Values)
			{
				item.Deleted = true;
			}
			if(WindowlessContainer != null)
				WindowlessContainer.Childs.Clear();
			m_existingElements.Clear();
		}

		/// <summary>
		/// A position is turned into an object ID by the analysis and then goes through the key
		/// lookup; a null ID yields null.
		/// </summary>
		public IVirtualChild GetVChild(int index)
		{
			if (!Ready)
				return null;
			object id = Punktanalyse.ObjectID(index);
			if (id != null)
				return GetVChild(id);
			else
				return null;
		}

		public IVirtualChild GetVChild(object key)
		{
			if (!Ready)
				return null;
			GenericAnalysisLayerElement res ;
			if (m_existingElements.TryGetValue(key, out res))
				return res;

				res = new GenericAnalysisLayerElement(Layer, key);
				m_existingElements[key] = res;
				if (WindowlessContainer != null)
				{
					// With suppression on, the container and the new element stay in init mode
					// with changed events suspended during AddChild; the finally block ends both
					// and resumes events even if AddChild throws.
					if (SupressAddChildEvents)
					{
						WindowlessContainer.BeginInit();
						res.BeginInit();
						res.SuspendChangedEvent();
					}
					try
					{
						WindowlessContainer.AddChild(res);
					}
					finally
					{
						if (SupressAddChildEvents)
						{
							WindowlessContainer.EndInit();
							res.EndInit();
							res.ResumeChangedEvent();
						}
					}
				}
			return res ;
		}

		

		public int VChildCount
		{
			get
			{
				// The count comes from the analysis, so it includes keys never generated; it needs
				// only Punktanalyse.
				if (Punktanalyse == null)
					return 0;
				else
					return Punktanalyse.ObjectCount;
			}
		}

		public bool ContainsVChild(object key)
		{
			if (!Ready)
				return false;

			return (Punktanalyse.ObjectIndex(key) >= 0);
		}

		public bool IsVChildGenerated(object key)
		{
			GenericAnalysisLayerElement ge;
			return m_existingElements.TryGetValue(key, out ge);
		}

		#endregion

		#region ILHasVirtualChilds Members

		public bool HasVirtualChilds
		{
			get { return VChildCount > 0; }
		}

		#endregion
	}
}

/*
 * Holds a view manager's views, accepting only IView items and giving typed access by index, name
 * and enumeration. Each added view that implements IViewManagerProperty gets the owning
 * ViewManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common.Views;

namespace BriveVik.Easymap.App.DataManager
{
	public class ViewCollection : LTComponentCollection, IEnumerable<IView>
	{
		public ViewCollection(ViewManager container)
			: base(container)
		{
		}

		new public IView this[int i]
		{
			get
			{
				return (IView)base[i];
			}
		}
		new public IView this[string Name]
		{
			get
			{
				return (IView)base[Name];
			}
		}

		public void Add(IView node)
		{
			if (node == null)
			{
				return;
			}

			Add((ILTComponent)node);

		}

		#region IEnumerable<IView> Members

		new public IEnumerator<IView> GetEnumerator()
		{
			foreach (IView o in m_liste)
			{
				yield return o;
			}
		}

		#endregion

		/// <summary>
		/// Anything that is not an IView throws InvalidOperationException; Add(IView) drops null
		/// before reaching here.
		/// </summary>
		public override void Add(ILTComponent node)
		{
			if (!(node is IView))
			{
				throw new InvalidOperationException();
			}
			base.Add(node);

			if (node is IViewManagerProperty)
			{
				((IViewManagerProperty)node).ViewManager = (ViewManager)m_Container;
			}
		}
	}
}

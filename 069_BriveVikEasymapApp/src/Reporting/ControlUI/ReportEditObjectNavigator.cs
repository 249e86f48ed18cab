/*
 * Wraps another navigator and limits typed searches to components inside one container. Named
 * lookups pass straight through to the inner navigator. The constructor rejects a null inner
 * navigator, but the root container may be null, which turns off the filtering.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Reporting.ControlUI
{
	/// <summary>
	///
	/// Dieser Navigator beschränkt den Suchbereich auf einen bestimmten Container.
	/// 
	/// </summary>
	internal class ReportEditObjectNavigator : IObjectNavigator
	{
		#region Construction 

		public ReportEditObjectNavigator(IObjectNavigator nav, WindowlessContainer root)
		{
			if (nav == null)
				throw new ArgumentNullException();

			this.m_nav = nav;
			this.m_root = root;
		}

		#endregion 

		#region Object Structure

		private IObjectNavigator m_nav;
		private WindowlessContainer m_root;

		#endregion 

		#region IObjectNavigator Members

		public ILTComponent FindNamedObject(string name)
		{
			return m_nav.FindNamedObject(name);
		}

		public List<ILTComponent> FindTypedObject(Type t, bool bListDeleted)
		{
			var list= new List<ILTComponent>();

			if (m_nav == null)
				return list;

			foreach (ILTComponent ltComponent in m_nav.FindTypedObject(t, bListDeleted))
			{
				WindowlessComponent wc = ltComponent as WindowlessComponent;
				// Kept when the item is not a WindowlessComponent, when no root is set, or when it
				// lies under the root; only windowless components outside the root are dropped.
				if (wc == null || m_root == null || wc.IsChildOf(m_root))
				{
					list.Add(ltComponent);
				}
			}

			return list;
		}

		#endregion 
	}
}

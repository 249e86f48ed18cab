/*
 * Collects parameterless callbacks and runs them later in the order they were added; the list is
 * created on the first add and dropped again by Clear.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Analysis.Common.Editors
{
	public class ActionList
	{
		public void AddAction(Action a)
		{
			if (_list == null)
				_list = new List<Action>();
			_list.Add(a);
		}
		public void InvokeActions(bool clear = false)
		{
			if (_list == null)
				return;
			foreach (Action a in _list)
			{
				a();
			}
			if (clear)
				Clear();
		}
		public void Clear()
		{
			_list = null;
		}

		List<Action> _list;
	}
}

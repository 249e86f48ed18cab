/*
 * Orders commands by category from a CategoryAttribute on the command type, then by ordinal from a
 * CommandOrdinalAttribute, then by caption text. Commands without these attributes get the
 * category "AA Allgemein" and ordinal 99999, so they sort after commands with smaller ordinals in
 * their category. Subclasses can override GetKategorie and GetOrdinal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.App.ControlUI.ContextMenus
{
	internal class CommandComparer : IComparer<Command>
	{
		public static string GetDefaultKategorie(Command c)
		{
			// Inherited attributes count; if several are found, only the first is used.
			var cat = c.GetType().GetCustomAttributes(typeof(CategoryAttribute), true).Cast<CategoryAttribute>().FirstOrDefault();
			if(cat != null)
				return cat.Category;
			return "AA Allgemein";
		}
		protected virtual string GetKategorie(Command c)
		{
			return GetDefaultKategorie(c);
		}
		public static int GetDefaultOrdinal(Command c)
		{
			var oa = c.GetType().GetCustomAttributes(typeof(CommandOrdinalAttribute), true).Cast<CommandOrdinalAttribute>().FirstOrDefault();
			if(oa != null)
				return oa.Ordinal;
			return 99999;
		}
		protected virtual int GetOrdinal(Command c)
		{
			return GetDefaultOrdinal(c);
		}
		public int Compare(Command x, Command y)
		{
			var a = GetKategorie(x).CompareTo(GetKategorie(y));
			if(a != 0)
				return a;

			// Ordinal is only consulted within one category, e.g. ordinals 5 and 2 in different
			// categories never get compared.
			a = GetOrdinal(x).CompareTo(GetOrdinal(y));
			if(a != 0)
				return a;

			// A null caption sorts first; two null captions compare as equal.
			if(x.Text == null)
				return y.Text == null ? 0 : -1;
			if(y.Text == null)
				return 1;
			return x.Text.CompareTo(y.Text);
		}
		public bool CategoryEquals(Command x,Command y)
		{
			// Uses the virtual key, so overridden categories apply here too.
			return GetKategorie(x) == GetKategorie(y);
		}
		public static CommandComparer Instance = new CommandComparer();
	}
}

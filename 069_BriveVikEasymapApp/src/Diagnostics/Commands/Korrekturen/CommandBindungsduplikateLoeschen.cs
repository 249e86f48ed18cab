/*
 * Removes duplicate data bindings from the document. Each live binding is wrapped in
 * BindungSettings, whose equality depends on the binding's singleton attribute, and the wrappers
 * are collected in a dictionary. When a binding collides with an entry already stored, Mode
 * decides whether the older or the newer binding is marked deleted. Survivors of a collision are
 * bound again. Exact duplicates are counted and other deletions are listed, and the result goes to
 * a message box or, without a parent window, to a trace warning.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;

using Attributes = BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.Diagnostics.Commands.Korrekturen
{
	internal class CommandBindungsduplikateLoeschen : Command
	{
		public enum Modes
		{
			/// <summary>
			/// Nur die erste Bindung erhalten; Duplikate löschen
			/// </summary>
			PreserveFirst,
			/// <summary>
			/// Nur die letzte Bindung erhalten; frühere Duplikate löschen
			/// </summary>
			PreserveLast
		}

		public CommandBindungsduplikateLoeschen()
			: base("Doppelte Bindungen entfernen")
		{
		}

		public EMDocument Document { get; set; }

		public Modes Mode { get; set; } = Modes.PreserveLast;

		public bool ExecuteRemainingBindings { get; set; } = true;

		/// <summary>
		/// Dictionary key that defines when two bindings count as duplicates.
		/// </summary>
		private class BindungSettings
		{
			public BindungSettings(IDataBinding bdg)
			{
				if (bdg == null)
				{
					throw new System.ArgumentNullException();
				}
				Bindung = bdg;
				SingletonType = Attributes.SingletonBindingAttribute.GetSingletonBindingType(Bindung);
				// No attribute is treated as Both, so by default the binding type, BindFrom and
				// BindTo must all match.
				if (SingletonType == Attributes.SingletonBindingTypes.None)
				{   // Default-Wert, wenn nichts angegeben wird
					SingletonType = Attributes.SingletonBindingTypes.Both;
				}
			}

			public IDataBinding Bindung { get; private set; }
			public Attributes.SingletonBindingTypes SingletonType { get; private set; }
			public bool ExecMarkForRebind { get; set; }

			public override bool Equals(object obj)
			{
				if (obj == this)
				{
					return true;
				}
				BindungSettings bs = obj as BindungSettings;
				if (bs == null)
				{
					return false;
				}
				if (SingletonType == Attributes.SingletonBindingTypes.None)
				{   // Vorab: überhaupt nicht eindeutig erkennbar
					return false;
				}
				// Bindings of different runtime types are never duplicates of each other.
				if (Bindung.GetType() != bs.Bindung.GetType())
				{
					return false;
				}
				// The SingletonType setting allows only one binding of a given type, whatever it
				// binds from or to.
				if (SingletonType == Attributes.SingletonBindingTypes.SingletonType)
				{
					return true;
				}
				// With BindTo, only the target has to match. For example, two bindings of the same
				// type with the same BindTo but different BindFrom count as equal. BindFrom works
				// the other way round, and Both requires both ends to match.
				if (Bindung.BindFrom != bs.Bindung.BindFrom && SingletonType != Attributes.SingletonBindingTypes.BindTo)
				{
					return false;
				}
				if (Bindung.BindTo != bs.Bindung.BindTo && SingletonType != Attributes.SingletonBindingTypes.BindFrom)
				{
					return false;
				}
				return true;
			}

			/// <summary>
			/// Hashes only the parts that Equals compares, so any two equal settings get the same
			/// hash and meet in the dictionary.
			/// </summary>
			public override int GetHashCode()
			{
				int result = Bindung.GetType().GetHashCode();
				if (SingletonType == Attributes.SingletonBindingTypes.SingletonType)
				{
					return result;
				}
				if (SingletonType != Attributes.SingletonBindingTypes.BindTo)
				{
					result ^= (Bindung.BindFrom == null) ? 0 : Bindung.BindFrom.GetHashCode();
				}
				if (SingletonType != Attributes.SingletonBindingTypes.BindFrom)
				{
					result ^= (Bindung.BindTo == null) ? 0 : Bindung.BindTo.GetHashCode();
				}
				return result;
			}
		}

		/// <summary>
		/// Detects exact copies: the same type and both ends identical.
		/// </summary>
		private static bool IsCompleteEqual(IDataBinding b1, IDataBinding b2)
		{
			// Die Prüfung ist nötig, weil der Equals-Vergleich auch gleich sein kann, wenn die exakte Einstellung nicht gleich ist. Hier geht es aber um die exakte Gleichheit.
			return b1.BindFrom == b2.BindFrom && b1.BindTo == b2.BindTo && b1.GetType() == b2.GetType();
		}

		/// <summary>
		/// Exact copies only raise the counter. Any other deleted binding is listed by caption and
		/// type name.
		/// </summary>
		private static void AppendWarning(bool completeEqual, ref int anzDoppelte, IDataBinding deletedBinding, StringBuilder sb)
		{
			if (completeEqual)
			{
				++anzDoppelte;
				return;
			}
			sb.AppendFormat("● Lösche ungültige Mehrfachbindung »{0}« ({1})\n", deletedBinding.Caption, deletedBinding.GetType().Name);
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			System.Collections.Generic.Dictionary<BindungSettings, BindungSettings> map = new System.Collections.Generic.Dictionary<BindungSettings, BindungSettings>();

			StringBuilder sb = new StringBuilder();
			int anzDoppelte = 0;

			// A snapshot array, so setting Deleted during the loop does not change the sequence
			// being walked.
			IDataBinding[] bindings = Document.DataBindingManager.DataBindings.ToArray().Cast<IDataBinding>().ToArray();
			foreach (IDataBinding bdg in bindings)
			{
				if (bdg == null)
				{
					continue;
				}
				if (bdg.Deleted == true)
				{
					continue;
				}

				BindungSettings bs = new BindungSettings(bdg);
				BindungSettings other;
				if (map.TryGetValue(bs, out other) == true)
				{
					if (Mode == Modes.PreserveFirst)
					{
						// Markiere die alte Bindung zum nochmaligen Setzen am Ende der Funktion
						other.ExecMarkForRebind = true;
						// PreserveFirst deletes the binding just found; the warning names that
						// newer binding.
						AppendWarning(IsCompleteEqual(bdg, other.Bindung), ref anzDoppelte, bdg, sb);
						bdg.Deleted = true;
					}
					else
					{
						// PreserveLast deletes the stored older binding; the warning names it.
						AppendWarning(IsCompleteEqual(bdg, other.Bindung), ref anzDoppelte, other.Bindung, sb);
						other.Bindung.Deleted = true;
						// The old entry is removed so that the new wrapper becomes both key and
						// value, instead of only replacing the value under the old key object.
						map.Remove(bs);
						bs.ExecMarkForRebind = true;
						map[bs] = bs;
					}
				}
				else
				{
					map[bs] = bs;
				}
			}

			if (ExecuteRemainingBindings == true)
			{
				// Only bindings that survived a collision carry ExecMarkForRebind, so a binding
				// without duplicates is not bound again.
				foreach (System.Collections.Generic.KeyValuePair<BindungSettings, BindungSettings> kvp in map)
				{
					if (kvp.Value.ExecMarkForRebind == true)
					{
						kvp.Value.Bindung.Bind();
					}
				}
			}

			if (anzDoppelte > 0)
			{
				sb.AppendFormat("● {0} doppelt eingefügte Bindungen wurden entfernt\n", anzDoppelte);
			}

			// With a parent window the findings go to a message box. Without one they go to a
			// trace warning. If nothing was found and there is no window, no output is produced.
			if (sb.Length > 0 && executeArgs.GetParentWindow() != null)
			{
				MessageBox.Show(executeArgs.GetParentWindow(), sb.ToString());
			}
			else if (sb.Length > 0)
			{
				string str = "Automatisches Löschen doppelter Bindungen:\n " + sb.ToString();
				System.Diagnostics.Trace.TraceWarning(str);
			}
			else if (executeArgs.GetParentWindow() != null)
			{
				MessageBox.Show(executeArgs.GetParentWindow(), "Keine doppelten Bindungen gefunden.");
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;

namespace BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals
{
	/// <summary>
	/// Eintrag in einer Liste mit Werten der Box
	/// </summary>
	public class DropDownEntry : IIconProvider
	{
		/// <summary>
		/// Icon des Eintrags
		/// </summary>
		public Func<Size, IImage> ImageProvider
		{
			get;
			set;
		}

		/// <summary>
		/// Beschriftung
		/// </summary>
		public string Text
		{
			get;
			set;
		}

		/// <summary>
		/// Tooltipp
		/// </summary>
		public string ToolTipText
		{
			get;
			set;
		}

		/// <summary>
		/// Wert des Eintrags
		/// </summary>
		public object Value
		{
			get;
			set;
		}

		/// <summary>
		/// Represents an Object as string
		/// </summary>
		public override string ToString()
		{
			// A null Text yields an empty string, so list display and key search never see null.
			if (this.Text != null)
			{
				return this.Text;
			}
			return string.Empty;
		}

		#region IIconProvider Member

		/// <summary>
		/// Liefert das Icon des Eintrags
		/// </summary>
		/// <param name="args">Benötigtze Argumente</param>
		/// <returns>Bild</returns>
		IImage IIconProvider.GetIcon(IconProviderArgs args)
		{
			// Without an image provider the entry has no icon; the size comes from the caller's
			// arguments each time, so the delegate may return a different image per size.
			if (ImageProvider != null)
			{
				return ImageProvider.Invoke(args.Size);
			}
			return null;
		}
		#endregion
	}

	/// <summary>
	/// Darstellung des Eintrags in der ComboBoxDropDownList
	/// </summary>
	class DropDownEntryUIDescriptor : UITypeDescriptor
	{
		public static DropDownEntryUIDescriptor Instance
		{
			get;
			private set;
		} = new DropDownEntryUIDescriptor();

		public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
		{
			// Anything that is not a DropDownEntry returns false so other descriptors or default
			// display can handle it.
			DropDownEntry entry = obj as DropDownEntry;
			if (entry == null)
			{
				return false;
			}
			desc.Caption = entry.Text;
			// The entry itself is the icon provider, so its ImageProvider decides the image at the
			// requested size.
			desc.SetIconProvider(entry, imageSize);

			return true;
		}
	}

	/// <summary>
	/// Einträge in einer Liste mit Werten der Box
	/// </summary>
	public class DropDownEntryCollection : IList<DropDownEntry>
	{
		/// <summary>
		/// Kept but not read by any member of this collection.
		/// </summary>
		private EditPanel _editPanel;
		private List<DropDownEntry> _entries;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="editPanel">Bezug auf edit panel</param>
		internal DropDownEntryCollection(EditPanel editPanel)
		{
			_editPanel = editPanel;
			_entries = new List<DropDownEntry>();
		}

		/// <summary>
		/// Event, wird ausgelöst , wenn Collection veränderet wird
		/// </summary>
		public event EventHandler Changed;

		/// <summary>
		/// Every change raises Changed once, with no detail on what changed; listeners must re-read
		/// the whole list.
		/// </summary>
		private void RaiseChanged()
		{
			if (Changed != null)
			{
				Changed(this, EventArgs.Empty);
			}
		}

		#region IList<DropDownEntry> Member

		/// <summary>
		/// IList: indexof
		/// </summary>
		/// <param name="item">eintrag</param>
		/// <returns>Index</returns>
		public int IndexOf(DropDownEntry item)
		{
			return _entries.IndexOf(item);
		}

		/// <summary>
		/// IList: insert
		/// </summary>
		/// <param name="index">index</param>
		/// <param name="item">eintrag</param>
		public void Insert(int index, DropDownEntry item)
		{
			_entries.Insert(index, item);
			RaiseChanged();
		}

		/// <summary>
		/// IList: remover
		/// </summary>
		/// <param name="index">index</param>
		public void RemoveAt(int index)
		{
			_entries.RemoveAt(index);
			RaiseChanged();
		}

		/// <summary>
		/// Indexer
		/// </summary>
		/// <param name="index">Index</param>
		/// <returns>Eintrag</returns>

		public DropDownEntry this[int index]
		{
			get
			{
				return _entries[index];
			}
			set
			{
				// Assigning the same instance again is a no-op and raises no Changed event; the
				// comparison is by reference.
				if (_entries[index] == value)
				{
					return;
				}
				_entries[index] = value;
				RaiseChanged();
			}
		}
		#endregion

		#region ICollection<DropDownEntry> Member

		/// <summary>
		/// Hinzufügen
		/// </summary>
		/// <param name="item">eintrag</param>
		public void Add(DropDownEntry item)
		{
			_entries.Add(item);
			RaiseChanged();
		}

		/// <summary>
		/// Löschen
		/// </summary>
		public void Clear()
		{
			// Clearing an empty list raises no Changed event.
			if (_entries.Count == 0)
			{
				return;
			}
			_entries.Clear();
			RaiseChanged();
		}

		/// <summary>
		/// Contains
		/// </summary>
		/// <param name="item">eintrag</param>
		/// <returns>Contains</returns>
		public bool Contains(DropDownEntry item)
		{
			return _entries.Contains(item);
		}

		/// <summary>
		/// Kopieren
		/// </summary>
		/// <param name="array">Array</param>
		/// <param name="arrayIndex">Array Index</param>
		public void CopyTo(DropDownEntry[] array, int arrayIndex)
		{
			_entries.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Anzahl Einträge
		/// </summary>
		public int Count
		{
			get
			{
				return _entries.Count;
			}
		}

		/// <summary>
		/// IsReadonly?
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Entfernen
		/// </summary>
		/// <param name="item">eintrag</param>
		/// <returns>Ergebnis</returns>
		public bool Remove(DropDownEntry item)
		{
			// Changed is raised only when an entry was actually removed, not for an item that was
			// absent.
			if (_entries.Remove(item))
			{
				RaiseChanged();
				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion

		#region IEnumerable<DropDownEntry> Member

		/// <summary>
		/// Enumerate
		/// </summary>
		/// <returns>enumerator</returns>
		public IEnumerator<DropDownEntry> GetEnumerator()
		{
			return _entries.GetEnumerator();
		}

		#endregion

		#region IEnumerable Member

		/// <summary>
		/// Both enumerators come straight from the inner list, so changing the collection while
		/// enumerating throws.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _entries.GetEnumerator();
		}

		#endregion
	}
}

using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using BriveVik.Common.Collections.GenericBinaryTree;
using BriveVik.Common.Comparison;

namespace BriveVik.Data.Common.Indexing {
	/// <summary>
	/// Demo for custom implementation of IIndex using binary tree to buffer index
	/// </summary>
	/// <remarks>
	/// this class does not know about the underlying data source; in fact there need not be a datasource for indexes
	/// at all.
	/// Thus the whole index logic is based on the valid/dirty concept. The index may decide, when
	/// changes in data source are performed. This must be looked after as consequence of SetDirty()
	/// as there is no knowledge in this class about the data source and what changes may be made.
	/// </remarks>
	[DebuggerDisplay("Count = {Count}, Type={GetType()}")]
	public class BSTBasedIndexBase : IEnumerable<GroupingElement>, IIndex, ISimpleIndex, IEnumerable<KeyValuePair<object, List<int>>>, IDisposable {
		/// <summary>
		/// implementiert den Vergleich auf die Key-Werte des Index
		/// </summary>
		IComparer m_comparer;

		#region Konstruktoren

		/// <summary>
		/// Ctor
		/// </summary>
		public BSTBasedIndexBase()
			: this(null) {
			this.Enabled=true;
			this.IsDirty=true;
		}

		protected BST<BSTGroupingElement> m_bst=new BST<BSTGroupingElement>();

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="name"></param>
		public BSTBasedIndexBase(string name) {
			this.Name=name;
			this.Comparer=null;
			this.Enabled=true;
			this.IsDirty=true;
		}

		#endregion

		#region Properties, Eigenschaften

		/// <summary>
		/// Comparer für die Keys
		/// </summary>
		public IComparer Comparer {
			get { return this.m_comparer; }
			set {
				// Changing the comparer marks the index dirty, because the existing tree order no
				// longer matches.
				if (this.m_comparer!=value)
					this.SetDirty(IndexInvalidationArgs.Empty);
				this.m_comparer=value;
				var cmp=new _SpecComparar();
				// With no comparer, keys are ordered by hash code. Two distinct keys with equal
				// hash codes then share one node.
				if (this.m_comparer!=null)
					cmp.KeyComparer=this.m_comparer;
				else
					cmp.KeyComparer=HashCodeComparer.Instance;
				this.m_bst.Comparer=cmp;
			}
		}

		/// <summary>
		/// converts the external value of the index into an 
		/// internal value. The internal value will be used for comparison within
		/// the tree. If the Key is a string for example, the conversion may be that the key 
		/// is transsformed to uppercase to perform case insensitive indexing without modifying
		/// the Key of the external Grouping Element
		/// </summary>
		/// <param name="externalValue"></param>
		/// <returns></returns>
		protected virtual object ToInternalValue(object externalValue) {
			return externalValue;
		}

		protected virtual object ToExternalValue(object internalValue) {
			return internalValue;
		}

		#endregion

		#region IEnumerable<IndexEntry>-Members

		/// <summary>
		/// Enumerator for scanning all values by key and with index values
		/// </summary>
		/// <returns></returns>
		public IEnumerator<GroupingElement> GetEnumerator() {
			this.UseTree();
			return this.m_bst.GetEnumerator();
		}

		#endregion

		#region IEnumerable-Members

		IEnumerator IEnumerable.GetEnumerator() {
			this.UseTree();
			return this.m_bst.GetEnumerator();
		}

		#endregion

		#region IIndex-Members

		/// <summary>
		/// Name
		/// </summary>
		public string Name {
			get;
			set;
		}

		/// <summary>
		/// true, if the index is enabled for searching & scanning
		/// </summary>
		public bool Enabled {
			get;
			set;
		}

		/// <summary>
		/// Reports false while the index is disabled, whatever the stored flag is.
		/// </summary>
		protected bool IsDirty {
			get {
				return this.Enabled && m_IsDirty;
			}
			set {
				this.m_IsDirty=value;
			}
		}

		#endregion

		private bool m_IsDirty;

		private bool m_bCalledCreateIndex;

		/// <summary>
		/// marks the index as dirty, so it is rebuilt on next use
		/// </summary>
		public virtual void SetDirty(IndexInvalidationArgs ia) {
			this.IsDirty=true;
			// Resetting this flag lets the next access run CreateIndex again.
			m_bCalledCreateIndex=false;
		}

		/// <summary>
		/// Verwirft den Index, wenn die Markierung <code>IsDirty</code> gesetzt ist
		/// </summary>
		/// <returns><code>true</code> wenn der Index wieder aufgebaut werden musste</returns>
		public virtual bool Invalidate() {
			if (this.Enabled && this.IsDirty) {
				m_bCalledCreateIndex=false;
				this.m_bst.Clear();
				this.IsDirty=false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Tritt auf wenn der Index erzeugt wird
		/// </summary>
		public event EventHandler CreateIndex;

		/// <summary>
		/// aktiviert den Index
		/// </summary>
		protected void UseTree() {
			// The guard runs CreateIndex at most once per build. It is set before the handlers
			// run, so their own Add calls do not start a rebuild.
			if (m_bCalledCreateIndex)
				return;
			m_bCalledCreateIndex=true;
			this.m_bst.Clear();
			try {
				if (CreateIndex!=null)
					CreateIndex(this, EventArgs.Empty);
			}
			finally {
				this.IsDirty=false;
			}
		}

		/// <summary>
		/// Anzahl von Einträgen im Index
		/// </summary>
		public int Count {
			get {
				this.UseTree();
				return this.m_bst.Count;
			}
		}

		public int this[object key] {
			get {
				GroupingElement ge=this.GetAll(key);
				if (ge==null)
					return -1;
				// Gives the first stored row position for the key, or -1 when the key is missing
				// or has no rows left.
				return ge.Values.FirstOrDefault(-1);
			}
		}

		public void Add(object key, int n) {
			key=this.ToInternalValue(key);
			// The null check runs after conversion, so the converted key must be non-null.
			if (key==null)
				throw new ArgumentNullException("key");
			this.UseTree();
			BSTGroupingElement keyElement=new BSTGroupingElement(key);
			Node<BSTGroupingElement> keyNode=this.m_bst.Search(keyElement);
			if (keyNode!=null) {
				// A position is stored only once per key. Adding the same row again has no effect.
				if (!keyNode.Value.ListValues.Contains(n))
					keyNode.Value.ListValues.Add(n);
			}
			else {
				keyElement.ListValues.Add(n);
				this.m_bst.Add(keyElement);
			}
		}

		/// <summary>
		/// Effizientes Entferenen eines Eintrags
		/// </summary>
		/// <param name="key"></param>
		/// <param name="n"></param>
		/// <returns></returns>
		[Description("Effizientes Entfernen eines Eintrags")]
		public bool Remove(object key, int n) {
			key=this.ToInternalValue(key);
			this.UseTree();
			BSTGroupingElement keyElement=new BSTGroupingElement(key);
			Node<BSTGroupingElement> keyNode=this.m_bst.Search(keyElement);
			// Removing the last row leaves the key node in the tree with an empty list. GetAll
			// treats such a node as absent.
			if (keyNode==null || keyNode.Value.Values==null || keyNode.Value.ListValues.Count==0)
				return false;
			return keyNode.Value.ListValues.Remove(n);
		}

		/// <summary>
		/// Ineffizientes Entferenen eines Eintrags, wenn der Key nicht bekannt ist
		/// </summary>
		/// <param name="n"></param>
		/// <returns></returns>
		[Description("Ineffizientes Entfernen eines Eintrags, wenn der Key nicht bekannt ist")]
		public bool Remove(int n) {
			// Scans every key, so it costs time proportional to the whole tree. It returns true if
			// any key held the row.
			this.UseTree();
			bool anyRemoved=false;
			foreach (var element in this.m_bst) {
				if (element.Values!=null && element.ListValues.Count>0)
					anyRemoved|=element.ListValues.Remove(n);
			}
			return anyRemoved;
		}

		/// <summary>
		/// liefert alle Einträge zum Key
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public GroupingElement GetAll(object key) {
			key=this.ToInternalValue(key);
			this.UseTree();
			BSTGroupingElement keyElement=new BSTGroupingElement(key);
			Node<BSTGroupingElement> keyNode=this.m_bst.Search(keyElement);
			if (keyNode==null || keyNode.Value.Values==null || keyNode.Value.ListValues.Count==0)
				return null;
			return keyNode.Value;
		}

		public int GetFirst(object key) {
			// GetAll applies ToInternalValue too, so a non-identity conversion is applied twice
			// here.
			key=this.ToInternalValue(key);
			GroupingElement ge=this.GetAll(key);
			if (ge==null)
				return -1;
			return ge.Values.FirstOrDefault(-1);
		}

		#region IEnumerable<KeyValuePair<object,List<int>>>-Members

		IEnumerator<KeyValuePair<object, List<int>>> IEnumerable<KeyValuePair<object, List<int>>>.GetEnumerator() {
			this.UseTree();
			foreach (var ke in this.m_bst) {
				yield return new KeyValuePair<object, List<int>>(ke.Key, ke.ListValues);
			}
		}

		#endregion

		public virtual void Dispose() {
			this.m_bst.Clear();
		}

		/// <summary>
		/// Element mit nur einem Key aber mehreren Indexwerten
		/// </summary>
		protected class BSTGroupingElement : GroupingElement {
			/// <summary>
			/// Values is always a List&lt;int&gt;, which lets ListValues cast it and change it in
			/// place.
			/// </summary>
			public BSTGroupingElement(object key)
				: base(key, new List<int>()) {
			}
			public List<int> ListValues {
				get {
					return (List<int>)base.Values;
				}
			}
		}

		#region IComparer

		/// <summary>
		/// Vergleich von Elementen der BST auf Basis des KeyComparer
		/// </summary>
		private class _SpecComparar : IComparer<GroupingElement> {
			public IComparer KeyComparer {
				get;
				set;
			}

			#region IComparer Member

			public int Compare(GroupingElement x, GroupingElement y) {
				if (this.KeyComparer==null)
					throw new InvalidOperationException("KeyComparer nicht gesetzt");
				return this.KeyComparer.Compare(x.Key, y.Key);
			}

			#endregion

		}

		#endregion


	}
}

using System;
using System.Collections.Generic;
using BriveVik.Common.Logging;

namespace BriveVik.Data.Common.Indexing {
    /// <summary>
    /// Index entry referencing primary key, that is referenced by secondary key
    /// </summary>
    public class DualReferenceIndex : IIndex, IDisposable {

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="name"></param>
        public DualReferenceIndex(string name) {
            Name=name;
            Enabled=true;
            this.m_Idx=null;
        }

		/// <summary>
		/// interner Konstruktor, legt separate Kapazität fest.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="capacity"></param>
		protected DualReferenceIndex(string name, int capacity)
			: this(name) {
			Capacity=capacity;
		}

        #region Properites, Eigenschaften

        /// <summary>
        /// wird nicht unterstützt
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public int this[object key] {
            get {
                throw new NotSupportedException();
            }
        }

		public string Name {
			get;
			set;
		}

		/// <summary>
		/// true, wenn der Index aktiv ist
		/// </summary>
		public bool Enabled {
			get;
			set;
		}

		public int Capacity {
			get {
				return this.m_Capacity;
			}
			set {
				if (this.m_Capacity==value)
					return;
				this.m_Capacity=value;
				// Changing Capacity during creation restarts the list with the new capacity.
				// Otherwise the index is dropped and rebuilt on next access.
				if (this.IndexCreationInProgress)
					this.InternalCreateIndex();
                else {
                    // Index verwerfen, er wird beim nächsten Zugriff neu erzeugt
                    this.SetDirty(null);
                    this.Invalidate();
                }

			}
		}

        public void Clear() {
			// Does nothing if the index was never built or was just invalidated.
			if (this.m_Idx!=null)
				this.m_Idx.Clear();
		}

		#endregion

		#region Fragile, changeable stuff

		/// <summary>
		/// der eigentliche index als Array
		/// </summary>
		protected List<IndexEntry> m_Idx;

		public IndexEntry this[int key] {
			get {
				this.EnsureValid();
				// A position past the end asserts and returns null. A negative position still
				// throws.
				if (key>=this.m_Idx.Count) {
                    TraceHelper.Assert();
					return null;
				}
				return this.m_Idx[key];
			}
		}

		public bool ContainsKey(int key) {
			// While CreateIndex handlers run, the check on the list is skipped. EnsureValid would
			// throw during creation.
			if (!this.IndexCreationInProgress)
				this.EnsureValid();
			return key<this.m_Idx.Count;
		}

		public void Add(int key, IndexEntry entry) {
			if (!this.IndexCreationInProgress)
				this.EnsureValid();
			// Keys must be added densely: a key equal to Count appends, a lower key overwrites,
			// and a gap is rejected. For example, with Count 3, key 3 appends and key 5 throws.
			if (key>this.m_Idx.Count)
				throw new InvalidOperationException();
			else if (key==this.m_Idx.Count) {
				this.m_Idx.Add(entry);
				return;
			}
			this.m_Idx[key]=entry;
		}

		protected int m_Capacity;

		/// <summary>
		/// Anzahl der Einträge im Index
		/// </summary>
		public int Count {
			get {
				if (!this.IndexCreationInProgress) {
					this.EnsureValid();
				}
				return this.m_Idx.Count;
			}
		}

		#endregion

		#region IIndex-Members

		/// <summary>
		/// Wird aufgerufen, wenn der Index generiert wird.
		/// </summary>
		public event EventHandler CreateIndex;

		bool m_IsDirty;
		public bool IsDirty {
			get {
				return this.Enabled && this.m_IsDirty;
			}
			protected set {
				this.m_IsDirty=value;
			}
		}

		/// <summary>
		/// Derives should call SetDirty for every change.
		/// This method defaults to IsDirty=true
		/// </summary>
		public virtual void SetDirty(IndexInvalidationArgs ia) {
			this.IsDirty=true;
		}

		/// <summary>
		/// Verwirft den Index, wenn er als Dirty markiert ist.
		/// </summary>
		public virtual bool Invalidate() {
			// The list is never dropped while it is being filled. Dropping it would discard the
			// half-built list that the handlers are writing into.
			if (this.Enabled && this.IsDirty && !this.IndexCreationInProgress) {
                this.m_Idx=null;
				this.IsDirty=false;
				return true;
			}
			return false;
		}

		#endregion

		#region Allgemeines

		/// <summary>
		/// Erzeugt den Index, wenn dies nötig ist
		/// </summary>
		protected void EnsureValid() {
			if (this.IndexCreationInProgress)
				throw new InvalidOperationException("Index creation in progress");
			if (this.m_Idx==null)
				this.InternalCreateIndex();
		}

		/// <summary>
		/// interne Erzeugung des Index
		/// </summary>
		protected virtual void InternalCreateIndex() {
            // A fresh list is made before the re-entry check, so a nested call (from Capacity)
            // empties the list under construction.
            this.m_Idx=new List<IndexEntry>(this.m_Capacity);
			if (this.IndexCreationInProgress)
				return;
			this.IndexCreationInProgress=true;
			try {
				if (this.CreateIndex!=null)
					this.CreateIndex(this, EventArgs.Empty);
			}
			catch {
				// A partly filled index is dropped, so it is rebuilt on next access.
				this.m_Idx=null;
				throw;
			}
			finally {
				this.IndexCreationInProgress=false;
				// IsDirty is cleared even if a handler throws; the list was dropped above.
				this.IsDirty=false;
			}
		}

		/// <summary>
		/// gibt den Index frei
		/// </summary>
		public void Dispose() {
            // Clearing CreateIndex drops the handlers. A later access builds an empty index.
            this.m_Idx=null;
            this.CreateIndex=null;
        }

		/// <summary>
		/// erzeugt den Index gerade?
		/// </summary>
		protected bool IndexCreationInProgress;

		#endregion

        public class IndexEntry {
            public IndexEntry() {

            }

            public IndexEntry(int left, int right) {
                this.Left=left;
                this.Right=right;
            }

            public int Left {
                get;
                set;
            }

            public int Right {
                get;
                set;
            }

            public override string ToString() {
                return string.Format("Left={0}, Right={1}, {2}", this.Left, this.Right, base.ToString());
            }

        }
    }


}

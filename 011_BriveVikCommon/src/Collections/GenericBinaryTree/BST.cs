using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Linq;


namespace BriveVik.Common.Collections.GenericBinaryTree
{
	/// <summary>
	/// BinarySearchTree implements an enhanced generic binary tree.
	/// </summary>
	public class BST<T> : ICloneable, IEnumerable<T>, IList<T>
	{
		// Primary attributes
		private Node<T> root;
		/// <summary>
		/// count is kept in step by Add, Remove and Clear; Rearrange rebuilds through Clear and
		/// Add, so it ends where it started.
		/// </summary>
		private int count;
		private System.Collections.Generic.IComparer<T> m_comparer;

		/// <summary>
		/// Constructor.
		/// </summary>
		public BST()
		{
			// If the default comparer cannot be obtained, Comparer stays null, and every Add,
			// search or removal on a non-empty tree needs one assigned first.
			try
			{
				Comparer = System.Collections.Generic.Comparer<T>.Default;
			}
			catch (Exception)
			{
				Comparer = null;
			}
			// An Add rebalances only when its path passes more existing nodes than this, so with
			// the default a tree of ten or fewer elements never rearranges.
			RearrangeAtDepth = 10;
		}

		public BST(System.Collections.Generic.IComparer<T> comparer)
		{
			Comparer = comparer; RearrangeAtDepth = 10;
		}

		/// <summary>The comparer that is used to compare Nodes.</summary>    
		public System.Collections.Generic.IComparer<T> Comparer
		{
			get { return m_comparer; }
			set { m_comparer = value; }
		}

		public event EventHandler Changed;
		private int _suspendedChangedEvent;
		private int _skippedChangedEvents;

		/// <summary>
		/// While suspended, calls are only counted; raising the event clears the count so
		/// ResumeChangedEvent does not repeat it.
		/// </summary>
		private void RaiseChange()
		{
			if (_suspendedChangedEvent > 0)
			{
				unchecked { _skippedChangedEvents++; }
				return;
			}

			if (Changed != null) Changed(this, EventArgs.Empty);

			_skippedChangedEvents = 0;
		}

		private void SuspendChangedEvent()
		{
			unchecked { _suspendedChangedEvent++; }
		}

		/// <summary>
		/// Suspensions nest; only when the counter is back at zero is one Changed raised, and only
		/// if something was skipped meanwhile.
		/// </summary>
		private void ResumeChangedEvent()
		{
			unchecked { _suspendedChangedEvent--; }
			if (_suspendedChangedEvent <= 0 && _skippedChangedEvents > 0)
			{
				RaiseChange();
			}
		}

		/// <summary>Clears the binary tree of all elements.</summary>
		public virtual void Clear()
		{
			root = null;
			count = 0;
			m_CurrentListEnumerator = null;
			RaiseChange();
		}


		/// <summary>
		/// Creates a deep copy of the tree.
		/// </summary>
		public virtual object Clone()
		{
			// The clone shares the comparer and copies the node structure, but gets no Changed
			// handlers and no list cursor, and RearrangeAtDepth is back at 10.
			var clone = new BST<T>(m_comparer);
			if (root != null) clone.root = (Node<T>)root.Clone();
			clone.count = count;
			return clone;
		}

		public T[] ToArray()
		{
			return InorderTraversalBuildup(root).ToArray();
		}

		public List<T> ToList()
		{
			return InorderTraversalBuildup(root).ToList();
		}

		public bool TrueForAll(Predicate<T> match)
		{
			return TrueForAllTraversalBuildup(root, match);
		}

		public T Min
		{
			get
			{
				if (root == null) throw new InvalidOperationException("No Content");
				Node<T> current = root;
				while (current.Left != null)
				{
					current = current.Left;
				}
				return current.Value;
			}
		}

		public T Max
		{
			get
			{
				if (root == null) throw new InvalidOperationException("No Content");
				Node<T> current = root;
				while (current.Right != null)
				{
					current = current.Right;
				}
				return current.Value;
			}
		}

		protected virtual bool TrueForAllTraversalBuildup(Node<T> current, Predicate<T> match)
		{
			if (current != null)
			{
				if (!match(current.Value)) return false;
				if (!TrueForAllTraversalBuildup(current.Left, match)) return false;
				if (!TrueForAllTraversalBuildup(current.Right, match)) return false;
			}

			return true;
		}

		public T RootValue
		{
			get
			{
				// An empty tree gives default(T), which cannot be told apart from a stored default
				// value.
				if (root != null) return root.Value;
				return default(T);
			}
		}


		public IEnumerator<T> GetEnumerator()
		{
			return InorderTraversalBuildup(root).GetEnumerator();
		}

		protected virtual IEnumerable<T> InorderTraversalBuildup(Node<T> current)
		{
			if (current != null)
			{
				foreach (T d in InorderTraversalBuildup(current.Left))
					yield return d;
				yield return current.Value;
				foreach (T d in InorderTraversalBuildup(current.Right))
					yield return d;
			}
		}




		/// <summary>
		/// Adds data to the tree.
		/// </summary>
		public virtual void Add(T data)
		{
			// A value comparing equal to a stored one is dropped: count, structure and Changed
			// stay untouched.
			int cmp;
			Node<T> el = new Node<T>(data);
			Node<T> pom = root, current = null;
			int nCurrentDepth = 0;
			while (pom != null)
			{
				cmp = m_comparer.Compare(pom.Value, el.Value);
				if (cmp == 0)
				{
					return;
				}
				else if (cmp > 0)
				{
					current = pom;
					pom = pom.Left;
				}
				else if (cmp < 0)
				{
					current = pom;
					pom = pom.Right;
				};

				nCurrentDepth++;
			}
			count++;
			m_CurrentListEnumerator = null;
			if (current == null)
				root = el;
			else
			{
				// The loop keeps only the parent, so the side is found by comparing again.
				cmp = m_comparer.Compare(current.Value, el.Value);
				if (cmp > 0)
					current.Left = el;
				else if (cmp < 0)
					current.Right = el;
			}

			// Rebuild only if the path is long both absolutely and against a balanced tree: with
			// Count 1000 after the increment, 5 × log2(1000) ≈ 49.8, so a path of 50 triggers it.
			if (nCurrentDepth > RearrangeAtDepth && nCurrentDepth > 5.0 * OptimalSearchDepth)
				Rearrange();

			RaiseChange();
		}

		public int RearrangeAtDepth { get; set; }

		public void Rearrange()
		{
			// The elements are read in order before Clear discards the nodes; suspending events
			// makes the rebuild raise a single Changed.
			List<T> elemente = ToList();
			
			SuspendChangedEvent(); 
			try
			{
				Clear();
				AddRearranging(elemente, 0, elemente.Count - 1);
			}
			finally
			{
				ResumeChangedEvent();
			}
		}
		private void AddRearranging(List<T> elemente, int nMinIndex, int nMaxIndex)
		{
			if (nMinIndex > nMaxIndex)
				return;
			// Adding each range's middle before its halves gives minimal height: seven elements go
			// in as indices 3, 1, 0, 2, 5, 4, 6, three levels deep.
			int nMid = ((nMaxIndex + nMinIndex) / 2);
			Add(elemente[nMid]);
			AddRearranging(elemente, nMinIndex, nMid - 1);
			AddRearranging(elemente, nMid + 1, nMaxIndex);
		}

		[Description("Fügt eine Anzahl Daten ein (inklusive Duplikaten)")]
		public void AddRange(IEnumerable<T> data)
		{
			AddRange(data, false);
		}

		[Description("Fügt eine Anzahl Daten ein. Wenn unique=true, werden doppelte Daten nur einmal eingefügt.")]
		public void AddRange(IEnumerable<T> data, bool unique)
		{
			// The whole range raises at most one Changed, when the outer suspension ends, and none
			// if nothing was stored.
			SuspendChangedEvent();
			try
			{
				foreach (T d in data.Verwirbelt())
				{// kann nichts schiefgehen, also werfe ich die Daten in eine zufällige Reihenfolge.
					if (unique == false || !Contains(d))
						Add(d);
				}
			}
			finally
			{
				this.ResumeChangedEvent();
			}

		}

		/// <summary>
		/// Checks whether there is a particular element in the tree.
		/// </summary>
		public virtual bool Contains(T data)
		{
			return Search(data) != null;
		}

		/// <summary>
		/// Searches for the node containing a particular value.
		/// </summary>
		public virtual Node<T> Search(T data)
		{
			return SearchHelper(root, data);
		}

		/// <summary>
		/// Recursively searches for a particular element of the tree.
		/// </summary>
		protected virtual Node<T> SearchHelper(Node<T> current, T data)
		{
			if (current == null)
				return null;

			int cmp = m_comparer.Compare(current.Value, data);
			if (cmp == 0)
				return current;
			else if (cmp > 0)
				return SearchHelper(current.Left, data);
			else
				return SearchHelper(current.Right, data);
		}

		private bool CheckSort(Node<T> current)
		{
			if (current == null)
				return true;

			if (current.Left != null)
			{
				if (m_comparer.Compare(current.Value, current.Left.Value) < 0)
					return false;
			}

			if (current.Right != null)
			{
				if (m_comparer.Compare(current.Value, current.Right.Value) > 0)
					return false;
			}

			return CheckSort(current.Left) && CheckSort(current.Right);
		}

		private void CheckConsistency()
		{
		}

		/// <summary>
		/// Removes the particular element from the tree.
		/// </summary>
		public bool Remove(T data)
		{
			// Returns false without changing count or raising Changed when the tree is empty or no
			// value compares equal.
			if (root == null) return false;
			Node<T> current = root;
			Node<T> parent = null;
			int cmp = m_comparer.Compare(current.Value, data);

			while (cmp != 0 && current != null)
			{
				if (cmp > 0)
				{
					parent = current;
					current = current.Left;
				}
				else if (cmp < 0)
				{
					parent = current;
					current = current.Right;
				}

				// Previous node was the leaf.
				if (current == null)
					return false;

				cmp = m_comparer.Compare(current.Value, data);
			}
			if (current == null) return false;


			count--;
			m_CurrentListEnumerator = null;

			if (current.Right == null)
				if (parent == null)
				{
					root = current.Left;
					CheckConsistency();
				}
				else
				{
					// The parent side is found by comparing values, not by checking which child
					// reference matches.
					cmp = m_comparer.Compare(parent.Value, current.Value);

					if (cmp > 0)
					{
						parent.Left = current.Left;
						CheckConsistency();
					}
					else if (cmp < 0)
					{
						parent.Right = current.Left;
						CheckConsistency();
					}
				}
			else if (current.Right.Left == null)
			{
				if (parent == null)
				{
					current.Right.Left = current.Left;
					root = current.Right;
					CheckConsistency();
				}
				else
				{
					cmp = m_comparer.Compare(parent.Value, current.Value);

					current.Right.Left = current.Left;

					if (cmp > 0)
					{
						parent.Left = current.Right;
						CheckConsistency();
					}
					else if (cmp < 0)
					{
						parent.Right = current.Right;
						CheckConsistency();
					}
				}
			}
			else
			{
				// Find the leftmost child Node in the right subtree.
				Node<T> leftmost = current.Right.Left;
				Node<T> leftmostParent = current.Right;

				while (leftmost.Left != null)
				{
					leftmostParent = leftmost;
					leftmost = leftmost.Left;
				}

				// Detach the successor first: it has no left child, and its right subtree,
				// possibly null, fills its old slot.
				leftmostParent.Left = leftmost.Right;

				// Store values of the current node.
				leftmost.Left = current.Left;
				leftmost.Right = current.Right;

				if (parent == null)
				{
					root = leftmost;
					CheckConsistency();
				}
				else
				{
					cmp = m_comparer.Compare(parent.Value, current.Value);

					if (cmp > 0)
					{
						parent.Left = leftmost;
						CheckConsistency();
					}
					else if (cmp < 0)
					{
						parent.Right = leftmost;
						CheckConsistency();
					}
				}
			}

			// The element was removed
			RaiseChange();
			return true;
		}

		#region IndList<T>
		/// <summary>
		/// Converts the tree elements into string representation. 
		/// Inorder traversal method is used by default.<br></br>
		/// </summary>
		public override string ToString()
		{
			return ToString(TraversalMethods.Inorder);
		}

		/// <summary>
		/// Converts the tree elements into string representation.
		/// Space is used as node separator.
		/// </summary>
		/// <param name="traversalMethod">Method to use when traversing the tree.</param>
		public virtual string ToString(TraversalMethods traversalMethod)
		{
			return ToString(traversalMethod, " ");
		}

		/// <summary>
		/// Converts the tree elements into string representation.
		/// The given string will be used as node separator.
		/// </summary>
		/// <param name="traversalMethod">Method to use when traversing the tree.</param>
		/// <param name="separator">String separator.</param>
		public virtual string ToString(TraversalMethods traversalMethod, string separator)
		{
			string elements = string.Empty;

			switch (traversalMethod)
			{
				case TraversalMethods.Preorder:
					elements = PreorderTraversal(root, separator); break;

				case TraversalMethods.Inorder:
					elements = InorderTraversal(root, separator); break;

				case TraversalMethods.Postorder:
					elements = PostorderTraversal(root, separator); break;
			}

			// Every element is followed by the separator, so the last one is cut: "1 2 3 " becomes
			// "1 2 3".
			if (elements.Length == 0)
				return string.Empty;

			// Cut from the end of string.
			return (elements.Substring(0, elements.Length - separator.Length));
		}


		/// <summary>
		/// Preorder traversal recursively builds string representation of the tree elements.
		/// Elements are accessed in the following order:
		/// 1) the root of the tree, 2) the root of the left subtree, 3) the root of the right subtree.
		/// </summary>
		protected virtual string PreorderTraversal(Node<T> current, string separator)
		{
			if (current != null)
			{
				StringBuilder text = new StringBuilder();
				text.Append(current.Value.ToString());
				text.Append(separator);
				text.Append(PreorderTraversal(current.Left, separator));
				text.Append(PreorderTraversal(current.Right, separator));
				return (text.ToString());
			}
			else
				return string.Empty;
		}

		/// <summary>
		/// Inorder traversal recursively builds string representation of the tree elements.
		/// Elements are accessed in the following order:
		/// 1) the root of the left subtree, 2) the root of the tree, 3) the root of the right subtree. 
		/// </summary>

		protected virtual string InorderTraversal(Node<T> current, string separator)
		{
			if (current != null)
			{
				StringBuilder text = new StringBuilder();
				text.Append(InorderTraversal(current.Left, separator));
				text.Append(current.Value.ToString());
				text.Append(separator);
				text.Append(InorderTraversal(current.Right, separator));
				return (text.ToString());
			}
			else
				return string.Empty;
		}

		/// <summary>
		/// Postorder traversal recursively builds string representation of the tree elements.
		/// Elements are accessed in the following order:
		/// 1) the root of the left subtree, 2) the root of the right subtree, 3) the root of the tree.
		/// </summary>
		
		protected virtual string PostorderTraversal(Node<T> current, string separator)
		{
			if (current != null)
			{
				StringBuilder text = new StringBuilder();
				text.Append(PostorderTraversal(current.Left, separator));
				text.Append(PostorderTraversal(current.Right, separator));
				text.Append(current.Value.ToString());
				text.Append(separator);
				return (text.ToString());
			}
			else
				return string.Empty;
		}
		#endregion

		/// <summary>
		/// Retrieves the number of elements in the tree.
		/// </summary>
		public virtual int Count
		{
			get { return count; }
		}

		#region IEnumerable Member
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return InorderTraversalBuildup(root).GetEnumerator();
		}
		#endregion

		public float AverageSearchDepth
		{
			get
			{
				// Mean depth over all nodes with the root counted as 1: a root with two children
				// gives (1 + 2 + 2) / 3 ≈ 1.67.
				if (root == null) return 0.0f;

				float avgDepth = 0.0f;
				int nCount = 0;
				CalcAvgSearchDepth(root, 1/* Root depth=1! */, ref avgDepth, ref nCount);
				return avgDepth;
			}
		}

		private void CalcAvgSearchDepth(Node<T> current, int nDepth, ref float avgDepth, ref int insertedCount)
		{
			avgDepth = (avgDepth * insertedCount + nDepth) / (insertedCount + 1);
			unchecked { insertedCount++; }
			if(current.Left != null) CalcAvgSearchDepth(current.Left, nDepth + 1, ref avgDepth, ref insertedCount);
			if(current.Right != null) CalcAvgSearchDepth(current.Right, nDepth + 1, ref avgDepth, ref insertedCount);
		}

		public float OptimalSearchDepth
		{
			get
			{
				// log2 of Count: 8 elements give 3; the empty case returns 0 instead of the
				// negative infinity Math.Log(0, 2) gives.
				if (Count > 0)
					return (float)Math.Log(Count, 2);
				else
					return 0;
			}
		}


		#region List<T> Members

		/// <summary>
		/// Cursor for index access: the enumerator plus how many MoveNext calls it has made, so
		/// element k is Current after k + 1 moves.
		/// </summary>
		private IEnumerator<T> m_CurrentListEnumerator;
		private int m_CurrentListEnumeratorIndex;

		private IEnumerator<T> GetCurrentListEnumeratorForIndex(int index)
		{
			if (index >= Count || index < (int)-1)
				throw new IndexOutOfRangeException();

			// A lower index restarts from the front and a higher one continues, so reading indexes
			// in ascending order costs linear time in total.
			if (m_CurrentListEnumerator == null || index < m_CurrentListEnumeratorIndex)
			{
				m_CurrentListEnumeratorIndex = 0;
				m_CurrentListEnumerator = this.GetEnumerator();
			}

			if (index == -1)
				return m_CurrentListEnumerator;

			while (m_CurrentListEnumeratorIndex < index + 1)
			{
				if (!m_CurrentListEnumerator.MoveNext())
					throw new IndexOutOfRangeException();
				m_CurrentListEnumeratorIndex++;
			}

			return m_CurrentListEnumerator;
		}



		int IList<T>.IndexOf(T item)
		{
			if (Contains(item))
			{
				int i = -1;
				IEnumerator<T> e = GetCurrentListEnumeratorForIndex(-1); //reset to start
				while (e.MoveNext())
				{
					m_CurrentListEnumeratorIndex++;
					i++;
					// Matching uses object.Equals, not the comparer; Contains only skips the scan
					// when nothing compares equal.
					if (object.Equals(e.Current, item))
						return i;
				}
			}
			return -1;
		}

		void IList<T>.Insert(int index, T item)
		{
			throw new NotSupportedException();
		}

		void IList<T>.RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		T IList<T>.this[int index]
		{
			get
			{
				IEnumerator<T> e = GetCurrentListEnumeratorForIndex(index);
				return e.Current;
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		#endregion

		#region ICollection<T> Members

		void ICollection<T>.Add(T item)
		{
			Add(item);
		}

		void ICollection<T>.Clear()
		{
			Clear();
		}

		bool ICollection<T>.Contains(T item)
		{
			return Contains(item);
		}

		void ICollection<T>.CopyTo(T[] array, int arrayIndex)
		{
			T[] e = ToArray();
			int j = arrayIndex;
			for (int i = 0; i < e.Length; i++)
			{
				array.SetValue(e[i], j);

				j++;
			}
		}

		int ICollection<T>.Count
		{
			get { return Count; }
		}

		bool ICollection<T>.IsReadOnly
		{
			get { return false; }
		}

		bool ICollection<T>.Remove(T item)
		{
			return Remove(item);
		}

		#endregion

		#region IEnumerable<T> Member

		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return this.GetEnumerator();
		}
		#endregion
    }
}

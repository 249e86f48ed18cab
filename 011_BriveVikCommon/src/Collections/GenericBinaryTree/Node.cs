using System;

namespace BriveVik.Common.Collections.GenericBinaryTree
{
	/// <summary>
	/// Bezeichnet zur Verwendung mit BinarySearchTree einen Knoten
	/// im BST-Graph mit Verweisen Left und Right auf andere Knoten.
	/// </summary>
	public class Node<T> : ICloneable
	{
		// object holder
		private T data;

		// left node
		private Node<T> left;

		// right node
		private Node<T> right;

		/// <summary>
		/// Creates an empty node.
		/// </summary>
		public Node() : this(default(T)) { }

		/// <summary>
		/// Creates a node containing the specified data.
		/// </summary>
		public Node(T data) : this(data, null, null) { }

		/// <summary>
		/// Creates a node contating the specified data, left and right childs.
		/// </summary>
		public Node(T data, Node<T> left, Node<T> right)
		{
			// Children are taken as given; nothing here checks ordering, so only BST keeps the
			// sort rule.
			this.data = data;
			this.left = left;
			this.right = right;
		}

		/// <summary>
		/// Creates a deep copy of the node.
		/// Note: copies a complete subtree.
		/// </summary>
		public object Clone()
		{
			// Copies the subtree recursively, but values are assigned, so a reference-type value
			// is shared by original and clone. Recursion depth equals subtree height.
			Node<T> clone = new Node<T>();

			clone.Value = data;

			if (left != null)
				clone.Left = (Node<T>)left.Clone();

			if (right != null)
				clone.Right = (Node<T>)right.Clone();

			return clone;
		}

		/// <summary>
		/// Gets or sets the node value.
		/// </summary>
		public T Value
		{
			get { return data; }
			set { data = value; }
		}

		/// <summary>
		/// Gets or sets the left child.
		/// </summary>
		public Node<T> Left
		{
			get { return left; }
			set { left = value; }
		}

		/// <summary>
		/// Gets or sets the right child.
		/// </summary>
		public Node<T> Right
		{
			get { return right; }
			set { right = value; }
		}
	}
}

using System;

namespace BriveVik.Common.Collections.BinaryTree
{
	/// <summary>
	/// Represents a leaf in BST.
	/// </summary>
	public class Node : ICloneable
	{
		// object holder
		private IComparable data;

		// left node
		private Node left;

		// right node
		private Node right;

		/// <summary>
		/// Creates an empty node.
		/// </summary>
		public Node() : this(null) { }

		/// <summary>
		/// Creates a node containing the specified data.
		/// </summary>
		public Node(IComparable data) : this(data, null, null) { }

		/// <summary>
		/// Creates a node contating the specified data, left and right childs.
		/// </summary>
		public Node(IComparable data, Node left, Node right)
		{
			// Data must implement IComparable; null is stored as is, which the parameterless
			// constructor relies on.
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
			Node clone = new Node();

			// Values implementing ICloneable are cloned and cast back to IComparable, which throws
			// InvalidCastException if the clone does not implement it; other values are shared.
			if (data is ICloneable)
				clone.Value = (IComparable)(data as ICloneable).Clone();
			else
				clone.Value = data;

			if (left != null)
				clone.Left = (Node)left.Clone();

			if (right != null)
				clone.Right = (Node)right.Clone();

			return clone;
		}

		/// <summary>
		/// Gets or sets the node value.
		/// </summary>
		public IComparable Value
		{
			get { return data; }
			set { data = value; }
		}

		/// <summary>
		/// Gets or sets the left child.
		/// </summary>
		public Node Left
		{
			get { return left; }
			set { left = value; }
		}

		/// <summary>
		/// Gets or sets the right child.
		/// </summary>
		public Node Right
		{
			get { return right; }
			set { right = value; }
		}
	}
}

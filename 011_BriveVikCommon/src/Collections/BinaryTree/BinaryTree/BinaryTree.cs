namespace BriveVik.Common.Collections.BinaryTree.BinaryTree
{
	/// <summary>
	/// Initializes a new instance of the BinaryTree container.
	/// </summary>
	public class BinaryTree
	{
		// Primary attribute
		private Node root; // reference to the root node.

		/// <summary>
		/// Constructor.
		/// </summary>
		public BinaryTree() : base()
		{
			root = null;            // make the node empty.
		}

		/// <summary>
		/// Clears the binary tree of all elements.
		/// </summary>
		public virtual void Clear()
		{
			// Only drops the root reference; no count or change event is kept by this class.
			root = null;
		}

		/// <summary>
		/// Retrieves or assigns the root of the tree.
		/// </summary>
		public Node Root
		{
			get { return root; }
			// The root is set as given; nothing in this class enforces any order among nodes.
			set { root = value; }
		}
	}

	/// <summary>
	/// Represents a leaf in BST.
	/// </summary>
	public class Node
	{
		// object holder
		private object data;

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
		public Node(object data) : this(data, null, null) { }

		/// <summary>
		/// Creates a node contating the specified data, left and right childs.
		/// </summary>
		public Node(object data, Node left, Node right)
		{
			// Values are plain objects with no comparison or cloning support, unlike the other
			// Node types.
			this.data = data;
			this.left = left;
			this.right = right;
		}

		/// <summary>
		/// Gets or sets the node value.
		/// </summary>
		public object Value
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

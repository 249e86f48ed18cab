namespace BriveVik.Common.Collections.BinaryTree
{
	/// <summary>
	/// Order in which the nodes of the tree are visited.
	/// </summary>
	public enum TraversalMethods { Preorder, Inorder, Postorder }
}

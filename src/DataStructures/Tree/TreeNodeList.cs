using System.Collections.Generic;

namespace Testing.Helpers.DataStructures.Tree
{
    /// <summary>
    /// List of tree nodes.
    /// </summary>
    public class TreeNodeList : List<TreeNode>
    {
        /// <summary>
        /// Adds a node with a parent element reference.
        /// </summary>
        /// <param name="value">Node value.</param>
        /// <returns>New node.</returns>
        public TreeNode Add(string value)
        {
            // The new node's Parent is the node that owns this list, or null when the list belongs
            // to a SimpleTree.
            var node = new TreeNode(value, _parent);
            base.Add(node);
            return node;
        }

        /// <summary>
        /// Adds an existent node with a parent element reference.
        /// </summary>
        /// <param name="node">Node value.</param>
        /// <returns>New node.</returns>
        public TreeNode Add(TreeNode node)
        {
            // The node is not removed from any previous parent's list, so it can end up in two
            // lists at once.
            node.Parent = _parent;
            base.Add(node);
            return node;
        }

        private readonly TreeNode _parent;

        /// <summary>
        /// Initializes a new instance of the TreeNodeList class.
        /// </summary>
        /// <param name="parent">A parent node.</param>
        public TreeNodeList(TreeNode parent)
        {
            _parent = parent;
        }
    }
}

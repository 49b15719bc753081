using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Testing.Helpers.DataStructures.Tree
{
    /// <summary>
    /// Tree node.
    /// </summary>
    public class TreeNode : IEquatable<TreeNode>
    {
        /// <summary>
        /// Gets a list of children.
        /// </summary>
        public TreeNodeList Children { get; private set; }

        /// <summary>
        /// Gets and sets a value.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets and sets a link to the parent element.
        /// </summary>
        public TreeNode Parent { get; set; }

        /// <summary>
        /// Initializes a new instance of the TreeNode class.
        /// </summary>
        /// <param name="value">A value.</param>
        public TreeNode(string value)
        {
            Parent = null;
            Value = value;
            Children = new TreeNodeList(this);
        }

        /// <summary>
        /// Initializes a new instance of the TreeNode class.
        /// </summary>
        /// <param name="value">A value.</param>
        /// <param name="parent">A link to the parent element.</param>
        public TreeNode(string value, TreeNode parent)
        {
            Parent = parent;
            Value = value;
            Children = new TreeNodeList(this);
        }

        #region Overriding Members

        /// <summary>
        /// Checks nodes are equal.
        /// </summary>
        /// <param name="other">A node to compare.</param>
        /// <returns><see langword="true"/> - nodes are equal, <see langword="false"/> - nodes aren't equal.</returns>
        public bool Equals(TreeNode other)
        {
            if (other == null)
            {
                return false;
            }

            // Two null values are equal; a null and a non-null value are not.
            if (!string.Equals(Value, other.Value))
            {
                return false;
            }

            int childrenCount = Children.Count;
            if (childrenCount != other.Children.Count)
            {
                return false;
            }

            for (int i = 0; i < childrenCount; i++)
            {
                if (!Children[i].Equals(other.Children[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TreeNode);
        }

        public override int GetHashCode()
        {
            // Built from what Equals compares, so equal nodes hash alike.
            return (Value ?? string.Empty).GetHashCode() ^ Children.Count.GetHashCode();
        }

        public override string ToString()
        {
            var fullParentPath = new List<string>();

            // Walks up to the root and prepends each value, so a root "A" with the path to "C"
            // prints "A-B-C".
            for (var currentNode = this; currentNode != null; currentNode = currentNode.Parent)
            {
                fullParentPath.Insert(index: 0, item: currentNode.Value);
            }

            return string.Format(CultureInfo.CurrentCulture, "Full path to tree node - «{0}»", string.Join("-", fullParentPath.ToArray()));
        }

        #endregion
    }
}

using System;
using System.Linq;
using System.Text;

namespace Testing.Helpers.DataStructures.Tree
{
    /// <summary>
    /// A simple tree implementation.
    /// </summary>
    public class SimpleTree : IEquatable<SimpleTree>
    {
        /// <summary>
        /// The level prefix is used to build such a structure:
        /// --Level1
        /// |--Level1_2
        /// ----Level1_3
        /// ------Level1_4
        /// etc
        /// </summary>
        private const string _levelSymbols = "--";

        /// <summary>
        /// Gets a list of children.
        /// </summary>
        public TreeNodeList Children { get; private set; }

        /// <summary>
        /// Initializes a new instance of the SimpleTree class.
        /// </summary>
        public SimpleTree()
        {
            // A null owner means top-level nodes get a null Parent, so a path built from Parent
            // stops at them.
            Children = new TreeNodeList(null);
        }

        /// <summary>
        /// Initializes a new instance of the SimpleTree class.
        /// </summary>
        /// <param name="otherTree">A tree to copy.</param>
        public SimpleTree(SimpleTree otherTree)
        {
            // Makes a deep copy: new nodes carry the same values but have their own parent links,
            // so changes to the copy do not reach the original.
            Children = new TreeNodeList(null);

            foreach (TreeNode otherNode in otherTree.Children)
            {
                TreeNode node = Children.Add(otherNode.Value);
                TraverseNodeToCopy(node, otherNode);
            }
        }

        /// <summary>
        /// Copies children of a node.
        /// </summary>
        /// <param name="node">Target node.</param>
        /// <param name="otherNode">A node to copy.</param>
        private static void TraverseNodeToCopy(TreeNode node, TreeNode otherNode)
        {
            foreach (TreeNode otherChild in otherNode.Children)
            {
                TreeNode child = node.Children.Add(otherChild.Value);
                TraverseNodeToCopy(child, otherChild);
            }
        }

        #region Overriding Members

        /// <summary>
        /// Сравнивает значения деревьев.
        /// </summary>
        /// <param name="other">Дерево для сравнения.</param>
        /// <returns>Эквивалентны ли деревья.</returns>
        public bool Equals(SimpleTree other)
        {
            // Order-sensitive structural equality, in which the same values with siblings in a
            // different order are unequal.
            if (other == null)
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
            return Equals(obj as SimpleTree);
        }

        public override int GetHashCode()
        {
            // Built from the top-level nodes' hashes in order, so trees that are Equals hash alike.
            return Children.Aggregate(0, (hash, child) => (hash * 31) ^ child.GetHashCode()) ^ Children.Count.GetHashCode();
        }

        public override string ToString()
        {
            var stringBuilder = new StringBuilder();
            // The leading empty line separates the tree from any message text it is embedded in.
            stringBuilder.AppendLine();

            foreach (TreeNode child in Children)
            {
                stringBuilder.AppendLine(_levelSymbols + child.Value);
                TraverseNodeToGetString(child, stringBuilder, _levelSymbols);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Use a recursion to get a string with children of a certain node.
        /// </summary>
        /// <param name="node">A current node.</param>
        /// <param name="builder">A string builder.</param>
        /// <param name="levelSymbols">Level symbols for formatting a string output.</param>
        private static void TraverseNodeToGetString(TreeNode node, StringBuilder builder, string levelSymbols)
        {
            // Each level adds two more dashes. For example, a root child is printed with "--", its
            // child with "----", and the next level with "------".
            levelSymbols += _levelSymbols;

            TreeNodeList children = node.Children;
            if (children.Count > 0)
            {
                foreach (TreeNode child in children)
                {
                    builder.AppendLine(levelSymbols + child.Value);
                    TraverseNodeToGetString(child, builder, levelSymbols);
                }
            }
        }

        #endregion
    }
}

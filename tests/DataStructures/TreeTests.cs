/*
 * Tests SimpleTree and TreeNode. The checks cover a copy constructor that builds an equal but
 * independent tree, equality that depends on values, depth and sibling order, ToString output for
 * a whole tree and for a single node's path, and adding an existing node, which must set its
 * Parent.
 */
using System;
using System.Collections.Generic;
using NUnit.Framework;
using Testing.Helpers.DataStructures.Tree;

namespace Testing.Helpers.Tests.DataStructures
{
    [TestFixture]
    public class TreeTests
    {
        /// <summary>
        /// Builds A (B (C), D) and E.
        /// </summary>
        private static SimpleTree BuildTree()
        {
            var tree = new SimpleTree();
            TreeNode a = tree.Children.Add("A");
            a.Children.Add("B").Children.Add("C");
            a.Children.Add("D");
            tree.Children.Add("E");
            return tree;
        }

        [Test]
        public void CopyIsEqualAndIndependent()
        {
            SimpleTree tree = BuildTree();
            var copy = new SimpleTree(tree);

            Assert.IsTrue(copy.Equals(tree));
            // The copied node is found in a set built from the original, so equal nodes must also
            // give equal hash codes.
            Assert.IsTrue(new HashSet<TreeNode> { tree.Children[0] }.Contains(copy.Children[0]));
            // Parent links in the copy point to copied nodes, not to the original tree.
            Assert.AreSame(copy.Children[0], copy.Children[0].Children[0].Parent);

            copy.Children[0].Children[0].Children[0].Value = "X";

            Assert.AreEqual("C", tree.Children[0].Children[0].Children[0].Value);
            Assert.IsFalse(copy.Equals(tree));
            // Changing only the grandchild C makes A unequal too, so node equality takes in every
            // descendant.
            Assert.IsFalse(copy.Children[0].Equals(tree.Children[0]));
        }

        [Test]
        public void SiblingOrderMatters()
        {
            var tree = new SimpleTree();
            TreeNode a = tree.Children.Add("A");
            a.Children.Add("D");
            a.Children.Add("B").Children.Add("C");
            tree.Children.Add("E");

            Assert.IsFalse(tree.Equals(BuildTree()));
        }

        [Test]
        public void ToStringPrintsLevelsAndPaths()
        {
            SimpleTree tree = BuildTree();
            string newLine = Environment.NewLine;

            // Each level adds two dashes: depth 1 gets "--", depth 3 gets "------". Every node is
            // followed by a newline, and the text also starts with one.
            Assert.AreEqual(
                newLine + "--A" + newLine + "----B" + newLine + "------C" + newLine + "----D" + newLine + "--E" + newLine,
                tree.ToString());
            // The path runs from the top-level node down to this one, joined by "-"; the tree
            // itself adds no name.
            Assert.AreEqual("Full path to tree node - «A-B-C»", tree.Children[0].Children[0].Children[0].ToString());
        }

        [Test]
        public void AddingANodeSetsItsParent()
        {
            SimpleTree tree = BuildTree();
            var node = new TreeNode("F");

            // Children[1] is E, so F becomes E's child and its path is E-F.
            tree.Children[1].Children.Add(node);

            Assert.AreSame(tree.Children[1], node.Parent);
            Assert.AreEqual("Full path to tree node - «E-F»", node.ToString());
        }
    }
}

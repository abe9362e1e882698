using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaretix.InShop.Utils.Optimalization
{
    /// <summary>
    /// Walks a decision tree whose shape is learned while walking. Each path chooses at random
    /// among the branches whose subtrees are not yet walked through, so paths do not repeat until
    /// the whole tree is walked. option is the number of leading branches that are preferred:
    /// the others are chosen only when those are walked through (0 = no preference).
    /// </summary>
    public class TreeWalker : ITreeNavigator
    {
        class Node
        {
            public Branch[] Branches;
            public int Preferred;
            public Branch Parent;
        }

        class Branch : IBranch
        {
            public int Index { get; set; }
            public Node Owner;
            public Node Child;
            public bool Finished;
        }

        readonly Node _root;
        Node _current;
        readonly Random _rnd = new Random();

        public TreeWalker(int branches, int option, TreeWalkingOptions options)
        {
            _root = createNode(branches, option, null);
            _current = _root;
        }

        static Node createNode(int branches, int option, Branch parent)
        {
            Node node = new Node { Preferred = option, Parent = parent };
            node.Branches = Enumerable.Range(0, branches).Select(i => new Branch { Index = i, Owner = node }).ToArray();
            return node;
        }

        public void StartNewPath()
        {
            _current = _root;
        }

        public IBranch SelectBranch()
        {
            List<Branch> choice = _current.Branches.Where(b => !b.Finished && b.Index < _current.Preferred).ToList();
            if (choice.Count == 0)
                choice = _current.Branches.Where(b => !b.Finished).ToList();
            // The whole subtree is walked: any branch will do.
            if (choice.Count == 0)
                choice = _current.Branches.ToList();
            return choice[_rnd.Next(choice.Count)];
        }

        public IBranch SelectBranch(int index)
        {
            return _current.Branches[index];
        }

        public void StepIn(IBranch branch, int branches, int option)
        {
            Branch b = (Branch)branch;
            if (branches <= 0)
            {
                // End of the path: the branch is walked, and so is every node above it whose
                // branches are all walked.
                while (b != null)
                {
                    b.Finished = true;
                    if (b.Owner.Branches.Any(x => !x.Finished))
                        break;
                    b = b.Owner.Parent;
                }
                _current = _root;
                return;
            }
            if (b.Child == null)
                b.Child = createNode(branches, option, b);
            _current = b.Child;
        }

        public void StepIn(IBranch branch, int branches)
        {
            StepIn(branch, branches, 0);
        }
    }
}

/*
 * Holds a tree keyed by relationship chains. Each node stores the rules to mark dirty on the
 * instances that reach it, plus one branch per relationship. AddDirtyRule follows a chain one
 * relationship at a time, creating branches as needed, and stores the rule at the node where the
 * chain ends. DirtyAffectedRules starts from a set of instances and marks this node's rules dirty
 * on each of them. It then follows each branch's relationship to its possible targets and repeats
 * at that branch. For example, a rule added with chain [R1, R2] is marked dirty on the instances
 * reached from the start through R1 and then R2.
 */
using System;
using Oracle.Determinations.Masquerade;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using ArrayIndexOutOfBoundsException = Oracle.Determinations.Masquerade.Lang.ArrayIndexOutOfBoundsException;
using Exception = System.Exception;
using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
using IndexOutOfBoundsException = Oracle.Determinations.Masquerade.Lang.IndexOutOfBoundsException;
using IO = Oracle.Determinations.Masquerade.IO;
using NullPointerException = Oracle.Determinations.Masquerade.Lang.NullPointerException;
using StringBuilder = System.Text.StringBuilder;

namespace Oracle.Determinations.Engine.Local
{
    public sealed class RuleDirtyTree : Oracle.Determinations.Masquerade.IO.Serializable
    {
        /// <summary>
        /// Rules stored at this node. Because this is a set, adding the same rule twice stores it
        /// once.
        /// </summary>
        private readonly Set m_RulesToDirty = new HashSet();
        /// <summary>
        /// Maps each relationship to the subtree reached by following it from this node.
        /// </summary>
        private readonly Map m_Branches = new HashMap();

        internal void AddDirtyRule(AbstractRule rule, List relationshipChain)
        {
            AddDirtyRule(rule, relationshipChain, 0);
        }

        /// <summary>
        /// index is the position reached in the chain. When it equals the chain's size the rule is
        /// stored here, so an empty chain stores the rule at the root.
        /// </summary>
        private void AddDirtyRule(AbstractRule rule, List relationshipChain, int index)
        {
            if (index == relationshipChain.Size())
            {
                m_RulesToDirty.Add(rule);
            }
            else
            {
                LocalRelationship rel = (LocalRelationship)relationshipChain.Get(index);
                RuleDirtyTree tree = FollowBranch(rel);
                tree.AddDirtyRule(rule, relationshipChain, index + 1);
            }
        }

        /// <summary>
        /// Creates a missing branch on first use, so chains that share a prefix share the same
        /// subtrees.
        /// </summary>
        private RuleDirtyTree FollowBranch(LocalRelationship relationship)
        {
            RuleDirtyTree tree = (RuleDirtyTree)m_Branches.Get(relationship);
            if (tree == null)
            {
                tree = new RuleDirtyTree();
                m_Branches.Put(relationship, tree);
            }
            return tree;
        }

        /// <summary>
        /// Wraps a single instance in a set and uses the set-based walk.
        /// </summary>
        internal void DirtyAffectedRules(LocalEntityInstance instance)
        {
            Set set = new HashSet();
            set.Add(instance);
            DirtyAffectedRules(set);
        }

        internal void DirtyAffectedRules(Set instances)
        {
            // Every rule at this node is marked dirty immediately on every instance in the set.
            for (Iterator targetRule = m_RulesToDirty.Iterator(); targetRule.HasNext();)
            {
                AbstractRule rule = (AbstractRule)targetRule.Next();
                for (Iterator i = instances.Iterator(); i.HasNext();)
                {
                    LocalEntityInstance inst = (LocalEntityInstance)i.Next();
                    inst.MarkDirtyImmediate(rule);
                }
            }
            for (Iterator branchIterator = m_Branches.KeySet().Iterator(); branchIterator.HasNext();)
            {
                LocalRelationship rel = (LocalRelationship)branchIterator.Next();
                // Collects the possible targets of all instances through this branch's
                // relationship, and the set removes targets reached more than once.
                Set newInstances = new HashSet();
                for (Iterator ii = instances.Iterator(); ii.HasNext();)
                {
                    LocalEntityInstance instance = (LocalEntityInstance)ii.Next();
                    RelationshipRegistry reg = instance.GetLocalSession().GetRelationships();
                    for (Iterator i2 = reg.GetPossibleTargets(rel, instance, false).Iterator(); i2.HasNext();)
                    {
                        RelationshipTarget target = (RelationshipTarget)i2.Next();
                        newInstances.Add(target.instance);
                    }
                }
                // The key comes from the existing branches, so FollowBranch finds a subtree here
                // instead of creating one. An empty target set marks nothing.
                FollowBranch(rel).DirtyAffectedRules(newInstances);
            }
        }
    }
}

/*
 * Orders a sequence of objects by priority rules that each object supplies itself or through
 * attributes on its class. Sort wraps each element in a Node keyed by its prioritized type and
 * links the nodes in both directions. It then rejects cycles and spreads before-all and after-all
 * flags along the links. Finally it splits the nodes into three groups, orders each group
 * separately and joins them. The private helpers share the type-to-node dictionary built at the
 * start, so they run only after it is complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SolmeTix
{
    /// <summary>
    /// Solves priority dependencies and sorts elements by it.
    /// </summary>
    public class PrioritySolver : IPrioritySolver
    {
        public IEnumerable<T> Sort<T>(IEnumerable<T> sequence)
        {
            // Fewer than two elements need no ordering, so the input is returned as is; Count
            // enumerates the sequence, and the loop below enumerates it again.
            if (sequence.Count() < 2) return sequence;
            var nodes = new Dictionary<Type, Node>();
            foreach (var element in sequence) 
            {
                var node = new Node(element);
                // Nodes are keyed by prioritized type, so two elements with the same type make
                // Dictionary.Add throw.
                nodes.Add(node.Type, node);
            }
            // Rules naming a type that has no node of its own are kept as deferred actions, keyed
            // by that type, and applied later to matching nodes.
            var missingTypes = new Dictionary<Type, List<Action<Node>>>();
            foreach (var node in nodes.Values) 
            {
                // Each rule is recorded on both ends: A declaring B lower gives A a lower link to
                // B and B a higher link to A, while a rule naming the node's own type is ignored.
                foreach (var type in node.InstancePriority.LowerPriorityTypes)
                {
                    if (!nodes.ContainsKey(type)) 
                        missingTypes.GetOrAdd(type, x => new List<Action<Node>>()).Add(x =>
                                                                                      {
                                                                                          if (node != x)
                                                                                          {
                                                                                              node.LowerPriorityTypes.Add(x.Type);
                                                                                              x.HigherPriorityTypes.Add(node.Type);
                                                                                          }
                                                                                      });
                    else
                        if (node.Type != type) 
                        {
                            node.LowerPriorityTypes.Add(type);
                            nodes[type].HigherPriorityTypes.Add(node.Type);
                        }
                }
                // Same as the loop above with higher and lower swapped.
                foreach (var type in node.InstancePriority.HigherPriorityTypes)
                {
                    if (!nodes.ContainsKey(type)) 
                        missingTypes.GetOrAdd(type, x => new List<Action<Node>>()).Add(x =>
                                                                                      {
                                                                                          if (node != x)
                                                                                          {
                                                                                              node.HigherPriorityTypes.Add(x.Type);
                                                                                              x.LowerPriorityTypes.Add(node.Type);
                                                                                          }
                                                                                      });
                    else
                        if (node.Type != type) 
                        {
                            node.HigherPriorityTypes.Add(type);
                            nodes[type].LowerPriorityTypes.Add(node.Type);
                        }
                }
            }

            // Each node whose type passes Is against a missing type receives that type's deferred
            // links, so every link names a type present in nodes; the node != x check skips
            // self-links.
            if (missingTypes.Count > 0)
                foreach (var node in nodes.Values) 
                    foreach (var missingType in missingTypes) 
                        if (node.Type.Is(missingType.Key)) 
                            foreach (var resolve in missingType.Value) 
                                resolve(node);   
            
            // Cycles must be rejected before propagation, whose recursion sets flags without
            // checking them and would never end on a cycle.
            CheckCycles(nodes);
            
            // A before-all node makes every node above it before-all, and an after-all node makes
            // every node below it after-all, so links between groups only point from an earlier
            // group to a later one.
            foreach (var node in nodes.Values) 
            {
                SetBeforeAllForHigherPriorityTypes(node, nodes);
                SetAfterAllForLowerPriorityTypes(node, nodes);
            }

            foreach (var node in nodes.Values) 
            {
                // A node that is both, by its own rule or through propagation, fits neither outer
                // group.
                if (node.IsRunsBeforeAll && node.IsRunsAfterAll) 
                {
                    throw new Exception("Type '{0}' have priority conflict".FormatWith(node.Type));
                }
            }

            
            // After the conflict check the three groups are disjoint, and their results are
            // concatenated in before-all, standard, after-all order.
            var beforeAllNodes = nodes.Values.Where(x => x.IsRunsBeforeAll).ToList();
            var standardNodes = nodes.Values.Where(x => !x.IsRunsAfterAll && !x.IsRunsBeforeAll).ToList();
            var afterAllNodes = nodes.Values.Where(x => x.IsRunsAfterAll).ToList();
            var result = SolvePriority(beforeAllNodes);
            result.AddRange(SolvePriority(standardNodes));
            result.AddRange(SolvePriority(afterAllNodes));
            return result.Select(x => x.Instance).Cast<T>();
        }

        #region private methods
        
        /// <summary>
        /// Walks down lower-priority links from every node without higher links, and throws if
        /// there is no such root, if a walk meets a node still in progress, or if some nodes are
        /// never reached. Example: A above B and B above A leaves no root; a root C beside a
        /// separate cycle D, E reaches only C, so D and E are listed.
        /// </summary>
        private void CheckCycles(Dictionary<Type, Node> nodes)
        {
            if (nodes.Count == 0) return;
            var rootElements = nodes.Values.Where(x => x.HigherPriorityTypes.Count == 0);
            if (!rootElements.Any()) throw new Exception("Sequence have cyclic priority dependencies. Root level types aren't founded.");
            var state = new Dictionary<Type, int>();
            foreach (var node in rootElements) CheckCycles(node, state, nodes);
            if (state.Count != nodes.Count) 
            {
                var lostTypes = new List<Type>(nodes.Keys.Where(x => !state.ContainsKey(x)));
                string message = string.Empty;
                lostTypes.ForEach(x => message += x.Name + "; ");
                throw new Exception("Sequence have cyclic priority dependencies for types {0}".FormatWith(message));
            }
        }

        //state - 0 - initial, 1 - in process, 2 - cheked
        private void CheckCycles(Node node, Dictionary<Type, int> state, Dictionary<Type, Node> nodes)
        {
            // Depth-first search: a node met again while still marked 1 lies on its own
            // lower-priority path, which is a cycle, while 2 means it was fully checked and is
            // skipped.
            int nodeState = state.GetOrDefault(node.Type);
            if (nodeState == 2) return;
            if (nodeState == 1) throw new Exception("Sequence have cyclic priority dependencies for type '{0}'".FormatWith(node.Type));
            state[node.Type] = 1;
            foreach (var lowerType in node.LowerPriorityTypes) CheckCycles(nodes[lowerType], state, nodes);
            state[node.Type] = 2;
        }
        
        /// <summary>
        /// Starts from the nodes that have no higher-priority node inside this group, sorted by
        /// name then namespace so ties resolve the same way on each run; links to nodes outside the
        /// group are ignored.
        /// </summary>
        private List<Node> SolvePriority(List<Node> nodes)
        {
            if (nodes.Count == 0) return nodes;
            var priorityDict = nodes.ToDictionary(x => x.Type);
            var rootNodes = nodes.Where(x => !x.HigherPriorityTypes.Any(priorityDict.ContainsKey)).OrderBy(x => "{0}_{1}".FormatWith(x.Type.Name, x.Type.Namespace));
            var sorted = new List<Node>();
            foreach (var node in rootNodes) SolvePriority(node, sorted, priorityDict);
            return sorted;
        }

        private void SolvePriority(Node node, List<Node> sorted, Dictionary<Type, Node> nodes)
        {
            if (sorted.Contains(node)) return;
            // A node waits until all its higher-priority nodes in the group are placed, and the
            // last of them to be placed visits it again as a lower type. Example: with A and B
            // both above C, A is added, C is skipped because B is not yet placed, then B is added
            // and C follows, giving A, B, C.
            foreach (var higherType in node.HigherPriorityTypes) 
                if (nodes.ContainsKey(higherType) && !sorted.Contains(nodes[higherType]))
                    return;
            sorted.Add(node);
            // Lower types are visited in the same name order as the roots.
            foreach (var lowerType in node.LowerPriorityTypes.OrderBy(x => "{0}_{1}".FormatWith(x.Name, x.Namespace)))
                if (nodes.ContainsKey(lowerType)) SolvePriority(nodes[lowerType], sorted, nodes);
        }
        
        /// <summary>
        /// The indexer relies on every link naming a type present in nodes, which Sort ensures
        /// before calling this.
        /// </summary>
        private void SetBeforeAllForHigherPriorityTypes(Node node, Dictionary<Type, Node> nodes)
        {
            if (!node.IsRunsBeforeAll) return;
            foreach (var higherType in node.HigherPriorityTypes) 
            {
                nodes[higherType].IsRunsBeforeAll = true;
                SetBeforeAllForHigherPriorityTypes(nodes[higherType], nodes);
            }
        }
        
        /// <summary>
        /// Mirror of the method above, following lower links and the after-all flag.
        /// </summary>
        private void SetAfterAllForLowerPriorityTypes(Node node, Dictionary<Type, Node> nodes)
        {
            if (!node.IsRunsAfterAll) return;
            foreach (var lowerType in node.LowerPriorityTypes) 
            {
                nodes[lowerType].IsRunsAfterAll = true;
                SetAfterAllForLowerPriorityTypes(nodes[lowerType], nodes);
            }
        }
        #endregion

        #region nested types
        
        /// <summary>
        /// Graph vertex for one element: Sort fills the two link sets, and the flags start from the
        /// element's priority but may be raised by propagation.
        /// </summary>
        private class Node
        {
            public readonly HashSet<Type> HigherPriorityTypes;
            public readonly HashSet<Type> LowerPriorityTypes;
            public readonly IPriority InstancePriority;
            public readonly Type Type;
            public readonly object Instance;
            public bool IsRunsBeforeAll;
            public bool IsRunsAfterAll;
            
            public Node(object instance)
            {
                HigherPriorityTypes = new HashSet<Type>();
                LowerPriorityTypes = new HashSet<Type>();
                Instance = instance;
                InstancePriority = GetPriority(instance);
                // Type comes from the priority, not from the instance, so an element can stand for
                // a type other than its runtime type.
                Type = InstancePriority.PrioritizedType;
                IsRunsBeforeAll = InstancePriority.IsRunsBeforeAll;
                IsRunsAfterAll = InstancePriority.IsRunsAfterAll;
            }
            
            private IPriority GetPriority(object instance)
            {
                // An object that supplies its own priority takes precedence over attributes on its
                // class.
                var prioritizedObject = instance as IPrioritizedObject;
                if (prioritizedObject != null) return prioritizedObject.Priority;
                return GetTypePriority(instance.GetType()) ?? new Priority(instance.GetType());
            }
        }

        #endregion

        /// <summary>
        /// Builds a priority for a type from its class attributes, inherited ones included; a type
        /// with none of them gets the Priority exactly as constructed.
        /// </summary>
        public static Priority GetTypePriority(Type type)
        {
            var priority = new Priority(type);
            var info = type.GetTypeInfo();
            if (type.IsDefined(typeof(RunsBeforeAllAttribute), true)) priority.BeforeAll();
            if (type.IsDefined(typeof(RunsAfterAllAttribute), true)) priority.AfterAll();
            // The attribute's Types array is passed on as given, so a bare attribute passes an
            // empty array.
            if (type.IsDefined(typeof(RunsBeforeTypesAttribute), true)) priority.Before(info.GetCustomAttribute<RunsBeforeTypesAttribute>().Types);
            if (type.IsDefined(typeof(RunsAfterTypesAttribute), true)) priority.After(info.GetCustomAttribute<RunsAfterTypesAttribute>().Types);
            return priority;
        }
    }
}

/*
 * Holds a filter's rules as a tree of Frame nodes, each with a string id, its children and a Data
 * record of category, parameter, value and two integer codes. Nodes are found, numbered, flattened
 * and pruned by recursive depth-first walks keyed on the id. Bundle groups Data records under one
 * logical code.
 */
using System.Collections.Generic;

namespace PELROLIN.Revit.Tools.Cmd.Filter
{
    public class Frame
    {
        public string uuid { get; set; }
        public List<Frame> child { get; set; }
        public int Idx { get; set; }

        public Data data { get; set; }
        [Newtonsoft.Json.JsonIgnore] // the row control is not part of the rules written out
        public System.Windows.Forms.Control ctrl { get; set; }

        public Frame(string id)
        {
            this.uuid = id;
            this.child = new List<Frame>();
            this.Idx = 0;
            this.data = new Data();
        }

        /// <summary>
        /// Numbers nodes in pre-order, with each node taking the next counter value before its
        /// children; starting at 0 on a root with two leaf children gives the root 1 and the
        /// children 2 and 3.
        /// </summary>
        public void UpdateIdx(ref int counter)
        {
            Idx = ++counter;

            foreach (var c in child)
            {
                c.UpdateIdx(ref counter);
            }
        }

        public void AddChild(Frame c)
        {
            this.child.Add(c);
        }

        public void RemoveChild(Frame c)
        {
            this.child.Remove(c);
        }

        /// <summary>
        /// Returns the first match in a pre-order depth-first search, so with duplicate ids the
        /// earliest one wins; returns null if nothing matches.
        /// </summary>
        public Frame findNode(string struuid)
        {
            if (this.uuid == struuid)
            {
                return this;
            }

            foreach (var item in this.child)
            {
                var result = item.findNode(struuid);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Ignores this instance and appends node and then its subtree, in pre-order, to the
        /// caller's list.
        /// </summary>
        public void FlattenTreeRecursive(Frame node, List<Frame> flattenedList)
        {
            flattenedList.Add(node);

            foreach (var childNode in node.child)
            {
                FlattenTreeRecursive(childNode, flattenedList);
            }
        }

        /// <summary>
        /// 모든 자식을 삭제하는 함수
        /// </summary>
        public void RemoveAllChildren()
        {
            this.child.Clear();
        }

        /// <summary>
        /// Only removes descendants, never the node it is called on. The loop runs backwards so
        /// that RemoveAt does not shift entries that are still unvisited. Every matching descendant
        /// is removed, and the subtrees of removed nodes are not searched.
        /// </summary>
        public void RemoveNodeAndChildrenByUUID(string targetUUID)
        {
            for (int i = child.Count - 1; i >= 0; i--)
            {
                Frame childFrame = child[i];
                if (childFrame.uuid == targetUUID)
                {
                    childFrame.RemoveAllChildren();
                    child.RemoveAt(i);
                }
                else
                {
                    // 자식 노드도 검사
                    childFrame.RemoveNodeAndChildrenByUUID(targetUUID);
                }
            }
        }
    }

    public class Data
    {
        public string category { get; set; }
        public string parameter { get; set; }
        public string value { get; set; }
        public int logical { get; set; }
        public int comparison { get; set; }

        public Data()
        {
            this.category = null;
            this.parameter = null;
            this.value = null;
            this.logical = 0;
            this.comparison = 0;
        }
    }

    public class Bundle
    {
        public int logical { get; set; }
        public List<Data> data { get; set; }

        public Bundle()
        {
            data = new List<Data>();
        }

        public void Clear()
        {
            logical = 0;
            data.Clear();
        }
    }
}

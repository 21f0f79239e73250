/*
 * Serializable tree description: a set of option flags plus a list of top-level TreeNode items,
 * which stays null until data is assigned.
 */
namespace WelvaNo.Model
{
    using System.Collections.Generic;
    /// <summary>
    /// 树
    /// </summary>
    public class Tree
    {
        public string url { get; set; }
        public string method { get; set; }
        public bool animate { get; set; }
        public bool checkbox { get; set; }
        public bool cascadeCheck { get; set; }
        public bool onlyLeafCheck { get; set; }
        public bool dnd { get; set; }
        public List<TreeNode> data { get; set; }
    }
}

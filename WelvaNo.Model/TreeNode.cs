/*
 * Recursive tree node; children is null until assigned, and attributes serializes as whatever
 * object it holds.
 */
namespace WelvaNo.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// 树节点
    /// </summary>
    public class TreeNode
    {
        public int id { get; set; }
        public string text { get; set; }
        public bool Checked { get; set; }
        public object attributes { get; set; }
        public List<TreeNode> children { get; set; }
    }
}

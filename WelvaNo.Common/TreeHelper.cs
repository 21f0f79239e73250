/*
 * Builds a nested tree from flat permission records: records whose parent is null or not in the
 * list become roots, and each level is filled recursively from the records naming it as parent.
 */
using System.Collections.Generic;
using System.Linq;
using WelvaNo.Model;

namespace WelvaNo.Common
{
    /// <summary>
    /// 权限列表转树
    /// </summary>
    public class TreeHelper
    {
        public static List<TreeNode> ToTreeNodes(List<AuthInfo> list)
        {
            var ids = list.Select(a => a.id).ToList();
            //父节点不在列表中的作为根节点
            return Children(list, list.Where(a => a.Parid == null || !ids.Contains(a.Parid.Value)));
        }

        private static List<TreeNode> Children(List<AuthInfo> list, IEnumerable<AuthInfo> level)
        {
            // Each level is ordered by Sort, and c.id != a.id stops a record from being listed as
            // its own child.
            return level.OrderBy(a => a.Sort).Select(a => new TreeNode
            {
                id = a.id,
                text = a.Name,
                attributes = new { url = a.Url },
                children = Children(list, list.Where(c => c.Parid == a.id && c.id != a.id))
            }).ToList();
        }
    }
}

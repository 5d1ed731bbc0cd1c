/*
 * Enables the list's context menu items only when the caller is a list view with at least one
 * selected row.
 */
using ICSharpCode.Core;
using System.Windows.Forms;

namespace AutoDownloadFile
{
    //列表上面的右击菜单的控制
    public class SelectedLoadDownTaskConditionEvaluator : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            if (caller is ListView)
            {
                ListView listView = caller as ListView;
                // A list view with no selection gives false; the condition argument is never read.
                if (listView != null && listView.SelectedItems.Count != 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

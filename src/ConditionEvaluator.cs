/*
 * Three IConditionEvaluator implementations that decide from the current UI selection whether a
 * menu item applies. Each one checks the caller's type first and returns false for any other
 * caller. The condition argument is never read, so the answer depends only on the caller's
 * selection.
 */
using ICSharpCode.Core;
using System.Windows.Forms;

namespace AutoDownloadFile
{
    //树结构上选择任务的事件
    public class TaskConditionEvaluator : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            // A task is selected only when the node's Tag is a LoadDownTask, so the root and any
            // other node without a task give false.
            if (caller is TaskExplore)
            {
                TaskExplore taskExplore = caller as TaskExplore;
                TreeView treeView = taskExplore.GetTreeView();
                if (treeView != null)
                {
                    // SelectedNode is null when nothing is selected.
                    if (treeView.SelectedNode != null && treeView.SelectedNode.Tag is LoadDownTask)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    //列表中删除
    public class DeleteCameraConditionEvaluator : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            if (caller is DownloadTaskForm)
            {
                DownloadTaskForm taskForm = caller as DownloadTaskForm;
                ListView lv = taskForm.GetListView();
                // A null list view or an empty selection gives false; one or more selected rows
                // give true.
                if (lv != null && lv.SelectedItems.Count != 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    //控制任务的属性设置的菜单项
    public class TaskPropertyConditionEvaluator : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            if (caller is TaskExplore)
            {
                TaskExplore taskExplore = caller as TaskExplore;
                TreeView treeView = taskExplore.GetTreeView();
                if (treeView != null)
                {
                    // The node must both exist and carry a task before the task's state is read.
                    if (treeView.SelectedNode != null && treeView.SelectedNode.Tag is LoadDownTask)
                    {
                        LoadDownTask task = treeView.SelectedNode.Tag as LoadDownTask;
                        //将任务下载任务正在下载的时候不能对任务进行属性的调整
                        if (task.TaskState != TaskState.Downloading)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}

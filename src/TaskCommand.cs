/*
 * Holds the two tree commands for a stored task. Delete asks for confirmation, removes the task
 * from ManageTasks.Tasks and from the tree, then selects the root. Edit opens DownloadTaskForm on
 * the task and, on OK, writes the result back to the tree node and to the list in the download
 * view.
 */
using System.Collections.Generic;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;

namespace AutoDownloadFile
{
    //删除任务信息
    public class DeleteTaskCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (base.Owner is TaskExplore)
            {
                TaskExplore taskExplore = base.Owner as TaskExplore;
                TreeView treeView = taskExplore.GetTreeView();
                if (treeView != null)
                {
                    TreeNode taskNode = treeView.SelectedNode;
                    LoadDownTask task = taskNode.Tag as LoadDownTask;
                    // The root and other nodes without a task ask nothing and delete nothing.
                    if (task != null && MessageService.AskQuestion("是否要删除<" + task.TaskName + ">?", "询问"))
                    {
                        // Removes the task from the stored list and from the tree, then selects the
                        // root; the already queued downloads are not touched.
                        ManageTasks.Tasks.Remove(task);
                        taskNode.Remove();
                        // Selection moves to the first top-level node, which serves as the root.
                        treeView.SelectedNode = treeView.Nodes[0];
                    }
                }
            }
        }
    }

    //编辑任务的属性信息
    public class EditTaskCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            TaskExplore taskExplore = base.Owner as TaskExplore;
            if (taskExplore != null)
            {
                TreeView treeView = taskExplore.GetTreeView();
                if (treeView != null)
                {
                    TreeNode treeNode = treeView.SelectedNode;
                    //获得当前选择的树节点
                    LoadDownTask task = treeNode.Tag as LoadDownTask;
                    if (task != null)
                    {
                        string taskName = task.TaskName;//保存了原来任务的名字
                        // The form gets the existing task; its name was read before this, so a
                        // rename can be seen after the dialog closes.
                        DownloadTaskForm taskForm = new DownloadTaskForm(task);
                        if (taskForm.ShowDialog() == DialogResult.OK)
                        {
                            if (taskName != taskForm.Task.TaskName)//如果名字有更改的话要在树节点上面更新
                            {
                                treeNode.Text = taskForm.Task.TaskName;
                            }
                            // The Tag is set to the form's Task on every OK, so the node holds
                            // whatever task object the form returns.
                            treeNode.Tag = taskForm.Task;
                            // The shared download view is looked up here, so the update reaches
                            // the list shown there; a cancelled dialog changes neither the node
                            // nor the list.
                            AutoDownloadView view = DownloadViewContent.Instance.GetView();
                            view.UpdateListView(taskForm.Task);//修改List上的状态
                        }
                    }
                }
            }
        }
    }
}

/*
 * Creates a normal download task: it opens an empty DownloadTaskForm and, on OK, marks the task
 * normal, stores it in ManageTasks and adds it to the task tree under its name.
 */
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace AutoDownloadFile
{
    public class NewNormalTaskCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            TaskExplore taskExplore = base.Owner as TaskExplore;
            if (taskExplore != null)
            {
                DownloadTaskForm taskForm = new DownloadTaskForm();
                if (taskForm.ShowDialog() == DialogResult.OK)
                {
                    // The type is set after the dialog closes and before the task is stored;
                    // normal tasks move to each new day.
                    taskForm.Task.FileType = TaskType.normal;
                    ManageTasks.Add(taskForm.Task);
                    taskExplore.Add(taskForm.Task.TaskName, taskForm.Task);
                }
            }
        }
    }
}

/*
 * Creates a special download task: the same flow as a normal task, except that the form is first
 * set up for special times and the stored task is marked special.
 */
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace AutoDownloadFile
{
    public class NewSpecialTaskCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            TaskExplore taskExplore = base.Owner as TaskExplore;
            if (taskExplore != null)
            {
                DownloadTaskForm taskForm = new DownloadTaskForm();
                // Called before the dialog opens, so the form shows the special time setup from
                // the start.
                taskForm.SetSpecialTime();
                if (taskForm.ShowDialog() == DialogResult.OK)
                {
                    // Special tasks keep their dates; once the start time has passed at login they
                    // are dropped from the list the timer walks.
                    taskForm.Task.FileType = TaskType.special;
                    ManageTasks.Add(taskForm.Task);
                    taskExplore.Add(taskForm.Task.TaskName, taskForm.Task);
                }
            }
        }
    }
}

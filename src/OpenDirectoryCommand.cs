/*
 * Opens the download folder of the task selected in a list view, or shows a message when that
 * folder does not exist.
 */
using TORTAVIA.NetView.AddIn;
using System.Windows.Forms;
using ICSharpCode.Core;
using System.Diagnostics;
using System.IO;

namespace AutoDownloadFile
{
    public class OpenDirectoryCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            ListView listView = base.Owner as ListView;
            if (listView.SelectedItems.Count > 0)
            {
                // Only the first selected row is used, and only when it holds a task; other rows
                // do nothing.
                if (listView.SelectedItems[0].Tag is LoadDownTask)
                {
                    LoadDownTask task = listView.SelectedItems[0].Tag as LoadDownTask;
                    // The folder is checked first; when it exists, Process.Start opens it through
                    // the shell, so it appears in the file browser.
                    if (Directory.Exists(task.DownloadPath))
                    {
                        Process.Start(task.DownloadPath);
                    }
                    else
                    {
                        MessageService.ShowMessage("不存在此文件夹!");
                    }
                }
            }
        }
    }
}

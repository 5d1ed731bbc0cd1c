/*
 * Shows the download view: if one is already open, its window is brought to the front; otherwise
 * the shared DownloadViewContent instance is opened. The manager command adds nothing to the
 * command it inherits from.
 */
using TORTAVIA.NetView.AddIn;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.Core;
using SearchAddIns.FileSearch;

namespace AutoDownloadFile
{
    //显示下载任务
    class ShowDownloadCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            foreach (IViewContent viewContent in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (viewContent is DownloadViewContent)
                {
                    viewContent.WorkbenchWindow.SelectWindow();
                    // Returning here keeps a second copy of the view from being opened.
                    return;
                }
            }
            DownloadViewContent content = DownloadViewContent.Instance;
            WorkbenchSingleton.Workbench.ShowView(content);
        }
    }

    //打开下载管理
    public class ManagerDownLoadCommand : DownLoadManagerCommand
    {
    }
}

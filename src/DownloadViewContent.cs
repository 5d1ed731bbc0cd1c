/*
 * Provides one lazily made view content that wraps a single AutoDownloadView for the workbench.
 * GetView and Control hand out the same view object, the title comes from resources, and
 * WorkbenchWindow is only stored.
 */
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;

namespace AutoDownloadFile
{
    /// <summary>
    /// The workbench view content that holds the one AutoDownloadView; made on first use, which
    /// comes after login.
    /// </summary>
    public class DownloadViewContent : IViewContent
    {
        private static DownloadViewContent m_Instance;
        /// <summary>
        /// Made together with the instance, so there is one view for the life of the process.
        /// </summary>
        private AutoDownloadView m_View = new AutoDownloadView();
        private IWorkbenchWindow m_WorkbenchWindow;

        private DownloadViewContent()
        {
        }

        public static DownloadViewContent Instance
        {
            get
            {
                // Created on first access; every later access returns the same object, so the view
                // keeps its state.
                if (m_Instance == null)
                {
                    m_Instance = new DownloadViewContent();
                }
                return m_Instance;
            }
        }

        public AutoDownloadView GetView()
        {
            return m_View;
        }

        public Control Control
        {
            get
            {
                return m_View;
            }
        }

        public string TitleName
        {
            get
            {
                // Looked up from the resources on each read.
                return ResourceService.GetString("TORTAVIA.ZalneDex.Galnolio.AutoDownload.Tasks");
            }
        }

        public IWorkbenchWindow WorkbenchWindow
        {
            get
            {
                return m_WorkbenchWindow;
            }
            set
            {
                m_WorkbenchWindow = value;
            }
        }
    }
}

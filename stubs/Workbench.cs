// Stand-in for SharpDevelop's workbench (ICSharpCode.SharpDevelop.Gui): the main window with its menu
// and one tab page per view content.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ICSharpCode.SharpDevelop.Gui
{
    public interface IWorkbenchWindow
    {
        void SelectWindow();
    }

    public interface IViewContent
    {
        Control Control { get; }
        string TitleName { get; }
        IWorkbenchWindow WorkbenchWindow { get; set; }
    }

    public class DefaultWorkbench : Form
    {
        private MenuStrip m_MainMenu = new MenuStrip();
        private TabControl m_TabControl = new TabControl();
        private List<IViewContent> m_ViewContentCollection = new List<IViewContent>();

        public DefaultWorkbench()
        {
            Text = "视频监控客户端";
            Size = new Size(900, 600);
            m_TabControl.Dock = DockStyle.Fill;
            m_MainMenu.Dock = DockStyle.Top;
            Controls.Add(m_TabControl);
            Controls.Add(m_MainMenu);
            MainMenuStrip = m_MainMenu;
        }

        public MenuStrip MainMenu
        {
            get
            {
                return m_MainMenu;
            }
        }

        public List<IViewContent> ViewContentCollection
        {
            get
            {
                return m_ViewContentCollection;
            }
        }

        public void ShowView(IViewContent content)
        {
            TabPage page = new TabPage(content.TitleName);
            content.Control.Dock = DockStyle.Fill;
            page.Controls.Add(content.Control);
            m_TabControl.TabPages.Add(page);
            content.WorkbenchWindow = new TabPageWindow(this, page);
            m_ViewContentCollection.Add(content);
            m_TabControl.SelectedTab = page;
        }

        // The window of one view: its tab page.
        private class TabPageWindow : IWorkbenchWindow
        {
            private DefaultWorkbench m_Workbench;
            private TabPage m_Page;

            public TabPageWindow(DefaultWorkbench workbench, TabPage page)
            {
                m_Workbench = workbench;
                m_Page = page;
            }

            public void SelectWindow()
            {
                m_Workbench.m_TabControl.SelectedTab = m_Page;
                m_Workbench.Activate();
            }
        }
    }

    public static class WorkbenchSingleton
    {
        private static DefaultWorkbench m_Workbench;

        public static DefaultWorkbench Workbench
        {
            get
            {
                // Made on first use in this stub; SharpDevelop's getter only returns the workbench
                // set up by its initializing step.
                if (m_Workbench == null)
                {
                    m_Workbench = new DefaultWorkbench();
                }
                return m_Workbench;
            }
        }
    }
}

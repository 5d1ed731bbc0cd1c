/*
 * Shows download tasks in a split view: the TaskExplore tree on the left and a details list on the
 * right with each task's name, state, target cameras and time range. Selecting a task in the tree
 * fills the list with that task. Selecting a node without a task fills it with every task in the
 * tree's task list. Toolbars for both panes are built from add-in tree paths when those paths
 * exist, and a timer refreshes them twice a second. Double-clicking a row opens the task editor;
 * on OK it renames the matching tree nodes and redraws the list.
 */
using System;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.ZalneDex.UI.Client;
using TORTAVIA.ZalneDex.Module.Entity;

namespace AutoDownloadFile
{
    public partial class AutoDownloadView : UserControl
    {
        private SplitContainer splitContainer1;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;

        /// <summary>
        /// The left-pane tree. Its Tasks list is the source for AllTaskView and
        /// TaskState_AfterSelect, and its selection drives what the list shows.
        /// </summary>
        private TaskExplore m_Explore = new TaskExplore();
        /// <summary>
        /// Add-in tree paths read by CreateLeftToolBars and CreateRightToolBars. If a path does not
        /// exist, that side gets no toolbar and its array field stays null.
        /// </summary>
        private readonly string LeftToolBarPath = "/Galnolio/Workbench/AutoDownloadView/Tasks/ToolBars";
        private readonly string RightToolBarPath = "/Galnolio/Workbench/AutoDownloadView/ListView/ToolBars";
        private ToolStrip[] m_RightToolBars;
        private ToolStrip[] m_LeftToolBars;
        
        public AutoDownloadView()
        {
            // InitializeComponent must run first, because Init uses splitContainer1 and listView1,
            // which it creates.
            InitializeComponent();
            Init();
        }
        private void Init()
        {
            m_Explore.Dock = DockStyle.Fill;
            splitContainer1.Panel1.Controls.Add(m_Explore);
            m_Explore.ItemSelectChanged += new EventHandler<LoadDownTaskArgs>(m_Explore_ItemSelectChanged);

            listView1.SmallImageList = TORTAVIA.ZalneDex.Utility.ImageListHelper.ImageList16X16;

            // Every 500 ms the tool bars are re-evaluated so button enabled states follow the
            // current selection and task states; the timer is disposed with the view's components.
            components = new System.ComponentModel.Container();
            Timer timer = new Timer(components);
            timer.Interval = 500;
            timer.Tick += new EventHandler(timer1_Tick);
            timer.Enabled = true;
            // Built after m_Explore is placed in Panel1, since the left toolbars are added into
            // m_Explore's own controls.
            m_LeftToolBars = CreateLeftToolBars();
            m_RightToolBars = CreateRightToolBars();
        }

        /// <summary>
        /// Used after a task is edited: the list is cleared and then shows only that task, even if
        /// it listed all tasks before.
        /// </summary>
        public void UpdateListView(LoadDownTask task)
        {
            listView1.Items.Clear();
            TaskView(task);
        }

        /// <summary>
        /// A null item means the selected node carries no task, such as the root, so every task is
        /// listed.
        /// </summary>
        private void m_Explore_ItemSelectChanged(object sender, LoadDownTaskArgs e)
        {
            listView1.Items.Clear();
            if (e.Item != null)
            {
                LoadDownTask task = e.Item;
                TaskView(task);
            }
            else
            {
                AllTaskView();
            }
        }
         /// <summary>
        /// 根据条件更新左侧工具栏按钮
        /// </summary>
        public void UpdateLeftToolBar()
        {
            // Null when the add-in path was missing at construction, in which case the timer tick
            // refreshes nothing on this side.
            if (m_LeftToolBars != null)
            {
                foreach (ToolStrip toolbar in m_LeftToolBars)
                {
                    ToolbarService.UpdateToolbar(toolbar);
                    toolbar.Refresh();
                }
            }
        }
        /// <summary>
        /// 动态更新右侧列表视图工具栏按钮
        /// </summary>
        public void UpdateRightToolBar()
        {
            // Same null rule as the left side; the array is filled once by CreateRightToolBars and
            // never rebuilt.
            if (m_RightToolBars != null)
            {
                foreach (ToolStrip toolbar in m_RightToolBars)
                {
                    ToolbarService.UpdateToolbar(toolbar);
                    toolbar.Refresh();
                }
            }
        }

        private void AllTaskView()
        {
            listView1.Items.Clear();
            foreach (LoadDownTask task in m_Explore.Tasks)
            {
                TaskView(task);
            }
        }

        /// <summary>
        /// Adds one row and keeps the task in Tag, which listView1_DoubleClick reads back. Each
        /// camera name is followed by a space, so cameras A and B give "A B "; a task with no
        /// cameras shows an empty cell.
        /// </summary>
        private void TaskView(LoadDownTask task)
        {
            ListViewItem myitem = listView1.Items.Add(task.TaskName);
            myitem.SubItems.Add(StateShow(task.TaskState));
            string cameraNames = "";
            foreach (CameraDevice camera in task.ListCameras)
            {
                cameraNames = cameraNames + camera.Name + " ";
            }
            myitem.SubItems.Add(cameraNames);
            // Shows the time of day of each time string.
            myitem.SubItems.Add(Convert.ToDateTime(task.VideoTimeBegin).ToLongTimeString() + "-" + Convert.ToDateTime(task.VideoTimeEnd).ToLongTimeString());
            myitem.Tag = task;
        }

        /// <summary>
        /// Maps a state to its localized label. Any other value, such as WaitDownloadingAll, shows
        /// an empty cell.
        /// </summary>
        private string StateShow(TaskState state)
        {
            switch (state)
            { 
                case TaskState.DownloadWaiting:
                    return ResourceService.GetString("TORTAVIA.ZalneDex.Galnolio.AutoDownload.WaitDownloading");
                case TaskState.Downloading:
                    return ResourceService.GetString("TORTAVIA.ZalneDex.Galnolio.AutoDownload.Downloading");
                case TaskState.Downloaded:
                    return ResourceService.GetString("TORTAVIA.ZalneDex.Galnolio.AutoDownload.Downloaded");
                case TaskState.DownloadOutdate:
                    return ResourceService.GetString("TORTAVIA.ZalneDex.Galnolio.AutoDownload.Outdate");
                default:
                    return "";
            }
        }

        /// <summary>
        /// Reads the state from the node's Tag as an integer value of TaskState. WaitDownloadingAll
        /// acts as "all" and lists every task; any other state lists only tasks in exactly that
        /// state.
        /// </summary>
        private void TaskState_AfterSelect(object sender, TreeViewEventArgs e)
        {
            int state = Convert.ToInt32(e.Node.Tag);
            TaskState taskState = (TaskState)state;
            listView1.Items.Clear();
            if (taskState != TaskState.WaitDownloadingAll)
            {
                foreach (LoadDownTask task in m_Explore.Tasks)
                {
                    if (task.TaskState == taskState)
                    {
                        TaskView(task);
                    }
                }
            }
            else
            {
                foreach (LoadDownTask task in m_Explore.Tasks)
                {
                    TaskView(task);
                }
            }
        }


        private void timer1_Tick(object sender, EventArgs e)
        {
            UpdateLeftToolBar();
            UpdateRightToolBar();
        }
        /// <summary>
        /// Returns null when the add-in path is missing. Otherwise the toolbars are created with
        /// m_Explore as their owner and added to m_Explore's controls, and the array may still be
        /// null if the service returns none.
        /// </summary>
        private ToolStrip[] CreateLeftToolBars()
        {
            if (AddInTree.ExistsTreeNode(LeftToolBarPath))
            {
                ToolStrip[] toolstrips = ToolbarService.CreateToolbars(m_Explore, LeftToolBarPath);
                if (toolstrips != null)
                {
                    foreach (ToolStrip toolstrip in toolstrips)
                    {
                        m_Explore.Controls.Add(toolstrip);
                    }
                }
                return toolstrips;
            }
            return null;
        }

        private ToolStrip[] CreateRightToolBars()
        {
            if (AddInTree.ExistsTreeNode(RightToolBarPath))
            {
                // Created with listView1 as owner but added to Panel2, next to the list.
                ToolStrip[] toolstrips = ToolbarService.CreateToolbars(listView1, RightToolBarPath);
                if (toolstrips != null)
                {
                    foreach (ToolStrip toolstrip in toolstrips)
                    {
                        splitContainer1.Panel2.Controls.Add(toolstrip);
                    }
                }
                return toolstrips;
            }
            return null;
        }
        /// <summary>
        /// Opens the editor for the task of the first selected row. Rows without a task in Tag do
        /// nothing.
        /// </summary>
        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            ListViewItem listItem = listView1.SelectedItems[0];
            LoadDownTask task = listItem.Tag as LoadDownTask; 
            if (task != null)
            {
                DownloadTaskForm form = new DownloadTaskForm(task);
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // Only direct children of the root node are scanned, and every one whose Tag
                    // is this same task object is renamed, without stopping at the first.
                    TreeView treeView = m_Explore.GetTreeView();
                    //编辑更新树节点名称
                    foreach (TreeNode node in treeView.Nodes[0].Nodes)
                    {
                        if (node.Tag == task)
                        {
                            node.Text = task.TaskName;
                        }
                    }
                    //编辑更新列表项
                    AutoDownloadView view = DownloadViewContent.Instance.GetView();
                    view.UpdateListView(task);
                }
            }
        }
    }
}

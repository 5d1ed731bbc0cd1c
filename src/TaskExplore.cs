/*
 * Left-hand tree of automatic download tasks: one root node with a child per task, whose icon
 * follows the task's state. Tasks come from ManageTasks.Tasks at construction, and Add appends
 * later nodes. Each task's StateChanged event updates its node's icon. Selecting a node sets
 * SelectItem, which raises ItemSelectChanged only when the selected task object changes; the root
 * yields null. Double-clicking a task that is not downloading opens the editor, then updates the
 * node and the download view's list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.ZalneDex.Module.Entity;
using TORTAVIA.ZalneDex.Utility;

namespace AutoDownloadFile
{
    public partial class TaskExplore : UserControl
    {
        /// <summary>
        /// Same list object as ManageTasks.Tasks, exposed through Tasks.
        /// </summary>
        private IList<LoadDownTask> m_Tasks;
        private LoadDownTask m_SelectItem;
        private readonly string ContextMenuPath = "/Galnolio/Workbench/AutoDownloadView/Tasks/ContextMenu";
        
        public TaskExplore()
        {
            InitializeComponent();
            //初始化资源管理树目录
            InitTreeView();
        }
        public TreeView GetTreeView()
        {
            return treeView1;
        }

        private void InitTreeView()
        {
            // Appended after the designer's state images, which hold indexes 0 to 3 used by
            // StateImageShow. With those four images, these two icons sit at 4 and 5, the root's
            // indexes below.
            imageList1.Images.Add(ResourceService.GetIcon("TORTAVIA.ZalneDex.Scene"));
            imageList1.Images.Add(ResourceService.GetIcon("TORTAVIA.ZalneDex.Scene.Open"));
            
            treeView1.ImageList = imageList1;
            m_Tasks = ManageTasks.Tasks;
            TreeNode root = treeView1.Nodes.Add(ResourceService.GetString("TORTAVIA.ZalneDex.Galnolio.AutoDownload.Tasks"));
            root.ImageIndex = 4;
            root.SelectedImageIndex = 5;
            foreach (LoadDownTask task in m_Tasks)
            {
                TreeNode child = root.Nodes.Add(task.TaskName);
                child.Tag = task;
                StateImageShow(task.TaskState, child);
                task.StateChanged += new EventHandler<TaskStateArgs>(task_StateChanged);
            }
            treeView1.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
            treeView1.DoubleClick += new EventHandler(treeView_DoubleClick);
            
            // Selecting the root raises AfterSelect with a null task. SelectItem starts null, so
            // no ItemSelectChanged is raised.
            treeView1.SelectedNode = treeView1.Nodes[0];
            treeView1.ExpandAll();
            
            // A context menu is set only if the add-in path exists and yields at least one item.
            CreateContextMenuStrip(this, ContextMenuPath);
        }
        private void CreateContextMenuStrip(Control c, string path)
        {
            if (AddInTree.ExistsTreeNode(path))
            {
                ContextMenuStrip menu = MenuService.CreateContextMenu(c, path);
                if (menu != null && menu.Items.Count > 0)
                {
                    c.ContextMenuStrip = menu;
                }
            }
        }
        /// <summary>
        /// Finds the first root child whose Tag is the same task object and sets its icon from the
        /// new state in e.Item. Senders that are not tasks are ignored.
        /// </summary>
        private void task_StateChanged(object sender, TaskStateArgs e)
        {
            LoadDownTask task = sender as LoadDownTask;
            if(task == null){
                return;
            }
            
            foreach (TreeNode node in treeView1.Nodes[0].Nodes)
            {
                if (node.Tag is LoadDownTask)
                {
                    LoadDownTask nodeTask = node.Tag as LoadDownTask;
                    if (nodeTask == task)
                    {
                        StateImageShow(e.Item,node);
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a tree node only; the task is not added to Tasks here. The node gets its state icon
        /// and follows later state changes.
        /// </summary>
        public TreeNode Add(string text,LoadDownTask task)
        {
            TreeNode root = treeView1.Nodes[0];
            TreeNode child = root.Nodes.Add(text);
            StateImageShow(task.TaskState, child);
            task.StateChanged += new EventHandler<TaskStateArgs>(task_StateChanged);
            child.Tag = task;
            root.Expand();
            return child;
        }

        /// <summary>
        /// Indexes 0 to 3 match the image keys waitfor, downing, already and overdue. Any other
        /// state keeps the node's current icon.
        /// </summary>
        private void StateImageShow(TaskState state, TreeNode node)
        {
            switch (state)
            {
                case TaskState.DownloadWaiting:
                    node.ImageIndex = 0;
                    node.SelectedImageIndex = 0;
                    break;
                case TaskState.Downloading:
                    node.ImageIndex = 1;
                    node.SelectedImageIndex = 1;
                    break;
                case TaskState.Downloaded:
                    node.ImageIndex = 2;
                    node.SelectedImageIndex = 2;
                    break;
                case TaskState.DownloadOutdate:
                    node.ImageIndex = 3;
                    node.SelectedImageIndex = 3;
                    break;
                default:
                    break;
            }
        }
        public IList<LoadDownTask> Tasks
        {
            get
            { 
                return  m_Tasks;
            }
        }

        private void treeView_DoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Refreshes the selected task's icon, then sets SelectItem. A node without a task, such as
        /// the root, sets it to null, which makes the view list all tasks.
        /// </summary>
        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if(e.Node != null)
            {
                LoadDownTask task = e.Node.Tag as LoadDownTask;
                if (task != null)
                {
                    StateImageShow(task.TaskState, e.Node);
                }
                this.SelectItem = task;
            }
        }

        public LoadDownTask SelectItem
        {
            get
            {
                return m_SelectItem;
            }
            set
            {
                // Compared by reference, so reselecting the same task raises nothing.
                if (m_SelectItem != value)
                {
                    m_SelectItem = value;
                    if (ItemSelectChanged != null)
                    {
                        // The tree control is passed as the sender, not this control.
                        ItemSelectChanged(treeView1, new LoadDownTaskArgs(m_SelectItem));
                    }
                }
            }
        }
        public event EventHandler<LoadDownTaskArgs> ItemSelectChanged;

        private void treeView1_DoubleClick(object sender, EventArgs e)
        {
            TreeNode selectnode = treeView1.SelectedNode;
            LoadDownTask task = selectnode.Tag as LoadDownTask;
            //由于目前下载内核不支持正在下载任务的编辑,此处处理为，正在下载的任务不允许编辑。
            string oldname = task != null ? task.TaskName : null;
            if (task != null && task.TaskState != TaskState.Downloading)
            {
                DownloadTaskForm edittaskform = new DownloadTaskForm(task);
                if (edittaskform.ShowDialog() == DialogResult.OK)
                {
                    if (oldname != edittaskform.Task.TaskName)
                    {
                        selectnode.Text = edittaskform.Task.TaskName;
                    }
                    // The Tag takes the dialog's task object, which may differ from the original,
                    // and the list then shows only that task.
                    selectnode.Tag = edittaskform.Task;
					AutoDownloadView view = DownloadViewContent.Instance.GetView();
                    view.UpdateListView(edittaskform.Task);
                }
            }
        }
    }
}

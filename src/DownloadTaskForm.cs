/*
 * Edits a download task in a modal dialog. The parameterless constructor makes a fresh task with a
 * new GUID and sets all three pickers to now; the other constructor copies an existing task's
 * fields into the controls. The chosen cameras live in m_SelectCameraDevices, which
 * SelectCameraDevices and GetListView open to code outside this form, such as the toolbars built
 * with this form as owner; that code calls CameraListChange to redraw the list and refresh the
 * toolbars. On OK, CheckInput must pass before the controls are written back into the task, its
 * download states are loaded and an edited task is saved.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.ZalneDex.Module.Entity;

namespace AutoDownloadFile
{
    // The task dialog: a new task, or the given task when editing; it changes only on OK.
    public partial class DownloadTaskForm : Form
    {
        /// <summary>
        /// Add-in tree path of this form's toolbars; when no node exists there, the form gets no
        /// toolbars and m_ToolBars stays null, which UpdateToolBars allows.
        /// </summary>
        private readonly string ToolBarPath = "/Galnolio/Workbench/AutoDownloadView/TaskForm/ToolBars";
        private LoadDownTask m_Task;
        private bool m_IsNewTask;
        /// <summary>
        /// Empty for a new task; the edit constructor replaces it with a copy of the task's
        /// cameras.
        /// </summary>
        private List<CameraDevice> m_SelectCameraDevices = new List<CameraDevice>();
        private ToolStrip[] m_ToolBars;

        public DownloadTaskForm()
        {
            InitializeComponent();
            m_Task = new LoadDownTask();
            // Only the ID is set now; every other field of a new task is filled in btOK_Click.
            m_Task.TaskID = Guid.NewGuid().ToString();
            m_IsNewTask = true;
            DateTime now = DateTime.Now;
            dtpTimeBegin.Value = now;
            dtpVideoTimeBegin.Value = now;
            dtpVideoTimeEnd.Value = now;
            // Must follow InitializeComponent, because the toolbars are added to panel1.
            m_ToolBars = CreateToolBars();
        }

        public DownloadTaskForm(LoadDownTask task)
        {
            InitializeComponent();
            m_Task = task;
            m_IsNewTask = false;
            tbTaskName.Text = task.TaskName;
            // Parses the strings that btOK_Click wrote with DateTime.ToString, under the current
            // culture.
            dtpTimeBegin.Value = Convert.ToDateTime(task.TimeBegin);
            dtpVideoTimeBegin.Value = Convert.ToDateTime(task.VideoTimeBegin);
            dtpVideoTimeEnd.Value = Convert.ToDateTime(task.VideoTimeEnd);
            tbDownloadPath.Text = task.DownloadPath;
            // A special task gets the full date-and-time format before the form is shown.
            if (task.FileType == TaskType.special)
            {
                SetSpecialTime();
            }
            // A copy: CameraListForm clears and refills the list it is given.
            m_SelectCameraDevices = new List<CameraDevice>(task.ListCameras);
            m_ToolBars = CreateToolBars();
            // Runs after the toolbars exist, so the UpdateToolBars call inside it reaches them.
            CameraListChange();
        }

        /// <summary>
        /// For an edited task this is the object passed to the constructor, so OK changes the
        /// caller's task in place.
        /// </summary>
        public LoadDownTask Task
        {
            get
            {
                return m_Task;
            }
        }

        /// <summary>
        /// Setting the list does not redraw it; call CameraListChange afterwards to show the new
        /// cameras.
        /// </summary>
        public List<CameraDevice> SelectCameraDevices
        {
            get
            {
                return m_SelectCameraDevices;
            }
            set
            {
                m_SelectCameraDevices = value;
            }
        }

        /// <summary>
        /// Each item's Tag holds its CameraDevice, so a selected item leads back to its camera.
        /// </summary>
        public ListView GetListView()
        {
            return listView1;
        }

        // A normal task repeats daily (time of day only); a one-off task needs the date too.
        public void SetSpecialTime()
        {
            DateTimePicker[] pickers = new DateTimePicker[] { dtpTimeBegin, dtpVideoTimeBegin, dtpVideoTimeEnd };
            foreach (DateTimePicker picker in pickers)
            {
                picker.Format = DateTimePickerFormat.Custom;
                picker.CustomFormat = "yyyy-MM-dd HH:mm:ss";
                picker.ShowUpDown = false;
            }
        }

        public void CameraListChange()
        {
            // The list is rebuilt from scratch, so it always mirrors m_SelectCameraDevices in
            // order.
            listView1.Items.Clear();
            foreach (CameraDevice camera in m_SelectCameraDevices)
            {
                ListViewItem item = listView1.Items.Add(camera.Name);
                item.Tag = camera;
            }
            // Clear() raises no selection change on Mono.
            UpdateToolBars();
        }

        private ToolStrip[] CreateToolBars()
        {
            if (AddInTree.ExistsTreeNode(ToolBarPath))
            {
                ToolStrip[] toolstrips = ToolbarService.CreateToolbars(this, ToolBarPath);
                if (toolstrips != null)
                {
                    foreach (ToolStrip toolstrip in toolstrips)
                    {
                        panel1.Controls.Add(toolstrip);
                    }
                }
                return toolstrips;
            }
            return null;
        }

        private void UpdateToolBars()
        {
            if (m_ToolBars != null)
            {
                foreach (ToolStrip toolbar in m_ToolBars)
                {
                    // Re-evaluates the toolbar's items so their state follows the current
                    // selection and list.
                    ToolbarService.UpdateToolbar(toolbar);
                }
            }
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateToolBars();
        }

        private void btBrowse_Click(object sender, EventArgs e)
        {
            // The browser opens at the typed path; on Cancel the text box is left unchanged.
            folderBrowserDialog1.SelectedPath = tbDownloadPath.Text;
            if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
            {
                tbDownloadPath.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        /// <summary>
        /// Checks name, then cameras, then path, and stops at the first failure, so each click
        /// shows at most one message; names and paths of only spaces count as empty.
        /// </summary>
        private bool CheckInput()
        {
            if (tbTaskName.Text.Trim().Length == 0)
            {
                MessageService.ShowMessage("请输入任务名称!");
                return false;
            }
            if (m_SelectCameraDevices.Count == 0)
            {
                MessageService.ShowMessage("请添加摄像头!");
                return false;
            }
            if (tbDownloadPath.Text.Trim().Length == 0)
            {
                MessageService.ShowMessage("请选择下载目录!");
                return false;
            }
            return true;
        }

        // btOK has no DialogResult of its own: on Mono a button's DialogResult closes the modal
        // form before Click runs, so OK is set here only for valid input.
        private void btOK_Click(object sender, EventArgs e)
        {
            if (!CheckInput())
            {
                return;
            }
            m_Task.TaskName = tbTaskName.Text.Trim();
            // DateTime.ToString keeps the date even for a normal task, where only the time of day
            // is used.
            m_Task.TimeBegin = dtpTimeBegin.Value.ToString();
            m_Task.VideoTimeBegin = dtpVideoTimeBegin.Value.ToString();
            m_Task.VideoTimeEnd = dtpVideoTimeEnd.Value.ToString();
            m_Task.DownloadPath = tbDownloadPath.Text.Trim();
            // A copy, so later changes to the dialog's list do not reach the stored task.
            m_Task.ListCameras = new List<CameraDevice>(m_SelectCameraDevices);
            // Runs after all fields are set, so it sees the new values.
            LoginLoadTasksCommand.LoadDownloadStates(m_Task);
            // A new task is stored by its caller (ManageTasks.Add) after FileType is set.
            if (!m_IsNewTask)
            {
                ManageTasks.Save();
            }
            // Closes the modal form with OK; a failed check returns earlier and leaves the form
            // open.
            this.DialogResult = DialogResult.OK;
        }
    }
}

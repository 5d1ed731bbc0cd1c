/*
 * Drives the add-in through the host program shared by the "Program" collection. Buttons, menus
 * and dialogs are clicked as a user would click them, and questions and messages go through
 * MessageService.TestHook instead of message boxes. Every test shares one logged-in program, its
 * task list ManageTasks.Tasks and the stored tasks file. For that reason, tests that clear the
 * list or log out restore them in finally blocks, and Dispose restores the hook and the culture. A
 * dialog opened by a click is handled by a delegate given to Ui.WhenShown before that click.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.Module;
using TORTAVIA.ZalneDex.Module.Entity;
using TORTAVIA.ZalneDex.UI.Client;
using Xunit;

namespace AutoDownloadFile.Tests
{
    /// <summary>
    /// One test a job of the add-in, used through the host's window, then the faults on their path.
    /// </summary>
    [Collection("Program")]
    public class JobTests : IDisposable
    {
        /// <summary>
        /// The collection's one host program, handed by xUnit to each test instance; its
        /// LoginCommand is used for the day change and run again after a logout.
        /// </summary>
        private ProgramFixture m_Program;
        /// <summary>
        /// Captured when xUnit builds the instance, which it does once per test, and put back in
        /// Dispose, so a switch to the invariant culture does not reach later tests.
        /// </summary>
        private CultureInfo m_Culture = Thread.CurrentThread.CurrentCulture;

        public JobTests(ProgramFixture program)
        {
            m_Program = program;
        }

        /// <summary>
        /// Runs after each test, so a hook one test set on MessageService neither answers questions
        /// nor swallows messages in the next.
        /// </summary>
        public void Dispose()
        {
            MessageService.TestHook = null;
            Thread.CurrentThread.CurrentCulture = m_Culture;
        }

        [Fact]
        public void Login_builds_a_download_per_camera_and_marks_passed_tasks_outdated()
        {
            // A task still to come is waiting with one download per camera; the second download's
            // file name begins with the second camera's ID and an underscore.
            LoadDownTask next = Ui.Task("明日普通");
            Assert.Equal(TaskState.DownloadWaiting, next.TaskState);
            Assert.Equal(2, next.DownloadStates.Count);
            Assert.StartsWith(Ui.CameraID2 + "_", next.DownloadStates[1].FileDetail.FileName);
            Assert.Equal(TaskState.DownloadOutdate, Ui.Task("昨日普通").TaskState);
            // A passed special task leaves the list and the stored tasks.
            Assert.Null(Ui.Task("昨日特殊"));
            // The stored file is read itself, so the removal must have been written back, not only
            // made in memory.
            Assert.DoesNotContain("昨日特殊", File.ReadAllText(ProgramFixture.TasksFile));
        }

        [Fact]
        public void Special_task_made_after_login_downloads_one_file_per_camera_at_its_start()
        {
            AutoDownloadView view = Ui.ShowView();
            string folder = Ui.NewFolder();
            // Set up before the click below that opens the dialog; the delegate fills in name,
            // start time and folder.
            Ui.WhenShown<DownloadTaskForm>(delegate(DownloadTaskForm form)
            {
                // Starting three seconds ahead keeps the task in the future when it is made, so
                // its timer has to start it.
                Ui.Fill(form, "特殊下载", DateTime.Now.AddSeconds(3), folder);
            });
            Ui.Button(view, "新建特殊任务").PerformClick();
            LoadDownTask task = Ui.Task("特殊下载");
            Assert.Equal(TaskType.special, task.FileType);
            Assert.True(Ui.WaitFor(delegate { return task.TaskState == TaskState.Downloaded; }, 15));
            Assert.Equal(2, Directory.GetFiles(folder).Length);
            // The new task's node is the root's last child and holds the same task object.
            TreeNode node = Ui.Find<TaskExplore>(view, "TaskExplore").GetTreeView().Nodes[0].LastNode;
            Assert.Same(task, node.Tag);
            Assert.Equal(2, node.ImageIndex);
        }

        [Fact]
        public void At_midnight_normal_tasks_move_to_today_and_wait_again_special_ones_run_once()
        {
            // The invariant culture's dates (12/12/2026) are not nine characters long.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // A copy of the shared tasks, restored in finally so other tests still find them after
            // the clear.
            List<LoadDownTask> saved = new List<LoadDownTask>(ManageTasks.Tasks);
            try
            {
                ManageTasks.Tasks.Clear();
                // One second before midnight: yesterday at 23:59:59, a day that has just passed.
                DateTime yesterday = DateTime.Today.AddSeconds(-1);
                LoadDownTask normal = Ui.NewTask("每日", TaskType.normal, yesterday);
                normal.TaskState = TaskState.Downloaded;
                LoadDownTask special = Ui.NewTask("一次", TaskType.special, yesterday);
                ManageTasks.Tasks.Add(normal);
                ManageTasks.Tasks.Add(special);
                m_Program.LoginCommand.MoveToNewDay();
                // The time of day stays and the date moves to today: yesterday 23:59:59 becomes
                // today 23:59:59, written as tomorrow's midnight less one second. TimeBegin is
                // compared as text in the culture set above.
                Assert.Equal(DateTime.Today.AddDays(1).AddSeconds(-1).ToString(), normal.TimeBegin);
                // The video window opens two hours before the task: a 23:59:59 start gives
                // 21:59:59, which is today plus 22 hours less one second.
                Assert.Equal(DateTime.Today.AddHours(22).AddSeconds(-1).ToString(), normal.VideoTimeBegin);
                // A downloaded normal task waits again, with its two downloads built anew.
                Assert.Equal(TaskState.DownloadWaiting, normal.TaskState);
                Assert.Equal(2, normal.DownloadStates.Count);
                Assert.DoesNotContain(special, ManageTasks.Tasks);
            }
            finally
            {
                ManageTasks.Tasks.Clear();
                foreach (LoadDownTask task in saved)
                {
                    ManageTasks.Tasks.Add(task);
                }
            }
        }

        [Fact]
        public void Logout_with_tasks_waiting_asks_and_no_cancels_it_and_yes_stops_the_tasks()
        {
            // Every question gets No and is collected. The waiting shared tasks make logout ask
            // exactly once, and the No keeps the user logged in.
            List<string> questions = Ui.Answer(false);
            Assert.False(ModuleManager.Instance.Logout());
            Assert.Single(questions);
            // A special task due in one second, added to see whether anything starts it after
            // logout.
            LoadDownTask task = Ui.NewTask("登出后", TaskType.special, DateTime.Now.AddSeconds(1));
            ManageTasks.Tasks.Add(task);
            try
            {
                Ui.Answer(true);
                Assert.True(ModuleManager.Instance.Logout());
                // Logged out, no timer starts the task when its time comes.
                Assert.False(Ui.WaitFor(delegate { return task.TaskState != TaskState.DownloadWaiting; }, 5));
            }
            finally
            {
                // Restores the state of start-up: the task is gone, the user is logged in, and the
                // login command has run again as the host program runs it.
                ManageTasks.Tasks.Remove(task);
                ModuleManager.Instance.Login();
                m_Program.LoginCommand.Run();
            }
        }

        [Fact]
        public void Show_download_tasks_twice_opens_one_view()
        {
            Ui.ShowView();
            Ui.ShowView();
            int count = 0;
            foreach (IViewContent content in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (content is DownloadViewContent)
                {
                    count++;
                }
            }
            Assert.Equal(1, count);
            Assert.True(DownloadViewContent.Instance.GetView().Visible);
        }

        [Fact]
        public void Root_lists_every_task_and_a_task_node_lists_that_task_with_its_times_of_day()
        {
            // Fixes the culture so the expected time text does not depend on the machine.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            AutoDownloadView view = Ui.ShowView();
            TreeNode node = Ui.AddTask(view, Ui.NewTask("浏览", TaskType.normal, new DateTime(2026, 12, 13, 16, 0, 0)));
            TreeView tree = node.TreeView;
            ListView list = Ui.Find<ListView>(view, "listView1");
            tree.SelectedNode = node;
            Assert.Single(list.Items);
            ListViewItem row = list.Items[0];
            // Columns hold the name, the state, each camera name followed by a space, and the
            // video window. For a 16:00 start, that window runs from two hours to one hour before
            // it: 14:00:00-15:00:00.
            Assert.Equal("浏览|等待下载|摄像机1 摄像机4 |14:00:00-15:00:00", row.SubItems[0].Text + "|" + row.SubItems[1].Text + "|" + row.SubItems[2].Text + "|" + row.SubItems[3].Text);
            // With the root selected, the list shows every task, one row each.
            tree.SelectedNode = tree.Nodes[0];
            Assert.Equal(ManageTasks.Tasks.Count, list.Items.Count);
        }

        [Fact]
        public void New_normal_task_shows_in_the_tree_and_the_list_and_is_stored()
        {
            AutoDownloadView view = Ui.ShowView();
            // A start one hour ahead keeps the task waiting, so no download falls due during the
            // test.
            Ui.WhenShown<DownloadTaskForm>(delegate(DownloadTaskForm form)
            {
                Ui.Fill(form, "普通下载", DateTime.Now.AddHours(1), Ui.NewFolder());
            });
            Ui.Button(view, "新建普通任务").PerformClick();
            LoadDownTask task = Ui.Task("普通下载");
            Assert.Equal(TaskType.normal, task.FileType);
            Assert.Equal(2, task.DownloadStates.Count);
            TreeNode node = Ui.Find<TaskExplore>(view, "TaskExplore").GetTreeView().Nodes[0].LastNode;
            Assert.Equal("普通下载", node.Text);
            // Selecting the task's node shows that task first in the list.
            node.TreeView.SelectedNode = node;
            Assert.Equal("普通下载", Ui.Find<ListView>(view, "listView1").Items[0].Text);
            Assert.Contains("普通下载", File.ReadAllText(ProgramFixture.TasksFile));
        }

        [Fact]
        public void Add_camera_dialog_shows_offices_with_cameras_prechecks_the_choice_and_fills_routes()
        {
            LoadDownTask task = Ui.NewTask("选摄像头", TaskType.normal, DateTime.Now.AddHours(1));
            // Leaves only the first camera, which the dialog has to show already checked.
            task.ListCameras.RemoveAt(1);
            DownloadTaskForm form = new DownloadTaskForm(task);
            form.Show();
            List<string> shown = new List<string>();
            List<string> route = new List<string>();
            bool preChecked = false;
            Ui.WhenShown<CameraListForm>(delegate(CameraListForm dialog)
            {
                TreeView tree = Ui.Find<TreeView>(dialog, "treeView1");
                // Records each node's text, notes whether the first camera starts checked, and
                // checks the second camera.
                foreach (TreeNode node in tree.GetAllNodes())
                {
                    shown.Add(node.Text);
                    CameraDevice camera = node.Tag as CameraDevice;
                    if (camera != null && camera.ID == Ui.CameraID1)
                    {
                        preChecked = node.Checked;
                    }
                    if (camera != null && camera.ID == Ui.CameraID2)
                    {
                        node.Checked = true;
                    }
                    if (node.Tag is Route)
                    {
                        // A click on a route fills it with its office and its child routes but MMS ones.
                        MethodInfo onMouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
                        // OnMouseDown is protected, so reflection raises MouseDown; the point two
                        // pixels inside the node's bounds puts the click on that node.
                        onMouseDown.Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Left, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0) });
                        foreach (TreeNode child in node.Nodes)
                        {
                            route.Add(child.Text);
                        }
                    }
                }
                // OK ends the dialog, so the form's button click below returns.
                Ui.Find<Button>(dialog, "btOK").PerformClick();
            });
            Ui.Button(form, "添加摄像头").PerformClick();
            Assert.True(preChecked);
            Assert.Contains("城东分局", shown);
            Assert.DoesNotContain("城北分局", shown);
            Assert.DoesNotContain("摄像机2", shown);
            // The clicked route gets exactly these two child routes, in this order.
            Assert.Equal(new string[] { "省厅指挥中心", "市局平台" }, route.ToArray());
            // The first camera and the newly checked second camera make two rows.
            Assert.Equal(2, form.GetListView().Items.Count);
            // A chosen camera under a route that is not opened again stays chosen.
            CameraDevice routeCamera = new CameraDevice();
            routeCamera.ID = "C6";
            // Added straight to the form's choice, as if it had been picked under a route that the
            // next dialog never opens.
            form.SelectCameraDevices.Add(routeCamera);
            Ui.WhenShown<CameraListForm>(delegate(CameraListForm dialog)
            {
                Ui.Find<Button>(dialog, "btOK").PerformClick();
            });
            Ui.Button(form, "添加摄像头").PerformClick();
            // The added camera survives the second OK: two rows plus it make three.
            Assert.Equal(3, form.GetListView().Items.Count);
            form.Close();
            // Closed without OK: the task keeps its one camera.
            Assert.Single(task.ListCameras);
        }

        [Fact]
        public void Delete_camera_is_enabled_with_a_row_selected_and_removes_it()
        {
            DownloadTaskForm form = new DownloadTaskForm(Ui.NewTask("删摄像头", TaskType.normal, DateTime.Now.AddHours(1)));
            form.Show();
            ListView cameras = form.GetListView();
            ToolStripItem delete = Ui.Button(form, "删除摄像头");
            // Nothing is selected yet; selecting a single row is enough to enable delete.
            Assert.False(delete.Enabled);
            cameras.Items[0].Selected = true;
            Assert.True(delete.Enabled);
            delete.PerformClick();
            Assert.Single(cameras.Items);
            // The row and the form's choice both drop from two to one.
            Assert.Single(form.SelectCameraDevices);
            form.Close();
        }

        [Fact]
        public void Task_dialog_keeps_open_with_a_message_until_name_cameras_and_folder_are_given()
        {
            List<string> messages = Ui.Answer(true);
            DownloadTaskForm form = new DownloadTaskForm();
            form.Show();
            Button ok = Ui.Find<Button>(form, "btOK");
            // Three OK clicks, each with one more field given: none, then the name, then name and
            // cameras but no folder. Each click gives one message.
            ok.PerformClick();
            Ui.Find<TextBox>(form, "tbTaskName").Text = "不完整";
            ok.PerformClick();
            form.SelectCameraDevices = Ui.Cameras();
            // Refreshes the form from the cameras just set, so the third OK counts them.
            form.CameraListChange();
            ok.PerformClick();
            Assert.Equal(3, messages.Count);
            Assert.Equal(DialogResult.None, form.DialogResult);
            // The unset name shows that nothing reached the task before every field passed.
            Assert.Null(form.Task.TaskName);
            form.Close();
        }

        [Fact]
        public void Editing_a_task_from_the_list_renames_its_own_tree_node()
        {
            AutoDownloadView view = Ui.ShowView();
            TreeNode node = Ui.AddTask(view, Ui.NewTask("改名前", TaskType.normal, DateTime.Now.AddHours(1)));
            // With the root selected, the list shows every task and the selected node is not the task's.
            node.TreeView.SelectedNode = node;
            node.TreeView.SelectedNode = node.TreeView.Nodes[0];
            ListView list = Ui.Find<ListView>(view, "listView1");
            // The task just added is the last row of the full list.
            list.Items[list.Items.Count - 1].Selected = true;
            Ui.WhenShown<DownloadTaskForm>(delegate(DownloadTaskForm form)
            {
                Ui.Find<TextBox>(form, "tbTaskName").Text = "改名后";
                Ui.Find<Button>(form, "btOK").PerformClick();
            });
            // OnDoubleClick is protected, so reflection raises the list's DoubleClick, which opens
            // the task dialog handled above.
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
            Assert.Equal("改名后", node.Text);
            // The root, which was selected during the edit, keeps its null Tag, so the rename went
            // to the task's own node.
            Assert.Null(node.TreeView.Nodes[0].Tag);
            Assert.Contains("改名后", File.ReadAllText(ProgramFixture.TasksFile));
        }

        [Fact]
        public void Deleting_a_task_removes_it_from_the_tree_the_list_and_the_store_and_selects_the_root()
        {
            AutoDownloadView view = Ui.ShowView();
            LoadDownTask task = Ui.NewTask("待删除", TaskType.normal, DateTime.Now.AddHours(1));
            TreeNode node = Ui.AddTask(view, task);
            TreeView tree = node.TreeView;
            tree.SelectedNode = node;
            // Sets enabled states from the new selection. PerformClick does nothing on a disabled
            // item, so without this step the delete below would not run.
            view.UpdateLeftToolBar();
            List<string> messages = Ui.Answer(true);
            Ui.Button(view, "删除").PerformClick();
            Assert.Single(messages);
            foreach (TreeNode child in tree.Nodes[0].Nodes)
            {
                Assert.NotSame(task, child.Tag);
            }
            Assert.Same(tree.Nodes[0], tree.SelectedNode);
            // The root is selected afterwards, so the list shows every remaining task.
            Assert.Equal(ManageTasks.Tasks.Count, Ui.Find<ListView>(view, "listView1").Items.Count);
            Assert.DoesNotContain(task, ManageTasks.Tasks);
            Assert.DoesNotContain("待删除", File.ReadAllText(ProgramFixture.TasksFile));
            // Runs again with the root selected and the task gone, so the update has to cope with
            // that state.
            view.UpdateLeftToolBar();
        }

        [Fact]
        public void Opening_a_missing_download_folder_gives_a_message()
        {
            AutoDownloadView view = Ui.ShowView();
            LoadDownTask task = Ui.NewTask("无目录", TaskType.normal, DateTime.Now.AddHours(1));
            task.DownloadPath = Path.Combine(ProgramFixture.Folder, "missing");
            TreeNode node = Ui.AddTask(view, task);
            node.TreeView.SelectedNode = node;
            Ui.Find<ListView>(view, "listView1").Items[0].Selected = true;
            ToolStripItem open = Ui.Button(view, "打开下载目录");
            // The button may not be enabled as soon as the row is selected, so the test polls for
            // it.
            Assert.True(Ui.WaitFor(delegate { return open.Enabled; }, 3));
            List<string> messages = Ui.Answer(true);
            open.PerformClick();
            Assert.Equal(new string[] { "不存在此文件夹!" }, messages.ToArray());
        }

        [Fact]
        public void Download_manager_opens_its_window()
        {
            Ui.ClickMenu("下载管理");
            Form manager = null;
            foreach (Form form in Application.OpenForms)
            {
                if (form.Text == "下载管理")
                {
                    manager = form;
                }
            }
            Assert.NotNull(manager);
            manager.Close();
        }

        [Fact]
        public void Edit_and_delete_follow_the_tree_selection_and_edit_is_off_while_downloading()
        {
            AutoDownloadView view = Ui.ShowView();
            LoadDownTask task = Ui.NewTask("条件", TaskType.normal, DateTime.Now.AddHours(1));
            TreeNode node = Ui.AddTask(view, task);
            ToolStripItem edit = Ui.Button(view, "编辑");
            ToolStripItem delete = Ui.Button(view, "删除");
            node.TreeView.SelectedNode = node.TreeView.Nodes[0];
            view.UpdateLeftToolBar();
            Assert.False(edit.Enabled || delete.Enabled);
            node.TreeView.SelectedNode = node;
            view.UpdateLeftToolBar();
            Assert.True(edit.Enabled && delete.Enabled);
            // A downloading task can be deleted but not edited.
            task.TaskState = TaskState.Downloading;
            view.UpdateLeftToolBar();
            Assert.False(edit.Enabled);
            Assert.True(delete.Enabled);
            task.TaskState = TaskState.Downloaded;
            // With no node or the root selected, the conditions are off and the commands do nothing.
            node.TreeView.SelectedNode = null;
            view.UpdateLeftToolBar();
            Assert.False(edit.Enabled || delete.Enabled);
            node.TreeView.SelectedNode = node.TreeView.Nodes[0];
            List<string> messages = Ui.Answer(true);
            // Run directly, past the disabled buttons, with the task explorer as owner, as a click
            // would set it. With the root selected, they must neither ask nor show anything.
            AbstractMenuCommand[] commands = new AbstractMenuCommand[] { new EditTaskCommand(), new DeleteTaskCommand() };
            foreach (AbstractMenuCommand command in commands)
            {
                command.Owner = Ui.Find<TaskExplore>(view, "TaskExplore");
                command.Run();
            }
            Assert.Empty(messages);
        }
    }
}

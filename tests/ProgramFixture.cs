using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.Module;
using TORTAVIA.ZalneDex.Module.Entity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true, MaxParallelThreads = 1)]

namespace AutoDownloadFile.Tests
{
    /// <summary>
    /// Starts the add-in as the host does, once for all tests: a task file in a new application-data
    /// folder, the add-in tree, login, the login commands and the workbench window with its main menu.
    /// </summary>
    public class ProgramFixture
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "AutoDownloadFileTests-" + Guid.NewGuid().ToString("N"));
        public static readonly string TasksFile = Path.Combine(Path.Combine(Folder, "AutoDownloadFile"), "Tasks.xml");
        private List<object> m_LoginCommands;

        public ProgramFixture()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
            Directory.CreateDirectory(Path.GetDirectoryName(TasksFile));
            DateTime yesterday = DateTime.Now.AddDays(-1);
            DateTime tomorrow = DateTime.Now.AddDays(1);
            File.WriteAllText(TasksFile, "<Tasks>"
                + TaskXml("past-normal", "昨日普通", "normal", yesterday)
                + TaskXml("past-special", "昨日特殊", "special", yesterday)
                + TaskXml("next-normal", "明日普通", "normal", tomorrow)
                + "</Tasks>");
            AddInTree.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AutoDownloadFile.addin"));
            ModuleManager.Instance.Login();
            m_LoginCommands = AddInTree.CreateObjects("/Galnolio/Login");
            foreach (AbstractMenuCommand command in m_LoginCommands)
            {
                command.Run();
            }
            DefaultWorkbench workbench = WorkbenchSingleton.Workbench;
            workbench.MainMenu.Items.AddRange(MenuService.CreateMenuItems(workbench, "/Galnolio/Workbench/MainMenu"));
            workbench.Show();
        }

        internal LoginLoadTasksCommand LoginCommand
        {
            get
            {
                return (LoginLoadTasksCommand)m_LoginCommands[0];
            }
        }

        private static string TaskXml(string id, string name, string type, DateTime time)
        {
            return "<Task ID='" + id + "' Name='" + name + "' Type='" + type + "' TimeBegin='" + time + "' VideoTimeBegin='" + time.AddHours(-2)
                + "' VideoTimeEnd='" + time.AddHours(-1) + "' DownloadPath='" + Folder + "'><Camera ID='" + Ui.CameraID1 + "' Name='摄像机1'/><Camera ID='" + Ui.CameraID2 + "' Name='摄像机4'/></Task>";
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }

    /// <summary>
    /// Uses the window as a person would: menu items and tool bar buttons by their text, modal dialogs
    /// answered when they show, and waits that keep the message loop running.
    /// </summary>
    public static class Ui
    {
        public const string CameraID1 = "C1";
        public const string CameraID2 = "C4";

        public static ToolStripItem Item(ToolStripItemCollection items, string text)
        {
            foreach (ToolStripItem item in items)
            {
                if (item.Text == text)
                {
                    return item;
                }
                ToolStripDropDownItem dropDown = item as ToolStripDropDownItem;
                if (dropDown != null && Item(dropDown.DropDownItems, text) != null)
                {
                    return Item(dropDown.DropDownItems, text);
                }
            }
            return null;
        }

        /// <summary>
        /// The button with this text on any tool bar inside the control.
        /// </summary>
        public static ToolStripItem Button(Control parent, string text)
        {
            foreach (Control control in parent.Controls)
            {
                ToolStripItem item = control is ToolStrip ? Item(((ToolStrip)control).Items, text) : Button(control, text);
                if (item != null)
                {
                    return item;
                }
            }
            return null;
        }

        public static void ClickMenu(string text)
        {
            Item(WorkbenchSingleton.Workbench.MainMenu.Items, text).PerformClick();
        }

        public static AutoDownloadView ShowView()
        {
            ClickMenu("显示下载任务");
            return DownloadViewContent.Instance.GetView();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Runs the action on the next dialog of type T once it shows (it then closes it itself).
        /// </summary>
        public static void WhenShown<T>(Action<T> action) where T : Form
        {
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form is T && form.Visible)
                    {
                        timer.Stop();
                        action((T)form);
                        return;
                    }
                }
            };
            timer.Start();
        }

        public static LoadDownTask Task(string name)
        {
            foreach (LoadDownTask task in ManageTasks.Tasks)
            {
                if (task.TaskName == name)
                {
                    return task;
                }
            }
            return null;
        }

        public static List<CameraDevice> Cameras()
        {
            List<CameraDevice> cameras = new List<CameraDevice>();
            cameras.Add(Camera(CameraID1, "摄像机1"));
            cameras.Add(Camera(CameraID2, "摄像机4"));
            return cameras;
        }

        private static CameraDevice Camera(string id, string name)
        {
            CameraDevice camera = new CameraDevice();
            camera.ID = id;
            camera.Name = name;
            return camera;
        }

        /// <summary>
        /// A task with both cameras, recorded from two hours to one hour before its start, as the
        /// task dialog makes it.
        /// </summary>
        public static LoadDownTask NewTask(string name, TaskType type, DateTime start)
        {
            LoadDownTask task = new LoadDownTask();
            task.TaskID = name;
            task.TaskName = name;
            task.FileType = type;
            task.TimeBegin = start.ToString();
            task.VideoTimeBegin = start.AddHours(-2).ToString();
            task.VideoTimeEnd = start.AddHours(-1).ToString();
            task.DownloadPath = NewFolder();
            task.ListCameras = Cameras();
            return task;
        }

        public static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(ProgramFixture.Folder, Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>
        /// Fills the task dialog with both cameras, recorded from two hours to one hour before the
        /// start, and presses OK.
        /// </summary>
        public static void Fill(DownloadTaskForm form, string name, DateTime start, string folder)
        {
            Find<TextBox>(form, "tbTaskName").Text = name;
            Find<DateTimePicker>(form, "dtpTimeBegin").Value = start;
            Find<DateTimePicker>(form, "dtpVideoTimeBegin").Value = start.AddHours(-2);
            Find<DateTimePicker>(form, "dtpVideoTimeEnd").Value = start.AddHours(-1);
            Find<TextBox>(form, "tbDownloadPath").Text = folder;
            form.SelectCameraDevices = Cameras();
            form.CameraListChange();
            Find<Button>(form, "btOK").PerformClick();
        }

        /// <summary>
        /// Adds the task as the new-task commands do, and returns its tree node.
        /// </summary>
        public static TreeNode AddTask(AutoDownloadView view, LoadDownTask task)
        {
            ManageTasks.Add(task);
            return Find<TaskExplore>(view, "TaskExplore").Add(task.TaskName, task);
        }

        /// <summary>
        /// Answers every question with the given answer and collects what was asked or shown.
        /// </summary>
        public static List<string> Answer(bool answer)
        {
            List<string> messages = new List<string>();
            MessageService.TestHook = delegate(string message)
            {
                messages.Add(message);
                return answer;
            };
            return messages;
        }

        public static bool WaitFor(Func<bool> condition, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }
    }
}

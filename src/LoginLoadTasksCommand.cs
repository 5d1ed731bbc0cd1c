/*
 * Drives the automatic downloads after login. Run loads the stored tasks, builds one download
 * entry per camera and starts a four-second timer. Each tick moves normal tasks to a new day after
 * midnight. It also hands the entries of a waiting task to the shared download collection when its
 * start time comes round, and marks a downloading task Downloaded once every entry reports
 * success. Before logout it asks whether to go on while tasks are downloading or waiting; after
 * logout it detaches its handlers and releases the timer. LoadTasks must run before the timer
 * starts, since each tick reads the list it sets.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SearchAddIns.FileSearch;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using ICSharpCode.SharpDevelop.Gui;
using System.Collections;

namespace AutoDownloadFile
{
    //"登录添加自动下载任务"
    class LoginLoadTasksCommand : AbstractMenuCommand
    {
        static LoginLoadTasksCommand()
        {
            // Runs once for the type, before any instance exists, so the logout questions can look
            // up their texts.
            ResourceService.RegisterStrings("AutoDownloadFile.StringResources", typeof(LoginLoadTasksCommand).Assembly);
        }

        /// <summary>
        /// The list the timer walks; LoadTasks sets it from ManageTasks.Tasks at login and again on
        /// each new day.
        /// </summary>
        private IList<LoadDownTask> m_InitTasks;
        private System.Windows.Forms.Timer m_Timer;
        /// <summary>
        /// The date seen at the last day check; a tick on a different date moves the tasks to the
        /// new day.
        /// </summary>
        private DateTime m_Today;

        public override void Run()
        {
            // Runs before the timer is made, so the first tick already finds a list with built
            // entries.
            LoadTasks();
            m_Today = DateTime.Today;
            // A Windows Forms timer raises Tick on the UI thread, so the handler can touch tasks
            // and forms without locking.
            m_Timer = new System.Windows.Forms.Timer();
            // The 4000 ms tick is why the start time match below allows a window of under 4
            // seconds, so each target second falls in exactly one tick.
            m_Timer.Interval = 4000;
            m_Timer.Tick += new System.EventHandler(timer_Tick);
            m_Timer.Start();

            ModuleManager.Instance.Logouting += new System.EventHandler<TORTAVIA.NetView.Module.LogoutingEventArgs>(Instance_Logouting);
            ModuleManager.Instance.Logouted += new System.EventHandler<System.EventArgs>(Instance_Logouted);
        }

        private void Instance_Logouted(object sender, System.EventArgs e)
        {
            // Both handlers are detached and the timer is released after logout, so a later Run
            // does not add a second pair of prompts or a second timer.
            ModuleManager.Instance.Logouting -= Instance_Logouting;
            ModuleManager.Instance.Logouted -= Instance_Logouted;
            m_Timer.Dispose();
        }

        private void Instance_Logouting(object sender, TORTAVIA.NetView.Module.LogoutingEventArgs e)
        {
            // Nothing is asked when another handler has already cancelled the logout.
            if (!e.Cancel)
            {
                int downloadingTaskNum = GetDownloadingTaskNum();
                // Downloading tasks are asked about first. Answering no cancels and returns, so
                // the waiting question is not shown; answering yes goes on to the waiting check,
                // whose answer then decides alone.
                if (downloadingTaskNum > 0)
                {
                    bool result = MessageService.AskQuestion(string.Format(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.AutoDownload.Quit.QueryDownloading"), downloadingTaskNum));
                    // Marks that a question was shown, whatever the answer.
                    e.BeenPopuped = true;
                    if (result)
                    {
                        e.Cancel = false;
                    }
                    else
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                int waitingTaskNum = GetWaitingTaskNum();
                if (waitingTaskNum > 0)
                {
                    bool result = MessageService.AskQuestion(string.Format(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.AutoDownload.Quit.QueryWaiting"), waitingTaskNum));
                    e.BeenPopuped = true;
                    if (result)
                    {
                        e.Cancel = false;
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// 获得等待中的任务数。
        /// </summary>
        /// <returns></returns>
        private static int GetWaitingTaskNum()
        {
            // Counts over ManageTasks.Tasks rather than the list the timer walks.
            int num = 0;
            foreach (LoadDownTask task in ManageTasks.Tasks)
            {
                if (task.TaskState == TaskState.DownloadWaiting)
                {
                    num += 1;
                }
            }

            return num;
        }

        /// <summary>
        /// 获得下载中的任务数。
        /// </summary>
        /// <returns></returns>
        private static int GetDownloadingTaskNum()
        {
            // For example, three tasks in Downloading and one in DownloadWaiting give 3 here and 1
            // from the waiting count.
            int num = 0;
            foreach (LoadDownTask task in ManageTasks.Tasks)
            {
                if (task.TaskState == TaskState.Downloading)
                {
                    num += 1;
                }
            }

            return num;
        }

        //初始化加载
        private void LoadTasks()
        {
            m_InitTasks = ManageTasks.Tasks;
            // Builds the DownloadStates of each task, then marks tasks whose start time has passed
            // as outdated.
            if(m_InitTasks.Count!=0)
            {
                DateTime nowTime = DateTime.Now;//获得当前的时间
                for (int i = 0; i < m_InitTasks.Count; i++)
                {
                    LoadDownTask task = m_InitTasks[i];
                    // Entries are built before the time check, so even a task marked outdated has
                    // its DownloadStates filled.
                    LoadDownloadStates(task);
                    if (System.Convert.ToDateTime(task.TimeBegin) < nowTime)//如果当前时间大于开始时间的时候 将添加下载失败或者已经测试过时间到期的任务
                    {
                        if (task.FileType == TaskType.special)
                        {
                            //如果当前时间已经过了该次录像的下载时间 则将其表示的时间到期 显示在任务栏里面 但是从搜索管理中将删去
                            m_InitTasks.RemoveAt(i);
                            // Stepping back keeps the loop on the next task: with [A, B, C] and B
                            // removed at index 1, i becomes 0 and the loop's increment lands on C
                            // at index 1.
                            i--;
                        }
                        // Runs after the removal as well, since the task object is still held, so
                        // both types end up outdated.
                        task.TaskState = TaskState.DownloadOutdate;//显示添加首先就是失效的状态  则在任务管理中加载 并且显示失效的状态
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the task's DownloadStates with one per camera; also used for tasks made or
        /// edited after login.
        /// </summary>
        internal static void LoadDownloadStates(LoadDownTask task)
        {
            // Cleared first, so calling this again on the same task replaces the entries rather
            // than doubling them.
            task.DownloadStates.Clear();
            foreach (TORTAVIA.ZalneDex.Module.Entity.CameraDevice camera in task.ListCameras)
            {
                DownloadState downState = new DownloadState();
                FileForDownLoadAndPlay fileplay = new FileForDownLoadAndPlay();
                // Both times are parsed and written back in the default format of the current
                // culture.
                fileplay.BeginTime = System.Convert.ToDateTime(task.VideoTimeBegin).ToString();
                fileplay.EndTime = System.Convert.ToDateTime(task.VideoTimeEnd).ToString();
                // The name joins the camera ID with the compact begin and end times from
                // TransTimeString, separated by underscores and ending in .zv.
                fileplay.FileName = camera.ID + "_" + TransTimeString(System.Convert.ToDateTime(task.VideoTimeBegin)) + "_" + TransTimeString(System.Convert.ToDateTime(task.VideoTimeEnd))+".zv";
                fileplay.DownLoadPath = task.DownloadPath;
                fileplay.IsN1Bak = false;
                fileplay.Camera = camera;
                downState.FileDetail = fileplay;
                // Each entry is tagged as an automatic download and starts with no download under
                // way; the timer later hands it to the shared collection.
                downState.DownType = DownloadType.AutoDownloadType;
                task.DownloadStates.Add(downState);
            }
        }

        private static string TransTimeString(DateTime dt)
        {
            // Each part is added without padding: the time 08:05:09 gives "859", while 18:15:09
            // gives "181509".
            StringBuilder sb = new StringBuilder();
            sb.Append(dt.Year.ToString());
            sb.Append(dt.Month.ToString());
            sb.Append(dt.Day.ToString());
            sb.Append(dt.Hour.ToString());
            sb.Append(dt.Minute.ToString());
            sb.Append(dt.Second.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Moves the normal tasks to the new day, where they wait again, then reloads.
        /// </summary>
        internal void MoveToNewDay()
        {
            foreach (LoadDownTask task in ManageTasks.Tasks)
            {
                if (task.FileType == TaskType.normal)
                {
                    // The time of day of each stored time is placed on today, and the task
                    // waits again.
                    task.TimeBegin = DateTime.Today.Add(System.Convert.ToDateTime(task.TimeBegin).TimeOfDay).ToString();
                    // For example, a stored 08:30:00 on any earlier day becomes today at 08:30:00,
                    // so a normal task repeats every day.
                    task.VideoTimeBegin = DateTime.Today.Add(System.Convert.ToDateTime(task.VideoTimeBegin).TimeOfDay).ToString();
                    task.VideoTimeEnd = DateTime.Today.Add(System.Convert.ToDateTime(task.VideoTimeEnd).TimeOfDay).ToString();
                    // Resetting to waiting lets the timer start the task again today; LoadTasks
                    // may still mark it outdated if its time of day has already passed.
                    task.TaskState = TaskState.DownloadWaiting;
                }
            }
            // Reloads after the dates move, so DownloadStates are rebuilt for the new day.
            LoadTasks();
        }

        //计时器事件
        void timer_Tick(object sender, EventArgs e)
        {
            // Runs once per day, in the first tick after midnight.
            if (DateTime.Today != m_Today)
            {
                m_Today = DateTime.Today;
                // The moved times are reloaded before the start check below, so this same tick
                // already compares against today.
                MoveToNewDay();
            }

            foreach (LoadDownTask task in m_InitTasks)
            {
                if (task.TaskState == TaskState.DownloadWaiting)
                {
                    // The span must be under 4 seconds either way: with a start of 10:00:00, a
                    // tick at 09:59:57.5 gives 2.5 s (Seconds 2) and starts the task, while a tick
                    // at 09:59:55 gives 5 s and waits for a later tick.
                    DateTime timeStart = System.Convert.ToDateTime(task.TimeBegin);//对存储的任务添加时间各个文件下载开始的时间进行处理
                    TimeSpan span = timeStart - System.DateTime.Now;
                    if (span.Days == 0 && span.Hours == 0 && span.Minutes == 0 && Math.Abs(span.Seconds) < 4)
                    {
                        foreach (DownloadState downState in task.DownloadStates)
                        {
                            // The entries go into the shared StaticCollection, and the task
                            // becomes Downloading, so it is not added again until it waits once
                            // more.
                            StaticCollection.Instance.Collection.Add(downState);
                        }
                        task.TaskState = TaskState.Downloading;
                    }
                }
                // Checked in the same tick right after starting, so a task started now is also
                // checked for completion.
                if (task.TaskState == TaskState.Downloading)
                {
                    int successCount = 0;
                    // successCount can equal Count only at the last index, when every entry has
                    // succeeded; a task with no entries does not enter the loop and keeps its
                    // state.
                    for (int i = 0; i < task.DownloadStates.Count; i++)
                    {
                        if (task.DownloadStates[i].DownLoadingState == DownLoadingState.Success)
                        {
                            successCount++;
                        }
                        if (successCount == task.DownloadStates.Count && task.DownloadStates[i].DownLoadingState == DownLoadingState.Success)
                        {
                            task.TaskState = TaskState.Downloaded;
                        }
                    }
                }
            }
        }
    }
}

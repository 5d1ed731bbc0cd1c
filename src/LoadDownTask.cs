/*
 * Holds the data of one automatic download task and the types that go with it. A task keeps its
 * name, three times stored as strings (start of the download, start and end of the recording), a
 * camera list, a target folder and a type. Other code parses these times with Convert.ToDateTime
 * and builds DownloadStates from them, one per camera. The task's state starts as DownloadWaiting
 * and raises StateChanged only when it actually changes.
 */
using System.Collections.Generic;
using TORTAVIA.ZalneDex.Module.Entity;
using SearchAddIns.FileSearch;

namespace AutoDownloadFile
{
    public class LoadDownTask
    {
        private string m_TaskID;
        private string m_TaskName;
        /// <summary>
        /// New tasks start waiting; the timer starts only waiting tasks whose start time has come.
        /// </summary>
        private TaskState m_TaskState = TaskState.DownloadWaiting;
        private IList<DownloadState> m_DownloadStates;
        /// <summary>
        /// Parsed back with Convert.ToDateTime, so the stored text must be a date and time it can
        /// read.
        /// </summary>
        private string m_TimeBegin;//任务下载的开始时间
        private string m_VideoTimeBegin;//录像的开始时间
        private string m_VideoTimeEnd;//录像的结束时间
        /// <summary>
        /// Starts as an empty list, so a new task never has a null camera list unless null is
        /// assigned.
        /// </summary>
        private List<CameraDevice> m_ListCameras = new List<CameraDevice>();
        private string m_DownloadPath;
        /// <summary>
        /// Defaults to normal, the first member of TaskType.
        /// </summary>
        private TaskType m_FileType;

        public string TaskID
        {
            get
            {
                return m_TaskID;
            }
            set
            {
                m_TaskID = value;
            }
        }

        public string TaskName
        {
            get
            {
                return m_TaskName;
            }
            set
            {
                m_TaskName = value;
            }
        }

        #region 任务的状态
        public event System.EventHandler<TaskStateArgs> StateChanged;

        /// <summary>
        /// The handler is read once, so a null check guards the call; with no subscriber nothing is
        /// raised.
        /// </summary>
        private void OnStateChanged(TaskStateArgs e)
        {
            if (StateChanged != null)
            {
                StateChanged(this, e);
            }
        }

        public TaskState TaskState
        {
            get
            {
                return m_TaskState;
            }
            set
            {
                // Assigning the same state again raises no event, so subscribers see only real
                // changes.
                if (m_TaskState != value)
                {
                    m_TaskState = value;
                    // The event arguments carry the new state, already stored when handlers run.
                    OnStateChanged(new TaskStateArgs(m_TaskState));
                }
            }
        }
        #endregion

        /// <summary>
        /// Created on first read, so callers never get null; rebuilt each time LoadTasks runs over
        /// this task, and when the task is made or edited.
        /// </summary>
        public IList<DownloadState> DownloadStates
        {
            get
            {
                if (m_DownloadStates == null)
                {
                    m_DownloadStates = new List<DownloadState>();
                }
                return m_DownloadStates;
            }
        }

        public string TimeBegin
        {
            get
            {
                return m_TimeBegin;
            }
            set
            {
                m_TimeBegin = value;
            }
        }

        public string VideoTimeBegin
        {
            get
            {
                return m_VideoTimeBegin;
            }
            set
            {
                m_VideoTimeBegin = value;
            }
        }

        public string VideoTimeEnd
        {
            get
            {
                return m_VideoTimeEnd;
            }
            set
            {
                m_VideoTimeEnd = value;
            }
        }

        public List<CameraDevice> ListCameras
        {
            get
            {
                return m_ListCameras;
            }
            set
            {
                m_ListCameras = value;
            }
        }

        public string DownloadPath
        {
            get
            {
                return m_DownloadPath;
            }
            set
            {
                m_DownloadPath = value;
            }
        }

        public TaskType FileType
        {
            get
            {
                return m_FileType;
            }
            set
            {
                m_FileType = value;
            }
        }
    }

    public enum TaskState
    {
        /// <summary>
        /// Members count up from 1: Downloading is 2, Downloaded 3, DownloadOutdate 4 and
        /// WaitDownloadingAll 5, so 0 is not a member.
        /// </summary>
        DownloadWaiting = 1,
        Downloading,
        Downloaded,
        DownloadOutdate,
        WaitDownloadingAll,
    }

    public enum TaskType
    {
        /// <summary>
        /// Normal tasks are moved to each new day; special tasks keep their stored dates.
        /// </summary>
        normal,
        special
    }

    /// <summary>
    /// Event arguments that carry a single task.
    /// </summary>
    public class LoadDownTaskArgs : System.EventArgs
    {
        private LoadDownTask m_Item;

        public LoadDownTaskArgs(LoadDownTask task)
        {
            m_Item = task;
        }

        public LoadDownTask Item
        {
            get
            {
                return m_Item;
            }
        }
    }

    /// <summary>
    /// Event arguments that carry the new state of a task; StateChanged uses them.
    /// </summary>
    public class TaskStateArgs : System.EventArgs
    {
        private TaskState m_Item;

        public TaskStateArgs(TaskState state)
        {
            m_Item = state;
        }

        public TaskState Item
        {
            get
            {
                return m_Item;
            }
        }
    }
}

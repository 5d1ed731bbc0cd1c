// Stand-in for the file-search add-in (SearchAddIns.FileSearch): the download queue and its manager window.
// The recording server is not rebuilt: a queued download writes a small text file at once.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.ZalneDex.Module.Entity;

namespace SearchAddIns.FileSearch
{
    public enum DownloadType
    {
        AutoDownloadType
    }

    public enum DownLoadingState
    {
        Waiting,
        Success,
        Failed
    }

    public class FileForDownLoadAndPlay
    {
        private string m_BeginTime;
        private string m_EndTime;
        private string m_FileName;
        private string m_DownLoadPath;
        private bool m_IsN1Bak;
        private CameraDevice m_Camera;

        public string BeginTime
        {
            get
            {
                return m_BeginTime;
            }
            set
            {
                m_BeginTime = value;
            }
        }

        public string EndTime
        {
            get
            {
                return m_EndTime;
            }
            set
            {
                m_EndTime = value;
            }
        }

        public string FileName
        {
            get
            {
                return m_FileName;
            }
            set
            {
                m_FileName = value;
            }
        }

        public string DownLoadPath
        {
            get
            {
                return m_DownLoadPath;
            }
            set
            {
                m_DownLoadPath = value;
            }
        }

        public bool IsN1Bak
        {
            get
            {
                return m_IsN1Bak;
            }
            set
            {
                m_IsN1Bak = value;
            }
        }

        public CameraDevice Camera
        {
            get
            {
                return m_Camera;
            }
            set
            {
                m_Camera = value;
            }
        }
    }

    public class DownloadState
    {
        private FileForDownLoadAndPlay m_FileDetail;
        private DownloadType m_DownType;
        private DownLoadingState m_DownLoadingState = DownLoadingState.Waiting;

        public FileForDownLoadAndPlay FileDetail
        {
            get
            {
                return m_FileDetail;
            }
            set
            {
                m_FileDetail = value;
            }
        }

        public DownloadType DownType
        {
            get
            {
                return m_DownType;
            }
            set
            {
                m_DownType = value;
            }
        }

        public DownLoadingState DownLoadingState
        {
            get
            {
                return m_DownLoadingState;
            }
            set
            {
                m_DownLoadingState = value;
            }
        }
    }

    public class StaticCollection
    {
        private static StaticCollection m_Instance = new StaticCollection();
        private Collection m_Collection = new Collection();

        public static StaticCollection Instance
        {
            get
            {
                return m_Instance;
            }
        }

        public Collection Collection
        {
            get
            {
                return m_Collection;
            }
        }
    }

    // The download queue: an added download is "downloaded" at once.
    public class Collection : System.Collections.ObjectModel.Collection<DownloadState>
    {
        protected override void InsertItem(int index, DownloadState item)
        {
            base.InsertItem(index, item);
            Download(item);
        }

        // Writes FileName into DownLoadPath (never creating the folder) with the camera and time range.
        private static void Download(DownloadState state)
        {
            FileForDownLoadAndPlay file = state.FileDetail;
            try
            {
                string text = "Camera: " + file.Camera.ID + " " + file.Camera.Name + Environment.NewLine
                    + "Time: " + file.BeginTime + "-" + file.EndTime + Environment.NewLine;
                File.WriteAllText(Path.Combine(file.DownLoadPath, file.FileName), text);
                state.DownLoadingState = DownLoadingState.Success;
            }
            catch (Exception ex)
            {
                if (!(ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException))
                {
                    throw;
                }
                state.DownLoadingState = DownLoadingState.Failed;
            }
        }
    }

    public class DownLoadManagerCommand : AbstractMenuCommand
    {
        // A non-modal window listing the queue: file, camera and state of each download.
        public override void Run()
        {
            Form form = new Form();
            form.Text = "下载管理";
            form.Size = new Size(600, 400);
            ListView listView = new ListView();
            listView.Dock = DockStyle.Fill;
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.Columns.Add("文件", 320);
            listView.Columns.Add("摄像机", 120);
            listView.Columns.Add("状态", 80);
            foreach (DownloadState state in StaticCollection.Instance.Collection)
            {
                FileForDownLoadAndPlay file = state.FileDetail;
                ListViewItem item = listView.Items.Add(file.DownLoadPath + Path.DirectorySeparatorChar + file.FileName);
                item.SubItems.Add(file.Camera.Name);
                item.SubItems.Add(StateText(state.DownLoadingState));
            }
            form.Controls.Add(listView);
            form.Show();
        }

        private static string StateText(DownLoadingState state)
        {
            switch (state)
            {
                case DownLoadingState.Success:
                    return "成功";
                case DownLoadingState.Failed:
                    return "失败";
                default:
                    return "等待";
            }
        }
    }
}

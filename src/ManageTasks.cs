using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using TORTAVIA.ZalneDex.Module.Entity;

namespace AutoDownloadFile
{
    /// <summary>
    /// Holds the one list of tasks that the view and the commands share. The tasks are kept in an
    /// XML file in the user's application-data folder, read on first use, so that they are there
    /// at the next login.
    /// </summary>
    public static class ManageTasks
    {
        private static TaskCollection m_Tasks;

        public static IList<LoadDownTask> Tasks
        {
            get
            {
                if (m_Tasks == null)
                {
                    m_Tasks = new TaskCollection();
                    Load();
                }
                return m_Tasks;
            }
        }

        public static void Add(LoadDownTask task)
        {
            Tasks.Add(task);
            Save();
        }

        private static string GetFileName()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AutoDownloadFile");
            return Path.Combine(folder, "Tasks.xml");
        }

        private static void Load()
        {
            string fileName = GetFileName();
            if (!File.Exists(fileName))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            foreach (XmlElement taskElement in doc.DocumentElement.SelectNodes("Task"))
            {
                LoadDownTask task = new LoadDownTask();
                task.TaskID = taskElement.GetAttribute("ID");
                task.TaskName = taskElement.GetAttribute("Name");
                task.FileType = (TaskType)Enum.Parse(typeof(TaskType), taskElement.GetAttribute("Type"));
                task.TimeBegin = taskElement.GetAttribute("TimeBegin");
                task.VideoTimeBegin = taskElement.GetAttribute("VideoTimeBegin");
                task.VideoTimeEnd = taskElement.GetAttribute("VideoTimeEnd");
                task.DownloadPath = taskElement.GetAttribute("DownloadPath");
                foreach (XmlElement cameraElement in taskElement.SelectNodes("Camera"))
                {
                    CameraDevice camera = new CameraDevice();
                    camera.ID = cameraElement.GetAttribute("ID");
                    camera.Name = cameraElement.GetAttribute("Name");
                    task.ListCameras.Add(camera);
                }
                m_Tasks.Add(task);
            }
        }

        /// <summary>
        /// Writes every task to the file; called when a task is added, removed or edited.
        /// </summary>
        public static void Save()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Tasks");
            doc.AppendChild(root);
            foreach (LoadDownTask task in Tasks)
            {
                XmlElement taskElement = doc.CreateElement("Task");
                taskElement.SetAttribute("ID", task.TaskID);
                taskElement.SetAttribute("Name", task.TaskName);
                taskElement.SetAttribute("Type", task.FileType.ToString());
                taskElement.SetAttribute("TimeBegin", task.TimeBegin);
                taskElement.SetAttribute("VideoTimeBegin", task.VideoTimeBegin);
                taskElement.SetAttribute("VideoTimeEnd", task.VideoTimeEnd);
                taskElement.SetAttribute("DownloadPath", task.DownloadPath);
                foreach (CameraDevice camera in task.ListCameras)
                {
                    XmlElement cameraElement = doc.CreateElement("Camera");
                    cameraElement.SetAttribute("ID", camera.ID);
                    cameraElement.SetAttribute("Name", camera.Name);
                    taskElement.AppendChild(cameraElement);
                }
                root.AppendChild(taskElement);
            }
            string fileName = GetFileName();
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            doc.Save(fileName);
        }

        /// <summary>
        /// A task removed from the list, by DeleteTaskCommand or as an outdated special task at
        /// load, is removed from the file as well.
        /// </summary>
        private class TaskCollection : Collection<LoadDownTask>
        {
            protected override void RemoveItem(int index)
            {
                base.RemoveItem(index);
                Save();
            }
        }
    }
}

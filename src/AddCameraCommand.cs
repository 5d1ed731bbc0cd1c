/*
 * Handles adding and removing cameras on a download task form. The add command opens
 * CameraListForm seeded with the form's current selection and, on OK, writes the new selection
 * back and asks the form to refresh. The delete command removes the selected row from the form's
 * list view, and also from the form's camera selection when that row holds a camera.
 */
using System.Collections.Generic;
using TORTAVIA.NetView.AddIn;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace AutoDownloadFile
{
    public class AddCameraCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            DownloadTaskForm taskForm = base.Owner as DownloadTaskForm;
            if (taskForm != null)
            {
                CameraListForm cameraList = new CameraListForm();
                //先更新所选择摄像机对集合 然后进行进一步的刷新 然后再显示到对话框中
                if (taskForm.SelectCameraDevices != null)
                {
                    cameraList.SelectCameras = taskForm.SelectCameraDevices;
                }
                // Called after the selection is assigned, so the tree's check marks match the
                // cameras already chosen.
                cameraList.InitTreeChecked();
                if (cameraList.ShowDialog() == DialogResult.OK)
                {
                    // Only an OK result writes the selection back and calls CameraListChange.
                    taskForm.SelectCameraDevices = cameraList.SelectCameras;
                    taskForm.CameraListChange();
                }
            }
        }
    }

    public class DeleteCameraCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            DownloadTaskForm taskForm = base.Owner as DownloadTaskForm;
            if (taskForm != null)
            {
                ListView cameraListView = taskForm.GetListView();
                // Only the first selected item is removed, even when several are selected.
                ListViewItem listItem = cameraListView.SelectedItems[0];
                if (listItem.Tag is TORTAVIA.ZalneDex.Module.Entity.CameraDevice)
                {
                    TORTAVIA.ZalneDex.Module.Entity.CameraDevice camera = listItem.Tag as TORTAVIA.ZalneDex.Module.Entity.CameraDevice;
                    taskForm.SelectCameraDevices.Remove(camera);
                }
                // The row is removed even when its Tag is not a camera; only then is the form's
                // selection left as it was.
                cameraListView.Items.Remove(listItem);
            } 
        }
    }
}

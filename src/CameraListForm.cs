/*
 * Dialog that lets the user tick cameras in a tree of offices, encoders and cameras. The caller
 * sets SelectCameras and then calls InitTreeChecked, which fills the tree, ticks cameras already
 * in that list, and only then attaches the cascade handler. Route nodes load their offices on the
 * first mouse press, and ticking any node ticks or clears everything below it. Pressing OK
 * rewrites the same SelectCameras list from the ticked camera nodes, so the caller reads the
 * result from the list it passed in.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using TORTAVIA.ZalneDex.Module;
using ICSharpCode.Core;
using TORTAVIA.ZalneDex.Module.Entity;
using TORTAVIA.ZalneDex.Module.Collection;
using TORTAVIA.ZalneDex.Utility;
using TORTAVIA.ZalneDex.UI.Client;
namespace AutoDownloadFile
{
    public partial class CameraListForm : Form
    {
        /// <summary>
        /// Shared with the caller through SelectCameras. On OK it is edited in place, not replaced.
        /// </summary>
        private List<CameraDevice> m_SelectCameras = new List<CameraDevice>();
            
        public CameraListForm()
        {
            InitializeComponent();
            InitText();
        }
        private void InitText()
        {
            this.Text = ResourceService.GetString("TORTAVIA.ZalneDex.Galnolio.AutoDownload.AddCamera");
            btOK.Text = ResourceService.GetString("TORTAVIA.ZalneDex.Galnolio.AutoDownload.OK");
            btCancel.Text = ResourceService.GetString("TORTAVIA.ZalneDex.Galnolio.AutoDownload.Canel");
        }
        /// <summary>
        /// Must be called after SelectCameras is set, since the pre-ticking reads it; the
        /// constructor does not fill the tree.
        /// </summary>
        public void InitTreeChecked()
        {
            treeView1.MouseDown += new MouseEventHandler(treeView1_MouseDown);
            treeView1.CheckBoxes = true;
            FillFileSearchDeviceTree(treeView1);
            // With nothing chosen yet there is nothing to pre-tick, so only the cascade handler is
            // attached.
            if (SelectCameras.Count == 0)
            {
                treeView1.AfterCheck += new TreeViewEventHandler(treeView1_AfterCheck);
                return;
            } 
            IList<TreeNode> nodelist = treeView1.GetAllNodes();
            foreach (TreeNode node in nodelist)
            {
                if (node.Tag is CameraDevice)
                {
                    CameraDevice camera = node.Tag as CameraDevice;
                    // Contains uses CameraDevice equality, so a camera matches only if it is the
                    // same object or its Equals says so.
                    if (SelectCameras.Contains(camera))
                    {
                        node.Checked = true;
                        // The parent is the encoder node, so pre-ticked cameras are visible when
                        // the dialog opens.
                        node.Parent.Expand();
                    }
                }
            }
            // Attached only after pre-ticking, so setting Checked above runs no cascade.
            treeView1.AfterCheck += new TreeViewEventHandler(treeView1_AfterCheck);
        }
        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Detached while CheckChild runs, because each child it ticks would raise AfterCheck
            // again and repeat the cascade below it. For example, ticking an office ticks its
            // encoders and their cameras exactly once each.
            treeView1.AfterCheck -= new TreeViewEventHandler(treeView1_AfterCheck);
            CheckChild(e.Node, e.Node.Checked);
            treeView1.AfterCheck += new TreeViewEventHandler(treeView1_AfterCheck);
        }

        private void treeView1_MouseDown(object sender, MouseEventArgs e)
        {
            // Routes load lazily: only a route node with no children yet is filled, so later
            // presses on it add nothing.
            TreeNode tn = treeView1.GetNodeAt(e.X, e.Y);
            if (tn != null)
            {
                if (tn.Tag is Route)
                {
                    if (tn.Nodes.Count == 0)
                    {
                        treeView1.SelectedNode = tn;
                        Route route = tn.Tag as Route;
                        try
                        {
                            if (route.RootOffice != null)
                            {
                                tn.Nodes.Clear();
                                // Tagged with the office name only until FillOfficeTreeNode
                                // replaces the Tag with the Office itself.
                                TreeNode tnChild = tn.Nodes.Add(route.RootOffice.Name);
                                tnChild.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                                tnChild.SelectedImageIndex = tnChild.ImageIndex;
                                tnChild.Tag = route.RootOffice.Name;
                                FillOfficeTreeNode(tnChild, route.RootOffice);
                                tnChild.Expand();
                                // Child routes other than MMS ones become empty route nodes, which
                                // are loaded in turn when pressed.
                                if (route.ChildrenRoutes != null)
                                {
                                    foreach (Route child in route.ChildrenRoutes)
                                    {
                                        if (child.CmsType != CmsRelation.MMS)
                                        {
                                            TreeNode tnRoute = tn.Nodes.Add(child.RouteName);
                                            tnRoute.ImageIndex = ImageListHelper.GetRouteImageIndex16X16();
                                            tnRoute.SelectedImageIndex = tnRoute.ImageIndex;
                                            tnRoute.Tag = child;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Loading errors are logged in full and shown to the user. The route
                            // node keeps whatever children were added before the failure.
                            LoggingService.Error(ex.ToString());
                            MessageService.ShowError(ex.Message);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Recursive, so every descendant gets the same state. Setting Checked here does not
        /// cascade again because the caller has detached the handler.
        /// </summary>
        private void CheckChild(TreeNode Node, bool Checked)
        {
            foreach (TreeNode TN in Node.Nodes)
            {
                TN.Checked = Checked;
                CheckChild(TN, Checked);
            }
        }
        /// <summary>
        /// Builds the office subtree depth-first. Sub-offices whose camera lookup is not empty come
        /// first, each filled recursively; then this office's encoders and cameras are appended.
        /// FillSubItemTreeNode may remove n itself when the office has no cameras.
        /// </summary>
        private void FillOfficeTreeNode(TreeNode n, Office AOffice)
        {
            n.Tag = AOffice;
            ICollection<Office> offices = AOffice.Items.GetItems<Office>();
            foreach (Office o in offices)
            {
                if (ModuleManagerHelper.GetItems<CameraDevice>(o).Count != 0)
                {
                    TreeNode tsOffice = n.Nodes.Add(o.Name);
                    tsOffice.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                    tsOffice.SelectedImageIndex = tsOffice.ImageIndex;
                    tsOffice.Tag = o;
                    FillOfficeTreeNode(tsOffice, o);
                }
            }
            FillSubItemTreeNode(n, AOffice);
        }
        private void FillFileSearchDeviceTree(TreeView tv)
        {
            try
            {
                // Builds the office and route levels, then adds encoders and cameras under each
                // office node found. Redrawing is held from BeginUpdate until EndUpdate in
                // finally.
                tv.FillOfficeTreeAndRoute(null);
                tv.BeginUpdate();
                IList<TreeNode> NodeList = tv.GetAllNodes();
                foreach (TreeNode tn in NodeList)
                {
                    if (tn.Tag is Office)
                    {
                        Office o = tn.Tag as Office;
                        FillSubItemTreeNode(tn, o);
                    }
                }
            }
            catch (Exception ex)
            {
                // The dialog then opens with a partly filled tree, so the error is shown as well.
                LoggingService.Error("FillFileSearchDeviceTree:" + ex.Message);
                MessageService.ShowError(ex.Message);
            }
            finally
            {
                tv.EndUpdate();
            }
        }
        /// <summary>
        /// 把摄像头数据绑定到树节点
        /// </summary>
        /// <param name="tn"></param>
        /// <param name="o"></param>
        private void FillSubItemTreeNode(TreeNode tn, Office o)
        {
            // An office whose camera lookup is empty is removed from the tree and gets no encoder
            // nodes.
            IDNameCollection<SubItem> cameras = ModuleManagerHelper.GetItems(o, typeof(CameraDevice));
            //没有摄像头则没有设备编码器
            if (cameras.Count == 0)
            {
                tn.Remove();
                return;
            }
            ICollection<EncoderDevice> encoders = o.Items.GetItems<EncoderDevice>();
            foreach (EncoderDevice e in encoders)
            {
                TreeNode encoderNode = tn.Nodes.Add(e.Name);
                encoderNode.Tag = e;
                encoderNode.ImageIndex = ImageListHelper.GetImageIndex16X16(e.GetType());
                encoderNode.SelectedImageIndex = encoderNode.ImageIndex;
                // Under each encoder, only child devices that are cameras with Query permission
                // are listed. Encoder nodes are added even when none qualify.
                ICollection<MasterRelation> relations = e.Children.GetItems<MasterRelation>();
                foreach (MasterRelation relation in relations)
                {
                    Device d = relation.ChildDevice;
                    if (d is CameraDevice && (d as CameraDevice).Permission[Permission.Query])
                    {
                        TreeNode cameraNode = encoderNode.Nodes.Add(d.Name);
                        cameraNode.Tag = d;
                        cameraNode.ImageIndex = ImageListHelper.GetImageIndex16X16(d.GetType());
                        cameraNode.SelectedImageIndex = cameraNode.ImageIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Read by InitTreeChecked and rewritten on OK. Assigning a new list makes the dialog edit
        /// that list.
        /// </summary>
        public List<CameraDevice> SelectCameras
        {
            get
            {
                return m_SelectCameras;
            }
            set
            {
                m_SelectCameras = value;
            }
        }

        /// <summary>
        /// Rebuilds the shared list in place, so the caller's list reflects the new choice; a
        /// chosen camera with no node in the tree, such as one under a route not opened, stays.
        /// </summary>
        private List<CameraDevice> GetSelectedTreeNodeList(TreeView treeView)
        {
            // Example: the list holds A and B, and the tree shows A unticked with B and C ticked.
            // The first pass removes A and B, and the second adds B and C, giving B and C.
            // List.Remove drops only the first match, and a camera ticked on two nodes is added
            // twice.
            IList<TreeNode> NodeList = treeView.GetAllNodes();
            foreach (TreeNode tn in NodeList)
            {
                if (tn.Tag is CameraDevice)
                {
                    m_SelectCameras.Remove(tn.Tag as CameraDevice);
                }
            }
            foreach (TreeNode tn in NodeList)
            {
                if (tn.Checked && tn.Tag is CameraDevice)
                {
                    m_SelectCameras.Add(tn.Tag as CameraDevice);
                }
            }
            return m_SelectCameras;
        }

        /// <summary>
        /// The button's DialogResult is OK, so the modal dialog closes with OK after this click. By
        /// then SelectCameras holds the new choice.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            GetSelectedTreeNodeList(treeView1);
        } 

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            this.Visible=false;      
            base.Dispose(disposing);
        }

    }
}

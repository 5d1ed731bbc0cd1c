using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AutoDownloadFile
{
    partial class TaskExplore
    {
        private IContainer components = null;
        public TreeView treeView1;
        private ImageList imageList1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TaskExplore));
            this.treeView1 = new TreeView();
            this.imageList1 = new ImageList(this.components);
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.Dock = DockStyle.Fill;
            this.treeView1.HideSelection = false;
            this.treeView1.Location = new Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new Size(162, 329);
            this.treeView1.TabIndex = 0;
            this.treeView1.DoubleClick += new EventHandler(this.treeView1_DoubleClick);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            this.imageList1.TransparentColor = Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "waitfor.png");
            this.imageList1.Images.SetKeyName(1, "downing.png");
            this.imageList1.Images.SetKeyName(2, "already.png");
            this.imageList1.Images.SetKeyName(3, "overdue.png");
            // 
            // TaskExplore
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.treeView1);
            this.Name = "TaskExplore";
            this.Size = new Size(162, 329);
            this.ResumeLayout(false);
        }
    }
}

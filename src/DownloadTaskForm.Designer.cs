using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AutoDownloadFile
{
    partial class DownloadTaskForm
    {
        private IContainer components = null;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private TextBox tbTaskName;
        private DateTimePicker dtpTimeBegin;
        private DateTimePicker dtpVideoTimeBegin;
        private DateTimePicker dtpVideoTimeEnd;
        private TextBox tbDownloadPath;
        private Button btBrowse;
        private Panel panel1;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private Button btOK;
        private Button btCancel;
        private FolderBrowserDialog folderBrowserDialog1;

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
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this.tbTaskName = new TextBox();
            this.dtpTimeBegin = new DateTimePicker();
            this.dtpVideoTimeBegin = new DateTimePicker();
            this.dtpVideoTimeEnd = new DateTimePicker();
            this.tbDownloadPath = new TextBox();
            this.btBrowse = new Button();
            this.panel1 = new Panel();
            this.listView1 = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.folderBrowserDialog1 = new FolderBrowserDialog();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 15);
            this.label1.Text = "任务名称";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 42);
            this.label2.Text = "开始下载时间";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(12, 69);
            this.label3.Text = "录像开始时间";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(12, 96);
            this.label4.Text = "录像结束时间";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(12, 123);
            this.label5.Text = "下载目录";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(12, 150);
            this.label6.Text = "摄像头";
            // 
            // tbTaskName
            // 
            this.tbTaskName.Location = new Point(110, 12);
            this.tbTaskName.Name = "tbTaskName";
            this.tbTaskName.Size = new Size(278, 21);
            // 
            // dtpTimeBegin
            // 
            this.dtpTimeBegin.Format = DateTimePickerFormat.Time;
            this.dtpTimeBegin.Location = new Point(110, 39);
            this.dtpTimeBegin.Name = "dtpTimeBegin";
            this.dtpTimeBegin.ShowUpDown = true;
            this.dtpTimeBegin.Size = new Size(278, 21);
            // 
            // dtpVideoTimeBegin
            // 
            this.dtpVideoTimeBegin.Format = DateTimePickerFormat.Time;
            this.dtpVideoTimeBegin.Location = new Point(110, 66);
            this.dtpVideoTimeBegin.Name = "dtpVideoTimeBegin";
            this.dtpVideoTimeBegin.ShowUpDown = true;
            this.dtpVideoTimeBegin.Size = new Size(278, 21);
            // 
            // dtpVideoTimeEnd
            // 
            this.dtpVideoTimeEnd.Format = DateTimePickerFormat.Time;
            this.dtpVideoTimeEnd.Location = new Point(110, 93);
            this.dtpVideoTimeEnd.Name = "dtpVideoTimeEnd";
            this.dtpVideoTimeEnd.ShowUpDown = true;
            this.dtpVideoTimeEnd.Size = new Size(278, 21);
            // 
            // tbDownloadPath
            // 
            this.tbDownloadPath.Location = new Point(110, 120);
            this.tbDownloadPath.Name = "tbDownloadPath";
            this.tbDownloadPath.Size = new Size(197, 21);
            // 
            // btBrowse
            // 
            this.btBrowse.Location = new Point(313, 119);
            this.btBrowse.Name = "btBrowse";
            this.btBrowse.Size = new Size(75, 23);
            this.btBrowse.Text = "浏览...";
            this.btBrowse.Click += new EventHandler(this.btBrowse_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.listView1);
            this.panel1.Location = new Point(12, 168);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(376, 220);
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader1});
            this.listView1.Dock = DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.Name = "listView1";
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = View.Details;
            this.listView1.SelectedIndexChanged += new EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "摄像头名称";
            this.columnHeader1.Width = 300;
            // 
            // btOK
            // 
            this.btOK.Location = new Point(232, 398);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(75, 23);
            this.btOK.Text = "确定";
            this.btOK.Click += new EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(313, 398);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(75, 23);
            this.btCancel.Text = "取消";
            // 
            // DownloadTaskForm
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(400, 433);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbTaskName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.dtpTimeBegin);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.dtpVideoTimeBegin);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.dtpVideoTimeEnd);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.tbDownloadPath);
            this.Controls.Add(this.btBrowse);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DownloadTaskForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "下载任务";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

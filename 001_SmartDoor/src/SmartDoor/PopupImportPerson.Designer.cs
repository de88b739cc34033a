namespace SmartDoor
{
    partial class PopupImportPerson
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PopupImportPerson));
            this.label16 = new System.Windows.Forms.Label();
            this.btn_import = new RalbeLix.DefaultButton();
            this.txt_filePath = new RalbeLix.BrowseFile();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.circle1 = new RalbeLix.ProcessingControl();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lbl_message = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.label16.ForeColor = System.Drawing.Color.FromArgb(21, 66, 139);
            this.label16.Location = new System.Drawing.Point(41, 31);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(68, 20);
            this.label16.TabIndex = 203;
            this.label16.Text = "Chọn file";
            // 
            // btn_import
            // 
            this.btn_import.Active1 = System.Drawing.Color.DodgerBlue;
            this.btn_import.Active2 = System.Drawing.Color.DeepSkyBlue;
            this.btn_import.BackColor = System.Drawing.Color.Transparent;
            this.btn_import.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btn_import.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.btn_import.ForeColor = System.Drawing.Color.White;
            this.btn_import.Icon = global::SmartDoor.Properties.Resources.excel_32;
            this.btn_import.ImageLocation = new System.Drawing.Point(0, 0);
            this.btn_import.ImageSize = new System.Drawing.Size(24, 24);
            this.btn_import.Inactive1 = System.Drawing.Color.DeepSkyBlue;
            this.btn_import.Inactive2 = System.Drawing.Color.DodgerBlue;
            this.btn_import.Location = new System.Drawing.Point(267, 124);
            this.btn_import.Name = "btn_import";
            this.btn_import.Radius = 6;
            this.btn_import.Size = new System.Drawing.Size(110, 40);
            this.btn_import.Stroke = 0;
            this.btn_import.StrokeColor = System.Drawing.Color.Gray;
            this.btn_import.TabIndex = 216;
            this.btn_import.Text = "Import";
            this.btn_import.Transparency = false;
            this.btn_import.Click += new System.EventHandler(this.btn_import_Click);
            // 
            // txt_filePath
            // 
            this.txt_filePath.BackColor = System.Drawing.Color.Transparent;
            this.txt_filePath.BackgroundColor = System.Drawing.Color.White;
            this.txt_filePath.BorderColor = System.Drawing.Color.Red;
            this.txt_filePath.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.txt_filePath.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txt_filePath.Location = new System.Drawing.Point(131, 26);
            this.txt_filePath.Name = "txt_filePath";
            this.txt_filePath.Padding = new System.Windows.Forms.Padding(5);
            this.txt_filePath.Pattern = "Excel Files|*.xls;*.xlsx";
            this.txt_filePath.Size = new System.Drawing.Size(503, 30);
            this.txt_filePath.TabIndex = 218;
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // circle1
            // 
            this.circle1.BackColor = System.Drawing.Color.Transparent;
            this.circle1.IndexColor = System.Drawing.Color.DeepSkyBlue;
            this.circle1.Interval = 50;
            this.circle1.Location = new System.Drawing.Point(387, 124);
            this.circle1.Name = "circle1";
            this.circle1.NCircle = 8;
            this.circle1.Others = System.Drawing.Color.LightGray;
            this.circle1.Radius = 4;
            this.circle1.Size = new System.Drawing.Size(40, 40);
            this.circle1.TabIndex = 219;
            this.circle1.Text = "processingControl1";
            this.circle1.Visible = false;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lbl_message});
            this.statusStrip1.Location = new System.Drawing.Point(0, 207);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(697, 22);
            this.statusStrip1.TabIndex = 221;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lbl_message
            // 
            this.lbl_message.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.lbl_message.Name = "lbl_message";
            this.lbl_message.Size = new System.Drawing.Size(0, 17);
            // 
            // PopupImportPerson
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(232, 240, 250);
            this.ClientSize = new System.Drawing.Size(697, 229);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.circle1);
            this.Controls.Add(this.txt_filePath);
            this.Controls.Add(this.btn_import);
            this.Controls.Add(this.label16);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PopupImportPerson";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Import nhân viên";
            this.Load += new System.EventHandler(this.PopupImportPerson_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label16;
        private RalbeLix.DefaultButton btn_import;
        private RalbeLix.BrowseFile txt_filePath;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private RalbeLix.ProcessingControl circle1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lbl_message;
    }
}

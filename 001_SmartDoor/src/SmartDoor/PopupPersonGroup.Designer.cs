namespace SmartDoor
{
    partial class PopupPersonGroup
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PopupPersonGroup));
            this.timerClear = new System.Windows.Forms.Timer(this.components);
            this.btn_delete = new RalbeLix.DangerButton();
            this.btn_save = new RalbeLix.DefaultButton();
            this.txt_name = new RalbeLix.RoundedTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.chk_warning = new System.Windows.Forms.CheckBox();
            this.txt_soundPath = new RalbeLix.BrowseFile();
            this.chk_showColor = new System.Windows.Forms.CheckBox();
            this.panelColor1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.chk_enableRelay1 = new System.Windows.Forms.CheckBox();
            this.txt_relay1Duration = new RalbeLix.RoundedTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txt_relay2Duration = new RalbeLix.RoundedTextBox();
            this.chk_enableRelay2 = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txt_relay3Duration = new RalbeLix.RoundedTextBox();
            this.chk_enableRelay3 = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txt_relay4Duration = new RalbeLix.RoundedTextBox();
            this.chk_enableRelay4 = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // timerClear
            // 
            this.timerClear.Interval = 1000;
            // 
            // btn_delete
            // 
            this.btn_delete.Active1 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.btn_delete.Active2 = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.btn_delete.BackColor = System.Drawing.Color.Transparent;
            this.btn_delete.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btn_delete.Enabled = false;
            this.btn_delete.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.btn_delete.ForeColor = System.Drawing.Color.White;
            this.btn_delete.Icon = null;
            this.btn_delete.ImageLocation = new System.Drawing.Point(0, 0);
            this.btn_delete.ImageSize = new System.Drawing.Size(0, 0);
            this.btn_delete.Inactive1 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.btn_delete.Inactive2 = System.Drawing.Color.Red;
            this.btn_delete.Location = new System.Drawing.Point(224, 355);
            this.btn_delete.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btn_delete.Name = "btn_delete";
            this.btn_delete.Radius = 6;
            this.btn_delete.Size = new System.Drawing.Size(110, 35);
            this.btn_delete.Stroke = 0;
            this.btn_delete.StrokeColor = System.Drawing.Color.Gray;
            this.btn_delete.TabIndex = 64;
            this.btn_delete.Text = "Xóa nhóm";
            this.btn_delete.Transparency = false;
            this.btn_delete.Click += new System.EventHandler(this.btn_delete_Click);
            // 
            // btn_save
            // 
            this.btn_save.Active1 = System.Drawing.Color.DodgerBlue;
            this.btn_save.Active2 = System.Drawing.Color.DeepSkyBlue;
            this.btn_save.BackColor = System.Drawing.Color.Transparent;
            this.btn_save.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btn_save.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.btn_save.ForeColor = System.Drawing.Color.White;
            this.btn_save.Icon = null;
            this.btn_save.ImageLocation = new System.Drawing.Point(0, 0);
            this.btn_save.ImageSize = new System.Drawing.Size(0, 0);
            this.btn_save.Inactive1 = System.Drawing.Color.DeepSkyBlue;
            this.btn_save.Inactive2 = System.Drawing.Color.DodgerBlue;
            this.btn_save.Location = new System.Drawing.Point(90, 355);
            this.btn_save.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btn_save.Name = "btn_save";
            this.btn_save.Radius = 6;
            this.btn_save.Size = new System.Drawing.Size(110, 35);
            this.btn_save.Stroke = 0;
            this.btn_save.StrokeColor = System.Drawing.Color.Gray;
            this.btn_save.TabIndex = 63;
            this.btn_save.Text = "Cập nhật";
            this.btn_save.Transparency = false;
            this.btn_save.Click += new System.EventHandler(this.btn_save_Click);
            // 
            // txt_name
            // 
            this.txt_name.BackColor = System.Drawing.Color.Transparent;
            this.txt_name.BackgroundColor = System.Drawing.Color.White;
            this.txt_name.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(133)))), ((int)(((byte)(200)))));
            this.txt_name.Button.Active1 = System.Drawing.Color.DodgerBlue;
            this.txt_name.Button.Active2 = System.Drawing.Color.DeepSkyBlue;
            this.txt_name.Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.txt_name.Button.Icon = null;
            this.txt_name.Button.ImageLocation = new System.Drawing.Point(0, 0);
            this.txt_name.Button.ImageSize = new System.Drawing.Size(22, 22);
            this.txt_name.Button.Inactive1 = System.Drawing.Color.DeepSkyBlue;
            this.txt_name.Button.Inactive2 = System.Drawing.Color.DodgerBlue;
            this.txt_name.Button.Location = new System.Drawing.Point(0, 0);
            this.txt_name.Button.Name = "";
            this.txt_name.Button.Radius = 0;
            this.txt_name.Button.Stroke = 0;
            this.txt_name.Button.StrokeColor = System.Drawing.Color.Gray;
            this.txt_name.Button.TabIndex = 1;
            this.txt_name.Button.Transparency = false;
            this.txt_name.Button.Visible = false;
            this.txt_name.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.txt_name.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txt_name.Location = new System.Drawing.Point(109, 13);
            this.txt_name.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txt_name.Multiline = false;
            this.txt_name.Name = "txt_name";
            this.txt_name.NumberOnly = false;
            this.txt_name.Padding = new System.Windows.Forms.Padding(6, 7, 6, 7);
            this.txt_name.Radius = 4;
            this.txt_name.Size = new System.Drawing.Size(283, 32);
            this.txt_name.TabIndex = 65;
            this.txt_name.TabStop = false;
            this.txt_name.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(66)))), ((int)(((byte)(139)))));
            this.label2.Location = new System.Drawing.Point(31, 19);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(74, 20);
            this.label2.TabIndex = 66;
            this.label2.Text = "Tên nhóm";
            // 
            // chk_warning
            // 
            this.chk_warning.AutoSize = true;
            this.chk_warning.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.chk_warning.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(66)))), ((int)(((byte)(139)))));
            this.chk_warning.Location = new System.Drawing.Point(34, 57);
            this.chk_warning.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chk_warning.Name = "chk_warning";
            this.chk_warning.Size = new System.Drawing.Size(195, 24);
            this.chk_warning.TabIndex = 67;
            this.chk_warning.Text = "Cảnh báo bằng âm thanh";
            this.chk_warning.UseVisualStyleBackColor = true;
            // 
            // txt_soundPath
            // 
            this.txt_soundPath.BackColor = System.Drawing.Color.Transparent;
            this.txt_soundPath.BackgroundColor = System.Drawing.Color.White;
            this.txt_soundPath.BorderColor = System.Drawing.Color.Red;
            this.txt_soundPath.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.txt_soundPath.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txt_soundPath.Location = new System.Drawing.Point(34, 85);
            this.txt_soundPath.Name = "txt_soundPath";
            this.txt_soundPath.Padding = new System.Windows.Forms.Padding(5);
            this.txt_soundPath.Pattern = "";
            this.txt_soundPath.Size = new System.Drawing.Size(358, 32);
            this.txt_soundPath.TabIndex = 68;
            // 
            // chk_showColor
            // 
            this.chk_showColor.AutoSize = true;
            this.chk_showColor.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.chk_showColor.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(66)))), ((int)(((byte)(139)))));
            this.chk_showColor.Location = new System.Drawing.Point(31, 150);
            this.chk_showColor.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chk_showColor.Name = "chk_showColor";
            this.chk_showColor.Size = new System.Drawing.Size(91, 24);
            this.chk_showColor.TabIndex = 69;
            this.chk_showColor.Text = "Màu item";
            this.chk_showColor.UseVisualStyleBackColor = true;
            // 
            // panelColor1
            // 
            this.panelColor1.BackColor = System.Drawing.Color.Red;
            this.panelColor1.Location = new System.Drawing.Point(136, 145);
            this.panelColor1.Name = "panelColor1";
            this.panelColor1.Size = new System.Drawing.Size(30, 30);
            this.panelColor1.TabIndex = 70;
            this.panelColor1.DoubleClick += new System.EventHandler(this.panelColor1_DoubleClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Italic);
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(66)))), ((int)(((byte)(139)))));
            this.label1.Location = new System.Drawing.Point(171, 152);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(175, 20);
            this.label1.TabIndex = 71;
            this.label1.Text = "Double click để chọn màu";
            // 
            // chk_enableRelay1
            // 
            this.chk_enableRelay1.AutoSize = true;
            this.chk_enableRelay1.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.chk_enableRelay1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(66)))), ((int)(((byte)(139)))));
            this.chk_enableRelay1.Location = new System.Drawing.Point(31, 202);
            this.chk_enableRelay1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chk_enableRelay1.Name = "chk_enableRelay1";
            this.chk_enableRelay1.Size = new System.Drawing.Size(152, 24);
            this.chk_enableRelay1.TabIndex = 72;
            this.chk_enableRelay1.Text = "Open relay 1 trong";
            this.chk_enableRelay1.UseVisualStyleBackColor = true;
            // 
            // txt_relay1Duration
            // 
            this.txt_relay1Duration.BackColor = System.Drawing.Color.Transparent;
            this.txt_relay1Duration.BackgroundColor = System.Drawing.Color.White;
            this.txt_relay1Duration.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(133)))), ((int)(((byte)(200)))));
            this.txt_relay1Duration.Button.Active1 = System.Drawing.Color.DodgerBlue;
            this.txt_relay1Duration.Button.Active2 = System.Drawing.Color.DeepSkyBlue;
            this.txt_relay1Duration.Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.txt_relay1Duration.Button.Icon = null;
            this.txt_relay1Duration.Button.ImageLocation = new System.Drawing.Point(0, 0);
            this.txt_relay1Duration.Button.ImageSize = new System.Drawing.Size(22, 22);
            this.txt_relay1Duration.Button.Inactive1 = System.Drawing.Color.DeepSkyBlue;
            this.txt_relay1Duration.Button.Inactive2 = System.Drawing.Color.DodgerBlue;
            this.txt_relay1Duration.Button.Location = new System.Drawing.Point(0, 0);
            this.txt_relay1Duration.Button.Name = "";
            this.txt_relay1Duration.Button.Radius = 0;
            this.txt_relay1Duration.Button.Stroke = 0;
            this.txt_relay1Duration.Button.StrokeColor = System.Drawing.Color.Gray;
            this.txt_relay1Duration.Button.TabIndex = 1;
            this.txt_relay1Duration.Button.Transparency = false;
            this.txt_relay1Duration.Button.Visible = false;
            this.txt_relay1Duration.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.txt_relay1Duration.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txt_relay1Duration.Location = new System.Drawing.Point(186, 197);
            this.txt_relay1Duration.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txt_relay1Duration.Multiline = false;
            this.txt_relay1Duration.Name = "txt_relay1Duration";
            this.txt_relay1Duration.NumberOnly = false;
            this.txt_relay1Duration.Padding = new System.Windows.Forms.Padding(6, 7, 6, 7);
            this.txt_relay1Duration.Radius = 4;
            this.txt_relay1Duration.Size = new System.Drawing.Size(53, 32);
            this.txt_relay1Duration.TabIndex = 73;
            this.txt_relay1Duration.TabStop = false;
            this.txt_relay1Duration.Text = "1";
            this.txt_relay1Duration.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(66)))), ((int)(((byte)(139)))));
            this.label3.Location = new System.Drawing.Point(248, 204);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(37, 20);
            this.label3.TabIndex = 74;
            this.label3.Text = "giây";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(66)))), ((int)(((byte)(139)))));
            this.label4.Location = new System.Drawing.Point(248, 241);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(37, 20);
            this.label4.TabIndex = 77;
            this.label4.Text = "giây";
            // 
            // txt_relay2Duration
            // 
            this.txt_relay2Duration.BackColor = System.Drawing.Color.Transparent;
            this.txt_relay2Duration.BackgroundColor = System.Drawing.Color.White;
            this.txt_relay2Duration.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(133)))), ((int)(((byte)(200)))));
            this.txt_relay2Duration.Button.Active1 = System.Drawing.Color.DodgerBlue;
            this.txt_relay2Duration.Button.Active2 = System.Drawing.Color.DeepSkyBlue;
            this.txt_relay2Duration.Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.txt_relay2Duration.Button.Icon = null;
            this.txt_relay2Duration.Button.ImageLocation = new System.Drawing.Point(0, 0);
            this.txt_relay2Duration.Button.ImageSize = new System.Drawing.Size(22, 22);
            this.txt_relay2Duration.Button.Inactive1 = System.Drawing.Color.DeepSkyBlue;
            this.txt_relay2Duration.Button.Inactive2 = System.Drawing.Color.DodgerBlue;
            this.txt_relay2Duration.Button.Location = new System.Drawing.Point(0, 0);
            this.txt_relay2Duration.Button.Name = "";
            this.txt_relay2Duration.Button.Radius = 0;
            this.txt_relay2Duration.Button.Stroke = 0;
            this.txt_relay2Duration.Button.StrokeColor = System.Drawing.Color.Gray;
            this.txt_relay2Duration.Button.TabIndex = 1;
            this.txt_relay2Duration.Button.Transparency = false;
            this.txt_relay2Duration.Button.Visible = false;
            this.txt_relay2Duration.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.txt_relay2Duration.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txt_relay2Duration.Location = new System.Drawing.Point(186, 234);
            this.txt_relay2Duration.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txt_relay2Duration.Multiline = false;
            this.txt_relay2Duration.Name = "txt_relay2Duration";
            this.txt_relay2Duration.NumberOnly = false;
            this.txt_relay2Duration.Padding = new System.Windows.Forms.Padding(6, 7, 6, 7);
            this.txt_relay2Duration.Radius = 4;
            this.txt_relay2Duration.Size = new System.Drawing.Size(53, 32);
            this.txt_relay2Duration.TabIndex = 76;
            this.txt_relay2Duration.TabStop = false;
            this.txt_relay2Duration.Text = "1";
            this.txt_relay2Duration.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // chk_enableRelay2
            // 
            this.chk_enableRelay2.AutoSize = true;
            this.chk_enableRelay2.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.chk_enableRelay2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(66)))), ((int)(((byte)(139)))));
            this.chk_enableRelay2.Location = new System.Drawing.Point(31, 239);
            this.chk_enableRelay2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chk_enableRelay2.Name = "chk_enableRelay2";
            this.chk_enableRelay2.Size = new System.Drawing.Size(152, 24);
            this.chk_enableRelay2.TabIndex = 75;
            this.chk_enableRelay2.Text = "Open relay 2 trong";
            this.chk_enableRelay2.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(66)))), ((int)(((byte)(139)))));
            this.label5.Location = new System.Drawing.Point(248, 277);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(37, 20);
            this.label5.TabIndex = 80;
            this.label5.Text = "giây";
            // 
            // txt_relay3Duration
            // 
            this.txt_relay3Duration.BackColor = System.Drawing.Color.Transparent;
            this.txt_relay3Duration.BackgroundColor = System.Drawing.Color.White;
            this.txt_relay3Duration.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(133)))), ((int)(((byte)(200)))));
            this.txt_relay3Duration.Button.Active1 = System.Drawing.Color.DodgerBlue;
            this.txt_relay3Duration.Button.Active2 = System.Drawing.Color.DeepSkyBlue;
            this.txt_relay3Duration.Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.txt_relay3Duration.Button.Icon = null;
            this.txt_relay3Duration.Button.ImageLocation = new System.Drawing.Point(0, 0);
            this.txt_relay3Duration.Button.ImageSize = new System.Drawing.Size(22, 22);
            this.txt_relay3Duration.Button.Inactive1 = System.Drawing.Color.DeepSkyBlue;
            this.txt_relay3Duration.Button.Inactive2 = System.Drawing.Color.DodgerBlue;
            this.txt_relay3Duration.Button.Location = new System.Drawing.Point(0, 0);
            this.txt_relay3Duration.Button.Name = "";
            this.txt_relay3Duration.Button.Radius = 0;
            this.txt_relay3Duration.Button.Stroke = 0;
            this.txt_relay3Duration.Button.StrokeColor = System.Drawing.Color.Gray;
            this.txt_relay3Duration.Button.TabIndex = 1;
            this.txt_relay3Duration.Button.Transparency = false;
            this.txt_relay3Duration.Button.Visible = false;
            this.txt_relay3Duration.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.txt_relay3Duration.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txt_relay3Duration.Location = new System.Drawing.Point(186, 270);
            this.txt_relay3Duration.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txt_relay3Duration.Multiline = false;
            this.txt_relay3Duration.Name = "txt_relay3Duration";
            this.txt_relay3Duration.NumberOnly = false;
            this.txt_relay3Duration.Padding = new System.Windows.Forms.Padding(6, 7, 6, 7);
            this.txt_relay3Duration.Radius = 4;
            this.txt_relay3Duration.Size = new System.Drawing.Size(53, 32);
            this.txt_relay3Duration.TabIndex = 79;
            this.txt_relay3Duration.TabStop = false;
            this.txt_relay3Duration.Text = "1";
            this.txt_relay3Duration.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // chk_enableRelay3
            // 
            this.chk_enableRelay3.AutoSize = true;
            this.chk_enableRelay3.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.chk_enableRelay3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(66)))), ((int)(((byte)(139)))));
            this.chk_enableRelay3.Location = new System.Drawing.Point(31, 275);
            this.chk_enableRelay3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chk_enableRelay3.Name = "chk_enableRelay3";
            this.chk_enableRelay3.Size = new System.Drawing.Size(152, 24);
            this.chk_enableRelay3.TabIndex = 78;
            this.chk_enableRelay3.Text = "Open relay 3 trong";
            this.chk_enableRelay3.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(66)))), ((int)(((byte)(139)))));
            this.label6.Location = new System.Drawing.Point(248, 312);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(37, 20);
            this.label6.TabIndex = 83;
            this.label6.Text = "giây";
            // 
            // txt_relay4Duration
            // 
            this.txt_relay4Duration.BackColor = System.Drawing.Color.Transparent;
            this.txt_relay4Duration.BackgroundColor = System.Drawing.Color.White;
            this.txt_relay4Duration.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(133)))), ((int)(((byte)(200)))));
            this.txt_relay4Duration.Button.Active1 = System.Drawing.Color.DodgerBlue;
            this.txt_relay4Duration.Button.Active2 = System.Drawing.Color.DeepSkyBlue;
            this.txt_relay4Duration.Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.txt_relay4Duration.Button.Icon = null;
            this.txt_relay4Duration.Button.ImageLocation = new System.Drawing.Point(0, 0);
            this.txt_relay4Duration.Button.ImageSize = new System.Drawing.Size(22, 22);
            this.txt_relay4Duration.Button.Inactive1 = System.Drawing.Color.DeepSkyBlue;
            this.txt_relay4Duration.Button.Inactive2 = System.Drawing.Color.DodgerBlue;
            this.txt_relay4Duration.Button.Location = new System.Drawing.Point(0, 0);
            this.txt_relay4Duration.Button.Name = "";
            this.txt_relay4Duration.Button.Radius = 0;
            this.txt_relay4Duration.Button.Stroke = 0;
            this.txt_relay4Duration.Button.StrokeColor = System.Drawing.Color.Gray;
            this.txt_relay4Duration.Button.TabIndex = 1;
            this.txt_relay4Duration.Button.Transparency = false;
            this.txt_relay4Duration.Button.Visible = false;
            this.txt_relay4Duration.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.txt_relay4Duration.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txt_relay4Duration.Location = new System.Drawing.Point(186, 305);
            this.txt_relay4Duration.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txt_relay4Duration.Multiline = false;
            this.txt_relay4Duration.Name = "txt_relay4Duration";
            this.txt_relay4Duration.NumberOnly = false;
            this.txt_relay4Duration.Padding = new System.Windows.Forms.Padding(6, 7, 6, 7);
            this.txt_relay4Duration.Radius = 4;
            this.txt_relay4Duration.Size = new System.Drawing.Size(53, 32);
            this.txt_relay4Duration.TabIndex = 82;
            this.txt_relay4Duration.TabStop = false;
            this.txt_relay4Duration.Text = "1";
            this.txt_relay4Duration.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // chk_enableRelay4
            // 
            this.chk_enableRelay4.AutoSize = true;
            this.chk_enableRelay4.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.chk_enableRelay4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(66)))), ((int)(((byte)(139)))));
            this.chk_enableRelay4.Location = new System.Drawing.Point(31, 310);
            this.chk_enableRelay4.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chk_enableRelay4.Name = "chk_enableRelay4";
            this.chk_enableRelay4.Size = new System.Drawing.Size(152, 24);
            this.chk_enableRelay4.TabIndex = 81;
            this.chk_enableRelay4.Text = "Open relay 4 trong";
            this.chk_enableRelay4.UseVisualStyleBackColor = true;
            // 
            // PopupPersonGroup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(240)))), ((int)(((byte)(250)))));
            this.ClientSize = new System.Drawing.Size(437, 406);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txt_relay4Duration);
            this.Controls.Add(this.chk_enableRelay4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txt_relay3Duration);
            this.Controls.Add(this.chk_enableRelay3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txt_relay2Duration);
            this.Controls.Add(this.chk_enableRelay2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txt_relay1Duration);
            this.Controls.Add(this.chk_enableRelay1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panelColor1);
            this.Controls.Add(this.chk_showColor);
            this.Controls.Add(this.txt_soundPath);
            this.Controls.Add(this.txt_name);
            this.Controls.Add(this.chk_warning);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btn_delete);
            this.Controls.Add(this.btn_save);
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PopupPersonGroup";
            this.Text = "Phân nhóm nhân viên";
            this.Load += new System.EventHandler(this.PopupPersonGroup_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Timer timerClear;
        private RalbeLix.DangerButton btn_delete;
        private RalbeLix.DefaultButton btn_save;
        private RalbeLix.RoundedTextBox txt_name;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox chk_warning;
        private RalbeLix.BrowseFile txt_soundPath;
        private System.Windows.Forms.CheckBox chk_showColor;
        private System.Windows.Forms.Panel panelColor1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chk_enableRelay1;
        private RalbeLix.RoundedTextBox txt_relay1Duration;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private RalbeLix.RoundedTextBox txt_relay2Duration;
        private System.Windows.Forms.CheckBox chk_enableRelay2;
        private System.Windows.Forms.Label label5;
        private RalbeLix.RoundedTextBox txt_relay3Duration;
        private System.Windows.Forms.CheckBox chk_enableRelay3;
        private System.Windows.Forms.Label label6;
        private RalbeLix.RoundedTextBox txt_relay4Duration;
        private System.Windows.Forms.CheckBox chk_enableRelay4;
    }
}

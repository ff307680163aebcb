namespace AudibleChatClient
{
    partial class UserWindowSettings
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
            this.lblIntro = new System.Windows.Forms.Label();
            this.lblFont = new System.Windows.Forms.Label();
            this.lblFontColor = new System.Windows.Forms.Label();
            this.lblWindowColor = new System.Windows.Forms.Label();
            this.lblFormColor = new System.Windows.Forms.Label();
            this.lblFontSize = new System.Windows.Forms.Label();
            this.cmbFont = new System.Windows.Forms.ComboBox();
            this.cmbFontSize = new System.Windows.Forms.ComboBox();
            this.cmbFontColor = new System.Windows.Forms.ComboBox();
            this.cmbWindowColor = new System.Windows.Forms.ComboBox();
            this.cmbFormColor = new System.Windows.Forms.ComboBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btnDefaults = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblIntro
            // 
            this.lblIntro.Font = new System.Drawing.Font("Franklin Gothic Medium", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblIntro.Location = new System.Drawing.Point(12, 9);
            this.lblIntro.Name = "lblIntro";
            this.lblIntro.Size = new System.Drawing.Size(151, 46);
            this.lblIntro.TabIndex = 0;
            this.lblIntro.Text = "Choose Your Personal Settings";
            // 
            // lblFont
            // 
            this.lblFont.AutoSize = true;
            this.lblFont.Location = new System.Drawing.Point(108, 58);
            this.lblFont.Name = "lblFont";
            this.lblFont.Size = new System.Drawing.Size(28, 13);
            this.lblFont.TabIndex = 1;
            this.lblFont.Text = "Font";
            // 
            // lblFontColor
            // 
            this.lblFontColor.AutoSize = true;
            this.lblFontColor.Location = new System.Drawing.Point(81, 104);
            this.lblFontColor.Name = "lblFontColor";
            this.lblFontColor.Size = new System.Drawing.Size(55, 13);
            this.lblFontColor.TabIndex = 2;
            this.lblFontColor.Text = "Font Color";
            // 
            // lblWindowColor
            // 
            this.lblWindowColor.AutoSize = true;
            this.lblWindowColor.Location = new System.Drawing.Point(63, 127);
            this.lblWindowColor.Name = "lblWindowColor";
            this.lblWindowColor.Size = new System.Drawing.Size(73, 13);
            this.lblWindowColor.TabIndex = 3;
            this.lblWindowColor.Text = "Window Color";
            // 
            // lblFormColor
            // 
            this.lblFormColor.AutoSize = true;
            this.lblFormColor.Location = new System.Drawing.Point(79, 150);
            this.lblFormColor.Name = "lblFormColor";
            this.lblFormColor.Size = new System.Drawing.Size(57, 13);
            this.lblFormColor.TabIndex = 4;
            this.lblFormColor.Text = "Form Color";
            // 
            // lblFontSize
            // 
            this.lblFontSize.AutoSize = true;
            this.lblFontSize.Location = new System.Drawing.Point(85, 80);
            this.lblFontSize.Name = "lblFontSize";
            this.lblFontSize.Size = new System.Drawing.Size(51, 13);
            this.lblFontSize.TabIndex = 5;
            this.lblFontSize.Text = "Font Size";
            // 
            // cmbFont
            // 
            this.cmbFont.FormattingEnabled = true;
            this.cmbFont.Location = new System.Drawing.Point(151, 58);
            this.cmbFont.Name = "cmbFont";
            this.cmbFont.Size = new System.Drawing.Size(121, 21);
            this.cmbFont.TabIndex = 6;
            this.cmbFont.SelectedIndexChanged += new System.EventHandler(this.cmbFont_SelectedIndexChanged);
            // 
            // cmbFontSize
            // 
            this.cmbFontSize.FormattingEnabled = true;
            this.cmbFontSize.Location = new System.Drawing.Point(151, 80);
            this.cmbFontSize.Name = "cmbFontSize";
            this.cmbFontSize.Size = new System.Drawing.Size(121, 21);
            this.cmbFontSize.TabIndex = 7;
            this.cmbFontSize.SelectedIndexChanged += new System.EventHandler(this.cmbFontSize_SelectedIndexChanged);
            // 
            // cmbFontColor
            // 
            this.cmbFontColor.FormattingEnabled = true;
            this.cmbFontColor.Location = new System.Drawing.Point(151, 104);
            this.cmbFontColor.Name = "cmbFontColor";
            this.cmbFontColor.Size = new System.Drawing.Size(121, 21);
            this.cmbFontColor.TabIndex = 8;
            this.cmbFontColor.SelectedIndexChanged += new System.EventHandler(this.cmbFontColor_SelectedIndexChanged);
            // 
            // cmbWindowColor
            // 
            this.cmbWindowColor.FormattingEnabled = true;
            this.cmbWindowColor.Location = new System.Drawing.Point(151, 127);
            this.cmbWindowColor.Name = "cmbWindowColor";
            this.cmbWindowColor.Size = new System.Drawing.Size(121, 21);
            this.cmbWindowColor.TabIndex = 9;
            this.cmbWindowColor.SelectedIndexChanged += new System.EventHandler(this.cmbWindowColor_SelectedIndexChanged);
            // 
            // cmbFormColor
            // 
            this.cmbFormColor.BackColor = System.Drawing.Color.White;
            this.cmbFormColor.FormattingEnabled = true;
            this.cmbFormColor.Location = new System.Drawing.Point(151, 150);
            this.cmbFormColor.Name = "cmbFormColor";
            this.cmbFormColor.Size = new System.Drawing.Size(121, 21);
            this.cmbFormColor.TabIndex = 10;
            this.cmbFormColor.SelectedIndexChanged += new System.EventHandler(this.cmbFormColor_SelectedIndexChanged);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(197, 177);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 11;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(13, 217);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(259, 61);
            this.label1.TabIndex = 12;
            this.label1.Text = "The quick brown fox jumps over the lazy dog";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnDefaults
            // 
            this.btnDefaults.Location = new System.Drawing.Point(66, 176);
            this.btnDefaults.Name = "btnDefaults";
            this.btnDefaults.Size = new System.Drawing.Size(91, 23);
            this.btnDefaults.TabIndex = 13;
            this.btnDefaults.Text = "Use Defaults";
            this.btnDefaults.UseVisualStyleBackColor = true;
            this.btnDefaults.Click += new System.EventHandler(this.btnDefaults_Click);
            // 
            // UserWindowSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 287);
            this.Controls.Add(this.btnDefaults);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.cmbFormColor);
            this.Controls.Add(this.cmbWindowColor);
            this.Controls.Add(this.cmbFontColor);
            this.Controls.Add(this.cmbFontSize);
            this.Controls.Add(this.cmbFont);
            this.Controls.Add(this.lblFontSize);
            this.Controls.Add(this.lblFormColor);
            this.Controls.Add(this.lblWindowColor);
            this.Controls.Add(this.lblFontColor);
            this.Controls.Add(this.lblFont);
            this.Controls.Add(this.lblIntro);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(300, 325);
            this.MinimumSize = new System.Drawing.Size(300, 325);
            this.Name = "UserWindowSettings";
            this.Text = "Personalize";
            this.Load += new System.EventHandler(this.UserWindowSettings_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblIntro;
        private System.Windows.Forms.Label lblFont;
        private System.Windows.Forms.Label lblFontColor;
        private System.Windows.Forms.Label lblWindowColor;
        private System.Windows.Forms.Label lblFormColor;
        private System.Windows.Forms.Label lblFontSize;
        private System.Windows.Forms.ComboBox cmbFont;
        private System.Windows.Forms.ComboBox cmbFontSize;
        private System.Windows.Forms.ComboBox cmbFontColor;
        private System.Windows.Forms.ComboBox cmbWindowColor;
        private System.Windows.Forms.ComboBox cmbFormColor;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnDefaults;
    }
}

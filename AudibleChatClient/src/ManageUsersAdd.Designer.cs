namespace AudibleChatClient
{
    partial class ManageUsersAdd
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblUsers = new System.Windows.Forms.Label();
            this.lstUsers = new System.Windows.Forms.CheckedListBox();
            this.btnApply = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblUsers
            // 
            this.lblUsers.Location = new System.Drawing.Point(12, 9);
            this.lblUsers.Size = new System.Drawing.Size(200, 13);
            this.lblUsers.Text = "Users";
            this.lblUsers.Name = "lblUsers";
            this.lblUsers.TabIndex = 0;
            // 
            // lstUsers
            // 
            this.lstUsers.Location = new System.Drawing.Point(12, 25);
            this.lstUsers.Size = new System.Drawing.Size(200, 154);
            this.lstUsers.CheckOnClick = true;
            this.lstUsers.FormattingEnabled = true;
            this.lstUsers.Name = "lstUsers";
            this.lstUsers.TabIndex = 1;
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(137, 185);
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            this.btnApply.Name = "btnApply";
            this.btnApply.TabIndex = 2;
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(12, 214);
            this.lblStatus.Size = new System.Drawing.Size(200, 28);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.TabIndex = 3;
            // 
            // ManageUsersAdd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(224, 250);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "Manage Users";
            this.Load += new System.EventHandler(this.ManageUsersAdd_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ManageUsersAdd_FormClosed);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.lstUsers);
            this.Controls.Add(this.lblUsers);
            this.Name = "ManageUsersAdd";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblUsers;
        private System.Windows.Forms.CheckedListBox lstUsers;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Label lblStatus;
    }
}

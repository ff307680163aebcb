namespace AudibleChatClient
{
    partial class PublicRoom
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
            this.lstUsers = new System.Windows.Forms.ListBox();
            this.lblRooms = new System.Windows.Forms.Label();
            this.lstRooms = new System.Windows.Forms.ListBox();
            this.btnJoin = new System.Windows.Forms.Button();
            this.btnCreate = new System.Windows.Forms.Button();
            this.txtChat = new System.Windows.Forms.RichTextBox();
            this.txtUserSend = new System.Windows.Forms.TextBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnSettings = new System.Windows.Forms.Button();
            this.btnLogout = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblUsers
            // 
            this.lblUsers.Location = new System.Drawing.Point(12, 9);
            this.lblUsers.Size = new System.Drawing.Size(160, 13);
            this.lblUsers.Text = "Users online";
            this.lblUsers.Name = "lblUsers";
            this.lblUsers.TabIndex = 0;
            // 
            // lstUsers
            // 
            this.lstUsers.Location = new System.Drawing.Point(12, 25);
            this.lstUsers.Size = new System.Drawing.Size(160, 160);
            this.lstUsers.FormattingEnabled = true;
            this.lstUsers.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Bottom));
            this.lstUsers.Name = "lstUsers";
            this.lstUsers.TabIndex = 1;
            // 
            // lblRooms
            // 
            this.lblRooms.Location = new System.Drawing.Point(12, 192);
            this.lblRooms.Size = new System.Drawing.Size(160, 13);
            this.lblRooms.Text = "My rooms";
            this.lblRooms.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.lblRooms.Name = "lblRooms";
            this.lblRooms.TabIndex = 2;
            // 
            // lstRooms
            // 
            this.lstRooms.Location = new System.Drawing.Point(12, 208);
            this.lstRooms.Size = new System.Drawing.Size(160, 95);
            this.lstRooms.FormattingEnabled = true;
            this.lstRooms.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.lstRooms.Name = "lstRooms";
            this.lstRooms.TabIndex = 3;
            // 
            // btnJoin
            // 
            this.btnJoin.Location = new System.Drawing.Point(12, 309);
            this.btnJoin.Size = new System.Drawing.Size(50, 23);
            this.btnJoin.Text = "Join";
            this.btnJoin.UseVisualStyleBackColor = true;
            this.btnJoin.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.btnJoin.Click += new System.EventHandler(this.btnJoin_Click);
            this.btnJoin.Name = "btnJoin";
            this.btnJoin.TabIndex = 4;
            // 
            // btnCreate
            // 
            this.btnCreate.Location = new System.Drawing.Point(67, 309);
            this.btnCreate.Size = new System.Drawing.Size(105, 23);
            this.btnCreate.Text = "Create room";
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.TabIndex = 5;
            // 
            // txtChat
            // 
            this.txtChat.Location = new System.Drawing.Point(180, 25);
            this.txtChat.Size = new System.Drawing.Size(372, 243);
            this.txtChat.ReadOnly = true;
            this.txtChat.Text = "";
            this.txtChat.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.txtChat.Name = "txtChat";
            this.txtChat.TabIndex = 6;
            // 
            // txtUserSend
            // 
            this.txtUserSend.Location = new System.Drawing.Point(180, 276);
            this.txtUserSend.Size = new System.Drawing.Size(310, 20);
            this.txtUserSend.MaxLength = 127;
            this.txtUserSend.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.txtUserSend.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUserSend_KeyPress);
            this.txtUserSend.Name = "txtUserSend";
            this.txtUserSend.TabIndex = 7;
            // 
            // btnSend
            // 
            this.btnSend.Location = new System.Drawing.Point(496, 274);
            this.btnSend.Size = new System.Drawing.Size(56, 23);
            this.btnSend.Text = "Send";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            this.btnSend.Name = "btnSend";
            this.btnSend.TabIndex = 8;
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(180, 314);
            this.lblStatus.Size = new System.Drawing.Size(212, 13);
            this.lblStatus.ForeColor = System.Drawing.Color.DarkRed;
            this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.TabIndex = 9;
            // 
            // btnSettings
            // 
            this.btnSettings.Location = new System.Drawing.Point(398, 309);
            this.btnSettings.Size = new System.Drawing.Size(72, 23);
            this.btnSettings.Text = "Settings";
            this.btnSettings.UseVisualStyleBackColor = true;
            this.btnSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.TabIndex = 10;
            // 
            // btnLogout
            // 
            this.btnLogout.Location = new System.Drawing.Point(480, 309);
            this.btnLogout.Size = new System.Drawing.Size(72, 23);
            this.btnLogout.Text = "Log out";
            this.btnLogout.UseVisualStyleBackColor = true;
            this.btnLogout.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnLogout.Click += new System.EventHandler(this.btnLogout_Click);
            this.btnLogout.Name = "btnLogout";
            this.btnLogout.TabIndex = 11;
            // 
            // PublicRoom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(564, 344);
            this.MinimumSize = new System.Drawing.Size(500, 300);
            this.Text = "PublicRoom";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PublicRoom_FormClosed);
            this.Controls.Add(this.btnLogout);
            this.Controls.Add(this.btnSettings);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.txtUserSend);
            this.Controls.Add(this.txtChat);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.btnJoin);
            this.Controls.Add(this.lstRooms);
            this.Controls.Add(this.lblRooms);
            this.Controls.Add(this.lstUsers);
            this.Controls.Add(this.lblUsers);
            this.Name = "PublicRoom";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblUsers;
        private System.Windows.Forms.ListBox lstUsers;
        private System.Windows.Forms.Label lblRooms;
        private System.Windows.Forms.ListBox lstRooms;
        private System.Windows.Forms.Button btnJoin;
        private System.Windows.Forms.Button btnCreate;
        private System.Windows.Forms.RichTextBox txtChat;
        private System.Windows.Forms.TextBox txtUserSend;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button btnSettings;
        private System.Windows.Forms.Button btnLogout;
    }
}

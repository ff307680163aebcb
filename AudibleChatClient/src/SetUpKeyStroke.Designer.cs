namespace AudibleChatClient
{
    partial class SetUpKeyStroke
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
            this.lblPrompt = new System.Windows.Forms.Label();
            this.lblKey = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblPrompt
            // 
            this.lblPrompt.Location = new System.Drawing.Point(12, 9);
            this.lblPrompt.Size = new System.Drawing.Size(236, 30);
            this.lblPrompt.Text = "Press the key to hold for push-to-talk.";
            this.lblPrompt.Name = "lblPrompt";
            this.lblPrompt.TabIndex = 0;
            // 
            // lblKey
            // 
            this.lblKey.Location = new System.Drawing.Point(12, 42);
            this.lblKey.Size = new System.Drawing.Size(236, 13);
            this.lblKey.Text = "No key set";
            this.lblKey.Name = "lblKey";
            this.lblKey.TabIndex = 1;
            // 
            // SetUpKeyStroke
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(260, 66);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "Push-to-talk key";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SetUpKeyStroke_KeyDown);
            this.Controls.Add(this.lblKey);
            this.Controls.Add(this.lblPrompt);
            this.Name = "SetUpKeyStroke";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblPrompt;
        private System.Windows.Forms.Label lblKey;
    }
}

/*
 * Shows the server's state: a log, the connected clients, and the users and rooms in the database.
 * The UdpServer built here calls updateForm from its socket and keep-alive threads. updateForm
 * moves itself to the UI thread, empties the server's log queue and rebuilds the three lists. The
 * Server Connection menu opens a dialog that is given this form. onServerStarted and
 * onServerStopped set the status line, and the second also closes the form's database connection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AudioChatServer
{
    public class MainForm : Form
    {
        /// <summary>
        /// Signature of updateForm, handed to UdpServer as its refresh callback.
        /// </summary>
        public delegate void UpdateDelegate();

        private MenuStrip menuStrip;
        private ToolStripMenuItem serverConnectionToolStripMenuItem;
        private Label labelStatus;
        private GroupBox gbLog;
        private TextBox txtLog;
        private GroupBox gbClients;
        private ListBox lstClients;
        private GroupBox gbUsers;
        private ListBox lstUsers;
        private GroupBox gbRooms;
        private ListBox lstRooms;

        // Required designer variable.
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Public, and the tests reach the running server through the form.
        /// </summary>
        public UdpServer server;
        // The lists are read on the UI thread, over a connection of their own: the server's one is
        // used by the socket thread, and updateForm is also called from the keep-alive threads.
        private DataBaseTest.DatabaseInterface formDb =
            new DataBaseTest.DatabaseInterface(Properties.Settings.Default.DatabaseHost, "test", "", "chatty");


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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.serverConnectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.labelStatus = new System.Windows.Forms.Label();
            this.gbLog = new System.Windows.Forms.GroupBox();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.gbClients = new System.Windows.Forms.GroupBox();
            this.lstClients = new System.Windows.Forms.ListBox();
            this.gbUsers = new System.Windows.Forms.GroupBox();
            this.lstUsers = new System.Windows.Forms.ListBox();
            this.gbRooms = new System.Windows.Forms.GroupBox();
            this.lstRooms = new System.Windows.Forms.ListBox();
            this.menuStrip.SuspendLayout();
            this.gbLog.SuspendLayout();
            this.gbClients.SuspendLayout();
            this.gbUsers.SuspendLayout();
            this.gbRooms.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.serverConnectionToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(640, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // serverConnectionToolStripMenuItem
            // 
            this.serverConnectionToolStripMenuItem.Name = "serverConnectionToolStripMenuItem";
            this.serverConnectionToolStripMenuItem.Size = new System.Drawing.Size(115, 20);
            this.serverConnectionToolStripMenuItem.Text = "Server Connection";
            this.serverConnectionToolStripMenuItem.Click += new System.EventHandler(this.serverConnectionToolStripMenuItem_Click);
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Location = new System.Drawing.Point(12, 32);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(47, 13);
            this.labelStatus.TabIndex = 1;
            this.labelStatus.Text = "Stopped";
            // 
            // gbLog
            // 
            this.gbLog.Controls.Add(this.txtLog);
            this.gbLog.Location = new System.Drawing.Point(12, 54);
            this.gbLog.Name = "gbLog";
            this.gbLog.Size = new System.Drawing.Size(400, 374);
            this.gbLog.TabIndex = 2;
            this.gbLog.TabStop = false;
            this.gbLog.Text = "Log";
            // 
            // txtLog
            // 
            this.txtLog.Location = new System.Drawing.Point(6, 19);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtLog.Size = new System.Drawing.Size(388, 349);
            this.txtLog.TabIndex = 0;
            // 
            // gbClients
            // 
            this.gbClients.Controls.Add(this.lstClients);
            this.gbClients.Location = new System.Drawing.Point(418, 54);
            this.gbClients.Name = "gbClients";
            this.gbClients.Size = new System.Drawing.Size(210, 120);
            this.gbClients.TabIndex = 3;
            this.gbClients.TabStop = false;
            this.gbClients.Text = "Connected Clients";
            // 
            // lstClients
            // 
            this.lstClients.Location = new System.Drawing.Point(6, 19);
            this.lstClients.Name = "lstClients";
            this.lstClients.Size = new System.Drawing.Size(198, 95);
            this.lstClients.TabIndex = 0;
            // 
            // gbUsers
            // 
            this.gbUsers.Controls.Add(this.lstUsers);
            this.gbUsers.Location = new System.Drawing.Point(418, 180);
            this.gbUsers.Name = "gbUsers";
            this.gbUsers.Size = new System.Drawing.Size(210, 120);
            this.gbUsers.TabIndex = 4;
            this.gbUsers.TabStop = false;
            this.gbUsers.Text = "Users In Database";
            // 
            // lstUsers
            // 
            this.lstUsers.Location = new System.Drawing.Point(6, 19);
            this.lstUsers.Name = "lstUsers";
            this.lstUsers.Size = new System.Drawing.Size(198, 95);
            this.lstUsers.TabIndex = 0;
            // 
            // gbRooms
            // 
            this.gbRooms.Controls.Add(this.lstRooms);
            this.gbRooms.Location = new System.Drawing.Point(418, 306);
            this.gbRooms.Name = "gbRooms";
            this.gbRooms.Size = new System.Drawing.Size(210, 122);
            this.gbRooms.TabIndex = 5;
            this.gbRooms.TabStop = false;
            this.gbRooms.Text = "Rooms In Database";
            // 
            // lstRooms
            // 
            this.lstRooms.Location = new System.Drawing.Point(6, 19);
            this.lstRooms.Name = "lstRooms";
            this.lstRooms.Size = new System.Drawing.Size(198, 95);
            this.lstRooms.TabIndex = 0;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 440);
            this.Controls.Add(this.gbRooms);
            this.Controls.Add(this.gbUsers);
            this.Controls.Add(this.gbClients);
            this.Controls.Add(this.gbLog);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.Text = "Audio Chat Server";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.gbLog.ResumeLayout(false);
            this.gbLog.PerformLayout();
            this.gbClients.ResumeLayout(false);
            this.gbUsers.ResumeLayout(false);
            this.gbRooms.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public MainForm()
        {
            InitializeComponent();
            // onClientMessage only writes to the console; updateForm is the refresh callback.
            server = new UdpServer(onClientMessage, new UpdateDelegate(updateForm));
        }

        private void serverConnectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ServerConnectionForm connectionForm = new ServerConnectionForm(this);
            connectionForm.KeyPreview = true;
            connectionForm.ShowDialog(this);
        }

        private void onClientMessage(string msg)
        {
            Console.WriteLine("received: " + msg);
        }

        /// <summary>
        /// Called from the socket and keep-alive threads: moves the queued log lines into the log
        /// and refills the client, user and room lists. The database is read only while the server
        /// listens, since it is closed before Start and after Stop.
        /// </summary>
        public void updateForm()
        {
            if (this.InvokeRequired)
            {
                // Invoke runs updateForm on the UI thread and blocks the calling thread until that
                // run is done.
                this.Invoke(new UpdateDelegate(updateForm));
                return;
            }

            // Loops until TryDequeue finds the queue empty, so each queued line is shown once.
            while (server.logMessages.TryDequeue(out string message))
            {
                txtLog.AppendText(message + Environment.NewLine);
            }

            lstClients.Items.Clear();
            foreach (KeyValuePair<System.Net.IPAddress, User> client in server.ConnectedUsers)
            {
                // A client whose entry has no User is listed by its address alone.
                lstClients.Items.Add(client.Key + (client.Value == null ? "" : " - " + client.Value.username));
            }

            // Cleared even while stopped, so after Stop both lists go empty.
            lstUsers.Items.Clear();
            lstRooms.Items.Clear();
            // OpenConnection runs only when the connection is not active; if it fails, both lists
            // stay empty until a later refresh.
            if (server.isListening && (formDb.Active || formDb.OpenConnection()))
            {
                List<User> users = formDb.GetUserList();
                // A null list leaves the list box empty, just as an empty list does.
                if (users != null)
                {
                    foreach (User user in users)
                    {
                        lstUsers.Items.Add(user.username);
                    }
                }

                List<Chatroom> rooms = formDb.GetChatroomList();
                if (rooms != null)
                {
                    foreach (Chatroom room in rooms)
                    {
                        // Each room is shown as its name followed by its owner in parentheses.
                        lstRooms.Items.Add(room.roomName + " (" + room.owner + ")");
                    }
                }
            }
        }

        public void onServerStarted()
        {
            labelStatus.Text = "Listening on " + server.ipAddress + ", port " + server.portNumberListen +
                " (sending to port " + server.portNumberSend + ")";
        }

        public void onServerStopped()
        {
            labelStatus.Text = "Stopped";
            // The next refresh after a new Start reopens the connection if it is not active.
            formDb.CloseConnection();
        }

        public void onKeyPress(object sender, KeyPressEventArgs e)
        {
            // On Escape, closes whichever form raised the event; the sender must be a Form, or the
            // cast throws.
            if (e.KeyChar == (char)Keys.Escape)
            {
                ((Form)sender).Close();
            }
        }
    }
}

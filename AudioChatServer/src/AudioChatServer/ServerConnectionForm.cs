/*
 * Lets the operator pick the server's IP address and port, start or stop the shared UdpServer held
 * by the parent MainForm, and see the connection status. Start validates the fields in order, sets
 * the address, parses the port and calls startListening; on success it disables the inputs and
 * tells the parent. Stop closes the server, re-enables the inputs and tells the parent. Key
 * presses are forwarded to the parent form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AudioChatServer
{
    public class ServerConnectionForm : Form
    {
        private Button bStartServer;
        private Label labelIPAddress;
        private TextBox txtPort;
        private Label labelPort;
        private Button bStopServer;
        private TextBox txtIPAddress;
        private GroupBox gbServerConnectionSetup;
        private Button bGetIP;
        private Label labelStatus;
        
        // Required designer variable.
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The owning main form; its server field is the UdpServer that every button here acts on.
        /// </summary>
        private MainForm parent;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is disposed here; the parent form and its
            // server are not.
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
            this.bStartServer = new System.Windows.Forms.Button();
            this.labelIPAddress = new System.Windows.Forms.Label();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.labelPort = new System.Windows.Forms.Label();
            this.bStopServer = new System.Windows.Forms.Button();
            this.txtIPAddress = new System.Windows.Forms.TextBox();
            this.gbServerConnectionSetup = new System.Windows.Forms.GroupBox();
            this.labelStatus = new System.Windows.Forms.Label();
            this.bGetIP = new System.Windows.Forms.Button();
            this.gbServerConnectionSetup.SuspendLayout();
            this.SuspendLayout();
            // 
            // bStartServer
            // 
            this.bStartServer.Location = new System.Drawing.Point(14, 70);
            this.bStartServer.Name = "bStartServer";
            this.bStartServer.Size = new System.Drawing.Size(75, 23);
            this.bStartServer.TabIndex = 0;
            this.bStartServer.Text = "Start Server";
            this.bStartServer.UseVisualStyleBackColor = true;
            this.bStartServer.Click += new System.EventHandler(this.bStartServer_Click);
            // 
            // labelIPAddress
            // 
            this.labelIPAddress.AutoSize = true;
            this.labelIPAddress.Location = new System.Drawing.Point(59, 24);
            this.labelIPAddress.Name = "labelIPAddress";
            this.labelIPAddress.Size = new System.Drawing.Size(55, 13);
            this.labelIPAddress.TabIndex = 1;
            this.labelIPAddress.Text = "IPAddress";
            // 
            // txtPort
            // 
            this.txtPort.Location = new System.Drawing.Point(14, 40);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(34, 20);
            this.txtPort.TabIndex = 2;
            this.txtPort.Text = "4321";
            // 
            // labelPort
            // 
            this.labelPort.AutoSize = true;
            this.labelPort.Location = new System.Drawing.Point(14, 24);
            this.labelPort.Name = "labelPort";
            this.labelPort.Size = new System.Drawing.Size(26, 13);
            this.labelPort.TabIndex = 3;
            this.labelPort.Text = "Port";
            // 
            // bStopServer
            // 
            this.bStopServer.Location = new System.Drawing.Point(111, 70);
            this.bStopServer.Name = "bStopServer";
            this.bStopServer.Size = new System.Drawing.Size(75, 23);
            this.bStopServer.TabIndex = 4;
            this.bStopServer.Text = "Stop Server";
            this.bStopServer.UseVisualStyleBackColor = true;
            this.bStopServer.Click += new System.EventHandler(this.bStopServer_Click);
            // 
            // txtIPAddress
            // 
            this.txtIPAddress.Location = new System.Drawing.Point(62, 40);
            this.txtIPAddress.Name = "txtIPAddress";
            this.txtIPAddress.Size = new System.Drawing.Size(105, 20);
            this.txtIPAddress.TabIndex = 5;
            this.txtIPAddress.Text = "127.0.0.1";
            // 
            // gbServerConnectionSetup
            // 
            this.gbServerConnectionSetup.Controls.Add(this.labelStatus);
            this.gbServerConnectionSetup.Controls.Add(this.bGetIP);
            this.gbServerConnectionSetup.Controls.Add(this.labelIPAddress);
            this.gbServerConnectionSetup.Controls.Add(this.txtIPAddress);
            this.gbServerConnectionSetup.Controls.Add(this.bStartServer);
            this.gbServerConnectionSetup.Controls.Add(this.bStopServer);
            this.gbServerConnectionSetup.Controls.Add(this.txtPort);
            this.gbServerConnectionSetup.Controls.Add(this.labelPort);
            this.gbServerConnectionSetup.Location = new System.Drawing.Point(12, 12);
            this.gbServerConnectionSetup.Name = "gbServerConnectionSetup";
            this.gbServerConnectionSetup.Size = new System.Drawing.Size(225, 122);
            this.gbServerConnectionSetup.TabIndex = 6;
            this.gbServerConnectionSetup.TabStop = false;
            this.gbServerConnectionSetup.Text = "Server Connection Setup";
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.labelStatus.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelStatus.Location = new System.Drawing.Point(15, 100);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(79, 13);
            this.labelStatus.TabIndex = 7;
            this.labelStatus.Text = "Not Connected";
            this.labelStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // bGetIP
            // 
            this.bGetIP.Location = new System.Drawing.Point(173, 34);
            this.bGetIP.Name = "bGetIP";
            this.bGetIP.Size = new System.Drawing.Size(46, 26);
            this.bGetIP.TabIndex = 6;
            this.bGetIP.Text = "Get IP";
            this.bGetIP.UseVisualStyleBackColor = true;
            this.bGetIP.Click += new System.EventHandler(this.bGetIP_Click);
            // 
            // ServerConnectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(249, 144);
            this.Controls.Add(this.gbServerConnectionSetup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ServerConnectionForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Server Connection";
            this.Load += new System.EventHandler(this.ServerConnectionForm_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ServerConnectionForm_KeyPress);
            this.gbServerConnectionSetup.ResumeLayout(false);
            this.gbServerConnectionSetup.PerformLayout();
            this.ResumeLayout(false);

        }

        public ServerConnectionForm(MainForm parent)
        {
            InitializeComponent();
            this.parent = parent;
            // Prefills the address box with the server's current address, so a server must already
            // exist when the form is built.
            txtIPAddress.Text = parent.server.ipAddress;
        }

        private void bStartServer_Click(object sender, EventArgs e)
        {
            // Checks run in order: empty address, empty port, address parse through setIPAddress,
            // then port parse; the first one that fails shows a message and stops the start.
            if(txtIPAddress.Text == "" )
            {
                MessageBox.Show("Enter a valid IP Address");
            }
            else if(txtPort.Text == "")
            {
                MessageBox.Show("Enter a valid port number");
            }
            else if(parent.server.setIPAddress(txtIPAddress.Text) == null)
            {
                MessageBox.Show(txtIPAddress.Text + " is not a valid IP Address.");
            }
            else
            {
                int portNumber = 0;
                try
                {
                    // Text that is not a number, or is out of Int32 range, throws here and ends
                    // the click before anything is started.
                    portNumber = Convert.ToInt32(txtPort.Text);
                }
                catch(Exception ex)
                {
                    MessageBox.Show(txtPort.Text + " is not a valid port number.");
                    Console.WriteLine(ex.Message);
                    return;
                }

                try
                {
                    labelStatus.Text = "Setting up connection...";

                    // The entered port becomes the port the server sends to; the server's
                    // listening port is set inside startListening.
                    if (!parent.server.startListening(portNumber))
                    {
                        MessageBox.Show("Error in establishing connection using\nIP: " + parent.server.ipAddress +
                            "\nPort: " + portNumber);

                        labelStatus.Text = "Connection failed";
                        return;
                    }

                    labelStatus.Text = "Connected. Now Listening...";

                    // Uses the server's own flag rather than assuming success, so the buttons
                    // match the server's real state.
                    updateControls(parent.server.isListening);

                    // The parent is told only after the status and controls are updated.
                    parent.onServerStarted();
                }
                catch(Exception ex)
                {
                    MessageBox.Show("Error in establishing connection using\nIP: " + parent.server.ipAddress + 
                        "\nPort: " + parent.server.portNumberListen);

                    labelStatus.Text = "Connection failed";

                    Console.WriteLine(ex.Message);
                }

            }           
        }

        private void bStopServer_Click(object sender, EventArgs e)
        {
            labelStatus.Text = "Closing connection...";

            // stopListening reports no result, so the status always reads "Connection closed"
            // afterwards.
            parent.server.stopListening();

            labelStatus.Text = "Connection closed";

            updateControls(parent.server.isListening);

            this.parent.onServerStopped();
        }

        private void ServerConnectionForm_Load(object sender, EventArgs e)
        {
            // With no server there is nothing to reflect, and the buttons keep their designer
            // defaults.
            if (parent.server == null) return;

            bStartServer.Enabled = !parent.server.isListening;
            bStopServer.Enabled = parent.server.isListening;
            
        }

        private void bGetIP_Click(object sender, EventArgs e)
        {
            // Only fills in the box; the address is not applied until Start Server is pressed.
            txtIPAddress.Text = parent.server.findIPAddress().ToString();
        }

        private void updateControls(bool serverListening)
        {
            // Start and Stop are always in opposite states, and the address, port and Get IP
            // inputs are locked while listening.
            bStartServer.Enabled = !serverListening;
            bStopServer.Enabled = serverListening;

            txtIPAddress.Enabled = !serverListening;
            txtPort.Enabled = !serverListening;

            bGetIP.Enabled = !serverListening;
        }

        private void ServerConnectionForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Key presses are passed on to the parent form, which decides what they do.
            parent.onKeyPress(sender, e);
        }
    }
}

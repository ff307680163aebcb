/*
 * Login window that drives a two-step exchange with the server. ask validates the input, makes or
 * reuses the shared Listen, registers onReply once per listener, stores the wanted request and, if
 * needed, sends a connect message first. onReply runs on the UI thread. It sends the stored
 * request after a successful connect, reports every other reply, and on a successful login opens
 * the lobby and hides this window. onLoggedOut resets the connect state so the next request
 * connects again.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using DataBaseTest;

namespace AudibleChatClient
{
    public partial class Login : Form
    {
        public string userName;
        /// <summary>
        /// Register or login code waiting to be sent; the last click before the connect reply wins.
        /// </summary>
        private byte request;
        /// <summary>
        /// Reset whenever a new listener is made and on logout.
        /// </summary>
        private bool connected;
        /// <summary>
        /// Listener that holds onReply, so a replaced listener gets the handler again and closing
        /// removes it from the right one.
        /// </summary>
        private Listen registeredOn;
        private static readonly int[] replies = {
            Protocol.SC_USERCONNECT_FAIL, Protocol.SC_USERCONNECT_SUCCESS,
            Protocol.SC_USERREGISTER_FAIL, Protocol.SC_USERREGISTER_SUCCESS,
            Protocol.SC_USERLOGIN_FAIL, Protocol.SC_USERLOGIN_SUCCESS };

        public Login()
        {
            InitializeComponent();
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            ask(Protocol.CS_USERREGISTER);
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            ask(Protocol.CS_USERLOGIN);
        }

        /// <summary>
        /// The server takes a register or login only from an address that has connected, so the first
        /// request connects and sends the request once the server has answered.
        /// </summary>
        private void ask(byte code)
        {
            IPAddress server;
            if (!IPAddress.TryParse(txtServer.Text, out server))
            {
                lblStatus.Text = txtServer.Text + " is not a valid IP Address.";
                return;
            }
            // Longer names would not fit the fixed name field that sendRequest copies into.
            if (txtUserName.Text == "" || txtUserName.Text.Length > Protocol.SIZE_USERNAME)
            {
                lblStatus.Text = "Enter a user name of 1 to " + Protocol.SIZE_USERNAME + " characters.";
                return;
            }
            if (connect.listener == null || !connect.listener.server.Equals(server))
            {
                if (connect.listener != null)
                {
                    // The old listener must release CLIENT_PORT before the new one binds it.
                    connect.listener.close();
                }
                try
                {
                    connect.listener = new Listen(server);
                }
                catch (SocketException ex)
                {
                    // Cleared so the next click tries to open the port again.
                    connect.listener = null;
                    lblStatus.Text = "Could not open the client port " + Listen.CLIENT_PORT + ": " + ex.Message;
                    return;
                }
                connected = false;
            }
            if (registeredOn != connect.listener)
            {
                // Done once per listener, because addCallback keeps duplicates and each reply
                // would otherwise be handled twice.
                foreach (int reply in replies)
                {
                    connect.listener.addCallback(reply, onReply);
                }
                registeredOn = connect.listener;
            }

            request = code;
            if (connected)
            {
                sendRequest();
            }
            else
            {
                lblStatus.Text = "Connecting...";
                connect.listener.sendMessage(new byte[] { (byte)ClientID.LOCAL, Protocol.CS_USERCONNECT });
            }
        }

        // {1, code, user name in 16 bytes, password hash in 92 bytes}
        private void sendRequest()
        {
            byte[] message = new byte[2 + Protocol.SIZE_USERNAME + Protocol.SIZE_PASSWORD_HASH];
            message[0] = (byte)ClientID.LOCAL;
            message[1] = request;
            // The message array starts zeroed, so a short name is padded with zero bytes;
            // Encoding.ASCII turns non-ASCII characters into '?'.
            Encoding.ASCII.GetBytes(txtUserName.Text).CopyTo(message, 2);
            Encoding.ASCII.GetBytes(PassHash.HashPass(txtPassword.Text)).CopyTo(message, 2 + Protocol.SIZE_USERNAME);
            connect.listener.sendMessage(message);
        }

        private int onReply(byte[] bytes)
        {
            // On the dispatch thread this re-enters on the UI thread and blocks until it has run;
            // the 0 is ignored.
            if (this.InvokeRequired)
            {
                Listen.messageReceiveCallback c = new Listen.messageReceiveCallback(onReply);
                this.Invoke(c, new object[] { bytes });
                return 0;
            }
            switch (bytes[1])
            {
                case Protocol.SC_USERCONNECT_SUCCESS:
                    connected = true;
                    // Sends the register or login that ask stored while waiting for this reply.
                    sendRequest();
                    break;
                case Protocol.SC_USERCONNECT_FAIL:
                    lblStatus.Text = "The server refused the connection.";
                    break;
                case Protocol.SC_USERREGISTER_SUCCESS:
                    lblStatus.Text = "User " + txtUserName.Text + " is registered. Log in to enter.";
                    break;
                case Protocol.SC_USERREGISTER_FAIL:
                    lblStatus.Text = "Could not register " + txtUserName.Text + ": the name is taken.";
                    break;
                case Protocol.SC_USERLOGIN_FAIL:
                    lblStatus.Text = "Could not log in: wrong user name or password.";
                    break;
                case Protocol.SC_USERLOGIN_SUCCESS:
                    // Stored before the lobby is created, because the lobby receives this form.
                    userName = txtUserName.Text;
                    txtPassword.Clear();
                    lblStatus.Text = "";
                    new PublicRoom(this).Show();
                    this.Hide();
                    break;
            }
            return 1;
        }

        /// <summary>
        /// Called by the lobby once the server has logged the user out: the server has forgotten the
        /// address, so the next request connects again.
        /// </summary>
        public void onLoggedOut()
        {
            connected = false;
            this.Show();
        }

        private void Login_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Null if no request was ever made, so no handlers were added.
            if (registeredOn != null)
            {
                foreach (int reply in replies)
                {
                    registeredOn.removeCallback(reply, onReply);
                }
            }
        }
    }
}

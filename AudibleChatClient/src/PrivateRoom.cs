/*
 * Runs one private chat room window: text chat plus push-to-talk voice through a token that the
 * server grants to one speaker at a time. The constructor registers handlers with the shared
 * connect.listener, keyed by CallbackType, and then asks for the user and room lists. FormClosed
 * removes those same handlers, so the two lists must stay in step. Replies arrive on the
 * listener's thread; each handler that touches controls first re-invokes itself on the UI thread.
 * The configured key drives the token exchange: KeyDown requests or holds the token, KeyUp
 * releases it, and a grant starts UDP microphone audio to the IP addresses listed in the grant.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Linq;

namespace AudibleChatClient
{
    public partial class PrivateRoom : Form
    {
        private Encoding asciiEncoder = System.Text.Encoding.ASCII;  // For translating between strings and bytes.
        private Login login;
        private PublicRoom parent;
        /// <summary>
        /// The push-to-talk key; OnKeyDown, PrivateRoom_KeyDown and PrivateRoom_KeyUp compare each
        /// event's KeyValue against it.
        /// </summary>
        public Keys key;
        /// <summary>
        /// Set only by a token grant. Cleared on key release or when a hold fails. While true,
        /// auto-repeated KeyDowns send TOKEN_HOLD instead of TOKEN_REQ.
        /// </summary>
        private bool hasToken;
        /// <summary>
        /// True between presses. KeyDown sets it false on the first event of a press, so
        /// auto-repeat events are not treated as new presses. KeyUp sets it true again, and
        /// onTokReqSuccess reads it to spot a grant that arrived after the key was let go.
        /// </summary>
        private bool isNewPress;
        private bool isKeyDown;
        private AwesomeAudio.UDPSender audioSender;
        private List<string> connectedIPs;

        /// <summary>
        /// These appearance settings are static, so every open PrivateRoom shares them;
        /// refreshWindow copies them onto this window's controls.
        /// </summary>
        public static Color _formColor;
        public static Color _windowColor;
        public static Color _fontColor;
        public static Font _fontSize;
        public static Font _font;

        public PrivateRoom(string roomName, Login login, PublicRoom parent)
        {
            InitializeComponent();
            // The form must see keystrokes before the focused text box does, or push-to-talk would
            // not work while the user is typing.
            this.KeyPreview = true;
            this.parent = parent;
            this.login = login;
            this.hasToken = false;
            this.isNewPress = true;
            this.isKeyDown = false;
            this.Text = roomName;
            // Initial value for the character counter shown beside the input box; 127 matches the
            // limit checked in _send.
            this.label1.Text = "0/127";
            // Each registration here has a matching removeCallback in PrivateRoom_FormClosed; add
            // or drop them in pairs.
            connect.listener.addCallback((byte)CallbackType.TEXT_RECEIVED, onTxtReceive);
            connect.listener.addCallback((byte)CallbackType.USERLIST_RECVD, onUsersUpdated);
            connect.listener.addCallback((byte)CallbackType.TOKEN_REQ_SUCCESS, onTokReqSuccess);
            connect.listener.addCallback((byte)CallbackType.TOKEN_REQ_FAIL, onTokReqFail);
            connect.listener.addCallback((byte)CallbackType.TOKEN_HOLD_SUCCESS, onTokHoldSuccess);
            connect.listener.addCallback((byte)CallbackType.TOKEN_HOLD_FAIL, onTokHoldFail);
            connect.listener.addCallback((byte)CallbackType.ROOMLIST_RECVD, onRoomListUpdate);
            connect.listener.addCallback((byte)CallbackType.USER_JOIN, onUserJoin);
            connect.listener.addCallback((byte)CallbackType.USER_LEAVE, onUserLeave);
            connect.listener.addCallback((byte)CallbackType.AUDIO_START, onAudioBegin);
            connect.listener.addCallback((byte)CallbackType.AUDIO_END, onAudioEnd);

            this.reqUsers();
            this.reqRooms();

            this.audioSender = new AwesomeAudio.UDPSender();
            this.connectedIPs = new List<string>();
        }

        /// <summary>
        /// The three-byte request names the callback type the reply should be routed to
        /// (USERLIST_RECVD), which is how onUsersUpdated receives it.
        /// </summary>
        private void reqUsers()
        {
            byte[] message = new byte[3];
            message[0] = (byte)ServiceType.GET_LIST;
            message[1] = (byte)CallbackType.USERLIST_RECVD;
            message[2] = (byte)ListDetails.CHATTER_NAMES;

            connect.listener.sendMessage(message);
        }

        private void _send_KeyPress(object sender, KeyPressEventArgs e)
        {
            // PreviewKeyDown runs before KeyPress, so by this point txtUserSend_PreviewKeyDown has
            // already sent the text; this clears the box again once the Enter character arrives.
            if (e.KeyChar == (char)13 /*[Enter]*/)
            {
                this.txtUserSend.Clear();
            }
        }

        private void reqRooms()
        {
            byte[] message = new byte[2];
            message[0] = (byte)ServiceType.GET_LIST;
            message[1] = Protocol.CS_ROOMLISTREQUEST;

            connect.listener.sendMessage(message);
        }

        /// <summary>
        /// Blank input sends nothing. Up to 127 characters pass; 128 or more shows a warning and
        /// the text stays in the box. The outgoing string is longer than the typed text because it
        /// gets the user name, ": " and a newline added, and sendMessage then cuts it to fit.
        /// </summary>
        private void _send()
        {
            if (txtUserSend.Text.Count() < 128)
            {
                string message = "";
                if (txtUserSend.Text != "")
                {
                    message = login.userName + ": " + txtUserSend.Text + "\n";
                    sendMessage(message);
                    txtUserSend.Clear();
                    txtUserSend.Focus();
                }
            }
            else
            {
                MessageBox.Show("You have entered too many characters to transmit. Please change the length of you message to 127 characters.");
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            _send();
        }

        /// <summary>
        /// Builds a fixed-size text packet: three header bytes (local client, user-text code,
        /// success status), then exactly MAX_MSG_SIZE - 19 bytes of ASCII text padded with zero
        /// bytes. For example, if that width were 100, a 5-character message gives a 103-byte
        /// packet ending in 95 zeros, and a longer message is cut to its first 100 characters.
        /// </summary>
        public void sendMessage(string message)
        {
            if (message.Length > (ClientMessage.MAX_MSG_SIZE - 19))
            {
                message = new string(message.ToCharArray(), 0, (int)(ClientMessage.MAX_MSG_SIZE - 19)); //message now holds only the leading characters that fit into one packet.
            }

            List<byte> message_to_send = new List<byte>();

            message_to_send.Add((byte)ClientID.LOCAL);
            message_to_send.Add(Protocol.CS_USERTXT);
            message_to_send.Add((byte)MessageStatus.SUCCESS);

            byte[] padding = new byte[(ClientMessage.MAX_MSG_SIZE - 19)];

            // CopyTo fills the padding array from index 0, so the bytes after the message stay
            // zero; the earlier truncation keeps the text within the array.
            Encoding.ASCII.GetBytes(message).ToList().CopyTo(padding); //stuff message chars into front of array

            message_to_send.AddRange((padding).ToList()); //finish putting list of bytes together.

            connect.listener.sendMessage((message_to_send.ToArray())); // send message.
        }

        public void updateText(string message)
        {
            this.txtRoomText.AppendText(message + "\n");
        }

        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetUpKeyStroke rec = new SetUpKeyStroke(this);
            rec.ShowDialog();
        }

        /// <summary>
        /// Runs before the KeyDown event is raised. Suppressing the key press for the push-to-talk
        /// key stops it being typed into the input box; base.OnKeyDown then raises KeyDown, which
        /// reaches PrivateRoom_KeyDown.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Disable shortcuts that are already in use.
            if (e.KeyValue == (int)key)
            {
                e.SuppressKeyPress = true;
            }
            else
            {
                e.SuppressKeyPress = false;
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// First KeyDown of a press with no token sends TOKEN_REQ. Later auto-repeat KeyDowns while
        /// the token is held send TOKEN_HOLD. A repeat without the token (request pending or
        /// refused) sends nothing until the key is released.
        /// </summary>
        private void PrivateRoom_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == (int)this.key)
            {
                this.isKeyDown = true;
                if (this.isNewPress && !this.hasToken)
                {
                    byte[] message = new byte[] { (byte)ClientID.LOCAL, (byte)CallbackType.TOKEN_REQ };
                    connect.listener.sendMessage(message);
                }
                else if (!this.isNewPress && this.hasToken)
                {
                    byte[] message = new byte[] { (byte)ClientID.LOCAL, (byte)CallbackType.TOKEN_HOLD};
                    connect.listener.sendMessage(message);
                }
                this.isNewPress = false;
            }
        }

        /// <summary>
        /// Only a holder of the token sends TOKEN_RELEASE, hides the indicator and stops the
        /// microphone. Every release of the key resets isNewPress, so the next press requests the
        /// token again.
        /// </summary>
        private void PrivateRoom_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == (int)this.key)
            {
                // release key/token
                if (this.hasToken)
                {
                    if (this.isKeyDown)
                    {
                        byte[] message = new byte[] { (byte)ClientID.LOCAL, (byte)CallbackType.TOKEN_RELEASE};
                        connect.listener.sendMessage(message);
                    }
                    this.lblToken.Visible = false;
                    this.picToken.Visible = false;
                    Console.WriteLine("         STOPPING");
                    this.audioSender.StopMicrophoneSend();
                    this.hasToken = false;
                    this.isKeyDown = false;
                }
                this.isNewPress = true;
            }
        }

        private void txtUserSend_TextChanged(object sender, EventArgs e)
        {
            // The count is shown against the same 127-character limit that _send enforces.
            this.label1.Text = this.txtUserSend.Text.Count().ToString() + "/127";
        }

        /// <summary>
        /// Reads the static _formColor, _windowColor, _fontColor, _font and _fontSize fields, so
        /// they must be set before this is called. Applies them to both text boxes, the tool strip,
        /// its drop-down items and the form.
        /// </summary>
        public void refreshWindow()
        {
            //update color and font on Room text window
            this.txtRoomText.ForeColor = _fontColor;
            this.txtRoomText.BackColor = _windowColor;
            this.txtRoomText.Font = _font;
            this.txtRoomText.Font = _fontSize;
            this.txtRoomText.Refresh();
            this.txtRoomText.Update();
            this.toolStrip1.BackColor = _formColor;

            //update color and font on send text window
            this.txtUserSend.ForeColor = _fontColor;
            this.txtUserSend.BackColor = _windowColor;
            this.txtUserSend.Font = _font;
            this.txtUserSend.Font = _fontSize;
            this.txtUserSend.Refresh();
            this.txtUserSend.Update();

            //update message window tool strip
            this.toolStrip1.BackColor = _formColor;
            this.tsFile.BackColor = _formColor;
            // update tool strip color on menu items
            if (this.tsFile.HasDropDownItems)
            {
                foreach (ToolStripDropDownItem tsButton in this.tsFile.DropDownItems)
                {
                    tsButton.BackColor = _formColor;
                }
            }
            //update form background color
            this.BackColor = _formColor;
            this.Update();
        }

        /// <summary>
        /// When called off the UI thread it re-enters itself through Invoke and returns 0 to the
        /// listener; the value returned by the marshalled call is discarded. On the UI thread it
        /// returns 1 if text was shown and 0 if the status byte was not SUCCESS.
        /// </summary>
        public int onTxtReceive(byte[] bytes)
        {
            if (this.InvokeRequired)
            {
                Listen.messageReceiveCallback c = new Listen.messageReceiveCallback(onTxtReceive);
                this.Invoke(c, new object[] { bytes });
                return 0;
            }
            if (bytes[(int)ServerMessage.STATUS_POSITION] == ((byte)MessageStatus.SUCCESS))
            {

                // Decodes the same fixed width that sendMessage pads outgoing text to, starting at
                // the server's text offset.
                string txt = asciiEncoder.GetString(bytes, (int)ServerMessage.TEXT_LIST_POSITION, (int)(ClientMessage.MAX_MSG_SIZE - 19));
                updateText(txt);
                return 1;
            }
            else
            {
                return 0;
            }
        }

        private int onUsersUpdated(byte[] bytes)
        {
            if (this.InvokeRequired)
            {
                Listen.messageReceiveCallback c = new Listen.messageReceiveCallback(onUsersUpdated);
                this.Invoke(c, new object[] { bytes });
                return 0;
            }
            // The status slot carries the list detail here; the reply is only used when it is the
            // chatter-name list asked for by reqUsers.
            if (bytes[(int)ServerMessage.STATUS_POSITION] == (byte)ListDetails.CHATTER_NAMES)
            {
                String temp;
                lstUsers.Items.Clear();

                // Names begin at byte 4 in fixed SIZE_USERNAME slots. Each slot is cut at its
                // first NUL, so a name shorter than its slot loses its zero padding.
                for (int i = 4; i < bytes.Length; i += (int)Protocol.SIZE_USERNAME)
                {
                    temp = asciiEncoder.GetString(bytes, i, (int)Protocol.SIZE_USERNAME);
                    if (temp != "")
                    {
                        temp = temp.Split('\0')[0];
                        lstUsers.Items.Add(temp);
                    }
                }
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// No status check here: every reply is read as room names, starting at byte 3 in fixed
        /// SIZE_ROOMNAME slots.
        /// </summary>
        private int onRoomListUpdate(byte[] bytes)
        {
            if (this.InvokeRequired)
            {
                Listen.messageReceiveCallback c = new Listen.messageReceiveCallback(onRoomListUpdate);
                this.Invoke(c, new object[] { bytes });
                return 0;
            }
            String temp;
            lstRooms.Items.Clear();

            for (int i = 3; i < bytes.Length; i += (int)Protocol.SIZE_ROOMNAME)
            {
                temp = asciiEncoder.GetString(bytes, i, (int)Protocol.SIZE_ROOMNAME);
                if (temp != "")
                {
                    temp = temp.Split('\0')[0];
                    lstRooms.Items.Add(temp);
                }
            }
            return 1;
        }

        private int onTokReqSuccess(byte[] bytes)
        {
            if (this.InvokeRequired)
            {
                Listen.messageReceiveCallback c = new Listen.messageReceiveCallback(onTokReqSuccess);
                this.Invoke(c, new object[] { bytes });
                return 0;
            }
            // The key was let go before the grant came, so the token goes back at once.
            if (this.isNewPress)
            {
                connect.listener.sendMessage(new byte[] { (byte)ClientID.LOCAL, (byte)CallbackType.TOKEN_RELEASE });
                return 1;
            }
            this.picToken.Visible = true;
            this.lblToken.Visible = true;
            this.hasToken = true;
            List<string> receiverIPs = new List<string>();
            // The grant lists receivers from byte 3 in fixed SIZE_IPTXT slots. Trailing NULs are
            // trimmed before parsing, and slots that do not parse as an IP address are skipped.
            for (int i = 3; i < bytes.Length; i += (int)Protocol.SIZE_IPTXT)
            {
                string tempIP = asciiEncoder.GetString(bytes, i, (int)Protocol.SIZE_IPTXT);
                IPAddress ip;
                if (IPAddress.TryParse(tempIP.TrimEnd(new char[] { '\0' }), out ip))
                {
                    if (ip != null)
                    {
                        Console.WriteLine("audio to: " + ip.ToString());
                        receiverIPs.Add(ip.ToString());
                    }
                }
            }
            // With no valid receiver address the token is still held, but no audio is started.
            if (receiverIPs.Count > 0)
            {
                Console.WriteLine("         STARTING");
                this.audioSender.StartMicrophoneSend(receiverIPs.ToArray());
            }
            return 1;
        }

        /// <summary>
        /// Hides the token indicator and stops any microphone send; hasToken is left as it was.
        /// </summary>
        private int onTokReqFail(byte[] bytes)
        {
            if (this.InvokeRequired)
            {
                Listen.messageReceiveCallback c = new Listen.messageReceiveCallback(onTokReqFail);
                this.Invoke(c, new object[] { bytes });
                return 0;
            }
            this.lblToken.Visible = false;
            this.picToken.Visible = false;
            Console.WriteLine("         STOPPING");
            this.audioSender.StopMicrophoneSend();
            return 1;
        }

        /// <summary>
        /// Nothing to do when a hold succeeds beyond moving onto the UI thread; the current audio
        /// keeps running.
        /// </summary>
        private int onTokHoldSuccess(byte[] bytes)
        {
            if (this.InvokeRequired)
            {
                Listen.messageReceiveCallback c = new Listen.messageReceiveCallback(onTokHoldSuccess);
                this.Invoke(c, new object[] { bytes });
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Clearing hasToken here means later auto-repeat KeyDowns send nothing, and the eventual
        /// KeyUp sends no TOKEN_RELEASE.
        /// </summary>
        private int onTokHoldFail(byte[] bytes)
        {
            if (this.InvokeRequired)
            {
                Listen.messageReceiveCallback c = new Listen.messageReceiveCallback(onTokHoldFail);
                this.Invoke(c, new object[] { bytes });
                return 0;
            }
            this.lblToken.Visible = false;
            this.picToken.Visible = false;
            this.hasToken = false;
            Console.WriteLine("         STOPPING");
            this.audioSender.StopMicrophoneSend();
            return 1;
        }

        private int onUserJoin(byte[] bytes)
        {
            // Sends a three-byte list request routed back to USERLIST_RECVD, so onUsersUpdated
            // rebuilds the user list. No UI is touched, so no Invoke is needed.
            byte[] message = new byte[] { (byte)ClientID.LOCAL, (byte)CallbackType.USERLIST_RECVD, (byte)ListDetails.CHATTER_NAMES };
            connect.listener.sendMessage(message);
            return 1;
        }

        private int onUserLeave(byte[] bytes)
        {
            byte[] message = new byte[] { (byte)ClientID.LOCAL, (byte)CallbackType.USERLIST_RECVD, (byte)ListDetails.CHATTER_NAMES };
            connect.listener.sendMessage(message);
            return 1;
        }

        private int onAudioBegin(byte[] bytes)
        {
            return 1;
        }

        private int onAudioEnd(byte[] bytes)
        {
            return 1;
        }

        /// <summary>
        /// Stops audio and tells the server the room is left, then unregisters every handler added
        /// in the constructor, so the listener no longer calls into this closed form.
        /// </summary>
        private void PrivateRoom_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.audioSender.StopMicrophoneSend();
            byte[] message = new byte[] { (byte)ClientID.LOCAL, (byte)CallbackType.ROOM_LEAVE };
            connect.listener.sendMessage(message);
            connect.listener.removeCallback((byte)CallbackType.TEXT_RECEIVED, onTxtReceive);
            connect.listener.removeCallback((byte)CallbackType.USERLIST_RECVD, onUsersUpdated);
            connect.listener.removeCallback((byte)CallbackType.TOKEN_REQ_SUCCESS, onTokReqSuccess);
            connect.listener.removeCallback((byte)CallbackType.TOKEN_REQ_FAIL, onTokReqFail);
            connect.listener.removeCallback((byte)CallbackType.TOKEN_HOLD_SUCCESS, onTokHoldSuccess);
            connect.listener.removeCallback((byte)CallbackType.TOKEN_HOLD_FAIL, onTokHoldFail);
            connect.listener.removeCallback((byte)CallbackType.ROOMLIST_RECVD, onRoomListUpdate);
            connect.listener.removeCallback((byte)CallbackType.USER_JOIN, onUserJoin);
            connect.listener.removeCallback((byte)CallbackType.USER_LEAVE, onUserLeave);
            connect.listener.removeCallback((byte)CallbackType.AUDIO_START, onAudioBegin);
            connect.listener.removeCallback((byte)CallbackType.AUDIO_END, onAudioEnd);
        }

        private void txtUserSend_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // This sends on Return; _send_KeyPress then clears the box when the Enter character
            // follows.
            if (e.KeyCode == Keys.Return)
            {
                this._send();
            }
        }

        private void PrivateRoom_Load(object sender, EventArgs e)
        {
            txtUserSend.Focus();
        }

        private void addMembersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ManageUsersAdd userAdd = new ManageUsersAdd(this);
            userAdd.ShowDialog();
            //Displays add user window.
        }

        private void removeMembersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ManageUsersRemove userRemove = new ManageUsersRemove(this);
            userRemove.ShowDialog();
            //Displays remove user window.
        }

        private void splitter1_SplitterMoved(object sender, SplitterEventArgs e)
        {

        }

        /// <summary>
        /// Opens the key setup window modelessly; settingsToolStripMenuItem_Click opens the same
        /// window modally with ShowDialog.
        /// </summary>
        private void settingsToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            SetUpKeyStroke rec = new SetUpKeyStroke(this);
            rec.Show();
        }

        private void tsFile_Click(object sender, EventArgs e)
        {

        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            this.Refresh();
        }

        private void btnSend_Click_1(object sender, EventArgs e)
        {
            _send();
        }
    }
}

/*
 * Runs the lobby window on top of the shared connect.listener. At construction it registers its
 * message handlers, then asks the server for the users online and for the room list, and it turns
 * the replies into list contents, chat lines and new PrivateRoom windows. Handlers that are called
 * on the listener's thread re-run themselves on the UI thread through Invoke before they touch any
 * control. The open rooms are tracked, so a settings change restyles them and closing the lobby
 * closes them. Logging out goes through the server's reply, which sets loggedOut before closing,
 * so FormClosed neither logs out a second time nor closes the login window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace AudibleChatClient
{
    /// <summary>
    /// The lobby: the users online, a chat with everyone online, the user's rooms, and the way into
    /// a room, a new room, the window settings and out.
    /// </summary>
    public partial class PublicRoom : Form
    {
        /// <summary>
        /// ASCII gives one byte per character, so the character counts used in _send equal byte
        /// counts; characters outside ASCII are sent as '?'.
        /// </summary>
        private Encoding asciiEncoder = System.Text.Encoding.ASCII;
        private Login login;
        /// <summary>
        /// Rooms opened from this lobby and not yet closed; each one removes itself through the
        /// FormClosed handler added in onReply.
        /// </summary>
        private List<PrivateRoom> openRooms;
        /// <summary>
        /// Name of the room in the last join request, read by onReply to open or report it; a
        /// second Join before the reply replaces it.
        /// </summary>
        private string joining;
        /// <summary>
        /// Set only by a successful logout reply, and before Close, so PublicRoom_FormClosed skips
        /// its own logout.
        /// </summary>
        private bool loggedOut;

        /// <summary>
        /// The saved look, static and so shared by every lobby of the run; only _fontSize is
        /// checked, and null there means no look has been saved.
        /// </summary>
        public static Font _font;
        public static Color _fontColor;
        public static Font _fontSize;
        public static Color _windowColor;
        public static Color _formColor;

        /// <summary>
        /// The join and logout replies all go to onReply; one array serves both registration and
        /// removal, which keeps the two in step.
        /// </summary>
        private static readonly int[] joinReplies = {
            Protocol.SC_USERJOINREQUEST_FAIL, Protocol.SC_USERJOINREQUEST_SUCCESS,
            Protocol.SC_USERLOGOUT_FAIL, Protocol.SC_USERLOGOUT_SUCCESS };

        public PublicRoom(Login login)
        {
            InitializeComponent();
            this.login = login;
            this.openRooms = new List<PrivateRoom>();
            // The title ends with the user name, and the tests read the name back from it.
            this.Text = "Audible Chat - " + login.userName;
            // Each handler is registered here and removed again in PublicRoom_FormClosed.
            connect.listener.addCallback((byte)CallbackType.USERLIST_RECVD, onUsersUpdated);
            connect.listener.addCallback((byte)CallbackType.TEXT_RECEIVED, onTxtReceive);
            connect.listener.addCallback((byte)CallbackType.ROOMLIST_RECVD, onRoomListUpdate);
            connect.listener.addCallback(Protocol.SC_ROOMCREATE_SUCCESS, onRoomCreated);
            foreach (int reply in joinReplies)
            {
                connect.listener.addCallback(reply, onReply);
            }
            // A look saved in an earlier lobby of this run is applied at once.
            if (_fontSize != null)
            {
                applyLook();
            }

            // The requests go out only after every handler is registered, so their replies find
            // one.
            reqUsers();
            reqRooms();
        }

        private void reqUsers()
        {
            // Asks for the names of the users online; the answer comes to onUsersUpdated.
            connect.listener.sendMessage(new byte[] { (byte)ServiceType.GET_LIST, Protocol.CS_USERLISTREQUEST, (byte)ListDetails.ONLINE_NAMES });
        }

        private void reqRooms()
        {
            // The answer comes to onRoomListUpdate.
            connect.listener.sendMessage(new byte[] { (byte)ClientID.LOCAL, Protocol.CS_ROOMLISTREQUEST });
        }

        /// <summary>
        /// Text to everyone online: three header bytes (1, 10, 0), then the text zero-filled to
        /// SIZE_USERTXT bytes.
        /// </summary>
        private void _send()
        {
            // An empty box sends nothing.
            if (txtUserSend.Text == "") return;
            byte[] message = new byte[3 + Protocol.SIZE_USERTXT];
            message[0] = (byte)ClientID.LOCAL;
            message[1] = Protocol.CS_USERTXT;
            // The name and ": " count towards the limit: a longer line is cut at SIZE_USERTXT
            // characters, and after a shorter one the bytes stay zero from the array's creation.
            string text = login.userName + ": " + txtUserSend.Text;
            asciiEncoder.GetBytes(text, 0, Math.Min(text.Length, (int)Protocol.SIZE_USERTXT), message, 3);
            connect.listener.sendMessage(message);
            txtUserSend.Clear();
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            _send();
        }

        private void txtUserSend_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                _send();
                // Handled keeps Enter from reaching the box as a character.
                e.Handled = true;
            }
        }

        private void btnJoin_Click(object sender, EventArgs e)
        {
            if (lstRooms.SelectedItem == null)
            {
                lblStatus.Text = "Choose a room to join.";
                return;
            }
            // The selected item is a room-name string placed there by onRoomListUpdate.
            joining = lstRooms.SelectedItem.ToString();
            byte[] message = new byte[2 + Protocol.SIZE_ROOMNAME];
            message[0] = (byte)ClientID.LOCAL;
            message[1] = Protocol.CS_USERJOINREQUEST;
            // The name follows the two header bytes, and the rest of its SIZE_ROOMNAME field stays
            // zero.
            asciiEncoder.GetBytes(joining).CopyTo(message, 2);
            connect.listener.sendMessage(message);
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            // The dialog is not modal; a successful create reaches onRoomCreated, which reloads
            // the room list.
            new RoomSpecs().Show();
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            // The dialog gets the current look, so it opens showing what is saved; ShowDialog
            // blocks until it closes, so the look is applied only afterwards.
            UserWindowSettings settings = new UserWindowSettings(this, _font, _fontColor, _fontSize, _windowColor, _formColor);
            settings.ShowDialog();
            // Save fills the shared look; until then there is none to apply.
            if (_fontSize != null)
            {
                applyLook();
                foreach (PrivateRoom room in openRooms)
                {
                    restyle(room);
                }
            }
        }

        private void btnLogout_Click(object sender, EventArgs e)
        {
            connect.listener.sendMessage(new byte[] { (byte)ClientID.LOCAL, Protocol.CS_USERLOGOUT });
        }

        public void applyLook()
        {
            // Only these four controls and the form itself are restyled; other controls keep their
            // look.
            foreach (Control text in new Control[] { txtChat, txtUserSend, lstUsers, lstRooms })
            {
                text.ForeColor = _fontColor;
                text.Font = _fontSize;
                setBackColor(text, _windowColor);
            }
            setBackColor(this, _formColor);
            // Repaints at once instead of waiting for the next paint message.
            this.Update();
        }

        // Transparent, the settings' first colour, is refused by forms and text boxes: they keep their own.
        private static void setBackColor(Control control, Color color)
        {
            try
            {
                control.BackColor = color;
            }
            catch (ArgumentException)
            {
            }
        }

        // refreshWindow stops at the first transparent colour that a control refuses.
        private static void restyle(PrivateRoom room)
        {
            try
            {
                room.refreshWindow();
            }
            catch (ArgumentException)
            {
            }
        }

        // The 16-byte, zero-padded names of a list message, from start on.
        internal static List<string> names(byte[] bytes, int start)
        {
            List<string> list = new List<string>();
            // Example with 16-byte names: for 40 bytes from start 4, names start at 4 and at 20;
            // at 36 a name would end at 52, past the end, so the last 4 bytes are dropped and two
            // names come back.
            for (int i = start; i + Protocol.SIZE_USERNAME <= bytes.Length; i += (int)Protocol.SIZE_USERNAME)
            {
                // Only trailing zeros are cut, so a name that fills its slot with no terminator
                // still comes back whole.
                list.Add(Encoding.ASCII.GetString(bytes, i, (int)Protocol.SIZE_USERNAME).TrimEnd('\0'));
            }
            return list;
        }

        /// <summary>
        /// A list of type 1 (the users online) fills the list; a bare {1, 14, 1} is the server's notice
        /// that someone logged in or out, and asks for the list again.
        /// </summary>
        private int onUsersUpdated(byte[] bytes)
        {
            // On the listener's thread the call re-runs on the UI thread; Invoke waits for that
            // run, and the 0 returned here is the outer call's value, not the UI run's.
            if (this.InvokeRequired)
            {
                Listen.messageReceiveCallback c = new Listen.messageReceiveCallback(onUsersUpdated);
                this.Invoke(c, new object[] { bytes });
                return 0;
            }
            // Lists of another type, and messages too short to hold a status, are left to other
            // handlers.
            if (bytes.Length < 3 || bytes[(int)ServerMessage.STATUS_POSITION] != (byte)ListDetails.ONLINE_NAMES)
            {
                return 0;
            }
            if (bytes.Length == 3)
            {
                reqUsers();
                return 1;
            }
            lstUsers.Items.Clear();
            // The names begin after the fourth byte.
            lstUsers.Items.AddRange(names(bytes, 4).ToArray());
            return 1;
        }

        // Room text (status SUCCESS) is for the private room; the rest went to everyone online.
        private int onTxtReceive(byte[] bytes)
        {
            if (this.InvokeRequired)
            {
                Listen.messageReceiveCallback c = new Listen.messageReceiveCallback(onTxtReceive);
                this.Invoke(c, new object[] { bytes });
                return 0;
            }
            if (bytes[(int)ServerMessage.STATUS_POSITION] == (byte)MessageStatus.SUCCESS)
            {
                return 0;
            }
            // Text is read from TEXT_LIST_POSITION to the end of the message, at most SIZE_USERTXT
            // bytes; the zero padding is trimmed before the line is added.
            int length = Math.Min(bytes.Length - (int)ServerMessage.TEXT_LIST_POSITION, (int)Protocol.SIZE_USERTXT);
            txtChat.AppendText(asciiEncoder.GetString(bytes, (int)ServerMessage.TEXT_LIST_POSITION, length).TrimEnd('\0') + "\n");
            return 1;
        }

        // {1, 31, count, 16-byte room names}
        private int onRoomListUpdate(byte[] bytes)
        {
            if (this.InvokeRequired)
            {
                Listen.messageReceiveCallback c = new Listen.messageReceiveCallback(onRoomListUpdate);
                this.Invoke(c, new object[] { bytes });
                return 0;
            }
            lstRooms.Items.Clear();
            // The names start after the count byte, which is not compared with them: every full
            // slot becomes a room.
            lstRooms.Items.AddRange(names(bytes, 3).ToArray());
            return 1;
        }

        /// <summary>
        /// No Invoke here, because it only sends a request and touches no control.
        /// </summary>
        private int onRoomCreated(byte[] bytes)
        {
            reqRooms();
            return 1;
        }

        private int onReply(byte[] bytes)
        {
            if (this.InvokeRequired)
            {
                Listen.messageReceiveCallback c = new Listen.messageReceiveCallback(onReply);
                this.Invoke(c, new object[] { bytes });
                return 0;
            }
            // bytes[1] is the reply code; this handler is registered only for the four codes in
            // joinReplies.
            switch (bytes[1])
            {
                case Protocol.SC_USERJOINREQUEST_SUCCESS:
                    lblStatus.Text = "";
                    PrivateRoom room = new PrivateRoom(joining, login, this);
                    // A new room is restyled only when PrivateRoom's own saved look is set.
                    if (PrivateRoom._fontSize != null)
                    {
                        restyle(room);
                    }
                    openRooms.Add(room);
                    // Removal on close keeps openRooms to live windows, both for restyling and for
                    // the close loop in PublicRoom_FormClosed.
                    room.FormClosed += (s, e) => openRooms.Remove(room);
                    room.Show();
                    break;
                case Protocol.SC_USERJOINREQUEST_FAIL:
                    lblStatus.Text = "Could not join room " + joining + ".";
                    break;
                case Protocol.SC_USERLOGOUT_SUCCESS:
                    // Set before Close, because the FormClosed handler reads it.
                    loggedOut = true;
                    this.Close();
                    login.onLoggedOut();
                    break;
                case Protocol.SC_USERLOGOUT_FAIL:
                    lblStatus.Text = "The server could not log you out.";
                    break;
            }
            return 1;
        }

        /// <summary>
        /// Closing the lobby ends the program: it leaves the open rooms, logs out unless Log out has
        /// already done so, and closes the hidden login window.
        /// </summary>
        private void PublicRoom_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Walks a copy, because each room's FormClosed removes it from openRooms while the
            // loop runs.
            foreach (PrivateRoom room in openRooms.ToArray())
            {
                room.Close();
            }
            // Removing the handlers stops the listener calling into this closed form; each removal
            // matches a registration in the constructor.
            connect.listener.removeCallback((byte)CallbackType.USERLIST_RECVD, onUsersUpdated);
            connect.listener.removeCallback((byte)CallbackType.TEXT_RECEIVED, onTxtReceive);
            connect.listener.removeCallback((byte)CallbackType.ROOMLIST_RECVD, onRoomListUpdate);
            connect.listener.removeCallback(Protocol.SC_ROOMCREATE_SUCCESS, onRoomCreated);
            foreach (int reply in joinReplies)
            {
                connect.listener.removeCallback(reply, onReply);
            }
            if (!loggedOut)
            {
                connect.listener.sendMessage(new byte[] { (byte)ClientID.LOCAL, Protocol.CS_USERLOGOUT });
                login.Close();
            }
        }
    }
}

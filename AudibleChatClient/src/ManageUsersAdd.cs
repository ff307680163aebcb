/*
 * Window for changing a room's membership through the shared Listen. The constructor registers a
 * list handler and a reply handler on the listener, and FormClosed removes all three
 * registrations. On Load it asks the server for the list type given to it, then shows the names
 * that come back. Apply sends the room name and the checked names; a success reply shows the count
 * and re-requests the list. Other directions reuse everything through the protected constructor,
 * which takes the list type, the codes and the wording.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace AudibleChatClient
{
    /// <summary>
    /// For the room's owner: lists the users that can be added to the room (the server's list type 3,
    /// users who are not members) and adds those checked. ManageUsersRemove does the same the other way.
    /// </summary>
    public partial class ManageUsersAdd : Form
    {
        private PrivateRoom room;
        private ListDetails list;
        /// <summary>
        /// Message codes kept as int; request is cast to a byte when sent, and replies are compared
        /// against the second byte.
        /// </summary>
        private int request, success, fail;
        private string done;

        public ManageUsersAdd(PrivateRoom room)
            : this(room, ListDetails.ADDABLE_NAMES, Protocol.CS_ADDMEMBER, Protocol.SC_ADDMEMBER_SUCCESS, Protocol.SC_ADDMEMBER_FAIL, "Add Members", "added")
        {
        }

        protected ManageUsersAdd(PrivateRoom room, ListDetails list, int request, int success, int fail, string title, string done)
        {
            InitializeComponent();
            this.room = room;
            this.list = list;
            this.request = request;
            this.success = success;
            this.fail = fail;
            this.done = done;
            // room.Text serves both as the title and as the room name sent in Apply.
            this.Text = title + " - " + room.Text;
            // SC_USERLIST also reaches any other window listening for it, hence the list-type
            // check in onUsersPopulate.
            connect.listener.addCallback(Protocol.SC_USERLIST, onUsersPopulate);
            connect.listener.addCallback(success, onReply);
            connect.listener.addCallback(fail, onReply);
        }

        private void ManageUsersAdd_Load(object sender, EventArgs e)
        {
            reqUsers();
        }

        private void reqUsers()
        {
            // Three bytes: {GET_LIST, list request code, list type}.
            connect.listener.sendMessage(new byte[] { (byte)ServiceType.GET_LIST, Protocol.CS_USERLISTREQUEST, (byte)list });
        }

        /// <summary>
        /// {1, code, room name in bytes 2 to 17, byte 18 unused, 16-byte user names from byte 19}
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            if (lstUsers.CheckedItems.Count == 0)
            {
                lblStatus.Text = "Check the users first.";
                return;
            }
            List<byte> message = new List<byte> { (byte)ClientID.LOCAL, (byte)request };
            // Zero-filled, so a room name shorter than the field is padded with zero bytes.
            byte[] roomName = new byte[Protocol.SIZE_ROOMNAME + 1];
            Encoding.ASCII.GetBytes(room.Text).CopyTo(roomName, 0);
            message.AddRange(roomName);
            foreach (object user in lstUsers.CheckedItems)
            {
                byte[] name = new byte[Protocol.SIZE_USERNAME];
                Encoding.ASCII.GetBytes(user.ToString()).CopyTo(name, 0);
                message.AddRange(name);
            }
            connect.listener.sendMessage(message.ToArray());
        }

        private int onUsersPopulate(byte[] bytes)
        {
            if (this.InvokeRequired)
            {
                Listen.messageReceiveCallback c = new Listen.messageReceiveCallback(onUsersPopulate);
                this.Invoke(c, new object[] { bytes });
                return 0;
            }
            // Drops lists that are too short or that carry another list type; those are meant for
            // another window that asked for a different list.
            if (bytes.Length < 4 || bytes[(int)ServerMessage.STATUS_POSITION] != (byte)list)
            {
                return 0;
            }
            lstUsers.Items.Clear();
            // Replaces the whole list, which also clears any checks, using names read from byte 4
            // on.
            lstUsers.Items.AddRange(PublicRoom.names(bytes, 4).ToArray());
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
            // Byte 2 holds the count. For example, a reply of {.., success, 3} shows "3 user(s)
            // added." and then refreshes the list from the server.
            if (bytes[1] == success && bytes.Length > 2)
            {
                lblStatus.Text = bytes[2] + " user(s) " + done + ".";
                reqUsers();
            }
            else if (bytes[1] == fail)
            {
                lblStatus.Text = "Refused: only the room's owner, inside the room, can change its members.";
            }
            return 1;
        }

        private void ManageUsersAdd_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Must mirror the constructor's registrations, or the shared listener keeps calling
            // into a closed form.
            connect.listener.removeCallback(Protocol.SC_USERLIST, onUsersPopulate);
            connect.listener.removeCallback(success, onReply);
            connect.listener.removeCallback(fail, onReply);
        }
    }
}

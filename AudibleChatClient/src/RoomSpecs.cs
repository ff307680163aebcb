/*
 * A small dialog asks for a room name, sends a room-create request to the server through the
 * shared connect.listener, and reports the server's answer. The constructor registers handlers for
 * the create-fail, create-success and user-list replies. The Create button or the Enter key builds
 * and sends the request, then hides the form. A reply handler shows a message box and closes the
 * form, and closing removes the same three handlers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace AudibleChatClient
{
    public partial class RoomSpecs : Form
    {
        /// <summary>
        /// ASCII gives one byte per character, so a name's length in characters is its length on
        /// the wire.
        /// </summary>
        private Encoding asciiEncoder = Encoding.ASCII;
        public RoomSpecs()
        {
            InitializeComponent();

            connect.listener.addCallback(Protocol.SC_ROOMCREATE_FAIL, onRoomCreateFail);
            connect.listener.addCallback(Protocol.SC_ROOMCREATE_SUCCESS, onRoomCreateSuccess);
            connect.listener.addCallback(Protocol.SC_USERLIST, onUsersPopulate);
        }
         
        private void btnCreate_Click(object sender, EventArgs e)
        {
            this.createRoom();
            // The dialog is hidden, not closed, so it stays registered for the server's reply. The
            // success and failure handlers close it.
            this.Hide();
        }

        public void createRoom()
        {
            // The request is 18 bytes: the LOCAL client id, the CS_ROOMCREATE code, then
            // SIZE_ROOMNAME (16) name bytes. For example, "Lobby" fills bytes 2 to 6, and bytes 7
            // to 17 stay zero.
            byte[] bytes = new byte[Protocol.SIZE_ROOMNAME + 2];

            bytes[0] = (byte)ClientID.LOCAL;
            bytes[1] = Protocol.CS_ROOMCREATE;

            // Only the first 16 characters are encoded, so a longer or pasted name is cut short
            // rather than written past the array.
            asciiEncoder.GetBytes(txtRoomName.Text, 0, Math.Min(txtRoomName.Text.Length, (int)Protocol.SIZE_ROOMNAME), bytes, 2);

            connect.listener.sendMessage(bytes);
        }

        private void _create_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Setting Handled drops a printable key once the box holds 16 characters. Control keys
            // such as Backspace and Enter still pass.
            if (txtRoomName.Text.Length >= Protocol.SIZE_ROOMNAME && !char.IsControl(e.KeyChar))
            {
                txtRoomName.Text.Remove((int)Protocol.SIZE_ROOMNAME - 1);
                e.Handled = true;
            }

            // Enter sends the same request as the Create button and hides the form the same way.
            if (e.KeyChar == '\r')
            {
                createRoom();
                this.Hide();
            }
        }

        private int onRoomCreateFail(byte[] bytes)
        {
            MessageBox.Show("Could not create room " + txtRoomName.Text);
            // Closing raises FormClosed, which unregisters all three handlers.
            Close();

            return 1;
        }

        private int onUsersPopulate(byte[] bytes)
        {
            return 0;
        }

        private int onRoomCreateSuccess(byte[] bytes)
        {
            MessageBox.Show("Room " + txtRoomName.Text + " successfully created.");
            // As with failure, closing here unregisters the handlers.
            Close();
        

            return 1;
        }

        private void btnUsers_Click(object sender, EventArgs e)
        {
        }

        private void RoomSpecs_FormClosed(object sender, FormClosedEventArgs e)
        {
            connect.listener.removeCallback(Protocol.SC_ROOMCREATE_FAIL, onRoomCreateFail);
            connect.listener.removeCallback(Protocol.SC_ROOMCREATE_SUCCESS, onRoomCreateSuccess);
            connect.listener.removeCallback(Protocol.SC_USERLIST, onUsersPopulate);
        }

        private void txtRoomName_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
           
        }

        private void RoomSpecs_Load(object sender, EventArgs e)
        {
            // Focus starts in the name box so the user can type and press Enter at once.
            txtRoomName.Focus();
        }

    }
}

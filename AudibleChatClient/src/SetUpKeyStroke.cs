/*
 * Waits for one key press, stores its key code as the given room's push-to-talk key, and closes;
 * KeyPreview, set with the form's layout, lets the form's KeyDown handler receive the key.
 */
using System;
using System.Windows.Forms;

namespace AudibleChatClient
{
    /// <summary>
    /// Takes the next key pressed as the room's push-to-talk key.
    /// </summary>
    public partial class SetUpKeyStroke : Form
    {
        private PrivateRoom room;

        public SetUpKeyStroke(PrivateRoom room)
        {
            InitializeComponent();
            this.room = room;
            if (room.key != Keys.None)
            {
                lblKey.Text = "Now: " + room.key;
            }
        }

        private void SetUpKeyStroke_KeyDown(object sender, KeyEventArgs e)
        {
            room.key = e.KeyCode;
            e.Handled = true;
            this.Close();
        }
    }
}

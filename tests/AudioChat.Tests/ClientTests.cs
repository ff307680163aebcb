/*
 * Drives the real client windows against the server of a shared fixture. Each test logs a fresh
 * user in through the Login window, acts on controls by their names, and waits for results on
 * screen, at the server, or at scripted TestClient users. Every control access goes through the
 * fixture's UI thread, and waits poll through ServerFixture.WaitFor. Dialogs that block, such as
 * message boxes and the settings dialog, are clicked with ClickLater and answered by the fixture.
 * Push-to-talk is driven with real key events through xdotool.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AudibleChatClient;
using Xunit;
using SC = AudioChatServer.Protocol;

namespace AudioChat.Tests
{
    /// <summary>The client's windows, as Program joins them, against the server of the fixture.</summary>
    [Collection("server")]
    public class ClientTests : IDisposable
    {
        readonly ServerFixture server;

        public ClientTests(ServerFixture fixture)
        {
            server = fixture;
        }

        // Whatever a test leaves open is closed, rooms and lobby first, so the next starts logged out.
        public void Dispose()
        {
            // The server's MainForm belongs to the fixture and stays open; the list is reversed
            // from OpenForms' order, so later windows close first and Login closes last.
            foreach (Form form in Ui(() => Application.OpenForms.Cast<Form>().Where(f => !(f is AudioChatServer.MainForm)).Reverse().ToArray()))
            {
                // A form with a handle is closed on its own thread through Invoke; one without a
                // handle is closed on the fixture's UI thread.
                if (form.IsHandleCreated) form.Invoke((Action)form.Close);
                else Ui(() => { form.Close(); return 0; });
            }
            // Lets the messages sent while closing be handled before the next test starts.
            Thread.Sleep(300);
        }

        /// <summary>
        /// WinForms controls must be used from the thread that created them, so every helper runs
        /// its body through the fixture's OnUi.
        /// </summary>
        T Ui<T>(Func<T> f) { return server.OnUi(f); }

        /// <summary>
        /// Searches child controls at any depth; a missing name makes [0] throw, which fails the
        /// test.
        /// </summary>
        static Control Find(Form form, string name) { return form.Controls.Find(name, true)[0]; }

        string Text(Form form, string control) { return Ui(() => Find(form, control).Text); }

        void Click(Form form, string button) { Ui(() => { ((Button)Find(form, button)).PerformClick(); return 0; }); }

        void Set(Form form, string control, string text) { Ui(() => Find(form, control).Text = text); }

        string[] Items(Form form, string list) { return Ui(() => ((ListBox)Find(form, list)).Items.Cast<object>().Select(o => o.ToString()).ToArray()); }

        /// <summary>
        /// Returns the first open form of type T that passes match, or null; with no match given,
        /// every T passes.
        /// </summary>
        T Open<T>(Func<T, bool> match = null) where T : Form
        {
            return Ui(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => match == null || match(f)));
        }

        Login StartLogin(string name, string password)
        {
            // Fills in the server address and the credentials but clicks nothing, so each test
            // chooses Register or Log in.
            return Ui(() =>
            {
                Login login = new Login();
                login.Show();
                Find(login, "txtServer").Text = "127.0.0.1";
                Find(login, "txtUserName").Text = name;
                Find(login, "txtPassword").Text = password;
                return login;
            });
        }

        /// <summary>Registers a new user in the login window and logs in: the lobby.</summary>
        PublicRoom LogIn(string name)
        {
            Login login = StartLogin(name, "pw");
            Click(login, "btnRegister");
            // Register must succeed before Log in, so the user exists for this run.
            ServerFixture.WaitFor(() => Text(login, "lblStatus").Contains("is registered"));
            Click(login, "btnLogin");
            ServerFixture.WaitFor(() => Open<PublicRoom>() != null);
            return Open<PublicRoom>();
        }

        void Close(Form form)
        {
            Ui(() => { form.Close(); return 0; });
            // Leaves time for the messages sent from FormClosed handlers.
            Thread.Sleep(300);
        }

        /// <summary>Create room in the lobby, then RoomSpecs; answers its message box.</summary>
        string CreateRoom(PublicRoom lobby, string prefix = "r")
        {
            string room = TestClient.NewName(prefix);
            Click(lobby, "btnCreate");
            RoomSpecs specs = Open<RoomSpecs>();
            Set(specs, "txtRoomName", room);
            Click(specs, "btnCreate");
            server.CloseMessageBox();
            // The name appears once the server's create reply has made the lobby ask for the room
            // list again.
            ServerFixture.WaitFor(() => Items(lobby, "lstRooms").Contains(room));
            return room;
        }

        PrivateRoom Join(PublicRoom lobby, string room)
        {
            // Selecting by the string works because the list items are the room-name strings.
            Ui(() => ((ListBox)Find(lobby, "lstRooms")).SelectedItem = room);
            Click(lobby, "btnJoin");
            // Room windows are matched by a title equal to the room name.
            ServerFixture.WaitFor(() => Open<PrivateRoom>(f => f.Text == room) != null);
            return Open<PrivateRoom>(f => f.Text == room);
        }

        /// <summary>Manage Users in the room's menu: checks the user and applies; the dialog's outcome.</summary>
        string Manage(PrivateRoom room, bool add, string user)
        {
            ManageUsersAdd dialog = Ui(() =>
            {
                // A ManageUsersRemove can be held as a ManageUsersAdd, so one variable serves both
                // dialogs.
                ManageUsersAdd d = add ? new ManageUsersAdd(room) : new ManageUsersRemove(room);
                d.Show();
                return d;
            });
            // The dialog fills its list from the server, so the user may appear late.
            ServerFixture.WaitFor(() => Items(dialog, "lstUsers").Contains(user));
            Ui(() => { CheckedListBox list = (CheckedListBox)Find(dialog, "lstUsers"); list.SetItemChecked(list.Items.IndexOf(user), true); return 0; });
            Click(dialog, "btnApply");
            // An empty status means the server has not answered yet.
            ServerFixture.WaitFor(() => Text(dialog, "lblStatus") != "");
            string outcome = Text(dialog, "lblStatus");
            Close(dialog);
            return outcome;
        }

        [Fact]
        public void LoginRegistersEntersAndRefusesAWrongPasswordOrTakenName()
        {
            string name = TestClient.NewName("c");
            PublicRoom lobby = LogIn(name);
            // Closing the lobby logs out and closes the login window, so a new Login is needed.
            Close(lobby);

            Login again = StartLogin(name, "wrong");
            Click(again, "btnRegister");
            // The name is registered already, so Register fails even with another password.
            ServerFixture.WaitFor(() => Text(again, "lblStatus") == "Could not register " + name + ": the name is taken.");
            Click(again, "btnLogin");
            ServerFixture.WaitFor(() => Text(again, "lblStatus") == "Could not log in: wrong user name or password.");
            Set(again, "txtPassword", "pw");
            Click(again, "btnLogin");
            ServerFixture.WaitFor(() => Open<PublicRoom>() != null);

            // a callback that waits, as RoomSpecs' message box does, does not stop the keep-alive answers
            ManualResetEvent release = new ManualResetEvent(false);
            // This handler is registered for code 200 and blocks whatever thread calls it until
            // release is set.
            connect.listener.addCallback(200, bytes => { release.WaitOne(); return 1; });
            using (UdpClient other = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.40"), 4321)))
            {
                // A two-byte message to the client's port 4321, sent from another loopback
                // address, triggers it.
                other.Send(new byte[] { 1, 200 }, 2, new IPEndPoint(IPAddress.Loopback, 4321));
            }
            // 21 seconds pass with the callback still blocked, yet the server must still count the
            // loopback client as logged in.
            Thread.Sleep(21000);
            Assert.True(server.Form.server.isIpLoggedIn(IPAddress.Loopback));
            release.Set();
            Close(Open<PublicRoom>());
            // Closing the lobby logs out, so the server no longer has the loopback address logged
            // in.
            Assert.False(server.Form.server.isIpLoggedIn(IPAddress.Loopback));
        }

        [Fact]
        public void LobbyListsUsersOnlineChatsWithEveryoneAndLogsOut()
        {
            PublicRoom lobby = LogIn(TestClient.NewName("c"));
            using (TestClient bob = new TestClient(31).Online())
            {
                // The lobby asks for the list again on the server's notice, so bob appears without
                // any action here.
                ServerFixture.WaitFor(() => Items(lobby, "lstUsers").Contains(bob.Name));

                // Text with status 0 and a 146-byte field goes to everyone online and shows in the
                // lobby's chat.
                bob.Send(TestClient.Message(SC.CS_USERTXT, new byte[] { 0 }, TestClient.Field(bob.Name + ": hi all", 146)));
                ServerFixture.WaitFor(() => Text(lobby, "txtChat").Contains(bob.Name + ": hi all\n"));
                // After Drain, the next SC_USERTXT that bob expects is the lobby's own.
                bob.Drain();
                Set(lobby, "txtUserSend", "hello bob");
                Click(lobby, "btnSend");
                byte[] text = bob.Expect(SC.SC_USERTXT);
                Assert.Equal(0, text[2]);
                // The lobby's text arrives with the user name from the window title in front of
                // it, and zero-filled after it.
                Assert.StartsWith(Ui(() => lobby.Text).Substring("Audible Chat - ".Length) + ": hello bob\0", Encoding.ASCII.GetString(text, 3, 146));
            }
            // Once bob's TestClient is disposed, only this user is left online.
            ServerFixture.WaitFor(() => Items(lobby, "lstUsers").Length == 1);

            Click(lobby, "btnLogout");
            // A successful logout closes the lobby and shows the Login window again.
            ServerFixture.WaitFor(() => Open<Login>(l => l.Visible) != null && Open<PublicRoom>() == null);
            Assert.False(server.Form.server.isIpLoggedIn(IPAddress.Loopback));
            Close(Open<Login>());
        }

        [Fact]
        public void CreatedRoomAppearsInTheLobbyAndIsRefusedTwice()
        {
            PublicRoom lobby = LogIn(TestClient.NewName("c"));
            string room = CreateRoom(lobby);
            Assert.Contains(server.Form.server.RoomsInDatabase, r => r.roomName == room);

            Click(lobby, "btnCreate");
            RoomSpecs again = Open<RoomSpecs>();
            Set(again, "txtRoomName", room);
            Click(again, "btnCreate");
            server.CloseMessageBox();
            // The second create with the same name is refused, and the database keeps a single
            // room of that name.
            Assert.Single(server.Form.server.RoomsInDatabase, r => r.roomName == room);

            // the refused dialog answers no more: the next room shows one box, its own
            CreateRoom(lobby);
            // Half a second is given for a stray second message box to appear, if the refused
            // dialog still answered.
            Thread.Sleep(500);
            Assert.Null(Open<Form>(f => f.GetType().Name == "MessageBoxForm"));
            Close(lobby);
        }

        [Fact]
        public void PrivateRoomChatsWithTheMembersPresentAndLeavesOnClose()
        {
            PublicRoom lobby = LogIn(TestClient.NewName("c"));
            // a member's and a room's name may fill their 16-byte slots
            using (TestClient bob = new TestClient(32, TestClient.NewName("user16")).Online())
            {
                string name = CreateRoom(lobby, "room16");
                PrivateRoom room = Join(lobby, name);
                // The room window's own room list shows the new room once it has loaded.
                ServerFixture.WaitFor(() => Items(room, "lstRooms").Contains(name));
                // The owner adds bob as a member; only then does bob's join succeed.
                Assert.Equal("1 user(s) added.", Manage(room, true, bob.Name));
                // Bob joins with the room name in a 16-byte field.
                Assert.Equal(SC.SC_USERJOINREQUEST_SUCCESS, bob.Ask(TestClient.Message(SC.CS_USERJOINREQUEST, TestClient.Field(name, 16))));
                ServerFixture.WaitFor(() => Items(room, "lstUsers").Contains(bob.Name));

                // A 200-character text makes the room show a message box instead of sending, so
                // the click comes from ClickLater, the fixture closes the box, and nothing reaches
                // bob.
                Set(room, "txtUserSend", new string('a', 200));
                ServerFixture.ClickLater(room, "btnSend");
                server.CloseMessageBox();
                Assert.Null(bob.Expect(SC.SC_USERTXT, 500));

                Set(room, "txtUserSend", "to the room");
                Click(room, "btnSend");
                byte[] text = bob.Expect(SC.SC_USERTXT);
                // Room text arrives with status 1 and 149 bytes in all: three header bytes and the
                // 146-byte text field.
                Assert.Equal(new byte[] { 1, 13, 1 }, text.Take(3));
                Assert.Equal(149, text.Length);
                // Status 1 marks room text, so it shows in the room window, not in the lobby.
                bob.Send(TestClient.Message(SC.CS_USERTXT, new byte[] { 1 }, TestClient.Field("from bob", 146)));
                ServerFixture.WaitFor(() => Text(room, "txtRoomText").Contains("from bob"));

                bob.Drain();
                Close(room);
                // Closing the room tells the other members that the user left, and the server
                // clears that user's active room.
                Assert.NotNull(bob.Expect(SC.SC_USERLEAVE));
                Assert.Null(server.Form.server.userWithName(Ui(() => lobby.Text).Substring("Audible Chat - ".Length)).activeRoom);
            }
            Close(lobby);
        }

        [Fact]
        public void PushToTalkAsksHoldsAndReleasesTheTokenAndSendsAudio()
        {
            PublicRoom lobby = LogIn(TestClient.NewName("c"));
            using (TestClient bob = new TestClient(33).Online())
            using (UdpClient bobAudio = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.33"), AwesomeAudio.UDPSender.AUDIO_PORT)))
            {
                string name = CreateRoom(lobby);
                // holds the grants back, ahead of the room's own callback, while it is reset
                ManualResetEvent grants = new ManualResetEvent(true);
                // While grants is reset, this handler blocks the dispatch of
                // SC_TOKENREQUEST_SUCCESS.
                Listen.messageReceiveCallback wait = b => { grants.WaitOne(); return 1; };
                connect.listener.addCallback(SC.SC_TOKENREQUEST_SUCCESS, wait);
                PrivateRoom room = Join(lobby, name);
                Manage(room, true, bob.Name);
                // Bob joins the room, so he receives its audio messages.
                bob.Ask(TestClient.Message(SC.CS_USERJOINREQUEST, TestClient.Field(name, 16)));

                Ui(() => { new SetUpKeyStroke(room).Show(); return 0; });
                // xdotool finds the key dialog by its title, focuses it and presses F8, which the
                // dialog stores before closing.
                Xdo("search --onlyvisible --name \"Push-to-talk key\" windowfocus --sync key F8");
                ServerFixture.WaitFor(() => Ui(() => room.key) == Keys.F8);

                // a key let go before the grant comes gives the token back, and no audio goes out
                bob.Drain();
                Ui(() => Find(room, "txtUserSend").Focus());
                grants.Reset();
                // The room window is found by a title that is exactly the room name.
                Xdo("search --onlyvisible --name \"^" + name + "$\" windowfocus --sync keydown F8");
                // Bob gets SC_AUDIOBEGIN as soon as the key goes down, before any grant.
                Assert.NotNull(bob.Expect(SC.SC_AUDIOBEGIN));
                Xdo("keyup F8");
                Thread.Sleep(300);
                // The grant is let through only after the key is up.
                grants.Set();
                Assert.NotNull(bob.Expect(SC.SC_AUDIOEND));
                // No audio datagram reached bob's audio port.
                Assert.Equal(0, bobAudio.Available);
                // Without the gate, grants pass at once from here on.
                connect.listener.removeCallback(SC.SC_TOKENREQUEST_SUCCESS, wait);

                Xdo("keydown F8");
                Assert.NotNull(bob.Expect(SC.SC_AUDIOBEGIN));
                bobAudio.Client.ReceiveTimeout = 3000;
                IPEndPoint from = null;
                // Audio arrives at AUDIO_PORT on bob's address in 320-byte datagrams.
                Assert.Equal(320, bobAudio.Receive(ref from).Length);
                // Four key repeats 250 ms apart keep the token held for about a second.
                for (int repeat = 0; repeat < 4; repeat++)
                {
                    Thread.Sleep(250);
                    Xdo("keydown F8");
                }
                // a token not held for 500 ms is free again: only the repeats keep it
                Assert.Equal(SC.SC_TOKENREQUEST_FAIL, bob.Ask(new byte[] { 1, SC.CS_TOKENREQUEST }));
                // lblToken is visible while the user holds the token.
                Assert.True(Ui(() => Find(room, "lblToken").Visible));

                Xdo("keyup F8");
                Assert.NotNull(bob.Expect(SC.SC_AUDIOEND));
                Assert.False(Ui(() => Find(room, "lblToken").Visible));

                // closing the room while the key is held stops the audio
                Xdo("keydown F8");
                Assert.NotNull(bob.Expect(SC.SC_AUDIOBEGIN));
                Assert.Equal(320, bobAudio.Receive(ref from).Length);
                Close(room);
                while (bobAudio.Available > 0) bobAudio.Receive(ref from);
                Thread.Sleep(200);
                Assert.Equal(0, bobAudio.Available);
                Xdo("keyup F8");
            }
            Close(lobby);
        }

        internal static void Xdo(string arguments)
        {
            // Needs xdotool on the path and an X display; with UseShellExecute false the program
            // is started directly.
            Process xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false });
            // Waiting for exit means each key event has been sent before the test goes on.
            xdotool.WaitForExit();
        }

        [Fact]
        public void OwnerAddsAndRemovesMembersAndTheirRoomListFollows()
        {
            PublicRoom lobby = LogIn(TestClient.NewName("c"));
            using (TestClient bob = new TestClient(34).Online())
            {
                string name = CreateRoom(lobby);
                PrivateRoom room = Join(lobby, name);
                Assert.Equal("1 user(s) added.", Manage(room, true, bob.Name));
                // Adding bob sends him a room list whose first name, after three header bytes, is
                // this room.
                Assert.Contains(TestClient.Field(name, 16), new[] { bob.Expect(SC.SC_ROOMLIST).Skip(3).Take(16).ToArray() });
                Assert.Equal("1 user(s) removed.", Manage(room, false, bob.Name));
                // After the removal, bob's room list has a count of zero in byte 2.
                Assert.Equal(0, bob.Expect(SC.SC_ROOMLIST)[2]);
                Close(room);
            }
            Close(lobby);
        }

        [Fact]
        public void WindowSettingsRestyleTheLobbyAndOpenRooms()
        {
            PublicRoom lobby = LogIn(TestClient.NewName("c"));
            PrivateRoom room = Join(lobby, CreateRoom(lobby));

            Action<Action<UserWindowSettings>> settings = choose =>
            {
                // ShowDialog blocks the UI thread, so the button is clicked with ClickLater and
                // the dialog is handled once it is open.
                ServerFixture.ClickLater(lobby, "btnSettings");
                ServerFixture.WaitFor(() => Open<UserWindowSettings>() != null);
                UserWindowSettings dialog = Open<UserWindowSettings>();
                // The choice and Save run in one UI call, before the dialog closes.
                Ui(() => { choose(dialog); ((Button)Find(dialog, "btnSave")).PerformClick(); return 0; });
                ServerFixture.WaitFor(() => Open<UserWindowSettings>() == null);
            };

            // saved untouched at first, the colours are the defaults, which a form can show
            settings(d => { });
            // Saving untouched stores the system colours, which a form accepts as a back colour.
            Assert.Equal(SystemColors.Control, PublicRoom._formColor);
            Assert.Equal(SystemColors.Window, PublicRoom._windowColor);

            settings(d => { Find(d, "cmbWindowColor").Text = "LightYellow"; Find(d, "cmbFontColor").Text = "Navy"; });
            // the lobby restyles once the dialog has returned
            ServerFixture.WaitFor(() => Ui(() => Find(lobby, "txtChat").BackColor) == Color.LightYellow);
            Assert.Equal(Color.Navy, Ui(() => Find(lobby, "txtUserSend").ForeColor));
            // Open rooms are restyled together with the lobby.
            Assert.Equal(Color.LightYellow, Ui(() => Find(room, "txtRoomText").BackColor));

            // the dialog shows the look that is saved, so a new size alone keeps the colours
            settings(d => Find(d, "cmbFontSize").Text = "12");
            ServerFixture.WaitFor(() => Ui(() => Find(lobby, "txtUserSend").Font.Size) == 12);
            Assert.Equal(Color.Navy, Ui(() => Find(lobby, "txtUserSend").ForeColor));

            // Defaults puts the system colours back, and saving applies them to both the lobby and
            // the room.
            settings(d => ((Button)Find(d, "btnDefaults")).PerformClick());
            ServerFixture.WaitFor(() => Ui(() => Find(lobby, "txtChat").BackColor) == SystemColors.Window);
            Assert.Equal(SystemColors.Window, Ui(() => Find(room, "txtRoomText").BackColor));

            // saved untouched, the defaults stay
            settings(d => { });
            Assert.Equal(SystemColors.Window, Ui(() => Find(lobby, "txtChat").BackColor));
            Assert.True(Ui(() => lobby.Visible));
            Close(room);
            Close(lobby);
        }

        [Fact]
        public void ListenCallsEveryCallbackOfACodeAndRemovesOnlyTheOneGiven()
        {
            PublicRoom lobby = LogIn(TestClient.NewName("c"));
            int first = 0, second = 0;
            // Each handler counts its own calls.
            Listen.messageReceiveCallback one = b => ++first, two = b => ++second;
            connect.listener.addCallback(201, one);
            connect.listener.addCallback(201, two);
            using (UdpClient other = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.41"), 4321)))
            {
                other.Send(new byte[] { 1, 201 }, 2, new IPEndPoint(IPAddress.Loopback, 4321));
                // One message reaches both handlers registered for the code.
                ServerFixture.WaitFor(() => first == 1 && second == 1);
                connect.listener.removeCallback(201, one);
                other.Send(new byte[] { 1, 201 }, 2, new IPEndPoint(IPAddress.Loopback, 4321));
                // A packet with first byte 0 is sent as well; second ends at 2, not 3, and first
                // stays at 1, so only one of these two packets reaches the remaining handler and
                // the removed handler gets neither.
                other.Send(new byte[] { 0, 201 }, 2, new IPEndPoint(IPAddress.Loopback, 4321));
                ServerFixture.WaitFor(() => second == 2);
                Thread.Sleep(300);
                Assert.Equal(1, first);
                Assert.Equal(2, second);
            }
            // Removed so that later tests in the collection do not call into this counter.
            connect.listener.removeCallback(201, two);
            Close(lobby);
        }
    }
}

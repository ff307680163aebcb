/*
 * xUnit tests that run against the server held by the shared ServerFixture. Most tests talk to it
 * over UDP through TestClient instances, each on its own loopback address so that no two bind the
 * same one. They check the reply codes, the datagrams other clients receive, the server's window
 * and the users and rooms it stores. One server and one database serve every test, so tests take
 * fresh names from TestClient.NewName and compare with the server's own UsersInDatabase rather
 * than with fixed counts. Names and RoomMessage read and build the protocol's fixed-width name
 * fields, and the last test calls DatabaseInterface directly.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AudioChatServer;
using DataBaseTest;
using Xunit;

namespace AudioChat.Tests
{
    [Collection("server")]
    public class ServerTests
    {
        readonly ServerFixture server;

        /// <summary>
        /// xUnit passes in the one fixture instance shared by the collection.
        /// </summary>
        public ServerTests(ServerFixture fixture)
        {
            server = fixture;
        }

        /// <summary>
        /// Reads consecutive 16-byte zero-padded names starting at offset from, adds a comma after
        /// each and ignores a partial tail. For 36 bytes read from 3, it takes bytes 3–18 and
        /// 19–34, then stops because 35 + 16 &gt; 36, giving "a,b,". The trailing commas let tests
        /// match a whole name with Contains.
        /// </summary>
        static string Names(byte[] list, int from)
        {
            string text = "";
            for (int i = from; i + 16 <= list.Length; i += 16)
            {
                text += Encoding.ASCII.GetString(list, i, 16).TrimEnd('\0') + ",";
            }
            return text;
        }

        /// <summary>
        /// The room name takes 17 bytes and each user 16, so one user makes 2 + 17 + 16 = 35 bytes.
        /// </summary>
        static byte[] RoomMessage(int code, string room, params string[] users)
        {
            return TestClient.Message(code, new[] { TestClient.Field(room, 17) }
                .Concat(users.Select(u => TestClient.Field(u, 16))).ToArray());
        }

        [Fact]
        public void WindowStartsAndStopsTheServerAndShowsClientsUsersAndRooms()
        {
            // The server is stopped first so that the dialog's error paths run against a stopped
            // server.
            server.ClickInDialog("bStopServer");
            Assert.Equal("Stopped", server.Text("labelStatus"));
            ServerConnectionForm dialog = server.OnUi(() => { ServerConnectionForm d = new ServerConnectionForm(server.Form); d.Show(server.Form); return d; });
            // With an address whose last part is 999, the click leaves two message boxes to close.
            server.OnUi(() => dialog.Controls.Find("txtIPAddress", true)[0].Text = "1.2.3.999");
            ServerFixture.ClickLater(dialog, "bStartServer");
            server.CloseMessageBox();
            server.CloseMessageBox();
            server.OnUi(() => dialog.Controls.Find("txtIPAddress", true)[0].Text = "127.0.0.1");
            // A port that is not a number leaves one message box, and the server still is not
            // listening.
            server.OnUi(() => dialog.Controls.Find("txtPort", true)[0].Text = "port");
            ServerFixture.ClickLater(dialog, "bStartServer");
            server.CloseMessageBox();
            Assert.False(server.Form.server.isListening);
            server.OnUi(() => { dialog.Close(); return 0; });

            // Escape typed into the dialog that the menu opens closes it
            server.Form.BeginInvoke((Action)(() => server.Form.MainMenuStrip.Items[0].PerformClick()));
            // Waits until the dialog opened by the menu's first item is visible before it is
            // focused by its title.
            ServerFixture.WaitFor(() => server.OnUi(() => Application.OpenForms.OfType<ServerConnectionForm>().Any(f => f.Visible)));
            // Searches for the visible window titled exactly Server Connection and focuses it,
            // waiting until the focus is set.
            ClientTests.Xdo("search --sync --onlyvisible --name \"^Server Connection$\" windowfocus --sync");
            // pressed again while the dialog stays open, as a key may come before it takes the focus
            ServerFixture.WaitFor(() =>
            {
                // The loop ends once no ServerConnectionForm is open; otherwise Escape is sent
                // again every 400 ms, for up to WaitFor's default 5 s.
                if (!server.OnUi(() => Application.OpenForms.OfType<ServerConnectionForm>().Any())) return true;
                ClientTests.Xdo("key Escape");
                Thread.Sleep(400);
                return false;
            });

            // Starts the server again; the status must name the server's address and port 3210.
            server.ClickInDialog("bStartServer");
            Assert.StartsWith("Listening on " + server.Form.server.ipAddress + ", port 3210", server.Text("labelStatus"));

            using (TestClient alice = new TestClient(2).Online())
            {
                string room = TestClient.NewName("r");
                Assert.Equal(16, alice.Ask(TestClient.Message(7, TestClient.Field(room, 16))));
                ServerFixture.WaitFor(() => server.Text("txtLog").Contains(alice.Name + " created room " + room), 3);
                Assert.True(server.OnUi(() => ((ListBox)server.Form.Controls.Find("lstClients", true)[0]).Items.Contains("127.0.0.2 - " + alice.Name)));
                Assert.True(server.OnUi(() => ((ListBox)server.Form.Controls.Find("lstUsers", true)[0]).Items.Contains(alice.Name)));
                Assert.True(server.OnUi(() => ((ListBox)server.Form.Controls.Find("lstRooms", true)[0]).Items.Contains(room + " (" + alice.Name + ")")));
            }
        }

        [Fact]
        public void KeepaliveIsAnsweredAndASilentClientIsDropped()
        {
            // Made without using, so no closing datagram is ever sent; its socket is closed by
            // hand at the end.
            TestClient silent = new TestClient(3);
            silent.Send(new byte[] { 1, Protocol.CS_USERCONNECT });
            Thread.Sleep(1000);
            // Both the keep-alive and the connect reply arrive within the second, and ordering by
            // code makes the check independent of their arrival order.
            Assert.Equal(new[] { Protocol.SC_KEEPALIVE, Protocol.SC_USERCONNECT_SUCCESS }, silent.Received().OrderBy(m => m[1]).Select(m => (int)m[1]));
            // This client answers once, with {1, 2}, which gets reply 1; the server then sends
            // another keep-alive within 5 s, and after that the client stays silent.
            Assert.Equal(1, silent.Ask(new byte[] { 1, 2 }));
            Assert.NotNull(silent.Expect(Protocol.SC_KEEPALIVE, 5000));
            Assert.True(server.Form.server.isIpConnected(System.Net.IPAddress.Parse("127.0.0.3")));

            // while the keep-alive threads drop more silent clients, another client's requests still succeed
            TestClient[] others = Enumerable.Range(100, 60).Select(i => new TestClient(i)).ToArray();
            using (TestClient busy = new TestClient(99))
            {
                busy.Connect();
                foreach (TestClient other in others) other.Send(new byte[] { 1, Protocol.CS_USERCONNECT });
                Func<int, bool> connected = i => server.Form.server.isIpConnected(System.Net.IPAddress.Parse("127.0.0." + i));
                // Allows up to 20 s for all sixty to show as connected before the dropping phase
                // is timed.
                ServerFixture.WaitFor(() => Enumerable.Range(100, 60).All(connected), 20);
                DateTime end = DateTime.Now.AddSeconds(25);
                while (Enumerable.Range(100, 60).Any(connected))
                {
                    Assert.True(DateTime.Now < end);
                    busy.Send(new byte[] { 1, 2 });
                    busy.Send(TestClient.Message(Protocol.CS_USERREGISTER, TestClient.Field(TestClient.NewName("u"), 16), TestClient.Field("hash", 92)));
                    Assert.NotNull(busy.Expect(Protocol.SC_USERREGISTER_SUCCESS, 10000));
                }
            }
            // They never disconnect, so only their sockets are closed.
            foreach (TestClient other in others) other.Socket.Close();

            ServerFixture.WaitFor(() => server.Text("txtLog").Contains("client 127.0.0.3 has timed out"), 25);
            Assert.False(server.Form.server.isIpConnected(System.Net.IPAddress.Parse("127.0.0.3")));
            silent.Socket.Close();
        }

        [Fact]
        public void RegisterStoresTheUserAndRefusesATakenNameOrAnUnconnectedAddress()
        {
            using (TestClient stranger = new TestClient(4))
            {
                byte[] register = stranger.Credentials("pw");
                register[1] = Protocol.CS_USERREGISTER;
                Assert.Equal(Protocol.SC_USERREGISTER_FAIL, stranger.Ask(register));

                // a datagram that the server cannot handle, an empty one, leaves it receiving the next
                stranger.Send(new byte[0]);
                stranger.Connect();
                // After connecting, the same request succeeds, a second one with the now taken
                // name fails, and the user appears in UsersInDatabase.
                Assert.Equal(Protocol.SC_USERREGISTER_SUCCESS, stranger.Ask(register));
                Assert.Equal(Protocol.SC_USERREGISTER_FAIL, stranger.Ask(register));
                Assert.Contains(server.Form.server.UsersInDatabase, u => u.username == stranger.Name);
            }
        }

        [Fact]
        public void LoginChecksThePasswordAndOthersHearOfLoginAndLogout()
        {
            // The first client, at .5, is online; bob, at .6, starts only connected and then
            // registers himself.
            using (TestClient alice = new TestClient(5).Online())
            using (TestClient bob = new TestClient(6))
            {
                bob.Connect();
                bob.Register("secret");
                Assert.Equal(Protocol.SC_USERLOGIN_FAIL, bob.Login("wrong"));
                // Drained so that the USERLIST alice expects next is the one caused by bob's
                // login.
                alice.Drain();
                Assert.Equal(Protocol.SC_USERLOGIN_SUCCESS, bob.Login("secret"));
                Assert.NotNull(alice.Expect(Protocol.SC_USERLIST));
                // A second login while already logged in fails.
                Assert.Equal(Protocol.SC_USERLOGIN_FAIL, bob.Login("secret"));

                Assert.Equal(Protocol.SC_USERLOGOUT_SUCCESS, bob.Ask(new byte[] { 1, Protocol.CS_USERLOGOUT }));
                Assert.NotNull(alice.Expect(Protocol.SC_USERLIST));
                // After logout bob receives no USERLIST within 500 ms while alice does, and a
                // second logout fails.
                Assert.Null(bob.Expect(Protocol.SC_USERLIST, 500));
                Assert.Equal(Protocol.SC_USERLOGOUT_FAIL, bob.Ask(new byte[] { 1, Protocol.CS_USERLOGOUT }));

                // logged in again at once from the same address, and still kept alive after the old keep-alive's pause
                bob.Connect();
                Assert.Equal(Protocol.SC_USERLOGIN_SUCCESS, bob.Login("secret"));
                Thread.Sleep(3500);
                Assert.Equal(Protocol.SC_USERLOGOUT_SUCCESS, bob.Ask(new byte[] { 1, Protocol.CS_USERLOGOUT }));
            }
        }

        [Fact]
        public void RoomsAndMembersAreStoredAndOnlyTheOwnerChangesMembers()
        {
            using (TestClient owner = new TestClient(7).Online())
            using (TestClient bob = new TestClient(8).Online())
            using (TestClient carol = new TestClient(9).Online())
            {
                string room = TestClient.NewName("r");
                // Request 7 with a 16-byte name creates the room; a second create with the same
                // name, from bob, fails.
                Assert.Equal(Protocol.SC_ROOMCREATE_SUCCESS, owner.Ask(TestClient.Message(7, TestClient.Field(room, 16))));
                Assert.Equal(Protocol.SC_ROOMCREATE_FAIL, bob.Ask(TestClient.Message(7, TestClient.Field(room, 16))));

                // bob's add fails because he is not the owner. The owner adds two names in one
                // datagram and byte 2 of the success reply is 2; bob's room list, names from byte
                // 3, then holds the room.
                Assert.Equal(Protocol.SC_ADDMEMBER_FAIL, bob.Ask(RoomMessage(Protocol.CS_ADDMEMBER, room, carol.Name)));
                owner.Send(RoomMessage(Protocol.CS_ADDMEMBER, room, bob.Name, carol.Name));
                Assert.Equal(2, owner.Expect(Protocol.SC_ADDMEMBER_SUCCESS)[2]);
                Assert.Contains(room + ",", Names(bob.Expect(Protocol.SC_ROOMLIST), 3));

                // bob's remove fails. Owner and carol join, and carol is drained so that her next
                // ROOMLIST is the one sent after the removal; the removal reports 1 in byte 2.
                Assert.Equal(Protocol.SC_REMOVEMEMBER_FAIL, bob.Ask(RoomMessage(Protocol.CS_REMOVEMEMBER, room, carol.Name)));
                owner.Ask(TestClient.Message(Protocol.CS_USERJOINREQUEST, TestClient.Field(room, 16)));
                carol.Ask(TestClient.Message(Protocol.CS_USERJOINREQUEST, TestClient.Field(room, 16)));
                carol.Drain();
                owner.Send(RoomMessage(Protocol.CS_REMOVEMEMBER, room, carol.Name));
                Assert.Equal(1, owner.Expect(Protocol.SC_REMOVEMEMBER_SUCCESS)[2]);
                Assert.DoesNotContain(room + ",", Names(carol.Expect(Protocol.SC_ROOMLIST), 3));

                // removed while inside, carol still leaves, the owner hears of it, and she joins another room
                Assert.Equal(Protocol.SC_USERLEAVEREQUEST_SUCCESS, carol.Ask(new byte[] { 1, Protocol.CS_USERLEAVEREQUEST }));
                // USERLEAVE carries the names from byte 2.
                Assert.Equal(carol.Name + ",", Names(owner.Expect(Protocol.SC_USERLEAVE), 2));
                ServerFixture.WaitFor(() => server.Text("txtLog").Contains(carol.Name + " has left room " + room), 3);
                string other = TestClient.NewName("r");
                carol.Ask(TestClient.Message(7, TestClient.Field(other, 16)));
                Assert.Equal(Protocol.SC_USERJOINREQUEST_SUCCESS, carol.Ask(TestClient.Message(Protocol.CS_USERJOINREQUEST, TestClient.Field(other, 16))));

                // The stored room lists the owner first among its members, then bob; carol's
                // removal was saved.
                Chatroom stored = server.Form.server.RoomsInDatabase.Single(r => r.roomName == room);
                Assert.Equal(owner.Name, stored.owner);
                Assert.Equal(new[] { owner.Name, bob.Name }, stored.members);
            }
        }

        [Fact]
        public void MembersJoinAndLeaveAndThoseInsideHearOfIt()
        {
            using (TestClient owner = new TestClient(10).Online())
            using (TestClient bob = new TestClient(11).Online())
            using (TestClient outsider = new TestClient(12).Online())
            {
                string room = TestClient.NewName("r");
                owner.Ask(TestClient.Message(7, TestClient.Field(room, 16)));
                owner.Send(RoomMessage(Protocol.CS_ADDMEMBER, room, bob.Name));
                owner.Expect(Protocol.SC_ADDMEMBER_SUCCESS);

                byte[] join = TestClient.Message(Protocol.CS_USERJOINREQUEST, TestClient.Field(room, 16));
                // outsider was never added, so joining fails. Owner and bob, both members,
                // succeed, the owner hears bob's name from byte 2, and a second join by bob fails.
                Assert.Equal(Protocol.SC_USERJOINREQUEST_FAIL, outsider.Ask(join));
                Assert.Equal(Protocol.SC_USERJOINREQUEST_SUCCESS, owner.Ask(join));
                Assert.Equal(Protocol.SC_USERJOINREQUEST_SUCCESS, bob.Ask(join));
                Assert.Equal(bob.Name + ",", Names(owner.Expect(Protocol.SC_USERJOIN), 2));
                Assert.Equal(Protocol.SC_USERJOINREQUEST_FAIL, bob.Ask(join));

                // Leaving succeeds once and tells the owner, with the name from byte 2; a second
                // leave fails because bob is no longer inside.
                Assert.Equal(Protocol.SC_USERLEAVEREQUEST_SUCCESS, bob.Ask(new byte[] { 1, Protocol.CS_USERLEAVEREQUEST }));
                Assert.Equal(bob.Name + ",", Names(owner.Expect(Protocol.SC_USERLEAVE), 2));
                Assert.Equal(Protocol.SC_USERLEAVEREQUEST_FAIL, bob.Ask(new byte[] { 1, Protocol.CS_USERLEAVEREQUEST }));
            }
        }

        [Fact]
        public void TextGoesToTheRoomOrToEveryoneOnline()
        {
            using (TestClient owner = new TestClient(13).Online())
            using (TestClient lobby = new TestClient(14).Online())
            {
                string room = TestClient.NewName("r");
                // Only the owner joins the room; lobby stays online outside it.
                owner.Ask(TestClient.Message(7, TestClient.Field(room, 16)));
                owner.Ask(TestClient.Message(Protocol.CS_USERJOINREQUEST, TestClient.Field(room, 16)));

                // A text datagram is the code, a flag byte and 146 bytes of text, 149 bytes in
                // all. With flag 1 the owner inside the room gets the text back, and lobby gets
                // nothing within 500 ms.
                owner.Send(TestClient.Message(Protocol.CS_USERTXT, new byte[] { 1 }, TestClient.Field("in the room", 146)));
                byte[] text = owner.Expect(Protocol.SC_USERTXT);
                Assert.Equal(149, text.Length);
                Assert.Equal("in the room", Encoding.ASCII.GetString(text, 3, 146).TrimEnd('\0'));
                Assert.Null(lobby.Expect(Protocol.SC_USERTXT, 500));

                // With flag 0 the text reaches lobby as well, and byte 2 of what arrives is 0.
                owner.Send(TestClient.Message(Protocol.CS_USERTXT, new byte[] { 0 }, TestClient.Field("to all", 146)));
                text = lobby.Expect(Protocol.SC_USERTXT);
                Assert.Equal(0, text[2]);
                Assert.Equal("to all", Encoding.ASCII.GetString(text, 3, 146).TrimEnd('\0'));
            }
        }

        [Fact]
        public void TheTalkTokenGoesToOneMemberAtATime()
        {
            using (TestClient owner = new TestClient(15).Online())
            using (TestClient bob = new TestClient(16).Online())
            {
                string room = TestClient.NewName("r");
                owner.Ask(TestClient.Message(7, TestClient.Field(room, 16)));
                owner.Send(RoomMessage(Protocol.CS_ADDMEMBER, room, bob.Name));
                owner.Expect(Protocol.SC_ADDMEMBER_SUCCESS);
                // Before joining any room, the owner's token request fails.
                Assert.Equal(Protocol.SC_TOKENREQUEST_FAIL, owner.Ask(new byte[] { 1, Protocol.CS_TOKENREQUEST }));
                owner.Ask(TestClient.Message(Protocol.CS_USERJOINREQUEST, TestClient.Field(room, 16)));
                bob.Ask(TestClient.Message(Protocol.CS_USERJOINREQUEST, TestClient.Field(room, 16)));

                // Drained so that the expected grant is the reply to this request.
                owner.Drain();
                owner.Send(new byte[] { 1, Protocol.CS_TOKENREQUEST });
                byte[] granted = owner.Expect(Protocol.SC_TOKENREQUEST_SUCCESS);
                Assert.Equal(1, granted[2]);
                Assert.Equal("127.0.0.16", Encoding.ASCII.GetString(granted, 3, 15).TrimEnd('\0'));
                Assert.NotNull(bob.Expect(Protocol.SC_AUDIOBEGIN));

                // While the owner holds the token, bob can neither request it nor hold it.
                Assert.Equal(Protocol.SC_TOKENHOLD_SUCCESS, owner.Ask(new byte[] { 1, Protocol.CS_TOKENHOLD }));
                Assert.Equal(Protocol.SC_TOKENREQUEST_FAIL, bob.Ask(new byte[] { 1, Protocol.CS_TOKENREQUEST }));
                Assert.Equal(Protocol.SC_TOKENHOLD_FAIL, bob.Ask(new byte[] { 1, Protocol.CS_TOKENHOLD }));

                // Releasing ends bob's audio and lets bob take the token.
                owner.Send(new byte[] { 1, Protocol.CS_TOKENRELEASE });
                Assert.NotNull(bob.Expect(Protocol.SC_AUDIOEND));
                bob.Send(new byte[] { 1, Protocol.CS_TOKENREQUEST });
                Assert.NotNull(bob.Expect(Protocol.SC_TOKENREQUEST_SUCCESS));

                // each room times its own token: a grant in another room keeps bob's, unheld, from lasting
                using (TestClient carol = new TestClient(20).Online())
                using (TestClient dave = new TestClient(21).Online())
                {
                    string other = TestClient.NewName("r");
                    carol.Ask(TestClient.Message(7, TestClient.Field(other, 16)));
                    carol.Send(RoomMessage(Protocol.CS_ADDMEMBER, other, dave.Name));
                    carol.Expect(Protocol.SC_ADDMEMBER_SUCCESS);
                    carol.Ask(TestClient.Message(Protocol.CS_USERJOINREQUEST, TestClient.Field(other, 16)));
                    dave.Ask(TestClient.Message(Protocol.CS_USERJOINREQUEST, TestClient.Field(other, 16)));
                    // After the joins and a 600 ms pause, carol's request answers SC_SUCCESS, the
                    // two-byte reply that Ask returns. The owner's request then succeeds although
                    // bob was granted the token and never held it, while dave's fails in the room
                    // where carol was just granted it.
                    Thread.Sleep(600);
                    Assert.Equal(Protocol.SC_SUCCESS, carol.Ask(new byte[] { 1, Protocol.CS_TOKENREQUEST }));
                    Assert.Equal(Protocol.SC_SUCCESS, owner.Ask(new byte[] { 1, Protocol.CS_TOKENREQUEST }));
                    Assert.Equal(Protocol.SC_TOKENREQUEST_FAIL, dave.Ask(new byte[] { 1, Protocol.CS_TOKENREQUEST }));
                }
            }
        }

        [Fact]
        public void UserListsOfEveryTypeAndTheRoomList()
        {
            using (TestClient owner = new TestClient(17).Online())
            using (TestClient bob = new TestClient(18).Online())
            using (TestClient connectedOnly = new TestClient(19))
            {
                connectedOnly.Connect();
                string room = TestClient.NewName("r");
                owner.Ask(TestClient.Message(7, TestClient.Field(room, 16)));
                owner.Send(RoomMessage(Protocol.CS_ADDMEMBER, room, bob.Name));
                owner.Expect(Protocol.SC_ADDMEMBER_SUCCESS);
                owner.Ask(TestClient.Message(Protocol.CS_USERJOINREQUEST, TestClient.Field(room, 16)));
                // Each call drains, asks for one list type and checks that byte 2 echoes the type
                // and byte 3 counts the 16-byte names from byte 4; for example, a 36-byte reply
                // counts (36 - 4) / 16 = 2.
                Func<byte, string> list = type =>
                {
                    owner.Drain();
                    owner.Send(new byte[] { 1, Protocol.CS_USERLISTREQUEST, type });
                    byte[] reply = owner.Expect(Protocol.SC_USERLIST);
                    Assert.Equal(type, reply[2]);
                    Assert.Equal((reply.Length - 4) / 16, reply[3]);
                    return Names(reply, 4);
                };

                // Type 1 holds both online users and type 2 only the owner, the only one who
                // joined the room. Type 3 holds neither but every other stored user, type 4 only
                // bob, and type 0 every stored user.
                string online = list(1);
                Assert.Contains(owner.Name + ",", online);
                Assert.Contains(bob.Name + ",", online);
                Assert.Equal(owner.Name + ",", list(2));
                string addable = list(3);
                Assert.DoesNotContain(bob.Name + ",", addable);
                Assert.DoesNotContain(owner.Name + ",", addable);
                // Counting commas gives the number of names. The expected counts come from the
                // server's UsersInDatabase because the database also holds users made by other
                // tests.
                Assert.Equal(server.Form.server.UsersInDatabase.Count - 2, addable.Count(c => c == ','));
                Assert.Equal(bob.Name + ",", list(4));
                Assert.Equal(server.Form.server.UsersInDatabase.Count, list(0).Count(c => c == ','));

                bob.Drain();
                bob.Send(new byte[] { 1, Protocol.CS_USERLISTREQUEST, 3 });
                // The same type-3 request from bob returns a count of 0.
                Assert.Equal(0, bob.Expect(Protocol.SC_USERLIST)[3]);

                // The owner's room list has a count of 1 in byte 2 and holds only this room.
                owner.Send(new byte[] { 1, Protocol.CS_ROOMLISTREQUEST });
                byte[] rooms = owner.Expect(Protocol.SC_ROOMLIST);
                Assert.Equal(1, rooms[2]);
                Assert.Equal(room + ",", Names(rooms, 3));
            }
        }

        [Fact]
        public void DatabaseCallsReturnWhatTheDatabaseHolds()
        {
            // Calls the database layer directly; every name comes from NewName, so the fixture
            // deletes it afterwards.
            DatabaseInterface db = new DatabaseInterface("localhost", "test", "", "chatty");
            Assert.True(db.OpenConnection());
            string owner = TestClient.NewName("o"), member = TestClient.NewName("m"), room = TestClient.NewName("r");
            Assert.True(db.CreateUser(owner, PassHash.HashPass("one")));
            Assert.True(db.CreateUser(member, PassHash.HashPass("one")));

            // CreateRoom's members begin with the owner, followed by the given members; the member
            // owns no room, and a room that does not exist has a null owner.
            Chatroom created = db.CreateRoom(room, owner, new[] { member });
            Assert.Equal(new[] { owner, member }, created.members);
            Assert.Equal(room, db.GetChatroomsOwned(owner).Single().roomName);
            Assert.Empty(db.GetChatroomsOwned(member));
            Assert.Equal(owner, db.GetOwnerOfChatroom(room));
            Assert.Null(db.GetOwnerOfChatroom(TestClient.NewName("r")));
            // These calls return 1 or 0; removing the same member twice gives 1, then 0.
            Assert.Equal(1, db.HasAccessToRoom(room, owner));
            Assert.Equal(1, db.RoomRemoveUser(room, member));
            Assert.Equal(0, db.RoomRemoveUser(room, member));

            // After the change only the new hash checks for the owner, the member's password is
            // unchanged, and changing the password of a user who does not exist returns 0.
            Assert.Equal(1, db.ChangePassword(owner, PassHash.HashPass("two")));
            Assert.Equal(1, db.CheckPassword(owner, PassHash.HashPass("two")));
            Assert.Equal(0, db.CheckPassword(owner, PassHash.HashPass("one")));
            Assert.Equal(1, db.CheckPassword(member, PassHash.HashPass("one")));
            Assert.Equal(0, db.ChangePassword(TestClient.NewName("n"), PassHash.HashPass("two")));
            db.CloseConnection();
        }
    }
}

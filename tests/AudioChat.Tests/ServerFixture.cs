/*
 * Runs the server's main window on its own STA thread for a whole test collection and starts the
 * server through the Server Connection dialog. Tests act on that window from their own thread:
 * OnUi marshals every read or click onto the UI thread, WaitFor polls a condition, and ClickLater
 * with CloseMessageBox handles buttons whose handlers open a modal message box. TestClient speaks
 * the server's UDP protocol from its own loopback address; each datagram is a leading 1, a code
 * byte and fixed-size zero-padded fields. Every name a test makes goes into TestClient.Made, and
 * the fixture's Dispose stops the server and then deletes those names from the database.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AudioChatServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AudioChat.Tests
{
    /// <summary>The server program as a user starts it: its window, then Start Server in its dialog.</summary>
    public class ServerFixture : IDisposable
    {
        /// <summary>
        /// Assigned on the UI thread before Shown fires, and the constructor waits for Shown, so
        /// other threads read it only once it is set and has a window handle for Invoke.
        /// </summary>
        public MainForm Form;

        public ServerFixture()
        {
            // Set from the form's Shown handler; the constructor blocks on it so ClickInDialog
            // never calls Invoke before the form exists.
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread ui = new Thread(() =>
            {
                Form = new MainForm();
                Form.Shown += (s, e) => shown.Set();
                Application.Run(Form);
            });
            // The WinForms message loop needs a single-threaded apartment; IsBackground keeps this
            // thread from holding the process open after the tests end.
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            shown.WaitOne();
            // Every test therefore begins with a listening server.
            ClickInDialog("bStartServer");
        }

        public T OnUi<T>(Func<T> f)
        {
            // Invoke runs f on the UI thread and blocks until it returns; its object result is
            // cast back to T.
            return (T)Form.Invoke(f);
        }

        /// <summary>Opens the Server Connection dialog, presses one of its buttons and closes it.</summary>
        public void ClickInDialog(string button)
        {
            // The dialog is created, shown, clicked and closed inside one Invoke, so all of it
            // happens on the UI thread before the call returns. Find searches nested controls, and
            // index 0 throws when no control has that name.
            OnUi(() =>
            {
                ServerConnectionForm dialog = new ServerConnectionForm(Form);
                dialog.Show(Form);
                ((Button)dialog.Controls.Find(button, true)[0]).PerformClick();
                dialog.Close();
                return 0;
            });
        }

        /// <summary>Waits for the condition; fails the test when it does not come in time.</summary>
        public static void WaitFor(Func<bool> condition, int seconds = 5, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            // Polls every 100 ms. Once the elapsed time reaches the limit the assertion fails, and
            // the line filled in by CallerLineNumber shows which wait ran out.
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out waiting at line " + line);
                Thread.Sleep(100);
            }
        }

        // For a button whose window then waits on a message box.
        public static void ClickLater(Form form, string button)
        {
            // BeginInvoke only posts the click and returns at once, so the test thread stays free
            // to close the message box the handler waits on; Invoke would block until that box
            // closed.
            form.BeginInvoke((Action)(() => ((Button)form.Controls.Find(button, true)[0]).PerformClick()));
        }

        /// <summary>Answers the message box that a window shows.</summary>
        public void CloseMessageBox()
        {
            Form box = null;
            // Looks among the open forms for one whose type is named MessageBoxForm, for up to 10
            // s; the assignment inside the condition keeps the form that was found.
            WaitFor(() => (box = OnUi(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm"))) != null, 10);
            // The box is closed through its own Invoke, and the pause lets the waiting handler go
            // on before the next step.
            box.Invoke((Action)box.Close);
            Thread.Sleep(200);
        }

        public string Text(string control)
        {
            // Finds the control by name anywhere in the form and reads its Text on the UI thread.
            return OnUi(() => Form.Controls.Find(control, true)[0].Text);
        }

        public void Dispose()
        {
            try
            {
                ClickInDialog("bStopServer");
                OnUi(() => { Form.Close(); return 0; });
            }
            finally
            {
                // the users and rooms the tests made leave the database (their rows cascade), also when the window steps fail
                using (MySql.Data.MySqlClient.MySqlConnection db = new MySql.Data.MySqlClient.MySqlConnection("server=localhost;userid=test;database=chatty"))
                {
                    db.Open();
                    // Made holds both user and room names, so each name is tried as a room and as
                    // a user; a statement that matches no row changes nothing.
                    foreach (string name in TestClient.Made)
                    {
                        MySql.Data.MySqlClient.MySqlCommand delete = new MySql.Data.MySqlClient.MySqlCommand("DELETE FROM Rooms WHERE r_name = @name; DELETE FROM Users WHERE u_name = @name", db);
                        delete.Parameters.AddWithValue("@name", name);
                        delete.ExecuteNonQuery();
                    }
                    // Removes password rows that no U_P row refers to any more once their users
                    // are gone.
                    new MySql.Data.MySqlClient.MySqlCommand("DELETE FROM Pwrd WHERE p_id NOT IN (SELECT p_id FROM U_P)", db).ExecuteNonQuery();
                }
            }
        }
    }

    /// <summary>
    /// All classes marked Collection("server") share one ServerFixture. It is made before their
    /// first test and disposed after their last, and with parallelization off for the assembly they
    /// run one at a time.
    /// </summary>
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }

    /// <summary>A client on its own loopback address at the client port, as the server tells clients apart by address.</summary>
    public class TestClient : IDisposable
    {
        public readonly UdpClient Socket;
        public readonly string Name;

        /// <summary>
        /// Binds 127.0.0.lastByte at port 4321, so two live clients must use different lastByte
        /// values or the second bind fails. A fresh, recorded name is used unless one is given.
        /// </summary>
        public TestClient(int lastByte, string name = null)
        {
            Socket = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0." + lastByte), 4321));
            Name = name ?? NewName("u");
        }

        /// <summary>
        /// Filled from every test and read only in the fixture's Dispose.
        /// </summary>
        public static readonly System.Collections.Concurrent.ConcurrentBag<string> Made = new System.Collections.Concurrent.ConcurrentBag<string>();

        public static string NewName(string prefix)
        {
            // A prefix plus the first 10 hex digits of a new GUID: "u" and 10 digits make 11
            // characters, which fit a 16-byte name field.
            string name = prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
            Made.Add(name);
            return name;
        }

        public static byte[] Field(string text, int size)
        {
            // Pads the text with zeros up to size. Text longer than size makes CopyTo throw, and
            // characters outside ASCII become '?'.
            byte[] bytes = new byte[size];
            Encoding.ASCII.GetBytes(text).CopyTo(bytes, 0);
            return bytes;
        }

        public static byte[] Message(int code, params byte[][] fields)
        {
            // Each field is appended after the leading 1 and the code, in order. For example,
            // Message(7, Field("r", 16)) is 18 bytes: 1, 7, then the 16 field bytes.
            byte[] message = new byte[] { 1, (byte)code };
            foreach (byte[] f in fields)
            {
                byte[] longer = new byte[message.Length + f.Length];
                message.CopyTo(longer, 0);
                f.CopyTo(longer, message.Length);
                message = longer;
            }
            return message;
        }

        public void Send(byte[] message)
        {
            // Every request goes to the server at loopback port 3210.
            Socket.Send(message, message.Length, new IPEndPoint(IPAddress.Loopback, 3210));
        }

        /// <summary>The next message with this code, skipping others; null when none comes in time.</summary>
        public byte[] Expect(int code, int milliseconds = 3000)
        {
            // Each pass resets the receive timeout to what is left before the deadline, at least 1
            // ms because 0 would wait forever. A timeout's SocketException is swallowed and the
            // loop ends at the deadline. Datagrams with other codes are read and dropped, so later
            // calls never see them.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Socket.Client.ReceiveTimeout = Math.Max(1, (int)(end - DateTime.Now).TotalMilliseconds);
                try
                {
                    IPEndPoint from = null;
                    byte[] bytes = Socket.Receive(ref from);
                    if (bytes.Length > 1 && bytes[1] == code) return bytes;
                }
                catch (SocketException) { }
            }
            return null;
        }

        /// <summary>What has come in; drains the socket.</summary>
        public System.Collections.Generic.List<byte[]> Received()
        {
            // Waits 100 ms for datagrams still in flight, then reads only what is already queued,
            // so it never blocks.
            Thread.Sleep(100);
            System.Collections.Generic.List<byte[]> all = new System.Collections.Generic.List<byte[]>();
            while (Socket.Available > 0) { IPEndPoint from = null; all.Add(Socket.Receive(ref from)); }
            return all;
        }

        public void Drain() { Received(); }

        /// <summary>
        /// Name in 16 bytes and PassHash.HashPass(password) in 92, 110 bytes in all; code 0 is a
        /// placeholder that Register and Login overwrite.
        /// </summary>
        public byte[] Credentials(string password)
        {
            return Message(0, Field(Name, 16), Field(DataBaseTest.PassHash.HashPass(password), 92));
        }

        /// <summary>A request and the server's reply code to it.</summary>
        public int Ask(byte[] message)
        {
            // Draining first keeps an earlier, unread datagram from being taken as this request's
            // reply.
            Drain();
            Send(message);
            byte[] reply = ExpectReply();
            // -1 means no reply came before the deadline.
            return reply == null ? -1 : reply[1];
        }

        /// <summary>
        /// Takes the first datagram that is exactly two bytes long and whose code is not 2; longer
        /// datagrams such as lists are skipped. Each pass waits up to 3 s.
        /// </summary>
        byte[] ExpectReply()
        {
            DateTime end = DateTime.Now.AddSeconds(3);
            while (DateTime.Now < end)
            {
                Socket.Client.ReceiveTimeout = 3000;
                IPEndPoint from = null;
                byte[] bytes = Socket.Receive(ref from);
                if (bytes.Length == 2 && bytes[1] != 2) return bytes;
            }
            return null;
        }

        public void Connect() { Assert.Equal(4, Ask(new byte[] { 1, 3 })); }

        public void Register(string password = "pw")
        {
            byte[] m = Credentials(password); m[1] = 4;
            Assert.Equal(10, Ask(m));
        }

        public int Login(string password = "pw")
        {
            byte[] m = Credentials(password); m[1] = 5;
            return Ask(m);
        }

        /// <summary>Connects, registers and logs in.</summary>
        public TestClient Online()
        {
            // The order matters: the server refuses to register a name from an address that has
            // not connected.
            Connect();
            Register();
            Assert.Equal(6, Login());
            return this;
        }

        public void Dispose()
        {
            // Sends code 6, waits 50 ms, then closes the socket, freeing the address and port for
            // later clients.
            Send(new byte[] { 1, 6 });
            Thread.Sleep(50);
            Socket.Close();
        }
    }
}

/*
 * Runs the chat server over UDP: one client receives datagrams asynchronously on a fixed port and
 * another sends replies and notices to clients on a chosen port. Each datagram whose first byte is
 * 1 is dispatched by its second byte to a handler in a code-to-callback table. The handler's int
 * result is sent back as a two-byte reply, then the raw text goes to the form callback and the
 * next receive is started. Handlers here, and in the interaction manager built by the constructor,
 * share the connected-user table held by the user manager. startListening must run before any
 * send, since it creates the sender and both endpoints, and stopListening closes them, which ends
 * the receive loop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using DataBaseTest;

namespace AudioChatServer
{
    /// <summary>
    /// Pairs a UDP client with an endpoint; one instance is kept for receiving and one for sending.
    /// </summary>
    public class State 
	{
        public UdpClient listener;

        public IPEndPoint ipEndPoint;
    }

    public class UdpServer
    {
        /// <summary>
        /// A handler gets the sender's address and the whole datagram and returns a reply code,
        /// which must fit in a byte (0–255) to be sent back.
        /// </summary>
        public delegate int messageReceiveCallback(IPAddress from, byte[] bytes);
        
        public delegate void onClientMessageReceive(string msg);

        private IPAddress _ip;
        private UdpClient _listener, _sender;

        private State _stateSend, _stateRecv;
        
        private bool _isListening;
        
        private DatabaseInterface _dbInterface;

        private onClientMessageReceive _onReceiveCallback;

        /// <summary>
        /// Maps a message code, the second byte of a datagram, to the single handler registered for
        /// it.
        /// </summary>
        private Dictionary<int, messageReceiveCallback> messageCallbacks;

        /// <summary>
        /// Thread-safe queue, because entries are added from receive callbacks while other code
        /// reads them.
        /// </summary>
        public ConcurrentQueue<string> logMessages;

        public MainForm.UpdateDelegate formUpdate;

        private KeepaliveManager keepaliveManager;
        private UserManager userManager;
        private RoomManager roomManager;
        private InteractionManager interactionManager;
        
        /// <summary>
        /// The callback table is created before the managers, because the InteractionManager
        /// constructor registers its handlers through addCallback.
        /// </summary>
        public UdpServer(onClientMessageReceive onReceiveCallback, MainForm.UpdateDelegate formUpdate)
        {
            _onReceiveCallback = onReceiveCallback;
            _ip = findIPAddress();
            _isListening = false;
            logMessages = new ConcurrentQueue<string>();
            this.formUpdate = formUpdate;

            // The database host comes from the application settings; the other connection
            // arguments are fixed here.
            _dbInterface = new DatabaseInterface(Properties.Settings.Default.DatabaseHost, "test", "", "chatty");

            
            keepaliveManager = new KeepaliveManager(this);
            
            messageCallbacks = new Dictionary<int, messageReceiveCallback>();

            addCallback(Protocol.CS_KEEPALIVE, new messageReceiveCallback(onKeepalive));
            addCallback(Protocol.CS_USERCONNECT, new messageReceiveCallback(onUserConnect));
            
            addCallback(Protocol.CS_FAILURE, new messageReceiveCallback(onFailure));
            addCallback(Protocol.CS_SUCCESS, new messageReceiveCallback(onSuccess));

            userManager = new UserManager(this, _dbInterface);
            roomManager = new RoomManager(this,_dbInterface);
            interactionManager = new InteractionManager(this);
        }

        public bool startListening(int portNumber)
        {
            try
            {
                // The listening port is always 3210, whatever portNumber is passed in.
                _listener = new UdpClient(3210);

                _stateRecv = new State();
                _stateRecv.listener = _listener;
                _stateRecv.ipEndPoint = new IPEndPoint(IPAddress.Any, 3210);
                
                _sender = new UdpClient();
                _stateSend = new State();
                _stateSend.listener = _sender;
                // The port passed in is only used as the destination port for every outgoing
                // message.
                _stateSend.ipEndPoint = new IPEndPoint(_ip, portNumber);

                // A failed database connection is logged but does not stop the server from
                // starting.
                if(!_dbInterface.OpenConnection())
                {
                    logMessages.Enqueue(dateNowStr() + " Connection to the database failed.");
                }

                roomManager.initConnection();

                // Starts the receive loop; each completed receive arms the next one in
                // receiveCallback.
                _listener.BeginReceive(new AsyncCallback(receiveCallback), _stateRecv);

                _isListening = true;

                formUpdate.Invoke();
                return true;

            }
            catch(Exception e)
            {
                Console.WriteLine(e.Message);

                _isListening = false;

                return false;
            }
        }

        /// <summary>
        /// Does nothing if the server never started; otherwise closes both sockets and the database
        /// and forgets all connected users. The receive still pending then fails inside
        /// receiveCallback, which ends the loop.
        /// </summary>
        public void stopListening()
        {
            try
            {
                if (_listener != null)
                {
                    _listener.Client.Close();
                    _sender.Close();
                    
                    _dbInterface.CloseConnection();

                    userManager.ConnectedUsers.Clear();

                    _isListening = false;
                    

                    formUpdate.Invoke();
                }
            }
            catch( Exception e)
            {
                Console.WriteLine("close connection failed: " + e.Message);
            }
        }

        private void receiveCallback(IAsyncResult ar)
        {
            
            try
            {
                
                State state = (State)ar.AsyncState;

                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                // from is filled in with the sender's address; only its Address is used for the
                // reply, which goes out on the send port.
                Byte[] bytes = _listener.EndReceive(ar, ref from);

                string message = ASCIIEncoding.ASCII.GetString(bytes);

                // Datagrams whose first byte is not 1 skip dispatch but are still passed to the
                // form callback below.
                if (bytes[0] == 1)
                {
                    if(messageCallbacks.Keys.Contains(bytes[1]))
                    {
                        
                        // A reply code outside 0–255 makes Convert.ToByte throw, and the catch
                        // below drops the datagram without replying.
                        byte[] replyMessageCode = new byte[]{1,
                            Convert.ToByte(messageCallbacks[bytes[1]].Invoke(from.Address, bytes))
                        };

                        sendMessage(replyMessageCode, from.Address);
                        
                    }
                    else
                    {
                        Console.WriteLine("No callback assigned to receive code " + bytes[1]);
                    }
                }

                // Every datagram goes to this callback as ASCII text, including ones that were
                // already dispatched.
                _onReceiveCallback.Invoke(message);

                
                
                // The next receive is armed only after the handler has finished, so datagrams are
                // handled one at a time.
                state.listener.BeginReceive(new AsyncCallback(receiveCallback), _stateRecv);
            }
            catch (Exception e)
            {
                Console.WriteLine("receive callback failed: " + e.Message);
                // the datagram is dropped, and the next one is received, unless the listener is closed
                try
                {
                    ((State)ar.AsyncState).listener.BeginReceive(new AsyncCallback(receiveCallback), _stateRecv);
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        /// <summary>
        /// Only acts on an IP in the connected table. A logged-in user in a room first has a leave
        /// notice sent to every active member, themself included since they are still inside, and
        /// is then marked as gone. Every other connected user is then sent a user-list notice. The
        /// result comes from the table removal and from forgetting the keepalive.
        /// </summary>
        public bool disconnectUser(IPAddress ip)
        {
            if (userManager.ConnectedUsers.Keys.Contains(ip))
            {

                User user = userWithIP(ip);

                if (user != null)
                {
                    // The entry can be null: onUserConnect adds IPs with no User until a login
                    // fills them in.
                    if (user.activeRoom != null)
                    {
                        foreach (string name in user.activeRoom.activeMembers)
                        {
                            List<byte> messageList = new List<byte>();

                            messageList.Add(1);
                            messageList.Add(Protocol.SC_USERLEAVE);

                            // The username is copied as ASCII into a zero-filled field of
                            // SIZE_USERNAME bytes.
                            byte[] usernameMessage = new byte[Protocol.SIZE_USERNAME];

                            Encoding.ASCII.GetBytes(user.username).ToList<byte>().CopyTo(usernameMessage);
                            messageList.AddRange(usernameMessage.ToList<byte>());

                            sendMessage(messageList.ToArray(), userWithName(name).ipAddress);
                        }


                        // Marked as gone only after the notices, because activeMembers is read in
                        // the loop above.
                        user.activeRoom.userLeave(user.username);
                    }


                    foreach (User u in ConnectedUsers.Values)
                    {
                        if (!ip.Equals(ipOfUser(u)))
                        {
                            byte[] loginMessage = new byte[]
                        {
                            1,Protocol.SC_USERLIST,1,
                        };
                            sendMessage(loginMessage, ipOfUser(u));
                        }
                    }
                }

                // Reports false if another thread removed the entry first; otherwise the result
                // depends on the keepalive manager forgetting the IP.
                if(!userManager.ConnectedUsers.TryRemove(ip, out _))
                {
                    return false;
                }
                else
                return keepaliveManager.forgetUser(ip);
            }

            return false;

        }

        public void log(string msg)
        {
            logMessages.Enqueue(dateNowStr() + "\n \t" + msg + "\n");

        }

        /// <summary>
        /// All messages go to portNumberSend on the target address. A positive msgSize sends only
        /// that many leading bytes, and if it is larger than the array Send throws and false is
        /// returned. Before startListening there is no sender, so every call returns false.
        /// </summary>
        public bool sendMessage(byte[] message, IPAddress ipTo, int msgSize = -1)
        {
            try
            {
                if (msgSize <= 0)
                {
                    _sender.Send(message, message.Length, new IPEndPoint(ipTo, portNumberSend));
                }
                else
                {
                    _sender.Send(message, msgSize, new IPEndPoint(ipTo, portNumberSend));
                }

                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine("UdpServer.sendMessage() failed: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// A second callback for a code already taken throws inside Add, is logged, and the first
        /// callback stays in place.
        /// </summary>
        public void addCallback(int messageCode, messageReceiveCallback callback)
        {
            try
            {
                messageCallbacks.Add(messageCode, callback);
            }
            catch (Exception e)
            {
                Console.WriteLine("failed to add callback: " + e.Message);
            }
        }

        public void removeCallback(int messageCode, messageReceiveCallback callback)
        {
            try
            {
                // The callback is checked against every registered value, not only the one stored
                // under messageCode.
                if (messageCallbacks.ContainsKey(messageCode) && messageCallbacks.ContainsValue(callback))
                {
                    messageCallbacks.Remove(messageCode);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("failed to remove callback: " + e.Message);
            }
        }

        /// <summary>
        /// Fields are not zero-padded; 9:05:03.007 becomes "(9:5:3:7)".
        /// </summary>
        public string dateNowStr()
        {
            return "(" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":"
                   + DateTime.Now.Second + ":" + DateTime.Now.Millisecond + ")";
        }

        /// <summary>
        /// Reads at most stringByteLength bytes from startIndex, one char per byte, and stops at
        /// the first zero. For example, "bob" followed by two zero bytes with a length of 5 gives
        /// "bob". Reading past the end of the array throws.
        /// </summary>
        public string strFromMsg(byte[] bytes,uint startIndex, uint stringByteLength)
        {
            string returnValue = "";

            for (uint i = 0; i < stringByteLength; i++)
            {
                char letter = Convert.ToChar(bytes[startIndex + i]);
                if (letter == 0) break;
                returnValue += letter;

            }

            return returnValue;
        }

        /// <summary>
        /// Gets first IPV4 address on host.
        /// </summary>
        public IPAddress findIPAddress()
        {
            // Loopback is returned if the host lookup fails or lists no addresses.
            IPAddress ipAddress = IPAddress.Parse("127.0.0.1");

            try
            {
                IPHostEntry addressEntries = Dns.GetHostByName(Dns.GetHostName());
            

                foreach (IPAddress address in addressEntries.AddressList)
                {
                    ipAddress = address;
                    break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return ipAddress;
        }

        /// <summary>
        /// Sets the ip address of the server if the string that is passed in is a valid IPAddress.
        /// Returns the new IPAddress if it is valid, otherwise it returns null.
        /// </summary>
        public IPAddress setIPAddress(string newIP)
        {
            try
            {
                // On a parse failure _ip keeps its old value and a message box is shown on top of
                // returning null.
                _ip = IPAddress.Parse(newIP);
                return _ip;
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(newIP + " is an invalid IP Address.");
                Console.WriteLine(e.Message);
                return null;
            }
        }

        #region user functions

        public User userFromDatabase(string username)
        {
            return userManager.userFromDatabase(username);
        }

        public IPAddress ipOfUser(User user)
        {
            return userManager.ipOfUser(user);
        }

        public IPAddress ipOfUser(string username)
        {
            return userManager.ipOfUser(username);
        }

        public bool isUserLoggedIn(User user)
        {
           return userManager.isUserLoggedIn(user);
        }

        public bool isIpConnected(IPAddress ip)
        {
            return userManager.isIpConnected(ip);
        }

        public bool isIpLoggedIn(IPAddress ip)
        {
            return userManager.isIpLoggedIn(ip);
        }

        public User userWithIP(IPAddress ip)
        {
            return userManager.userWithIP(ip);
        }

        public User userWithName(string username)
        {
            return userManager.userWithName(username);
        }
        #endregion
        
        #region chatroom functions
        /// <summary>
        /// Null for an unknown IP or for a connected IP that has no User yet.
        /// </summary>
        public Chatroom roomOfUser(IPAddress ip)
        {
            if (userWithIP(ip) != null)
            {
                return userWithIP(ip).activeRoom;
            }

            return null;
        }

        public Chatroom roomOfUser(string username)
        {
            if (userWithName(username) != null)
            {
                return userWithName(username).activeRoom;
            }

            return null;
        }

        public Chatroom roomOfUser(User user)
        {
            if (user != null)
            {
                return user.activeRoom;
            }

            return null;
        }

        public List<string> roomMembership(string username)
        {
            return roomManager.roomMembership(username);
        }
        #endregion
        
        #region getters and setters
        public string ipAddress { get { return _ip.ToString(); } }
        /// <summary>
        /// Both ports read endpoints created in startListening, so reading either before the first
        /// start throws.
        /// </summary>
        public int portNumberListen { get { return _stateRecv.ipEndPoint.Port; } }
        public int portNumberSend { get { return _stateSend.ipEndPoint.Port; } }
        public bool isListening { get { return _isListening; } }

        /// <summary>
        /// Values can be null for IPs that have connected but have no User attached.
        /// </summary>
        public ConcurrentDictionary<IPAddress, User> ConnectedUsers { get { return userManager.ConnectedUsers; } }

        /// <summary>
        /// Each read queries the database again.
        /// </summary>
        public List<User> UsersInDatabase { get { return _dbInterface.GetUserList(); } }

        public List<Chatroom> RoomsInDatabase { get { return _dbInterface.GetChatroomList(); } }
        #endregion
        #region callback functions

        int onFailure(IPAddress ip, byte[] bytes)
        {
            // The modal box runs on the receive path, so no further datagram is read until it is
            // closed; the handler then replies SC_SUCCESS.
            System.Windows.Forms.MessageBox.Show("Not implemented");
            try
            {
                
                return Protocol.SC_SUCCESS;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return Protocol.SC_FAILURE;
            }
        }

        int onSuccess(IPAddress ip, byte[] bytes)
        {
            System.Windows.Forms.MessageBox.Show("Not implemented");
            
            try
            {
                
                return Protocol.SC_SUCCESS;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return Protocol.SC_FAILURE;
            }
        }

        int onKeepalive(IPAddress ip, byte[] bytes)
        {
            try
            {
                // Only IPs already in the connected table can renew their keepalive; the reply
                // reflects whether sustainUser accepted it.
                if (isIpConnected(ip))
                {
                    if (keepaliveManager.sustainUser(ip))
                    {
                        return Protocol.SC_SUCCESS;
                    }
                    else
                        return Protocol.SC_FAILURE;

                }
                return Protocol.SC_FAILURE;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return Protocol.SC_FAILURE;
            }

        }

        /// <summary>
        /// A new IP is registered with the keepalive manager and added with no User. A known IP is
        /// first fully disconnected, which sends room and list notices, and then added again the
        /// same way. If that disconnect fails, the reply is SC_USERCONNECT_FAIL.
        /// </summary>
        int onUserConnect(IPAddress ip, byte[] bytes)
        {
            try
            {

                if (isIpConnected(ip) == false)
                {
                    keepaliveManager.keepNewUser(ip);
                    // A null value marks the IP as connected but not yet logged in.
                    ConnectedUsers.TryAdd(ip, null);

                    log(ip.ToString() + " has connected.");

                    formUpdate.Invoke();

                    return Protocol.SC_USERCONNECT_SUCCESS; // connection made under new IP
                }
                else
                {
                    if (disconnectUser(ip))
                    {
                        log(ip.ToString() + " has disconnected");

                        keepaliveManager.keepNewUser(ip);
                        ConnectedUsers.TryAdd(ip, null);

                        log(ip.ToString() + " has connected.");

                        formUpdate.Invoke();

                        return Protocol.SC_USERCONNECT_SUCCESS;
                    }

                    return Protocol.SC_USERCONNECT_FAIL;
                }

            }
            catch (Exception e)
            {
                Console.WriteLine("IP connect failed: " + e.Message);
                return Protocol.SC_USERCONNECT_FAIL;
            }
        }
        #endregion

    }
}

/*
 * Tracks which IP addresses are connected and which are logged in, and answers login, logout,
 * register and user-list requests. The constructor registers these handlers with the server.
 * _connectedUsers is the shared record: a key with a null value is connected but not logged in,
 * and a key with a User is logged in. Login and register check the database through its -1/0/1
 * return codes. List replies use fixed 16-byte name slots.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataBaseTest;
using System.Net;

namespace AudioChatServer
{
    public class UserManager
    {
        UdpServer _server;
        DatabaseInterface _db;
        /// <summary>
        /// Key with a null value means connected but not logged in; key with a User means logged
        /// in.
        /// </summary>
        ConcurrentDictionary<IPAddress, User> _connectedUsers;
        /// <summary>
        /// Returns the live dictionary, so changes made here and by callers are visible to both.
        /// </summary>
        public ConcurrentDictionary<IPAddress, User> ConnectedUsers { get { return _connectedUsers; } }

        public UserManager(UdpServer server, DatabaseInterface db)
        {
            _server = server;
            _db = db;
            _connectedUsers = new ConcurrentDictionary<IPAddress, User>();
            _server.addCallback(Protocol.CS_USERLOGIN, onUserLogin);
            _server.addCallback(Protocol.CS_USERLOGOUT, onUserLogout);
            _server.addCallback(Protocol.CS_USERREGISTER, onUserRegister);
            _server.addCallback(Protocol.CS_USERLISTREQUEST, onUserListRequest);
        }

        private int onUserLogin(IPAddress ip, byte[] bytes)
        {
            // A second login from an IP that is already logged in fails, because it is no longer
            // "connected but not logged in".
            try
            {
                // Check if IP is connected but not yet logged in
                if (isIpConnected(ip) && !isIpLoggedIn(ip))
                {
                    // Username is read from bytes 2–17 and the hash from bytes 18–109 (92 bytes).
                    string username = _server.strFromMsg(bytes, 2, Protocol.SIZE_USERNAME);
                    string password_hash = _server.strFromMsg(bytes, 2 + Protocol.SIZE_USERNAME, Protocol.SIZE_PASSWORD_HASH);

                    // Check if user exists in DB, and password matches
                    switch (_db.CheckUserExists(username))
                    {
                        // an error occurred
                        case -1:
                            _server.log("AN ERROR OCCURRED IN CHECKING EXISTENCE OF USER " + username);
                            return Protocol.SC_USERLOGIN_FAIL;
                        // user does not exist
                        case 0:
                            Console.WriteLine("User " + username + " does not exist in the database.");
                            return Protocol.SC_USERLOGIN_FAIL;
                        // user DOES exist
                        case 1:
                            break;
                        default:
                            return Protocol.SC_USERLOGIN_FAIL;
                    }
                    // The password is checked only after existence returned 1; -1, 0 and unknown
                    // codes all return SC_USERLOGIN_FAIL.
                    switch (_db.CheckPassword(username, password_hash))
                    {
                        // an error occurred
                        case -1:
                            _server.log("AN ERROR OCCURRED IN CHECKING PASSWORD OF USER " + username);
                            return Protocol.SC_USERLOGIN_FAIL;
                        // the password was incorrect
                        case 0:
                            Console.WriteLine("The password is incorrect.");
                            return Protocol.SC_USERLOGIN_FAIL;
                        // the password was correct
                        case 1:
                            // add to connected users
                            _connectedUsers[ip] = _server.userFromDatabase(username);
                            // If the database list lacks the name, the entry was just set to null
                            // and this line throws into the catch. That leaves the IP connected
                            // but not logged in.
                            _connectedUsers[ip].ipAddress = ip;
                            _server.log(_connectedUsers[ip].username + " has LOGGED IN as " + ip.ToString());
                            // notify all other users
                            foreach (User u in _connectedUsers.Values)
                            {
                                // Every other user gets the 3-byte notice {1, SC_USERLIST, 1}; the
                                // new user is skipped by comparing IPs.
                                if (!ip.Equals(ipOfUser(u)))
                                {
                                    byte[] tempBytes = { Protocol.CS_SUCCESS, Protocol.SC_USERLIST, 1 };
                                    _server.sendMessage(tempBytes, ipOfUser(u), -1);
                                }
                            }
                            _server.formUpdate.Invoke();
                            return Protocol.SC_USERLOGIN_SUCCESS;
                        default:
                            return Protocol.SC_USERLOGIN_FAIL;
                    }
                }
                Console.WriteLine(ip.ToString() + " is not seen as connected by the server.");
                return Protocol.SC_USERLOGIN_FAIL;
            }
            catch (Exception ex)
            {
                Console.WriteLine("User LOGIN failed: " + ex.Message);
                return Protocol.SC_USERLOGIN_FAIL;
            }
        }

        private int onUserLogout(IPAddress ip, byte[] bytes)
        {
            // All removal work happens in the server's disconnectUser; this handler only logs and
            // maps its bool result to an SC code.
            try
            {
                if (_server.disconnectUser(ip))
                {
                    _server.log(ip.ToString() + " has disconnected");
                    _server.formUpdate.Invoke();
                    return Protocol.SC_USERLOGOUT_SUCCESS;
                }
                return Protocol.SC_USERLOGOUT_FAIL;
            }
            catch (Exception e)
            {
                Console.WriteLine("User LOGOUT failed: " + e.Message);
                return Protocol.SC_USERLOGOUT_FAIL;
            }

        }

        private int onUserRegister(IPAddress ip, byte[] bytes)
        {
            try
            {
                // Registering needs only a connected IP, not a login.
                if (isIpConnected(ip))
                {
                    string username = _server.strFromMsg(bytes, 2, Protocol.SIZE_USERNAME);
                    string password_hash = _server.strFromMsg(bytes, 2 + Protocol.SIZE_USERNAME, Protocol.SIZE_PASSWORD_HASH);

                    // Check if user exists in DB
                    switch (_db.CheckUserExists(username))
                    {
                        // We hit some weird error
                        case -1:
                            _server.log("AN ERROR OCCURRED IN CREATING USER " + username);
                            return Protocol.SC_USERREGISTER_FAIL;
                        // No such user, create them
                        case 0:
                            // Creation is attempted only when the existence check returned 0.
                            if (_db.CreateUser(username, password_hash))
                            {
                                _server.log("User " + username + " successfully created.");
                                _server.formUpdate.Invoke();
                                return Protocol.SC_USERREGISTER_SUCCESS;
                            }
                            else
                            {
                                _server.log("USER " + username + " CREATION FAILED.");
                                return Protocol.SC_USERREGISTER_FAIL;
                            }
                        // the username already exists in the database.
                        case 1:
                            Console.WriteLine("User " + username + " already exists in the database.");
                            return Protocol.SC_USERREGISTER_FAIL;
                        default:
                            System.Console.WriteLine("Unrecognized code returned from DB when trying to register user.");
                            return Protocol.SC_USERREGISTER_FAIL;
                    }
                }
                System.Console.WriteLine("Could not register user because IP is not logged in.");
                return Protocol.SC_USERREGISTER_FAIL;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("User registration failed: " + e.Message);
                // An exception returns SC_FAILURE (0), not the register failure code.
                return Protocol.SC_FAILURE;
            }
        }

        // size: 3 bytes (2 preamble, 1 list to request)
        private int onUserListRequest(IPAddress ip, byte[] bytes)
        {
            try
            {
                User temp = _server.userWithIP(ip);
                if (temp != null)
                {
                    // The filter is read from byte 2, so a message shorter than 3 bytes throws and
                    // gives SC_FAILURE. Values are 1 for connected users, 2 for active members of
                    // the room, 3 for non-members and 4 for members other than self; any other
                    // value means all database users.
                    List<String> usernamesToSend = new List<string>();
                    // send list of all connected users, including self
                    if (bytes[2] == 1)
                    {
                        foreach (User user in _connectedUsers.Values)
                        {
                            if (user != null) usernamesToSend.Add(user.username);
                        }
                    }
                    // send list of active users in the room, including self
                    else if (bytes[2] == 2)
                    {
                        if (temp.activeRoom != null)
                        {
                            foreach (string username in temp.activeRoom.activeMembers)
                            {
                                usernamesToSend.Add(username);
                            }
                        }
                    }
                    else if (bytes[2] == 3)
                    {
                        // Filters 3 and 4 need the requester to own its active room. Otherwise the
                        // list stays empty and a reply with count 0 is still sent.
                        if (temp.activeRoom != null && temp.activeRoom.owner == temp.username)
                        {
                            foreach (User user in _server.UsersInDatabase)
                            {
                                if (!temp.activeRoom.members.Contains(user.username))
                                {
                                    usernamesToSend.Add(user.username);
                                }
                            }
                        }
                    }
                    else if (bytes[2] == 4)
                    {
                        if (temp.activeRoom != null && temp.activeRoom.owner == temp.username)
                        {
                            foreach (User user in _server.UsersInDatabase)
                            {
                                if (user.username!=temp.username)
                                {
                                    if (temp.activeRoom.members.Contains(user.username))
                                    {
                                        usernamesToSend.Add(user.username);
                                    }
                                }
                            }
                        }
                    }
                    // send list of all users in database
                    else
                    {
                        foreach (User user in _server.UsersInDatabase)
                        {
                            usernamesToSend.Add(user.username);
                        }
                    }

                    // Assemble response message
                    List<byte> returnBytes = new List<byte>();
                    // Layout is {1, 14, filter, count, 16-byte names}. For example, filter 2 with
                    // 3 active members gives 4 + 48 = 52 bytes. Over 255 names, Convert.ToByte
                    // throws and the result is SC_FAILURE.
                    returnBytes.Add(Protocol.CS_SUCCESS);
                    returnBytes.Add(Protocol.SC_USERLIST);
                    // filter type is requested type
                    returnBytes.Add(bytes[2]);
                    // the length of this message is our quantity of usernames.
                    returnBytes.Add(Convert.ToByte(usernamesToSend.Count));
                    // All the usernames
                    foreach (string username in usernamesToSend)
                    {
                        // make it into a 16 byte array in case ASCII encoder returns a bit small
                        byte[] tempArr = new byte[Protocol.SIZE_USERNAME];
                        (System.Text.Encoding.ASCII.GetBytes(username)).ToList<byte>().CopyTo(tempArr);
                        returnBytes.AddRange(tempArr.ToList<byte>());
                    }
                    _server.sendMessage(returnBytes.ToArray(), ip, -1);
                    return Protocol.SC_SUCCESS;
                }
                return Protocol.SC_FAILURE;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("UserManager.onUserListRequest() failed: " + e.Message);
                return Protocol.SC_FAILURE;
            }
        }

        public bool isIpConnected(IPAddress ip)
        {
            // True for any key, including one whose value is null.
            return _connectedUsers.Keys.Contains(ip);
        }

        public bool isIpLoggedIn(IPAddress ip)
        {
            // The key check comes first, so the indexer is reached only for keys present at that
            // moment.
            return isIpConnected(ip) && _connectedUsers[ip] != null;
        }

        /// <summary>
        /// Returns null both for an unknown IP and for a connected IP that is not logged in.
        /// </summary>
        public User userWithIP(IPAddress ip)
        {
            if (_connectedUsers.ContainsKey(ip))
            {
                return _connectedUsers[ip];
            }
            return null;
        }
        /// <summary>
        /// Matches by username rather than by reference, and returns the stored user's ipAddress; a
        /// null argument gives null.
        /// </summary>
        public IPAddress ipOfUser(User user)
        {
            foreach (User u in _connectedUsers.Values)
            {
                if (u != null && user != null)
                {
                    if (u.username == user.username)
                    {
                        return u.ipAddress;
                    }
                }
            }
            return null;
        }
        public IPAddress ipOfUser(string username)
        {
            return ipOfUser(userWithName(username));
        }
        /// <summary>
        /// True when any logged-in user has the same username; null gives false.
        /// </summary>
        public bool isUserLoggedIn(User user)
        {
            foreach (User u in _connectedUsers.Values)
            {
                if (u != null && user != null)
                {
                    if (u.username == user.username)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Searches logged-in users only, so a registered but offline user gives null.
        /// </summary>
        public User userWithName(string username)
        {
            foreach (User u in _connectedUsers.Values)
            {
                if (u != null)
                {
                    if (u.username == username)
                    {
                        return u;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Scans the full database user list on each call; null when the name is absent.
        /// </summary>
        public User userFromDatabase(string username)
        {
            foreach (User u in _db.GetUserList())
            {
                if (u.username == username)
                {
                    return u;
                }
            }
            return null;
        }
    }
}

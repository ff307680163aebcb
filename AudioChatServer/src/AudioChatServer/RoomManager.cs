/*
 * Handles room requests, keeping membership in the database and in an in-memory list of Chatroom
 * objects. The constructor registers one handler per room request code with the server. Each
 * handler checks the sender through the server's user lookups, then reads fixed-width fields from
 * the message. Membership changes go to the database first and touch the cached room only when the
 * database reports success. Join and leave change the user's activeRoom and notify the room's
 * active members. Each handler returns an SC code and catches all exceptions, turning them into
 * the matching failure code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataBaseTest;
using System.Net;

namespace AudioChatServer
{
    public class RoomManager
    {
        UdpServer _server;
        DatabaseInterface _db;
        /// <summary>
        /// Cache searched by roomWithName; filled by initConnection and grown by onRoomCreate.
        /// </summary>
        List<Chatroom> _rooms;
        // Lists the rooms that exist and handles all communication related to room management.
        public RoomManager(UdpServer server, DatabaseInterface dbInterface)
        {
            _server = server;
            _db = dbInterface;
            _rooms = new List<Chatroom>();
            _server.addCallback(Protocol.CS_ADDMEMBER, onAddMember);
            _server.addCallback(Protocol.CS_REMOVEMEMBER, onRemoveMember);
            _server.addCallback(Protocol.CS_ROOMCREATE, onRoomCreate);
            _server.addCallback(Protocol.CS_USERJOINREQUEST, onJoinRequest);
            _server.addCallback(Protocol.CS_USERLEAVEREQUEST, onLeaveRequest);
            _server.addCallback(Protocol.CS_ROOMLISTREQUEST, onRoomListRequest);
        }

        /// <summary>
        /// Replaces the whole cached list with the database's rooms, so rooms created before this
        /// call are dropped from the cache unless the database also returns them.
        /// </summary>
        public void initConnection()
        {
            _rooms = _db.GetChatroomList();
        }

        /*
         * message should have values like this:
         * bytes[0:1] = preamble
         * bytes[2:17] = room name (16 is the max length)
         * bytes[19:] = usernames to add, 16 bytes each
         * only the owner of the room may add members
         */ 
        private int onAddMember(IPAddress from, byte[] bytes)
        {
            // Returns SC_SUCCESS and sends its own reply on the success path. On failure it
            // returns SC_ADDMEMBER_FAIL without sending anything from here.
            try
            {
                if (_server.isIpLoggedIn(from))
                {
                    string roomName = _server.strFromMsg(bytes, 2, Protocol.SIZE_ROOMNAME);
                    Chatroom room = roomWithName(roomName);
                    // Only the room's owner passes. If the IP maps to no user, the .username
                    // dereference throws into the catch and the result is SC_ADDMEMBER_FAIL.
                    if (room != null && room.owner == _server.userWithIP(from).username)
                    {
                        int count = 0;
                        // parse fixed-width usernames
                        for (int index = 3 + (int)Protocol.SIZE_ROOMNAME; index<bytes.Length; index+=(int)Protocol.SIZE_USERNAME)
                        {
                            // Slots start at byte 19, so byte 18 is never read. A 51-byte message
                            // gives slots 19–34 and 35–50. A partial trailing slot makes GetString
                            // throw, so the catch returns failure after earlier slots are already
                            // committed, and no reply goes out.
                            string currentUsername = System.Text.Encoding.ASCII.GetString(bytes, index, (int)Protocol.SIZE_USERNAME);
                            // an all-zero slot names no one
                            if (currentUsername[0] != '\0')
                            {
                                // cut off the zero padding
                                int nullIndex = currentUsername.IndexOf('\0');
                                if (nullIndex >= 0)
                                {
                                    currentUsername = currentUsername.Remove(nullIndex);
                                }
                                System.Console.WriteLine("     adding " + currentUsername);
                                // The database is changed first; the cached room is touched only
                                // when it returns 1, and -1, 0 or other codes are just logged.
                                int returnCode = this._db.RoomAddUser(roomName, currentUsername);
                                switch (returnCode)
                                {
                                    case -1:
                                        this._server.log("An error occured in adding user " + currentUsername + " to room " + roomName + ".");
                                        break;
                                    case 0:
                                        this._server.log("Bad stuff happened with adding member.");
                                        break;
                                    case 1:
                                        // add member
                                        if (room.addMember(currentUsername))
                                        {
                                            User userAdded = _server.userWithName(currentUsername);
                                            // A logged-in user who was added is pushed a fresh
                                            // room list; onRoomListRequest ignores the content of
                                            // the bytes passed to it.
                                            if (_server.isUserLoggedIn(userAdded))
                                            {
                                                // update that user's room list
                                                byte[] tempBytes = { Protocol.CS_SUCCESS, Protocol.CS_ROOMLISTREQUEST };
                                                onRoomListRequest(_server.ipOfUser(userAdded), tempBytes);
                                            }
                                            _server.log("User " + currentUsername+ " is now a member of room " + roomName);
                                            _server.formUpdate.Invoke();
                                            count++;
                                        }
                                        else
                                        {
                                            _server.log("Failed to add user " + currentUsername + " to room " + roomName);
                                        }
                                        break;
                                    default:
                                        this._server.log("The database returned an unrecognized code " + returnCode + " when attempting to add user " + currentUsername + " to room " + roomName);
                                        break;
                                }
                            }
                        }
                        // Count covers only names that succeeded in both the database and the
                        // cached room. The byte cast keeps the low 8 bits, so 256 successes would
                        // read as 0.
                        byte[] tempMessage2 = { Protocol.CS_SUCCESS, Protocol.SC_ADDMEMBER_SUCCESS, (byte)count };
                        _server.sendMessage(tempMessage2, from, -1);
                        return Protocol.SC_SUCCESS;
                    }
                    return Protocol.SC_ADDMEMBER_FAIL;
                }
                System.Console.WriteLine(from.ToString() + " is not seen as logged in. (addmember)");
                return Protocol.SC_ADDMEMBER_FAIL;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("RoomManager.onAddMember() failed: " + e.Message);
                return Protocol.SC_ADDMEMBER_FAIL;
            }
        }

        /*
         * message should have values like this:
         * bytes[0:1] = preamble
         * bytes[2:17] = room name (16 is the max length)
         * bytes[19:] = usernames to remove, 16 bytes each
         * only the owner of the room may remove members
         */
        private int onRemoveMember(IPAddress from, byte[] bytes)
        {
            try
            {
                // Same flow and message layout as onAddMember, with removal instead of addition.
                // The removed user, if logged in, receives an updated room list.
                if (_server.isIpLoggedIn(from))
                {
                    string roomName = _server.strFromMsg(bytes, 2, Protocol.SIZE_ROOMNAME);
                    Chatroom room = roomWithName(roomName);
                    if (room != null && room.owner == _server.userWithIP(from).username)
                    {
                        int count = 0;
                        // parse fixed-width usernames
                        for (int index = 3 + (int)Protocol.SIZE_ROOMNAME; index < bytes.Length; index += (int)Protocol.SIZE_USERNAME)
                        {
                            string currentUsername = System.Text.Encoding.ASCII.GetString(bytes, index, (int)Protocol.SIZE_USERNAME);
                            // an all-zero slot names no one
                            if (currentUsername[0] != '\0')
                            {
                                // cut off the zero padding
                                int nullIndex = currentUsername.IndexOf('\0');
                                if (nullIndex >= 0)
                                {
                                    currentUsername = currentUsername.Remove(nullIndex);
                                }
                                System.Console.WriteLine("     removing " + currentUsername);
                                // The cached room is changed only when the database reports 1.
                                int returnCode = this._db.RoomRemoveUser(roomName, currentUsername);
                                switch (returnCode)
                                {
                                    case -1:
                                        this._server.log("An error occured in removing user " + currentUsername + " from room " + roomName + ".");
                                        break;
                                    case 0:
                                        this._server.log("Bad stuff happened with removing member.");
                                        break;
                                    case 1:
                                        // remove member
                                        if (room.removeMember(currentUsername))
                                        {
                                            User userRemoved = _server.userWithName(currentUsername);
                                            if (_server.isUserLoggedIn(userRemoved))
                                            {
                                                // update that user's room list
                                                byte[] tempBytes = { Protocol.CS_SUCCESS, Protocol.CS_ROOMLISTREQUEST };
                                                onRoomListRequest(_server.ipOfUser(userRemoved), tempBytes);
                                            }
                                            _server.log("User " + currentUsername + " is no longer a member of room " + roomName);
                                            _server.formUpdate.Invoke();
                                            count++;
                                        }
                                        else
                                        {
                                            _server.log("Failed to remove user " + currentUsername + " from room " + roomName);
                                        }
                                        break;
                                    default:
                                        this._server.log("The database returned an unrecognized code " + returnCode + " when attempting to remove user " + currentUsername + " from room " + roomName);
                                        break;
                                }
                            }
                        }
                        // Reply is {1, SC_REMOVEMEMBER_SUCCESS, count}, with the same low-8-bit
                        // count as the add reply.
                        byte[] tempMessage2 = { Protocol.CS_SUCCESS, Protocol.SC_REMOVEMEMBER_SUCCESS, (byte)count };
                        _server.sendMessage(tempMessage2, from, -1);
                        return Protocol.SC_SUCCESS;
                    }
                    return Protocol.SC_REMOVEMEMBER_FAIL;
                }
                System.Console.WriteLine(from.ToString() + " is not seen as logged in. (removemember)");
                return Protocol.SC_REMOVEMEMBER_FAIL;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("RoomManager.onRemoveMember() failed: " + e.Message);
                return Protocol.SC_REMOVEMEMBER_FAIL;
            }
        }

        // size: 18 bytes (2 preamble, up to 16 for name)
        private int onRoomCreate(IPAddress from, byte[] bytes)
        {
            try
            {
                if (_server.isIpLoggedIn(from))
                {
                    string name = _server.strFromMsg(bytes, 2, Protocol.SIZE_ROOMNAME);
                    User user = _server.userWithIP(from);
                    // CreateRoom is called with userWithIP(from).username before the null check on
                    // user, so an unknown IP throws into the catch. A null room from the database
                    // gives SC_ROOMCREATE_FAIL and nothing is cached.
                    Chatroom room = _db.CreateRoom(name, _server.userWithIP(from).username);
                    if (user != null && room != null)
                    {
                        // Caching it lets roomWithName find the new room at once, without calling
                        // initConnection.
                        _rooms.Add(room);
                        _server.log(user.username + " created room " + name);
                        _server.formUpdate.Invoke();
                        return Protocol.SC_ROOMCREATE_SUCCESS;
                    }
                    return Protocol.SC_ROOMCREATE_FAIL;
                }
                return Protocol.SC_ROOMCREATE_FAIL;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("RoomManager.onRoomCreate() failed: " + e.Message);
                return Protocol.SC_ROOMCREATE_FAIL;
            }
        }

        // size: 18 bytes (2 preamble, up to 16 for name)
        private int onJoinRequest(IPAddress from, byte[] bytes)
        {
            System.Console.WriteLine("join request potentially unstable");
            try
            {
                if (_server.isIpLoggedIn(from))
                {
                    string roomName = _server.strFromMsg(bytes, 2, Protocol.SIZE_ROOMNAME);
                    Chatroom room = roomWithName(roomName);
                    User user = _server.userWithIP(from);
                    // Joining requires membership and no active room, so a user already inside a
                    // room must leave before joining another.
                    if (room != null && user != null && user.activeRoom == null && isUserInRoom(user, room))
                    {
                        // join the room as an active member 
                        if (room.userJoin(user.username, true))
                        {
                            // activeRoom is set only after userJoin succeeds, so a failed join
                            // leaves the user outside any room.
                            user.activeRoom = room;
                            _server.log(user.username + " has joined room " + room.roomName);
                            _server.formUpdate.Invoke();
                            // send room join notification
                            List<byte> returnBytes = new List<byte>();
                            returnBytes.Add(Protocol.CS_SUCCESS);
                            // indicate another user has joined
                            returnBytes.Add(Protocol.SC_USERJOIN);


                            // username of joined user
                            byte[] tempArr = new byte[Protocol.SIZE_USERNAME];
                            (System.Text.Encoding.ASCII.GetBytes(user.username)).ToList<byte>().CopyTo(tempArr);
                            // The notice is 18 bytes: {1, SC_USERJOIN}, then the username
                            // zero-padded to 16 bytes.
                            returnBytes.AddRange(tempArr.ToList<byte>());
                            // send to all users in the room
                            foreach (string userInRoomStr in room.activeMembers)
                            {
                                // Each active member is resolved by name among connected users. A
                                // name with no connected user gives null, and the dereference
                                // throws into the catch after the join has already happened, so
                                // the result is failure.
                                _server.sendMessage(returnBytes.ToArray(), _server.userWithName(userInRoomStr).ipAddress, -1);
                            }
                            return Protocol.SC_USERJOINREQUEST_SUCCESS;
                        }
                        return Protocol.SC_USERJOINREQUEST_FAIL;
                    }
                    return Protocol.SC_USERJOINREQUEST_FAIL;
                }
                return Protocol.SC_USERJOINREQUEST_FAIL;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("RoomManager.onJoinRequest() failed: " + e.Message);
                return Protocol.SC_USERJOINREQUEST_FAIL;
            }
        }

        // size: 2 bytes (2 preamble)
        private int onLeaveRequest(IPAddress from, byte[] bytes)
        {
            System.Console.WriteLine("leave request untested");
            try
            {
                if (_server.isIpLoggedIn(from))
                {
                    User user = _server.userWithIP(from);
                    if (user != null && user.activeRoom != null)
                    {
                        // The room name is read here because the log line after the leave needs
                        // it.
                        string roomName = user.activeRoom.roomName;
                        // leave the room; a member removed while inside is no longer inside it either
                        if (user.activeRoom.userLeave(user.username) || !user.activeRoom.isUserAMember(user.username))
                        {
                            _server.log(user.username + " has left room " + roomName);
                            _server.formUpdate.Invoke();
                            // send room leave notification
                            List<byte> returnBytes = new List<byte>();
                            returnBytes.Add(Protocol.CS_SUCCESS);
                            // indicate another user has left
                            returnBytes.Add(Protocol.SC_USERLEAVE);
                            // username of left user
                            byte[] tempArr = new byte[Protocol.SIZE_USERNAME];
                            (System.Text.Encoding.ASCII.GetBytes(user.username)).ToList<byte>().CopyTo(tempArr);
                            returnBytes.AddRange(tempArr.ToList<byte>());
                            // send to all users in the room
                            foreach (string userInRoomStr in user.activeRoom.activeMembers)
                            {
                                // Goes to the members still active after the leave, with the same
                                // 18-byte layout as the join notice.
                                _server.sendMessage(returnBytes.ToArray(), _server.userWithName(userInRoomStr).ipAddress, -1);
                            }
                            // Cleared only after the loop, because the loop reads user.activeRoom;
                            // clearing it earlier would make that read throw.
                            user.activeRoom = null;
                            return Protocol.SC_USERLEAVEREQUEST_SUCCESS;
                        }
                        return Protocol.SC_USERLEAVEREQUEST_FAIL;
                    }
                    return Protocol.SC_USERLEAVEREQUEST_FAIL;
                }
                return Protocol.SC_USERLEAVEREQUEST_FAIL;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("RoomManager.onLeaveRequest() failed: " + e.Message);
                return Protocol.SC_USERLEAVEREQUEST_FAIL;
            }
        }

        // size: 2 bytes (2 preamble)
        private int onRoomListRequest(IPAddress ip, byte[] bytes)
        {
            try
            {
                // Only the sender's IP is used; the message bytes are not read.
                User user = _server.userWithIP(ip);
                if (user != null)
                {
                    // All the roomnames
                    List<string> roomsToSend = roomMembership(user.username);

                    // Assemble response message
                    List<byte> returnBytes = new List<byte>();
                    // Layout is {1, 31, count, 16-byte names}. Convert.ToByte throws above 255
                    // rooms, and the catch then returns SC_FAILURE.
                    returnBytes.Add(Protocol.CS_SUCCESS);
                    returnBytes.Add(Protocol.SC_ROOMLIST);
                    // the length of this message is our quantity of room names.
                    returnBytes.Add(Convert.ToByte(roomsToSend.Count));
                    foreach (string room in roomsToSend)
                    {
                        // make it into a 16 byte array in case ASCII encoder returns a bit small
                        byte[] tempArr = new byte[Protocol.SIZE_ROOMNAME];
                        (System.Text.Encoding.ASCII.GetBytes(room)).ToList<byte>().CopyTo(tempArr);
                        // A name longer than 16 ASCII bytes makes CopyTo throw ArgumentException,
                        // which ends in SC_FAILURE with nothing sent.
                        returnBytes.AddRange(tempArr.ToList<byte>());
                    }
                    _server.sendMessage(returnBytes.ToArray(), ip, -1);
                    return Protocol.SC_SUCCESS;
                }
                return Protocol.SC_FAILURE;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("RoomManager.onRoomListRequest() failed: " + e.Message);
                return Protocol.SC_FAILURE;
            }
        }

        /* Given the name of a room, return the corresponding
         * chatroom object, or null if none exists
         */ 
        public Chatroom roomWithName(string roomName)
        {
            // Linear scan with exact, case-sensitive string equality; the first match wins, and
            // null is returned when there is none.
            foreach (Chatroom room in _rooms)
            {
                if (room.roomName == roomName)
                {
                    return room;
                }
            }
            return null;
        }

        /// <summary>
        /// Queries the database on every call instead of reading the cache, so the result follows
        /// the database's access list.
        /// </summary>
        public List<string> roomMembership(string username)
        {
            List<string> stringList = new List<string>();
            foreach(Chatroom c in _db.GetUserChatroomAccessList(username))
            {
                stringList.Add(c.roomName);
            }
            return stringList;
        }

        /// <summary>
        /// Tests membership through isUserAMember, not presence in the room as an active member.
        /// </summary>
        public bool isUserInRoom(User user, Chatroom room)
        {
            if (user != null && room != null ){
                return room.isUserAMember(user.username);
            }
            return false;
        }

        public bool isUserInRoom(string userName, string roomName)
        {
            // The user is looked up only among connected users, so an offline user's name gives
            // false.
            return isUserInRoom(_server.userWithName(userName), roomWithName(roomName));
        }
    }
}

/*
 * Represents a user: its network address, name and current room, with token ownership kept on the
 * active room (userWithToken) rather than on the user.
 */
using System;
using System.Net;
using DataBaseTest;

namespace AudioChatServer
{
    public class User
    {
        public IPAddress ipAddress;
        public string username;
        public Chatroom activeRoom;
        /// <summary>
        /// Token state depends on activeRoom: setting true or false while activeRoom is null has no
        /// effect, and the getter returns false.
        /// </summary>
        public bool hasToken
        {
            get
            {
                // can't have the token if not in a room ;)
                if (activeRoom == null)
                {
                    return false;
                }
                // Check if this user is the one with the token in the active room.
                else
                {
                    return (activeRoom.userWithToken == username);
                }
            }
            set
            {
                // can't have the token if not in a room ;)
                if (activeRoom != null)
                {
                    // if true provided (which it should be), give this user the token. else, ensure no one has it 
                    activeRoom.userWithToken = value ? username : "";
                }
            }
        }
        //construction
        public User(String usernameIn)
        {
            ipAddress = null;
            username = usernameIn;
            activeRoom = null;// initializes the user to join no room
        }
    }
}

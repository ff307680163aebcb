/*
 * Keeps one chat room's roster, mapping each member name to a flag that says whether that member
 * is inside the room right now. Being a member and being inside are separate states: addMember and
 * removeMember change the roster, while userJoin and userLeave only flip the flag of an existing
 * member. The token fields are shared with the code that grants and times the speaking token, and
 * userLeave clears the holder once nobody is left inside.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace AudioChatServer
{
    public class Chatroom
    {
        private string _owner;

        /// <summary>
        /// Key is the member name; the value is true while that member is inside the room, false
        /// while they are only on the roster.
        /// </summary>
        private Dictionary<string,bool> _members;

        private string _name;

        public string userWithToken;

        // how long since the token of this room was last granted or held
        public Stopwatch tokenTimer = new Stopwatch();

        public Chatroom(string owner, string name = "")
        {
            _owner = owner;
            // An empty name falls back to the owner's name, e.g. owner "ann" gives "ann's
            // Chatroom".
            _name = name == "" ? owner + "'s Chatroom" : name;
            _members = new Dictionary<string, bool>();
            userWithToken = "";

            // The owner starts as a member but not inside; they must still go through userJoin.
            addMember(owner);
        }

        public bool addMember(string member)
        {
            try
            {
                // A duplicate name is rejected with false rather than overwriting the member's
                // inside flag.
                if (!_members.Keys.Contains(member))
                {
                    _members.Add(member, false);
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                Console.WriteLine("Add member failed: " + e.Message);
                return false;
            }
        }

        public bool removeMember(string member)
        {
            try
            {
                if (_members.Keys.Contains(member))
                {
                    _members.Remove(member);
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                 Console.WriteLine("Remove member failed: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Joining needs roster membership and not being inside already, so a second join by the
        /// same user returns false.
        /// </summary>
        public bool userJoin(string user, bool checkMembership = true)
        {
            if(isUserAMember(user) && !isUserInside(user))
            {
               _members[user] = true;
               return true;
            }

            return false;
        }

        public bool userLeave(string user)
        {
            if (isUserInside(user) )
            {
                _members[user] = false;

                // If any member is still inside, the method returns here and the token holder is
                // left as it is.
                foreach(string member in _members.Keys)
                {
                    if(_members[member])
                    {
                        return true;
                    }
                }

                // Only reached when the leaving user was the last one inside; the room then has no
                // token holder.
                userWithToken = "";

                return true;
            }

            return false;

        }

        public bool isUserAMember(string user)
        {
            // The null check keeps a null name from reaching the dictionary lookup, so null counts
            // as "not a member".
            if (user != null)
            {
                return (_members.Keys.Contains(user));
            }

            return false;
        }

        public bool isUserInside(string user)
        {
            if(isUserAMember(user))
            {
                return _members[user];
            }

            return false;
        }

        #region getters and setters
        public string roomName { get { return _name; } }
        public string owner { get { return _owner; } }

        public List<string> members { get { return _members.Keys.ToList<string>(); } }

        /// <summary>
        /// Builds a new list on every read, so two reads in a row can differ if someone joins or
        /// leaves in between.
        /// </summary>
        public List<string> activeMembers
        {
            get
            {
                List<string> live = new List<string>();

                foreach(string key in _members.Keys)
                {
                    if(_members[key])
                    {
                        live.Add(key);
                    }
                }

                return live;
            }

        }
        #endregion


        public override string ToString()
        {
            return _name;
        }

    }
}

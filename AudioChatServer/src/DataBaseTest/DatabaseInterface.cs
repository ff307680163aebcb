/*
 * Wraps one MySQL connection for the chat server, storing users and password strings, rooms with
 * an owner, and room memberships in the tables Users, Pwrd, U_P, Rooms and R_U, and rebuilding
 * Chatroom and User objects from them. OpenConnection must succeed before any other call, because
 * every query runs on the connection it creates. All methods share that connection and the single
 * rdr field, so each reader is closed before the next command runs. Failures are caught in each
 * method, written to the console, and reported as -1, false or null instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MySql.Data.MySqlClient;
using AudioChatServer;

namespace DataBaseTest
{
    /// <summary>
    /// Every method reads and writes the same conn and rdr fields, so calls on one instance have to
    /// run one after another.
    /// </summary>
    public class DatabaseInterface
    {
        /// <summary>
        /// Set once by a constructor and read only by OpenConnection, which builds a fresh
        /// MySqlConnection from it on each call.
        /// </summary>
        private string connectionString;
        /// <summary>
        /// True only between a successful OpenConnection and the next CloseConnection or failed
        /// open; no query method checks it.
        /// </summary>
        public bool Active = false;
        /// <summary>
        /// Null until OpenConnection runs. Every query dereferences it, so calling another method
        /// first throws a NullReferenceException, which the MySqlException handlers do not catch.
        /// </summary>
        private MySqlConnection conn = null;
        /// <summary>
        /// Holds the reader from the latest query. A MySQL connection allows only one open reader
        /// at a time, so each method closes this before issuing another command and usually resets
        /// it to null.
        /// </summary>
        private MySqlDataReader rdr = null;
        /// <summary>
        /// Targets the chatty database on the local server with a built-in account.
        /// </summary>
        public DatabaseInterface()
        {
            connectionString = "server=localhost;userid=chat_admin;password=CHANGE_ME;database=chatty";
        }

        //have a seperate overridable input parameter possibility
        public DatabaseInterface(string cs)
        {
            // Uses the complete connection string exactly as given.
            connectionString = cs;
        }

        //these one is schema password based
        public DatabaseInterface(string server, string userid, string password, string db)
        {
            // Joins the four values into server, userid, password and database key pairs without
            // escaping, so none of them may contain a semicolon.
            connectionString = "server=" + server + ";userid=" + userid + ";password=" + password + ";database=" + db;
        }

        /// <summary>
        /// Returns true once the connection is open. On a MySqlException it logs the error, closes
        /// anything half-open through CloseConnection and returns false.
        /// </summary>
        public bool OpenConnection()
        {
            try
            {
                conn = new MySqlConnection(connectionString);
                conn.Open();
                Active = true;
                return true;
            }
            catch (MySqlException ex)
            {
                Console.WriteLine("Error: {0}", ex.ToString());
                CloseConnection();
                Active = false;
                return false;
            }
        }

        //closes db connection
        public void CloseConnection()
        {
            // Either field can still be null if no connection or query was ever made, hence the
            // checks.
            if (rdr != null)
            {
                rdr.Close();
            }
            if (conn != null)
            {
                conn.Close();
            }
            Active = false;
        }

        //notes:
        //mysql.net library does not seem to support returning of inserts, as a result, I use a double query whenever lastinsertid is needed

        public bool CreateUser(string user, string pword)
        {
            // Inserts the user name, then the password string, then the U_P row linking their two
            // new ids, all in one transaction so a failure part-way leaves no lone Users or Pwrd
            // row. It returns true after the commit, or false after attempting a rollback on any
            // MySqlException. The password string is stored exactly as passed.
            MySqlTransaction trans = null;
            uint id = 0;
            uint pwdid = 0;
            try
            {
                trans = conn.BeginTransaction();

                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Transaction = trans;
                cmd.CommandText = "INSERT INTO Users(u_name) VALUES(@Name)";
                cmd.Parameters.AddWithValue("@Name", user);
                cmd.ExecuteNonQuery();

                // LAST_INSERT_ID is tracked per connection, so it returns the auto-increment id
                // from the Users insert just above; GetUInt32 reads it as unsigned.
                cmd.CommandText = "SELECT LAST_INSERT_ID()";
                rdr = cmd.ExecuteReader();
                rdr.Read();
                id = rdr.GetUInt32(0);
                rdr.Close();

                cmd.CommandText = "INSERT INTO Pwrd(phash) VALUES(@phash)";
                // Parameters accumulate on the reused command, so @Name stays attached to the
                // later statements, which ignore it; each new parameter name therefore has to
                // differ from those already added.
                cmd.Parameters.AddWithValue("@phash", pword);
                cmd.ExecuteNonQuery();

                cmd.CommandText = "SELECT LAST_INSERT_ID()";
                rdr = cmd.ExecuteReader();
                rdr.Read();
                pwdid = rdr.GetUInt32(0);
                rdr.Close();

                cmd.CommandText = "INSERT INTO U_P(u_id, p_id) VALUES(@u_id, @p_id)";
                // Example: if the Users insert got id 7 and the Pwrd insert got id 12, this row
                // links u_id 7 to p_id 12, and CheckPassword and ChangePassword join through that
                // link.
                cmd.Parameters.AddWithValue("@u_id", id);
				cmd.Parameters.AddWithValue("@p_id", pwdid);
				cmd.ExecuteNonQuery();

                trans.Commit();
                rdr = null;
                return true;

            }
            catch (MySqlException e)
            {
                try
                {
                    // A rollback can fail on its own, so it has its own handler and the original
                    // error is still logged afterwards.
                    if (trans != null) trans.Rollback();
                }
                catch (MySqlException rollbackEx) 
                {
                    Console.WriteLine("failed to rollback: " + rollbackEx.Message);
                }
                if (rdr != null)
                {
                    rdr.Close();
                    rdr = null;
                }
                Console.WriteLine("failure in creating user: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns 1 if a Users row has this name, 0 if none does, and -1 if the query fails.
        /// EXISTS always yields exactly one row, so the -1 default is only returned through the
        /// exception path.
        /// </summary>
        public int CheckUserExists(string user)
        {
            try
            {
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.CommandText = "SELECT EXISTS(SELECT u_name FROM Users WHERE u_name = @Name)";
                cmd.Parameters.AddWithValue("@Name", user);
                rdr = cmd.ExecuteReader();
                int result = -1;

                if (rdr.Read())
                {
                    result = rdr.GetInt32(0);
                }

                rdr.Close();
                rdr = null;

                return result;
            }
            catch (MySqlException e)
            {
                Console.WriteLine("failure in checking user: " + e.Message);
                if (rdr != null) rdr.Close();
                return -1;
            }
        }
        /// <summary>
        /// Returns 1 when the name is linked through U_P to a Pwrd row whose stored string equals
        /// pword, 0 otherwise, and -1 on failure. The match is plain string equality in SQL.
        /// Because PassHash.HashPass gives the same string for the same password, its output can be
        /// compared this way.
        /// </summary>
        public int CheckPassword(string user, string pword)
        {
            try
            {
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.CommandText = "SELECT EXISTS(" +
                    "SELECT DISTINCT Users.u_name, Pwrd.phash " +
                    "FROM U_P " +
                    "JOIN Users on U_P.u_id = Users.u_id " +
                    "JOIN Pwrd on U_P.p_id = Pwrd.p_id " +
                    "WHERE Users.u_name = @name AND Pwrd.phash = @pword" +
                ")";
                cmd.Parameters.AddWithValue("@Name", user);
                cmd.Parameters.AddWithValue("@pword", pword);
                rdr = cmd.ExecuteReader();
                int result = -1;

                if (rdr.Read())
                {
                    result = rdr.GetInt32(0);
                }

                rdr.Close();
                rdr = null;

                return result;
            }
            catch (MySqlException e)
            {
                Console.WriteLine("failure in checking password: " + e.Message);
                if (rdr != null)
                {
                    rdr.Close();
                    rdr = null;
                }
                return -1;
            }
        }

        /// <summary>
        /// Rewrites the Pwrd row linked to the user through U_P without a transaction. It returns 1
        /// if MySQL reports at least one affected row, 0 if none is reported (for example an
        /// unknown name), and -1 on error.
        /// </summary>
        public int ChangePassword(string user, string pword)
        {
            try
            {
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.CommandText = "UPDATE Pwrd " +
                    "JOIN U_P ON U_P.p_id = Pwrd.p_id " +
                    "JOIN Users ON Users.u_id = U_P.u_id " +
                    "SET Pwrd.phash = @pword WHERE Users.u_name = @userName";
                cmd.Parameters.AddWithValue("@pword", pword);
                cmd.Parameters.AddWithValue("@userName", user);
                return cmd.ExecuteNonQuery() > 0 ? 1 : 0;
            }
            catch (MySqlException e)
            {
                Console.WriteLine("failure in changing password: " + e.Message);
                return -1;
            }
        }

        /// <summary>
        /// Builds one User per Users row, in the order MySQL returns them. An empty table gives an
        /// empty list; a failure gives null.
        /// </summary>
        public List<User> GetUserList()
        {
            try
            {
                List<User> users = new List<User>();
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.CommandText = "SELECT u_name FROM Users";
                rdr = cmd.ExecuteReader();
                while (rdr.Read())
                {
                    users.Add(new User(rdr.GetString(0)));
                }

                rdr.Close();
                rdr = null;
                return users;

            }
            catch (MySqlException e)
            {
                Console.WriteLine("failure in getting users: " + e.Message);
                if (rdr != null) rdr.Close();
                return null;
            }
        }


        /// <summary>
        /// Inserts the room with the owner's u_id and then adds the owner as its first R_U member,
        /// both in one transaction. It returns a Chatroom that already lists the owner, or null
        /// after rolling back on error.
        /// </summary>
        public Chatroom CreateRoom(string roomName, string owner)
        {
            MySqlTransaction trans = null;
            try
            {
                trans = conn.BeginTransaction();
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Transaction = trans;
                cmd.CommandText = "INSERT INTO Rooms(r_name, u_id) VALUES(@rame, (SELECT u_id FROM Users WHERE Users.u_name = @owns))";
                cmd.Parameters.AddWithValue("@rame", roomName);
                cmd.Parameters.AddWithValue("@owns", owner);
                cmd.ExecuteNonQuery();

                cmd.CommandText = "SELECT LAST_INSERT_ID()";
                rdr = cmd.ExecuteReader();
                rdr.Read();
                UInt32 roomID = rdr.GetUInt32(0);
                rdr.Close();

                // Reads the owner's id back from the room row just inserted instead of looking the
                // owner up by name again; @roomID fills both slots.
                cmd.CommandText = "INSERT INTO R_U(r_id, u_id) VALUES((@roomID), (SELECT u_id FROM Rooms WHERE Rooms.r_id = @roomID))";
                cmd.Parameters.AddWithValue("@roomID", roomID);
                cmd.ExecuteNonQuery();
                trans.Commit();

                // The constructor takes the owner first and the room name second, the same order
                // the list methods below use.
                Chatroom chatroom = new Chatroom(owner, roomName);
                chatroom.addMember(owner);
                return chatroom;
            }
            catch (MySqlException e)
            {
                Console.WriteLine("failure in creating room: " + e.Message);
                try
                {
                    if (trans != null) trans.Rollback();
                }
                catch (MySqlException e2)
                {
                    Console.WriteLine("failure in rolling back room: " + e2.Message);
                }
                return null;
            }
        }
        /// <summary>
        /// Creates the room, then calls RoomAddUser for each name and adds to the returned object
        /// only the names where it returns 1. Example: with owner alice and Users {alice, bob},
        /// alice already has access so RoomAddUser returns 0 and she is skipped, while bob returns
        /// 1 and is added. Users must not be null, and the room stays created even if some
        /// additions fail.
        /// </summary>
        public Chatroom CreateRoom(string roomName, string owner, string[] Users)
        {
            Chatroom chatroom = CreateRoom(roomName, owner);
            if (chatroom == null) return null;
            foreach (string user in Users)
            {
                if (RoomAddUser(roomName, user) == 1) chatroom.addMember(user);
            }
            return chatroom;
        }

        /// <summary>
        /// Returns 1 if R_U links the named room and user, 0 if not, and -1 on error. An unknown
        /// room or user name makes its subquery NULL, so nothing matches and the answer is 0, not
        /// -1. If two rooms share a name, the scalar subquery returns several rows, MySQL raises an
        /// error, and the result is -1.
        /// </summary>
        public int HasAccessToRoom(string chatroom, string user)
        {
            MySqlTransaction trans = null;
            try
            {
                trans = conn.BeginTransaction();
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Transaction = trans;
                cmd.CommandText = "SELECT EXISTS(SELECT r_id, u_id FROM R_U WHERE R_U.r_id = (SELECT Rooms.r_id FROM Rooms WHERE Rooms.r_name = @roomName) AND R_U.u_id = (SELECT Users.u_id FROM Users WHERE Users.u_name = @userName))";
                cmd.Parameters.AddWithValue("@roomName", chatroom);
                cmd.Parameters.AddWithValue("@userName", user);
                rdr = cmd.ExecuteReader();
                rdr.Read();
                int result = rdr.GetInt32(0);
                rdr.Close();
                trans.Commit();
                rdr = null;
                return result;
            }
            catch (MySqlException e)
            {
                Console.WriteLine("failure in checking if user is part of room: " + e.Message);
                try
                {
                    if (trans != null) trans.Rollback();
                }
                catch (MySqlException e2)
                {
                    Console.WriteLine("failure in rolling back checking user is in room: " + e2.Message);
                }
                if (rdr != null)
                {
                    rdr.Close();
                    rdr = null;
                }
                return -1;
            }
        }
        /// <summary>
        /// Inserts a membership only when HasAccessToRoom reports 0. It returns 1 after the insert
        /// commits and -1 if the insert fails. Otherwise it returns 0, so an existing member (check
        /// result 1) and a failed check (-1) both end in 0.
        /// </summary>
        public int RoomAddUser(string chatroom, string user)
        {
            int result = HasAccessToRoom(chatroom, user);

            if (result == 0)
            {
                MySqlTransaction trans = null;
                try
                {
                    trans = conn.BeginTransaction();
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Transaction = trans;
                    cmd.CommandText = "INSERT INTO R_U(r_id, u_id) VALUES(((SELECT r_id FROM Rooms WHERE Rooms.r_name = @roomName)),(SELECT u_id FROM Users WHERE Users.u_name = @userName))";
                    cmd.Parameters.AddWithValue("@roomName", chatroom);
                    cmd.Parameters.AddWithValue("@userName", user);
                    cmd.ExecuteNonQuery();
                    trans.Commit();

                    return 1;

                }
                catch (MySqlException e)
                {
                    Console.WriteLine("failure in adding user to room: " + e.Message);
                    try
                    {
                        if (trans != null) trans.Rollback();
                    }
                    catch (MySqlException e2)
                    {
                        Console.WriteLine("failure in rolling back adding user to room: " + e2.Message);
                    }
                    return -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Works like RoomAddUser in reverse: it deletes only when HasAccessToRoom reports 1,
        /// returns 1 after the commit and -1 if the delete fails, and returns 0 when the user was
        /// not a member or the check itself failed.
        /// </summary>
        public int RoomRemoveUser(string chatroom, string user)
        {
            
            int result = HasAccessToRoom(chatroom, user);

            if (result == 1)
            {
                MySqlTransaction trans = null;
                try
                {
                    trans = conn.BeginTransaction();
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Transaction = trans;
                    cmd.CommandText = "DELETE FROM R_U WHERE R_U.r_id = (SELECT Rooms.r_id FROM Rooms WHERE Rooms.r_name = @roomName) AND R_U.u_id = (SELECT Users.u_id FROM Users WHERE Users.u_name = @userName)";
                    cmd.Parameters.AddWithValue("@roomName", chatroom);
                    cmd.Parameters.AddWithValue("@userName", user);
                    cmd.ExecuteNonQuery();
                    trans.Commit();
                    Console.WriteLine("Done");
				    return(1);
                }
                catch (MySqlException e)
                {
                    Console.WriteLine("failure in removing user from room: " + e.Message);
                    try
                    {
                        if (trans != null) trans.Rollback();
                    }
                    catch (MySqlException e2)
                    {
                        Console.WriteLine("failure in rolling back removing user from room: " + e2.Message);
                    }
                    return -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// First reads every room with its owner's name and closes that reader, then runs one
        /// member query per room, because the connection cannot keep the outer reader open during
        /// the inner queries. Members come from R_U, so the owner appears among them as CreateRoom
        /// recorded it. On any failure it returns null and drops the partly filled list.
        /// </summary>
        public List<Chatroom> GetChatroomList()
        {
            try
            {
                List<Chatroom> chatroomList = new List<Chatroom>();
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.CommandText = "SELECT r_name, u_name FROM Rooms JOIN Users ON Rooms.u_id = Users.u_id";
                rdr = cmd.ExecuteReader();
                while (rdr.Read())
                {
                    chatroomList.Add(new Chatroom(rdr.GetString(1), rdr.GetString(0)));
                }

                rdr.Close();
                rdr = null;

                foreach (Chatroom chatroom in chatroomList)
                {
                    // Building a fresh command for each room keeps @roomName from being added
                    // twice to the same parameter list.
                    cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.CommandText = "SELECT u_name FROM R_U JOIN Users ON Users.u_id = R_U.u_id AND R_U.r_id = (SELECT r_id FROM Rooms WHERE r_name = @roomName)";
                    cmd.Parameters.AddWithValue("@roomName", chatroom.roomName);
                    rdr = cmd.ExecuteReader();
                    while (rdr.Read())
                    {
                        chatroom.addMember(rdr.GetString(0));
                    }

                    rdr.Close();
                }
                return chatroomList;
            }
            catch (MySqlException e)
            {
                Console.WriteLine("failure in getting chatrooms: " + e.Message);
                if (rdr != null) rdr.Close();
                return null;
            }
        }

        /// <summary>
        /// Lists each room the user belongs to through R_U. The joined u_name is always the
        /// requested user, so every Chatroom gets userName as its first constructor argument, and
        /// no members are added. An unknown user gives an empty list.
        /// </summary>
        public List<Chatroom> GetUserChatroomAccessList(string userName)
        {
            try
            {
                List<Chatroom> chatroomList = new List<Chatroom>();
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.CommandText = "SELECT r_name, u_name FROM R_U JOIN Rooms ON R_U.r_id = Rooms.r_id JOIN Users ON Users.u_id = R_U.u_id AND Users.u_name = @userName";
                cmd.Parameters.AddWithValue("@userName", userName);
                rdr = cmd.ExecuteReader();


                while (rdr.Read())
                {
                    chatroomList.Add(new Chatroom(rdr.GetString(1), rdr.GetString(0)));
                }

                rdr.Close();
                rdr = null;
                return chatroomList;

            }
            catch (MySqlException e)
            {
                Console.WriteLine("failure in getting chatroom access: " + e.Message);
                if (rdr != null) rdr.Close();
                return null;
            }
        }

        /// <summary>
        /// Returns the rooms whose Rooms.u_id belongs to owner, each built from the owner and the
        /// room name with no members filled in. It returns an empty list when the user owns none
        /// and null on failure.
        /// </summary>
        public List<Chatroom> GetChatroomsOwned(string owner)
        {
            try
            {
                List<Chatroom> chatroomList = new List<Chatroom>();
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.CommandText = "SELECT r_name, u_name FROM Rooms JOIN Users ON Rooms.u_id = Users.u_id AND Users.u_name = @userName";
                cmd.Parameters.AddWithValue("@userName", owner);
                rdr = cmd.ExecuteReader();


                while (rdr.Read())
                {
                    chatroomList.Add(new Chatroom(rdr.GetString(1), rdr.GetString(0)));
                }

                rdr.Close();
                rdr = null;
                return chatroomList;

            }
            catch (MySqlException e)
            {
                Console.WriteLine("failure in getting owned chatrooms: " + e.Message);
                if (rdr != null) rdr.Close();
                return null;
            }
        }
        /// <summary>
        /// Returns the owner name of the first matching room. It returns null both when no room has
        /// that name and when the query fails.
        /// </summary>
        public string GetOwnerOfChatroom(string roomName)
        {
            try
            {
                string result = null;

                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.CommandText = "SELECT u_name FROM Rooms JOIN Users ON Rooms.u_id = Users.u_id AND Rooms.r_name = @roomName";
                cmd.Parameters.AddWithValue("@roomName", roomName);
                rdr = cmd.ExecuteReader();
                if (rdr.Read())
                {
                    result = rdr.GetString(0);
                }

                rdr.Close();
                rdr = null;
                return result;
            }
            catch (MySqlException e)
            {
                Console.WriteLine("failure in getting owner of chatroom: " + e.Message);
                if (rdr != null) rdr.Close();
                return null;
            }
        }
    }
}

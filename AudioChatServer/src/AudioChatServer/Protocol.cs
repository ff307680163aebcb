/*
 * Holds the message type codes and fixed field widths that the handlers use to read and build UDP
 * messages. Every message these files build puts 1 (CS_SUCCESS) in byte 0, the type code in byte
 * 1, then fixed-width, zero-padded ASCII fields. Client-to-server (CS) and server-to-client (SC)
 * codes are separate numberings that overlap: 11 is CS_TOKENREQUEST but SC_USERJOIN. So a code's
 * meaning depends on the direction it travels.
 */
using System.Linq;

namespace AudioChatServer
{
    /// <summary>
    /// Abstract and holding only constants, so it is never instantiated; members are read as
    /// Protocol.X.
    /// </summary>
    public abstract class Protocol
    {
        /*  INDEX - DIRECTION - DESCRIPTION                 *
         *  0     - CLIENT->SERVER - Failure state          *
         *  1     - CLIENT->SERVER - Success state          *
         *  2     - SERVER->CLIENT - Keepalive signal       *
         *  3     - CLIENT->SERVER - User connected         *
         *  4     - CLIENT->SERVER - User register request  *
         *  5     - CLIENT->SERVER - User login request     *
         *  6     - CLIENT->SERVER - User logout request    *
         *  7     - CLIENT->SERVER - Room creation request  *
         *  8     - CLIENT->SERVER - Add member to room     *
         *  9     - CLIENT->SERVER - Remove member from room*
         *  10    - TWO-WAY CS/SC - User text message       *
         *  11    - CLIENT->SERVER - Token request          *
         *  12    - SERVER->CLIENT - Token hold             *
         *  13    - CLIENT->SERVER - Token release          *
         *  14    - TWO-WAY CS/SC - User list request       *
         *  15    - SERVER->CLIENT - Audio initialization   *
         *  16    - TWO-WAY CS/SC - Audio chunk             *
         *  17    - CLIENT->SERVER - user room join request *
         *  18    - CLIENT->SERVER - user room leave request*
         *  19    - CLIENT->SERVER - room list request      *
         *  31    - SERVER->CLIENT - room list              */

        // some constant definitions
        public const uint SIZE_USERNAME = 16;
        public const uint SIZE_PASSWORD = 16;
        /// <summary>
        /// Login and register messages carry the username at bytes 2–17 and this hash field at
        /// bytes 18–109, so a full message is 2 + 16 + 92 = 110 bytes.
        /// </summary>
        public const uint SIZE_PASSWORD_HASH = 92;
        /// <summary>
        /// Room names take 16 bytes at offset 2 in room requests, and 16-byte slots in room list
        /// replies; shorter names are padded with zero bytes.
        /// </summary>
        public const uint SIZE_ROOMNAME = 16;
        public const uint SIZE_USERTXT = 146;
        public const uint SIZE_IPTXT = 15;

        /// <summary>
        /// CS codes are the keys handlers register with addCallback. They are int constants, but
        /// they also appear in byte array initializers, which compiles because constant values in
        /// byte range convert implicitly.
        /// </summary>
        public const int CS_FAILURE = 0;
        public const int CS_SUCCESS = 1;
        public const int CS_KEEPALIVE = 2;
        public const int CS_USERCONNECT = 3;
        public const int CS_USERREGISTER = 4;
        public const int CS_USERLOGIN = 5;
        public const int CS_USERLOGOUT = 6;
        public const int CS_ROOMCREATE = 7;
        public const int CS_ADDMEMBER = 8;
        public const int CS_REMOVEMEMBER = 9;
        public const int CS_USERTXT = 10;
        public const int CS_TOKENREQUEST = 11;
        public const int CS_TOKENHOLD = 12;
        public const int CS_TOKENRELEASE = 13;
        public const int CS_USERLISTREQUEST = 14;
        public const int CS_AUDIOSETUP = 15;
        public const int CS_AUDIOCHUNK = 16;
        public const int CS_USERJOINREQUEST = 17;
        public const int CS_USERLEAVEREQUEST = 18;
        public const int CS_ROOMLISTREQUEST = 19;

        /// <summary>
        /// Handlers return these SC codes, and some also put one in byte 1 of a reply they send
        /// themselves.
        /// </summary>
        public const int SC_FAILURE = 0;
        public const int SC_SUCCESS = 1;
        public const int SC_KEEPALIVE = 2;
        public const int SC_USERCONNECT_FAIL = 3;
        public const int SC_USERCONNECT_SUCCESS = 4;
        public const int SC_USERLOGIN_FAIL = 5;
        public const int SC_USERLOGIN_SUCCESS = 6;
        public const int SC_USERLOGOUT_FAIL = 7;
        public const int SC_USERLOGOUT_SUCCESS = 8;
        public const int SC_USERREGISTER_FAIL = 9;
        public const int SC_USERREGISTER_SUCCESS = 10;
        public const int SC_USERJOIN = 11;
        public const int SC_USERLEAVE = 12;
        public const int SC_USERTXT = 13;
        /// <summary>
        /// Besides the list reply, it is sent on its own as the 3-byte message {1, 14, 1} to other
        /// users when someone logs in.
        /// </summary>
        public const int SC_USERLIST = 14;
        public const int SC_ROOMCREATE_FAIL = 15;
        public const int SC_ROOMCREATE_SUCCESS = 16;
        public const int SC_ADDMEMBER_FAIL = 17;
        public const int SC_ADDMEMBER_SUCCESS = 18;
        public const int SC_REMOVEMEMBER_FAIL = 19;
        public const int SC_REMOVEMEMBER_SUCCESS = 20;
        public const int SC_TOKENREQUEST_FAIL = 21;
        public const int SC_TOKENREQUEST_SUCCESS = 22;
        public const int SC_TOKENHOLD_FAIL = 23;
        public const int SC_TOKENHOLD_SUCCESS = 24;
        public const int SC_AUDIOBEGIN = 25;
        public const int SC_AUDIOEND = 26;
        public const int SC_USERJOINREQUEST_FAIL = 27;
        public const int SC_USERJOINREQUEST_SUCCESS = 28;
        public const int SC_USERLEAVEREQUEST_FAIL = 29;
        public const int SC_USERLEAVEREQUEST_SUCCESS = 30;
        /// <summary>
        /// Reply layout is {1, 31, count, then 16 bytes per room name}; with two rooms that is 3 +
        /// 32 = 35 bytes.
        /// </summary>
        public const int SC_ROOMLIST = 31;
    }
}

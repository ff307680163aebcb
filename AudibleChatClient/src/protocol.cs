/*
 * These are wire constants shared with the server: fixed field sizes in bytes and message codes.
 * CS_ codes travel from client to server and SC_ codes from server to client. Both lists number
 * from 0, so a code means something only together with its direction. Codes are cast to a single
 * byte when a message is built, so they must stay below 256. The class is abstract and holds only
 * constants, so it is used only through its static names.
 */
namespace AudibleChatClient
{
    abstract public class Protocol
    {
        #region Constants
        public const uint SIZE_USERNAME = 16;
        public const uint SIZE_PASSWORD = 16;
        /// <summary>
        /// This adds up to 16 + 8 + 64 + 4 = 92 bytes.
        /// </summary>
        public const uint SIZE_PASSWORD_HASH = SIZE_PASSWORD + 8 + 64 + 4;
        /// <summary>
        /// RoomSpecs sends at most this many name bytes after its two header bytes and limits
        /// typing to it.
        /// </summary>
        public const uint SIZE_ROOMNAME = 16;
        public const uint SIZE_USERTXT = 146;
        public const uint SIZE_IPTXT = 15;
        #endregion

        #region Client Messages
        /// <summary>
        /// A client code goes in the byte after the client id; RoomSpecs puts CS_ROOMCREATE at
        /// index 1.
        /// </summary>
        public const int CS_FAILURE = 0;
        public const int CS_SUCCESS = 1;
        public const int CS_KEEPALIVE = 2;
        public const int CS_USERCONNECT = 3;
        public const int CS_USERREGISTER = 4;
        public const int CS_USERLOGIN = 5;
        public const int CS_USERLOGOUT = 6;
        /// <summary>
        /// The server answers with SC_ROOMCREATE_FAIL or SC_ROOMCREATE_SUCCESS, which RoomSpecs
        /// listens for.
        /// </summary>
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
        #endregion

        #region Server Messages
        public const int SC_FAILURE = 0;
        public const int SC_SUCCESS = 1;
        public const int SC_KEEPALIVE = 2;

        /// <summary>
        /// From here on, values no longer line up with the client list. For example, 7 means
        /// SC_USERLOGOUT_FAIL when received but CS_ROOMCREATE when sent.
        /// </summary>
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
        public const int SC_USERLIST = 14;
        /// <summary>
        /// Most requests get a FAIL and SUCCESS pair, fail first, at consecutive codes.
        /// </summary>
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
        public const int SC_ROOMLIST = 31;
        #endregion
    };
}

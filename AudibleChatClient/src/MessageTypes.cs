namespace AudibleChatClient
{
    // Byte 0 of every message: the server reads only messages that start with 1.
    public enum ClientID : byte
    {
        LOCAL = 1
    }

    public enum ServiceType : byte
    {
        GET_LIST = 1
    }

    /// <summary>
    /// Byte 1 of a message. From the server: the code the listener calls back on. To the server: the
    /// request. The two directions share numbers (Protocol's SC and CS codes).
    /// </summary>
    public enum CallbackType : byte
    {
        USER_JOIN = 11,
        USER_LEAVE = 12,
        TEXT_RECEIVED = 13,
        USERLIST_RECVD = 14,
        TOKEN_REQ_FAIL = 21,
        TOKEN_REQ_SUCCESS = 22,
        TOKEN_HOLD_FAIL = 23,
        TOKEN_HOLD_SUCCESS = 24,
        AUDIO_START = 25,
        AUDIO_END = 26,
        ROOMLIST_RECVD = 31,

        TOKEN_REQ = 11,
        TOKEN_HOLD = 12,
        TOKEN_RELEASE = 13,
        ROOM_LEAVE = 18
    }

    // Byte 2 of a user list request and its reply: which list.
    public enum ListDetails : byte
    {
        ONLINE_NAMES = 1,
        CHATTER_NAMES = 2,
        ADDABLE_NAMES = 3,
        REMOVABLE_NAMES = 4
    }

    public enum ServerMessage
    {
        STATUS_POSITION = 2,
        TEXT_LIST_POSITION = 3
    }

    // Byte 2 of a text from the server: 1 for room text, else text to everyone online.
    public enum MessageStatus : byte
    {
        SUCCESS = 1
    }

    public class ClientMessage
    {
        // 19 bytes less the header leaves Protocol.SIZE_USERTXT bytes of text.
        public const uint MAX_MSG_SIZE = 165;
    }
}

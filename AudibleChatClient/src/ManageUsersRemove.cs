namespace AudibleChatClient
{
    /// <summary>
    /// For the room's owner: lists the members other than the owner (the server's list type 4) and
    /// removes those checked.
    /// </summary>
    public class ManageUsersRemove : ManageUsersAdd
    {
        public ManageUsersRemove(PrivateRoom room)
            : base(room, ListDetails.REMOVABLE_NAMES, Protocol.CS_REMOVEMEMBER, Protocol.SC_REMOVEMEMBER_SUCCESS, Protocol.SC_REMOVEMEMBER_FAIL, "Remove Members", "removed")
        {
        }
    }
}

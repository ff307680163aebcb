/*
 * Handles the speaking token and text relay for chat rooms by registering handlers with the UDP
 * server for the token hold, request and release codes and for user text. Each handler is looked
 * up from the sender's IP, acts only for logged-in users, and returns a reply code that the
 * server's receive loop sends back. A request grants the token when the room's holder field is
 * empty or the room's timer has run for 500 ms or more; hold restarts that timer; release clears
 * it. Grant and release also send audio-begin or audio-end pings to the other active members of
 * the sender's room.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Diagnostics;

namespace AudioChatServer
{
    public class InteractionManager
    {
        UdpServer _server;
        
        /// <summary>
        /// Registration has to happen once per server, because a second registration for the same
        /// code is refused by addCallback.
        /// </summary>
        public InteractionManager(UdpServer server)
        {
            _server = server;

            _server.addCallback(Protocol.CS_TOKENHOLD, onTokenHold);
            _server.addCallback(Protocol.CS_TOKENREQUEST, onTokenRequest);
            _server.addCallback(Protocol.CS_TOKENRELEASE, onTokenRelease);

            _server.addCallback(Protocol.CS_USERTXT, onUserTxt);
        }

        /// <summary>
        /// Replies success only to a logged-in user whose hasToken flag is set; everyone else gets
        /// SC_TOKENHOLD_FAIL.
        /// </summary>
        private int onTokenHold(IPAddress ip, byte[] bytes)
        {
            try
            {
                if (_server.isIpLoggedIn(ip))
                {
                    User user = _server.userWithIP(ip);
                    if (!user.hasToken)
                    {
                        return Protocol.SC_TOKENHOLD_FAIL;
                    }

                    // Restart sets the elapsed time back to zero, so a holder must keep sending
                    // holds more often than every 500 ms, or the next request from anyone treats
                    // the token as lapsed.
                    user.activeRoom.tokenTimer.Restart();

                    return Protocol.SC_TOKENHOLD_SUCCESS;
                }
                return Protocol.SC_TOKENHOLD_FAIL;
            }
            catch (Exception e)
            {
                _server.userWithIP(ip).hasToken = false;
                Console.WriteLine(e.Message);
                return Protocol.SC_TOKENHOLD_FAIL;
            }
        }

        private int onTokenRequest(IPAddress ip, byte[] bytes)
        {
            try
            {
                if (_server.isIpLoggedIn(ip))
                {
                    User user = _server.userWithIP(ip);
                    if (user.activeRoom != null)
                    {
                        // A timer at 500 ms or more counts as lapsed: the holder field is emptied
                        // and the timer is stopped at zero, so the check below grants the token.
                        if (user.activeRoom.tokenTimer.ElapsedMilliseconds >= 500)
                        {
                            user.activeRoom.userWithToken = "";
                            user.activeRoom.tokenTimer.Reset();

                        }

                        // The token is granted only when the holder field is empty; otherwise the
                        // request falls through to SC_TOKENREQUEST_FAIL.
                        if (user.activeRoom.userWithToken == "")
                        {
                            user.hasToken = true;
                            user.activeRoom.tokenTimer.Start();

                            List<byte> messageList = new List<byte>();

                            // Reply layout: marker 1, the success code, a count byte, then one
                            // fixed-width IP field per other member. With 3 active members
                            // including the requester, the count byte is 2 and the message is 3 +
                            // 2 × SIZE_IPTXT bytes long.
                            messageList.Add(1);
                            messageList.Add(Protocol.SC_TOKENREQUEST_SUCCESS);
                            messageList.Add((byte)(user.activeRoom.activeMembers.Count - 1));


                            foreach (string membername in user.activeRoom.activeMembers)
                            {
                                if (membername != user.username)
                                {
                                    IPAddress membersIP;
                                    if ((membersIP = _server.ipOfUser(membername)) != null)
                                    {
                                        byte[] IPMessage = new byte[Protocol.SIZE_IPTXT];
                                        // The IP text is copied as ASCII into a zero-filled buffer
                                        // of SIZE_IPTXT bytes; text longer than the buffer makes
                                        // CopyTo throw, and the catch returns
                                        // SC_TOKENREQUEST_FAIL.
                                        Encoding.ASCII.GetBytes(membersIP.ToString()).ToList<byte>().CopyTo(IPMessage);
                                        messageList.AddRange(IPMessage.ToList<byte>());

                                        // Each listener also gets a two-byte audio-begin ping at
                                        // the moment its address is added to the reply.
                                        byte[] holdPing = new byte[] { 1, Protocol.SC_AUDIOBEGIN };
                                        _server.sendMessage(holdPing, membersIP);
                                    }
                                }
                            }

                            // The address list goes out here as its own datagram; the SC_SUCCESS
                            // returned next is sent by the receive loop as a separate two-byte
                            // reply.
                            _server.sendMessage(messageList.ToArray(), ip);
                            return Protocol.SC_SUCCESS;
                        }
                    }
                    return Protocol.SC_TOKENREQUEST_FAIL;
                }
                return Protocol.SC_TOKENREQUEST_FAIL;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return Protocol.SC_TOKENREQUEST_FAIL;
            }
        }

        private int onTokenRelease(IPAddress ip, byte[] bytes)
        {
            try
            {
                if (_server.isIpLoggedIn(ip))
                {
                    User user = _server.userWithIP(ip);
                    if (user.hasToken)
                    {


                        // Emptying the holder field and stopping the timer at zero lets the next
                        // request be granted straight away.
                        user.activeRoom.userWithToken = "";
                        user.activeRoom.tokenTimer.Reset();


                        foreach (string membername in user.activeRoom.activeMembers)
                        {
                            if (membername != user.username)
                            {
                                IPAddress membersIP;
                                if ((membersIP = _server.ipOfUser(membername)) != null)
                                {


                                    // Every other active member whose IP is known gets a two-byte
                                    // audio-end ping.
                                    byte[] releasePing = new byte[] { 1, Protocol.SC_AUDIOEND };
                                    _server.sendMessage(releasePing, membersIP);

                                }
                            }

                        }

                        return Protocol.SC_SUCCESS;
                    }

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

        private int onUserTxt(IPAddress ip , byte[] bytes)
        {
            try
            {
                if(_server.isIpLoggedIn(ip) )
                {
                    // The copy is edited so that the caller's buffer keeps its original code byte.
                    byte[] strippedMessage = (byte[])bytes.Clone();

                    strippedMessage[1] = Protocol.SC_USERTXT;

                    // Byte 2 picks the audience: 1 sends to the active members of the sender's
                    // room, including the sender; any other value sends to every connected user
                    // that has a User entry.
                    if(bytes[2] == 1)
                    {
                        if(_server.userWithIP(ip).activeRoom != null)
                        {
                            foreach (string name  in _server.userWithIP(ip).activeRoom.activeMembers)
                            {
                                // The length argument makes sendMessage send exactly the first 149
                                // bytes of the message.
                                _server.sendMessage(strippedMessage,
                                   _server.userWithName(name).ipAddress, 149);

                            }
                        }
                        else
                        {
                            return Protocol.SC_FAILURE;
                        }
                        
                    }
                    else
                    {
                        // A null entry is a connected IP with no User behind it yet, and it is
                        // skipped.
                        foreach (User user in _server.ConnectedUsers.Values)
                        {
                            if (user != null)
                            {
                                _server.sendMessage(strippedMessage,
                                    user.ipAddress, 149);
                            }

                        }
                    }
                    
                    return Protocol.SC_SUCCESS;
                }

                Console.WriteLine("txt disperse failed because " + ip.ToString() + " is not logged in");
                return Protocol.SC_FAILURE;
            }
            catch (Exception e)
            {
                Console.WriteLine("user txt disperse failed : " + e.Message);
                return Protocol.SC_FAILURE;
            }
        }

    }

    
}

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
        
        public InteractionManager(UdpServer server)
        {
            _server = server;

            _server.addCallback(12, onTokenHold);
            _server.addCallback(11, onTokenRequest);
            _server.addCallback(13, onTokenRelease);

            _server.addCallback(10, onUserTxt);
        }

        private int onTokenHold(IPAddress ip, byte[] bytes)
        {
            try
            {
                if (_server.isIpLoggedIn(ip))
                {
                    User user = _server.userWithIP(ip);
                    if (!user.hasToken)
                    {
                        return 23;
                    }

                    user.activeRoom.tokenTimer.Restart();

                    return 24;
                }
                return 23;
            }
            catch (Exception e)
            {
                _server.userWithIP(ip).hasToken = false;
                Console.WriteLine(e.Message);
                return 23;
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
                        if (user.activeRoom.tokenTimer.ElapsedMilliseconds >= 500)
                        {
                            user.activeRoom.userWithToken = "";
                            user.activeRoom.tokenTimer.Reset();

                        }

                        if (user.activeRoom.userWithToken == "")
                        {
                            user.hasToken = true;
                            user.activeRoom.tokenTimer.Start();

                            List<byte> messageList = new List<byte>();

                            messageList.Add(1);
                            messageList.Add(22);
                            messageList.Add((byte)(user.activeRoom.activeMembers.Count - 1));


                            foreach (string membername in user.activeRoom.activeMembers)
                            {
                                if (membername != user.username)
                                {
                                    IPAddress membersIP;
                                    if ((membersIP = _server.ipOfUser(membername)) != null)
                                    {
                                        byte[] IPMessage = new byte[15];
                                        Encoding.ASCII.GetBytes(membersIP.ToString()).ToList<byte>().CopyTo(IPMessage);
                                        messageList.AddRange(IPMessage.ToList<byte>());

                                        byte[] holdPing = new byte[] { 1, 25 };
                                        _server.sendMessage(holdPing, membersIP);
                                    }
                                }
                            }

                            _server.sendMessage(messageList.ToArray(), ip);
                            return 1;
                        }
                    }
                    return 21;
                }
                return 21;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return 21;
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


                        user.activeRoom.userWithToken = "";
                        user.activeRoom.tokenTimer.Reset();


                        foreach (string membername in user.activeRoom.activeMembers)
                        {
                            if (membername != user.username)
                            {
                                IPAddress membersIP;
                                if ((membersIP = _server.ipOfUser(membername)) != null)
                                {


                                    byte[] releasePing = new byte[] { 1, 26 };
                                    _server.sendMessage(releasePing, membersIP);

                                }
                            }

                        }

                        return 1;
                    }

                    return 0;
                }

                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return 0;
            }
        }

        private int onUserTxt(IPAddress ip , byte[] bytes)
        {
            try
            {
                if(_server.isIpLoggedIn(ip) )
                {
                    byte[] strippedMessage = new byte[149];

                    strippedMessage = (byte[])bytes.Clone();

                    strippedMessage[1] = 13;

                    if(bytes[2] == 1)
                    {
                        if(_server.userWithIP(ip).activeRoom != null)
                        {
                            foreach (string name  in _server.userWithIP(ip).activeRoom.activeMembers)
                            {
                                _server.sendMessage(strippedMessage,
                                   _server.userWithName(name).ipAddress, 149);

                            }
                        }
                        else
                        {
                            return 0;
                        }
                        
                    }
                    else
                    {
                        foreach (User user in _server.ConnectedUsers.Values)
                        {
                            if (user != null)
                            {
                                _server.sendMessage(strippedMessage,
                                    user.ipAddress, 149);
                            }

                        }
                    }
                    
                    return 1;
                }

                Console.WriteLine("txt disperse failed because " + ip.ToString() + " is not logged in");
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("user txt disperse failed : " + e.Message);
                return 0;
            }
        }

    }

    
}

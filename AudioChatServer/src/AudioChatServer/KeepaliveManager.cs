/*
 * Watches connected clients for keep-alives, one background thread per IP address, and drops any
 * client that stays silent too long. keepNewUser starts the thread and records the IP in a shared
 * dictionary. sustainUser marks the IP as having sent a keep-alive, and forgetUser marks it for
 * release. Each thread polls its own dictionary entry every 10 ms: it answers a pending keep-alive
 * and restarts its timeout, or ends itself on release or timeout. The server's disconnect, log and
 * form update are called from these threads rather than from the caller's.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Net;

namespace AudioChatServer
{
    public class KeepaliveManager
    {
        /// <summary>
        /// Holds only the most recently started thread; earlier threads keep running on their own
        /// and are not reachable through this field.
        /// </summary>
        private Thread _keepAliveThread;
        /// <summary>
        /// Per-IP state read by each client's thread: 2 means a keep-alive or new connection
        /// arrived and must be answered, 1 means the server's keep-alive is out and an answer is
        /// awaited, 6 means the user is to be released. A missing key means no thread is watching
        /// that IP.
        /// </summary>
        private ConcurrentDictionary<IPAddress, int> _keepAliveClients;
        private Stopwatch _keepAliveTimer;
        private UdpServer _server;

        public KeepaliveManager(UdpServer server)
        {
            _keepAliveClients = new ConcurrentDictionary<IPAddress, int>();
            _server = server;
            _keepAliveTimer = new Stopwatch();
        }

        /// <summary>
        /// Runs on the thread started by keepNewUser, with the IP as its argument, until release or
        /// timeout. After answering, it sleeps 3 s with its stopwatch stopped and restarts the
        /// stopwatch on the next pass. So a client has about 18 s from the keep-alive being sent (3
        /// s pause plus 15 s) to answer with a new state 2.
        /// </summary>
        private void keepAliveCallback(Object clientIp)
        {
            Stopwatch keepAliveTimer = new Stopwatch();
            bool run = true;
            while (run)
            {
                if (keepAliveTimer.IsRunning)
                {
                    // client has not answered in time
                    if (keepAliveTimer.Elapsed.Seconds >= 15)
                    {
                        // Timeout is checked before the state, so it wins over an answer arriving
                        // at the same moment; after the entry is removed, sustainUser for this IP
                        // returns false until keepNewUser starts a new thread.
                        _server.disconnectUser((IPAddress)clientIp);
                        _keepAliveClients.TryRemove((IPAddress)clientIp, out _);
                        keepAliveTimer.Reset();
                        _server.log("client " + (IPAddress)clientIp + " has timed out");
                        _server.formUpdate.Invoke();
                        run = false;
                    }
                    // if received keepalive, answer it and wait for the next one
                    else if (_keepAliveClients.Keys.Contains((IPAddress)clientIp))
                    {
                        if (_keepAliveClients[(System.Net.IPAddress)clientIp] == 2)
                        {
                            System.Console.WriteLine("Keep-alive received from client " + (System.Net.IPAddress)clientIp);
                            byte[] tempMessage = new byte[2] { 0x01, Protocol.SC_KEEPALIVE };
                            // marked as waiting before the keep-alive goes out, so that a quick answer is not overwritten
                            _keepAliveClients[(System.Net.IPAddress)clientIp] = 1;
                            _server.sendMessage(tempMessage, (IPAddress)clientIp, -1);
                            System.Console.WriteLine("sent keepalive to " + (clientIp as IPAddress).ToString());
                            // Reset stops the stopwatch, so the else branch restarts it after the
                            // sleep and the client gets a fresh 15 s window.
                            keepAliveTimer.Reset();
                            Thread.Sleep(3*1000);
                        }
                        else if (_keepAliveClients[(System.Net.IPAddress)clientIp] == 6)
                        {
                            // Release ends the thread without calling disconnectUser, unlike the
                            // timeout path.
                            _keepAliveClients.TryRemove((IPAddress)clientIp, out _);
                            keepAliveTimer.Reset();
                            System.Console.WriteLine("   removing user " + (clientIp as IPAddress).ToString());
                            _server.log("client " + (IPAddress)clientIp + " has logged out");
                            _server.formUpdate.Invoke();
                            run = false;
                        }
                    }
                }
                // start stopwatch
                else
                {
                    keepAliveTimer.Restart();
                }
                // poll, rather than spin a core for each client while waiting for its answer
                Thread.Sleep(10);
            }

        }

        /// <summary>
        /// Only sets state 6; the IP's thread removes the entry on its next poll, which can be up
        /// to 3 s later if it is in its post-answer sleep. Returns false when no thread watches the
        /// IP.
        /// </summary>
        public bool forgetUser(IPAddress ip)
        {
            try
            {
                if (_keepAliveClients.Keys.Contains(ip))
                {
                    System.Console.WriteLine("   forgot user " + ip.ToString());
                    _keepAliveClients[ip] = 6;
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("KeepaliveManager.forgetUser() failed: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns true both when a thread is started and when an existing one is reused; false
        /// only when an exception is caught.
        /// </summary>
        public bool keepNewUser(IPAddress ip)
        {
            try
            {
                if (!_keepAliveClients.Keys.Contains(ip))
                {
                    // start the thread to keep this user alive
                    _keepAliveThread = new Thread(new ParameterizedThreadStart(keepAliveCallback));
                    _keepAliveThread.Name = "Keep Alive Thread: " + ip.ToString();
                    _keepAliveThread.IsBackground = true;
                    _keepAliveThread.Start(ip);
                    // The entry is added after Start. The thread's first pass only starts its
                    // stopwatch, and later passes treat a missing key as no news until 15 s pass.
                    _keepAliveClients.TryAdd(ip, 2);
                    _server.log("Keeping new IP: " + ip.ToString());
                    _server.formUpdate.Invoke();
                    return true;
                }
                // the thread of the connection this one replaces has not seen its end yet: it keeps this one alive
                _keepAliveClients[ip] = 2;
                return true;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("KeepaliveManager.keepNewUser() failed: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Setting state 2 makes the IP's thread answer on its next pass and restart its timeout.
        /// Returns false for an IP with no entry, for example one that has already timed out.
        /// </summary>
        public bool sustainUser(IPAddress ip)
        {
            try
            {
                if (_keepAliveClients.Keys.Contains(ip))
                {
                    _keepAliveClients[ip] = 2;
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("KeepaliveManager.sustainUser() failed: " + e.Message);
                return false;
            }
        }
    }
}

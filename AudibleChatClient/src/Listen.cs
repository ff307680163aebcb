/*
 * Owns the client's UDP link to the server and fans incoming messages out by their code byte. The
 * constructor binds the socket and starts two background threads. The receive thread reads
 * datagrams, answers keep-alives itself and queues everything else. The dispatch thread drains
 * that queue and calls every callback registered for the message's second byte. Callbacks can be
 * added and removed from any thread; close stops both threads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace AudibleChatClient
{
    /// <summary>
    /// Static holder through which every window reaches the one active Listen.
    /// </summary>
    public static class connect
    {
        // The connection to the server, made by the login window.
        public static Listen listener;
    }

    /// <summary>
    /// The client's one UDP socket, on the client port at the address that reaches the server. Messages
    /// from the server go to every callback registered for their code, on a thread of the listener's
    /// own; keep-alives are answered on the receiving thread, so a callback that waits does not get
    /// the client dropped.
    /// </summary>
    public class Listen
    {
        /// <summary>
        /// Handler for one message code, given the whole datagram; dispatch ignores the value it
        /// returns.
        /// </summary>
        public delegate int messageReceiveCallback(byte[] bytes);

        public const int CLIENT_PORT = 4321;
        public const int SERVER_PORT = 3210;

        private UdpClient socket;
        private IPEndPoint serverEndPoint;
        /// <summary>
        /// Message code to handlers; every read and write takes a lock on this dictionary, because
        /// the UI and dispatch threads both use it.
        /// </summary>
        private Dictionary<int, List<messageReceiveCallback>> callbacks;
        /// <summary>
        /// Hand-off queue from the receive thread to the dispatch thread.
        /// </summary>
        private BlockingCollection<byte[]> received;

        public Listen(IPAddress server)
        {
            serverEndPoint = new IPEndPoint(server, SERVER_PORT);
            callbacks = new Dictionary<int, List<messageReceiveCallback>>();
            received = new BlockingCollection<byte[]>();

            IPAddress local;
            // Connecting a UDP socket sends nothing but makes the system pick the local address on
            // the route to the server, which is then read back.
            using (Socket probe = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                probe.Connect(serverEndPoint);
                local = ((IPEndPoint)probe.LocalEndPoint).Address;
            }
            // Throws SocketException if CLIENT_PORT is already bound, so only one Listen can be
            // open at a time.
            socket = new UdpClient(new IPEndPoint(local, CLIENT_PORT));

            // Both threads are background threads, so they never keep the process alive after the
            // last window closes.
            Thread receiver = new Thread(receive);
            receiver.Name = "Listen receive";
            receiver.IsBackground = true;
            receiver.Start();

            Thread dispatcher = new Thread(dispatch);
            dispatcher.Name = "Listen dispatch";
            dispatcher.IsBackground = true;
            dispatcher.Start();
        }

        public IPAddress server { get { return serverEndPoint.Address; } }

        /// <summary>
        /// Duplicates are allowed: a callback added twice runs twice for each message.
        /// </summary>
        public void addCallback(int code, messageReceiveCallback callback)
        {
            lock (callbacks)
            {
                if (!callbacks.ContainsKey(code))
                {
                    callbacks[code] = new List<messageReceiveCallback>();
                }
                callbacks[code].Add(callback);
            }
        }

        /// <summary>
        /// List.Remove drops only the first matching entry; an emptied list stays in the
        /// dictionary.
        /// </summary>
        public void removeCallback(int code, messageReceiveCallback callback)
        {
            lock (callbacks)
            {
                if (callbacks.ContainsKey(code))
                {
                    callbacks[code].Remove(callback);
                }
            }
        }

        /// <summary>
        /// Errors are logged and swallowed, so callers on the UI or receive thread never see a send
        /// failure.
        /// </summary>
        public void sendMessage(byte[] message)
        {
            try
            {
                socket.Send(message, message.Length, serverEndPoint);
            }
            catch (Exception e)
            {
                Console.WriteLine("Listen.sendMessage() failed: " + e.Message);
            }
        }

        /// <summary>
        /// Closing the socket makes the blocking Receive throw, which ends the receive loop.
        /// CompleteAdding lets dispatch finish the queued messages and then return.
        /// </summary>
        public void close()
        {
            socket.Close();
            received.CompleteAdding();
        }

        private void receive()
        {
            try
            {
                while (true)
                {
                    IPEndPoint from = null;
                    byte[] bytes = socket.Receive(ref from);
                    // Datagrams shorter than two bytes or not tagged ClientID.LOCAL are dropped.
                    if (bytes.Length < 2 || bytes[0] != (byte)ClientID.LOCAL) continue;

                    if (bytes[1] == Protocol.SC_KEEPALIVE)
                    {
                        sendMessage(new byte[] { (byte)ClientID.LOCAL, Protocol.CS_KEEPALIVE });
                    }
                    else
                    {
                        received.Add(bytes);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Listen stopped: " + e.Message);
            }
        }

        private void dispatch()
        {
            // Blocks until a message is queued, and ends once close has called CompleteAdding and
            // the queue is empty.
            foreach (byte[] bytes in received.GetConsumingEnumerable())
            {
                messageReceiveCallback[] waiting;
                lock (callbacks)
                {
                    if (!callbacks.ContainsKey(bytes[1])) continue;
                    // The handlers are copied so the lock is released before any of them runs. A
                    // handler that marshals to the UI thread, where addCallback may be waiting on
                    // the lock, would otherwise deadlock.
                    waiting = callbacks[bytes[1]].ToArray();
                }
                foreach (messageReceiveCallback callback in waiting)
                {
                    try
                    {
                        // Each handler's exception is caught and logged on its own, so the other
                        // handlers still run and the dispatch thread survives.
                        callback(bytes);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("callback for code " + bytes[1] + " failed: " + e.Message);
                    }
                }
            }
        }
    }
}

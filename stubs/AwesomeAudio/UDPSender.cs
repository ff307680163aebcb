// Stand-in for the AwesomeAudio library and the microphone, neither of which is in this repository:
// while started, it sends frames of silence (20 ms of 8 kHz, 16-bit mono) from a stand-in microphone
// over UDP to each address given, on the fixed audio port.
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace AwesomeAudio
{
    public class UDPSender
    {
        public const int AUDIO_PORT = 4322;
        private const int FRAME_BYTES = 320;
        private const int FRAME_MILLISECONDS = 20;

        private Thread sendThread;
        private volatile bool sending;

        public void StartMicrophoneSend(string[] addresses)
        {
            StopMicrophoneSend();
            sending = true;
            sendThread = new Thread(() => send(addresses));
            sendThread.IsBackground = true;
            sendThread.Start();
        }

        public void StopMicrophoneSend()
        {
            sending = false;
            if (sendThread != null)
            {
                sendThread.Join();
                sendThread = null;
            }
        }

        private void send(string[] addresses)
        {
            byte[] frame = new byte[FRAME_BYTES];
            using (UdpClient socket = new UdpClient())
            {
                while (sending)
                {
                    foreach (string address in addresses)
                    {
                        socket.Send(frame, frame.Length, new IPEndPoint(IPAddress.Parse(address), AUDIO_PORT));
                    }
                    Thread.Sleep(FRAME_MILLISECONDS);
                }
            }
        }
    }
}

/*
 * Starts the Windows Forms server by enabling visual styles and GDI+ text rendering, then running
 * MainForm until it closes.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;
using DataBaseTest;

namespace AudioChatServer
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}

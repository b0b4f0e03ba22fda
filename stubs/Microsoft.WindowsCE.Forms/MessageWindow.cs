// Stand-in for Microsoft.WindowsCE.Forms (Message and MessageWindow), which only the .NET Compact
// Framework has. The window is a real hidden window; a Windows Forms timer on the creating thread
// takes the messages that the GPSIO stand-in posted for it and hands each one to WndProc.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.WindowsCE.Forms
{
    public struct Message
    {
        private int m_nMsg;
        private IntPtr m_nWParam;
        private IntPtr m_nLParam;

        public Message(int nMsg, IntPtr nWParam, IntPtr nLParam)
        {
            m_nMsg = nMsg;
            m_nWParam = nWParam;
            m_nLParam = nLParam;
        }

        public int Msg
        {
            get { return m_nMsg; }
        }

        public IntPtr WParam
        {
            get { return m_nWParam; }
        }

        public IntPtr LParam
        {
            get { return m_nLParam; }
        }
    }

    public class MessageWindow
    {
        [DllImport("GPSIO.dll")]
        private static extern int PeekPostedMessage(IntPtr hWnd, out uint nMsg, out IntPtr nWParam, out IntPtr nLParam);

        private System.Windows.Forms.Control m_cWindow = new System.Windows.Forms.Control();
        private System.Windows.Forms.Timer m_cTimer = new System.Windows.Forms.Timer();

        public MessageWindow()
        {
            m_cWindow.Visible = false;
            m_cTimer.Interval = 50;
            m_cTimer.Tick += new EventHandler(m_cTimer_Tick);
            m_cTimer.Start();
        }

        public IntPtr Hwnd
        {
            get { return m_cWindow.Handle; }
        }

        protected virtual void WndProc(ref Message msg)
        {
        }

        private void m_cTimer_Tick(object sender, EventArgs e)
        {
            uint nMsg;
            IntPtr nWParam;
            IntPtr nLParam;
            while (PeekPostedMessage(Hwnd, out nMsg, out nWParam, out nLParam) != 0)
            {
                Message msg = new Message((int)nMsg, nWParam, nLParam);
                WndProc(ref msg);
            }
        }
    }
}

using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace jReminder
{
    /// <summary>
    /// The taskbar's edge, read from the Windows shell, and the primary screen's work area.
    /// </summary>
    public class AppBarInfo
    {
        private const int ABM_GETTASKBARPOS = 0x00000005;

        public enum ScreenEdge
        {
            Left = 0,
            Top = 1,
            Right = 2,
            Bottom = 3
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct APPBARDATA
        {
            public int cbSize;
            public IntPtr hWnd;
            public int uCallbackMessage;
            public int uEdge;
            public RECT rc;
            public IntPtr lParam;
        }

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("shell32.dll", EntryPoint = "SHAppBarMessage")]
        private static extern IntPtr SHAppBarMessage(int dwMessage, ref APPBARDATA pData);

        /// <summary>
        /// The edge that the last successful GetSystemTaskBarPosition read.
        /// </summary>
        public ScreenEdge Edge { get; private set; }

        /// <summary>
        /// The primary screen's working area, in device pixels.
        /// </summary>
        public Rectangle WorkArea
        {
            get { return Screen.PrimaryScreen.WorkingArea; }
        }

        /// <summary>
        /// False when the taskbar window can't be found or the shell can't give its position.
        /// </summary>
        public bool GetSystemTaskBarPosition()
        {
            APPBARDATA appBarData = new APPBARDATA();
            appBarData.cbSize = Marshal.SizeOf(typeof(APPBARDATA));
            appBarData.hWnd = FindWindow("Shell_TrayWnd", null);
            if (appBarData.hWnd == IntPtr.Zero)
            {
                return false;
            }
            if (SHAppBarMessage(ABM_GETTASKBARPOS, ref appBarData) == IntPtr.Zero)
            {
                return false;
            }
            Edge = (ScreenEdge)appBarData.uEdge;
            return true;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}

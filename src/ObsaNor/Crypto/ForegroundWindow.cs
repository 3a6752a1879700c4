/*
 * Wraps a window handle as an IWin32Window owner; an instance with a zero handle resolves to the
 * current foreground window on each read of Handle.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ObsaNor.Crypto
{
    public class ForegroundWindow : IWin32Window
    {
        private IntPtr hWnd;
        static private ForegroundWindow _currentWindow;
        public ForegroundWindow(IntPtr handle)
        {
            hWnd = handle;
        }
        public ForegroundWindow()
        {
            hWnd = IntPtr.Zero;
        }
        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();
        /// <summary>
        /// Lazily creates one shared zero-handle instance, so every caller gets the same object,
        /// which tracks whichever window is in the foreground when Handle is read.
        /// </summary>
        public static ForegroundWindow CurrentWindow
        {
            get
            {
                if (_currentWindow == null)
                {
                    _currentWindow = new ForegroundWindow();
                }
                return _currentWindow;
            }
        }
        public IntPtr Handle
        {
            get
            {
                if (hWnd == IntPtr.Zero)
                {
                    return GetForegroundWindow();
                }
                return hWnd;
            }
        }
    }
}

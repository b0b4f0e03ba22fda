/*
 * Wraps the native GPSIO.dll so the managed app can read and change GPS, COM port, sensor, widget
 * and display settings, and receive notifications from the native side. Most static properties and
 * helpers pass straight through to a native getter or setter, with no caching in managed code.
 * String results are copied into one shared 256-byte static buffer by the native call, then turned
 * into a String by reading bytes up to the first zero. An instance is a MessageWindow: Start hands
 * its handle to the native code, which posts a message that WndProc turns into a GPSUpdated event
 * or a MainForm.ExternalCommand call. The INI helpers read and write Speedometer.ini in the
 * calling assembly's folder.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.WindowsCE.Forms;
using System.Drawing;

namespace SpeedOMeter
{
    public class GPSWrapper : Microsoft.WindowsCE.Forms.MessageWindow
    {
        /// <summary>
        /// Form that receives command codes from WndProc; it may be null, and WndProc checks for
        /// that before forwarding.
        /// </summary>
        protected MainForm m_cMainForm;

        [DllImport("GPSIO.dll")]
        protected static extern int GetComPortSpeed();

        [DllImport("GPSIO.dll")]
        protected static extern void SetComPortSpeed(int nBaudRate);

        /// <summary>
        /// Gives the window message number the native side posts; WndProc compares every incoming
        /// message against it.
        /// </summary>
        [DllImport("GPSIO.dll")]
        protected static extern UInt32 GetWndMessageID();

        /// <summary>
        /// Receives this window's handle so the native side knows where to post its messages;
        /// StopCallBack takes no handle and undoes it.
        /// </summary>
        [DllImport("GPSIO.dll")]
        protected static extern void StartCallBack(IntPtr nHWND);

        [DllImport("GPSIO.dll")]
        protected static extern void StopCallBack();

        /// <summary>
        /// Buffer-filling imports take the buffer and its length; the wrappers below ignore the int
        /// they return and read the buffer up to its first zero byte.
        /// </summary>
        [DllImport("GPSIO.dll")]
        protected static extern int GetComPortName(Byte[] chBuffer, int nBufLeng);

        [DllImport("GPSIO.dll")]
        protected static extern void SetComPortName(String strComPort);

        [DllImport("GPSIO.dll")]
        protected static extern int GetSensorsCount();

        [DllImport("GPSIO.dll")]
        protected static extern int GetSensorName(int nIndex, Byte[] chBuffer, int nBufLeng);

        [DllImport("GPSIO.dll")]
        protected static extern int GetSensorValue(int nIndex, Byte[] chBuffer, int nBufLeng);

        [DllImport("GPSIO.dll")]
        protected static extern void ResetSensorValue(int nIndex);

        [DllImport("GPSIO.dll")]
        protected static extern bool IsAlwaysTurnOn();

        [DllImport("GPSIO.dll")]
        protected static extern void SetAlwaysTurnOn(bool bValue);

        [DllImport("GPSIO.dll")]
        protected static extern bool IsSensorSaveable(int nIndex);

        [DllImport("GPSIO.dll")]
        protected static extern int GetSensorRegistryString(int nIndex, Byte[] chBuffer, int nBufLeng);

        [DllImport("GPSIO.dll")]
        protected static extern void SetSensorRegistryString(int nIndex, String strRegistry);

        [DllImport("GPSIO.dll")]
        protected static extern int GetWidgetsCount();

        [DllImport("GPSIO.dll")]
        protected static extern int GetWidgetName(int nIndex, Byte[] chBuffer, int nBufLeng);

        [DllImport("GPSIO.dll")]
        protected static extern IntPtr GetRenderWindow();

        [DllImport("GPSIO.dll")]
        protected static extern void SetRenderWindow(IntPtr hWnd);

        [DllImport("GPSIO.dll")]
        protected static extern int GetCurRenderWidget();

        [DllImport("GPSIO.dll")]
        protected static extern void SetCurRenderWidget(int nIndex);

        [DllImport("GPSIO.dll")]
        protected static extern bool GetInvertVert();

        [DllImport("GPSIO.dll")]
        protected static extern void SetInvertVert(bool bValue);

        [DllImport("GPSIO.dll")]
        protected static extern bool GetInvertHorz();

        [DllImport("GPSIO.dll")]
        protected static extern void SetInvertHorz(bool bValue);

        [DllImport("GPSIO.dll")]
        protected static extern bool GetInvertColor();

        [DllImport("GPSIO.dll")]
        protected static extern void SetInvertColor(bool bValue);

        [DllImport("GPSIO.dll")]
        protected static extern bool GetInvertOrient();

        [DllImport("GPSIO.dll")]
        protected static extern void SetInvertOrient(bool bValue);

        [DllImport("GPSIO.dll")]
        protected static extern bool IsUseGPSAPI();

        [DllImport("GPSIO.dll")]
        protected static extern void SetUseGPSAPI(bool bUse);

        [DllImport("GPSIO.dll")]
        protected static extern void SetIniFileValue(String strSectName, String strParamName,
            String strValue, String strFileName);

        [DllImport("GPSIO.dll")]
        protected static extern int GetIniFileValue(Byte[] chBuffer, int nBufLeng, String strSectName, 
            String strParamName, String strFileName);

        /// <summary>
        /// These input forwarders are public so forms can pass clicks and mouse moves, with window
        /// handle and coordinates, to the native renderer.
        /// </summary>
        [DllImport("GPSIO.dll")]
        public static extern void OnClick(IntPtr hWnd, int nX, int nY);

        [DllImport("GPSIO.dll")]
        public static extern void OnDoubleClick();

        [DllImport("GPSIO.dll")]
        public static extern void OnMouseMove(IntPtr hWnd, int nX, int nY);

        [DllImport("GPSIO.dll")]
        public static extern void OnMouseDown(IntPtr hWnd, int nX, int nY);

        [DllImport("GPSIO.dll")]
        public static extern void OnMouseUp(IntPtr hWnd, int nX, int nY);

        [DllImport("GPSIO.dll")]
        public static extern bool IsRussianLocale();

        /// <summary>
        /// Each get and set calls into the DLL, so a read always reflects the native state at that
        /// moment.
        /// </summary>
        public static bool UseGPSAPI
        {
            get { return IsUseGPSAPI(); }
            set { SetUseGPSAPI(value); }
        }

        public static int BaudRate
        {
            get { return GetComPortSpeed(); }
            set { SetComPortSpeed(value); }
        }

        public static bool InvertOrient
        {
            get { return GetInvertOrient(); }
            set { SetInvertOrient(value); }
        }

        public static bool InvertVert
        {
            get { return GetInvertVert(); }
            set { SetInvertVert(value); }
        }

        public static bool InvertHorz
        {
            get { return GetInvertHorz(); }
            set { SetInvertHorz(value); }
        }

        public static bool InvertColors
        {
            get { return GetInvertColor(); }
            set { SetInvertColor(value); }
        }

        /// <summary>
        /// Static, so handlers attached through any instance see updates from every wrapper window;
        /// it is raised with null event args.
        /// </summary>
        public static event EventHandler GPSUpdated;

        public static int CurrentWidget
        {
            get { return GetCurRenderWidget(); }
            set { SetCurRenderWidget(value); }
        }

        public static IntPtr RenderWindow
        {
            get { return GetRenderWindow(); }
            set { SetRenderWindow(value); }
        }

        public static bool AlwaysTurnOn
        {
            get { return IsAlwaysTurnOn(); }
            set { SetAlwaysTurnOn(value); }
        }

        public static String ComPortName
        {
            get
            {
                // GetLength(0) is 256, the size of the shared buffer.
                GetComPortName(m_chBuffer, m_chBuffer.GetLength(0));

                String str = "";

                unsafe
                {
                    fixed (Byte* ptr = m_chBuffer)
                    {
                        // new String(sbyte*) stops at the first zero byte and decodes the bytes
                        // with the default ANSI code page.
                        str = new String((sbyte*)ptr);
                    }
                }

                return str;
            }
            set
            {
                SetComPortName(value);
            }
        }

        public static int WidgetsCount
        {
            get { return GetWidgetsCount(); }
        }

        public static int SensorsCount
        {
            get { return GetSensorsCount(); }
        }

        protected override void WndProc(ref Message msg)
        {
            if (msg.Msg == GetWndMessageID())
            {
                int nCode = (int)msg.LParam;
                int nWParam = (int)msg.WParam;
                // Both parameters zero means a GPS update: for example LParam 0 and WParam 0
                // raises GPSUpdated; nothing is raised when no handler is attached.
                if (nCode == 0 && nWParam == 0 && GPSUpdated != null)
                {
                    GPSUpdated(this, null);
                    // A full collection is forced after every update notification, so update
                    // handling includes its cost.
                    System.GC.Collect();
                }
                // A nonzero LParam with zero WParam is a command: LParam 5, WParam 0 calls
                // ExternalCommand(5); any message with nonzero WParam triggers neither branch.
                if (nCode != 0 && nWParam == 0 && m_cMainForm != null)
                {
                    m_cMainForm.ExternalCommand(nCode);
                }
            }
            // Every message, including the native one, is still passed on to the base handler.
            base.WndProc(ref msg);
        }

        public bool Start()
        {
            // Hwnd is this MessageWindow's own handle; until Start runs, no native messages
            // arrive. Both Start and Stop return true whatever the native call does.
            StartCallBack(Hwnd);
            return true;
        }

        public bool Stop()
        {
            StopCallBack();
            return true;
        }

        /// <summary>
        /// The index is passed to the DLL unchecked; valid indexes are presumably 0 to SensorsCount
        /// - 1, and any range handling is left to the native side.
        /// </summary>
        public static String GetSensorNameAt(int nIndex)
        {
            String str = "";

            GetSensorName(nIndex, m_chBuffer, m_chBuffer.GetLength(0));

            unsafe
            {
                fixed (Byte* ptr = m_chBuffer)
                {
                    str = new String((sbyte*)ptr);
                }
            }

            return str;
        }

        public static String GetSensorValueAt(int nIndex)
        {
            String str = "";

            GetSensorValue(nIndex, m_chBuffer, m_chBuffer.GetLength(0));

            unsafe
            {
                fixed (Byte* ptr = m_chBuffer)
                {
                    str = new String((sbyte*)ptr);
                }
            }

            return str;
        }

        public static void ResetSensor(int nIndex)
        {
            ResetSensorValue(nIndex);
        }

        public static bool IsSensorCanSave(int nIndex)
        {
            return IsSensorSaveable(nIndex);
        }

        /// <summary>
        /// Reads a sensor's registry string; SetSensorValue below writes the same native string, so
        /// the two form a save and restore pair.
        /// </summary>
        public static String GetSensorString(int nIndex)
        {
            String str = "";

            GetSensorRegistryString(nIndex, m_chBuffer, m_chBuffer.GetLength(0));

            unsafe
            {
                fixed (Byte* ptr = m_chBuffer)
                {
                    str = new String((sbyte*)ptr);
                }
            }

            return str;
        }

        public static void SetSensorValue(int nIndex, String strValue)
        {
            SetSensorRegistryString(nIndex, strValue);
        }

        public static String GetWidgetNameAt(int nIndex)
        {
            GetWidgetName(nIndex, m_chBuffer, m_chBuffer.GetLength(0));

            String str = "";

            unsafe
            {
                fixed (Byte* ptr = m_chBuffer)
                {
                    str = new String((sbyte*)ptr);
                }
            }

            return str;
        }

        /// <summary>
        /// Returns strDefValue whenever the native call leaves an empty string, so a key that
        /// exists with an empty value also yields the default.
        /// </summary>
        public static String GetPrivateProfileString(String strSectName, 
            String strParamName, String strDefValue)
        {
            String strValue = "";

            // GetCallingAssembly is the assembly of the method that called this helper, so the INI
            // file sits beside that module.
            String strFileName = System.Reflection.Assembly.GetCallingAssembly().ManifestModule.FullyQualifiedName;

            int nIndex = strFileName.LastIndexOf('\\');

            if (nIndex != -1)
            {
                // Keeps the path up to and including the last backslash, then appends
                // "\\Speedometer.ini": "\\App\\x.exe" becomes "\\App\\\\Speedometer.ini".
                strFileName = strFileName.Substring(0, nIndex + 1) + "\\Speedometer.ini";
            }
            else
            {
                // With no backslash in the module path, a bare file name is passed to the native
                // call.
                strFileName = "Speedometer.ini";
            }

            GetIniFileValue(m_chBuffer, m_chBuffer.GetLength(0), strSectName, strParamName, strFileName);

            unsafe
            {
                fixed (Byte* ptr = m_chBuffer)
                {
                    strValue = new String((sbyte*)ptr);
                }
            }

            if (strValue.Length == 0)
            {
                strValue = strDefValue;
            }

            return strValue;
        }

        /// <summary>
        /// Builds the file path with the same steps as GetPrivateProfileString, so a write and a
        /// read from the same assembly target one file.
        /// </summary>
        public static void WritePrivateProfileString(String strSectName, String strParamName,
            String strValue)
        {
            String strFileName = System.Reflection.Assembly.GetCallingAssembly().ManifestModule.FullyQualifiedName;

            int nIndex = strFileName.LastIndexOf('\\');

            if (nIndex != -1)
            {
                strFileName = strFileName.Substring(0, nIndex + 1) + "\\Speedometer.ini";
            }
            else
            {
                strFileName = "Speedometer.ini";
            }

            SetIniFileValue(strSectName, strParamName, strValue, strFileName);
        }

        private List<Bitmap> m_cArImages = new List<Bitmap>();

        /// <summary>
        /// Only stores the form; the native callback is not started until Start is called.
        /// </summary>
        public GPSWrapper(MainForm cMainForm)
        {
            m_cMainForm = cMainForm;
        }

        /// <summary>
        /// Static and shared by every string getter, so each result must be copied into a String
        /// before the next native call overwrites it, and these calls must not overlap.
        /// </summary>
        protected static Byte[] m_chBuffer = new Byte[256];
    }
}

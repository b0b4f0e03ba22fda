/*
 * Base class for the xUnit tests of the Windows Forms app. Each test gets a temporary folder as
 * its current directory, an empty NMEA file named in GPSIO_API_DEVICE, and LANG set to English;
 * Dispose closes the open forms and removes the folder. Tests append checksummed NMEA sentences to
 * that file and pump the message loop until the sensor table shows the expected value. Reflection
 * helpers reach private fields and methods such as designer controls, and a timer answers modal
 * dialogs while the call that opened them is still blocking. Parallel test runs are disabled
 * because the current directory and environment variables are shared by the whole process.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SpeedOMeter.Tests
{
    /// <summary>
    /// Each test runs in a fresh folder (Speedometer.ini, the NMEA source, the Pocket Outlook
    /// store) with the English locale unless it says otherwise.
    /// </summary>
    public abstract class Harness : IDisposable
    {
        protected readonly string Dir;
        protected readonly string Nmea;
        /// <summary>
        /// The field initializer runs before the constructor changes the directory, so this holds
        /// the directory that Dispose restores.
        /// </summary>
        private readonly string m_strOldDir = Directory.GetCurrentDirectory();

        protected Harness()
        {
            // The GUID in "N" format is 32 hex digits with no dashes, which gives each test its
            // own folder.
            Dir = Path.Combine(Path.GetTempPath(), "speedometer-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            Directory.SetCurrentDirectory(Dir);
            Nmea = Path.Combine(Dir, "gps.nmea");
            // The file is created empty so it exists before the first Feed appends to it.
            File.WriteAllText(Nmea, "");
            // In POSIX locale lookup LC_ALL and LC_MESSAGES override LANG, so they are cleared to
            // let LANG decide. POCKETOUTLOOK_DIR is cleared so the Pocket Outlook store falls back
            // to the current directory, which is the test folder.
            foreach (string strName in new string[] { "LC_ALL", "LC_MESSAGES", "POCKETOUTLOOK_DIR" })
                Environment.SetEnvironmentVariable(strName, null);
            Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
            Environment.SetEnvironmentVariable("GPSIO_API_DEVICE", Nmea);
        }

        public void Dispose()
        {
            // Iterates over a copy, since closing a form removes it from Application.OpenForms
            // while the loop runs.
            foreach (Form cForm in new ArrayList(Application.OpenForms))
                cForm.Close();
            // The working directory is moved out of the folder before the folder and its files are
            // deleted.
            Directory.SetCurrentDirectory(m_strOldDir);
            Directory.Delete(Dir, true);
        }

        protected static string Sentence(string strBody)
        {
            // The NMEA checksum is the XOR of every character between "$" and "*", written as two
            // uppercase hex digits. For example, the body "A" (0x41) gives "$A*41\r\n".
            int nSum = 0;
            foreach (char c in strBody)
                nSum ^= c;
            return "$" + strBody + "*" + nSum.ToString("X2") + "\r\n";
        }

        /// <summary>
        /// A valid fix (RMC and GGA) as a receiver sends it; speed in knots.
        /// </summary>
        protected static string Fix(string strLat, string strLon, double fKnots)
        {
            // RMC status A marks the fix as valid. The speed is formatted with the invariant
            // culture so it always uses a decimal point, e.g. 12.34 knots becomes "12.3". The GGA
            // sentence reports fix quality 1 with 8 satellites.
            return Sentence(String.Format(System.Globalization.CultureInfo.InvariantCulture,
                       "GPRMC,120000.00,A,{0},N,{1},E,{2:0.0},90.0,141226,,,A", strLat, strLon, fKnots)) +
                   Sentence(String.Format("GPGGA,120000.00,{0},N,{1},E,1,08,0.9,152.0,M,14.0,M,,", strLat, strLon));
        }

        protected void Feed(string strText)
        {
            File.AppendAllText(Nmea, strText);
        }

        protected void WriteIni(string strText)
        {
            // Replaces the whole ini file, so write it before the form reads its settings.
            File.WriteAllText(Path.Combine(Dir, "Speedometer.ini"), strText);
        }

        protected string ReadIni()
        {
            return File.ReadAllText(Path.Combine(Dir, "Speedometer.ini"));
        }

        /// <summary>
        /// The condition is checked before each round of about 20 ms, and the method simply returns
        /// at the deadline. Callers that need the condition must test it again, as PumpUntilValue
        /// does. DoEvents lets Windows Forms timers on this thread fire.
        /// </summary>
        public static void Pump(Func<bool> cUntil, int nSeconds)
        {
            DateTime dtEnd = DateTime.Now.AddSeconds(nSeconds);
            while (!cUntil() && DateTime.Now < dtEnd)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static void Pump(int nMilliseconds)
        {
            DateTime dtEnd = DateTime.Now.AddMilliseconds(nMilliseconds);
            while (DateTime.Now < dtEnd)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Walks up the base types because GetField never returns private fields declared in a base
        /// class. A wrong T throws InvalidCastException.
        /// </summary>
        public static T Get<T>(object cObject, string strName)
        {
            for (Type t = cObject.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo cField = t.GetField(strName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (cField != null)
                    return (T)cField.GetValue(cObject);
            }
            throw new MissingFieldException(strName);
        }

        public static void Set(object cObject, string strName, object cValue)
        {
            for (Type t = cObject.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo cField = t.GetField(strName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (cField != null)
                {
                    cField.SetValue(cObject, cValue);
                    return;
                }
            }
            throw new MissingFieldException(strName);
        }

        public static object Call(object cObject, string strName, params object[] cArgs)
        {
            for (Type t = cObject.GetType(); t != null; t = t.BaseType)
            {
                // DeclaredOnly limits each lookup to one level, so the most derived declaration
                // wins. Overloads at a single level make GetMethod throw AmbiguousMatchException,
                // and exceptions from the method arrive wrapped in TargetInvocationException.
                MethodInfo cMethod = t.GetMethod(strName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (cMethod != null)
                    return cMethod.Invoke(cObject, cArgs);
            }
            throw new MissingMethodException(strName);
        }

        public static void Click(object cForm, string strItem)
        {
            // The field must hold a MenuItem or a Button; any other type throws
            // InvalidCastException.
            object cItem = Get<object>(cForm, strItem);
            if (cItem is MenuItem)
                ((MenuItem)cItem).PerformClick();
            else
                ((Button)cItem).PerformClick();
        }

        /// <summary>
        /// Runs cOpen and hands the first dialog that cMatch accepts to cHandle, which closes it.
        /// </summary>
        public static void WithDialog(Func<Form, bool> cMatch, Action cOpen, Action<Form> cHandle)
        {
            // The timer ticks on this thread, which works because a modal ShowDialog or
            // MessageBox.Show started by cOpen keeps pumping messages.
            bool bHandled = false;
            Exception cError = null;
            System.Windows.Forms.Timer cTimer = new System.Windows.Forms.Timer();
            cTimer.Interval = 100;
            cTimer.Tick += delegate
            {
                foreach (Form cForm in new ArrayList(Application.OpenForms))
                {
                    // Only visible forms are considered, and bHandled makes only the first match
                    // get handled.
                    if (bHandled || !cForm.Visible || !cMatch(cForm))
                        continue;
                    bHandled = true;
                    cTimer.Stop();
                    try { cHandle(cForm); }
                    catch (Exception e) { cError = e; cForm.DialogResult = DialogResult.Cancel; }
                }
            };
            cTimer.Start();
            cOpen();
            // Covers a cOpen that returns without blocking: the timer then gets up to 120 s to
            // find the dialog.
            Pump(delegate { return bHandled; }, 120);
            cTimer.Stop();
            if (cError != null)
                throw new Exception("dialog handler failed", cError);
            Assert.True(bHandled, "the dialog did not appear");
        }

        public static void WithDialog<T>(Action cOpen, Action<T> cHandle) where T : Form
        {
            WithDialog(delegate (Form f) { return f is T; }, cOpen, delegate (Form f) { cHandle((T)f); });
        }

        /// <summary>
        /// Answers a message box and returns its caption and text.
        /// </summary>
        public static string AnswerMessageBox(Action cOpen, DialogResult eAnswer)
        {
            string strText = null;
            // The message box is matched by its form class name, and its text is read from that
            // class's private field msgbox_text. The result has the form "caption: text".
            WithDialog(delegate (Form f) { return f.GetType().Name == "MessageBoxForm"; }, cOpen, delegate (Form f)
            {
                strText = f.Text + ": " + Get<string>(f, "msgbox_text");
                f.DialogResult = eAnswer;
            });
            return strText;
        }

        protected static MainForm StartMainForm()
        {
            // Show rather than ShowDialog keeps the test in control, and the 200 ms pump lets the
            // form's startup handlers run.
            MainForm cForm = new MainForm();
            cForm.Show();
            Pump(200);
            return cForm;
        }

        /// <summary>
        /// The sensor table as the user sees it: name and value a row.
        /// </summary>
        protected static DataTable Table(MainForm cForm)
        {
            return Get<DataTable>(Get<ViewSensorColCtrl>(cForm, "viewSensorColCtrl1"), "m_cTable");
        }

        protected static FillDataGrid Grid(MainForm cForm)
        {
            return Get<FillDataGrid>(Get<ViewSensorColCtrl>(cForm, "viewSensorColCtrl1"), "m_cGrid");
        }

        protected static string Value(MainForm cForm, string strSensor)
        {
            // Returns the first row with that name. A missing sensor throws, and inside
            // PumpUntilValue that exception passes straight out of Pump.
            foreach (DataRow cRow in Table(cForm).Rows)
                if ((string)cRow[0] == strSensor)
                    return (string)cRow[1];
            throw new Exception("no sensor " + strSensor);
        }

        protected static void PumpUntilValue(MainForm cForm, string strSensor, string strValue)
        {
            // Waits up to 10 s. The assert then reports the expected and actual values if they
            // still differ.
            Pump(delegate { return Value(cForm, strSensor) == strValue; }, 10);
            Assert.Equal(strValue, Value(cForm, strSensor));
        }

        /// <summary>
        /// Starts the GPS receiver stand-in on a device path with a route file; kill it with Stop.
        /// </summary>
        protected static Process StartReceiver(string strDevice, string strRoute)
        {
            // The script path is resolved four folders up from the test binaries' folder. The
            // device argument is passed unquoted, so it must not contain spaces.
            string strScript = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/gps-receiver/gps-receiver.sh");
            Process cProcess = Process.Start(new ProcessStartInfo("bash", "\"" + strScript + "\" " + strDevice + " \"" + strRoute + "\"") { UseShellExecute = false });
            // The device file appearing is taken as the sign that the receiver started; the wait
            // is up to 10 s.
            Pump(delegate { return File.Exists(strDevice); }, 10);
            Assert.True(File.Exists(strDevice), "the receiver did not start");
            return cProcess;
        }

        protected static void Stop(Process cProcess)
        {
            // kill with no signal option sends SIGTERM, and then the method waits up to 5 s for
            // the process to exit.
            Process.Start("kill", cProcess.Id.ToString()).WaitForExit();
            cProcess.WaitForExit(5000);
        }
    }
}

/*
 * Drives the running main form through its sensor table, pages and menus by feeding NMEA sentences
 * to the receiver input and reading back the shown values. The startup test runs the form through
 * Program.Main, and the other tests start it through the harness. Readings arrive asynchronously,
 * so each Feed is followed by Pump or PumpUntilValue before anything is asserted. Settings come
 * from the ini written beforehand, and values saved at close are read back on the next start.
 * Widget pages are tracked through the static GPSWrapper.CurrentWidget, where -1 means the table
 * is shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace SpeedOMeter.Tests
{
    public class MainFormTests : Harness
    {
        /// <summary>
        /// These are in NMEA ddmm.mmmm form: 55° 45.5' is shown as 55°45'30''N, and 037° 37.0' as
        /// 37°37'00''E.
        /// </summary>
        private const string Lat = "5545.5000";
        private const string Lon = "03737.0000";

        /// <summary>
        /// Starts the application through its non-public static Program.Main, found by reflection,
        /// and hands the MainForm it shows to cCheck. The form is closed in finally, so it is also
        /// closed when an assertion throws.
        /// </summary>
        private static void RunProgram(Action<MainForm> cCheck)
        {
            MethodInfo cMain = typeof(MainForm).Assembly.GetType("SpeedOMeter.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            WithDialog<MainForm>(delegate { cMain.Invoke(null, null); }, delegate (MainForm f)
            {
                try { cCheck(f); }
                finally { f.Close(); }
            });
        }

        [Fact]
        public void Start_ShowsTheSensorTableAndMenusInTheLocaleLanguage()
        {
            RunProgram(delegate (MainForm f)
            {
                // These are the rows in table order. Value looks rows up by these names, and later
                // tests rely on Distance being row 2.
                string[] strNames = new string[] { "Speed", "Max speed", "Distance", "Latitude", "Longitude", "Altitude", "Azimuth", "Current time" };
                Assert.Equal(strNames.Length, Table(f).Rows.Count);
                for (int i = 0; i < strNames.Length; i++)
                {
                    Assert.Equal(strNames[i], Table(f).Rows[i][0]);
                    Assert.NotEqual("", Table(f).Rows[i][1]);
                }
                Assert.Equal("No signal", Value(f, "Speed"));
                Assert.Equal("0.00 km", Value(f, "Distance"));
                Assert.Equal("Options", f.Menu.MenuItems[0].Text);
                Assert.Equal("View", f.Menu.MenuItems[1].Text);
                // The View menu lists the table, a separator and the two widget pages. Speedometer
                // sits at index 2, the index that the Russian run and the paging test use.
                Assert.Equal(new string[] { "Table", "-", "Speedometer", "Compass" },
                    Array.ConvertAll(ToArray(f.Menu.MenuItems[1]), delegate (MenuItem m) { return m.Text; }));
            });

            // With LANG set to Russian, the same start shows translated sensor names, status text
            // and menus.
            Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
            RunProgram(delegate (MainForm f)
            {
                Assert.Equal("Нет сигнала", Value(f, "Скорость"));
                Assert.Equal("Опции", f.Menu.MenuItems[0].Text);
                Assert.Equal("Спидометр", f.Menu.MenuItems[1].MenuItems[2].Text);
            });
        }

        /// <summary>
        /// Copies a submenu's items into an array so that Array.ConvertAll can map them to their
        /// captions.
        /// </summary>
        private static MenuItem[] ToArray(MenuItem cItem)
        {
            MenuItem[] cArItems = new MenuItem[cItem.MenuItems.Count];
            cItem.MenuItems.CopyTo(cArItems, 0);
            return cArItems;
        }

        [Fact]
        public void LiveReadings_FollowValidFixesFromTheComPort()
        {
            // UseGPSAPI=False together with COMPort=Nmea makes the form read the sentences that
            // Feed writes.
            WriteIni("[Main]\nUseGPSAPI=False\nCOMPort=" + Nmea + "\n");
            MainForm f = StartMainForm();
            Assert.Equal("No signal", Value(f, "Latitude"));

            // The expected speeds match a third Fix argument in knots: 27 × 1.852 = 50.004, shown
            // as 50.0 km/h.
            Feed(Fix(Lat, Lon, 27));
            PumpUntilValue(f, "Latitude", "55°45'30''N");
            Assert.Equal("37°37'00''E", Value(f, "Longitude"));
            Assert.Equal("50.0 km/h", Value(f, "Speed"));
            Assert.Equal("152 m", Value(f, "Altitude"));
            Assert.Equal("90°", Value(f, "Azimuth"));

            // a broken checksum is ignored
            Feed(Fix(Lat, Lon, 10).Replace(Lat, "5546.0000"));
            // The latitude was replaced after the sentence and its checksum were built, so the
            // checksum no longer matches. The half second of pumping gives the sentence time to
            // take effect before the unchanged position is checked.
            Pump(500);
            Assert.Equal("55°45'30''N", Value(f, "Latitude"));
            Assert.Equal("37°37'00''E", Value(f, "Longitude"));

            // the receiver loses the fix
            Feed(Sentence("GPRMC,120003.00,V,,,,,,,141226,,,N"));
            PumpUntilValue(f, "Latitude", "No signal");
            // An RMC sentence with status V carries no fix: the position returns to No signal,
            // while the stored maximum speed stays at 50.0 km/h.
            Assert.Equal("50.0 km/h", Value(f, "Max speed"));
        }

        [Fact]
        public void LiveReadings_InApiModeComeFromTheGpsDevice()
        {
            // In API mode, readings come from the file named by GPSIO_API_DEVICE, not from the
            // Nmea port. That file holds a 10 knot fix, which gives 18.5 km/h (10 × 1.852 =
            // 18.52).
            string strDevice = Path.Combine(Dir, "api.nmea");
            File.WriteAllText(strDevice, Fix(Lat, Lon, 10));
            Environment.SetEnvironmentVariable("GPSIO_API_DEVICE", strDevice);
            WriteIni("[Main]\nUseGPSAPI=True\nCOMPort=" + Nmea + "\n");
            MainForm f = StartMainForm();
            PumpUntilValue(f, "Latitude", "55°45'30''N");
            Assert.Equal("18.5 km/h", Value(f, "Speed"));
        }

        [Fact]
        public void SavedReadings_SurviveARestartAndResetToZero()
        {
            MainForm f = StartMainForm();
            // The two fixes are half an arc minute of latitude apart: 0.5 nautical mile is 0.926
            // km, shown as 0.93 km, and 40 knots is 74.08 km/h.
            Feed(Fix(Lat, Lon, 40) + Fix("5546.0000", Lon, 20));
            PumpUntilValue(f, "Distance", "0.93 km");
            Assert.Equal("74.1 km/h", Value(f, "Max speed"));
            Click(f, "menuItemExit");
            // Exit writes the maximum to the ini with three decimals.
            Assert.Contains("Max speed=74.080", ReadIni());

            // The stream is emptied so the restarted form gets no new fix, which means the values
            // it shows can only come from the ini.
            File.WriteAllText(Nmea, "");
            f = StartMainForm();
            Assert.Equal("74.1 km/h", Value(f, "Max speed"));
            Assert.Equal("0.93 km", Value(f, "Distance"));

            // reset selected: only the Distance row
            FillDataGrid cGrid = Grid(f);
            // Row 2 is Distance in the table order checked by the startup test.
            cGrid.CurrentRowIndex = 2;
            Click(f, "menuItemResetSelected");
            Assert.Equal("0.00 km", Value(f, "Distance"));
            Assert.Equal("74.1 km/h", Value(f, "Max speed"));

            // reset all asks first
            Assert.Equal("Reset values: Reset all sensors values?",
                AnswerMessageBox(delegate { Click(f, "menuItemResetAll"); }, DialogResult.No));
            // Answering No leaves every value as it was.
            Assert.Equal("74.1 km/h", Value(f, "Max speed"));
            AnswerMessageBox(delegate { Click(f, "menuItemResetAll"); }, DialogResult.Yes);
            // Answering Yes zeroes the maximum, and closing the form then saves the zero to the
            // ini.
            Assert.Equal("0.0 km/h", Value(f, "Max speed"));
            f.Close();
            Assert.Contains("Max speed=0.000", ReadIni());
        }

        [Fact]
        public void Pages_WidgetsFromTheViewMenuSwipesAndJoystickKeys()
        {
            MainForm f = StartMainForm();
            ViewGraphicCtrl cView = Get<ViewGraphicCtrl>(f, "viewGraphicCtrl1");
            MenuItem cView0 = Get<MenuItem>(f, "menuItemWidgets").MenuItems[2];
            // Choosing Speedometer shows widget 0 in the graphic view, removes the main menu and
            // makes the view the window that the widget renders into.
            cView0.PerformClick();
            Assert.Equal(0, GPSWrapper.CurrentWidget);
            Assert.True(cView.Visible);
            Assert.Null(f.Menu);
            Assert.Equal(cView.Handle, GPSWrapper.RenderWindow);

            // Calls the view's mouse handlers by reflection, with a press at x nFrom and a release
            // at x nTo. It then pumps until nWidget is current or the wait runs out, and asserts
            // the result.
            Action<int, int, int> cSwipe = delegate (int nFrom, int nTo, int nWidget)
            {
                Call(cView, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, nFrom, 100, 0));
                Call(cView, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, nTo, 102, 0));
                Pump(delegate { return GPSWrapper.CurrentWidget == nWidget; }, 5);
                Assert.Equal(nWidget, GPSWrapper.CurrentWidget);
            };
            cSwipe(200, 40, 1);    // right to left: next
            cSwipe(100, 110, 1);   // too short to page
            cSwipe(40, 200, 0);    // left to right: previous

            FillDataGrid cGrid = Grid(f);
            PressKey(f, Keys.Left);     // from a widget page
            Assert.Equal(-1, GPSWrapper.CurrentWidget);
            Assert.True(Get<ViewSensorColCtrl>(f, "viewSensorColCtrl1").Visible);
            Assert.NotNull(f.Menu);
            // Down on the table moves the selection to row 1.
            PressKey(f, Keys.Down);
            Assert.Equal(1, cGrid.CurrentRowIndex);
            PressKey(f, Keys.Left);     // from the table
            // Left from the table lands on widget 1, and Right below leads from widget 1 back to
            // the table and then to widget 0, so the pages form a ring: table, 0, 1. While a
            // widget is shown, the grid keeps its selected cell.
            Assert.Equal(1, GPSWrapper.CurrentWidget);
            Assert.Equal(new DataGridCell(1, 0), cGrid.CurrentCell);
            // a widget page keeps the keys after a dialog
            WithDialog<OptionForm>(delegate { f.ExternalCommand(5); }, delegate (OptionForm o) { Click(o, "menuItemCancel"); });
            // ExternalCommand(5) opened the options dialog. Sending WM_SETFOCUS after the dialog
            // closes plays the form regaining focus, after which the arrow keys must page again.
            Call(f, "WndProc", Message.Create(f.Handle, 0x0007, IntPtr.Zero, IntPtr.Zero));    // WM_SETFOCUS
            PressKey(f, Keys.Right);
            Assert.Equal(-1, GPSWrapper.CurrentWidget);
            PressKey(f, Keys.Right);
            Assert.Equal(0, GPSWrapper.CurrentWidget);

            // With the joystick setting off, the arrow keys stop paging widgets, and the table is
            // reached through menuItemGrid instead.
            Set(f, "m_bUseJoystick", false);
            PressKey(f, Keys.Right);
            Assert.Equal(0, GPSWrapper.CurrentWidget);
            Click(f, "menuItemGrid");
            PressKey(f, Keys.Right);
            Assert.Equal(-1, GPSWrapper.CurrentWidget);
            Assert.True(Get<ViewSensorColCtrl>(f, "viewSensorColCtrl1").Visible);
        }

        /// <summary>
        /// A key press as the message loop hands it to the focused control.
        /// </summary>
        private static void PressKey(Form cForm, Keys eKey)
        {
            // The key goes to the focused control, as the message loop would deliver it.
            Control cFocused = Focused(cForm);
            Assert.NotNull(cFocused);
            // 0x0100 is WM_KEYDOWN, with the key code as wParam. PreProcessControlMessage first
            // runs the form's key preprocessing, and only a key it leaves unhandled reaches the
            // control's WndProc, which is called through reflection.
            Message m = Message.Create(cFocused.Handle, 0x0100, (IntPtr)(int)eKey, IntPtr.Zero);
            if (cFocused.PreProcessControlMessage(ref m) != PreProcessControlState.MessageProcessed)
                Call(cFocused, "WndProc", m);
            // Pumping lets any work the key posted run before the caller asserts.
            Pump(100);
        }

        /// <summary>
        /// Searches child controls depth first and returns the first focused one in Controls order,
        /// or null when none has focus.
        /// </summary>
        private static Control Focused(Control cParent)
        {
            foreach (Control cControl in cParent.Controls)
            {
                Control cFocused = cControl.Focused ? cControl : Focused(cControl);
                if (cFocused != null)
                    return cFocused;
            }
            return null;
        }

        [Fact]
        public void Table_AClickOnAValueSelectsItsRowAndLaterReadingsArePainted()
        {
            MainForm f = StartMainForm();
            FillDataGrid cGrid = Grid(f);
            // These are the bounds of row 2, column 1, which is the Distance value.
            System.Drawing.Rectangle cCell = cGrid.GetCellBounds(2, 1);
            // A mouse message's lParam holds y in the high word and x in the low word. Because <<
            // binds tighter than |, a cell at X 100, Y 40, sized 60 by 20, gives a centre of x
            // 130, y 50, so lParam is 50 << 16 | 130.
            IntPtr nPoint = (IntPtr)((cCell.Y + cCell.Height / 2) << 16 | (cCell.X + cCell.Width / 2));
            // wParam 1 marks the left button as held down.
            Call(cGrid, "WndProc", Message.Create(cGrid.Handle, 0x0201, (IntPtr)1, nPoint));    // WM_LBUTTONDOWN
            Call(cGrid, "WndProc", Message.Create(cGrid.Handle, 0x0202, IntPtr.Zero, nPoint));  // WM_LBUTTONUP
            Pump(100);
            Assert.Equal(new DataGridCell(2, 1), cGrid.CurrentCell);
            Assert.True(cGrid.Visible);

            // the next reading is painted (Mono's grid raises no Paint event)
            int nPaints = 0;
            // A non-zero count of invalidations shows that the new reading made the grid redraw,
            // and the selected cell must survive that refresh.
            cGrid.Invalidated += delegate { nPaints++; };
            Feed(Fix(Lat, Lon, 27));
            PumpUntilValue(f, "Latitude", "55°45'30''N");
            // The extra pumping after the value appears lets the redraw requests arrive.
            Pump(300);
            Assert.NotEqual(0, nPaints);
            Assert.Equal(new DataGridCell(2, 1), cGrid.CurrentCell);
        }

        [Fact]
        public void DirectoryBrowser_IsBuiltWithItsTwoImages()
        {
            ComponentResourceManager cResources = new ComponentResourceManager(typeof(DirectoryBrowser));
            // Both images in the DirectoryBrowser resources must load at 12 by 12.
            Assert.Equal(new Size(12, 12), ((Image)cResources.GetObject("resource")).Size);
            Assert.Equal(new Size(12, 12), ((Image)cResources.GetObject("resource1")).Size);
        }

        [Fact]
        public void RouteLog_HeaderThenARowPerChangedReadingAndABlankRowWithoutSignal()
        {
            // Logging is enabled and the log file is named route.csv, which the test reads back
            // from Dir.
            WriteIni("[Main]\nEnableLog=True\nLogFileName=route.csv\n");
            MainForm f = StartMainForm();
            Feed(Fix(Lat, Lon, 27));
            PumpUntilValue(f, "Latitude", "55°45'30''N");
            Feed(Sentence("GPRMC,120003.00,V,,,,,,,141226,,,N"));
            PumpUntilValue(f, "Latitude", "No signal");
            // A second reading without signal changes nothing, so it must add no row.
            Feed(Sentence("GPRMC,120004.00,V,,,,,,,141226,,,N"));
            Pump(300);
            f.Close();

            string[] strLines = File.ReadAllLines(Path.Combine(Dir, "route.csv"));
            // There are three lines: the header, the fix row and one blank row for the loss of
            // signal.
            Assert.Equal(3, strLines.Length);
            Assert.Equal("Speed;Max speed;Distance;Latitude;Longitude;Altitude;Azimuth;Current time;", strLines[0]);
            // StartsWith is used because the Current time column at the end varies.
            Assert.StartsWith("50.0 km/h;50.0 km/h;0.00 km;55°45'30''N;37°37'00''E;152 m;90°;", strLines[1]);
            Assert.Equal("", strLines[2]);
        }
    }
}

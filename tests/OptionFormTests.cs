/*
 * Exercises the options dialog: values applied there reach the ini and the static GPSWrapper
 * settings at once and on the next start, while Cancel changes neither. Port search runs against
 * serial device paths served by helper processes that replay NMEA, send other text or stay silent.
 * Its outcome is read from the message box that ends it. The SMS tab's tag list and contact picker
 * are checked for how they edit the message text and the recipient list.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SpeedOMeter.Tests
{
    public class OptionFormTests : Harness
    {
        [Fact]
        public void Settings_ApplySavesThemForTheNextStartAndCancelKeepsThem()
        {
            MainForm f = StartMainForm();
            WithDialog<OptionForm>(delegate { Click(f, "menuItemOption"); }, delegate (OptionForm o)
            {
                // Apply writes these properties under ini keys whose names differ for some of
                // them, such as COMPortBaudRate for ComPortSpeed and MaximizeWindow for
                // MaximizeWindows.
                o.UseGPSAPI = false;
                o.COMPort = Nmea;
                o.ComPortSpeed = 4800;
                o.WriteLog = true;
                o.FileName = "route.csv";
                o.AlwaysOn = true;
                o.UseJoystick = false;
                o.MaximizeWindows = true;
                Click(o, "menuItemApply");
            });
            string strIni = ReadIni();
            foreach (string strLine in new string[] { "UseGPSAPI=False", "COMPort=" + Nmea, "COMPortBaudRate=4800",
                "EnableLog=True", "LogFileName=route.csv", "AlwaysOn=True", "UseJoystick=False", "MaximizeWindow=True" })
                Assert.Contains(strLine, strIni);
            // the new port is read at once
            Feed(Fix("5545.5000", "03737.0000", 27));
            PumpUntilValue(f, "Latitude", "55°45'30''N");
            f.Close();

            // The static settings are moved off the saved values, so that finding 4800 and
            // AlwaysTurnOn again after the restart proves they were loaded from the ini.
            GPSWrapper.BaudRate = 9600;
            GPSWrapper.AlwaysTurnOn = false;
            f = StartMainForm();
            // The ini is captured right after start so the test can show that Cancel writes
            // nothing.
            strIni = ReadIni();
            Assert.Equal(4800, GPSWrapper.BaudRate);
            Assert.True(GPSWrapper.AlwaysTurnOn);
            Assert.False(GPSWrapper.UseGPSAPI);
            Assert.Equal(Nmea, GPSWrapper.ComPortName);
            WithDialog<OptionForm>(delegate { Click(f, "menuItemOption"); }, delegate (OptionForm o)
            {
                Assert.Equal("route.csv", o.FileName);
                Assert.True(o.WriteLog);
                Assert.False(o.UseJoystick);
                Assert.True(o.MaximizeWindows);
                // Changes made before Cancel must reach neither GPSWrapper nor the file.
                o.ComPortSpeed = 9600;
                o.UseGPSAPI = true;
                Click(o, "menuItemCancel");
            });
            Assert.Equal(4800, GPSWrapper.BaudRate);
            Assert.False(GPSWrapper.UseGPSAPI);
            Assert.Equal(strIni, ReadIni());
        }

        [Fact]
        public void Events_ChangedInTheEventsTabComeBackFromTheIni()
        {
            MainForm f = StartMainForm();
            WithDialog<OptionForm>(delegate { Click(f, "menuItemOption"); }, delegate (OptionForm o)
            {
                // These are the defaults on a first start: the sound on zero speed is on, and the
                // second threshold is 100.
                Assert.True(Get<CheckBox>(o, "checkBoxSoundOnZero").Checked);
                Assert.Equal(100, Get<NumericUpDown>(o, "numericUpDownSpeed2").Value);
                // Apply writes the changes made on the events tab, and they must come back after a
                // restart.
                Get<CheckBox>(o, "checkBoxSoundOnZero").Checked = false;
                Get<CheckBox>(o, "checkBoxSoundOn2").Checked = true;
                Get<NumericUpDown>(o, "numericUpDownSpeed2").Value = 90;
                Get<NumericUpDown>(o, "numericUpDownSpeedInter3").Value = 25;
                Click(o, "menuItemApply");
            });
            f.Close();

            f = StartMainForm();
            WithDialog<OptionForm>(delegate { Click(f, "menuItemOption"); }, delegate (OptionForm o)
            {
                Assert.False(Get<CheckBox>(o, "checkBoxSoundOnZero").Checked);
                Assert.False(Get<CheckBox>(o, "checkBoxSoundOn1").Checked);
                Assert.True(Get<CheckBox>(o, "checkBoxSoundOn2").Checked);
                Assert.Equal(90, Get<NumericUpDown>(o, "numericUpDownSpeed2").Value);
                Assert.Equal(25, Get<NumericUpDown>(o, "numericUpDownSpeedInter3").Value);
                // Controls that were not touched keep their values: SoundOn1 stays off and the
                // third threshold stays at 150.
                Assert.Equal(150, Get<NumericUpDown>(o, "numericUpDownSpeed3").Value);
                Click(o, "menuItemCancel");
            });
        }

        /// <summary>
        /// Presses the search button and answers the message box that ends the search with OK. It
        /// returns the box's caption and text joined as "caption: text", as the asserted values
        /// show.
        /// </summary>
        private static string Search(OptionForm o)
        {
            return AnswerMessageBox(delegate { Click(o, "btnAuto"); }, DialogResult.OK);
        }

        [Fact]
        public void PortSearch_ReportsThePortThatSendsNmeaOrThatNoneDoes()
        {
            // The dialog is shown on its own here, without a main form.
            OptionForm o = new OptionForm();
            o.UseGPSAPI = false;
            o.Show();
            // A receiver process replays route.nmea on /dev/ttyUSB7, so the search finds a port
            // that sends NMEA sentences and copies its name into COMPort.
            string strRoute = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/gps-receiver/route.nmea");
            Process cReceiver = StartReceiver("/dev/ttyUSB7", strRoute);
            try
            {
                Assert.Equal("Port searching: Port found: /dev/ttyUSB7", Search(o));
                Assert.Equal("/dev/ttyUSB7", o.COMPort);
            }
            finally
            {
                // The receiver is stopped in finally, so it is also stopped when an assertion
                // fails.
                Stop(cReceiver);
            }

            string strNoise = Path.Combine(Dir, "noise.txt");
            // Lines that are not NMEA must not count as a receiver.
            File.WriteAllText(strNoise, "AT OK\nRING\n");
            cReceiver = StartReceiver("/dev/ttyUSB8", strNoise);
            try
            {
                // COMPort is cleared first, so an empty value afterwards shows that a failed
                // search leaves it unset.
                o.COMPort = "";
                Assert.Equal("Error: Port not found", Search(o));
                Assert.Equal("", o.COMPort);
            }
            finally
            {
                Stop(cReceiver);
            }
        }

        [Fact]
        public void PortSearch_ASecondPressAnsweredYesAbortsItAndCancelWaitsForIt()
        {
            // socat creates a pseudo terminal pair and links one end to /dev/ttyUSB9. Nothing
            // writes to the other end, so the search stays on that port until it is aborted.
            Process cPort = Process.Start(new ProcessStartInfo("socat", "PTY,link=/dev/ttyUSB9,raw,echo=0 PTY,raw,echo=0") { UseShellExecute = false });
            // Waits for the link to appear before the search starts.
            Pump(delegate { return File.Exists("/dev/ttyUSB9"); }, 10);
            try
            {
                MainForm f = StartMainForm();
                bool bKeptMenu = false;
                WithDialog<OptionForm>(delegate { Click(f, "menuItemOption"); }, delegate (OptionForm o)
                {
                    o.UseGPSAPI = false;
                    Button cSearch = Get<Button>(o, "btnAuto");
                    Click(o, "btnAuto");
                    // A progress label ending in the port name shows that the search has reached
                    // that port.
                    Pump(delegate { return Get<Label>(o, "labelProgress").Text.EndsWith("/dev/ttyUSB9"); }, 10);
                    // The port list stays disabled while the search runs.
                    Assert.False(Get<ComboBox>(o, "comboBoxPort").CanSelect);
                    Click(o, "menuItemCancel");     // refused while searching
                    Pump(300);
                    // Cancel during a search is refused, so the dialog is still shown with its
                    // menu. The result is kept in a local and asserted after the dialog closes.
                    bKeptMenu = o.Visible && o.Menu != null;
                    // A second press asks before aborting. Answering No keeps the search running,
                    // and the button still reads Abort.
                    Assert.Equal("Port searching: Abort searching?", AnswerMessageBox(delegate { Click(o, "btnAuto"); }, DialogResult.No));
                    Assert.Equal("Abort", cSearch.Text);
                    // Answering Yes stops the search, and the button reads Search again.
                    AnswerMessageBox(delegate { Click(o, "btnAuto"); }, DialogResult.Yes);
                    Assert.Equal("Search", cSearch.Text);
                    Pump(1000);
                    Assert.True(Get<ComboBox>(o, "comboBoxPort").CanSelect);
                    // Only the main form and this dialog are open, so the aborted search shows no
                    // late message box.
                    Assert.Equal(2, Application.OpenForms.Count);     // no later report
                    Click(o, "menuItemCancel");
                });
                Assert.True(bKeptMenu);
            }
            finally
            {
                // The socat process is stopped in finally, so it is also stopped when an assertion
                // fails.
                Stop(cPort);
            }
        }

        [Fact]
        public void Tags_ActivatingATagInsertsItsTextAtTheCaret()
        {
            OptionForm o = new OptionForm();
            o.Show();
            o.SMSText = "Hi !";
            Get<TabControl>(o, "tabControl1").SelectedIndex = 1;
            TextBox cText = Get<TextBox>(o, "textBoxSMS");
            ListView cTags = Get<ListView>(o, "listViewTag");
            // With the caret at 3, between the space and '!', and nothing selected, the text of
            // tag 2 is inserted at the caret.
            cText.Select(3, 0);
            cTags.Items[2].Selected = true;
            // The ItemActivate handler is called directly by reflection, with the list as sender.
            Call(o, "listViewTag_ItemActivate", cTags, EventArgs.Empty);
            Assert.Equal("Hi speed '%Speed%'!", o.SMSText);

            // The first two characters are now selected, so tag 6 replaces "Hi" instead of being
            // inserted. Tag 2 is deselected first so that only tag 6 is active.
            cText.Select(0, 2);
            cTags.Items[2].Selected = false;
            cTags.Items[6].Selected = true;
            Call(o, "listViewTag_ItemActivate", cTags, EventArgs.Empty);
            Assert.Equal("I'm here %GoogleMaps% speed '%Speed%'!", o.SMSText);
        }

        [Fact]
        public void Recipients_PickedContactsComeBackWithATypedNumberKept()
        {
            // Each contact line is name;phone;e-mail. Olga has no e-mail, so the list holds three
            // entries: Ivan's phone, Ivan's e-mail and Olga's phone.
            File.WriteAllLines(Path.Combine(Dir, "contacts.txt"), new string[] {
                "Ivan;+7 916 111-22-33;ivan@example.com", "Olga;89035554433;" });
            OptionForm o = new OptionForm();
            o.Show();
            o.SMSAddress = "89035554433, 8-800-100";
            Get<TabControl>(o, "tabControl1").SelectedIndex = 1;
            WithDialog<SelectContactForm>(delegate { Click(o, "btnAddressBrowse"); }, delegate (SelectContactForm s)
            {
                ListView cList = Get<ListView>(s, "listViewContacts");
                // Entries already present in the address field come up checked, so Olga's number
                // is checked and Ivan's phone is not.
                Assert.Equal(3, cList.Items.Count);
                Assert.False(cList.Items[0].Checked);
                Assert.True(cList.Items[2].Checked);
                cList.Items[1].Checked = true;
                Click(s, "menuItemOK");
            });
            // The checked entries come back in list order, followed by the typed number that
            // matches no contact.
            Assert.Equal("ivan@example.com, 89035554433, 8-800-100", o.SMSAddress);

            WithDialog<SelectContactForm>(delegate { Click(o, "btnAddressBrowse"); }, delegate (SelectContactForm s)
            {
                Get<ListView>(s, "listViewContacts").Items[0].Checked = true;
                // Cancel discards the new check and leaves the address field unchanged.
                Click(s, "menuItemCancel");
            });
            Assert.Equal("ivan@example.com, 89035554433, 8-800-100", o.SMSAddress);
        }
    }
}

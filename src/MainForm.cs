/*
 * Runs the main window of a GPS speedometer. It loads settings and saved sensor values and starts
 * GPSWrapper. On each GPSUpdated event it refreshes the table, may send a position message and
 * appends a log row. Wrapper events and ExternalCommand can arrive off the UI thread, so both go
 * back through Invoke before touching controls. The view switches between the sensor table and a
 * widget drawn into viewGraphicCtrl1, with GPSWrapper.CurrentWidget as the shared position (-1 is
 * the table). Settings saved in ShowOptionForm are read back in MainForm_Load, and sensor values
 * saved on closing are restored on the next load.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;

namespace SpeedOMeter
{
    /// <summary>
    /// Класс главного окна для Pocket PC/Windows Mobile
    /// </summary>
    public partial class MainForm : Form
    {

        /// <summary>
        /// Надо ли писать файл
        /// </summary>
        protected bool m_bLogData;

        /// <summary>
        /// Класс-обертка для чтения данных о координатах
        /// </summary>
        protected GPSWrapper m_cWrapper;

        /// <summary>
        /// Буфер строки записываемых файлов данных
        /// </summary>
        protected StringBuilder m_cBuilder = new StringBuilder();

        /// <summary>
        /// Последняя отосланная строка
        /// </summary>
        protected string m_strLastWriteString = "";

        /// <summary>
        /// Имя файла данных
        /// </summary>
        protected string m_strFileName = "";

        /// <summary>
        /// Имя последовательного порта
        /// </summary>
        protected string m_strCOMPort = "";

        /// <summary>
        /// Время последний записи в лог
        /// </summary>
        protected DateTime m_dtLastFileWrite = DateTime.Now;

        /// <summary>
        /// События скорости
        /// </summary>
        protected SpeedEvent m_cEvents = new SpeedEvent();

        /// <summary>
        /// Надо ли посылать SMS
        /// </summary>
        protected bool m_bSendSMS;

        /// <summary>
        /// Время последней отсылки SMS
        /// </summary>
        protected DateTime m_cTimeLastSMS = DateTime.Now;

        /// <summary>
        /// Номер куда посылается SMS
        /// </summary>
        protected string m_strNumberSMS = "";

        /// <summary>
        /// Текст SMS
        /// </summary>
        protected string m_strSMSText = "";

        /// <summary>
        /// Интервал отсылки SMS
        /// </summary>
        protected int m_nIntervalSMS = 1;

        /// <summary>
        /// Последняя Lat
        /// </summary>
        protected string m_strLastLatitude = "";

        /// <summary>
        /// Последняя Long
        /// </summary>
        protected string m_strLastLongitude = "";

        /// <summary>
        /// Надо ли посылать только в случае изменения координат
        /// </summary>
        protected bool m_bSendIfChanged;

        /// <summary>
        /// Использовать ли кнопки для переключения между страницами
        /// </summary>
        protected bool m_bUseJoystick = true;

        /// <summary>
        /// Делегат для вызовов из потока
        /// </summary>
        protected delegate void UpdateListDelegate();

        /// <summary>
        /// Делегат для внешних вызовов
        /// </summary>
        protected delegate void ExternalCommandDelegate(int nCommand);

        /// <summary>
        /// Маскимизировано ли окно
        /// </summary>
        protected bool m_bMaximizeWindow;

        /// <summary>
        /// Конструктор
        /// </summary>
        public MainForm()
        {
            // Controls must exist before anything below refers to them, and menuItemWidgets and
            // both views are used by later calls.
            InitializeComponent();
            // The wrapper gets this form so it can reach it later, for example through
            // ExternalCommand.
            m_cWrapper = new GPSWrapper(this);
            m_cEvents.BeepOnZero = true;
            // Position -1 stands for the table view, the same value ShowGrid sets and the page
            // cycling treats as the table slot.
            GPSWrapper.CurrentWidget = -1;
            // Runs on every start and clears the application's subtree under the current user's
            // Software key; a missing key or any registry error is swallowed.
            RemoveRegistryValues();
        }

        /// <summary>
        /// Обработка события нажатия на пункт меню "Опции"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItemOption_Click(object sender, EventArgs e)
        {
            ShowOptionForm();
        }

        /// <summary>
        /// Показать форму опций
        /// </summary>
        protected void ShowOptionForm()
        {
            // Each setting is copied into the dialog, and the fields are updated only when it
            // closes with OK, so Cancel leaves the running values unchanged.
            OptionForm cForm = new OptionForm();
            cForm.COMPort = m_strCOMPort;
            cForm.FileName = m_strFileName;
            cForm.WriteLog = m_bLogData;
            cForm.AlwaysOn = GPSWrapper.AlwaysTurnOn;
            cForm.Owner = this;
            cForm.SpeedEvent = m_cEvents;
            // Detaching the update handler while the dialog is open stops UpdateList from sending
            // messages, writing the log or repainting the table behind the modal form. The handler
            // is reattached after the dialog whatever its result.
            GPSWrapper.GPSUpdated -= new EventHandler(m_cWrapper_GPSUpdated);
            cForm.SendSMS = m_bSendSMS;
            cForm.SendSMSIfChanged = m_bSendIfChanged;
            cForm.SMSAddress = m_strNumberSMS;
            cForm.SMSInterval = m_nIntervalSMS;
            cForm.SMSText = m_strSMSText;
            cForm.ComPortSpeed = GPSWrapper.BaudRate;
            cForm.UseGPSAPI = GPSWrapper.UseGPSAPI;
            cForm.UseJoystick = m_bUseJoystick;
            cForm.MaximizeWindows = m_bMaximizeWindow;
            // Saved keys and sections match the ones MainForm_Load reads, so each value written
            // here comes back on the next start.
            if (cForm.ShowDialog() == DialogResult.OK)
            {
                m_bUseJoystick = cForm.UseJoystick;
                GPSWrapper.BaudRate = cForm.ComPortSpeed;
                m_strFileName = cForm.FileName;
                m_bLogData = cForm.WriteLog;
                GPSWrapper.AlwaysTurnOn = cForm.AlwaysOn;
                m_bSendSMS = cForm.SendSMS;
                m_bSendIfChanged = cForm.SendSMSIfChanged;
                m_strNumberSMS = cForm.SMSAddress;
                m_nIntervalSMS = cForm.SMSInterval;
                m_strSMSText = cForm.SMSText;
                m_bMaximizeWindow = cForm.MaximizeWindows;
                // The port name is kept in the form field and pushed to the wrapper only when the
                // two differ.
                if (m_strCOMPort != cForm.COMPort)
                {
                    m_strCOMPort = cForm.COMPort;
                }
                if (GPSWrapper.UseGPSAPI != cForm.UseGPSAPI)
                {
                    GPSWrapper.UseGPSAPI = cForm.UseGPSAPI;
                }
                if (GPSWrapper.ComPortName != m_strCOMPort)
                {
                    GPSWrapper.ComPortName = m_strCOMPort;
                }
                GPSWrapper.WritePrivateProfileString("Main", "UseGPSAPI", GPSWrapper.UseGPSAPI.ToString());
                GPSWrapper.WritePrivateProfileString("Main", "LogFileName", m_strFileName);
                GPSWrapper.WritePrivateProfileString("Main", "COMPort", m_strCOMPort);
                GPSWrapper.WritePrivateProfileString("Main", "COMPortBaudRate", GPSWrapper.BaudRate.ToString());
                GPSWrapper.WritePrivateProfileString("Main", "EnableLog", m_bLogData.ToString());
                GPSWrapper.WritePrivateProfileString("Main", "AlwaysOn", GPSWrapper.AlwaysTurnOn.ToString());
                GPSWrapper.WritePrivateProfileString("Main", "UseJoystick", m_bUseJoystick.ToString());
                GPSWrapper.WritePrivateProfileString("Main", "MaximizeWindow", m_bMaximizeWindow.ToString());
                // Applied at once so the window size follows the new option without a restart.
                if (m_bMaximizeWindow)
                {
                    WindowState = FormWindowState.Maximized;
                }
                else
                {
                    WindowState = FormWindowState.Normal;
                }
                // Speed event settings are saved through SpeedEvent's own method, apart from the
                // Main and SMS keys written here.
                m_cEvents.WriteToINI();
                GPSWrapper.WritePrivateProfileString("SMS", "Address", m_strNumberSMS);
                GPSWrapper.WritePrivateProfileString("SMS", "Text", m_strSMSText);
                GPSWrapper.WritePrivateProfileString("SMS", "Interval", m_nIntervalSMS.ToString());
                GPSWrapper.WritePrivateProfileString("SMS", "SendIfChanged", m_bSendIfChanged.ToString());
                GPSWrapper.WritePrivateProfileString("SMS", "Send", m_bSendSMS.ToString());
            }
            // Adding the handler here undoes the removal above on both the OK and Cancel paths, so
            // exactly one subscription remains.
            GPSWrapper.GPSUpdated += new EventHandler(m_cWrapper_GPSUpdated);
        }

        /// <summary>
        /// Обработка нажатия пункта меню "Выход"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItemExit_Click(object sender, EventArgs e)
        {
            // Goes through the normal close path, so MainForm_Closing stops the wrapper and saves
            // the sensors.
            Close();
        }

        /// <summary>
        /// Обработка события загрузки формы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // All reads share one try block, so the first conversion that throws skips every later
            // assignment, and those fields keep their initial values.
            try
            {
                m_strFileName = GPSWrapper.GetPrivateProfileString("Main", "LogFileName", "");
                m_strCOMPort = GPSWrapper.GetPrivateProfileString("Main", "COMPort", "");
                GPSWrapper.BaudRate = Convert.ToInt32(GPSWrapper.GetPrivateProfileString("Main", "COMPortBaudRate", "-9999"));
                m_bLogData = Convert.ToBoolean(GPSWrapper.GetPrivateProfileString("Main", "EnableLog", "false"));
                GPSWrapper.AlwaysTurnOn = Convert.ToBoolean(GPSWrapper.GetPrivateProfileString("Main", "AlwaysOn", "false"));
                m_bUseJoystick = Convert.ToBoolean(GPSWrapper.GetPrivateProfileString("Main", "UseJoystick", "true"));
                GPSWrapper.UseGPSAPI = Convert.ToBoolean(GPSWrapper.GetPrivateProfileString("Main", "UseGPSAPI", "true"));
                m_bMaximizeWindow = Convert.ToBoolean(GPSWrapper.GetPrivateProfileString("Main", "MaximizeWindow", "false"));
                m_bSendSMS = Convert.ToBoolean(GPSWrapper.GetPrivateProfileString("SMS", "Send", "false"));
                m_bSendIfChanged = Convert.ToBoolean(GPSWrapper.GetPrivateProfileString("SMS", "SendIfChanged", "false"));
                m_nIntervalSMS = Convert.ToInt32(GPSWrapper.GetPrivateProfileString("SMS", "Interval", ""));
                m_strNumberSMS = GPSWrapper.GetPrivateProfileString("SMS", "Address", "");
                m_strSMSText = GPSWrapper.GetPrivateProfileString("SMS", "Text", "");
            }
            catch
            {
            }
            // Speed events load their own settings separately, outside the try above.
            m_cEvents.ReadFromINI();
            menuItemGrid.Checked = true;
            // Saved sensor values are restored before the wrapper starts, so the first readings
            // build on them.
            ReadSensors();
            // Widget menu entries are appended after the designer's Table item and separator,
            // which is what the index offset of 2 in cMenuItem_Click and ShowWidget assumes.
            CreateWidgetsMenu();
            // Renaming runs after CreateWidgetsMenu, and it changes only the designer's fixed
            // items.
            LocalingRename();
            if (m_bMaximizeWindow)
            {
                WindowState = FormWindowState.Maximized;
            }
            else
            {
                WindowState = FormWindowState.Normal;
            }
            // The port name has to reach the wrapper before Start so that reading begins on the
            // configured port.
            GPSWrapper.ComPortName = m_strCOMPort;
            m_cWrapper.Start();
            // The table is built and filled once before any update can arrive.
            viewSensorColCtrl1.CreateTables();
            viewSensorColCtrl1.UpdateSensorList();
            // Subscribing last means UpdateList cannot run before the table exists.
            GPSWrapper.GPSUpdated += new EventHandler(m_cWrapper_GPSUpdated);
        }

        /// <summary>
        /// Обработка события от GPS-метода
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_cWrapper_GPSUpdated(object sender, EventArgs e)
        {
            // May be raised on the wrapper's own thread; UpdateList handles the switch to the UI
            // thread.
            UpdateList();
        }

        /// <summary>
        /// Обновление списка
        /// </summary>
        protected void UpdateList()
        {
            // When called off the UI thread, the call is repeated on it with a synchronous Invoke,
            // and this call returns so the work runs only once.
            if (this.InvokeRequired)
            {
                Invoke(new UpdateListDelegate(UpdateList));
                return;
            }
            // Only the table view is refreshed here, and maximized again when the option asks for
            // it. The widget view renders through the wrapper's render window instead.
            if (!viewGraphicCtrl1.Visible)
            {
                viewSensorColCtrl1.UpdateSensorList();
                if (m_bMaximizeWindow && WindowState != FormWindowState.Maximized)
                {
                    WindowState = FormWindowState.Maximized;
                }
            }
            // Messaging and logging run on every update, whichever view is shown; both return
            // early when their option is off.
            SendSMS(false);
            WriteFileData();
        }

        /// <summary>
        /// Вызывается при закрытии формы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_Closing(object sender, CancelEventArgs e)
        {
            // The wrapper is stopped and the handler detached before saving, so no update changes
            // the sensors while WriteSensors reads them. Removing a new delegate works because
            // delegates compare equal by target and method.
            m_cWrapper.Stop();
            GPSWrapper.GPSUpdated -= new EventHandler(m_cWrapper_GPSUpdated);
            // Saves the values that ReadSensors restores at the next start.
            WriteSensors();
        }

        /// <summary>
        /// Обработка события нажатия пункта меню сброса показаний
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItemReset_Click(object sender, EventArgs e)
        {
            // Asks for confirmation before clearing anything.
            ResetAllSensors();
        }

        /// <summary>
        /// Запись текущих значений в файл
        /// </summary>
        protected void WriteFileData()
        {
            try
            {
                // Does nothing unless logging is on and a file name is set.
                if (!m_bLogData || m_strFileName == "")
                {
                    return;
                }
                // The shared builder is cleared because it keeps its contents between calls.
                m_cBuilder.Length = 0;
                // On the first call for a new file only a header row of sensor names is written,
                // each followed by ';', and no values are logged on that tick. Value rows start
                // with the next update.
                if (!File.Exists(m_strFileName))
                {
                    for (int i = 0; i < GPSWrapper.SensorsCount; i++)
                    {
                        m_cBuilder.Append(GPSWrapper.GetSensorNameAt(i));
                        m_cBuilder.Append(";");
                    }
                    StreamWriter cWriter = File.CreateText(m_strFileName);
                    cWriter.Write(m_cBuilder.ToString());
                    cWriter.WriteLine();
                    cWriter.Close();
                    m_cBuilder.Length = 0;
                }
                else
                {
                    // A value row has the same layout as the header, one field per sensor with a
                    // trailing ';'.
                    for (int i = 0; i < GPSWrapper.SensorsCount; i++)
                    {
                        m_cBuilder.Append(GPSWrapper.GetSensorValueAt(i));
                        m_cBuilder.Append(";");
                    }
                    string strWrite = m_cBuilder.ToString();
                    // A row that holds any no-signal marker becomes an empty string. It is written
                    // once as a blank line, and then suppressed until the values change.
                    if ((strWrite.IndexOf("Нет сигнала") != -1) ||
                        (strWrite.IndexOf("N/A") != -1) ||
                        (strWrite.IndexOf("No signal") != -1))
                    {
                        strWrite = "";
                    }
                    // Consecutive identical rows are written once. For example, "12;34;" on two
                    // updates in a row produces a single line. m_strLastWriteString starts empty,
                    // so an empty row right after start is not written.
                    if (m_strLastWriteString != strWrite)
                    {
                        StreamWriter cWriter = File.AppendText(m_strFileName);
                        cWriter.Write(strWrite);
                        cWriter.WriteLine();
                        cWriter.Close();
                        m_strLastWriteString = strWrite;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Обработка события вызова пункта меню "Сбросить выделенное"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItemResetSelected_Click(object sender, EventArgs e)
        {
            viewSensorColCtrl1.ResetCurrentSensor();
        }

        /// <summary>
        /// Чтение текущих значений датчиков из инишника
        /// </summary>
        protected void ReadSensors()
        {
            // Only sensors marked as savable are restored, each under its own name in the
            // LastSensorsValue section.
            for (int i = 0; i < GPSWrapper.SensorsCount; i++)
            {
                if (GPSWrapper.IsSensorCanSave(i))
                {
                    // A failure on one sensor is swallowed inside the loop, so the other sensors
                    // are still restored.
                    try
                    {
                        string strSensorName = GPSWrapper.GetSensorNameAt(i);
                        // A missing key yields an empty string, which is passed to SetSensorValue
                        // as it is.
                        string strValue = GPSWrapper.GetPrivateProfileString("LastSensorsValue", strSensorName, "");
                        GPSWrapper.SetSensorValue(i, strValue);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Записать текущие значения датчиков в инишник
        /// </summary>
        protected void WriteSensors()
        {
            // Writes under the same section and the same sensor names that ReadSensors uses.
            for (int i = 0; i < GPSWrapper.SensorsCount; i++)
            {
                if (GPSWrapper.IsSensorCanSave(i))
                {
                    string strValue = GPSWrapper.GetSensorString(i);
                    GPSWrapper.WritePrivateProfileString("LastSensorsValue", GPSWrapper.GetSensorNameAt(i), strValue);
                }
            }
        }

        /// <summary>
        /// Создать меню для виджетов
        /// </summary>
        protected void CreateWidgetsMenu()
        {
            // Entries are added in widget order, so entry k after the two fixed items stands for
            // widget k.
            for (int i = 0; i < GPSWrapper.WidgetsCount; i++)
            {
                MenuItem cMenuItem = new MenuItem();
                cMenuItem.Text = GPSWrapper.GetWidgetNameAt(i);
                menuItemWidgets.MenuItems.Add(cMenuItem);
                cMenuItem.Click += new EventHandler(cMenuItem_Click);
            }
        }

        /// <summary>
        /// Обработка нажатий меню вывода виджетов
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cMenuItem_Click(object sender, EventArgs e)
        {
            // Items 0 and 1 are the Table item and a separator, so the scan starts at 2, and index
            // i maps to widget i-2. For example, item 4 shows widget 2.
            MenuItem cSender = sender as MenuItem;
            for (int i = 2; i < menuItemWidgets.MenuItems.Count; i++)
            {
                // Items are unchecked only until the clicked one is found; ShowWidget then sets
                // the check marks for every entry.
                menuItemWidgets.MenuItems[i].Checked = false;
                if (menuItemWidgets.MenuItems[i] == cSender)
                {
                    ShowWidget(i-2);
                    return;
                }
            }
        }

        /// <summary>
        /// Обработка события нажатия меню "Таблица"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItemGrid_Click(object sender, EventArgs e)
        {
            ShowGrid();
        }

        /// <summary>
        /// Локализация окна в случае не рус. аэинского
        /// </summary>
        protected void LocalingRename()
        {
            // The designer's texts are Russian, so nothing changes under a Russian locale.
            if(GPSWrapper.IsRussianLocale())
            {
                return;
            }
            // Only the fixed menu items and the title are translated; widget entries keep the
            // names the wrapper supplied.
            Text = "GPS speedometer";
            menuItemOptPopup.Text = "Options";
            menuItemExit.Text = "Exit";
            menuItemResetPopup.Text = "Reset sensor";
            menuItemOption.Text = "Parameters";
            menuItemResetSelected.Text = "Reset selected";
            menuItemResetAll.Text = "Reset all";
            menuItemGrid.Text = "Table";
            menuItemWidgets.Text = "View";
            menuItemBroadCastSMS.Text = "Send SMS I'm here";
        }

        /// <summary>
        /// Развернуть на весь экран
        /// </summary>
        protected void ShowFullScreen()
        {
            // With the menu removed, the widget page has the whole screen. Without the menu,
            // paging relies on the Left and Right keys or on ExternalCommand.
            WindowState = FormWindowState.Maximized;
            Menu = null;
        }
        
        /// <summary>
        /// Вернуть в нормальный размер
        /// </summary>
        protected void ShowNormalScreen()
        {
            WindowState = FormWindowState.Normal;
            // Reattaching the designer's menu makes the options reachable again in the table view.
            Menu = mainMenu1;
        }

        /// <summary>
        /// Обработка события нажатия клавиши
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, and the table and the widget page hand Left and Right here before
            // they use them themselves; a key that pages goes no further.
            if (m_bUseJoystick)
            {
                if (e.KeyCode == Keys.Left)
                {
                    ShowPrevWidget();
                }
                if (e.KeyCode == Keys.Right)
                {
                    ShowNextWidget();
                }
                // Only the two paging keys are marked handled, so all other keys reach the focused
                // control.
                e.Handled = (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right);
            }
        }

        /// <summary>
        /// Послать СМС "Я здесь"
        /// </summary>
        /// <param name="bBroadCast"></param>
        public void SendSMS(bool bBroadCast)
        {
            // A manual broadcast goes ahead even when periodic sending is off, but it is still
            // subject to the interval check below.
            if (!m_bSendSMS && !bBroadCast)
            {
                return;
            }
            DateTime cCurrentTime = DateTime.Now;
            // The last send time starts at construction, so the first message waits a full
            // interval after start. For example, with an interval of 5 and a last send at 10:00, a
            // call at 10:03 gives 3 minutes and returns.
            TimeSpan cSpan = cCurrentTime - m_cTimeLastSMS;
            if (cSpan.TotalMinutes < m_nIntervalSMS)
            {
                return;
            }
            // The time is reset here, before the change check, so an update skipped for an
            // unchanged position still starts a new interval.
            m_cTimeLastSMS = cCurrentTime;
            // The address list can be separated by commas, semicolons or spaces. Empty parts from
            // adjacent separators are dropped later, when they trim to length 0.
            string[] strNumbers = m_strNumberSMS.Split(new char[] { ',', ';', ' ' });
            if (strNumbers == null)
            {
                return;
            }
            string strSMS = m_strSMSText;
            string strLatitude = "";
            string strLongitude = "";
            string strAltitude = "";
            string strSpeed = "";
            string strAzimuth = "";
            string strTime = "";
            // Sensors are matched by their Russian or English name, and any value not found stays
            // empty.
            for (int i = 0; i < GPSWrapper.SensorsCount; i++)
            {
                string strName = GPSWrapper.GetSensorNameAt(i);
                if (strName == "Широта" || strName == "Latitude")
                {
                    strLatitude = GPSWrapper.GetSensorValueAt(i);
                }
                else if (strName == "Долгота" || strName == "Longitude")
                {
                    strLongitude = GPSWrapper.GetSensorValueAt(i);
                }
                else if (strName == "Высота" || strName == "Altitude")
                {
                    strAltitude = GPSWrapper.GetSensorValueAt(i);
                }
                else if (strName == "Скорость" || strName == "Speed")
                {
                    strSpeed = GPSWrapper.GetSensorValueAt(i);
                }
                else if (strName == "Азимут" || strName == "Azimuth")
                {
                    strAzimuth = GPSWrapper.GetSensorValueAt(i);
                }
                else if (strName == "Текущее время" || strName == "Current time")
                {
                    strTime = GPSWrapper.GetSensorValueAt(i);
                }
            }
            // Only periodic sends with the "if changed" option compare the position with the last
            // one sent. A broadcast always goes out.
            if (!bBroadCast && 
                m_strLastLatitude == strLatitude && 
                strLongitude == m_strLastLongitude &&
                m_bSendIfChanged)
            {
                return;
            }
            // The last position is stored before sending, so a send that fails below still counts
            // as sent for this comparison.
            m_strLastLongitude = strLongitude;
            m_strLastLatitude = strLatitude;
            // Each placeholder in the configured text is replaced with the matching sensor value
            // as displayed.
            strSMS = strSMS.Replace("%Latitude%", strLatitude);
            strSMS = strSMS.Replace("%Longitude%", strLongitude);
            strSMS = strSMS.Replace("%Altitude%", strAltitude);
            strSMS = strSMS.Replace("%Speed%", strSpeed);
            strSMS = strSMS.Replace("%Azimuth%", strAzimuth);
            strSMS = strSMS.Replace("%Time%", strTime);
            // The map placeholder takes a query built from decimal coordinates. Commas are turned
            // into dots, so a decimal-comma culture still gives "55.75" rather than "55,75".
            if (strSMS.IndexOf("%GoogleMaps%") != -1)
            {
                float fLat = GetLLValue(strLatitude);
                float fLon = GetLLValue(strLongitude);
                StringBuilder cBuilder = new StringBuilder();
                cBuilder.Append("http://maps.google.com/m/local?q=");
                // If either coordinate failed to convert, the query is inserted without
                // coordinates.
                if (fLat != -9999 && fLon != -9999)
                {
                    cBuilder.Append(fLat.ToString().Replace(",", "."));
                    cBuilder.Append(',');
                    cBuilder.Append(fLon.ToString().Replace(",", "."));
                }
                strSMS = strSMS.Replace("%GoogleMaps%", cBuilder.ToString());
            }
            try
            {
                // One SMS and one email message share the same body, and each address goes to one
                // of them.
                Microsoft.WindowsMobile.PocketOutlook.SmsMessage cMessage = new Microsoft.WindowsMobile.PocketOutlook.SmsMessage();
                cMessage.RequestDeliveryReport = false;
                cMessage.Body = strSMS;
                Microsoft.WindowsMobile.PocketOutlook.EmailMessage cEmailMessage = new Microsoft.WindowsMobile.PocketOutlook.EmailMessage();
                cEmailMessage.BodyText = strSMS;
                for (int i = 0; i < strNumbers.Length; i++)
                {
                    string strNumber = strNumbers[i];
                    // Entries without '@' are phone numbers: dashes and brackets are stripped and
                    // blanks trimmed. For example, "123-45" becomes "12345" and "(67)" becomes
                    // "67".
                    if (strNumber.IndexOf('@') == -1)
                    {
                        strNumber = strNumber.Replace("-", "").Replace("(", "").Replace(")", "").Trim();
                        if (strNumber.Length > 0)
                        {
                            cMessage.To.Add(new Microsoft.WindowsMobile.PocketOutlook.Recipient(strNumber));
                        }
                    }
                    else
                    {
                        cEmailMessage.To.Add(new Microsoft.WindowsMobile.PocketOutlook.Recipient(strNumber));
                    }
                }
                // Each message is sent only if it has at least one recipient.
                if (cMessage.To.Count > 0)
                {
                    cMessage.Send();
                }
                if (cEmailMessage.To.Count > 0)
                {
                    // The email is sent once through each configured email account, and the
                    // session is disposed afterwards. Any error while sending is swallowed, and
                    // the method returns quietly.
                    Microsoft.WindowsMobile.PocketOutlook.OutlookSession session = new Microsoft.WindowsMobile.PocketOutlook.OutlookSession();
                    for (int i = 0; i < session.EmailAccounts.Count; i++)
                    {
                        cEmailMessage.Send(session.EmailAccounts[i]);
                    }
                    session.Dispose();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Переводит значение в формате градусы°минуты'секунды'' в float (-9999, если чего-то не получилось)
        /// </summary>
        /// <param name="strLLValue"></param>
        /// <returns></returns>
        protected float GetLLValue(string strLLValue)
        {
            // Parses degrees, minutes and seconds in turn. For example, "55°45'30''" gives 55 +
            // 45/60 + 30/3600, about 55.7583. A missing mark or a failed number conversion returns
            // -9999.
            int nIndex = strLLValue.IndexOf('°');
            if (nIndex == -1)
            {
                return -9999;
            }
            try
            {
                // Convert.ToSingle uses the current culture, so the decimal separator in each part
                // must match it.
                float fResult = Convert.ToSingle(strLLValue.Substring(0, nIndex));
                strLLValue = strLLValue.Substring(nIndex + 1);
                // The first single quote ends the minutes part. The remainder, such as "30''",
                // then ends at the double quote, which leaves "30" for seconds.
                nIndex = strLLValue.IndexOf(@"'");
                if (nIndex == -1)
                {
                    return -9999;
                }
                fResult += Convert.ToSingle(strLLValue.Substring(0, nIndex)) / 60.0F;
                strLLValue = strLLValue.Substring(nIndex + 1);
                nIndex = strLLValue.IndexOf(@"''");
                if (nIndex == -1)
                {
                    return -9999;
                }
                fResult += Convert.ToSingle(strLLValue.Substring(0, nIndex)) / 3600.0F;
                return fResult;
            }
            catch
            {
                return -9999;
            }
        }

        /// <summary>
        /// Сендим СМС
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItemBroadCastSMS_Click(object sender, EventArgs e)
        {
            // A broadcast skips the enabled and changed checks, but not the interval check.
            SendSMS(true);
        }

        /// <summary>
        /// Отображение виджета
        /// </summary>
        /// <param name="nIndex"></param>
        public void ShowWidget(int nIndex)
        {
            // The table is also disabled so it takes no input while hidden.
            viewGraphicCtrl1.Visible = true;
            viewSensorColCtrl1.Enabled = false;
            viewSensorColCtrl1.Visible = false;
            // The page shown keeps the focus, so that keys reach it when the window is active again.
            ActiveControl = viewGraphicCtrl1;
            // Item 0 is the Table entry, and widget entries start at index 2, as in
            // cMenuItem_Click.
            menuItemWidgets.MenuItems[0].Checked = false;
            for (int i = 2; i < menuItemWidgets.MenuItems.Count; i++)
            {
                if (nIndex == (i - 2))
                {
                    menuItemWidgets.MenuItems[i].Checked = true;
                }
                else
                {
                    menuItemWidgets.MenuItems[i].Checked = false;
                }
            }
            // The shared position is set here so that the Left and Right keys continue from this
            // widget.
            GPSWrapper.CurrentWidget = nIndex;
            // Resetting the selected sensor needs the table, so it is disabled while a widget is
            // shown.
            menuItemResetSelected.Enabled = false;
            // The wrapper draws the current widget into this control's window handle.
            GPSWrapper.RenderWindow = viewGraphicCtrl1.Handle;
            ShowFullScreen();
        }

        /// <summary>
        /// Показывается таблица
        /// </summary>
        public void ShowGrid()
        {
            // Hiding the graphic view first makes the UpdateList call below refresh the table at
            // once. That call also runs the messaging and logging checks.
            viewGraphicCtrl1.Visible = false;
            viewSensorColCtrl1.Visible = true;
            viewSensorColCtrl1.Enabled = true;
            UpdateList();
            // All widget entries are unchecked, Table included, and then Table alone is checked
            // again.
            for (int i = 0; i < menuItemWidgets.MenuItems.Count; i++)
            {
                menuItemWidgets.MenuItems[i].Checked = false;
            }
            menuItemGrid.Checked = true;
            menuItemResetSelected.Enabled = true;
            GPSWrapper.CurrentWidget = -1;
            // A zero handle tells the wrapper there is no window to draw a widget into.
            GPSWrapper.RenderWindow = IntPtr.Zero;
            ShowNormalScreen();
        }

        /// <summary>
        /// Удалить значения из регистра
        /// </summary>
        protected void RemoveRegistryValues()
        {
            try
            {
                // A missing key or any registry error lands in the empty catch, so start-up goes
                // on.
                Microsoft.Win32.RegistryKey cSoftware = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true);
                cSoftware.DeleteSubKeyTree("Speedometer");
            }
            catch
            {

            }
        }

        /// <summary>
        /// Сброс показаний
        /// </summary>
        public void ResetAllSensors()
        {
            DialogResult dlgResult = DialogResult.None;
            // The prompt follows the same locale test as LocalingRename.
            if (GPSWrapper.IsRussianLocale())
            {
                dlgResult = MessageBox.Show("Сбросить показания всех датчиков?", "Сброс показаний", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
            }
            else
            {
                dlgResult = MessageBox.Show("Reset all sensors values?", "Reset values", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            if (dlgResult == DialogResult.Yes)
            {
                // The sensor view does the actual clearing of the values.
                viewSensorColCtrl1.ResetAllSensors();
            }
        }

        /// <summary>
        /// Предыдущий виджет
        /// </summary>
        public void ShowPrevWidget()
        {
            // Positions run from -1 (the table) to WidgetsCount-1, so the cycle has WidgetsCount+1
            // slots. With 3 widgets, going back from -1 gives -2, and 3 + (-2) + 1 = 2 selects the
            // last widget.
            GPSWrapper.CurrentWidget--;
            while (GPSWrapper.CurrentWidget < -1)
            {
                GPSWrapper.CurrentWidget = GPSWrapper.WidgetsCount + GPSWrapper.CurrentWidget + 1;
            }
            // Keeps the position in range if it started too high. With 3 widgets, a value of 3
            // maps to 3 - 3 - 1 = -1.
            while (GPSWrapper.CurrentWidget >= GPSWrapper.WidgetsCount)
            {
                GPSWrapper.CurrentWidget = GPSWrapper.CurrentWidget - GPSWrapper.WidgetsCount - 1;
            }
            // Position -1 shows the table, and any other value shows that widget.
            if (GPSWrapper.CurrentWidget == -1)
            {
                ShowGrid();
                return;
            }
            ShowWidget(GPSWrapper.CurrentWidget);
        }

        /// <summary>
        /// Следующий виджет
        /// </summary>
        public void ShowNextWidget()
        {
            // This is the forward cycle of ShowPrevWidget. With 3 widgets, going forward from 2
            // gives 3, which the second loop maps to -1, back to the table. With no widgets, every
            // step stays on the table.
            GPSWrapper.CurrentWidget++;
            while (GPSWrapper.CurrentWidget < -1)
            {
                GPSWrapper.CurrentWidget = GPSWrapper.WidgetsCount + GPSWrapper.CurrentWidget + 1;
            }
            while (GPSWrapper.CurrentWidget >= GPSWrapper.WidgetsCount)
            {
                GPSWrapper.CurrentWidget = GPSWrapper.CurrentWidget - GPSWrapper.WidgetsCount - 1;
            }
            if (GPSWrapper.CurrentWidget == -1)
            {
                ShowGrid();
                return;
            }
            ShowWidget(GPSWrapper.CurrentWidget);
        }

        /// <summary>
        /// Внешние команды
        /// </summary>
        /// <param name="nCommand"></param>
        public void ExternalCommand(int nCommand)
        {
            // May be called from outside the UI thread; the call is repeated on it through a
            // synchronous Invoke, and this call returns.
            if (InvokeRequired)
            {
                Invoke(new ExternalCommandDelegate(ExternalCommand), new object[] { nCommand });
                return;
            }
            // Numbers 0 to 8 select an action, and any other value is ignored.
            switch (nCommand)
            {
                case 0:
                    UpdateList();
                    break;
                case 1://prev widget
                    ShowPrevWidget();
                    break;
                case 2://next widget
                    ShowNextWidget();
                    break;
                case 3://reset widgets
                    ResetAllSensors();
                    break;
                case 4://send SMS
                    SendSMS(true);
                    break;
                case 5://show dialog
                    ShowOptionForm();
                    break;
                case 6://quit
                    // The exit prompt is always in Russian, and No is the default button.
                    DialogResult dlgResult = MessageBox.Show("Действительно выйти?", "Выход", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    if (dlgResult == DialogResult.Yes)
                    {
                        Close();
                    }
                    break;
                case 7:
                    // Each command flips one of the wrapper's flags, so sending it twice restores
                    // the previous state.
                    GPSWrapper.InvertHorz = !GPSWrapper.InvertHorz;
                    break;
                case 8:
                    GPSWrapper.InvertOrient = !GPSWrapper.InvertOrient;
                    break;
            }
        }
    }
}

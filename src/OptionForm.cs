/*
 * Shows and edits the application's settings in a three-tab dialog: connection type and serial
 * port, SMS reporting, and speed sound events. The caller sets the public properties before
 * showing the form and reads them back afterwards; Apply also writes the sound settings straight
 * into the SpeedEvent object it was given. The port search button starts a background thread that
 * opens each serial port in turn and looks for GPS sentences. That thread reaches the form through
 * static fields and reports back through Invoke-marshalled calls to UpdateProgressAndLabel and
 * StopSearch. While a search runs, most settings are disabled and the form refuses to close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace SpeedOMeter
{
	public class OptionForm : System.Windows.Forms.Form
	{
		#region Данные

		/// <summary>
		/// The object is held by reference, and Apply writes the edited values back into it.
		/// Reading the property therefore returns the same object with the user's changes.
		/// </summary>
		public SpeedEvent SpeedEvent
		{
			get { return m_cEvents; }
			set
			{
				m_cEvents = value;

				// All four boxes are cleared first, so a SpeedEvent with fewer limits cannot leave
				// checks behind from an earlier assignment.
				this.checkBoxSoundOnZero.Checked = false;
				this.checkBoxSoundOn1.Checked = false;
				this.checkBoxSoundOn2.Checked = false;
				this.checkBoxSoundOn3.Checked = false;

				if (m_cEvents != null)
				{
					this.checkBoxSoundOnZero.Checked = m_cEvents.BeepOnZero;

					// At most three limits map onto the three rows. For example, with two limits
					// rows 1 and 2 are filled, and row 3 keeps its designer values (150 and 10)
					// with its box unchecked.
					for (int i = 0; i < Math.Min(3, m_cEvents.Limits.Count); i++)
					{
						if (i == 0)
						{
							this.checkBoxSoundOn1.Checked = m_cEvents.Limits[i].UseSound;
							// Speed must lie within the control's 1..1000 range and SpeedInter
							// within 1..50, otherwise the NumericUpDown Value assignment throws.
							this.numericUpDownSpeed1.Value = (decimal)m_cEvents.Limits[i].Speed;
							this.numericUpDownSpeedInter1.Value = (decimal)m_cEvents.Limits[i].SpeedInter;
						}

						if (i == 1)
						{
							this.checkBoxSoundOn2.Checked = m_cEvents.Limits[i].UseSound;
							this.numericUpDownSpeed2.Value = (decimal)m_cEvents.Limits[i].Speed;
							this.numericUpDownSpeedInter2.Value = (decimal)m_cEvents.Limits[i].SpeedInter;
						}

						if (i == 2)
						{
							this.checkBoxSoundOn3.Checked = m_cEvents.Limits[i].UseSound;
							this.numericUpDownSpeed3.Value = (decimal)m_cEvents.Limits[i].Speed;
							this.numericUpDownSpeedInter3.Value = (decimal)m_cEvents.Limits[i].SpeedInter;
						}
					}
				}
				else
				{
					// With no SpeedEvent there is nothing for Apply to write to, so the sound
					// checkboxes are locked.
					this.checkBoxSoundOnZero.Enabled = false;
					this.checkBoxSoundOn1.Enabled = false;
					this.checkBoxSoundOn2.Enabled = false;
					this.checkBoxSoundOn3.Enabled = false;
				}

				// The enabled states are set here as well as in the CheckStateChanged handlers,
				// because assigning Checked the value it already has raises no change event.
				labelSpeedInter1.Enabled = checkBoxSoundOn1.Checked;
				numericUpDownSpeed1.Enabled = checkBoxSoundOn1.Checked;
				numericUpDownSpeedInter1.Enabled = checkBoxSoundOn1.Checked; 
				labelSpeedInter2.Enabled = checkBoxSoundOn2.Checked;
				numericUpDownSpeed2.Enabled = checkBoxSoundOn2.Checked;
				numericUpDownSpeedInter2.Enabled = checkBoxSoundOn2.Checked; 
				labelSpeedInter3.Enabled = checkBoxSoundOn3.Checked;
				numericUpDownSpeed3.Enabled = checkBoxSoundOn3.Checked; 
				numericUpDownSpeedInter3.Enabled = checkBoxSoundOn3.Checked; 
			}
		}

		public bool MaximizeWindows
		{
            get { return this.checkBoxMaximize.Checked; }
            set { this.checkBoxMaximize.Checked = value; }
		}

		public bool UseJoystick
		{
			get { return this.checkBoxUseJoystick.Checked; }
			set { this.checkBoxUseJoystick.Checked = value; }
		}

		/// <summary>
		/// The two radio buttons are set as a pair. Changing radioButtonCOM fires its
		/// CheckedChanged handler, which enables or disables the port controls.
		/// </summary>
		public bool UseGPSAPI
		{
			get { return this.radioButtonAPI.Checked; }
			set { this.radioButtonAPI.Checked = value; this.radioButtonCOM.Checked = !value; }
		}

		public bool AlwaysOn
		{
			get { return this.checkBoxAlwaysOn.Checked; }
			set { this.checkBoxAlwaysOn.Checked = value; }
		}

		public int ComPortSpeed
		{
			get
			{
				// Item 0 of the baud list is the non-numeric "auto" entry, so it fails conversion
				// and yields -9999. For example, "9600" gives 9600 and "Auto" gives -9999.
				try { return Convert.ToInt32(this.comboBoxPortSpeed.Text); }
				catch { return -9999; }
			}
			set
			{
				string str = value.ToString();
				// Finds the list item whose text equals the number. For example, 4800 selects
				// index 3. Any value not in the list, -9999 included, selects index 0, the auto
				// entry, so reading the property back gives -9999 again.
				for (int i = 0; i < this.comboBoxPortSpeed.Items.Count; i++)
				{
					if (this.comboBoxPortSpeed.Items[i].ToString() == str)
					{
						this.comboBoxPortSpeed.SelectedIndex = i;
						return;
					}
				}
				this.comboBoxPortSpeed.SelectedIndex = 0;
			}
		}

		public bool WriteLog
		{
			get { return this.checkBoxLog.Checked; }
			set { this.checkBoxLog.Checked = value; }
		}

		public string FileName
		{
			get { return this.textBoxFileName.Text; }
			set { this.textBoxFileName.Text = value; }
		}

		public string COMPort
		{
			get { return this.comboBoxPort.Text; }
			set { this.comboBoxPort.Text = value; }
		}

		public string SMSText
		{
			get { return this.textBoxSMS.Text; }
			set { this.textBoxSMS.Text = value; }
		}

		public string SMSAddress
		{
			get { return this.textBoxAddress.Text; }
			set { this.textBoxAddress.Text = value; }
		}

		public int SMSInterval
		{
			get { return (int)this.numericUpDownSMSTimer.Value; }
			set 
			{ 
				// Values outside the control's 1..1000 range are ignored, and the previous value
				// stays (1 at first). For example, 0 leaves the interval unchanged.
				if (value >= this.numericUpDownSMSTimer.Minimum && value <= this.numericUpDownSMSTimer.Maximum)
				{
					this.numericUpDownSMSTimer.Value = value;
				}
			}
		}

		public bool SendSMSIfChanged
		{
			get { return this.checkBoxOnlyChanged.Checked; }
			set { this.checkBoxOnlyChanged.Checked = value; }
		}


		/// <summary>
		/// Shares checkBoxTimer with the interval controls; its CheckStateChanged handler enables
		/// them only while it is checked.
		/// </summary>
		public bool SendSMS
		{
			get { return checkBoxTimer.Checked; }
			set { checkBoxTimer.Checked = value;}
		}

		#endregion
		#region Класс

		public OptionForm()
		{
			InitializeComponent();

			// Runs after InitializeComponent because every control must exist first.
			// LocalingRename replaces the Russian designer texts, and FillComPorts clears the port
			// list and fills it.
			this.checkBoxTimer.Checked = false;
            this.LocalingRename();
            this.FillComPorts();
		}

		/// <summary>
		/// Writes all three limit rows back only when the object has at least three limits, so a
		/// shorter list keeps its values. BeepOnZero is written in every case where an object is
		/// present.
		/// </summary>
		private void menuItemApply_Click(object sender, System.EventArgs e)
		{
			if (m_cEvents != null)
			{
                if (m_cEvents.Limits.Count >= 3)
                {
                    m_cEvents.Limits[0].Speed = (float)this.numericUpDownSpeed1.Value;
                    m_cEvents.Limits[0].SpeedInter = (float)this.numericUpDownSpeedInter1.Value;
                    m_cEvents.Limits[0].UseSound = this.checkBoxSoundOn1.Checked;
                    m_cEvents.Limits[1].Speed = (float)this.numericUpDownSpeed2.Value;
                    m_cEvents.Limits[1].SpeedInter = (float)this.numericUpDownSpeedInter2.Value;
                    m_cEvents.Limits[1].UseSound = this.checkBoxSoundOn2.Checked;
                    m_cEvents.Limits[2].Speed = (float)this.numericUpDownSpeed3.Value;
                    m_cEvents.Limits[2].SpeedInter = (float)this.numericUpDownSpeedInter3.Value;
                    m_cEvents.Limits[2].UseSound = this.checkBoxSoundOn3.Checked;
                }
                
                m_cEvents.BeepOnZero = this.checkBoxSoundOnZero.Checked;
			}

			// Closing detaches the menu, once the close is not refused; Cancel does the same.
			this.DialogResult = DialogResult.OK;
		}

		private void menuItemCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			// The dialog opens at the current file name, and the text box changes only when the
			// user confirms.
			SaveFileDialog oSD = new SaveFileDialog();
			oSD.FileName = this.textBoxFileName.Text;

            if (GPSWrapper.IsRussianLocale())
			    oSD.Filter = "Файлы маршрутов|*.csv|Все файлы|*.*";
            else
                oSD.Filter = "Log files|*.csv|All files|*.*";

			if (oSD.ShowDialog() == DialogResult.OK)
				this.textBoxFileName.Text = oSD.FileName;
		}

        /// <summary>
        /// The list comes from GetComPortNames, so with no ports reported it holds the fallback
        /// COM1..COM20 names.
        /// </summary>
        protected void FillComPorts()
        {
            this.comboBoxPort.Items.Clear();

            string[] ports = OptionForm.GetComPortNames();
            foreach (string strPort in ports)
            {
                this.comboBoxPort.Items.Add(strPort);
            }
        }

        /// <summary>
        /// The same button both starts and stops the search: m_bPortSearching selects the branch.
        /// </summary>
        private void btnAuto_Click(object sender, EventArgs e)
        {
            if (m_bPortSearching)
            {
                DialogResult dr = DialogResult.None;
                if (GPSWrapper.IsRussianLocale())
                    dr = MessageBox.Show("Остановить поиск?", "Поиск порта", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                else
                    dr = MessageBox.Show("Abort searching?", "Port searching", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                if (dr == DialogResult.Yes)
                {
                    // The port is closed and the thread aborted here, so the thread never reaches
                    // its own StopSearch call. That is why this branch resets the progress UI and
                    // buttons itself.
                    if (m_cPortRead.IsOpen)
                        m_cPortRead.Close();
                    if (m_cThreadFind != null)
                        m_cThreadFind.Abort();
                    m_bPortSearchingStop = true;

                    m_bPortSearching = false;
                    labelProgress.Visible = false;
                    progressBar1.Visible = false;
                    progressBar1.Value = 0;
                    labelProgress.Text = "";
                    if (GPSWrapper.IsRussianLocale())
                        btnAuto.Text = "Найти";
                    else
                        btnAuto.Text = "Search";
                    EnableItems(true);
                    labelProgress.Enabled = false;
                    progressBar1.Enabled = false;
                }

                return;
            }

            m_bPortSearchingStop = false;

            // This list only sizes the progress bar; the thread builds its own list when it
            // starts.
            string[] ports = OptionForm.GetComPortNames();

            // EnableItems locks every setting, the button that stops the search too, so that
            // button is turned back on by itself below.
            this.EnableItems(false);

            this.btnAuto.Enabled = true;
            if (GPSWrapper.IsRussianLocale())
                btnAuto.Text = "Стоп";
            else
                btnAuto.Text = "Abort";

            this.labelProgress.Enabled = true;
            this.progressBar1.Enabled = true;

            this.labelProgress.Visible = true;
            this.progressBar1.Visible = true;
            // Ten steps per port, matching FindPortThreadProc; e.g. 3 ports give a maximum of 30.
            this.progressBar1.Maximum = ports.Length * 10;
            
            // The thread procedure is static, so the form is handed to it through this static
            // field before the thread starts.
            m_cForm = this;
            this.m_cThreadFind = new Thread(new ThreadStart(OptionForm.FindPortThreadProc));
            this.m_cThreadFind.Start();
        }

        /// <summary>
        /// Controls on the first tab are disabled one by one rather than the whole page. Callers
        /// can then re-enable single ones, such as the button, progress bar and label, while the
        /// other two tabs are disabled as a whole.
        /// </summary>
        protected void EnableItems(bool bEnable)
        {
            for (int i = 0; i < tabPage1.Controls.Count; i++)
                tabPage1.Controls[i].Enabled = bEnable;
            tabPage2.Enabled = bEnable;
            tabPage3.Enabled = bEnable;
        }

        private void OptionForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A running search blocks closing, so the form cannot go away while the worker thread
            // still calls back into it. The flag is cleared by the thread just before its final
            // StopSearch call.
            e.Cancel = OptionForm.m_bPortSearching;

            if (!e.Cancel)
                Menu = null;
        }

        /// <summary>
        /// Called from the worker thread. Invoke runs the same method again on the UI thread and
        /// blocks the worker until it returns.
        /// </summary>
        public void UpdateProgressAndLabel(int nProgress, string strTextLabel)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateProgressLabelDelegate(this.UpdateProgressAndLabel), new object[] { nProgress, strTextLabel });
                return;
            }

            // Exceptions from setting the label or bar are swallowed, so a progress value the bar
            // rejects does not kill the worker thread.
            try
            {
                this.labelProgress.Text = strTextLabel;
                this.progressBar1.Value = nProgress;
            }
            catch { }
        }

        /// <summary>
        /// Receives the search result on the UI thread. An empty string means no port produced a
        /// GPS line; otherwise the name goes into the port box and the user is told.
        /// </summary>
        public void StopSearch(string strComPort)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new StopSearchDelegate(this.StopSearch), new object[] { strComPort });

                return;
            }

            if (strComPort != "")
            {
                this.comboBoxPort.Text = strComPort;
                if (GPSWrapper.IsRussianLocale())
                    MessageBox.Show("Порт найден: " + this.comboBoxPort.Text, "Поиск порта");
                else
                    MessageBox.Show("Port found: " + this.comboBoxPort.Text, "Port searching");
            }
            else
            {
                if (GPSWrapper.IsRussianLocale())
                    MessageBox.Show("Не удалось найти порт", "Ошибка");
                else
                    MessageBox.Show("Port not found", "Error");
            }

            // Returns the progress bar, label, button text and settings to their state before the
            // search.
            this.labelProgress.Visible = false;
            this.progressBar1.Visible = false;
            this.progressBar1.Value = 0;
            this.labelProgress.Text = "";

            if (GPSWrapper.IsRussianLocale())
                btnAuto.Text = "Найти";
            else
                btnAuto.Text = "Search";
            EnableItems(true);
            this.labelProgress.Enabled = false;
            this.progressBar1.Enabled = false;
        }

        /// <summary>
        /// Probes each port in order and stops at the first one whose output contains "$GP", the
        /// prefix of GPS sentences in NMEA. Each port gets a block of ten progress steps. For
        /// example, with COM1..COM3, COM2 starts at 10 and a match on its second read leaves
        /// progress at 12 and returns "COM2".
        /// </summary>
        protected static void FindPortThreadProc()
        {
            if (OptionForm.m_cForm == null)
                return;

            // The flag is raised here by the thread itself, not by the button handler.
            OptionForm.m_bPortSearching = true;
            int nProgress = 0;
            string strResult = "";

            string[] ports = OptionForm.GetComPortNames();
            int nCountPort = 0;
            foreach (string strPort in ports)
            {
                nProgress = nCountPort * 10;
                nCountPort++;
                try
                {
                    // The stop flag is checked once per port, so a request takes effect only after
                    // the current port finishes.
                    if (m_bPortSearchingStop)
                        break;

                    if (GPSWrapper.IsRussianLocale())
                        OptionForm.m_cForm.UpdateProgressAndLabel(nProgress, "Поиск порта: " + strPort);
                    else
                        OptionForm.m_cForm.UpdateProgressAndLabel(nProgress, "Port checking: " + strPort);

                    // A single static SerialPort is reused for every port by changing PortName,
                    // and it must be closed before the name changes.
                    OptionForm.m_cPortRead.PortName = strPort;
                    if (!OptionForm.m_cPortRead.IsOpen)
                        OptionForm.m_cPortRead.Open();
                    if (!OptionForm.m_cPortRead.IsOpen)
                        continue;

                    // With a ten second timeout, a silent port throws TimeoutException on its
                    // first read. The catch then closes it and the loop moves on, so each silent
                    // port costs about ten seconds.
                    OptionForm.m_cPortRead.ReadTimeout = 10000;
                    for (int i = 0; i < 10; i++)
                    {
                        nProgress++;
                        if (GPSWrapper.IsRussianLocale())
                            OptionForm.m_cForm.UpdateProgressAndLabel(nProgress, "Поиск порта: " + strPort);
                        else
                            OptionForm.m_cForm.UpdateProgressAndLabel(nProgress, "Port checking: " + strPort);

                        // Reads up to ten lines per port. A port that sends ten lines without
                        // "$GP" is closed and treated as not found.
                        string strLine = OptionForm.m_cPortRead.ReadLine();
						if (strLine.IndexOf("$GP") != -1)
						{
                            strResult = strPort;
                            break;
						}
                    }
                    if (OptionForm.m_cPortRead.IsOpen)
                        OptionForm.m_cPortRead.Close();
                    if (strResult.Length > 0)
                        break;
                }
                catch (Exception)
                {
                    // Any failure, such as a port that cannot open or a read timeout, only skips
                    // that port. Closing is attempted again and its own errors are ignored.
                    try
                    {
                        if (OptionForm.m_cPortRead.IsOpen)
                            OptionForm.m_cPortRead.Close();
                    }
                    catch { }
                }
            }

            // The searching flag is cleared before StopSearch, so the form can close once the
            // result is shown. The static form reference is dropped last.
            OptionForm.m_bPortSearching = false;
            OptionForm.m_cForm.StopSearch(strResult);
            OptionForm.m_cForm = null;
        }

        protected static string[] GetComPortNames()
        {
            // When the system reports no ports, twenty names are made up instead: i = 0 gives
            // "COM1" and i = 19 gives "COM20".
            string[] ports = System.IO.Ports.SerialPort.GetPortNames();

            if (ports == null || ports.Length == 0)
            {
                ports = new string[20];
                for (int i = 0; i < ports.Length; i++)
                    ports[i] = "COM" + (i + 1).ToString();
            }
            return ports;
        }

        /// <summary>
        /// The designer texts are Russian, so this runs only for other locales and overwrites them
        /// with English. List items 0 to 5 follow the designer order, and item 6 keeps its designer
        /// text.
        /// </summary>
        protected void LocalingRename()
        {
            if (GPSWrapper.IsRussianLocale())
                return;

            this.labelConnection.Text = "Connection type";
            this.labelEvents.Text = "Sound events";
            this.radioButtonCOM.Text = "COM port(NMEA)";
            this.btnAuto.Text = "Search";
            this.checkBoxLog.Text = "Enable logging";
            this.checkBoxAlwaysOn.Text = "Prevent hide and sleep";
            this.checkBoxSoundOnZero.Text = "Event on stop";
            this.checkBoxSoundOn1.Text = "Event on speed";
            this.checkBoxSoundOn2.Text = "Event on speed";
            this.checkBoxSoundOn3.Text = "Event on speed";
            this.labelProgress.Text = "Checking ";
            this.menuItemApply.Text = "Apply";
            this.menuItemCancel.Text = "Cancel";
            this.checkBoxTimer.Text = "Send every";
            this.checkBoxOnlyChanged.Text = "Only if pos changed";
            this.labelAddress.Text = "Select numbers";
            this.labelMinute.Text = "min";
            this.labelSMS.Text = "Edit text";
            this.listViewTag.Columns[0].Text = "Tags";
            this.listViewTag.Items[0].Text = "Latitude";
            this.listViewTag.Items[1].Text = "Longitude";
            this.listViewTag.Items[2].Text = "Speed";
            this.listViewTag.Items[3].Text = "Time";
            this.listViewTag.Items[4].Text = "Altitude";
            this.listViewTag.Items[5].Text = "Azimuth";
            this.tabPage1.Text = "Common";
            this.tabPage3.Text = "Events";
            // Replacing item 0 keeps the baud list order, so index 0 stays the non-numeric auto
            // entry that ComPortSpeed relies on.
            this.comboBoxPortSpeed.Items[0] = "Auto";
            this.labelPortSpeed.Text = "Port baudrate";
            this.checkBoxUseJoystick.Text = "Joystick change widgets";
            this.labelSpeedInter1.Text = "repeat interval";
            this.labelSpeedInter2.Text = "repeat interval";
            this.labelSpeedInter3.Text = "repeat interval";
            this.Text = "Parameters";
        }

        /// <summary>
        /// The interval and changed-only options matter only while periodic sending is on.
        /// </summary>
        private void checkBoxTimer_CheckStateChanged(object sender, EventArgs e)
        {
            this.checkBoxOnlyChanged.Enabled = this.checkBoxTimer.Checked;
            this.numericUpDownSMSTimer.Enabled = this.checkBoxTimer.Checked;
        }

        /// <summary>
        /// The current numbers are passed in and replaced only when the contact form returns OK.
        /// The form is disposed either way.
        /// </summary>
        private void btnAddressBrowse_Click(object sender, EventArgs e)
        {
            SelectContactForm frm = new SelectContactForm();
            frm.SelectedNumbers = this.textBoxAddress.Text;
            frm.Owner = this;
            if (frm.ShowDialog() == DialogResult.OK)
            {
                this.textBoxAddress.Text = frm.SelectedNumbers;
            }
            frm.Dispose();
        }

        /// <summary>
        /// Inserts a localized word and a %Name% tag at the caret, replacing any selected text in
        /// the message. The index follows the designer's item order: 0 latitude through 5 azimuth,
        /// and 6 the maps link.
        /// </summary>
        private void listViewTag_ItemActivate(object sender, EventArgs e)
        {
            if (this.listViewTag.SelectedIndices == null || this.listViewTag.SelectedIndices.Count == 0)
                return;

            string strTag = "";
            switch (this.listViewTag.SelectedIndices[0])
            {
                case 0:
                    if (GPSWrapper.IsRussianLocale())
                        strTag = "широта '%Latitude%'";
                    else
                        strTag = "latitude '%Latitude%'";
                    break;
                case 1:
                    if (GPSWrapper.IsRussianLocale())
                        strTag = "долгота '%Longitude%'";
                    else
                        strTag = "longitude '%Longitude%'";
                    break;
                case 2:
                    if (GPSWrapper.IsRussianLocale())
                        strTag = "скорость '%Speed%'";
                    else
                        strTag = "speed '%Speed%'";
                    break;
                case 3:
                    if (GPSWrapper.IsRussianLocale())
                        strTag = "время '%Time%'";
                    else
                        strTag = "time '%Time%'";
                    break;
                case 4:
                    if (GPSWrapper.IsRussianLocale())
                        strTag = "высота '%Altitude%'";
                    else
                        strTag = "altitude '%Altitude%'";
                    break;
                case 5:
                    if (GPSWrapper.IsRussianLocale())
                        strTag = "азимут '%Azimuth%'";
                    else
                        strTag = "azimuth '%Azimuth%'";
                    break;
                case 6:
                    if (GPSWrapper.IsRussianLocale())
                        strTag = "я здесь %GoogleMaps%";
                    else
                        strTag = "I'm here %GoogleMaps%";
                    break;
            }

            this.textBoxSMS.SelectedText = strTag;
        }

        /// <summary>
        /// Both buttons are set explicitly on click, so exactly one connection type is checked.
        /// </summary>
        private void radioButtonAPI_Click(object sender, EventArgs e)
        {
            this.radioButtonAPI.Checked = true;
            this.radioButtonCOM.Checked = false;
        }

        private void radioButtonCOM_Click(object sender, EventArgs e)
        {
            this.radioButtonAPI.Checked = false;
            this.radioButtonCOM.Checked = true;
        }

        /// <summary>
        /// Port name, baud rate and port search are usable only for the COM connection.
        /// </summary>
        private void radioButtonCOM_CheckedChanged(object sender, EventArgs e)
        {
            this.comboBoxPort.Enabled = this.radioButtonCOM.Checked;
            this.comboBoxPortSpeed.Enabled = this.radioButtonCOM.Checked;
            this.btnAuto.Enabled = this.radioButtonCOM.Checked;
        }

        /// <summary>
        /// Re-applies the dependent enabled states after the caller has set properties, since those
        /// setters may not have raised change events.
        /// </summary>
        private void OptionForm_Load(object sender, EventArgs e)
        {
            this.comboBoxPort.Enabled = this.radioButtonCOM.Checked;
            this.comboBoxPortSpeed.Enabled = this.radioButtonCOM.Checked;
            this.btnAuto.Enabled = this.radioButtonCOM.Checked;
            this.checkBoxOnlyChanged.Enabled = this.checkBoxTimer.Checked;
            this.numericUpDownSMSTimer.Enabled = this.checkBoxTimer.Checked;
        }

        /// <summary>
        /// Each sound row's speed, interval and label are editable only while its box is checked;
        /// rows 2 and 3 follow the same rule.
        /// </summary>
        private void checkBoxSoundOn1_CheckStateChanged(object sender, EventArgs e)
        {
            this.labelSpeedInter1.Enabled = this.checkBoxSoundOn1.Checked;
            this.numericUpDownSpeed1.Enabled = this.checkBoxSoundOn1.Checked;
            this.numericUpDownSpeedInter1.Enabled = this.checkBoxSoundOn1.Checked;
        }

        private void checkBoxSoundOn2_CheckStateChanged(object sender, EventArgs e)
        {
            this.labelSpeedInter2.Enabled = this.checkBoxSoundOn2.Checked;
            this.numericUpDownSpeed2.Enabled = this.checkBoxSoundOn2.Checked;
            this.numericUpDownSpeedInter2.Enabled = this.checkBoxSoundOn2.Checked;
        }

        private void checkBoxSoundOn3_CheckStateChanged(object sender, EventArgs e)
        {
            this.labelSpeedInter3.Enabled = this.checkBoxSoundOn3.Checked;
            this.numericUpDownSpeed3.Enabled = this.checkBoxSoundOn3.Checked;
            this.numericUpDownSpeedInter3.Enabled = this.checkBoxSoundOn3.Checked;
        }

        /// <summary>
        /// Disposes the component container when there is one, then lets the base form release the
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
		#endregion
        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the Russian-labelled layout. The baud list order with "auto" first, the order of
        /// the seven tag items, and the NumericUpDown ranges (speed 1..1000, interval 1..50, SMS
        /// minutes 1..1000) are all relied on by the code above.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem();
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem();
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem();
            System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem();
            System.Windows.Forms.ListViewItem listViewItem5 = new System.Windows.Forms.ListViewItem();
            System.Windows.Forms.ListViewItem listViewItem6 = new System.Windows.Forms.ListViewItem();
            System.Windows.Forms.ListViewItem listViewItem7 = new System.Windows.Forms.ListViewItem();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemApply = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.comboBoxPort = new System.Windows.Forms.ComboBox();
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.checkBoxLog = new System.Windows.Forms.CheckBox();
            this.btnAuto = new System.Windows.Forms.Button();
            this.checkBoxAlwaysOn = new System.Windows.Forms.CheckBox();
            this.labelProgress = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.checkBoxMaximize = new System.Windows.Forms.CheckBox();
            this.checkBoxUseJoystick = new System.Windows.Forms.CheckBox();
            this.radioButtonAPI = new System.Windows.Forms.RadioButton();
            this.labelConnection = new System.Windows.Forms.Label();
            this.radioButtonCOM = new System.Windows.Forms.RadioButton();
            this.comboBoxPortSpeed = new System.Windows.Forms.ComboBox();
            this.labelPortSpeed = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.listViewTag = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.checkBoxOnlyChanged = new System.Windows.Forms.CheckBox();
            this.labelMinute = new System.Windows.Forms.Label();
            this.numericUpDownSMSTimer = new System.Windows.Forms.NumericUpDown();
            this.checkBoxTimer = new System.Windows.Forms.CheckBox();
            this.btnAddressBrowse = new System.Windows.Forms.Button();
            this.textBoxAddress = new System.Windows.Forms.TextBox();
            this.labelAddress = new System.Windows.Forms.Label();
            this.labelSMS = new System.Windows.Forms.Label();
            this.textBoxSMS = new System.Windows.Forms.TextBox();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.labelEvents = new System.Windows.Forms.Label();
            this.numericUpDownSpeed3 = new System.Windows.Forms.NumericUpDown();
            this.checkBoxSoundOn3 = new System.Windows.Forms.CheckBox();
            this.checkBoxSoundOnZero = new System.Windows.Forms.CheckBox();
            this.numericUpDownSpeed2 = new System.Windows.Forms.NumericUpDown();
            this.checkBoxSoundOn1 = new System.Windows.Forms.CheckBox();
            this.checkBoxSoundOn2 = new System.Windows.Forms.CheckBox();
            this.numericUpDownSpeed1 = new System.Windows.Forms.NumericUpDown();
            this.labelSpeedInter1 = new System.Windows.Forms.Label();
            this.numericUpDownSpeedInter1 = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownSpeedInter2 = new System.Windows.Forms.NumericUpDown();
            this.labelSpeedInter2 = new System.Windows.Forms.Label();
            this.numericUpDownSpeedInter3 = new System.Windows.Forms.NumericUpDown();
            this.labelSpeedInter3 = new System.Windows.Forms.Label();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemApply);
            this.mainMenu1.MenuItems.Add(this.menuItemCancel);
            // 
            // menuItemApply
            // 
            this.menuItemApply.Text = "Применить";
            this.menuItemApply.Click += new System.EventHandler(this.menuItemApply_Click);
            // 
            // menuItemCancel
            // 
            this.menuItemCancel.Text = "Отменить";
            this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
            // 
            // comboBoxPort
            // 
            this.comboBoxPort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxPort.Location = new System.Drawing.Point(133, 44);
            this.comboBoxPort.Name = "comboBoxPort";
            this.comboBoxPort.Size = new System.Drawing.Size(55, 22);
            this.comboBoxPort.TabIndex = 1;
            // 
            // textBoxFileName
            // 
            this.textBoxFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxFileName.Location = new System.Drawing.Point(5, 143);
            this.textBoxFileName.Name = "textBoxFileName";
            this.textBoxFileName.Size = new System.Drawing.Size(211, 21);
            this.textBoxFileName.TabIndex = 6;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.Location = new System.Drawing.Point(215, 143);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(22, 21);
            this.btnBrowse.TabIndex = 7;
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // checkBoxLog
            // 
            this.checkBoxLog.Location = new System.Drawing.Point(5, 119);
            this.checkBoxLog.Name = "checkBoxLog";
            this.checkBoxLog.Size = new System.Drawing.Size(161, 20);
            this.checkBoxLog.TabIndex = 11;
            this.checkBoxLog.Text = "Записывать маршрут";
            // 
            // btnAuto
            // 
            this.btnAuto.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAuto.Location = new System.Drawing.Point(188, 44);
            this.btnAuto.Name = "btnAuto";
            this.btnAuto.Size = new System.Drawing.Size(45, 22);
            this.btnAuto.TabIndex = 13;
            this.btnAuto.Text = "Найти";
            this.btnAuto.Click += new System.EventHandler(this.btnAuto_Click);
            // 
            // checkBoxAlwaysOn
            // 
            this.checkBoxAlwaysOn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxAlwaysOn.Location = new System.Drawing.Point(5, 170);
            this.checkBoxAlwaysOn.Name = "checkBoxAlwaysOn";
            this.checkBoxAlwaysOn.Size = new System.Drawing.Size(227, 20);
            this.checkBoxAlwaysOn.TabIndex = 15;
            this.checkBoxAlwaysOn.Text = "Не выключать устройство";
            // 
            // labelProgress
            // 
            this.labelProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelProgress.Location = new System.Drawing.Point(3, 215);
            this.labelProgress.Name = "labelProgress";
            this.labelProgress.Size = new System.Drawing.Size(228, 16);
            this.labelProgress.Text = "Поиск порта: ";
            this.labelProgress.Visible = false;
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(5, 233);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(228, 10);
            this.progressBar1.Visible = false;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(240, 268);
            this.tabControl1.TabIndex = 27;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.checkBoxMaximize);
            this.tabPage1.Controls.Add(this.checkBoxUseJoystick);
            this.tabPage1.Controls.Add(this.radioButtonAPI);
            this.tabPage1.Controls.Add(this.labelConnection);
            this.tabPage1.Controls.Add(this.radioButtonCOM);
            this.tabPage1.Controls.Add(this.comboBoxPortSpeed);
            this.tabPage1.Controls.Add(this.labelPortSpeed);
            this.tabPage1.Controls.Add(this.labelProgress);
            this.tabPage1.Controls.Add(this.checkBoxAlwaysOn);
            this.tabPage1.Controls.Add(this.btnAuto);
            this.tabPage1.Controls.Add(this.progressBar1);
            this.tabPage1.Controls.Add(this.checkBoxLog);
            this.tabPage1.Controls.Add(this.btnBrowse);
            this.tabPage1.Controls.Add(this.textBoxFileName);
            this.tabPage1.Controls.Add(this.comboBoxPort);
            this.tabPage1.Location = new System.Drawing.Point(0, 0);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(240, 245);
            this.tabPage1.Text = "Общие";
            // 
            // checkBoxMaximize
            // 
            this.checkBoxMaximize.Location = new System.Drawing.Point(5, 192);
            this.checkBoxMaximize.Name = "checkBoxMaximize";
            this.checkBoxMaximize.Size = new System.Drawing.Size(231, 20);
            this.checkBoxMaximize.TabIndex = 44;
            this.checkBoxMaximize.Text = "Максимизировать окно";
            // 
            // checkBoxUseJoystick
            // 
            this.checkBoxUseJoystick.Location = new System.Drawing.Point(5, 96);
            this.checkBoxUseJoystick.Name = "checkBoxUseJoystick";
            this.checkBoxUseJoystick.Size = new System.Drawing.Size(228, 20);
            this.checkBoxUseJoystick.TabIndex = 39;
            this.checkBoxUseJoystick.Text = "Менять виджеты джойстиком";
            // 
            // radioButtonAPI
            // 
            this.radioButtonAPI.Location = new System.Drawing.Point(5, 23);
            this.radioButtonAPI.Name = "radioButtonAPI";
            this.radioButtonAPI.Size = new System.Drawing.Size(100, 20);
            this.radioButtonAPI.TabIndex = 34;
            this.radioButtonAPI.Text = "GPS API";
            this.radioButtonAPI.Click += new System.EventHandler(this.radioButtonAPI_Click);
            // 
            // labelConnection
            // 
            this.labelConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelConnection.Location = new System.Drawing.Point(5, 4);
            this.labelConnection.Name = "labelConnection";
            this.labelConnection.Size = new System.Drawing.Size(231, 20);
            this.labelConnection.Text = "Тип подключения";
            // 
            // radioButtonCOM
            // 
            this.radioButtonCOM.Location = new System.Drawing.Point(5, 45);
            this.radioButtonCOM.Name = "radioButtonCOM";
            this.radioButtonCOM.Size = new System.Drawing.Size(122, 20);
            this.radioButtonCOM.TabIndex = 32;
            this.radioButtonCOM.Text = "COM порт(NMEA)";
            this.radioButtonCOM.Click += new System.EventHandler(this.radioButtonCOM_Click);
            this.radioButtonCOM.CheckedChanged += new System.EventHandler(this.radioButtonCOM_CheckedChanged);
            // 
            // comboBoxPortSpeed
            // 
            this.comboBoxPortSpeed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxPortSpeed.Items.Add("Авто");
            this.comboBoxPortSpeed.Items.Add("300");
            this.comboBoxPortSpeed.Items.Add("2400");
            this.comboBoxPortSpeed.Items.Add("4800");
            this.comboBoxPortSpeed.Items.Add("9600");
            this.comboBoxPortSpeed.Items.Add("19200");
            this.comboBoxPortSpeed.Items.Add("38400");
            this.comboBoxPortSpeed.Items.Add("57600");
            this.comboBoxPortSpeed.Items.Add("115200");
            this.comboBoxPortSpeed.Location = new System.Drawing.Point(133, 70);
            this.comboBoxPortSpeed.Name = "comboBoxPortSpeed";
            this.comboBoxPortSpeed.Size = new System.Drawing.Size(100, 22);
            this.comboBoxPortSpeed.TabIndex = 27;
            // 
            // labelPortSpeed
            // 
            this.labelPortSpeed.Location = new System.Drawing.Point(7, 72);
            this.labelPortSpeed.Name = "labelPortSpeed";
            this.labelPortSpeed.Size = new System.Drawing.Size(106, 20);
            this.labelPortSpeed.Text = "Скорость порта";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.listViewTag);
            this.tabPage2.Controls.Add(this.checkBoxOnlyChanged);
            this.tabPage2.Controls.Add(this.labelMinute);
            this.tabPage2.Controls.Add(this.numericUpDownSMSTimer);
            this.tabPage2.Controls.Add(this.checkBoxTimer);
            this.tabPage2.Controls.Add(this.btnAddressBrowse);
            this.tabPage2.Controls.Add(this.textBoxAddress);
            this.tabPage2.Controls.Add(this.labelAddress);
            this.tabPage2.Controls.Add(this.labelSMS);
            this.tabPage2.Controls.Add(this.textBoxSMS);
            this.tabPage2.Location = new System.Drawing.Point(0, 0);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(232, 242);
            this.tabPage2.Text = "SMS";
            // 
            // listViewTag
            // 
            this.listViewTag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewTag.Columns.Add(this.columnHeader1);
            this.listViewTag.FullRowSelect = true;
            this.listViewTag.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            listViewItem1.Text = "Широта";
            listViewItem2.Text = "Долгота";
            listViewItem3.Text = "Скорость";
            listViewItem4.Text = "Время";
            listViewItem5.Text = "Высота";
            listViewItem6.Text = "Азимут";
            listViewItem7.Text = "GMaps";
            this.listViewTag.Items.Add(listViewItem1);
            this.listViewTag.Items.Add(listViewItem2);
            this.listViewTag.Items.Add(listViewItem3);
            this.listViewTag.Items.Add(listViewItem4);
            this.listViewTag.Items.Add(listViewItem5);
            this.listViewTag.Items.Add(listViewItem6);
            this.listViewTag.Items.Add(listViewItem7);
            this.listViewTag.Location = new System.Drawing.Point(155, 103);
            this.listViewTag.Name = "listViewTag";
            this.listViewTag.Size = new System.Drawing.Size(74, 139);
            this.listViewTag.TabIndex = 9;
            this.listViewTag.View = System.Windows.Forms.View.Details;
            this.listViewTag.ItemActivate += new System.EventHandler(this.listViewTag_ItemActivate);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Тэги";
            this.columnHeader1.Width = 60;
            // 
            // checkBoxOnlyChanged
            // 
            this.checkBoxOnlyChanged.Location = new System.Drawing.Point(3, 80);
            this.checkBoxOnlyChanged.Name = "checkBoxOnlyChanged";
            this.checkBoxOnlyChanged.Size = new System.Drawing.Size(234, 20);
            this.checkBoxOnlyChanged.TabIndex = 8;
            this.checkBoxOnlyChanged.Text = "только если положение изменилось";
            // 
            // labelMinute
            // 
            this.labelMinute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelMinute.Location = new System.Drawing.Point(202, 56);
            this.labelMinute.Name = "labelMinute";
            this.labelMinute.Size = new System.Drawing.Size(27, 20);
            this.labelMinute.Text = "мин";
            // 
            // numericUpDownSMSTimer
            // 
            this.numericUpDownSMSTimer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownSMSTimer.Location = new System.Drawing.Point(143, 54);
            this.numericUpDownSMSTimer.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericUpDownSMSTimer.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownSMSTimer.Name = "numericUpDownSMSTimer";
            this.numericUpDownSMSTimer.Size = new System.Drawing.Size(53, 22);
            this.numericUpDownSMSTimer.TabIndex = 6;
            this.numericUpDownSMSTimer.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // checkBoxTimer
            // 
            this.checkBoxTimer.Location = new System.Drawing.Point(3, 54);
            this.checkBoxTimer.Name = "checkBoxTimer";
            this.checkBoxTimer.Size = new System.Drawing.Size(134, 20);
            this.checkBoxTimer.TabIndex = 5;
            this.checkBoxTimer.Text = "Отсылать каждые";
            this.checkBoxTimer.CheckStateChanged += new System.EventHandler(this.checkBoxTimer_CheckStateChanged);
            // 
            // btnAddressBrowse
            // 
            this.btnAddressBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddressBrowse.Location = new System.Drawing.Point(208, 27);
            this.btnAddressBrowse.Name = "btnAddressBrowse";
            this.btnAddressBrowse.Size = new System.Drawing.Size(21, 21);
            this.btnAddressBrowse.TabIndex = 4;
            this.btnAddressBrowse.Text = "...";
            this.btnAddressBrowse.Click += new System.EventHandler(this.btnAddressBrowse_Click);
            // 
            // textBoxAddress
            // 
            this.textBoxAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxAddress.Location = new System.Drawing.Point(3, 27);
            this.textBoxAddress.Name = "textBoxAddress";
            this.textBoxAddress.Size = new System.Drawing.Size(205, 21);
            this.textBoxAddress.TabIndex = 3;
            // 
            // labelAddress
            // 
            this.labelAddress.Location = new System.Drawing.Point(3, 4);
            this.labelAddress.Name = "labelAddress";
            this.labelAddress.Size = new System.Drawing.Size(230, 20);
            this.labelAddress.Text = "Выбор адресатов";
            // 
            // labelSMS
            // 
            this.labelSMS.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSMS.Location = new System.Drawing.Point(3, 103);
            this.labelSMS.Name = "labelSMS";
            this.labelSMS.Size = new System.Drawing.Size(146, 17);
            this.labelSMS.Text = "Текст сообщения";
            // 
            // textBoxSMS
            // 
            this.textBoxSMS.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSMS.Location = new System.Drawing.Point(3, 123);
            this.textBoxSMS.Multiline = true;
            this.textBoxSMS.Name = "textBoxSMS";
            this.textBoxSMS.Size = new System.Drawing.Size(146, 119);
            this.textBoxSMS.TabIndex = 0;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.numericUpDownSpeedInter3);
            this.tabPage3.Controls.Add(this.labelSpeedInter3);
            this.tabPage3.Controls.Add(this.numericUpDownSpeedInter2);
            this.tabPage3.Controls.Add(this.labelSpeedInter2);
            this.tabPage3.Controls.Add(this.numericUpDownSpeedInter1);
            this.tabPage3.Controls.Add(this.labelSpeedInter1);
            this.tabPage3.Controls.Add(this.labelEvents);
            this.tabPage3.Controls.Add(this.numericUpDownSpeed3);
            this.tabPage3.Controls.Add(this.checkBoxSoundOn3);
            this.tabPage3.Controls.Add(this.checkBoxSoundOnZero);
            this.tabPage3.Controls.Add(this.numericUpDownSpeed2);
            this.tabPage3.Controls.Add(this.checkBoxSoundOn1);
            this.tabPage3.Controls.Add(this.checkBoxSoundOn2);
            this.tabPage3.Controls.Add(this.numericUpDownSpeed1);
            this.tabPage3.Location = new System.Drawing.Point(0, 0);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(240, 245);
            this.tabPage3.Text = "Уведомления";
            // 
            // labelEvents
            // 
            this.labelEvents.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelEvents.Location = new System.Drawing.Point(7, 4);
            this.labelEvents.Name = "labelEvents";
            this.labelEvents.Size = new System.Drawing.Size(230, 20);
            this.labelEvents.Text = "Настройка звуковых уведомлений";
            // 
            // numericUpDownSpeed3
            // 
            this.numericUpDownSpeed3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownSpeed3.Location = new System.Drawing.Point(164, 165);
            this.numericUpDownSpeed3.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericUpDownSpeed3.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownSpeed3.Name = "numericUpDownSpeed3";
            this.numericUpDownSpeed3.Size = new System.Drawing.Size(68, 22);
            this.numericUpDownSpeed3.TabIndex = 30;
            this.numericUpDownSpeed3.Value = new decimal(new int[] { 150, 0, 0, 0 });
            // 
            // checkBoxSoundOn3
            // 
            this.checkBoxSoundOn3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxSoundOn3.Location = new System.Drawing.Point(6, 163);
            this.checkBoxSoundOn3.Name = "checkBoxSoundOn3";
            this.checkBoxSoundOn3.Size = new System.Drawing.Size(153, 20);
            this.checkBoxSoundOn3.TabIndex = 29;
            this.checkBoxSoundOn3.Text = "Сигнал при скорости";
            this.checkBoxSoundOn3.CheckStateChanged += new System.EventHandler(this.checkBoxSoundOn3_CheckStateChanged);
            // 
            // checkBoxSoundOnZero
            // 
            this.checkBoxSoundOnZero.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxSoundOnZero.Location = new System.Drawing.Point(6, 27);
            this.checkBoxSoundOnZero.Name = "checkBoxSoundOnZero";
            this.checkBoxSoundOnZero.Size = new System.Drawing.Size(230, 20);
            this.checkBoxSoundOnZero.TabIndex = 24;
            this.checkBoxSoundOnZero.Text = "Сигнал при остановке";
            // 
            // numericUpDownSpeed2
            // 
            this.numericUpDownSpeed2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownSpeed2.Location = new System.Drawing.Point(164, 109);
            this.numericUpDownSpeed2.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericUpDownSpeed2.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownSpeed2.Name = "numericUpDownSpeed2";
            this.numericUpDownSpeed2.Size = new System.Drawing.Size(68, 22);
            this.numericUpDownSpeed2.TabIndex = 28;
            this.numericUpDownSpeed2.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // checkBoxSoundOn1
            // 
            this.checkBoxSoundOn1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxSoundOn1.Location = new System.Drawing.Point(6, 53);
            this.checkBoxSoundOn1.Name = "checkBoxSoundOn1";
            this.checkBoxSoundOn1.Size = new System.Drawing.Size(153, 20);
            this.checkBoxSoundOn1.TabIndex = 25;
            this.checkBoxSoundOn1.Text = "Сигнал при скорости";
            this.checkBoxSoundOn1.CheckStateChanged += new System.EventHandler(this.checkBoxSoundOn1_CheckStateChanged);
            // 
            // checkBoxSoundOn2
            // 
            this.checkBoxSoundOn2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxSoundOn2.Location = new System.Drawing.Point(6, 109);
            this.checkBoxSoundOn2.Name = "checkBoxSoundOn2";
            this.checkBoxSoundOn2.Size = new System.Drawing.Size(153, 20);
            this.checkBoxSoundOn2.TabIndex = 27;
            this.checkBoxSoundOn2.Text = "Сигнал при скорости";
            this.checkBoxSoundOn2.CheckStateChanged += new System.EventHandler(this.checkBoxSoundOn2_CheckStateChanged);
            // 
            // numericUpDownSpeed1
            // 
            this.numericUpDownSpeed1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownSpeed1.Location = new System.Drawing.Point(164, 53);
            this.numericUpDownSpeed1.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericUpDownSpeed1.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownSpeed1.Name = "numericUpDownSpeed1";
            this.numericUpDownSpeed1.Size = new System.Drawing.Size(68, 22);
            this.numericUpDownSpeed1.TabIndex = 26;
            this.numericUpDownSpeed1.Value = new decimal(new int[] { 60, 0, 0, 0 });
            // 
            // labelSpeedInter1
            // 
            this.labelSpeedInter1.Location = new System.Drawing.Point(28, 82);
            this.labelSpeedInter1.Name = "labelSpeedInter1";
            this.labelSpeedInter1.Size = new System.Drawing.Size(132, 20);
            this.labelSpeedInter1.Text = "интервал повторения";
            // 
            // numericUpDownSpeedInter1
            // 
            this.numericUpDownSpeedInter1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownSpeedInter1.Location = new System.Drawing.Point(164, 81);
            this.numericUpDownSpeedInter1.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
            this.numericUpDownSpeedInter1.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownSpeedInter1.Name = "numericUpDownSpeedInter1";
            this.numericUpDownSpeedInter1.Size = new System.Drawing.Size(68, 22);
            this.numericUpDownSpeedInter1.TabIndex = 32;
            this.numericUpDownSpeedInter1.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // numericUpDownSpeedInter2
            // 
            this.numericUpDownSpeedInter2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownSpeedInter2.Location = new System.Drawing.Point(164, 137);
            this.numericUpDownSpeedInter2.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
            this.numericUpDownSpeedInter2.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownSpeedInter2.Name = "numericUpDownSpeedInter2";
            this.numericUpDownSpeedInter2.Size = new System.Drawing.Size(68, 22);
            this.numericUpDownSpeedInter2.TabIndex = 34;
            this.numericUpDownSpeedInter2.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // labelSpeedInter2
            // 
            this.labelSpeedInter2.Location = new System.Drawing.Point(28, 138);
            this.labelSpeedInter2.Name = "labelSpeedInter2";
            this.labelSpeedInter2.Size = new System.Drawing.Size(132, 20);
            this.labelSpeedInter2.Text = "интервал повторения";
            // 
            // numericUpDownSpeedInter3
            // 
            this.numericUpDownSpeedInter3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownSpeedInter3.Location = new System.Drawing.Point(164, 193);
            this.numericUpDownSpeedInter3.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
            this.numericUpDownSpeedInter3.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownSpeedInter3.Name = "numericUpDownSpeedInter3";
            this.numericUpDownSpeedInter3.Size = new System.Drawing.Size(68, 22);
            this.numericUpDownSpeedInter3.TabIndex = 37;
            this.numericUpDownSpeedInter3.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // labelSpeedInter3
            // 
            this.labelSpeedInter3.Location = new System.Drawing.Point(28, 194);
            this.labelSpeedInter3.Name = "labelSpeedInter3";
            this.labelSpeedInter3.Size = new System.Drawing.Size(132, 20);
            this.labelSpeedInter3.Text = "интервал повторения";
            // 
            // OptionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.tabControl1);
            this.Menu = this.mainMenu1;
            this.Name = "OptionForm";
            this.Text = "Настройки";
            this.Load += new System.EventHandler(this.OptionForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.OptionForm_Closing);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        #region Элементы

        /// <summary>
        /// The caller's event settings; may be null, in which case the sound section is locked and
        /// Apply skips it.
        /// </summary>
        protected SpeedEvent m_cEvents;
        /// <summary>
        /// Used with Invoke to run StopSearch on the UI thread.
        /// </summary>
        protected delegate void StopSearchDelegate(string strComPort);
        /// <summary>
        /// Used with Invoke to run UpdateProgressAndLabel on the UI thread.
        /// </summary>
        protected delegate void UpdateProgressLabelDelegate(int nProgress, string strText);

        /// <summary>
        /// Set by btnAuto_Click just before the search thread starts and cleared by the thread when
        /// it ends; the static thread procedure reaches the form only through it.
        /// </summary>
        protected static OptionForm m_cForm = null;
        /// <summary>
        /// Shared by all instances: true while the probing loop runs. Both the closing check and
        /// the search button read it.
        /// </summary>
        protected static bool m_bPortSearching = false;
        /// <summary>
        /// Set by the abort branch and read once per port by the search loop; reset before each new
        /// search.
        /// </summary>
        protected static bool m_bPortSearchingStop = false;
        /// <summary>
        /// One serial port object for the whole class, reused for every probe by changing its name;
        /// the abort branch closes it from the UI thread.
        /// </summary>
        protected static System.IO.Ports.SerialPort m_cPortRead = new System.IO.Ports.SerialPort();
        /// <summary>
        /// The running search thread, kept so the abort branch can stop it.
        /// </summary>
        private Thread m_cThreadFind;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemApply;
        private System.Windows.Forms.MenuItem menuItemCancel;
        private System.Windows.Forms.ComboBox comboBoxPort;
        private System.Windows.Forms.TextBox textBoxFileName;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.CheckBox checkBoxLog;
        private System.Windows.Forms.Button btnAuto;
        private System.Windows.Forms.CheckBox checkBoxAlwaysOn;
        private System.Windows.Forms.Label labelProgress;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TextBox textBoxSMS;
        private System.Windows.Forms.CheckBox checkBoxTimer;
        private System.Windows.Forms.Button btnAddressBrowse;
        private System.Windows.Forms.TextBox textBoxAddress;
        private System.Windows.Forms.Label labelAddress;
        private System.Windows.Forms.Label labelSMS;
        private System.Windows.Forms.CheckBox checkBoxOnlyChanged;
        private System.Windows.Forms.Label labelMinute;
        private System.Windows.Forms.NumericUpDown numericUpDownSMSTimer;
        private System.Windows.Forms.ListView listViewTag;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ComboBox comboBoxPortSpeed;
        private System.Windows.Forms.Label labelPortSpeed;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.Label labelEvents;
        private System.Windows.Forms.NumericUpDown numericUpDownSpeed3;
        private System.Windows.Forms.CheckBox checkBoxSoundOn3;
        private System.Windows.Forms.CheckBox checkBoxSoundOnZero;
        private System.Windows.Forms.NumericUpDown numericUpDownSpeed2;
        private System.Windows.Forms.CheckBox checkBoxSoundOn1;
        private System.Windows.Forms.CheckBox checkBoxSoundOn2;
        private System.Windows.Forms.NumericUpDown numericUpDownSpeed1;
        private System.Windows.Forms.Label labelConnection;
        private System.Windows.Forms.RadioButton radioButtonCOM;
        private System.Windows.Forms.RadioButton radioButtonAPI;
        private System.Windows.Forms.CheckBox checkBoxUseJoystick;
        private System.Windows.Forms.CheckBox checkBoxMaximize;
        private System.Windows.Forms.NumericUpDown numericUpDownSpeedInter1;
        private System.Windows.Forms.Label labelSpeedInter1;
        private System.Windows.Forms.NumericUpDown numericUpDownSpeedInter3;
        private System.Windows.Forms.Label labelSpeedInter3;
        private System.Windows.Forms.NumericUpDown numericUpDownSpeedInter2;
        private System.Windows.Forms.Label labelSpeedInter2;

        #endregion
    }
}

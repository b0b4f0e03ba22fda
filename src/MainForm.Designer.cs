namespace SpeedOMeter
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemOptPopup;
        private System.Windows.Forms.MenuItem menuItemExit;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItemResetAll;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuItemOption;
        private System.Windows.Forms.MenuItem menuItemResetPopup;
        private System.Windows.Forms.MenuItem menuItemResetSelected;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItemWidgets;
        private System.Windows.Forms.MenuItem menuItemGrid;
        private System.Windows.Forms.MenuItem menuItem2;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemOptPopup = new System.Windows.Forms.MenuItem();
            this.menuItemBroadCastSMS = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemOption = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItemResetPopup = new System.Windows.Forms.MenuItem();
            this.menuItemResetSelected = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItemResetAll = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.menuItemWidgets = new System.Windows.Forms.MenuItem();
            this.menuItemGrid = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.viewGraphicCtrl1 = new ViewGraphicCtrl();
            this.viewSensorColCtrl1 = new ViewSensorColCtrl();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemOptPopup);
            this.mainMenu1.MenuItems.Add(this.menuItemWidgets);
            // 
            // menuItemOptPopup
            // 
            this.menuItemOptPopup.MenuItems.Add(this.menuItemBroadCastSMS);
            this.menuItemOptPopup.MenuItems.Add(this.menuItem1);
            this.menuItemOptPopup.MenuItems.Add(this.menuItemOption);
            this.menuItemOptPopup.MenuItems.Add(this.menuItem4);
            this.menuItemOptPopup.MenuItems.Add(this.menuItemResetPopup);
            this.menuItemOptPopup.MenuItems.Add(this.menuItem5);
            this.menuItemOptPopup.MenuItems.Add(this.menuItemExit);
            this.menuItemOptPopup.Text = "Опции";
            // 
            // menuItemBroadCastSMS
            // 
            this.menuItemBroadCastSMS.Text = "СМС \"я здесь!\"";
            this.menuItemBroadCastSMS.Click += new System.EventHandler(this.menuItemBroadCastSMS_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "-";
            // 
            // menuItemOption
            // 
            this.menuItemOption.Text = "Настройка";
            this.menuItemOption.Click += new System.EventHandler(this.menuItemOption_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "-";
            // 
            // menuItemResetPopup
            // 
            this.menuItemResetPopup.MenuItems.Add(this.menuItemResetSelected);
            this.menuItemResetPopup.MenuItems.Add(this.menuItem3);
            this.menuItemResetPopup.MenuItems.Add(this.menuItemResetAll);
            this.menuItemResetPopup.Text = "Сброс показаний";
            // 
            // menuItemResetSelected
            // 
            this.menuItemResetSelected.Text = "Только выделенного";
            this.menuItemResetSelected.Click += new System.EventHandler(this.menuItemResetSelected_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "-";
            // 
            // menuItemResetAll
            // 
            this.menuItemResetAll.Text = "Всех датчиков";
            this.menuItemResetAll.Click += new System.EventHandler(this.menuItemReset_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Text = "-";
            // 
            // menuItemExit
            // 
            this.menuItemExit.Text = "Выход";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // menuItemWidgets
            // 
            this.menuItemWidgets.MenuItems.Add(this.menuItemGrid);
            this.menuItemWidgets.MenuItems.Add(this.menuItem2);
            this.menuItemWidgets.Text = "Вид";
            // 
            // menuItemGrid
            // 
            this.menuItemGrid.Text = "Таблица";
            this.menuItemGrid.Click += new System.EventHandler(this.menuItemGrid_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "-";
            // 
            // viewGraphicCtrl1
            // 
            this.viewGraphicCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewGraphicCtrl1.Location = new System.Drawing.Point(0, 0);
            this.viewGraphicCtrl1.Name = "viewGraphicCtrl1";
            this.viewGraphicCtrl1.Size = new System.Drawing.Size(240, 268);
            this.viewGraphicCtrl1.TabIndex = 2;
            this.viewGraphicCtrl1.Visible = false;
            // 
            // viewSensorColCtrl1
            // 
            this.viewSensorColCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewSensorColCtrl1.Location = new System.Drawing.Point(0, 0);
            this.viewSensorColCtrl1.Name = "viewSensorColCtrl1";
            this.viewSensorColCtrl1.Size = new System.Drawing.Size(240, 268);
            this.viewSensorColCtrl1.TabIndex = 1;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.viewGraphicCtrl1);
            this.Controls.Add(this.viewSensorColCtrl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "MainForm";
            this.Text = "GPS спидометр";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
            this.ResumeLayout(false);

        }

        #endregion

        private ViewSensorColCtrl viewSensorColCtrl1;
        private ViewGraphicCtrl viewGraphicCtrl1;
        private System.Windows.Forms.MenuItem menuItemBroadCastSMS;
        private System.Windows.Forms.MenuItem menuItem1;
    }
}

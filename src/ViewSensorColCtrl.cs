using System;
using System.Data;
using System.Windows.Forms;

namespace SpeedOMeter
{
    /// <summary>
    /// Таблица датчиков: название и значение
    /// </summary>
    public class ViewSensorColCtrl : UserControl
    {
        /// <summary>
        /// Таблица
        /// </summary>
        protected FillDataGrid m_cGrid = new FillDataGrid();

        /// <summary>
        /// Данные таблицы
        /// </summary>
        protected DataTable m_cTable = new DataTable("Sensors");

        public ViewSensorColCtrl()
        {
            m_cGrid.Dock = DockStyle.Fill;
            m_cGrid.ReadOnly = true;
            m_cGrid.CaptionVisible = false;
            Controls.Add(m_cGrid);
            m_cGrid.Resize += new EventHandler(m_cGrid_Resize);
        }

        /// <summary>
        /// Создать таблицу и колонки
        /// </summary>
        public void CreateTables()
        {
            m_cTable.Columns.Add("Name", typeof(string));
            m_cTable.Columns.Add("Value", typeof(string));
            DataGridTableStyle cStyle = new DataGridTableStyle();
            cStyle.MappingName = m_cTable.TableName;
            cStyle.RowHeadersVisible = false;
            DataGridTextBoxColumn cNameColumn = new DataGridTextBoxColumn();
            cNameColumn.MappingName = "Name";
            DataGridTextBoxColumn cValueColumn = new DataGridTextBoxColumn();
            cValueColumn.MappingName = "Value";
            if (GPSWrapper.IsRussianLocale())
            {
                cNameColumn.HeaderText = "Датчик";
                cValueColumn.HeaderText = "Значение";
            }
            else
            {
                cNameColumn.HeaderText = "Sensor";
                cValueColumn.HeaderText = "Value";
            }
            cStyle.GridColumnStyles.Add(cNameColumn);
            cStyle.GridColumnStyles.Add(cValueColumn);
            m_cGrid.TableStyles.Add(cStyle);
            m_cGrid_Resize(m_cGrid, EventArgs.Empty);
        }

        /// <summary>
        /// Обновить названия и значения датчиков, сохраняя выделенную строку
        /// </summary>
        public void UpdateSensorList()
        {
            int nCurrent = m_cGrid.CurrentRowIndex;
            while (m_cTable.Rows.Count > GPSWrapper.SensorsCount)
            {
                m_cTable.Rows.RemoveAt(m_cTable.Rows.Count - 1);
            }
            for (int i = 0; i < GPSWrapper.SensorsCount; i++)
            {
                string strName = GPSWrapper.GetSensorNameAt(i);
                string strValue = GPSWrapper.GetSensorValueAt(i);
                if (i < m_cTable.Rows.Count)
                {
                    m_cTable.Rows[i][0] = strName;
                    m_cTable.Rows[i][1] = strValue;
                }
                else
                {
                    m_cTable.Rows.Add(new object[] { strName, strValue });
                }
            }
            // The table is bound once it has its rows: the grid does not take rows added to a bound
            // empty table well.
            if (m_cGrid.DataSource == null)
            {
                m_cGrid.DataSource = m_cTable;
            }
            if (nCurrent >= 0 && nCurrent < m_cTable.Rows.Count)
            {
                m_cGrid.CurrentRowIndex = nCurrent;
            }
            // The grid is told of a changed row only while its current row is edited, which ends
            // once a row is selected or the grid loses the focus: repaint it here.
            m_cGrid.Invalidate();
        }

        /// <summary>
        /// Сбросить все датчики
        /// </summary>
        public void ResetAllSensors()
        {
            for (int i = 0; i < GPSWrapper.SensorsCount; i++)
            {
                GPSWrapper.ResetSensor(i);
            }
            UpdateSensorList();
        }

        /// <summary>
        /// Сбросить выделенный датчик
        /// </summary>
        public void ResetCurrentSensor()
        {
            if (m_cGrid.CurrentRowIndex >= 0)
            {
                GPSWrapper.ResetSensor(m_cGrid.CurrentRowIndex);
            }
            UpdateSensorList();
        }

        /// <summary>
        /// Влево и вправо сначала получает форма (листание страниц), а уже потом таблица
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The grid takes every arrow key before the form's KeyPreview would see it.
            if ((keyData == Keys.Left || keyData == Keys.Right) && ProcessKeyPreview(ref msg))
            {
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void m_cGrid_Resize(object sender, EventArgs e)
        {
            m_cGrid.FillColumns();
            // Columns that fill the grid exactly make it scroll to the value column when that is
            // selected, which its scroll bar, having nothing to scroll, refuses: one pixel less.
            if (m_cGrid.TableStyles.Count > 0)
            {
                m_cGrid.TableStyles[0].GridColumnStyles[1].Width--;
            }
        }
    }
}

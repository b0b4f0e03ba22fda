using System;
using System.Collections.Generic;
using System.Globalization;

namespace SpeedOMeter
{
    /// <summary>
    /// Настройки звуковых уведомлений: сигнал при остановке и три порога скорости
    /// </summary>
    public class SpeedEvent
    {
        /// <summary>
        /// Порог скорости
        /// </summary>
        public class SpeedLimit
        {
            /// <summary>
            /// Скорость, км/ч
            /// </summary>
            public float Speed;

            /// <summary>
            /// Интервал повторения сигнала
            /// </summary>
            public float SpeedInter;

            /// <summary>
            /// Подавать ли сигнал
            /// </summary>
            public bool UseSound;

            public SpeedLimit(float fSpeed, float fSpeedInter)
            {
                Speed = fSpeed;
                SpeedInter = fSpeedInter;
            }
        }

        /// <summary>
        /// Секция инишника
        /// </summary>
        protected const string m_strSection = "SpeedEvents";

        /// <summary>
        /// Сигнал при остановке
        /// </summary>
        public bool BeepOnZero;

        /// <summary>
        /// Пороги скорости, по умолчанию как на вкладке уведомлений
        /// </summary>
        public List<SpeedLimit> Limits = new List<SpeedLimit>(new SpeedLimit[] {
            new SpeedLimit(60, 10), new SpeedLimit(100, 10), new SpeedLimit(150, 10) });

        /// <summary>
        /// Чтение из инишника; текущие значения служат значениями по умолчанию
        /// </summary>
        public void ReadFromINI()
        {
            try
            {
                BeepOnZero = Convert.ToBoolean(GPSWrapper.GetPrivateProfileString(m_strSection, "BeepOnZero", BeepOnZero.ToString()));
                for (int i = 0; i < Limits.Count; i++)
                {
                    string strNum = (i + 1).ToString();
                    Limits[i].Speed = Convert.ToSingle(GPSWrapper.GetPrivateProfileString(m_strSection, "Speed" + strNum,
                        Limits[i].Speed.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
                    Limits[i].SpeedInter = Convert.ToSingle(GPSWrapper.GetPrivateProfileString(m_strSection, "SpeedInter" + strNum,
                        Limits[i].SpeedInter.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
                    Limits[i].UseSound = Convert.ToBoolean(GPSWrapper.GetPrivateProfileString(m_strSection, "UseSound" + strNum,
                        Limits[i].UseSound.ToString()));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Запись в инишник
        /// </summary>
        public void WriteToINI()
        {
            GPSWrapper.WritePrivateProfileString(m_strSection, "BeepOnZero", BeepOnZero.ToString());
            for (int i = 0; i < Limits.Count; i++)
            {
                string strNum = (i + 1).ToString();
                GPSWrapper.WritePrivateProfileString(m_strSection, "Speed" + strNum, Limits[i].Speed.ToString(CultureInfo.InvariantCulture));
                GPSWrapper.WritePrivateProfileString(m_strSection, "SpeedInter" + strNum, Limits[i].SpeedInter.ToString(CultureInfo.InvariantCulture));
                GPSWrapper.WritePrivateProfileString(m_strSection, "UseSound" + strNum, Limits[i].UseSound.ToString());
            }
        }
    }
}

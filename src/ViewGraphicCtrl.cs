using System;
using System.Windows.Forms;

namespace SpeedOMeter
{
    /// <summary>
    /// Окно, в которое GPS-библиотека рисует виджет; события мыши передаются ей
    /// </summary>
    public class ViewGraphicCtrl : Control
    {
        /// <summary>
        /// Последняя точка нажатия, для Click, у которого нет координат
        /// </summary>
        protected int m_nLastX;
        protected int m_nLastY;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            m_nLastX = e.X;
            m_nLastY = e.Y;
            GPSWrapper.OnMouseDown(Handle, e.X, e.Y);
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            GPSWrapper.OnMouseMove(Handle, e.X, e.Y);
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            m_nLastX = e.X;
            m_nLastY = e.Y;
            GPSWrapper.OnMouseUp(Handle, e.X, e.Y);
            base.OnMouseUp(e);
        }

        protected override void OnClick(EventArgs e)
        {
            GPSWrapper.OnClick(Handle, m_nLastX, m_nLastY);
            base.OnClick(e);
        }

        /// <summary>
        /// Влево и вправо листают страницы (KeyDown формы), а не переводят фокус
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Left || keyData == Keys.Right || base.IsInputKey(keyData);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            GPSWrapper.OnDoubleClick();
            base.OnDoubleClick(e);
        }
    }
}

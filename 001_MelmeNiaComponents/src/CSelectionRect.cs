using System;
using System.Drawing;
using System.Runtime.InteropServices;
using MelmeNia.Core;

namespace MelmeNia.Components
{
    /// <summary>
    /// Selection Rect
    /// </summary>
    public class CSelectionRect
    {
        public enum EPenStyle
        {
            eSolid = 0,
            eDash = 1,
            eDot = 2,
            eDashDot = 3,
            eDashDotDot = 4
        }



        [DllImport("gdi32.dll", EntryPoint = "SetROP2")]
        private static extern int SetROP2(IntPtr hdc, int fnDrawMode);

        [DllImport("gdi32.dll", EntryPoint = "CreatePen")]
        private static extern IntPtr CreatePen(EPenStyle i_enPenStyle, int i_nWidth, int i_clrColor);

        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        private static extern bool DeleteObject(IntPtr hgdiObject);

        [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
        private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiObject);

        [DllImport("gdi32.dll", EntryPoint = "Rectangle")]
        private static extern void Rectangle(IntPtr hdc, int i_nX1, int i_nY1, int i_nX2, int i_nY2);

        [DllImport("gdi32.dll", EntryPoint = "GetStockObject")]
        private static extern IntPtr GetStockObject(int i_nNull);



        private static int MakeColorref(int i_nRed, int i_nGreen, int i_nBlue)
        {
            return i_nRed | (i_nGreen << 8) | (i_nBlue << 16);
        }



        private EPenStyle m_enPenStyle;



        public CSelectionRect()
        {
            m_enPenStyle = EPenStyle.eDot;
        }

        public EPenStyle p_ePenStyle
        {
            get { return m_enPenStyle; }
            set { m_enPenStyle = value; }
        }



        public void DrawSelectionRect(Graphics i_oGraphics, int i_nX1, int i_nY1, int i_nX2, int i_nY2)
        {
            IntPtr oHDC = i_oGraphics.GetHdc();

            IntPtr oPen = CreatePen(m_enPenStyle, 1, 0);

            SetROP2(oHDC, 7); // R2_XORPEN
            IntPtr oOldPen = SelectObject(oHDC, oPen);
            IntPtr oOldBrush = SelectObject(oHDC, GetStockObject(5)); // NULL_BRUSH

            Rectangle(oHDC, i_nX1, i_nY1, i_nX2, i_nY2);

            SelectObject(oHDC, oOldBrush);
            SelectObject(oHDC, oOldPen);
            DeleteObject(oPen);

            i_oGraphics.ReleaseHdc(oHDC);
        }
    }
}

/*
 * Draws a rubber-band selection frame in screen coordinates that is inverted against the screen,
 * so drawing the same rectangle a second time erases it. The pen style chooses between a thick
 * solid frame and a dashed one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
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



        /// <summary>
        /// Packs the colour channels into one int with red in the low byte. For example (0,0,255)
        /// gives 0xFF0000 = 16711680.
        /// </summary>
        private static int MakeColorref(int i_nRed, int i_nGreen, int i_nBlue)
        {
            return i_nRed | (i_nGreen << 8) | (i_nBlue << 16);
        }



        private EPenStyle m_enPenStyle;



        public CSelectionRect()
        {
            // eDot is the default, and it draws as a dashed frame.
            m_enPenStyle = EPenStyle.eDot;
        }

        public EPenStyle p_ePenStyle
        {
            get { return m_enPenStyle; }
            set { m_enPenStyle = value; }
        }



        /// <summary>
        /// Draws an XOR frame over the control's client coordinates; drawing the same rectangle
        /// again restores the screen.
        /// </summary>
        public void DrawSelectionRect(Control i_oControl, int i_nX1, int i_nY1, int i_nX2, int i_nY2)
        {
            Rectangle rect = i_oControl.RectangleToScreen(Rectangle.FromLTRB(i_nX1, i_nY1, i_nX2, i_nY2));

            // Only eSolid maps to a thick frame. Every other style, dot and dash-dot variants
            // included, draws the same dashed frame.
            ControlPaint.DrawReversibleFrame(rect, i_oControl.BackColor, m_enPenStyle == EPenStyle.eSolid ? FrameStyle.Thick : FrameStyle.Dashed);
        }
    }
}

/*
 * Builds a recent-file menu entry labelled with a 1-based number and the bare file name, and
 * relays its clicks through one static event that hands subscribers the clicked item.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MelmeNia.Controls
{
    public class MRUMenuItem : ToolStripMenuItem
    {
        public MRUMenuItem(int i_nItemIndex, string i_sFilePath)
        {
            m_sFilePath = i_sFilePath;
            m_nIndex = i_nItemIndex;

            // Index 0 with path docs/report.txt gives the text "1  report", while the stored index
            // stays 0-based.
            string l_sText = String.Format("{0}  {1}", i_nItemIndex + 1, Path.GetFileNameWithoutExtension(i_sFilePath));
            this.Text = l_sText;
            this.Tag = "MRU_MENU";
            this.Click += new EventHandler(OnMRUMenuItem_Click);
        }

        public delegate void DOnClick(MRUMenuItem i_oItem);
        /// <summary>
        /// Static, so one subscription hears clicks from every item; with no subscriber a click
        /// does nothing.
        /// </summary>
        public static event DOnClick sp_evOnClick;


        public string p_sFilePath
        {
            get { return m_sFilePath; }
        }

        void OnMRUMenuItem_Click(object sender, EventArgs e)
        {
            if (sp_evOnClick != null)
                sp_evOnClick(this);
        }


        private int m_nIndex;
        private string m_sFilePath;
    }
}

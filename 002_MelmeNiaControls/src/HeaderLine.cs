/*
 * Shows a caption label over a two-pixel-high group box that draws a horizontal rule;
 * p_sHeaderText reads and writes the label text and is marked localizable for the designer.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MelmeNia.Controls
{
	public class HeaderLine : UserControl
	{
		#region Private Variables

		private System.ComponentModel.Container components = null;
		private GroupBox groupboxHeaderLine;
		private Label labelHeaderText;

		#endregion

		#region Public Setters & Getters

		[Localizable (true)]
		[Browsable (true)]
		public string p_sHeaderText
		{
			get
			{
				return this.labelHeaderText.Text;
			}
			set
			{
				this.labelHeaderText.Text = value;
			}
		}

		#endregion

		public HeaderLine()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Initialize Control

		/// <summary>
		/// The group box is anchored left and right, so the rule stretches with the control's
		/// width.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupboxHeaderLine = new System.Windows.Forms.GroupBox();
			this.labelHeaderText = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// groupboxHeaderLine
			// 
			this.groupboxHeaderLine.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.groupboxHeaderLine.Location = new System.Drawing.Point(0, 6);
			this.groupboxHeaderLine.Name = "groupboxHeaderLine";
			this.groupboxHeaderLine.Size = new System.Drawing.Size(290, 2);
			this.groupboxHeaderLine.TabIndex = 0;
			this.groupboxHeaderLine.TabStop = false;
			// 
			// labelHeaderText
			// 
			this.labelHeaderText.AutoSize = true;
			this.labelHeaderText.ForeColor = System.Drawing.SystemColors.Highlight;
			this.labelHeaderText.Location = new System.Drawing.Point(0, 0);
			this.labelHeaderText.Name = "labelHeaderText";
			this.labelHeaderText.Size = new System.Drawing.Size(73, 16);
			this.labelHeaderText.TabIndex = 1;
			this.labelHeaderText.Text = "HeaderText";
			// 
			// HeaderLine
			// 
			this.Controls.Add(this.labelHeaderText);
			this.Controls.Add(this.groupboxHeaderLine);
			this.Name = "HeaderLine";
			this.Size = new System.Drawing.Size(280, 16);
			this.ResumeLayout(false);

		}

		#endregion
	}
}

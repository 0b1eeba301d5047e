/*
 * Lets the user pick a joint colour from named palettes loaded from XML files in a folder. The
 * constructor reads each file into a JointConfig and lists it by file name, keeping the config in
 * the item's Tag. Before the form is shown, the caller sets p_colColor. On Load, the form selects
 * the first config holding that colour, or else the first config, and LoadColors fills the colour
 * list and preselects the matching entry. OK copies the chosen colour back into p_colColor; Cancel
 * or Escape closes with Cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using MelmeNia.Core;
using MelmeNia.Data;

/// <summary>
/// MelmeNia.Forms
/// </summary>
namespace MelmeNia.Forms
{
    /// <summary>
    /// JointColorForm class
    /// </summary>
    public class JointColorForm : BaseForm
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public JointColorForm()
        {
            // InitializeComponent also adds the Load handler. On OS major version 6 or later it
            // splits the client width into two equal columns: with width 400 and list X 10, each
            // list becomes (400 - 30) / 2 = 185 wide, and the colour list moves to X 205. The
            // buttons move left by the old width minus 185.
            this.InitializeComponent();

            // Attach OnEscape event
            p_evOnEscapeHandler += new EventHandler( this.OnEscape );
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="i_sJointConfigFolder">Joint configuration folder</param>
        public JointColorForm( String i_sJointConfigFolder ) : this()
        {
            // Save joint configuration folder path
            this.m_sJointConfigFolder = i_sJointConfigFolder;

            // Check folder
            if ( !Directory.Exists( this.m_sJointConfigFolder ) )
                return;

            // Proceed with each joint config file
            String[] arsFileNames = Directory.GetFiles( this.m_sJointConfigFolder, "*.xml" );
            // Each file's name without extension becomes its list entry, so "Steel.xml" shows as
            // "Steel". A missing folder returns before this loop and leaves the list empty, and
            // Load then disables OK.
            foreach ( String sFileName in arsFileNames )
            {
                // Load joint configuration
                JointConfig oJointConfig = null;
                // A new config is created for each file, so a partly read file is never reused for
                // the next one.
                try
                {
                    oJointConfig = new JointConfig();
                    oJointConfig.ReadXml( sFileName );
                }
                catch ( Exception e )
                {
                    // A file that fails to load is logged and left out of the list, and the loop
                    // moves on to the next file.
                    LogEx.Log( e.ToString() );
                    continue;
                }

                // Get joint configuration name
                String sJointConfigName = Path.GetFileNameWithoutExtension( sFileName );

                // Add joint to list
                ListViewItem oItem = this.m_lvJoints.Items.Add( sJointConfigName );
                // The Tag holds the loaded config, so selection changes and Load can read it back
                // without reading the file again.
                oItem.Tag = oJointConfig;
            }
        }
        /// <summary>
        /// Get selected color
        /// </summary>
        public Color p_colColor
        {
            // Reads the colour the caller set before showing the form, which drives the
            // preselection on Load, and after OK holds the colour the user chose.
            get
            {
                return this.m_colMelmeNiaColor;
            }
            set
            {
                this.m_colMelmeNiaColor = value;
            }
        }
        /// <summary>
        /// Get help page
        /// </summary>
        /// <returns>Help page</returns>
        protected override String GetHelpPage()
        {
            // Help page file name for this dialog, spaces included.
            return "HC200_Selecting custom joint color.htm";
        }
        /// <summary>
        /// Dispose form
        /// </summary>
        /// <param name="disposing">Disposing flag</param>
        protected override void Dispose( Boolean disposing )
        {
            if ( disposing )
            {
                if ( this.m_Components != null )
                    this.m_Components.Dispose();
            }

            base.Dispose( disposing );
        }
        /// <summary>
        /// Check if color already exist in color list
        /// </summary>
        /// <param name="o">Joint configuration</param>
        /// <param name="colColor">Joint color</param>
        /// <returns>True if color is present in list, false otherwise</returns>
        private Boolean CheckColor( JointConfig o, Color colColor )
        {
            JointConfig.JointItemRow oColorRow = null;
            Color colItemColor;

            // A config with no rows has no colour to match.
            if ( o.JointItem.Rows.Count == 0 )
                return false;

            foreach ( JointConfig.JointItemRow o2 in o.JointItem.Rows )
            {
                oColorRow = o2;

                // Rows without a name or colour are skipped, the same filter LoadColors uses, so
                // any colour found here also appears in the colour list.
                if ( oColorRow.IsNameNull() )
                    continue;

                if ( oColorRow.IsColorNull() )
                    continue;

                colItemColor = CoreUtils.StringToColor( oColorRow.Color );

                // Comparing ToArgb values matches colours by their channels alone, whereas Color
                // equality also treats named and unnamed colours as different.
                if ( colItemColor.ToArgb() != colColor.ToArgb() )
                    continue;

                // The first matching row ends the search.
                return true;
            }

            return false;
        }
        /// <summary>
        /// Load colors to list
        /// </summary>
        /// <param name="o">Joint configuration</param>
        private void LoadColors( JointConfig o )
        {
            JointConfig.JointItemRow oColorRow;
            Color colColor;
            // Stays 0 when nothing matches, so the first listed colour is selected by default.
            Int32 iBestSelectionIndex = 0;
            Int32 i = 0;

            // The list is cleared because this runs on every change of the selected config.
            m_lbColors.Items.Clear();

            // The best index is the list position of the match, which differs from the row index
            // once rows are skipped for a missing name or colour.
            for ( i = 0; i < o.JointItem.Rows.Count; i++ )
            {
                oColorRow = ( o.JointItem.Rows[i] as JointConfig.JointItemRow );

                if ( oColorRow.IsNameNull() )
                    continue;

                if ( oColorRow.IsColorNull() )
                    continue;

                colColor = CoreUtils.StringToColor( oColorRow.Color );

                // Add color to list
                this.m_lbColors.AddColor( oColorRow.Name, colColor );

                // Uses the list position of the match: rows A red, B unnamed, C white with white
                // selected give list A, C and index 1. A later duplicate colour replaces an
                // earlier match.
                if ( colColor.ToArgb() == this.m_colMelmeNiaColor.ToArgb() )
                    iBestSelectionIndex = this.m_lbColors.Items.Count - 1;
            }

            // If list has colors, select best match
            if ( ( this.m_lbColors.Items.Count > 0 ) &&
                    ( iBestSelectionIndex < this.m_lbColors.Items.Count ) )
                this.m_lbColors.SelectedIndex = iBestSelectionIndex;

            // OK stays disabled when the config yields no usable colours.
            this.m_btnOk.Enabled = ( this.m_lbColors.Items.Count > 0 );
        }
        /// <summary>
        /// Joint list selected index change event
        /// </summary>
        /// <param name="e">Event sender</param>
        /// <param name="m">Event message</param>
        private void OnListIndexChange( Object e, EventArgs m )
        {
            // SelectedIndexChanged also fires when an item is deselected and none is selected yet,
            // so the current colours are kept in that case.
            if ( this.m_lvJoints.SelectedItems.Count == 0 )
                return;

            JointConfig oJointConfig = ( this.m_lvJoints.SelectedItems[0].Tag as JointConfig );

            // Reloading the colours also reselects the entry matching the stored colour, if one
            // exists in the new config.
            this.LoadColors( oJointConfig );
        }
        /// <summary>
        /// OK button click event
        /// </summary>
        /// <param name="e">Event sender</param>
        /// <param name="m">Event message</param>
        private void OnOk( Object e, EventArgs m )
        {
            // Only here is the stored colour replaced, so after Cancel or Escape p_colColor keeps
            // the value the caller set.
            this.m_colMelmeNiaColor = this.m_lbColors.p_colSelectedColor;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        /// <summary>
        /// On escape event
        /// </summary>
        /// <param name="e">Event sender</param>
        /// <param name="m">Event message</param>
        private void OnEscape( Object e, EventArgs m )
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// Help button click event
        /// </summary>
        /// <param name="e">Event sender</param>
        /// <param name="m">Event message</param>
        private void OnHelp( Object e, EventArgs m )
        {
            // Wired to the Click event of m_btnDefault in InitializeComponent.
            this.ShowHelp();
        }
        /// <summary>
        /// InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JointColorForm));
			this.m_lbColors = new MelmeNia.Controls.ColorListBox();
			this.m_btnOk = new System.Windows.Forms.Button();
			this.m_btnCancel = new System.Windows.Forms.Button();
			this.m_btnDefault = new System.Windows.Forms.Button();
			this.m_lvJoints = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_lbColors
			// 
			resources.ApplyResources(this.m_lbColors, "m_lbColors");
			this.m_lbColors.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.m_lbColors.Name = "m_lbColors";
			this.m_lbColors.DoubleClick += new System.EventHandler(
				(Object e, EventArgs m) =>
				{
					if (this.m_lbColors.SelectedIndex == -1)
						return;

					this.OnOk(e, m);
				});
			// 
			// m_btnOk
			// 
			resources.ApplyResources(this.m_btnOk, "m_btnOk");
			this.m_btnOk.Name = "m_btnOk";
			this.m_btnOk.Click += new System.EventHandler(this.OnOk);
			// 
			// m_btnCancel
			// 
			resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Click += new System.EventHandler(this.OnEscape);
			// 
			// m_btnDefault
			// 
			resources.ApplyResources(this.m_btnDefault, "m_btnDefault");
			this.m_btnDefault.Name = "m_btnDefault";
			this.m_btnDefault.Click += new System.EventHandler(this.OnHelp);
			// 
			// m_lvJoints
			// 
			resources.ApplyResources(this.m_lvJoints, "m_lvJoints");
			this.m_lvJoints.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
			this.m_lvJoints.FullRowSelect = true;
			this.m_lvJoints.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.m_lvJoints.HideSelection = false;
			this.m_lvJoints.MultiSelect = false;
			this.m_lvJoints.Name = "m_lvJoints";
			this.m_lvJoints.UseCompatibleStateImageBehavior = false;
			this.m_lvJoints.View = System.Windows.Forms.View.Details;
			this.m_lvJoints.SelectedIndexChanged += new System.EventHandler(this.OnListIndexChange);
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// label1
			// 
			this.label1.ForeColor = System.Drawing.SystemColors.Highlight;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			this.label2.ForeColor = System.Drawing.SystemColors.Highlight;
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// JointColorForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_lvJoints);
			this.Controls.Add(this.m_btnDefault);
			this.Controls.Add(this.m_btnCancel);
			this.Controls.Add(this.m_btnOk);
			this.Controls.Add(this.m_lbColors);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "JointColorForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(
                (Object e, EventArgs m) =>
                {
                    // Adjust size of controls for Vista and 7
                    if (Environment.OSVersion.Version.Major >= 6)
                    {
                        Size oSize;
                        Int32 iWidthDif;

                        oSize = this.m_lvJoints.Size;
                        iWidthDif = oSize.Width;

                        this.m_lvJoints.Size = new Size(
                            ( this.ClientRectangle.Width - ( this.m_lvJoints.Location.X * 3 ) ) / 2,
                            oSize.Height );
                        this.m_lbColors.Size = this.m_lvJoints.Size;
                        this.m_lbColors.Location = new Point( this.m_lvJoints.Location.X + this.m_lvJoints.Size.Width + this.m_lvJoints.Location.X,
                                                                this.m_lbColors.Location.Y );
                        this.label2.Location = new Point( this.m_lbColors.Location.X, this.label2.Location.Y );

                        iWidthDif = iWidthDif - this.m_lvJoints.Size.Width;
                        this.m_btnOk.Location = new Point( this.m_btnOk.Location.X - iWidthDif, this.m_btnOk.Location.Y );
                        this.m_btnCancel.Location = new Point( this.m_btnCancel.Location.X - iWidthDif, this.m_btnCancel.Location.Y );
                        this.m_btnDefault.Location = new Point( this.m_btnDefault.Location.X - iWidthDif, this.m_btnDefault.Location.Y );
                    }

                    // Check if there is joint configurations in list
                    if ( this.m_lvJoints.Items.Count == 0 )
                    {
                        // Disable controls
                        this.m_btnOk.Enabled = false;
                        return;
                    }

                    // Check if there is joint configuration with selected color
                    JointConfig oBestConfiguration = null;

                    foreach ( ListViewItem oItem in this.m_lvJoints.Items )
                    {
                        JointConfig oJointConfig = ( oItem.Tag as JointConfig );

                        Boolean bRes = this.CheckColor( oJointConfig, this.m_colMelmeNiaColor );
                        if ( bRes )
                        {
                            oBestConfiguration = oJointConfig;
                            oItem.Selected = true;
                            break;
                        }
                    }

                    // If not, use first joint configuration
                    if ( oBestConfiguration == null )
                    {
                        ListViewItem oItem = this.m_lvJoints.Items[0];
                        oItem.Selected = true;
                        oBestConfiguration = ( oItem.Tag as JointConfig );
                    }

                    // Load final set of colors
                    this.LoadColors( oBestConfiguration );
                } );
			this.ResumeLayout(false);

        }
		/// <summary>
		/// Components
		/// </summary>
		private System.ComponentModel.IContainer m_Components;
        /// <summary>
        /// Color list
        /// </summary>
		private MelmeNia.Controls.ColorListBox m_lbColors;
        /// <summary>
        /// OK button
        /// </summary>
        private System.Windows.Forms.Button m_btnOk;
        /// <summary>
        /// Cancel button
        /// </summary>
        private System.Windows.Forms.Button m_btnCancel;
        /// <summary>
        /// Default button
        /// </summary>
        private System.Windows.Forms.Button m_btnDefault;
        /// <summary>
        /// Joints list
        /// </summary>
        private System.Windows.Forms.ListView m_lvJoints;
        /// <summary>
        /// The single column whose header is hidden; the list shows config names in it.
        /// </summary>
        private ColumnHeader columnHeader1;
        /// <summary>
        /// Joint configuration folder
        /// </summary>
        private String m_sJointConfigFolder;
        private Label label1;
        private Label label2;
        /// <summary>
        /// White unless the caller sets p_colColor before the form loads.
        /// </summary>
        private Color m_colMelmeNiaColor = Color.White;
    }
}

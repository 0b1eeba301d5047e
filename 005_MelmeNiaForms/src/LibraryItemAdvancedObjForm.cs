/*
 * Edits the rotation settings of a library item: three axis angles, a rotation order chosen from a
 * fixed list, and a clockwise or counterclockwise direction. The item passed to the constructor is
 * read by OnLoad to fill the controls, so it must be set before the form loads. Accept writes the
 * control values straight back onto the same item and closes with OK; Cancel closes without
 * writing, leaving the item as it was. Each angle control shows one decimal place and ranges from
 * -359.99 to 359.99.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using MelmeNia.Data;

/// <summary>
/// MelmeNia.Forms
/// </summary>
namespace MelmeNia.Forms
{
    /// <summary>
    /// LibraryItemAdvancedObjForm class
    /// </summary>
    public partial class LibraryItemAdvancedObjForm : BaseForm
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="i_oLibraryItem">Library item</param>
        public LibraryItemAdvancedObjForm( CLibraryItem i_oLibraryItem ) : this()
        {
            // The item is kept by reference, so Accept changes the caller's own object rather than
            // a copy.
            this.m_oLibraryItem = i_oLibraryItem;
        }
        /// <summary>
        /// Get help page
        /// </summary>
        /// <returns>Help page</returns>
        protected override String GetHelpPage()
        {
			// Help page file name for this dialog.
			return "HC701_Assigning_advanced_properties_to_an_OBJ_model.htm";
        }
        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">True for disposing, false otherwise</param>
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
        /// On form load
        /// </summary>
        /// <param name="e">Sender event</param>
        /// <param name="m">Sender message</param>
        private void OnLoad( Object e, EventArgs m )
        {
            // Present current values
            m_nudRotationX.p_fValue = this.m_oLibraryItem.p_fRotationX;
            // The angles are copied as they are stored on the item, before the user can edit them.
            m_nudRotationY.p_fValue = this.m_oLibraryItem.p_fRotationY;
            m_nudRotationZ.p_fValue = this.m_oLibraryItem.p_fRotationZ;

            // FindString returns the first item starting with the stored order, ignoring case, or
            // -1 when none does, and setting SelectedIndex to -1 leaves the drop-down list empty.
            Int32 iIndex = this.m_cmbRotationOrder.FindString( this.m_oLibraryItem.p_sRotationOrder );
            this.m_cmbRotationOrder.SelectedIndex = iIndex;
            // Both radio buttons are set explicitly, so exactly one is checked whatever the
            // designer default was.
            this.m_rbCCW.Checked = !( this.m_oLibraryItem.p_bOrderCW );
            this.m_rbCW.Checked = this.m_oLibraryItem.p_bOrderCW;
        }
        /// <summary>
        /// On form cancel event
        /// </summary>
        /// <param name="e">Sender event</param>
        /// <param name="m">Sender message</param>
        private void OnCancel( Object e, EventArgs m )
        {
            // Only Accept writes values to the item, so closing here discards all edits.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// On help button event
        /// </summary>
        /// <param name="e">Sender event</param>
        /// <param name="m">Event message</param>
        private void OnHelp( Object e, EventArgs m )
        {
            // Wired to the Click event of m_btnHelp in InitializeComponent.
            this.ShowHelp();
        }
        /// <summary>
        /// InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryItemAdvancedObjForm));
			this.m_btnAccept = new System.Windows.Forms.Button();
			this.m_btnCancel = new System.Windows.Forms.Button();
			this.m_lnRotationTitle = new MelmeNia.Controls.HeaderLine();
			this.m_labelRotationOrder = new System.Windows.Forms.Label();
			this.m_cmbRotationOrder = new System.Windows.Forms.ComboBox();
			this.m_labelRotationZ = new System.Windows.Forms.Label();
			this.m_nudRotationZ = new MelmeNia.Controls.NumericUpDownEx();
			this.m_nudRotationY = new MelmeNia.Controls.NumericUpDownEx();
			this.m_nudRotationX = new MelmeNia.Controls.NumericUpDownEx();
			this.m_lnOrderTitle = new MelmeNia.Controls.HeaderLine();
			this.m_rbCCW = new System.Windows.Forms.RadioButton();
			this.m_rbCW = new System.Windows.Forms.RadioButton();
			this.m_pnlOrder = new System.Windows.Forms.Panel();
			this.m_btnHelp = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.m_nudRotationZ)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudRotationY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudRotationX)).BeginInit();
			this.m_pnlOrder.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_btnAccept
			// 
			resources.ApplyResources(this.m_btnAccept, "m_btnAccept");
			this.m_btnAccept.Name = "m_btnAccept";
			this.m_btnAccept.Click += new System.EventHandler(
				( Object e, EventArgs m ) =>
				{
					// Set values
					this.m_oLibraryItem.p_fRotationX = this.m_nudRotationX.p_fValue;
					this.m_oLibraryItem.p_fRotationY = this.m_nudRotationY.p_fValue;
					this.m_oLibraryItem.p_fRotationZ = this.m_nudRotationZ.p_fValue;
					this.m_oLibraryItem.p_sRotationOrder = this.m_cmbRotationOrder.Text;
					this.m_oLibraryItem.p_bOrderCW = this.m_rbCW.Checked;
					// Return OK
					this.DialogResult = DialogResult.OK;
					this.Close();
				} );
			// 
			// m_btnCancel
			// 
			resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Click += new System.EventHandler(this.OnCancel);
			// 
			// m_lnRotationTitle
			// 
			resources.ApplyResources(this.m_lnRotationTitle, "m_lnRotationTitle");
			this.m_lnRotationTitle.Name = "m_lnRotationTitle";
			this.m_lnRotationTitle.TabStop = false;
			// 
			// m_labelRotationOrder
			// 
			resources.ApplyResources(this.m_labelRotationOrder, "m_labelRotationOrder");
			this.m_labelRotationOrder.Name = "m_labelRotationOrder";
			// 
			// m_cmbRotationOrder
			// 
			this.m_cmbRotationOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_cmbRotationOrder, "m_cmbRotationOrder");
			this.m_cmbRotationOrder.Items.AddRange(new Object[] {
            resources.GetString("m_cmbRotationOrder.Items"),
            resources.GetString("m_cmbRotationOrder.Items1"),
            resources.GetString("m_cmbRotationOrder.Items2"),
            resources.GetString("m_cmbRotationOrder.Items3"),
            resources.GetString("m_cmbRotationOrder.Items4"),
            resources.GetString("m_cmbRotationOrder.Items5")});
			this.m_cmbRotationOrder.Name = "m_cmbRotationOrder";
			// 
			// m_labelRotationZ
			// 
			resources.ApplyResources(this.m_labelRotationZ, "m_labelRotationZ");
			this.m_labelRotationZ.Name = "m_labelRotationZ";
			// 
			// m_nudRotationZ
			// 
			this.m_nudRotationZ.DecimalPlaces = 1;
			resources.ApplyResources(this.m_nudRotationZ, "m_nudRotationZ");
			this.m_nudRotationZ.Maximum = new decimal(new int[] {
            35999,
            0,
            0,
            131072});
			this.m_nudRotationZ.Minimum = new decimal(new int[] {
            35999,
            0,
            0,
            -2147352576});
			this.m_nudRotationZ.Name = "m_nudRotationZ";
			this.m_nudRotationZ.p_fValue = 0F;
			this.m_nudRotationZ.p_sValue = "0°";
			// 
			// m_nudRotationY
			// 
			this.m_nudRotationY.DecimalPlaces = 1;
			resources.ApplyResources(this.m_nudRotationY, "m_nudRotationY");
			this.m_nudRotationY.Maximum = new decimal(new int[] {
            35999,
            0,
            0,
            131072});
			this.m_nudRotationY.Minimum = new decimal(new int[] {
            35999,
            0,
            0,
            -2147352576});
			this.m_nudRotationY.Name = "m_nudRotationY";
			this.m_nudRotationY.p_fValue = 0F;
			this.m_nudRotationY.p_sValue = "0°";
			// 
			// m_nudRotationX
			// 
			this.m_nudRotationX.DecimalPlaces = 1;
			resources.ApplyResources(this.m_nudRotationX, "m_nudRotationX");
			this.m_nudRotationX.Maximum = new decimal(new int[] {
            35999,
            0,
            0,
            131072});
			this.m_nudRotationX.Minimum = new decimal(new int[] {
            35999,
            0,
            0,
            -2147352576});
			this.m_nudRotationX.Name = "m_nudRotationX";
			this.m_nudRotationX.p_fValue = 0F;
			this.m_nudRotationX.p_sValue = "0°";
			// 
			// m_lnOrderTitle
			// 
			resources.ApplyResources(this.m_lnOrderTitle, "m_lnOrderTitle");
			this.m_lnOrderTitle.Name = "m_lnOrderTitle";
			this.m_lnOrderTitle.TabStop = false;
			// 
			// m_rbCCW
			// 
			resources.ApplyResources(this.m_rbCCW, "m_rbCCW");
			this.m_rbCCW.Name = "m_rbCCW";
			// 
			// m_rbCW
			// 
			resources.ApplyResources(this.m_rbCW, "m_rbCW");
			this.m_rbCW.Name = "m_rbCW";
			// 
			// m_pnlOrder
			// 
			this.m_pnlOrder.Controls.Add(this.m_rbCCW);
			this.m_pnlOrder.Controls.Add(this.m_rbCW);
			resources.ApplyResources(this.m_pnlOrder, "m_pnlOrder");
			this.m_pnlOrder.Name = "m_pnlOrder";
			// 
			// m_btnHelp
			// 
			resources.ApplyResources(this.m_btnHelp, "m_btnHelp");
			this.m_btnHelp.Name = "m_btnHelp";
			this.m_btnHelp.Click += new System.EventHandler(this.OnHelp);
			// 
			// LibraryItemAdvancedObjForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_btnHelp);
			this.Controls.Add(this.m_pnlOrder);
			this.Controls.Add(this.m_lnOrderTitle);
			this.Controls.Add(this.m_lnRotationTitle);
			this.Controls.Add(this.m_labelRotationOrder);
			this.Controls.Add(this.m_cmbRotationOrder);
			this.Controls.Add(this.m_labelRotationZ);
			this.Controls.Add(this.m_nudRotationZ);
			this.Controls.Add(this.m_nudRotationY);
			this.Controls.Add(this.m_nudRotationX);
			this.Controls.Add(this.m_btnCancel);
			this.Controls.Add(this.m_btnAccept);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LibraryItemAdvancedObjForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.OnLoad);
			((System.ComponentModel.ISupportInitialize)(this.m_nudRotationZ)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudRotationY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudRotationX)).EndInit();
			this.m_pnlOrder.ResumeLayout(false);
			this.ResumeLayout(false);
        }
		/// <summary>
		/// Components
		/// </summary>
		private System.ComponentModel.Container m_Components;
        /// <summary>
        /// Accept button
        /// </summary>
        private System.Windows.Forms.Button m_btnAccept;
        /// <summary>
        /// Cancel button
        /// </summary>
        private System.Windows.Forms.Button m_btnCancel;
        /// <summary>
        /// Rotation title
        /// </summary>
        private MelmeNia.Controls.HeaderLine m_lnRotationTitle;
        /// <summary>
        /// Rotation order label
        /// </summary>
        private System.Windows.Forms.Label m_labelRotationOrder;
        /// <summary>
        /// Rotation order combobox
        /// </summary>
        private System.Windows.Forms.ComboBox m_cmbRotationOrder;
        /// <summary>
        /// Rotation Z label
        /// </summary>
		private System.Windows.Forms.Label m_labelRotationZ;
        /// <summary>
        /// Rotation Z amount
        /// </summary>
		private MelmeNia.Controls.NumericUpDownEx m_nudRotationZ;
        /// <summary>
        /// Rotation Y amount
        /// </summary>
		private MelmeNia.Controls.NumericUpDownEx m_nudRotationY;
        /// <summary>
        /// Rotation X amount
        /// </summary>
		private MelmeNia.Controls.NumericUpDownEx m_nudRotationX;
        /// <summary>
        /// Order title
        /// </summary>
        private MelmeNia.Controls.HeaderLine m_lnOrderTitle;
        /// <summary>
        /// CCW radio button
        /// </summary>
        private System.Windows.Forms.RadioButton m_rbCCW;
        /// <summary>
        /// CW radio button
        /// </summary>
        private System.Windows.Forms.RadioButton m_rbCW;
        /// <summary>
        /// Ordering panel
        /// </summary>
        private System.Windows.Forms.Panel m_pnlOrder;
        /// <summary>
        /// Help button
        /// </summary>
        private System.Windows.Forms.Button m_btnHelp;
        /// <summary>
        /// Library item
        /// </summary>
        private CLibraryItem m_oLibraryItem;
    }
}

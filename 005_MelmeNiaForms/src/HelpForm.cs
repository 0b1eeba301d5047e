/*
 * Shows a help page in an embedded web browser, with optional back and forward buttons. The
 * constructor sets the caption, stores the page name and sets whether the history buttons are
 * visible. The Load handler builds the path from the application folder, m_sHelpFolder, the
 * current language setting and the page name, then navigates to it. It also subscribes the
 * browser's navigation and history events to UpdateControls, which enables or disables the history
 * buttons. Close returns OK.
 */
using System;
using System.Windows.Forms;
using System.IO;

using MelmeNia.Core;

/// <summary>
/// MelmeNia.Forms
/// </summary>
namespace MelmeNia.Forms
{
    /// <summary>
    /// HelpForm class
    /// </summary>
    public partial class HelpForm : BaseForm
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="i_sHelpTitle">Help title</param>
        /// <param name="i_sHelpPage">Help page</param>
        /// <param name="i_bHelpTitlePrefix">Add help title prefix</param>
        /// <param name="i_bShowHistoryButtons">Show history buttons</param>
        public HelpForm( String i_sHelpTitle, String i_sHelpPage, Boolean i_bHelpTitlePrefix, Boolean i_bShowHistoryButtons ) : this()
        {
		    // Set help title
            if ( i_sHelpTitle != String.Empty )
            {
                // With a non-empty title, prefix mode appends it to the existing caption, so
                // "Help" plus "Joints" gives "Help - Joints"; otherwise the title replaces the
                // caption, and an empty title leaves the caption unchanged.
                if ( i_bHelpTitlePrefix )
                    this.Text = String.Format( "{0} - {1}", this.Text, i_sHelpTitle );
                else
                    this.Text = i_sHelpTitle;
            }

			// Set help page
			m_sHelpPage = i_sHelpPage;

            // Set history buttons visible
            m_btnBack.Visible = i_bShowHistoryButtons;
            // Only visibility is set here; whether the buttons are enabled follows the browser
            // history through UpdateControls.
            m_btnForward.Visible = i_bShowHistoryButtons;
        }
        /// <summary>
        /// Dispose form
        /// </summary>
        /// <param name="disposing">Disposing flag</param>
        protected override void Dispose( Boolean disposing )
        {
            if ( disposing )
            {
                // The container owns the icon image list created with it in InitializeComponent,
                // so disposing it releases that list too.
                if ( m_Components != null )
                    m_Components.Dispose();
            }

            base.Dispose( disposing );
        }
        /// <summary>
        /// Close button click event
        /// </summary>
        /// <param name="e">Event sender</param>
        /// <param name="m">Event message</param>
        private void OnClose( Object e, EventArgs m )
        {
		    // DialogResult is set before Close so a caller using ShowDialog receives OK.
		    this.DialogResult = DialogResult.OK;
            this.Close();
        }
        /// <summary>
        /// Back button click event
        /// </summary>
        /// <param name="e">Event sender</param>
        /// <param name="m">Event message</param>
        private void OnBack( Object e, EventArgs m )
        {
		    // GoBack returns false when there is no earlier page; the result is not used because
		    // the button state is kept in step by UpdateControls.
		    Boolean bResult = m_wbHelp.GoBack();
        }
        /// <summary>
        /// Update controls
        /// </summary>
        private void UpdateControls()
        {
            // Runs after each navigation and on each CanGoBackChanged or CanGoForwardChanged
            // event, so the button states always reflect the current history.
            m_btnBack.Enabled = m_wbHelp.CanGoBack;
            m_btnForward.Enabled = m_wbHelp.CanGoForward;
        }
	    /// <summary>
	    /// InitializeComponent
	    /// </summary>
        private void InitializeComponent()
        {
            m_Components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpForm));
            this.m_btnOk = new System.Windows.Forms.Button();
			this.m_wbHelp = new System.Windows.Forms.WebBrowser();
            this.m_btnBack = new System.Windows.Forms.Button();
            this.m_imgListIcons = new System.Windows.Forms.ImageList(this.m_Components);
            this.m_btnForward = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Click += new System.EventHandler(this.OnClose);
            // 
            // m_wbHelp
            // 
            resources.ApplyResources(this.m_wbHelp, "m_wbHelp");
            this.m_wbHelp.MinimumSize = new System.Drawing.Size(20, 20);
            this.m_wbHelp.Name = "m_wbHelp";
            // 
            // m_btnBack
            // 
            resources.ApplyResources(this.m_btnBack, "m_btnBack");
            this.m_btnBack.ImageList = this.m_imgListIcons;
            this.m_btnBack.Name = "m_btnBack";
            this.m_btnBack.UseVisualStyleBackColor = true;
            this.m_btnBack.Click += new System.EventHandler(this.OnBack);
            // 
            // m_imgListIcons
            // 
            this.m_imgListIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imgListIcons.ImageStream")));
            this.m_imgListIcons.TransparentColor = System.Drawing.Color.Fuchsia;
            this.m_imgListIcons.Images.SetKeyName(0, "left.png");
            this.m_imgListIcons.Images.SetKeyName(1, "right.png");
            // 
            // m_btnForward
            // 
            resources.ApplyResources(this.m_btnForward, "m_btnForward");
            this.m_btnForward.ImageList = this.m_imgListIcons;
            this.m_btnForward.Name = "m_btnForward";
            this.m_btnForward.UseVisualStyleBackColor = true;
            this.m_btnForward.Click += new System.EventHandler(
                                                                ( Object o, EventArgs a ) =>
                                                                {
                                                                    Boolean bResult = m_wbHelp.GoForward();
                                                                } );
            // 
            // HelpForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_btnForward);
            this.Controls.Add(this.m_btnBack);
            this.Controls.Add(this.m_wbHelp);
            this.Controls.Add(this.m_btnOk);
            this.MinimizeBox = false;
            this.Name = "HelpForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(
                                    ( Object o, EventArgs a ) =>
                                    {
                                        String sLangFolder = Path.Combine( m_sHelpFolder, BaseForm.sm_oAppSettings.p_sLanguage );
                                        sLangFolder = Path.Combine( CoreUtils.GetApplicationFolder(), sLangFolder );

                                        String sUrl = Path.Combine( sLangFolder, m_sHelpPage );
                                        m_wbHelp.Navigate( sUrl );
					                    m_wbHelp.Navigated +=
							                    new WebBrowserNavigatedEventHandler(
								                    ( Object s, WebBrowserNavigatedEventArgs e ) =>
								                    {
									                    UpdateControls();
							                    } );

					                    m_wbHelp.CanGoBackChanged +=
							                    new EventHandler(
								                    ( Object s, EventArgs e ) =>
								                    {
									                    UpdateControls();
							                    } );

					                    m_wbHelp.CanGoForwardChanged +=
							                    new EventHandler(
								                    ( Object s, EventArgs e ) =>
								                    {
									                    UpdateControls();
							                    } );
                                    } );
            this.ResumeLayout(false);
        }
		/// <summary>
		/// Components
		/// </summary>
		private System.ComponentModel.IContainer m_Components;
        /// <summary>
        /// Close button
        /// </summary>
        private System.Windows.Forms.Button m_btnOk;
        /// <summary>
        /// Web browser
        /// </summary>
		private WebBrowser m_wbHelp;
        /// <summary>
        /// Back button
        /// </summary>
        private System.Windows.Forms.Button m_btnBack;
        /// <summary>
        /// Icons
        /// </summary>
        private System.Windows.Forms.ImageList m_imgListIcons;
        /// <summary>
        /// Forward button
        /// </summary>
        private System.Windows.Forms.Button m_btnForward;
		/// <summary>
		/// Help page
		/// </summary>
		private String m_sHelpPage;
    }
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using MelmeNia.Core;
using MelmeNia.Components;

namespace MelmeNia.Forms
{
	/// <summary>
	/// Base form class.
	/// </summary>
	public class BaseForm : System.Windows.Forms.Form
	{
		#region Designer generated code

		#pragma warning disable 1591

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(BaseForm));
			SuspendLayout();

			#region Renderer code

			resources.ApplyResources(this, "$this");
			KeyPreview = true;
			Name = "BaseForm";

			#endregion

			ResumeLayout(false);
		}

		#pragma warning restore 1591

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		#endregion

		#region Member variables

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Appearance settings handler.
		/// </summary>
		protected static CAppSettings sm_oAppSettings = CAppSettings.GetInstance();

		/// <summary>
		/// GUI settings handler.
		/// </summary>
		protected static CGUISettings sm_oGUISettings = CGUISettings.GetInstance();

		/// <summary>
		/// Flag that indicates whether to load window position and state.
		/// </summary>
		protected bool m_bLoadAndSaveWindowSettings = true;

		/// <summary>
		/// Backing field for p_evOnEscapeHandler, which only derived forms can subscribe to.
		/// </summary>
		private EventHandler m_evOnEscapeHandler;
		#endregion

		#region Constructor, destructor

		/// <summary>
		/// Constructor #1.
		/// </summary>
		public BaseForm()
		{
			InitializeComponent();
		}

		#endregion
		#region Accessor functions

		/// <summary>
		/// Event delegate for esc pressed event.
		/// </summary>
		protected event EventHandler p_evOnEscapeHandler
		{
			add { m_evOnEscapeHandler += value; }
			remove { m_evOnEscapeHandler -= value; }
		}

		#endregion
		#region Utility functions

		/// <summary>
		/// Sets GUI language.
		/// </summary>
		protected void SetGUILanguage()
		{
			CoreUtils.SetThreadLanguage(sm_oAppSettings.p_sLanguage);
		}

		/// <summary>
		/// Returns help title.
		/// </summary>
		/// <returns> Help title. </returns>
		protected virtual String GetHelpTitle()
		{
			return Text;
		}

		/// <summary>
		/// Returns help page to show.
		/// </summary>
		/// <returns> Help page </returns>
		protected virtual String GetHelpPage()
		{
			return String.Empty;
		}

		/// <summary>
		/// Window state used when no state has been stored for this form yet.
		/// </summary>
		protected virtual System.Windows.Forms.FormWindowState GetDefaultWindowState()
		{
			return FormWindowState.Normal;
		}

		/// <summary>
		/// Shows help form.
		/// </summary>
		protected void ShowHelp()
		{
			String sHelpPage = GetHelpPage();

			// An empty page means the form has no help, so F1 shows nothing; a null page would
			// still open the help form.
			if (sHelpPage != String.Empty)
			{
				HelpForm oHelpForm = new HelpForm(GetHelpTitle(), sHelpPage, true, true);
				oHelpForm.ShowDialog();
			}
		}

		/// <summary>
		/// Shows help form.
		/// </summary>
		/// <param name="i_sHelpTitle"> Page title. </param>
		/// <param name="i_sHelpPage"> Help page to show. </param>
		/// <param name="i_bHelpTitlePrefix"> Should there be 'I Love Math' prefix. </param>
		protected void ShowHelp(String i_sHelpTitle, String i_sHelpPage, Boolean i_bHelpTitlePrefix)
		{
			ShowHelp(i_sHelpTitle, i_sHelpPage, i_bHelpTitlePrefix, true);
		}

		/// <summary>
		/// Shows help form.
		/// </summary>
		/// <param name="i_sHelpTitle"> Page title. </param>
		/// <param name="i_sHelpPage"> Help page to show. </param>
		/// <param name="i_bHelpTitlePrefix"> Should there be 'I Love Math' prefix. </param>
		/// <param name="i_bShowHistoryButtons"> Should there be history buttons. </param>
		protected void ShowHelp(String i_sHelpTitle, String i_sHelpPage, Boolean i_bHelpTitlePrefix, Boolean i_bShowHistoryButtons)
		{
			HelpForm oHelpForm = new HelpForm(i_sHelpTitle, i_sHelpPage, i_bHelpTitlePrefix, i_bShowHistoryButtons);
			oHelpForm.ShowDialog();
		}

		#endregion
		#region Event handler overrides

		/// <summary>
		/// Event handler for 'OnLoad' event.
		/// </summary>
		/// <param name="e"> EventArgs </param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			#region Window settings loading

			// Settings are keyed by Name, so two forms sharing a Name share one stored entry.
			if (!DesignMode && m_bLoadAndSaveWindowSettings)
			{
				if (FormBorderStyle == FormBorderStyle.Sizable || FormBorderStyle == FormBorderStyle.SizableToolWindow)
				{
					// Only resizable borders restore state and size; fixed-border windows restore
					// just their position.
					FormWindowState eState = sm_oGUISettings.GetWindowState(Name, GetDefaultWindowState());
					// Assignments are skipped when unchanged so no needless resize or move
					// happens. State is set before size and location.
					if (eState != WindowState)
						WindowState = eState;
					// The current value is passed as fallback, so a window with no stored setting
					// keeps its designer size and position.
					System.Drawing.Size oSize = sm_oGUISettings.GetWindowSize(Name, Size);
					if (oSize != Size)
						Size = oSize;
					Point oLocation = sm_oGUISettings.GetWindowLocation(Name, Location);
					if (oLocation != Location)
						Location = oLocation;
				}
				else
				{
					Point oPoint = sm_oGUISettings.GetWindowLocation(Name, Location);
					if (oPoint != Location)
						Location = oPoint;
				}
			}

			#endregion
		}

		/// <summary>
		/// Raises the Closed event.
		/// </summary>
		/// <param name="e"> Event arguments </param>
		protected override void OnClosed(EventArgs e)
		{
			// The base event runs before saving, so Closed handlers still see the final bounds
			// since nothing here changes them.
			base.OnClosed(e);

			#region Window settings saving

			if (!DesignMode && m_bLoadAndSaveWindowSettings)
			{
				if (FormBorderStyle == FormBorderStyle.Sizable || FormBorderStyle == FormBorderStyle.SizableToolWindow)
				{
					sm_oGUISettings.SetWindowState(Name, WindowState);
					// Size and location are kept only for the Normal state, so a maximized or
					// minimized window does not overwrite its restore bounds; the stored state
					// alone records the maximized state.
					if (WindowState == FormWindowState.Normal)
					{
						sm_oGUISettings.SetWindowSize(Name, Size);
						sm_oGUISettings.SetWindowLocation(Name, Location);
					}
				}
				else
				{
					sm_oGUISettings.SetWindowLocation(Name, Location);
				}
			}

			#endregion
		}

		/// <summary>
		/// Event handler for 'OnKeyDown' event.
		/// </summary>
		/// <param name="e"> KeyEventArgs </param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			// KeyPreview is set true in the constructors, so these keys arrive here even when a
			// child control has focus.
			if (e.KeyCode == Keys.Escape)
			{
				// Copy-free null check; with no subscribers Escape does nothing.
				if (m_evOnEscapeHandler != null)
				{
					m_evOnEscapeHandler(this, e);
				}
			}
			else if (e.KeyCode == Keys.F1)
			{
				ShowHelp();
			}
		}

		#endregion
	}
}

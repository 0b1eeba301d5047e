using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using MelmeNia.Core;
using static MelmeNia.Core.Defs;

namespace MelmeNia.Forms
{
	/// <summary>
	/// Base form combined with BackgroundWorker component.
	/// </summary>
	public class BackgroundWorkerForm : BaseForm
	{
		#region Designer generated code

		#pragma warning disable 1591

		public BackgroundWorkerForm()
		{
			ResourceManager oResources = new ResourceManager(typeof(BackgroundWorkerForm));
			
			#region Renderer code

			AccessibleDescription = oResources.GetString("default.AccessibleDescription");
			AccessibleName = oResources.GetString("default.AccessibleName");
			AutoScaleBaseSize = (System.Drawing.Size)oResources.GetObject("default.AutoScaleBaseSize");
			AutoScroll = (bool)oResources.GetObject("default.AutoScroll");
			AutoScrollMargin = (System.Drawing.Size)oResources.GetObject("default.AutoScrollMargin");
			AutoScrollMinSize = (System.Drawing.Size)oResources.GetObject("default.AutoScrollMinSize");
			BackgroundImage = (System.Drawing.Image)oResources.GetObject("default.BackgroundImage");
			ClientSize = (System.Drawing.Size)oResources.GetObject("default.ClientSize");
			Enabled = (bool)oResources.GetObject("default.Enabled");
			Font = (System.Drawing.Font)oResources.GetObject("default.Font");
			Icon = (System.Drawing.Icon)oResources.GetObject("default.Icon");
			ImeMode = (System.Windows.Forms.ImeMode)oResources.GetObject("default.ImeMode");
			KeyPreview = true;
			Location = (System.Drawing.Point)oResources.GetObject("default.Location");
			MaximumSize = (System.Drawing.Size)oResources.GetObject("default.MaximumSize");
			MinimumSize = (System.Drawing.Size)oResources.GetObject("default.MinimumSize");
			Name = "BackgroundWorkerForm";
			RightToLeft = (System.Windows.Forms.RightToLeft)oResources.GetObject("default.RightToLeft");
			StartPosition = (System.Windows.Forms.FormStartPosition)oResources.GetObject("default.StartPosition");
			Text = oResources.GetString("default.Text");
			
			#endregion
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
		/// Background worker objects instance.
		/// </summary>
		private BackgroundWorker m_oBackgroundWorker = new BackgroundWorker();

		/// <summary>
		/// Progress bar.
		/// </summary>
		/// <value> Default value is null. </value>
		private IProgressSink m_oProgressSink;

		/// <summary>
		/// Cancellation flag.
		/// </summary>
		private bool m_bCancel;

		#endregion
		#region Accessor functions

		/// <summary>
		/// Current background work cancelled? Accessor.
		/// </summary>
		public bool p_bBackroundWorkCancelled
		{
			get { return m_bCancel; }
		}

		#endregion
		#region Constructor, destructor

		/// <summary>
		/// Constructor #2.
		/// </summary>
		public BackgroundWorkerForm(IProgressSink i_oProgressSink) : this()
		{
			// The sink is used unchecked by the progress and completion handlers, so it must not
			// be null once work is started.
			m_oProgressSink = i_oProgressSink;

			#region Background worker control

			// DoWork runs on a thread-pool thread, so BackgroundWork must not touch controls
			// directly; it reports through ReportProgress instead.
			m_oBackgroundWorker.DoWork +=new DoWorkEventHandler (
				delegate(Object sender, DoWorkEventArgs e)
				{
					BackgroundWorker oWorker = sender as BackgroundWorker;
					BackgroundWork(oWorker, e.Argument);
				}
				);

			// RunWorkerCompleted and ProgressChanged are raised on the thread that started the
			// work, which for a form is the UI thread, so the sink may update controls here.
			m_oBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
				HandleBackgroundWorkerCompleted);

			m_oBackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(
				delegate(Object sender, ProgressChangedEventArgs e)
				{
					// UserState must be an EBackgroundWorkerState; the unboxing cast throws on any
					// other object, and null UserState fails too. The percentage is read only for
					// Begin.
					EBackgroundWorkerState eState = (EBackgroundWorkerState)e.UserState;
					if (eState == EBackgroundWorkerState.eStart)
					{
						m_oProgressSink.ProgressBegin(e.ProgressPercentage);
					}
					else if (eState == EBackgroundWorkerState.eStep)
					{
						m_oProgressSink.ProgressStep();
					}
					else if (eState == EBackgroundWorkerState.eStop)
					{
						m_oProgressSink.ProgressEnd();
					}
				}
				);

			// Without these, ReportProgress and CancelAsync throw InvalidOperationException.
			m_oBackgroundWorker.WorkerReportsProgress = true;
			m_oBackgroundWorker.WorkerSupportsCancellation = true;

			#endregion
		}

		#endregion
		#region Utility functions

		/// <summary>
		/// Starts background worker.
		/// </summary>
		/// <param name="i_oParam"> Parameter of background worker. </param>
		protected void RunBackgroundWork(Object i_oParam)
		{
			// The flag is cleared before starting so a cancel from the previous run does not carry
			// over. RunWorkerAsync throws if the worker is still busy.
			m_bCancel = false;
			m_oBackgroundWorker.RunWorkerAsync(i_oParam);
		}

		/// <summary>
		/// Cancels background work.
		/// </summary>
		protected void CancelBackgroundWork()
		{
			// CancelAsync only sets CancellationPending; the derived BackgroundWork has to poll it
			// and stop on its own.
			if (m_oBackgroundWorker.IsBusy)
			{
				m_oBackgroundWorker.CancelAsync();
				m_bCancel = true;
			}
		}

		/// <summary>
		/// Is background work running?
		/// </summary>
		/// <returns> True, if background worker is busy. </returns>
		protected bool IsBackgroundWorkRunning()
		{
			return m_oBackgroundWorker.IsBusy;
		}

		/// <summary>
		/// Function which should be run on background worker ("DoWork").
		/// </summary>
		/// <param name="i_oBackgroundWorker"> Background worker. </param>
		/// <param name="i_oParam"> Parameter. </param>
		protected virtual void BackgroundWork(BackgroundWorker i_oBackgroundWorker, Object i_oParam)
		{
			// The worker thread does not inherit the UI thread's culture, so the GUI language is
			// set here; overrides should call the base first.
			SetGUILanguage();
		}

		/// <summary>
		/// Function to run on termination event ("RunWorkerCompleted").
		/// </summary>
		protected virtual void BackgroundWorkCompleted()
		{
		}

		#endregion
		#region BaseForm overrides

		/// <summary>
		/// Raises the Closed event.
		/// </summary>
		/// <param name="e"> Event arguments </param>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);

			// Work still running after close is asked to stop, but its completion handler can
			// still run after the form has closed.
			CancelBackgroundWork();
		}

		#endregion
		#region Event handlers

		/// <summary>
		/// Background worker completed event handler.
		/// </summary>
		private void HandleBackgroundWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// ProgressEnd is called here even when the work already reported End, so the sink must
			// tolerate a second call; it also runs after cancellation or an exception.
			m_oProgressSink.ProgressEnd();
			BackgroundWorkCompleted();
		}

		#endregion
	}
}

/*
 * Runs a four-step sequence behind a progress dialog: validate the platform, check for updates,
 * save a manifest locally, then launch an external installer. Each step reports through a status
 * row, a log row with an icon, and an overall progress bar. startTasks calls the taskN_exec
 * methods in order. The first one that returns false marks its row, marks the later rows
 * cancelled, fills the bar, enables Ok, disables Cancel and returns. A single running index
 * assigns log rows as outcomes arrive, and the icon paint handler finds its icon through the
 * numeric suffix of the panel's name. The installer exiting, the Ok button and the Cancel button
 * each end the whole application.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using IXVEVO.SR.ManifestOperations;
using System.Runtime.InteropServices;
using IXVEVO.SR.Utility;
using System.Diagnostics;
using System.IO;

namespace IXVEVO.SR.UI
{
	public class frmTasks : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label11;
		/// <summary>
		/// Localized status words, cached by the constructor and reused for every status row.
		/// </summary>
		private string strFailedString;
		private string strSuccessString;
		private string strInProgress;
		private string strPendingString;
        private string strCancelledString;

		/// <summary>
		/// Layout of the dynamic log rows: row i sits at Y = 53 + 29*i, so row 0 is at 53 and row 5
		/// at 198. Each label starts at X 45, to the right of its 24-pixel icon panel at X 16.
		/// </summary>
		private const int _intLabelLogsWidth = 200;
		private const int _intLabelLogsHeight = 24;
		private const int _intLabelLogsX = 45;
		private const int _intLabelLogsY = 53;
		private const int _intLabelLogsYIncr = 29;

		private const int _intPanelLogIconWidth = 24;
		private const int _intPanelLogIconHeight = 24;
		private const int _intPanelLogIconX = 16;
		private const int _intPanelLogIconY = 53;
		private const int _intPanelLogIconYIncr = 29;
		/// <summary>
		/// Static, so each new form overwrites it; task2 and task4 use it as the root for the
		/// update check and the installer paths.
		/// </summary>
		public static string _strDvdRoot;
		private System.Windows.Forms.Label labelCaption;
		private System.Windows.Forms.GroupBox groupBoxTasks;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
		private IXVEVO.SR.Utility.SmoothProgressBar1 smoothProgressbar1;
		private System.Windows.Forms.GroupBox groupBoxOkCancel;
		private System.Windows.Forms.Label labelOverallStatus;
		private System.Windows.Forms.Label labelStatuHeader;
		private System.Windows.Forms.Label labelTasksHeader;
		private System.Windows.Forms.Label labelLogHeader;
		private System.Windows.Forms.Label labelStatus5;
		private System.Windows.Forms.Label labelTask5;
		private System.Windows.Forms.Label labelStatus4;
		private System.Windows.Forms.Label labelTask4;
		private System.Windows.Forms.Label labelStatus3;
		private System.Windows.Forms.Label labelTask3;
		private System.Windows.Forms.Label labelStatus2;
		private System.Windows.Forms.Label labelTask2;
		private System.Windows.Forms.Label labelStatus1;
		private System.Windows.Forms.Label labelTask1;
		/// <summary>
		/// Localized prefix for the overall progress text; the percentage is appended to it.
		/// </summary>
		private string _strOverallProgress;
		/// <summary>
		/// The only use in this class is in Dispose, which aborts it.
		/// </summary>
		public System.Threading.Thread _objTasksThread;
		/// <summary>
		/// Default manifest folder; task3 replaces it when UpdateApplication supplies a path. Being
		/// static, the changed value persists across instances.
		/// </summary>
		private static string _strLocalManifestDirPath = @"C:\hpnas\SR";
		#region Dll Imports
		[DllImport("kernel32.dll",SetLastError=true,CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		private static extern ushort GlobalAddAtom(string lpString);
		[DllImport("kernel32.dll",SetLastError=true,CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		private static extern ushort GlobalFindAtom(string lpString);
		[DllImport("kernel32.dll",SetLastError=true,CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		private static extern ushort GlobalDeleteAtom(ushort atom);
		#endregion
		private System.Windows.Forms.GroupBox groupBoxLog;
		/// <summary>
		/// One icon per log row, indexed like _labelLogs. startTasks swaps entries to Error or
		/// Exclamation and then invalidates the matching panel so PanelLogIcon_Paint redraws it
		/// with the new icon.
		/// </summary>
		private System.Drawing.Icon[] _iconLog = {SystemIcons.Information,SystemIcons.Information,SystemIcons.Information,SystemIcons.Information,SystemIcons.Information,SystemIcons.Information};
		private System.Windows.Forms.Label[] _labelLogs;
		private System.Windows.Forms.Panel[] _panelLogIcon;
		/// <summary>
		/// Stays null until task4 starts the installer; the null check there stops a second launch
		/// from the same form.
		/// </summary>
		private Process _prInstaller = null;
		/// <summary>
		/// Set when the update check ended in an error rather than finding no new updates.
		/// </summary>
		private bool _blnTask2Failed = false;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Loads the localized texts, sets every task row to grey Pending and builds the six log
		/// rows. The rows stay empty until startTasks fills them.
		/// </summary>
		public frmTasks(string strParDvdRoot)
		{
			_strDvdRoot = strParDvdRoot;
			strFailedString = IXVEVO.SR.Utility.localizedStrings._str_Failed;
			strSuccessString = IXVEVO.SR.Utility.localizedStrings._str_Success;
			strInProgress = IXVEVO.SR.Utility.localizedStrings._str_InProgress;
			strPendingString = IXVEVO.SR.Utility.localizedStrings._str_Pending;
			_strOverallProgress= IXVEVO.SR.Utility.localizedStrings._str_Overall_Progress;
            strCancelledString = IXVEVO.SR.Utility.localizedStrings._str_Cancelled;
			smoothProgressbar1 = new IXVEVO.SR.Utility.SmoothProgressBar1();
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Hooked after InitializeComponent because that method assigns a new
			// SmoothProgressBar1 to the field; hooking earlier would attach the callback to the
			// instance that is discarded.
			smoothProgressbar1._valueChange = new IXVEVO.SR.Utility.SmoothProgressBar1.ValueChanged(Update_labelOverallStatus);
			//initialize
			labelStatuHeader.Text = localizedStrings._str_Status;
			labelTasksHeader.Text = localizedStrings._str_Tasks;
			labelTask1.Text = localizedStrings._str_Validating_Nas;
			labelTask2.Text = localizedStrings._str_Check_for_Updates;
			labelTask3.Text = localizedStrings._str_Creating_Manifest;
			labelTask4.Text = localizedStrings._str_Invoking_Installation;
			// The fifth task row is left blank; startTasks never updates labelStatus5.
			labelTask5.Text = "";
            buttonCancel.Text = localizedStrings._str_Cancel;
			buttonOk.Text = localizedStrings._str_Ok;
			labelLogHeader.Text = localizedStrings._str_Log;
			//title
			this.Text = localizedStrings._str_HP_Service_Release_CAPTION;
			// With prefix P this shows "P... 0%"; Update_labelOverallStatus later rewrites it in
			// the same format.
			labelOverallStatus.Text = string.Format("{0}... {1}%",_strOverallProgress,0);
			labelStatus1.Text = strPendingString;
			labelStatus1.ForeColor = System.Drawing.Color.Gray;
			labelStatus2.Text = strPendingString;
			labelStatus2.ForeColor = System.Drawing.Color.Gray;
			labelStatus3.Text = strPendingString;
			labelStatus3.ForeColor = System.Drawing.Color.Gray;
			labelStatus4.Text = strPendingString;
			labelStatus4.ForeColor = System.Drawing.Color.Gray;
			
			labelCaption.Text = localizedStrings._str_HP_Service_Release_CAPTION;
			//dynamically created labels;
			_labelLogs = new Label[6];
			_panelLogIcon = new Panel[6];
			for(int intLogLabelIterator=0; intLogLabelIterator < _labelLogs.Length; intLogLabelIterator++)
			{
				_labelLogs[intLogLabelIterator] = new Label();
				_labelLogs[intLogLabelIterator].Location = new System.Drawing.Point(_intLabelLogsX,_intLabelLogsY + _intLabelLogsYIncr*(intLogLabelIterator));
				_labelLogs[intLogLabelIterator].Size = new System.Drawing.Size(_intLabelLogsWidth,_intLabelLogsHeight);
				_labelLogs[intLogLabelIterator].Name = string.Format("TaskLog{0}", (intLogLabelIterator+1).ToString() );
				_labelLogs[intLogLabelIterator].Visible = true;
				_labelLogs[intLogLabelIterator].Text = "";
				
				_panelLogIcon[intLogLabelIterator] = new Panel();
				_panelLogIcon[intLogLabelIterator].Size = new System.Drawing.Size(_intPanelLogIconWidth,_intPanelLogIconHeight);
				_panelLogIcon[intLogLabelIterator].Location  = new System.Drawing.Point(_intPanelLogIconX,_intPanelLogIconY + _intPanelLogIconYIncr*(intLogLabelIterator));
				_panelLogIcon[intLogLabelIterator].Paint += new PaintEventHandler(PanelLogIcon_Paint);
				_panelLogIcon[intLogLabelIterator].Visible = true;
				// The names run from logIcon0 to logIcon5. PanelLogIcon_Paint parses that suffix
				// to pick its icon, so changing this format breaks painting.
				_panelLogIcon[intLogLabelIterator].Name = "logIcon"+intLogLabelIterator.ToString();
				this.groupBoxLog.Controls.Add(_panelLogIcon[intLogLabelIterator]);
				this.groupBoxLog.Controls.Add( _labelLogs[intLogLabelIterator]);
			}
		}

		/// <summary>
		/// Invoked through the bar's _valueChange delegate and rebuilds the text from the bar's
		/// current Value, for example "P... 40%".
		/// </summary>
		private void Update_labelOverallStatus()
		{
			labelOverallStatus.Text = 	string.Format("{0}... {1}%",_strOverallProgress, smoothProgressbar1.Value); 
		}

		/// <summary>
		/// Runs the tasks synchronously on the calling thread. Progress goes 0 → 10 after task1 and
		/// → 80 after task2, whatever the update check reported. It then goes → 90 after task3 and
		/// → 100 after task4. Any failure sets it straight to 100.
		/// </summary>
		public void startTasks()
		{
            buttonOk.Enabled = false;
            // Index of the next free log row; it advances only when a row actually receives text.
            int intLogLabelIterator = 0;
			smoothProgressbar1.Maximum = 100;
			smoothProgressbar1.Minimum = 0;
			// Step 10 is the amount each PerformStep call adds.
			smoothProgressbar1.Step = 10;
			smoothProgressbar1.Value = 0;
			// Hides the icons only; the labels stay visible with empty text until a task writes to
			// them.
			for(int intPanelIterator=0;intPanelIterator<this._labelLogs.Length;intPanelIterator++)
			{
				this._panelLogIcon[intPanelIterator].Visible = false;
			}
			labelStatus1.Text = strInProgress;
			//*****************Task 1 *************************
			string strPlatformName;
			if(!this.task1_exec(out strPlatformName))
			{
				_labelLogs[intLogLabelIterator].Text = localizedStrings._str_task1_fail;
                // Failure entries are moved 2 pixels down from their row position.
                _labelLogs[intLogLabelIterator].Location = new Point(_labelLogs[intLogLabelIterator].Location.X, _labelLogs[intLogLabelIterator].Location.Y + 2);
                _labelLogs[intLogLabelIterator].Visible = true;
				_iconLog[intLogLabelIterator] = SystemIcons.Error;
			    _panelLogIcon[intLogLabelIterator].Visible = true;
				this._panelLogIcon[intLogLabelIterator].Invalidate();
				intLogLabelIterator++;
				labelStatus1.Text = strFailedString;
				labelStatus1.ForeColor = System.Drawing.Color.Red;
				smoothProgressbar1.Value = 100;
				this.labelStatus2.Text = strCancelledString;
				this.labelStatus2.ForeColor = System.Drawing.Color.Gray;
				labelStatus3.Text = strCancelledString;
				this.labelStatus3.ForeColor = System.Drawing.Color.Gray;
				this.labelStatus4.Text = strCancelledString;
				this.labelStatus4.ForeColor = System.Drawing.Color.Gray;
				// Update paints the pending changes now, since the next task blocks this thread.
				// Invalidate then queues a full repaint.
				this.Update();
				this.Invalidate();
                this.buttonOk.Enabled = true;  
                this.buttonCancel.Enabled = false;
                
				return;
			}
			this.smoothProgressbar1.Visible = true;
			smoothProgressbar1.PerformStep();
			// task1 can succeed with a null platform name; the row still turns green, but no log
			// line is written and the index stays put.
			if(strPlatformName!=null)
			{
				// Swallows any exception from updating the row, so a display problem here does not
				// stop the remaining tasks.
				try{
					_labelLogs[intLogLabelIterator].Text = String.Format("{0} {1}",localizedStrings._str_task1_sucess,strPlatformName);
					_labelLogs[intLogLabelIterator].Visible = true;
					_panelLogIcon[intLogLabelIterator].Visible = true;
					labelStatus1.Text = strSuccessString;
					labelStatus1.ForeColor = System.Drawing.Color.Green;
					intLogLabelIterator++;

				}
				catch(Exception)
				{
				}
			}
			else
			{
				labelStatus1.Text = strSuccessString;
				labelStatus1.ForeColor = System.Drawing.Color.Green;
			}
			this.Update();
			this.Invalidate();
			//*****************Task 2 *************************
			labelStatus2.Text = strInProgress;
			// task2 returns false both on an error, which sets _blnTask2Failed, and on a plain
			// false from checkForUpdate. In the second case the row shows green Success with an
			// Exclamation icon, yet tasks 3 and 4 are still cancelled.
			if(!task2_exec())
			{
				_labelLogs[intLogLabelIterator].Text = localizedStrings._str_task2_fail;
			    _labelLogs[intLogLabelIterator].Location = new Point(_labelLogs[intLogLabelIterator].Location.X, _labelLogs[intLogLabelIterator].Location.Y + 2);
                _labelLogs[intLogLabelIterator].Visible = true;
				_iconLog[intLogLabelIterator] = _blnTask2Failed ? SystemIcons.Error : SystemIcons.Exclamation;
				_panelLogIcon[intLogLabelIterator].Visible = true;
				this._panelLogIcon[intLogLabelIterator].Invalidate();
				labelStatus2.Text = _blnTask2Failed ? strFailedString : strSuccessString;
				labelStatus2.ForeColor = _blnTask2Failed ? System.Drawing.Color.Red : System.Drawing.Color.Green;
				intLogLabelIterator++;
				smoothProgressbar1.Value = 100;
				labelStatus3.Text = strCancelledString;
				this.labelStatus3.ForeColor = System.Drawing.Color.Gray;
				labelStatus4.Text = strCancelledString;
				this.labelStatus4.ForeColor = System.Drawing.Color.Gray;
				this.Update();
				this.Invalidate();
                this.buttonOk.Enabled = true;  
                this.buttonCancel.Enabled = false;
				return;
			}
			// checkForUpdate receives the bar and 70, and the value is then fixed at 80. This
			// equals the 10 from task1 plus 70, whatever the bar reached during the check.
			smoothProgressbar1.Value = 80;
			smoothProgressbar1.Step = 10;
			try{
				_labelLogs[intLogLabelIterator].Text = localizedStrings._str_task2_sucess;
				_iconLog[intLogLabelIterator] = SystemIcons.Information;
				_labelLogs[intLogLabelIterator].Visible = true;
				_panelLogIcon[intLogLabelIterator].Visible = true;
				labelStatus2.Text = strSuccessString;
				labelStatus2.ForeColor = System.Drawing.Color.Green;
				intLogLabelIterator++;
			}
			catch(Exception)
			{
			}
			this.Update();
			this.Invalidate();
			//*****************Task 3 *************************
			this.labelStatus3.Text = strInProgress;
			if(!task3_exec())
			{
				_labelLogs[intLogLabelIterator].Text = localizedStrings._str_task3_fail;
			    _labelLogs[intLogLabelIterator].Location = new Point(_labelLogs[intLogLabelIterator].Location.X, _labelLogs[intLogLabelIterator].Location.Y + 2);
                _labelLogs[intLogLabelIterator].Visible = true;
				_iconLog[intLogLabelIterator] = SystemIcons.Error;
				_panelLogIcon[intLogLabelIterator].Visible = true;
				this._panelLogIcon[intLogLabelIterator].Invalidate();
				labelStatus3.Text = strFailedString;
				labelStatus3.ForeColor = System.Drawing.Color.Red;
				intLogLabelIterator++;
				smoothProgressbar1.Value = 100;
				labelStatus4.Text = strCancelledString;
				this.labelStatus4.ForeColor = System.Drawing.Color.Gray;
				this.Update();
				this.Invalidate();
                this.buttonOk.Enabled = true;  
                this.buttonCancel.Enabled = false;
				return;
			}
			// Moves the bar from 80 to 90 using the step of 10.
			smoothProgressbar1.PerformStep();
			try{
				_labelLogs[intLogLabelIterator].Text = localizedStrings._str_task3_sucess;
				_iconLog[intLogLabelIterator] = SystemIcons.Information;
				_labelLogs[intLogLabelIterator].Visible = true;
				_panelLogIcon[intLogLabelIterator].Visible = true;
				labelStatus3.Text = strSuccessString;
				labelStatus3.ForeColor = System.Drawing.Color.Green;
				intLogLabelIterator++;
			}
			catch(Exception)
			{
			}
			this.Update();
			this.Invalidate();
			//*****************Task 4 *************************
			this.labelStatus4.Text = strInProgress;
			if(!task4_exec())
			{
				_labelLogs[intLogLabelIterator].Text = localizedStrings._str_task4_fail;
			    _labelLogs[intLogLabelIterator].Location = new Point(_labelLogs[intLogLabelIterator].Location.X, _labelLogs[intLogLabelIterator].Location.Y + 2);
                _labelLogs[intLogLabelIterator].Visible = true;
				_iconLog[intLogLabelIterator] = SystemIcons.Error;
				_panelLogIcon[intLogLabelIterator].Visible = true;
				this._panelLogIcon[intLogLabelIterator].Invalidate();
				labelStatus4.Text = strFailedString;
				labelStatus4.ForeColor = System.Drawing.Color.Red;
				intLogLabelIterator++;
				smoothProgressbar1.Value = 100;
				this.Update();
				this.Invalidate();
                this.buttonOk.Enabled = true;  
                this.buttonCancel.Enabled = false;
				return;
			}
			// Moves the bar from 90 to 100.
			smoothProgressbar1.PerformStep();
			try{
				_labelLogs[intLogLabelIterator].Text = localizedStrings._str_task4_sucess;
				_iconLog[intLogLabelIterator] = SystemIcons.Information;
				_labelLogs[intLogLabelIterator].Visible = true;
				_panelLogIcon[intLogLabelIterator].Visible = true;
				labelStatus4.Text = strSuccessString;
				labelStatus4.ForeColor = System.Drawing.Color.Green;
				intLogLabelIterator++;
			}
			catch(Exception)
			{
			}
			this.Update();
			this.Invalidate();
            // Both buttons are disabled for the final wait, so the dialog cannot be dismissed
            // before it closes itself.
            this.buttonCancel.Enabled = false;
			this.buttonOk.Enabled = false;
            //including a wait of 10 seconds to display the last task error screen
            Thread.Sleep(10000);

			UpdateApplication._blnUsrExitingApp = false;
			this.Close();
		}

		/// <summary>
		/// Finds the icon from the panel name: "logIcon3" has its 7-character prefix removed,
		/// leaving "3", which selects _iconLog[3]. The icon is drawn stretched to the panel's 24x24
		/// area.
		/// </summary>
		private void PanelLogIcon_Paint(object sender, PaintEventArgs e)
		{
			Panel pnlLogIcon = (Panel) sender;
			int pos = int.Parse(pnlLogIcon.Name.Substring("logIcon".Length));
			e.Graphics.DrawIcon(this._iconLog[pos],new System.Drawing.Rectangle(0, 0, pnlLogIcon.Size.Width, pnlLogIcon.Size.Height)); 
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Aborting the worker thread is wrapped in a catch-all, so a null thread or a failed
			// abort does not stop the disposal of the components.
			if( disposing )
			{
				try
				{
					this._objTasksThread.Abort();
				}
				catch(Exception)
				{}

				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmTasks));
			this.panel1 = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.labelCaption = new System.Windows.Forms.Label();
			this.groupBoxTasks = new System.Windows.Forms.GroupBox();
			this.labelStatuHeader = new System.Windows.Forms.Label();
			this.labelTasksHeader = new System.Windows.Forms.Label();
			this.labelStatus5 = new System.Windows.Forms.Label();
			this.labelTask5 = new System.Windows.Forms.Label();
			this.labelStatus4 = new System.Windows.Forms.Label();
			this.labelTask4 = new System.Windows.Forms.Label();
			this.labelStatus3 = new System.Windows.Forms.Label();
			this.labelTask3 = new System.Windows.Forms.Label();
			this.labelStatus2 = new System.Windows.Forms.Label();
			this.labelTask2 = new System.Windows.Forms.Label();
			this.labelStatus1 = new System.Windows.Forms.Label();
			this.labelTask1 = new System.Windows.Forms.Label();
			this.groupBoxOkCancel = new System.Windows.Forms.GroupBox();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.labelOverallStatus = new System.Windows.Forms.Label();
			this.labelLogHeader = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.groupBoxLog = new System.Windows.Forms.GroupBox();
			this.smoothProgressbar1 = new IXVEVO.SR.Utility.SmoothProgressBar1();
			this.panel1.SuspendLayout();
			this.groupBoxTasks.SuspendLayout();
			this.groupBoxOkCancel.SuspendLayout();
			this.groupBoxLog.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(10)), ((System.Byte)(53)), ((System.Byte)(126)));
			this.panel1.Controls.Add(this.pictureBox1);
			this.panel1.Controls.Add(this.labelCaption);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(848, 64);
			this.panel1.TabIndex = 1;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(-8, -32);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(136, 152);
			this.pictureBox1.TabIndex = 6;
			this.pictureBox1.TabStop = false;
			// 
			// labelCaption
			// 
			this.labelCaption.Font = new System.Drawing.Font("Trebuchet MS", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelCaption.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.labelCaption.Location = new System.Drawing.Point(136, 8);
			this.labelCaption.Name = "labelCaption";
			this.labelCaption.Size = new System.Drawing.Size(696, 40);
			this.labelCaption.TabIndex = 0;
			this.labelCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBoxTasks
			// 
			this.groupBoxTasks.Controls.Add(this.labelStatuHeader);
			this.groupBoxTasks.Controls.Add(this.labelTasksHeader);
			this.groupBoxTasks.Controls.Add(this.labelStatus5);
			this.groupBoxTasks.Controls.Add(this.labelTask5);
			this.groupBoxTasks.Controls.Add(this.labelStatus4);
			this.groupBoxTasks.Controls.Add(this.labelTask4);
			this.groupBoxTasks.Controls.Add(this.labelStatus3);
			this.groupBoxTasks.Controls.Add(this.labelTask3);
			this.groupBoxTasks.Controls.Add(this.labelStatus2);
			this.groupBoxTasks.Controls.Add(this.labelTask2);
			this.groupBoxTasks.Controls.Add(this.labelStatus1);
			this.groupBoxTasks.Controls.Add(this.labelTask1);
			this.groupBoxTasks.Location = new System.Drawing.Point(16, 80);
			this.groupBoxTasks.Name = "groupBoxTasks";
			this.groupBoxTasks.Size = new System.Drawing.Size(505, 232);
			this.groupBoxTasks.TabIndex = 8;
			this.groupBoxTasks.TabStop = false;
			// 
			// labelStatuHeader
			// 
			this.labelStatuHeader.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelStatuHeader.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.labelStatuHeader.Location = new System.Drawing.Point(352, 24);
			this.labelStatuHeader.Name = "labelStatuHeader";
			this.labelStatuHeader.Size = new System.Drawing.Size(72, 24);
			this.labelStatuHeader.TabIndex = 15;
			// 
			// labelTasksHeader
			// 
			this.labelTasksHeader.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelTasksHeader.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.labelTasksHeader.Location = new System.Drawing.Point(16, 24);
			this.labelTasksHeader.Name = "labelTasksHeader";
			this.labelTasksHeader.Size = new System.Drawing.Size(72, 24);
			this.labelTasksHeader.TabIndex = 14;
			// 
			// labelStatus5
			// 
			this.labelStatus5.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelStatus5.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.labelStatus5.Location = new System.Drawing.Point(352, 184);
			this.labelStatus5.Name = "labelStatus5";
			this.labelStatus5.Size = new System.Drawing.Size(80, 24);
			this.labelStatus5.TabIndex = 13;
			// 
			// labelTask5
			// 
			this.labelTask5.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelTask5.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.labelTask5.Location = new System.Drawing.Point(16, 184);
			this.labelTask5.Name = "labelTask5";
			this.labelTask5.Size = new System.Drawing.Size(264, 24);
			this.labelTask5.TabIndex = 12;
			// 
			// labelStatus4
			// 
			this.labelStatus4.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelStatus4.ForeColor = System.Drawing.Color.DimGray;
			this.labelStatus4.Location = new System.Drawing.Point(352, 152);
			this.labelStatus4.Name = "labelStatus4";
			this.labelStatus4.Size = new System.Drawing.Size(80, 24);
			this.labelStatus4.TabIndex = 10;
			// 
			// labelTask4
			// 
			this.labelTask4.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelTask4.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.labelTask4.Location = new System.Drawing.Point(16, 152);
			this.labelTask4.Name = "labelTask4";
			this.labelTask4.Size = new System.Drawing.Size(288, 24);
			this.labelTask4.TabIndex = 9;
			// 
			// labelStatus3
			// 
			this.labelStatus3.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelStatus3.ForeColor = System.Drawing.Color.DarkGreen;
			this.labelStatus3.Location = new System.Drawing.Point(352, 120);
			this.labelStatus3.Name = "labelStatus3";
			this.labelStatus3.Size = new System.Drawing.Size(80, 24);
			this.labelStatus3.TabIndex = 7;
			// 
			// labelTask3
			// 
			this.labelTask3.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelTask3.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.labelTask3.Location = new System.Drawing.Point(16, 120);
			this.labelTask3.Name = "labelTask3";
			this.labelTask3.Size = new System.Drawing.Size(264, 24);
			this.labelTask3.TabIndex = 6;
			// 
			// labelStatus2
			// 
			this.labelStatus2.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelStatus2.ForeColor = System.Drawing.Color.DarkGreen;
			this.labelStatus2.Location = new System.Drawing.Point(352, 88);
			this.labelStatus2.Name = "labelStatus2";
			this.labelStatus2.Size = new System.Drawing.Size(80, 24);
			this.labelStatus2.TabIndex = 4;
			// 
			// labelTask2
			// 
			this.labelTask2.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelTask2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.labelTask2.Location = new System.Drawing.Point(16, 88);
			this.labelTask2.Name = "labelTask2";
			this.labelTask2.Size = new System.Drawing.Size(256, 24);
			this.labelTask2.TabIndex = 3;
			// 
			// labelStatus1
			// 
			this.labelStatus1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.labelStatus1.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelStatus1.ForeColor = System.Drawing.Color.DarkGreen;
			this.labelStatus1.Location = new System.Drawing.Point(352, 56);
			this.labelStatus1.Name = "labelStatus1";
			this.labelStatus1.Size = new System.Drawing.Size(80, 24);
			this.labelStatus1.TabIndex = 1;
			// 
			// labelTask1
			// 
			this.labelTask1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.labelTask1.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelTask1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.labelTask1.Location = new System.Drawing.Point(16, 56);
			this.labelTask1.Name = "labelTask1";
			this.labelTask1.Size = new System.Drawing.Size(256, 24);
			this.labelTask1.TabIndex = 0;
			// 
			// groupBoxOkCancel
			// 
			this.groupBoxOkCancel.Controls.Add(this.buttonCancel);
			this.groupBoxOkCancel.Controls.Add(this.buttonOk);
			this.groupBoxOkCancel.Location = new System.Drawing.Point(528, 336);
			this.groupBoxOkCancel.Name = "groupBoxOkCancel";
			this.groupBoxOkCancel.Size = new System.Drawing.Size(304, 56);
			this.groupBoxOkCancel.TabIndex = 10;
			this.groupBoxOkCancel.TabStop = false;
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonCancel.Location = new System.Drawing.Point(184, 24);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(88, 24);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOk
			// 
			this.buttonOk.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonOk.Location = new System.Drawing.Point(32, 24);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(88, 24);
			this.buttonOk.TabIndex = 1;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// labelOverallStatus
			// 
			this.labelOverallStatus.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelOverallStatus.ForeColor = System.Drawing.Color.Navy;
			this.labelOverallStatus.Location = new System.Drawing.Point(16, 328);
			this.labelOverallStatus.Name = "labelOverallStatus";
			this.labelOverallStatus.Size = new System.Drawing.Size(216, 24);
			this.labelOverallStatus.TabIndex = 13;
			// 
			// labelLogHeader
			// 
			this.labelLogHeader.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelLogHeader.Location = new System.Drawing.Point(16, 24);
			this.labelLogHeader.Name = "labelLogHeader";
			this.labelLogHeader.Size = new System.Drawing.Size(216, 24);
			this.labelLogHeader.TabIndex = 14;
			// 
			// label8
			// 
			this.label8.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label8.Location = new System.Drawing.Point(368, 360);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(48, 16);
			this.label8.TabIndex = 15;
			this.label8.Text = "100%";
			// 
			// label11
			// 
			this.label11.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label11.Location = new System.Drawing.Point(16, 360);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(32, 16);
			this.label11.TabIndex = 16;
			this.label11.Text = "0%";
			// 
			// groupBoxLog
			// 
			this.groupBoxLog.Controls.Add(this.labelLogHeader);
			this.groupBoxLog.Location = new System.Drawing.Point(528, 80);
			this.groupBoxLog.Name = "groupBoxLog";
			this.groupBoxLog.Size = new System.Drawing.Size(304, 232);
			this.groupBoxLog.TabIndex = 17;
			this.groupBoxLog.TabStop = false;
			// 
			// smoothProgressbar1
			// 
			this.smoothProgressbar1.Location = new System.Drawing.Point(20, 384);
			this.smoothProgressbar1.Maximum = 100;
			this.smoothProgressbar1.Minimum = 0;
			this.smoothProgressbar1.Name = "smoothProgressbar1";
			this.smoothProgressbar1.ProgressBarColor = System.Drawing.Color.MidnightBlue;
			this.smoothProgressbar1.Size = new System.Drawing.Size(373, 12);
			this.smoothProgressbar1.Step = 0;
			this.smoothProgressbar1.TabIndex = 18;
			this.smoothProgressbar1.Value = 0;
			// 
			// frmTasks
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.ClientSize = new System.Drawing.Size(856, 407);
			this.Controls.Add(this.smoothProgressbar1);
			this.Controls.Add(this.groupBoxLog);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.labelOverallStatus);
			this.Controls.Add(this.groupBoxOkCancel);
			this.Controls.Add(this.groupBoxTasks);
			this.Controls.Add(this.panel1);
			this.ForeColor = System.Drawing.SystemColors.ControlText;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmTasks";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.panel1.ResumeLayout(false);
			this.groupBoxTasks.ResumeLayout(false);
			this.groupBoxOkCancel.ResumeLayout(false);
			this.groupBoxLog.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Ends the whole application, not just this form, and records the exit as an error event.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			DebugLog.addErrorEvent("buttonCancel_Click()", "s", "Exited");
			Application.Exit();
		}

		/// <summary>
		/// Returns true only when the platform check flag is set and the product id is non-blank
		/// after trimming. The platform name it outputs may still be null. Any exception logs an
		/// error and returns false with a null name.
		/// </summary>
		private bool task1_exec(out string strParPlatformName)
		{
			//produces strplatform name
			try
			{
				if( !ROMCheckAPIs._isNasPlatform)
				{
					strParPlatformName   = null;
					return false;
				}
				string strProductId = ROMCheckAPIs._getProductId;
				DebugLog.addInformationEvent("System Information", "s", "Product ID:" + strProductId);
				if(strProductId==null || strProductId.Trim()=="")
				{
					strParPlatformName = null;
					return false;
				}
				strParPlatformName = ROMCheckAPIs._getPlatformName;
				DebugLog.addInformationEvent("System Information", "s", "Platform Name:" + strParPlatformName);
				return true ;
			}
			catch(Exception)
			{
				DebugLog.addErrorEvent("task1_exec()", "s", "Could not Product Id or Name");
				strParPlatformName = null;
				return false;
			}	
		}

		/// <summary>
		/// Maps the product id to a platform string and runs the update check with the bar and 70.
		/// When the source is remote it also passes the list of components skipped during copying;
		/// otherwise it passes null. Any exception sets _blnTask2Failed and returns false, and the
		/// platform-not-supported case logs a fixed message.
		/// </summary>
		private bool task2_exec()
		{
			try
			{
				string strPlatform = ROMCheckAPIs.mapProductIdToPlatformName( ROMCheckAPIs._getProductId );
			if ( UpdateApplication._blnIsRemoteLocation == true )
			{
				return ManifestRoutines.checkForUpdate(strPlatform, _strDvdRoot , smoothProgressbar1,70, UpdateApplication._arrComponentsSkippedWhileCopy);
			}
				return ManifestRoutines.checkForUpdate(strPlatform, _strDvdRoot , smoothProgressbar1,70 , null);
			}
			catch(ManifestPlatformNotSupportedException)
			{
				DebugLog.addErrorEvent("task2_exec()","s","ManifestPlatformNotSupportedException");
				_blnTask2Failed = true;
				return false;
			}
			catch(Exception e)
			{
				DebugLog.addErrorEvent("task2_exec()","s",string.Format("{0}- {1}",e.GetType().Name,e.Message));
				_blnTask2Failed = true;
				return false;
			}
		}

		/// <summary>
		/// Prepares the manifest folder and saves the manifest into it, returning true when
		/// SaveManifest returns non-zero. Any exception returns false.
		/// </summary>
		private bool task3_exec()
		{
			//create the path
			try{
				if(UpdateApplication._strLocalManifestDirPath != null)
				{
					// A supplied path is trimmed before use; without one, the static default or
					// the value left by an earlier call is kept.
					_strLocalManifestDirPath = UpdateApplication._strLocalManifestDirPath.Trim();
				}
				// Removes only one trailing backslash, so "D:\a\b\" becomes "D:\a\b".
				if(_strLocalManifestDirPath.EndsWith("\\"))
				{
					_strLocalManifestDirPath = _strLocalManifestDirPath.Substring(0,_strLocalManifestDirPath.Length-1);
				}
				if(!System.IO.Directory.Exists(_strLocalManifestDirPath))
				{
					// Creates the folder one level at a time. "D:\a\b" splits into "D:", "a" and
					// "b", so "D:\a" and then "D:\a\b" are created if missing.
					string[] arrPaths = _strLocalManifestDirPath.Split('\\');
					string strPathString = arrPaths[0];
					foreach(string strPath in arrPaths)
					{
						// Skips the first segment, since it is already the start of the path being
						// built.
						if(strPath == strPathString)
						{
								continue;
						}
						strPathString = string.Format("{0}\\{1}",strPathString,strPath);
						if(!System.IO.Directory.Exists(strPathString))
						{
							System.IO.Directory.CreateDirectory(strPathString);
						}
					}
				}
				// The manifest file name is joined to the folder with a single backslash.
				return xmlParser.SaveManifest(string.Format("{0}\\{1}",_strLocalManifestDirPath,Library._strLocalManifestFileName))!=0;
			}
			catch(Exception saveManifestException)
			{
				return false;
			}
		}

		/// <summary>
		/// Launches the installer from the installer folder under _strDvdRoot and returns true as
		/// soon as it starts, not when it finishes. When _prInstaller is already set, nothing is
		/// launched and the method still returns true.
		/// </summary>
		private bool task4_exec()
		{
			//invoke the installation application
			try
			{
				// Drops the last character of the startup path, so "E:\SR\" becomes "E:\SR", for
				// the /DVDRoot argument.
				string strDvdRootArg = frmStartUp._strSrPath.Remove(frmStartUp._strSrPath.Length-1,1);

				// The manifest is unloaded before the installer process is started.
				ManifestRoutines.unloadManifest();
				if(_strLocalManifestDirPath.EndsWith("\\"))
				{
					_strLocalManifestDirPath = _strLocalManifestDirPath.Remove(_strLocalManifestDirPath.Length,1);
				}
				if(_prInstaller==null)
				{
					_prInstaller  = new Process();
					// Exited is raised on the thread of the message window, which lasts as long as
					// the program: Application.Exit belongs there.
					_prInstaller.SynchronizingObject = UpdateApplication._objFrmMsg;
					_prInstaller.StartInfo.WorkingDirectory = string.Format("{0}\\{1}",_strDvdRoot,Library._strInstallerDirPath);
					// The platform flag selects one of two product switches. The log flag adds
					// /Log, and a remote source passes /Remote with the local temp directory
					// instead of /DVDRoot.
					if(ROMCheckAPIs._isRebrandedPlatform)
					{
						if(UpdateApplication._SRLog)
                        {
                            // With manifest folder M and temp folder T the argument is /z"M
                            // <switch> /Log /Remote:T"; every option travels inside the one quoted
                            // /z value.
                            if (UpdateApplication._blnIsRemoteLocation == true)
							    _prInstaller.StartInfo.Arguments = string.Format("/z\"{0} /proliant /Log /Remote:{1}\"", _strLocalManifestDirPath, UpdateApplication._strLocalTempDir);
                            else
                                _prInstaller.StartInfo.Arguments = string.Format("/z\"{0} /proliant /Log /DVDRoot:{1}\"", _strLocalManifestDirPath, strDvdRootArg);
                        }
						else
                        {
                            if (UpdateApplication._blnIsRemoteLocation == true)
                            {
                                  _prInstaller.StartInfo.Arguments = string.Format("/z\"{0} /proliant /Remote:{1}\"", _strLocalManifestDirPath, UpdateApplication._strLocalTempDir);
                                  DebugLog.addInformationEvent("arguments", "s", _prInstaller.StartInfo.Arguments);
                            }
                            else
                            {
                                 _prInstaller.StartInfo.Arguments = string.Format("/z\"{0} /proliant /DVDRoot:{1}\"", _strLocalManifestDirPath, strDvdRootArg);
                            }
                        }
					    _prInstaller.StartInfo.FileName = string.Format("{0}\\{1}\\{2}",_strDvdRoot,Library._strInstallerDirPath,Library._strInstallerFileName);
					    // Exited is raised only when EnableRaisingEvents is true; it must be set
					    // before Start.
					    _prInstaller.EnableRaisingEvents = true;
					    _prInstaller.Exited += new EventHandler(prInstaller_Exited);
					    _prInstaller.Start();
					}
					else
					{
						if(UpdateApplication._SRLog)
                        {
                            if (UpdateApplication._blnIsRemoteLocation == true)
                                _prInstaller.StartInfo.Arguments = string.Format("/z\"{0} /storageworks /Log /Remote:{1}\"", _strLocalManifestDirPath, UpdateApplication._strLocalTempDir);
                            else
                                _prInstaller.StartInfo.Arguments = string.Format("/z\"{0} /storageworks /Log /DVDRoot:{1}\"", _strLocalManifestDirPath, strDvdRootArg);
                        }
						else
                        {
                            if (UpdateApplication._blnIsRemoteLocation == true)
                            {
                                _prInstaller.StartInfo.Arguments = string.Format("/z\"{0} /storageworks /Remote:{1}\"", _strLocalManifestDirPath, UpdateApplication._strLocalTempDir);
                            }
                            else
                            {
                                _prInstaller.StartInfo.Arguments = string.Format("/z\"{0} /storageworks /DVDRoot:{1}\"", _strLocalManifestDirPath, strDvdRootArg); 
                            }
                        }
						_prInstaller.StartInfo.FileName = string.Format("{0}\\{1}\\{2}",_strDvdRoot,Library._strInstallerDirPath,Library._strInstallerFileName);
						_prInstaller.EnableRaisingEvents = true;
						_prInstaller.Exited += new EventHandler(prInstaller_Exited);
						_prInstaller.Start();
					}
				}
			}
			catch(Exception e)
			{
				DebugLog.addErrorEvent("task4_exec()","s",string.Format("{0}- {1}",e.GetType().Name,e.Message));
				return false;
			}
			return true;
		}

		private void task5_exec()
		{
		}

		/// <summary>
		/// The installer's exit ends the application, which also closes this form.
		/// </summary>
		private void prInstaller_Exited(object sender, EventArgs e)
		{
			DebugLog.addErrorEvent("prInstaller_Exited()", "s", "Exited");
			Application.Exit();
		}

		/// <summary>
		/// Ok is enabled only after a task fails; pressing it ends the application.
		/// </summary>
		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			DebugLog.addErrorEvent("buttonOk_Click()", "s", "Exited");
			Application.Exit();
		}
	}
}

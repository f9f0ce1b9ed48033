/*
 * Shows a fixed-size start-up dialog that displays server information and collects a location path
 * before handing off to the update step. The constructor builds one key label per server data
 * element, plus a data label for every row but row 0, inside the server-info group box. threadRun
 * later calls serverInfo.nasServer.Init and fills those labels. The Next button checks the path,
 * shows UpdateApplication's message form, hides this form and starts a named thread. That thread
 * marshals UpdateApplication.RunUpdateThread back onto the UI thread, and Dispose aborts
 * _objNasServerThread if it is still running.
 */
namespace IXVEVO.SR.UI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
    using IXVEVO.SR.Utility;
    using System.Threading;

    #region screen form

    public class frmStartUp : Form
    {
        #region frmStartUp variables

        //-----------------------------------------------------------------------
        //  Description:    The caption variable to store the form and
        //                  controls on the form caption.
        //-----------------------------------------------------------------------
        private String strCaption;

        #region Server Info Controls
        /// <summary>
        /// Both arrays are sized to serverInfo.nasServer._intDataElems in the constructor;
        /// lblData[0] is never created and stays null.
        /// </summary>
        private System.Windows.Forms.Label[] lblKey = null;
        private System.Windows.Forms.Label[] lblData = null;
        //declare the location of the key and its data label
        private const int _intLblKeyLocationX = 24;
        /// <summary>
        /// Each row i sits at Y = 32 + 25 * i, so row 3 lands at 107; keys start at X 24 and data
        /// at X 270.
        /// </summary>
        private const int _intLblKeyLocationY = 32;
        private const int _intLblKeyWidth = 220;
        private const int _intLblKeyHeight = 16;
        private const int _intLblKeyLocationYIncrement = 25;
        private const int _intLblDataLocationX = 270;
        private const int _intLblDataLocationY = 32;
        private const int _intLblDataWidth = 220;
        private const int _intLblDataHeight = 16;
        private const int _intLblDataLocationYIncrement = 25;

        /// <summary>
        /// Assigned outside this class's shown code; Dispose aborts it if it is still alive.
        /// </summary>
        public Thread _objNasServerThread;
        #endregion

        /// <summary>
        /// Static, so a path given to one constructor becomes the default for every later instance,
        /// including ones built with no path.
        /// </summary>
        public static string _strBrowseDefaultPath = @"D:\";
        public static string _strSrPath = null;
        
        #endregion

        private Panel panel1;
        private GroupBox groupBoxServerInfo;
        private PictureBox pictureBox1;
        private GroupBox groupBoxCheckUpdates;
        private FolderBrowserDialog objSrBrowse;
        public Button buttonBrowse;
        private Button buttonCheckUpdates;
        private Button buttonExit;
        private Button button1;
        private Label labelCaption;
        private Label labelSrLaunchMsg;
        private GroupBox groupBoxGetSrLocation;
        public TextBox textSRPath;
        private ToolTip toolTipFrmStartUp;
        private Label lblDescription;
        private IContainer components;

        #region frmStartUp methods
      
        public frmStartUp(string strParSrPath)
        {
            if (strParSrPath != null)
            {
                // A null argument leaves the shared default as it was.
                _strBrowseDefaultPath = strParSrPath;
            }
            strCaption = localizedStrings._str_HP_Service_Release_CAPTION;
            // Must run before the lines below, which set texts on controls that
            // InitializeComponent creates.
            InitializeComponent();

            // This local shadows the toolTipFrmStartUp field, so the tooltips go to this new
            // instance, which is added to components and disposed with them.
            ToolTip toolTipFrmStartUp = new ToolTip(components);
            this.Text = localizedStrings._str_HP_Service_Release_Title;
            objSrBrowse.Description = localizedStrings._str_Select_SR_location;
            this.buttonExit.Text = localizedStrings._str_Exit;
            this.buttonCheckUpdates.Text = localizedStrings._str_Next;
            this.buttonBrowse.Text = localizedStrings._str_Browse;
            this.labelSrLaunchMsg.Text = localizedStrings._str_Launch_SR;
            this.labelCaption.Text = localizedStrings._str_HP_Service_Release_CAPTION;
            this.textSRPath.Text = _strBrowseDefaultPath;
            toolTipFrmStartUp.SetToolTip(this.textSRPath, localizedStrings._str_text_SR_path_tooltipmsg);
            toolTipFrmStartUp.SetToolTip(this.buttonBrowse, localizedStrings._str_button_browse_tooltipmsg);
            toolTipFrmStartUp.SetToolTip(this.buttonCheckUpdates, localizedStrings._str_button_check_updates_tooltipmsg);
            toolTipFrmStartUp.Active = true;
            
            lblKey = new System.Windows.Forms.Label[serverInfo.nasServer._intDataElems];
            lblData = new System.Windows.Forms.Label[serverInfo.nasServer._intDataElems];
            for (int i = 0; i < serverInfo.nasServer._intDataElems; i++)
            {
                //create new labels
                lblKey[i] = new System.Windows.Forms.Label();

                //define the location, size, and the name of the labels
                lblKey[i].Location = new System.Drawing.Point(_intLblKeyLocationX, _intLblKeyLocationY + (_intLblKeyLocationYIncrement * i));

                // Row 0 has no data column, so its key label spans both columns at 440 wide.
                if (i == 0)
                {
                    //Hardware type element... just 1 column
                    lblKey[i].Size = new System.Drawing.Size(440, _intLblKeyHeight);
                }
                else
                {
                    lblKey[i].Size = new System.Drawing.Size(_intLblKeyWidth, _intLblKeyHeight);
                }

                // Names are 1-based: index 0 becomes labelKey1.
                lblKey[i].Name = String.Concat("labelKey", (i + 1).ToString());
                if (i == 0)
                {
                    //hardware type should be bold.
                    lblKey[i].Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
                }
                else
                {
                    lblKey[i].Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
                }

                //add the labels to the groupBoxServerInfo control on the form
                this.groupBoxServerInfo.Controls.Add(lblKey[i]);

                // Row 0 gets no data label; threadRun also writes no data text for rows 0 and 1.
                if (i != 0) //don't create data labels for R index 0
                {
                    //create new labels
                    lblData[i] = new System.Windows.Forms.Label();

                    //define the location, size, and the name of the labels
                    lblData[i].Location = new System.Drawing.Point(_intLblDataLocationX, _intLblDataLocationY + (_intLblDataLocationYIncrement * i));
                    lblData[i].Size = new System.Drawing.Size(_intLblDataWidth, _intLblDataHeight);
                    lblData[i].Name = String.Concat("labelData", (i + 1).ToString());
                    lblData[i].Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));

                    //add the labels to the groupBoxServerInfo control on the form
                    this.groupBoxServerInfo.Controls.Add(lblData[i]);
                }
            }
        }

        /// <summary>
        /// Passing null keeps the current static default path.
        /// </summary>
        public frmStartUp() : this(null)
        {
            
        }
		protected override void Dispose( bool disposing )
		{
            if (disposing)
            {
                try
                {
                    // The catch below absorbs any exception from this check or from Abort, so
                    // disposal always goes on to release components.
                    if (_objNasServerThread.IsAlive)
                    {
                        _objNasServerThread.Abort();
                    }
                }
                catch (Exception) { }
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
        #endregion

        /// <summary>
        /// Creates and places the fixed controls; the dynamic server labels are added to
        /// groupBoxServerInfo afterwards by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmStartUp));
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelCaption = new System.Windows.Forms.Label();
            this.groupBoxServerInfo = new System.Windows.Forms.GroupBox();
            this.groupBoxGetSrLocation = new System.Windows.Forms.GroupBox();
            this.textSRPath = new System.Windows.Forms.TextBox();
            this.labelSrLaunchMsg = new System.Windows.Forms.Label();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.buttonCheckUpdates = new System.Windows.Forms.Button();
            this.buttonExit = new System.Windows.Forms.Button();
            this.groupBoxCheckUpdates = new System.Windows.Forms.GroupBox();
            this.objSrBrowse = new System.Windows.Forms.FolderBrowserDialog();
            this.toolTipFrmStartUp = new System.Windows.Forms.ToolTip(this.components);
            this.button1 = new System.Windows.Forms.Button();
            this.lblDescription = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.groupBoxGetSrLocation.SuspendLayout();
            this.groupBoxCheckUpdates.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(10)), ((System.Byte)(53)), ((System.Byte)(126)));
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.labelCaption);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(840, 64);
            this.panel1.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.MidnightBlue;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(-8, -32);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(136, 152);
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            // 
            // labelCaption
            // 
            this.labelCaption.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(10)), ((System.Byte)(53)), ((System.Byte)(126)));
            this.labelCaption.Font = new System.Drawing.Font("Trebuchet MS", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelCaption.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.labelCaption.Location = new System.Drawing.Point(136, 8);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Size = new System.Drawing.Size(384, 40);
            this.labelCaption.TabIndex = 0;
            this.labelCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBoxServerInfo
            // 
            this.groupBoxServerInfo.BackColor = System.Drawing.Color.White;
            this.groupBoxServerInfo.Location = new System.Drawing.Point(16, 96);
            this.groupBoxServerInfo.Name = "groupBoxServerInfo";
            this.groupBoxServerInfo.Size = new System.Drawing.Size(505, 256);
            this.groupBoxServerInfo.TabIndex = 4;
            this.groupBoxServerInfo.TabStop = false;
            // 
            // groupBoxGetSrLocation
            // 
            this.groupBoxGetSrLocation.Controls.Add(this.textSRPath);
            this.groupBoxGetSrLocation.Controls.Add(this.labelSrLaunchMsg);
            this.groupBoxGetSrLocation.Controls.Add(this.buttonBrowse);
            this.groupBoxGetSrLocation.Location = new System.Drawing.Point(528, 96);
            this.groupBoxGetSrLocation.Name = "groupBoxGetSrLocation";
            this.groupBoxGetSrLocation.Size = new System.Drawing.Size(304, 176);
            this.groupBoxGetSrLocation.TabIndex = 6;
            this.groupBoxGetSrLocation.TabStop = false;
            // 
            // textSRPath
            // 
            this.textSRPath.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.textSRPath.Location = new System.Drawing.Point(16, 104);
            this.textSRPath.Name = "textSRPath";
            this.textSRPath.Size = new System.Drawing.Size(160, 22);
            this.textSRPath.TabIndex = 7;
            this.textSRPath.Text = "";
            // 
            // labelSrLaunchMsg
            // 
            this.labelSrLaunchMsg.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(162)));
            this.labelSrLaunchMsg.Location = new System.Drawing.Point(16, 32);
            this.labelSrLaunchMsg.Name = "labelSrLaunchMsg";
            this.labelSrLaunchMsg.Size = new System.Drawing.Size(224, 32);
            this.labelSrLaunchMsg.TabIndex = 6;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.BackColor = System.Drawing.SystemColors.Control;
            this.buttonBrowse.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonBrowse.Location = new System.Drawing.Point(192, 104);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(88, 24);
            this.buttonBrowse.TabIndex = 5;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // buttonCheckUpdates
            // 
            this.buttonCheckUpdates.BackColor = System.Drawing.SystemColors.Control;
            this.buttonCheckUpdates.Location = new System.Drawing.Point(40, 24);
            this.buttonCheckUpdates.Name = "buttonCheckUpdates";
            this.buttonCheckUpdates.Size = new System.Drawing.Size(88, 24);
            this.buttonCheckUpdates.TabIndex = 0;
            this.buttonCheckUpdates.Click += new System.EventHandler(this.buttonCheckUpdates_Click);
            // 
            // buttonExit
            // 
            this.buttonExit.BackColor = System.Drawing.SystemColors.Control;
            this.buttonExit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonExit.Location = new System.Drawing.Point(704, 320);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(88, 24);
            this.buttonExit.TabIndex = 0;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // groupBoxCheckUpdates
            // 
            this.groupBoxCheckUpdates.Controls.Add(this.buttonCheckUpdates);
            this.groupBoxCheckUpdates.Location = new System.Drawing.Point(528, 296);
            this.groupBoxCheckUpdates.Name = "groupBoxCheckUpdates";
            this.groupBoxCheckUpdates.Size = new System.Drawing.Size(304, 56);
            this.groupBoxCheckUpdates.TabIndex = 7;
            this.groupBoxCheckUpdates.TabStop = false;
            // 
            // objSrBrowse
            // 
            this.objSrBrowse.ShowNewFolderButton = false;
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.SystemColors.Control;
            this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.button1.Location = new System.Drawing.Point(704, 304);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(88, 24);
            this.button1.TabIndex = 0;
            // 
            // lblDescription
            // 
            this.lblDescription.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(162)));
            this.lblDescription.Location = new System.Drawing.Point(16, 72);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(576, 23);
            this.lblDescription.TabIndex = 8;
            // 
            // frmStartUp
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(856, 367);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.groupBoxGetSrLocation);
            this.Controls.Add(this.groupBoxServerInfo);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.groupBoxCheckUpdates);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmStartUp";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.frmStartUp_Load);
            this.panel1.ResumeLayout(false);
            this.groupBoxGetSrLocation.ResumeLayout(false);
            this.groupBoxCheckUpdates.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shows a collecting message in row 0, calls Init, then copies each row's key and data
        /// text from nasServer._objData into the labels built by the constructor.
        /// </summary>
        public void threadRun()
        {
            //Set Description 
            this.lblDescription.Text = localizedStrings._str_HP_Service_Release_Description;
            //Set first server info data
            this.lblKey[0].Text = localizedStrings._str_Collecting_Info;
            IXVEVO.SR.serverInfo.nasServer.Init();
            for (int intRow = 0; intRow < IXVEVO.SR.serverInfo.nasServer._intDataElems; intRow++)
            {
                // Row 1 has no data text, so its key label is widened to 370.
                if (intRow == 1)
                    this.lblKey[intRow].Width = 370;
                this.lblKey[intRow].Text = IXVEVO.SR.serverInfo.nasServer._objData[intRow].strKey.Trim();

                // A blank key falls back to strDefaultKey; if that is also blank, the label is
                // taken off the group box and the row is left empty.
                if (this.lblKey[intRow].Text == "")
                {
                    this.lblKey[intRow].Text = IXVEVO.SR.serverInfo.nasServer._objData[intRow].strDefaultKey.Trim();
                }
                if (this.lblKey[intRow].Text == "")
                {
                    this.groupBoxServerInfo.Controls.Remove(this.lblKey[intRow]);
                }

                // Only rows 2 and up get data text, which is safe because lblData[0] is null.
                if ((intRow != 0) && (intRow != 1))
                {
                    if (intRow == 5)
                        this.lblData[intRow].Width = 233;
                    this.lblData[intRow].Text = IXVEVO.SR.serverInfo.nasServer._objData[intRow].strData.Trim();
                    //populate the version for R2
                    if (intRow == 4 && IXVEVO.SR.serverInfo.nasServer.ServerType() == "R2")
                    {
                        this.lblData[intRow].Text = "v" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    }
                }
            } //for (int intRow
        }

        private void frmStartUp_Load(object sender, EventArgs e)
        {
            // Raises the dialog above other windows when it first loads.
            this.BringToFront();
        }

        private void buttonExit_Click(object sender, EventArgs e)
        {
            // Logs the exit through DebugLog before ending the message loop.
            DebugLog.addErrorEvent("buttonExit_Click()", "s", "Exited");
            Application.Exit();
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            // The dialog opens at the typed path; its result is not checked, and the text box
            // takes whatever SelectedPath holds once it closes.
            this.objSrBrowse.SelectedPath = textSRPath.Text;
            this.objSrBrowse.ShowDialog();
            this.textSRPath.Text = this.objSrBrowse.SelectedPath;
        }
        public void buttonCheckUpdates_Click(object sender, EventArgs e)
        {
            // An empty trimmed path also has length 0, so the length test alone decides: "C" is
            // rejected and "C:" passes.
            if (textSRPath.Text.Trim() == "" | textSRPath.Text.Trim().Length < 2)
            {
                MessageBox.Show(localizedStrings._str_Invalid_SR_Location, localizedStrings._str_HP_Service_Release_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Update forces the message form to paint at once, before this form is hidden and the
            // worker thread starts.
            UpdateApplication._objFrmMsg.Show();
            UpdateApplication._objFrmMsg.Update();
            UpdateApplication._objFrmMsg.Invalidate();
            this.Visible = false;
            // The thread only hops back to the UI thread in MustRunOnUIThread, so the update work
            // runs on the UI thread while this handler has already returned.
            UpdateApplication._objCheckForUpdateThread = new Thread(new ThreadStart(MustRunOnUIThread));
            UpdateApplication._objCheckForUpdateThread.Name = "Check For Updates";
            UpdateApplication._objCheckForUpdateThread.Start();
        }
        /// <summary>
        /// Runs on the "Check For Updates" thread, so InvokeRequired is true there and
        /// UpdateApplication.RunUpdateThread is handed to the UI thread through Invoke.
        /// </summary>
        private void MustRunOnUIThread()
        {
            // When this method is called on the UI thread itself, InvokeRequired is false and
            // RunUpdateThread is not run at all.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(UpdateApplication.RunUpdateThread));
            }
        }
    }
    #endregion
}

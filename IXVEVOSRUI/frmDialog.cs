/*
 * Builds and shows a modal message box with an optional icon and caller-supplied buttons, and
 * returns the text of the button pressed. show creates a private instance, sizes the form to fit
 * the buttons, centers them in one row and wires each to button_Click. button_Click stores the
 * clicked text and closes the form, ending ShowDialog's wait. Closing the window without a button
 * leaves the result null.
 */
namespace IXVEVO.SR.UI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using IXVEVO.SR.Utility;

	/// <summary>
	/// UI form that displays a message and a number of custom buttons.
	/// </summary>
	public sealed class frmDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Layout constants: each button slot is 100 wide, with 20 between slots and at both ends,
		/// and the form is never narrower than 500.
		/// </summary>
		private const int _intBtnWidth=100;
		private const int _intBtnSpacing=20;
		private const int _intFrmMinWidth=500;
		private const int _intFrmMinHeight=128;

		/// <summary>
		/// A label field that stores this form's message
		/// </summary>
		private System.Windows.Forms.Label _labelMessage;
		private System.Windows.Forms.Panel _panelIcon;

		/// <summary>
		/// The text in the buttom that was clicked to exit this form
		/// </summary>
		private string _strClickedText=null;
		
		// Display icon in the message area
		private Icon _iconDisplay=null;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Default Constructor
		/// It is private so that other application cannot use it directly
		/// The only way to display this form is to call the static show()
		/// </summary>
		private frmDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmDialog));
			this._labelMessage = new System.Windows.Forms.Label();
			this._panelIcon = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// _labelMessage
			// 
			this._labelMessage.BackColor = System.Drawing.Color.White;
			this._labelMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this._labelMessage.Location = new System.Drawing.Point(104, 24);
			this._labelMessage.Name = "_labelMessage";
			this._labelMessage.Size = new System.Drawing.Size(376, 56);
			this._labelMessage.TabIndex = 1;
			// 
			// _panelIcon
			// 
			this._panelIcon.Location = new System.Drawing.Point(30, 30);
			this._panelIcon.Name = "_panelIcon";
			this._panelIcon.Size = new System.Drawing.Size(65, 50);
			this._panelIcon.TabIndex = 2;
			// 
			// frmDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(490, 135);
			this.Controls.Add(this._panelIcon);
			this.Controls.Add(this._labelMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Shows a dialog with the given message display and given buttons at the bottom. 
		/// </summary>
		/// <param name="iconParDisplayIcon">Icon to the left of the text</param>
		/// <param name="strParMessage">The message to display</param>
		/// <param name="arrDisplayButton">An array of buttons with their text.</param>
		/// <returns>The text message of the button that was clicked. If the form is closed without clicking any buttons, this returns null</returns>
		public static string show(Icon iconParDisplayIcon, string strParMessage, Button[] arrDisplayButton)
		{

			frmDialog frmDisp=new frmDialog();
			frmDisp.Text =localizedStrings._str_HP_Service_Release_CAPTION;

			frmDisp.SuspendLayout();//Temperary supension of layout until we are done
			frmDisp._iconDisplay=iconParDisplayIcon;
			frmDisp._panelIcon.Paint += new System.Windows.Forms.PaintEventHandler(frmDisp.PanelIcon_Paint);
			frmDisp._labelMessage.Text=strParMessage;
			
			int intNumBtns=arrDisplayButton.Length;
			//Calculate the required width of the form
			int intBtnSpaceSum=(_intBtnWidth*intNumBtns)+(intNumBtns+1)*_intBtnSpacing;

			//setting the client size. if the width is smaller than _intFrmMinWidth then just use the default
			int intMyClientWidth=(intBtnSpaceSum>_intFrmMinWidth)?intBtnSpaceSum:_intFrmMinWidth;
			// Width example: 3 buttons need 100*3 + 4*20 = 380, which is below 500, so the form is
			// 500 wide; 5 buttons need 620, which becomes the width. The height always stays 128.
			frmDisp.ClientSize=new Size(intMyClientWidth,_intFrmMinHeight);


			// Below the minimum the row is centered: with 3 buttons the first starts at 20 +
			// (500-380)/2 = 80, giving buttons at 80, 200 and 320. Above the minimum the row
			// starts at 20.
			int intLeftStartFor1stBtn=(intBtnSpaceSum>_intFrmMinWidth)?_intBtnSpacing:_intBtnSpacing+((intMyClientWidth-intBtnSpaceSum)/2);

			int intCounter=0;


			//Put _myClientWidth in the middle for all of them
			foreach (Button btnDisp in arrDisplayButton)
			{
				btnDisp.Click += new System.EventHandler(frmDisp.button_Click);
				btnDisp.Location=new Point(intLeftStartFor1stBtn+(intCounter*_intBtnSpacing+(intCounter*_intBtnWidth)),90);
				// Buttons are drawn 90 wide inside 100-wide slots, which widens the visible gap
				// between them.
				btnDisp.Size =new Size(90,30);
				btnDisp.FlatStyle=System.Windows.Forms.FlatStyle.Flat;
				btnDisp.BackColor=SystemColors.Control;
				frmDisp.Controls.Add(btnDisp);
				intCounter++;
			}

			frmDisp.ResumeLayout();//Form Client size is determined. Resume to continue

			// Blocks until a button click or the window's own close ends the dialog.
			frmDisp.ShowDialog();

			string strToRet= frmDisp._strClickedText;

			frmDisp.Visible=false;
			frmDisp.Dispose();

			return strToRet;
		}


		private void PanelIcon_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Drawn at the panel's top-left on every panel paint; with no icon the panel stays
			// empty.
			if (_iconDisplay!=null)
				// Draw the icon in the panel
				e.Graphics.DrawIcon(_iconDisplay,0,0);
		}


		/// <summary>
		/// Shared click event handler for all buttons
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button_Click(object sender, System.EventArgs e)
		{
			// cast the object sent in the parameter to 
			// a Button object, then retrieve the text from the button
			_strClickedText = ((Button)sender).Text;
			// close the form after retrieving the button's Text.
			this.Close();
		}
	}
}

/*
 * Shows a borderless, centered message window with a fixed picture and a label. Its text can be
 * replaced after it is shown, through messageDisp or the public labelMsg. Because the window has
 * no system border, OnPaint draws a one-pixel border of its own: Gray on the top and left, the
 * lighter DarkGray on the bottom and right.
 */
namespace IXVEVO.SR.UI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using IXVEVO.SR.Utility;

	/// <summary>
	/// Summary description for frmMsg.
	/// </summary>
	public class frmMsg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox2;
		public System.Windows.Forms.Label labelMsg;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmMsg(string strParMsg)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			labelMsg.Text=strParMsg;
			this.Text =localizedStrings._str_HP_Service_Release_CAPTION;
		}

		/// <summary>
		/// Replaces the message in place while the window stays open.
		/// </summary>
		public void messageDisp(string str)
		{
			labelMsg.Text=str;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMsg));
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.labelMsg = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(8, 16);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(80, 48);
			this.pictureBox2.TabIndex = 6;
			this.pictureBox2.TabStop = false;
			// 
			// labelMsg
			// 
			this.labelMsg.BackColor = System.Drawing.Color.White;
			this.labelMsg.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelMsg.ForeColor = System.Drawing.Color.DarkGray;
			this.labelMsg.Location = new System.Drawing.Point(96, 16);
			this.labelMsg.Name = "labelMsg";
			this.labelMsg.Size = new System.Drawing.Size(168, 40);
			this.labelMsg.TabIndex = 0;
			this.labelMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// frmMsg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(272, 72);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.labelMsg);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmMsg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);

		}
		#endregion

		
		

		#region 3D border paint overrides
		

		/// <summary>Default OnPaint method</summary>
		protected   override   void   OnPaint(PaintEventArgs  e)  
		{ 
    
			Graphics g = e.Graphics; 
			Draw3DBorder(g); 
			base.OnPaint(e); 

		}

		/// <summary>
		/// A function that draws custom border that has the effect that  it was embedded in the dialog.
		/// </summary>
		/// <param name="g"></param>
		private void Draw3DBorder(Graphics g)  
		{ 
  
			// Pens.White is 1 wide, so the right and bottom lines sit at Width-1 and Height-1, the
			// last visible column and row. At the designer's 272 by 72 client size the right edge
			// is drawn at x=271 and the bottom at y=71.
			int PenWidth = (int)Pens.White.Width; 
            
			// Darker border at top and left: 

			g.DrawLine(Pens.Gray,  new  Point(ClientRectangle.Left,  ClientRectangle.Top), new Point(ClientRectangle.Width - PenWidth, ClientRectangle.Top));  
			g.DrawLine(Pens.Gray,  new  Point(ClientRectangle.Left,  ClientRectangle.Top), new  Point(ClientRectangle.Left, ClientRectangle.Height - PenWidth)); 
    
                            
			// Lighter border at bottom and right: 

			g.DrawLine(Pens.DarkGray,  new  Point(ClientRectangle.Left, ClientRectangle.Height - PenWidth), new Point(ClientRectangle.Width - PenWidth, ClientRectangle.Height - PenWidth)); 
			g.DrawLine(Pens.DarkGray,  new  Point(ClientRectangle.Width - PenWidth,  ClientRectangle.Top), new Point(ClientRectangle.Width - PenWidth, ClientRectangle.Height - PenWidth));  

		}  
		#endregion
	}
}

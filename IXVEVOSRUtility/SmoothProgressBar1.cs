/*
 * Draws a progress bar as a filled rectangle sized by where Value lies between Minimum and
 * Maximum, with a sunken border painted over it. The Minimum, Maximum and Value setters clamp so
 * that Minimum ≤ Value ≤ Maximum always holds. A Value assignment runs the optional _valueChange
 * callback and repaints only the strip between the old and new fill edges, which avoids flicker. A
 * resize or colour change repaints the whole control, and PerformStep moves Value by Step through
 * the same setter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXVEVO.SR.Utility
{
    	/// <summary>
    	/// A Smooth implementation of a progress bar user control.
    	/// </summary>
        public class SmoothProgressBar1 : System.Windows.Forms.UserControl
        {
                        /// <summary>
                        /// The range defaults to 0 to 100 with Value at 0; every setter that
                        /// touches these fields keeps _intMinimum ≤ _intValue ≤ _intMaximum.
                        /// </summary>
                        private int _intMinimum = 0;
                        private int _intMaximum = 100;
                        private int _intValue = 0;
                        /// <summary>
                        /// Step starts at 0, so PerformStep changes nothing until Step is set.
                        /// </summary>
                        private int _intStep = 0;
                        private Color BarColor = Color.MidnightBlue;
			            private System.ComponentModel.Container components = null;

                        /// <summary>
                        /// Called with no arguments on every Value assignment, even when the
                        /// clamped result equals the old value; the Minimum and Maximum setters
                        /// write the field directly and never call it.
                        /// </summary>
                        public ValueChanged _valueChange = null;
                        public delegate void ValueChanged();

            public SmoothProgressBar1()
            {
                // give the class you created permission to actually do things with it first!
                InitializeComponent();
            }
			/// <summary>
			/// dispose - required by designer.
			/// </summary>
			/// <param name="disposing">bool - should the components be disposed?</param>
            protected override void Dispose(bool disposing)
			{
				// components stays null unless designer code creates it, and the null check keeps
				// Dispose from failing in that case.
				if(disposing && components != null)
				{
					components.Dispose();
				}
				base.Dispose(disposing);
			}
#region Component Designer generated code
        /// <summary>InitializeComponent - required for Windows.Forms designer</summary>
        private void InitializeComponent()
             {
             // Name user control so your form can call it properly
             this.Name = "SmoothProgressBar1";
             this.Size = new System.Drawing.Size(328, 16);
             }
#endregion
        /// <summary>
        /// The fill width is proportional to the client width, so the whole bar must be redrawn
        /// after a resize.
        /// </summary>
        protected override void OnResize(EventArgs e)
             {
                 // This is an important part to redisplay the progress bar properly
                 Invalidate();
                 base.OnResize(e);
             }

        protected override void OnPaint(PaintEventArgs e)
             {
                 // Draw the progress bar
                 Graphics g = e.Graphics;
                 SolidBrush brush = new SolidBrush(BarColor);
                 // Fraction of the range that is filled; for example, Minimum 0, Maximum 100 and
                 // Value 25 give 0.25.
                 float percent = (float)(_intValue - _intMinimum) /
                        (float)(_intMaximum - _intMinimum);

                 // Fill a rect with the brush
                 Rectangle rect = ClientRectangle;
                 // With the default 328 by 16 size and a fraction of 0.25, the fill is 82 pixels
                 // wide and 12 high and starts at y 2, leaving a two-pixel strip above and below
                 // for the border.
                 rect.Width = (int)(rect.Width * percent);
                 rect.Height = rect.Height - 4;
                 rect.Location = new Point(rect.Location.X, rect.Location.Y+2);
                 g.FillRectangle(brush, rect);
                 // The border is drawn after the fill so the fill never covers it.
                 Draw3DBorder(g);
                 brush.Dispose();
                 g.Dispose();
            }

        public int Minimum
        {
           get { return _intMinimum; }
           // Negative values become 0 and values above Maximum become Maximum; Value is then
           // raised if it now lies below the new Minimum.
           set
           {
               // Prevent a negative value.
               if(value < 0)
               {
                 _intMinimum = 0;
               }

               // Make sure that the minimum value is never set higher than the maximum value.
               else if(value > _intMaximum)
               {
                 _intMinimum = _intMaximum;
               }
               else
               {
                 _intMinimum = value;
               }

               // Ensure value is still in range
               if(_intValue < _intMinimum)
               {
                 _intValue = _intMinimum;
               }

               // Redraw the bar to show the new value
               Invalidate();
           }
        }

        public int Maximum
        {
           get { return _intMaximum; }
           // A value below Minimum is lifted to Minimum; Value is then lowered if it now exceeds
           // the new Maximum.
           set
           {
               // Make sure that the maximum value is never set lower than the minimum value.
               if(value < _intMinimum)
               {
                 _intMaximum = _intMinimum;
               }
               else
               {
                 _intMaximum = value;
               }

               // Make sure that value is still in range
               if(_intValue > _intMaximum)
               {
                 _intValue = _intMaximum;
               }

               // Redraw the bar to show the new value
               Invalidate();
           }
        }

        public int Value
        {
           get { return _intValue; }
           set
           {
                // The value from before this assignment is kept so the repaint below can cover
                // only the strip between the old and new fill edges.
                int oldValue = _intValue;

               // Make sure that the value does not stray outside the valid range.
               if(value < _intMinimum)
               {
                 _intValue = _intMinimum;
               }
               else if(value > _intMaximum)
               {
                 _intValue = _intMaximum;
               }
               else
               {
                 _intValue = value;
               }

               // The callback runs before the repaint is queued, so it already sees the clamped
               // new Value.
               if(_valueChange != null)
                   _valueChange();

//          			- check our values if we raised it or lowered it
//                       i.e.. going UP should be in our If Statment, going DOWN is in our Else
                    if( _intValue > oldValue )
                    {
                        // Handles an increase. Here percentOld holds the new value's fraction and
                        // percentNew the old value's; the branch below picks the narrower width as
                        // X either way. For example, with width 200, range 0 to 100 and Value
                        // going from 30 to 50, the widths are 100 and 60, so updateRect starts at
                        // x 60 and is 40 wide.
                        Rectangle oldValueRect = this.ClientRectangle;
                        Rectangle newValueRect = this.ClientRectangle;
                        float percentOld = (float)(_intValue - _intMinimum) /
                            (float)(_intMaximum - _intMinimum);
                        float percentNew = (float)(oldValue - _intMinimum) /
                            (float)(_intMaximum - _intMinimum);
                        oldValueRect.Width = (int)(oldValueRect.Width * percentOld);
                        newValueRect.Width = (int)(newValueRect.Width * percentNew);
          
                        // Invalidate only the changed area.
                        Rectangle updateRect = new Rectangle();

                        // - Use the new value to set the Width.    
                        if (oldValueRect.Width > newValueRect.Width) 
                        {
                            updateRect.X = newValueRect.Size.Width; 
                            updateRect.Width = oldValueRect.Width - newValueRect.Width;
          
                            // - Otherwise, use the old value to set the Width.
                        } 
                        else
                        { 
                            updateRect.X = oldValueRect.Size.Width; 
                            updateRect.Width = newValueRect.Width - oldValueRect.Width;
                        }

                        // Using the full control height covers the vertically inset fill and the
                        // border lines that cross the band.
                        updateRect.Height = this.Height;
                        Invalidate(updateRect);
                    }
                    else
                    {
                        // Reached for a decrease or an unchanged value. Going from 50 to 30 on a
                        // 200-pixel bar gives old width 100 and new width 60, so X is 60 and the
                        // width is 40. An unchanged value gives equal widths and a zero-width
                        // band.
                        Rectangle oldValueRect = this.ClientRectangle;
                        Rectangle newValueRect = this.ClientRectangle;
                        float percentOld = (float)(oldValue - _intMinimum) /
                            (float)(_intMaximum - _intMinimum);
                        float percentNew = (float)(_intValue - _intMinimum) /
                            (float)(_intMaximum - _intMinimum);
                        oldValueRect.Width = (int)(oldValueRect.Width * percentOld);
                        newValueRect.Width = (int)(newValueRect.Width * percentNew);
          
                        // Invalidate only the changed area.
                        Rectangle updateRect = new Rectangle();

                        // - Use the new value to set the Width.    
                        if (newValueRect.Width > oldValueRect.Width ) 
                        {
                            updateRect.X = oldValueRect.Size.Width; 
                            updateRect.Width = newValueRect.Width - oldValueRect.Width;
          
                            // - Otherwise, use the old value to set the Width.
                        } 
                        else
                        { 
                            updateRect.X = newValueRect.Size.Width; 
                            updateRect.Width = oldValueRect.Width - newValueRect.Width;
                        }

                        updateRect.Height = this.Height;
                        Invalidate(updateRect);
                   }
           }
        }

        /// <summary>
        /// Step is stored without a range check and may be negative, in which case PerformStep
        /// moves the bar down.
        /// </summary>
        public int Step
        {
           get { return _intStep; }
           set { _intStep = value; }
        }

#region values for OnPaint
        /// <summary>
        /// Every filled pixel changes colour, so the setter repaints the whole bar.
        /// </summary>
        public Color ProgressBarColor
        {
            get
            {
                return BarColor;
            }
            set
            {
                BarColor = value;
                Invalidate();
            }

        }
        private void Draw3DBorder(Graphics g)
        {
            // Pens.White is one pixel wide, so the lines end at Width - 1 and Height - 1, the last
            // column and row inside the client area.
            int PenWidth = (int)Pens.White.Width;
            // Dark top and left edges with white bottom and right edges give the border its sunken
            // look.
            g.DrawLine(Pens.DarkGray, new Point(ClientRectangle.Left, ClientRectangle.Top),
                    new Point(ClientRectangle.Width - PenWidth, ClientRectangle.Top));
            g.DrawLine(Pens.DarkGray, new Point(ClientRectangle.Left, ClientRectangle.Top),
                    new Point(ClientRectangle.Left, ClientRectangle.Height - PenWidth));
            g.DrawLine(Pens.White, new Point(ClientRectangle.Left, ClientRectangle.Height - PenWidth),
                    new Point(ClientRectangle.Width - PenWidth, ClientRectangle.Height - PenWidth));
            g.DrawLine(Pens.White, new Point(ClientRectangle.Width - PenWidth, ClientRectangle.Top),
                    new Point(ClientRectangle.Width - PenWidth, ClientRectangle.Height - PenWidth));

        }
#endregion

        /// <summary>
        /// Going through the Value setter means the result is clamped to the range, the callback
        /// runs and only the changed band is repainted.
        /// </summary>
        public void PerformStep()
        {
                // Make sure that the Value property stays within the valid range.
                this.Value = this.Value + this.Step;
        }
        }
    }

/*
 * Copies a list of source-to-destination pairs into place while a progress form tracks each entry,
 * and undoes the copy when it fails. startCopy walks the copyInstr array in order, copying single
 * files directly or whole folder trees through copyDir. It records every destination file in
 * _arrFilesCopiedPath and each missing source in
 * UpdateApplication._arrComponentsSkippedWhileCopy. On success it closes the form and calls the
 * passed callback; on a fatal exception cleanUp deletes the recorded files and calls the failed
 * callback. _blnUsrExiting tells the Closing handler whether a close came from the user, which
 * aborts the copy thread and undoes the copy, or from the code itself.
 */
namespace IXVEVO.SR.UI
{
	using System;
	using System.Drawing;
	using System.Threading;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.IO;
	using System.Collections;
	using IXVEVO.SR.Utility;
	/// <summary>
	/// Summary description for frmCopying.
	/// </summary>
	public sealed class frmCopying : System.Windows.Forms.Form
	{
		/// <summary>
		/// Destination paths of every file copied so far, in copy order, for cleanUp to delete. Every
		/// file inside a copied folder takes an entry of its own.
		/// </summary>
		private ArrayList _arrFilesCopiedPath=new ArrayList();
		private System.Windows.Forms.Label labelFileName;
		private System.Windows.Forms.Label labelCopying;
		
		/// <summary>
		/// Copy instructions handed in by the constructor, processed in array order.
		/// </summary>
		private copyInstr[] _arrCopyFiles;
		/// <summary>
		/// Static, so one flag is shared by all instances; startCopy resets it to false, and
		/// cleanUp runs its undo only while it is false.
		/// </summary>
		private static bool _blnCleanUpPerformed=false;


		//Static Reference to thread on which the copy operation takes place
		public static Thread _copyThread;
		
		//Delegates for sending back events to the UpdateApp class
		public delegate void copyPassed(); copyPassed _funcPassed;
		/// <summary>
		/// _funcPassed runs after a complete pass and _funcFailed after cleanUp; either may be null
		/// and is then skipped.
		/// </summary>
		public delegate void copyFailed(); copyFailed _funcFailed;



		// A public flag to indicate completion to the UpdateApp
		// class.
		public  bool _copyComplete=false;  
		
		//Private flag to determine whether the form was closed because of user close,
		//or from internal methods
		private bool _blnUsrExiting=true;
		
		
        /// <summary>
        /// Required designer variable.
        /// </summary>
		private IXVEVO.SR.Utility.SmoothProgressBar1 progressBarCopy;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Only stores the callbacks and instructions and hooks the Closing handler; nothing is
		/// copied until startCopy is called.
		/// </summary>
		public frmCopying(copyInstr[] arrParCopyFiles, copyPassed funcParPass, copyFailed funcParFailed)
		{

			_funcPassed=funcParPass;
			_funcFailed=funcParFailed;
			InitializeComponent();
			this.Text =localizedStrings._str_HP_Service_Release_CAPTION;
			
			_arrCopyFiles=arrParCopyFiles;
			this.Closing +=new System.ComponentModel.CancelEventHandler(frmCopying_Closing); 
							
		}

		/// <summary>
		/// Runs for every close. Only a user close (_blnUsrExiting true) aborts and waits for the
		/// copy thread, then undoes the copy; internal closes set the flag false first so they skip
		/// this. _copyThread is read without a null check, so it must be assigned before the user
		/// can close the form.
		/// </summary>
		void frmCopying_Closing(object o, System.ComponentModel.CancelEventArgs  e)
		{
			if (_blnUsrExiting)
			{
				if (_copyThread.IsAlive)
				{
					_copyThread.Abort();
					// Join waits until the aborted thread has ended, so cleanUp deletes files only
					// after copying has stopped.
					_copyThread.Join();
				}
				cleanUp();
			}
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmCopying));
			this.labelFileName = new System.Windows.Forms.Label();
			this.labelCopying = new System.Windows.Forms.Label();
			this.progressBarCopy = new IXVEVO.SR.Utility.SmoothProgressBar1();
			this.SuspendLayout();
			// 
			// labelFileName
			// 
			this.labelFileName.ForeColor = System.Drawing.Color.Black;
			this.labelFileName.Location = new System.Drawing.Point(116, 26);
			this.labelFileName.Name = "labelFileName";
			this.labelFileName.Size = new System.Drawing.Size(368, 24);
			this.labelFileName.TabIndex = 4;
			// 
			// labelCopying
			// 
			this.labelCopying.ForeColor = System.Drawing.Color.Black;
			this.labelCopying.Location = new System.Drawing.Point(28, 26);
			this.labelCopying.Name = "labelCopying";
			this.labelCopying.Size = new System.Drawing.Size(88, 24);
			this.labelCopying.TabIndex = 3;
			this.labelCopying.Text = "Copying";
			// 
			// progressBarCopy
			// 
			this.progressBarCopy.Location = new System.Drawing.Point(32, 56);
			this.progressBarCopy.Maximum = 100;
			this.progressBarCopy.Minimum = 0;
			this.progressBarCopy.Name = "progressBarCopy";
			this.progressBarCopy.ProgressBarColor = System.Drawing.Color.MidnightBlue;
			this.progressBarCopy.Size = new System.Drawing.Size(328, 16);
			this.progressBarCopy.Step = 0;
			this.progressBarCopy.TabIndex = 0;
			this.progressBarCopy.Value = 0;
			// 
			// frmCopying
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(530, 87);
			this.Controls.Add(this.progressBarCopy);
			this.Controls.Add(this.labelFileName);
			this.Controls.Add(this.labelCopying);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmCopying";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.frmCopying_Load);
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Deletes every recorded destination and steps the bar back by Step for each one until it
		/// reaches Minimum, so the bar runs backward as files are removed. A failed delete is
		/// logged and the loop goes on. It then closes the form as an internal close and calls the
		/// failed callback.
		/// </summary>
		private void cleanUp()
		{
			if (!_blnCleanUpPerformed)	
			{
				foreach (string strUndoPath in _arrFilesCopiedPath)
				{
					try
					{
						System.IO.File.Delete(strUndoPath);
					}
					catch (Exception)
					{
						DebugLog.addErrorEvent("cleanUp()","s","Could not Delete");
					}
					if (progressBarCopy.Value!=progressBarCopy.Minimum)
						progressBarCopy.Value-=progressBarCopy.Step;
				}
				
				// Clearing the flag before Close keeps the Closing handler from aborting and
				// calling cleanUp again; it is set back afterwards so a later user close is still
				// handled.
				_blnUsrExiting=false;
				this.Close();
				_blnUsrExiting=true;
				if (_funcFailed!=null)
					_funcFailed();
			}
		}

		//Function that does the copying
		public void startCopy()
		{

			try
			{
				// Each pass starts with an empty skip list; entries are added only for sources
				// found missing.
				UpdateApplication._arrComponentsSkippedWhileCopy.Clear();

				//reset so that files can be deleted later
				frmCopying._blnCleanUpPerformed=false;
				_blnUsrExiting=true;//set, so that error return error code


				labelCopying.Text=localizedStrings._str_Copying;

				int intNumFilesToCopy = _arrCopyFiles.Length;
				// Ten units per entry: with 3 entries Maximum is 30 and each PerformStep adds 10,
				// so the bar fills after the last entry, whether it is a file or a folder.
				progressBarCopy.Maximum =intNumFilesToCopy*10;
				progressBarCopy.Minimum=0;
				progressBarCopy.Step=10;
				progressBarCopy.Show();
				labelCopying.Update();
				labelCopying.Invalidate();

				DebugLog.addInformationEvent("Source Directory","s","Source Directory:"+UpdateApplication._strLocalTempDir);
				labelFileName.Text = UpdateApplication._strLocalTempDir;
				foreach (copyInstr objSingleSourceDest in _arrCopyFiles )
				{
					try
					{
						labelFileName.Text=objSingleSourceDest._strSource;
						labelCopying.Text="Copying";

						labelFileName.Update();
						labelFileName.Invalidate();
						labelCopying.Update();
						labelCopying.Invalidate();

						//Source, is a file
						if (File.Exists(objSingleSourceDest._strSource))
						{
							// Removes the last path segment to get the parent folder.
							// C:\App\bin\x.dll splits into C:, App, bin and x.dll, and cutting off
							// the last leaves C:\App\bin\, which is created if absent.
							string[] strSplit=objSingleSourceDest._strDestination.Split('\\');

							string strDirPath=objSingleSourceDest._strDestination.Substring(0,objSingleSourceDest._strDestination.Length-strSplit[strSplit.Length-1].Length);

							if (!Directory.Exists(strDirPath))
								Directory.CreateDirectory(strDirPath);
						
							// Overwrites any existing destination; the path is recorded for undo
							// only after the copy succeeds.
							File.Copy(objSingleSourceDest._strSource,objSingleSourceDest._strDestination,true);
							_arrFilesCopiedPath.Add(objSingleSourceDest._strDestination);
						}
						//Source is a directory
						else if (Directory.Exists(objSingleSourceDest._strSource))
						{
							// Every file that copyDir placed is recorded, so an undo also removes
							// files deep inside copied subfolders.
							string[] strArrSourceCopied=copyDir(objSingleSourceDest._strSource,objSingleSourceDest._strDestination);
							_arrFilesCopiedPath.AddRange(strArrSourceCopied);
						}
						//source is neither directory nor file
						else
						{
							// A source that is neither a file nor a folder, including a null one,
							// is recorded as skipped and the loop goes on without failing.
							UpdateApplication._arrComponentsSkippedWhileCopy.Add(objSingleSourceDest._strDestination);
							if (UpdateApplication._SRLog )
							{
								DebugLog.addErrorEvent("startCopy()","s",string.Format("File\\Directory [{0}] Missing",objSingleSourceDest._strSource));
							}
						}
					}
					catch (UnauthorizedAccessException eUnaac)
					{
						// Every fatal error follows one pattern: log, undo through cleanUp, empty
						// the skip list, close as an internal close and return, so neither the
						// rest of the list nor the passed callback runs.
						DebugLog.addErrorEvent("startCopy()","s",string.Format("{0}- {1}",eUnaac.GetType().Name,eUnaac.Message));
						cleanUp();
						UpdateApplication._arrComponentsSkippedWhileCopy.Clear();
						_blnUsrExiting=false;
						this.Close();
						_blnUsrExiting=true;
						return;
					}
					catch(ArgumentNullException eArgNull)
					{
						DebugLog.addErrorEvent("startCopy()","s",string.Format("{0}- {1}",eArgNull.GetType().Name,eArgNull.Message));
						cleanUp();
						UpdateApplication._arrComponentsSkippedWhileCopy.Clear();
						_blnUsrExiting=false;
						this.Close();
						_blnUsrExiting=true;
						return;
					}
					catch(PathTooLongException ePathTooLong)
					{
						DebugLog.addErrorEvent("startCopy()","s",string.Format("{0}- {1}",ePathTooLong.GetType().Name,ePathTooLong.Message));
						cleanUp();
						UpdateApplication._arrComponentsSkippedWhileCopy.Clear();
						_blnUsrExiting=false;
						this.Close();
						_blnUsrExiting=true;
						return;
					}
					catch(DirectoryNotFoundException eDirNotFound)
					{
						// A missing folder or file counts as a skipped entry only, and copying
						// continues. These catches and the PathTooLongException one must stay
						// above the IOException catch because they derive from it; C# rejects a
						// catch that follows its base type.
						UpdateApplication._arrComponentsSkippedWhileCopy.Add(objSingleSourceDest._strDestination);
						DebugLog.addErrorEvent("startCopy()","s",string.Format("{0}- {1}",eDirNotFound.GetType().Name,eDirNotFound.Message));
					}
					catch (FileNotFoundException eFileNotFound)
					{
						UpdateApplication._arrComponentsSkippedWhileCopy.Add(objSingleSourceDest._strDestination);
						DebugLog.addErrorEvent("startCopy()","s",string.Format("{0}- {1}",eFileNotFound.GetType().Name,eFileNotFound.Message));
					}
					catch(IOException eIOException)
					{
						DebugLog.addErrorEvent("startCopy()","s",string.Format("{0}- {1}",eIOException.GetType().Name,eIOException.Message));
						cleanUp();
						UpdateApplication._arrComponentsSkippedWhileCopy.Clear();
						_blnUsrExiting=false;
						this.Close();
						_blnUsrExiting=true;
						return;
					}
					catch(NotSupportedException eNotSupportedEx)
					{
						DebugLog.addErrorEvent("startCopy()","s",string.Format("{0}- {1}",eNotSupportedEx.GetType().Name,eNotSupportedEx.Message));
						cleanUp();
						UpdateApplication._arrComponentsSkippedWhileCopy.Clear();
						_blnUsrExiting=false;
						this.Close();
						_blnUsrExiting=true;
						return;
					}
					catch(ArgumentException eArgumentException)
					{
						DebugLog.addErrorEvent("startCopy()","s",string.Format("Unkown Exception:{0}- {1}",eArgumentException.GetType().Name,eArgumentException.Message));
						cleanUp();
						UpdateApplication._arrComponentsSkippedWhileCopy.Clear();
						_blnUsrExiting=false;
						this.Close();
						_blnUsrExiting=true;
						return;
					}

					// Reached for copied and skipped entries alike, so the bar always advances one
					// step per entry.
					progressBarCopy.PerformStep();

					progressBarCopy.Invalidate();
					this.Update();
					this.Invalidate();
				}
			}
			catch (Exception e)
			{
				// Any other exception is logged and undone through cleanUp as well, the skip list
				// emptied and the form closed internally.
				DebugLog.addErrorEvent("startCopy()","s",string.Format("Unkown Exception:{0}- {1}",e.GetType().Name,e.Message));
				cleanUp();
				UpdateApplication._arrComponentsSkippedWhileCopy.Clear();
				_blnUsrExiting=false;
				this.Close();
				_blnUsrExiting=true;
				return;
			}

			// Normal end: close internally so the handler does not undo the copy, then report
			// success.
			_blnUsrExiting=false;
			this.Close();
			_blnUsrExiting=true;
			if (_funcPassed!=null)
				_funcPassed();
		}

		// Function that creates the same directories in the destination 
		// return value, paths for files copied
		private static string[] copyDir(string strParSource, string strParDestination)
		{
			// Recursively copies a folder tree, overwriting existing files, and returns only the
			// destination paths of files, each folder's own files before its subfolders'. Example:
			// a source lib holding a.dll and sub\b.dll, copied to C:\App\lib, yields
			// C:\App\lib\a.dll and then C:\App\lib\sub\b.dll. Folders it creates are not listed,
			// so an undo removes the files but leaves the folders.
			ArrayList arr=new ArrayList();
			if (!(Directory.Exists(strParDestination)))
				Directory.CreateDirectory(strParDestination);
			
			string[] str;


			foreach (string s in Directory.GetFiles(strParSource))
			{
				// The last backslash segment is the file name, which is reused under the
				// destination folder.
				str=s.Split('\\');
				File.Copy(s,strParDestination+"\\"+str[str.Length-1],true);
				
				arr.Add(strParDestination+"\\"+str[str.Length-1]);
			}
			
			string[] strArrForRecurs;

			foreach (string dir in Directory.GetDirectories(strParSource))
			{
				str=dir.Split('\\');
				strArrForRecurs=copyDir(dir,strParDestination+"\\"+str[str.Length-1]);
				foreach (string s in strArrForRecurs)
					arr.Add(s);
			}

			return ((string[])arr.ToArray(typeof(string)));
		}

		private void frmCopying_Load(object sender, System.EventArgs e)
		{
		
		}



	}

	/// <summary>
	/// Container class for holding the source and destination files
	/// for copying.
	/// </summary>
	public class copyInstr 
	{
		/// <summary>
		/// The source may be a file or a folder; startCopy decides which by checking the disk.
		/// </summary>
		public string _strSource;
		public string _strDestination;

		/// <summary>
		/// The parameterless form leaves both paths null, which startCopy treats as a missing
		/// source.
		/// </summary>
		public  copyInstr(): this(null,null){}
		public  copyInstr(string strParSource, string strParDestination)
		{
			_strSource=strParSource;
			_strDestination=strParDestination;
		}
	}

}

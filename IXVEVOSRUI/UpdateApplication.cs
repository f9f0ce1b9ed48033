/*
 * Runs a Windows Forms update tool from startup to handover. Main checks for a single instance,
 * the _isNasPlatform flag and administrator rights, reads /srpath and /log, builds the start,
 * tasks and message forms, then runs a message loop with no main form. RunUpdateThread checks the
 * chosen path, connects to a UNC share when one is given, sets the manifest location and, for
 * remote sources, copies the needed files to a local temp directory on a separate thread.
 * PreUpdateReqs deals with missing prerequisites or opens the tasks form. All state is static and
 * shared across the UI, copy and worker threads.
 */
using System;

using System.Diagnostics;
using System.Timers;

using System.IO;
using System.Collections;
using System.Drawing;

using System.Threading;
using System.Windows.Forms;

using Microsoft.Win32;
using IXVEVO.SR.ManifestOperations;
using IXVEVO.SR.Utility;
using IXVEVO.SR.serverInfo;
using System.Security.Principal;




namespace IXVEVO.SR.UI
{
	/// <summary>
	/// Static entry point and coordinator: the forms, flags and paths below are read and rewritten
	/// by every method here and by the other forms, so they act as process-wide state rather than
	/// per-instance data.
	/// </summary>
	public class UpdateApplication
	{
		
		


		/// <summary>
		/// Set by the /log argument; most informational and some error log calls check it first,
		/// while unconditional DebugLog calls still run when it is false.
		/// </summary>
		public static bool _SRLog = false;
		static frmStartUp _objFrmStartUp = null;						//start form will reside here

		
		
		/// <summary>
		/// Built in Main before the start form and hidden until CheckUpdates shows it.
		/// </summary>
		public static frmTasks _objFrmTasks = null;					//Tasks form will reside here
		/// <summary>
		/// Created hidden in Main; the copy completion callbacks are marshalled onto its thread
		/// with BeginInvoke.
		/// </summary>
		public static frmMsg _objFrmMsg = null;							//Message window to be displayed while checking for updates
		public static string _strLocalManifestDirPath = null;			//this is where files for local and other remote systems will be stored
		/// <summary>
		/// Read by formClosed_Event: while true, closing either form ends the message loop.
		/// CheckUpdates clears it so that closing the start form does not end the application.
		/// </summary>
		public static bool _blnUsrExitingApp = true;					//set it to false when we dont want to exit the application. 
			
		/// <summary>
		/// Set by RemoteLocationNetUse and cleared on every failure path; while true, the data is
		/// copied to _strLocalTempDir and that directory is deleted on exit or session end.
		/// </summary>
		public static bool _blnIsRemoteLocation = false;
			
		static Process prSp1Install = null;		//we dont want to block the event thread on which this UI thread was started.so, we are creating another process to wait for the sp1 install to complete.
		
		/// <summary>
		/// Checked by applicationExit_CleanUp, which aborts it if it is still alive; a null value
		/// there is caught and ignored.
		/// </summary>
		public static Thread _objCheckForUpdateThread;
			
		/// <summary>
		/// this will hold the path for server upon which we are making the DOS net use connection.
		/// this is set in UpdateApplication class's RemoteLocationNetUse();
		/// </summary>
		public static string _strNetCancelPath;
			
		/// <summary>
		/// Local copy of a remote SR location, created by Library.createTempSrLocation; set back to
		/// null once a delete succeeds.
		/// </summary>
		public static string _strLocalTempDir;

		/// <summary>
		/// this will hold the path where web files will be downloaded
		/// </summary>
		public static string _webDownLoadPath;


		/// <summary>
		/// components that will be skipped while copying
		/// </summary>
		public static System.Collections.ArrayList _arrComponentsSkippedWhileCopy ;
		/// <summary>
		/// Creates the skip list once, before any static member is used, so other code can add to
		/// it without a null check.
		/// </summary>
		static UpdateApplication()
		{
			_arrComponentsSkippedWhileCopy= new ArrayList();
		}
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			

				
			// Every failure inside Main is logged and, except for the ROM check path, followed by
			// applicationExit_CleanUp so that partly built forms and temp files are released.
			try
			{
				#region Kill already running app
				string thisprocessName = Process.GetCurrentProcess().ProcessName;
				// The current process is one of the matches, so more than one means another copy
				// with the same process name is already running.
				if (Process.GetProcessesByName(thisprocessName).Length > 1)
				{
					MessageBox.Show("You are trying to open second instance of the Application.This instance will be closed.", localizedStrings._str_HP_Service_Release_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				#endregion
				// Hooked before any form exists so that a terminating exception on any thread
				// still produces the error box and a log entry.
				AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UpdateApplication_UnhandledExceptionHandler);
			
				// Lets the temp copy be removed when the user logs off or shuts down while the app
				// is still open.
				SystemEvents.SessionEnding += new SessionEndingEventHandler(SystemEvents_SessionEnding);
				
				#region  CheckIf nas or not
				try
				{
					// Runs before the arguments are read, so _SRLog is still false during this
					// check whatever the command line says.
					if(!ROMCheckAPIs._isNasPlatform)
					{
						Button[] bts = new Button[1];
						bts[0] = new Button();
						bts[0].Text = localizedStrings._str_Quit;
						// frmDialog.show returns only after the user picks Quit; Main then returns
						// before Application.Run, so the process ends.
						frmDialog.show(SystemIcons.Error,localizedStrings._str_Not_Valid_Nas,bts);

						return;
					}
				}
				catch(RomCheckException rce)
				{
					#region RomCheckException
					DebugLog.addErrorEvent("ROMCheckAPIs", "s", string.Format("{0}: {1}", rce.GetType().ToString(), rce.Message));
					#endregion
					// The replacement exception goes to Main's outer catch(System.Exception),
					// which logs it and runs cleanup.
					throw new Exception();
				}
				catch(System.Exception e)
				{
					#region Exception
					DebugLog.addErrorEvent("Main - isNas", "s", string.Format("{0}: {1}", e.GetType().ToString(), e.Message));
					#endregion
					throw e;
				
				}

				#endregion

				#region HandleArguments

				string srpath = null;

				// Arguments are scanned in order and unknown ones are ignored. For example,
				// "/srpath D:\SR /log" sets srpath to D:\SR if that directory exists, and turns
				// logging on.
				if (args.Length != 0)
				{
					IEnumerator argEnumerator = args.GetEnumerator();
					while (argEnumerator.MoveNext())
					{
						string arg = argEnumerator.Current.ToString();
						if (arg == "/srpath")
						{
							// /srpath takes the next argument as its value; if it is the last
							// argument, srpath stays null.
							if (argEnumerator.MoveNext())
							{

								srpath = argEnumerator.Current.ToString();
								// A path that does not exist is dropped, so the start form opens
								// with its default path instead.
								if (!Directory.Exists(srpath))
								{
									srpath = null;
								}
							}
						}
						else if (arg == "/log")
						{
							_SRLog = true;
							// initialize  static classes to enable logging
							if (_SRLog)
							{
								new nasServer(true);
								new localizedStrings(true);
							}

						}
					}

				}
				#endregion

				#region  Check if current user is admin or not
				try
				{
					// IsAdmin turns its own errors into false, so a failed lookup ends up in the
					// quit dialog rather than in the catch below.
					if(!IsAdmin())
					{
						Button[] bts = new Button[1];
						bts[0] = new Button();
						bts[0].Text = localizedStrings._str_Quit;
						frmDialog.show(SystemIcons.Error,localizedStrings._str_not_Admin,bts);
						return;
					}
				}
				catch(System.Exception e)
				{
					#region Exception
					DebugLog.addErrorEvent("Main - isAdmin", "s", string.Format("{0}: {1}", e.GetType().ToString(), e.Message));
					#endregion
				}


				#endregion

			
				// The tasks form is created first with the start form's default browse path and
				// kept hidden; the start form is the one shown at launch.
				_objFrmTasks = new frmTasks(frmStartUp._strBrowseDefaultPath);
				_objFrmTasks.Visible = false;
				

				if ((srpath != null))
				{
					//new starting point. 
					_objFrmStartUp = new frmStartUp(srpath);
				}
					
				else
				{
					_objFrmStartUp = new frmStartUp();
				}

			

		
				_objFrmMsg = new frmMsg(localizedStrings._str_Processing);
				_objFrmMsg.Visible = false;
				

				// Both forms share one Closed handler, which decides from _blnUsrExitingApp
				// whether closing a form ends the application.
				_objFrmTasks.Closed += new EventHandler(formClosed_Event);
				_objFrmStartUp.Closed += new EventHandler(formClosed_Event);


				// The serverInfo thread runs threadRun in the background, so the start form
				// appears without waiting for it.
				_objFrmStartUp._objNasServerThread = new System.Threading.Thread(_objFrmStartUp.threadRun);
				_objFrmStartUp._objNasServerThread.Name = "serverInfo";
				_objFrmStartUp._objNasServerThread.Start();
				_objFrmStartUp.ShowInTaskbar = true;
				_objFrmStartUp.Visible = true;

				// Add Cleanup function to be executed upon Exit.
				Application.ApplicationExit += new EventHandler(applicationExit_CleanUp);


				// Runs with no main form, so closing a window does not end the loop; only
				// Application.Exit, called from formClosed_Event and other exit paths, stops it.
				Application.Run();
			}
			catch (RomCheckException rce)
			{
				#region RomCheckException
				DebugLog.addErrorEvent("Update Application Main()", "s", string.Format("{0}: {1}", rce.GetType().ToString(), rce.Message));
				#endregion
				throw new SystemException();
			}
			catch(System.Exception e)
			{
				#region Exception
				DebugLog.addErrorEvent("Update Application Main()", "s", string.Format("{0}: {1}", e.GetType().ToString(), e.Message));
				#endregion

				// Passing nulls is valid because the cleanup handler ignores both of its
				// arguments.
				UpdateApplication.applicationExit_CleanUp(null, null);
				
			}
				
		}//Main

		#region BugFix #50
		/// <summary>
		/// Process the Domain UnhandledException.  If terminating, show a fatal error message and write the info to the event log.
		/// </summary>
		/// <param name="o"></param>
		/// <param name="e"></param>
		static void UpdateApplication_UnhandledExceptionHandler(object o, UnhandledExceptionEventArgs e)
		{
			// Non-terminating notifications are ignored; only a fatal exception shows the message
			// box and is logged by type name.
			if (e.IsTerminating)
			{
				MessageBox.Show(localizedStrings._str_Unhandled_exception_msg,
					localizedStrings._str_HP_Service_Release_CAPTION,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				DebugLog.addErrorEvent("UpdateApplication_UnhandledExceptionHandler()", "s", string.Format("e.ExceptionObject.GetType().Name: {0};Isterminating: {1}", e.ExceptionObject.GetType().Name, e.IsTerminating));
			}
		}
		#endregion

		/// <summary>
		/// Switching the principal policy makes Thread.CurrentPrincipal a WindowsPrincipal for the
		/// logged-on user, which the cast below relies on. Any exception along the way is reported
		/// as not admin.
		/// </summary>
		public static bool IsAdmin()
		{
			try
			{
				AppDomain domain = Thread.GetDomain();
				domain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);	
				WindowsPrincipal principal = (WindowsPrincipal)Thread.CurrentPrincipal;
				return principal.IsInRole(WindowsBuiltInRole.Administrator);
			}
			catch (System.Exception e)
			{
				return false;
			}
		}

		/// <summary>
		/// The reset to true inside the if leaves the flag as it was, because the branch only runs
		/// when the flag is already true.
		/// </summary>
		static void formClosed_Event(object sender, EventArgs e)
		{
			if(_blnUsrExitingApp)
			{
				DebugLog.addErrorEvent("formClosed_Event()", "s", "formClosed_Event");
				Application.Exit();
				_blnUsrExitingApp = true;
			}
		}
		
			
		/// <summary>
		/// cleanup the application form resources and other global objects.
		/// </summary>
		public static void applicationExit_CleanUp(object sender, EventArgs e)
		{
			// Runs on ApplicationExit and from Main's catch. Each step has its own try block, so a
			// failure in one (for example, a forms dispose throwing) does not skip deleting the
			// temp files, stopping the thread or unloading the manifest.
			if(_blnIsRemoteLocation)
			{
				if(_SRLog)
				{
					DebugLog.addInformationEvent("applicationExit_CleanUp()", "s", string.Format("Deleting files @ {0}", _strLocalTempDir));
				}
				try
				{
					Directory.Delete(_strLocalTempDir, true);
					_strLocalTempDir = null;
				}
				catch(Exception ex)
				{
					DebugLog.addInformationEvent("applicationExit_CleanUp()", "s", string.Format("Exception while Deleting files {0}- {1}", ex.GetType().Name, ex.Message));
				}
				// A directory that is still present after the recursive delete is handed to
				// MoveFile.deleteDirAfterReboot so it is removed on the next boot; a failure there
				// is only logged.
				if(Directory.Exists(_strLocalTempDir))
				{
					if(_SRLog)
					{
						DebugLog.addInformationEvent("SystemEvents_SessionEnding()", "s", "Failed to delete, file may be in use. Marking it for deletion after reboot");
					}
					if(!IXVEVO.SR.Utility.MoveFile.deleteDirAfterReboot(_strLocalTempDir))
					{
						if(_SRLog)
						{
							DebugLog.addInformationEvent("applicationExit_CleanUp()", "s", "MoveFile.deleteDirAfterReboot() call falied");
						}
					}
				}
			}
			
			
			try
			{
				if(_objFrmStartUp != null && _objFrmStartUp.Disposing != true)
				{
					//this fails when we have exited solely from Tasks window
					
						_objFrmStartUp.Dispose();
					
				}
			}
			catch(System.Exception )
			{
			}
			try
			{
				if(_objFrmTasks != null && _objFrmTasks.Disposing != true)
				{
					//this fails when we have exited solely from Startup window
					
						_objFrmTasks.Dispose();
					
				}
			}
			catch(System.Exception )
			{
			}
			try
			{
				// If the thread field was never assigned this throws, and the empty catch ignores
				// it.
				if(_objCheckForUpdateThread.IsAlive)
				{
					_objCheckForUpdateThread.Abort();
				}
			}
			catch (System.Exception ex)
			{
			}

			try
			{
				// Unloaded last, after the forms and worker thread that might still read it are
				// gone.
				ManifestRoutines.unloadManifest();
			}
			catch(System.Exception ex)
			{
			}
		}//appExitCleanup


		/// <summary>
		/// worker method of startup. this will be started in a seperate thread in order to 
		/// not block updating of the ui
		/// </summary>
		public static void RunUpdateThread()
		{
			// Starts from the text the user typed and always adds a trailing backslash, so later
			// string joins and Replace calls can append relative paths directly. For example,
			// "D:\SR" becomes "D:\SR\".
			frmStartUp._strSrPath = _objFrmStartUp.textSRPath.Text.Trim();
			if(!frmStartUp._strSrPath.EndsWith("\\"))
				frmStartUp._strSrPath += "\\";

			// A path starting with two backslashes is a UNC path and needs a network connection
			// before it can be read; other paths must have a drive letter as their second
			// character.
			if(frmStartUp._strSrPath.StartsWith("\\\\" )== true)//network patch
			{
				if(RemoteLocationNetUse() == false)
				{
					_objFrmMsg.Visible = false;
					_objFrmStartUp.Visible = true;
					MessageBox.Show(localizedStrings._str_Invalid_SR_Location, localizedStrings._str_HP_Service_Release_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
					_objFrmStartUp.buttonBrowse.Select();
					return;
				}
							
					
			}//unc
			else if(frmStartUp._strSrPath[1] != ':' )//if there is no drive specified
			{
				//this is not a valid location
				_objFrmMsg.Visible = false;
				_objFrmStartUp.Visible = true;
				MessageBox.Show(localizedStrings._str_Invalid_SR_Location, localizedStrings._str_HP_Service_Release_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
				_objFrmStartUp.buttonBrowse.Select();
				return;
			}

                   


			// Stops here when the manifest location cannot be set; that method has already
			// restored the start form and shown the error.
			if(LoadTheRemoteManifest() == false)
				return;

			// Either copies a remote source locally and continues later through a callback, or
			// calls PreUpdateReqs directly for a local source.
			CopyDataToLocalSystem();

					

		}//Run


		/// <summary>
		/// Marks the location as remote first, then tries to list the directory. Only an
		/// IOException triggers a connection attempt; any other exception, or a failed connection,
		/// clears the flag and returns false.
		/// </summary>
		static bool RemoteLocationNetUse()
		{
			_blnIsRemoteLocation =true;

			try
			{
				Directory.GetFiles(frmStartUp._strSrPath);
			}
			catch(IOException)
			{
				// Splitting into at most 5 parts keeps the server and share at indexes 2 and 3.
				// For example, "\\srv\share\sub" gives ["", "", "srv", "share", "sub"] and "\\srv"
				// gives ["", "", "srv"].
				string[] strServerPath = frmStartUp._strSrPath.TrimEnd('\\').Split(new char[] {'\\'}, 5);
				if(strServerPath.Length  >= 4) //in case of path like \\server\share
				{
					// The message form is hidden while NetAddConnection runs, so a credentials
					// prompt shown during the connection is not hidden behind it.
					_objFrmMsg.Visible = false;
					if(IXVEVO.SR.Utility.NetworkConnection.NetAddConnection(null,"\\\\" + strServerPath[2] + @"\" + strServerPath[3],null, null, IXVEVO.SR.Utility.NetworkConnection.EdwFlags.CONNECT_REFCOUNT) == false)
					{
						_blnIsRemoteLocation = false;
						return false;
					}
					
					_objFrmMsg.Visible = true;	
					_objFrmMsg.Update();
					_objFrmMsg.Invalidate();
					// The connected root is stored so the same connection can be cancelled later
					// through _strNetCancelPath.
					_strNetCancelPath = "\\\\" + strServerPath[2] + @"\" + strServerPath[3];

				}
				else if(strServerPath.Length  == 3) //in case of path like \\server
				{
					_objFrmMsg.Visible = false;
					if(IXVEVO.SR.Utility.NetworkConnection.NetAddConnection(null,"\\\\" + strServerPath[2],null, null, IXVEVO.SR.Utility.NetworkConnection.EdwFlags.CONNECT_REFCOUNT) == false)
					{
						_blnIsRemoteLocation = false;
						return false;
					}
					
					_objFrmMsg.Visible = true;	
					_objFrmMsg.Update();
					_objFrmMsg.Invalidate();
					_strNetCancelPath = "\\\\" + strServerPath[2];
				}
					
			}
			catch(System.Exception)
			{
				_objFrmMsg.Visible = false;
				_blnIsRemoteLocation = false;
				return false;
			}


			return true;

		}

		/// <summary>
		/// Builds the remote manifest path from the SR path, Library._strRelativeManifestPath and
		/// the file name. Any exception from the assignment is treated as an invalid SR location:
		/// the start form is restored, the remote flag is cleared and false is returned.
		/// </summary>
		static bool LoadTheRemoteManifest()
		{

			try
			{
				ManifestRoutines.strRemoteManifestLocation = frmStartUp._strSrPath + Library._strRelativeManifestPath + @"\" + Library._strRemoteManifestFileName;
			}
			catch (IXVEVO.SR.Utility.loadManifestException mOpErr)
			{
				#region loadManifestException
				_objFrmMsg.Visible = false;
				_objFrmStartUp.Visible = true;
				_blnIsRemoteLocation = false;
				MessageBox.Show(localizedStrings._str_Invalid_SR_Location, localizedStrings._str_HP_Service_Release_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
				_objFrmStartUp.buttonBrowse.Select();
				return false;
				#endregion
						
			}

			catch (System.Exception e)
			{
				#region UnknownException
				_objFrmMsg.Visible = false;
				_objFrmStartUp.Visible = true;
				_blnIsRemoteLocation = false;
				MessageBox.Show(localizedStrings._str_Invalid_SR_Location, localizedStrings._str_HP_Service_Release_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
				_objFrmStartUp.buttonBrowse.Select();
				DebugLog.addErrorEvent("RunUpdateThread()", "s", string.Format("Unkown Exception while loading Manifest- {0}- {1}", e.GetType().Name, e.Message));
				return false;
				#endregion
						
			}

			return true;

		}

		/// <summary>
		/// For a remote source, gets the platform name, asks the manifest how much space and which
		/// files are needed, creates a local temp directory and starts an asynchronous copy. Each
		/// failure restores the start form and clears _blnIsRemoteLocation before returning.
		/// </summary>
		static void CopyDataToLocalSystem()
		{
			
			if(_blnIsRemoteLocation)//copy file only if the SR location is not local
			{
				ArrayList arrNeededFiles = null;
				long requiredSpace = 0;

				try
				{
					try
					{
						string strPriProductId;
						string strPriPlatfName;
						#region getPlatform
						try
						{
							// Only null is rejected here, while PreUpdateReqs also rejects an
							// empty product id.
							strPriProductId = ROMCheckAPIs._getProductId;

							if(strPriProductId == null)
							{
								if(_SRLog)
								{
									DebugLog.addErrorEvent("CopyDataToLocalSystem()", "s", "ROMCheckAPIs._getProductId returned null or empty string");
								}
								_objFrmMsg.Visible = false;
								_objFrmStartUp.Visible = true;
								_blnIsRemoteLocation = false;
								MessageBox.Show(localizedStrings._str_Invalid_SR_Location, localizedStrings._str_HP_Service_Release_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
								_objFrmStartUp.buttonBrowse.Select();
								return;
							}
						}
						catch(RomCheckException rce)
						{
							_objFrmMsg.Visible = false;
							_objFrmStartUp.Visible = true;
							_blnIsRemoteLocation = false;
							MessageBox.Show(localizedStrings._str_Invalid_SR_Location, localizedStrings._str_HP_Service_Release_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
							_objFrmStartUp.buttonBrowse.Select();
							DebugLog.addErrorEvent("CopyDataToLocalSystem()", "s", string.Format("{0}- {1}", rce.GetType().Name, rce.Message));
							return;
						}
						catch(System.Exception e)
						{
							DebugLog.addErrorEvent("PreUpdateReqs()", "s", string.Format("ROMCheckAPIs._getProductId threw an unkown exception {0}- {1}", e.GetType().Name, e.Message));
							_objFrmMsg.Visible = false;
							_objFrmStartUp.Visible = true;
							_blnIsRemoteLocation = false;
							MessageBox.Show(localizedStrings._str_Invalid_SR_Location, localizedStrings._str_HP_Service_Release_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
							_objFrmStartUp.buttonBrowse.Select();
							return;
						}
						try
						{
							strPriPlatfName = ROMCheckAPIs.mapProductIdToPlatformName(strPriProductId);

							if(strPriPlatfName == null)
							{
								if(_SRLog)
								{
									DebugLog.addErrorEvent("PreUpdateReqs()", "s", "ROMCheckAPIs.mapProductIdToPlatformName() returned null pr empty string");
								}
								_objFrmMsg.Visible = false;
								_objFrmStartUp.Visible = true;
								_blnIsRemoteLocation = false;
								MessageBox.Show(localizedStrings._str_Invalid_SR_Location, localizedStrings._str_HP_Service_Release_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
								_objFrmStartUp.buttonBrowse.Select();
								return;
							}
						}
						catch(System.Exception e)
						{
							DebugLog.addErrorEvent("CopyDataToLocalSystem()", "s", string.Format("unkown Exception during fetching mapped platform name {0}- {1}",e.GetType().Name, e.Message));
							_objFrmMsg.Visible = false;
							_objFrmStartUp.Visible = true;
							_blnIsRemoteLocation = false;
							MessageBox.Show(localizedStrings._str_Invalid_SR_Location, localizedStrings._str_HP_Service_Release_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
							_objFrmStartUp.buttonBrowse.Select();
							return;
						}
						#endregion

						// Returns the space required and fills arrNeededFiles with the full source
						// paths under the SR path; both are used in the steps below.
						requiredSpace = ManifestRoutines.getSpaceRequired(strPriPlatfName, frmStartUp._strSrPath, out arrNeededFiles);
					}
					catch(loadManifestException loadManErr)
					{
						#region loadManifestException
						_objFrmMsg.Visible = false;
						_objFrmStartUp.Visible = true;
						_blnIsRemoteLocation = false;
						MessageBox.Show(localizedStrings._str_Invalid_SR_Location, localizedStrings._str_HP_Service_Release_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
						_objFrmStartUp.buttonBrowse.Select();
						DebugLog.addErrorEvent("CopyDataToLocalSystem()", "s", string.Format("{0}- {1}", loadManErr.GetType().Name, loadManErr.Message));
						return;
						#endregion
						
					}
					catch(IXVEVO.SR.Utility.ManifestOperationException MEx)
					{
						#region ManifestOperationException
						_objFrmMsg.Visible = false;
						_objFrmStartUp.Visible = true;
						_blnIsRemoteLocation = false;
						MessageBox.Show(localizedStrings._str_Invalid_SR_Location, localizedStrings._str_HP_Service_Release_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
						_objFrmStartUp.buttonBrowse.Select();
						DebugLog.addErrorEvent("CopyDataToLocalSystem()", "s", string.Format("{0}- {1}", MEx.GetType().Name, MEx.Message));
						return;
						#endregion
						
					}
					catch(System.Exception e)
					{
						#region Unknown Exception
						_objFrmMsg.Visible = false;
						_objFrmStartUp.Visible = true;
						_blnIsRemoteLocation = false;
						MessageBox.Show(localizedStrings._str_Invalid_SR_Location, localizedStrings._str_HP_Service_Release_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
						_objFrmStartUp.buttonBrowse.Select();
						DebugLog.addErrorEvent("CopyDataToLocalSystem()", "s", string.Format("Unkown Exception while execing getSpaceRequired()- {0}- {1}", e.GetType().Name, e.Message));
						return;
						#endregion
						
					}
					try
					{
						_strLocalTempDir = null;
						// Throws NotEnoughSpaceOnSystemException when the required space is not
						// available locally, which is handled separately with its own message.
						_strLocalTempDir = Library.createTempSrLocation(frmStartUp._strSrPath, requiredSpace);
					}
					catch(NotEnoughSpaceOnSystemException nex)
					{
						_strLocalTempDir = null;
						_objFrmMsg.Visible = false;
						_objFrmStartUp.Visible = true;
						_blnIsRemoteLocation = false;
						DebugLog.addWarningEvent("CopyDataToLocalSystem()", "s", string.Format("Not Enogh Space on local system. Required Sapce: {0}MB", requiredSpace.ToString()));
						MessageBox.Show(localizedStrings._str_Not_Enough_Space_On_System, localizedStrings._str_HP_Service_Release_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
						_objFrmStartUp.buttonBrowse.Select();
						return;//to Main
					}
					catch(System.Exception e)
					{
						_strLocalTempDir = null;
						_objFrmMsg.Visible = false;
						_objFrmStartUp.Visible = true;
						_blnIsRemoteLocation = false;
						// The remote flag is cleared just above, so copyFailed skips its directory
						// delete here and only offers Retry or Cancel.
						copyFailed();
						DebugLog.addErrorEvent("CopyDataToLocalSystem()", "s", string.Format("Unkown Exception while execing createTempSrLocation()- {0}- {1}", e.GetType().Name, e.Message));
						return;
					}

					copyInstr[] copyArray = new copyInstr[arrNeededFiles.Count];
					int index = 0;
					foreach (string file in arrNeededFiles)
					{
						// Each source keeps its relative path under the temp directory. For
						// example, with SR path "\\srv\share\" and temp dir "C:\T",
						// "\\srv\share\a\b.exe" is copied to "C:\T\a\b.exe".
						copyArray[index++] = new copyInstr(file, file.Replace(frmStartUp._strSrPath, _strLocalTempDir + "\\"));
					}


					// From here on the shared SR path points at the local copy, so PreUpdateReqs
					// and the tasks form read local files. copyFailed detects this by comparing it
					// with the text box.
					frmStartUp._strSrPath = _strLocalTempDir;
					if(!frmStartUp._strSrPath.EndsWith(@"\"))
						frmStartUp._strSrPath+=@"\";
				
					_objFrmMsg.messageDisp(IXVEVO.SR.Utility.localizedStrings._str_Copying_Files);
					// The copy thread reports success or failure through these delegates;
					// BeginInvoke runs PreUpdateReqs or copyFailed on the message form's UI thread
					// instead of the copy thread.
					frmCopying copyInst = new frmCopying(copyArray, delegate { _objFrmMsg.BeginInvoke(new MethodInvoker(PreUpdateReqs)); }, delegate { _objFrmMsg.BeginInvoke(new MethodInvoker(copyFailed)); });
					frmCopying._copyThread = new Thread(copyInst.startCopy);
					frmCopying._copyThread.Start();
					_objFrmStartUp.Visible = false;
				}
				catch(System.Exception)
				{
					_objFrmMsg.Visible = false;
					_objFrmStartUp.Visible = true;
					_blnIsRemoteLocation = false;
					_objFrmStartUp.Enabled = true;
				}


			}
			else
				//no copying is needed
				PreUpdateReqs();
					
		}
				
		/// <summary>
		/// helper method make pre Update Requirement check whether the SR dvd contains 
		/// all the required files or not.
		/// </summary>
		private static void PreUpdateReqs()
		{
			// Called directly for local sources or on the UI thread after a successful copy. It
			// checks prerequisites against the current SR path, then either launches an installer
			// and returns, or moves on to CheckUpdates and shows the tasks form modally.
			componentInstall[] cIarray = null;
			try
			{
				_objFrmMsg.messageDisp(IXVEVO.SR.Utility.localizedStrings._str_Processing);
				_objFrmMsg.Visible = true;
				_objFrmMsg.Update();
				_objFrmMsg.Invalidate();

				string l_strPriProductId = ROMCheckAPIs._getProductId;

				// An empty or null product id or platform name returns to the start form without a
				// message box; it is only logged when _SRLog is set.
				if(l_strPriProductId == null || l_strPriProductId == "")
				{
					if(_SRLog)
					{
						DebugLog.addErrorEvent("PreUpdateReqs()", "s", "ROMCheckAPIs._getProductId returned null pr empty string");
					}
					_objFrmMsg.Visible = false;
					_objFrmStartUp.Visible = true;
					return;
				}

				string l_strPriPlatfName = ROMCheckAPIs.mapProductIdToPlatformName(l_strPriProductId);
				if(_SRLog)
				{
					DebugLog.addInformationEvent("PreUpdateReqs()", "s", string.Concat(l_strPriPlatfName, ":Platform Name"));
				}
				if(l_strPriPlatfName == null || l_strPriPlatfName == "")
				{
					if(_SRLog)
					{
						DebugLog.addErrorEvent("PreUpdateReqs()", "s", "ROMCheckAPIs.mapProductIdToPlatformName() returned null pr empty string");
					}
					_objFrmMsg.Visible = false;
					_objFrmStartUp.Visible = true;
					return;
				}

					

				// Returns false when some prerequisites are missing and fills cIarray with entries
				// for them; null entries are skipped in each pass below.
				bool blnPreReqsInstalled = ManifestRoutines.checkPrerequisiteComponents(out cIarray, l_strPriPlatfName, frmStartUp._strSrPath);
				// Three passes run in a fixed order: the self update is offered first, then the
				// ROM check is installed silently, then the service pack is offered.
				if(false == blnPreReqsInstalled) //all prereq are not installed 
				{

					//for self update

					for(int j = 0; j < cIarray.Length; j++)
					{
						if(cIarray[j] != null && cIarray[j].strComponentName == "SelfUpdate")
						{
							try
							{
								if(!cIarray[j].strLocation.EndsWith("\\"))
									cIarray[j].strLocation += @"\";
								_objFrmMsg.Visible = false;
								Button[] bts = new Button[2];
								bts[0] = new Button();
								bts[1] = new Button();

								bts[0].Text = IXVEVO.SR.Utility.localizedStrings._str_Continue;
								bts[1].Text = IXVEVO.SR.Utility.localizedStrings._str_Cancel;

								string choice = frmDialog.show(SystemIcons.Asterisk,IXVEVO.SR.Utility.localizedStrings._str_SelfUpdate,bts);
								// Continue runs the self-update installer and exits the app.
								// Cancel, or any other choice, falls through to the next passes.
								if (choice == bts[0].Text)
								{
									SelfUpdate(cIarray[j].strLocation + cIarray[j].strInstallCommand, cIarray[j].strLocation, cIarray[j].strInstallCmdParams);
									return;//to main
								}
							}
							catch(System.Exception ex)
							{
								DebugLog.addErrorEvent("checkForUpdate() Handler1 SP1 installtion", "s", string.Format("{0}- {1}", ex.GetType().Name, ex.Message));
							
							}
						}
					}
					for(int j = 0; j < cIarray.Length; j++)
					{
						try
						{
							if(cIarray[j] == null)
								continue;
							if(cIarray[j].strComponentName == "RomCheck")
							{
								if(!cIarray[j].strLocation.EndsWith("\\"))
									cIarray[j].strLocation += @"\";
								// Installs silently with "/s" and blocks this thread until the
								// installer exits; only the first matching entry is installed
								// because of the break.
								InstallROMCheck(cIarray[j].strLocation + cIarray[j].strInstallCommand, cIarray[j].strLocation, "/s");
								break;
							}
						}
						catch(System.Exception ex)
						{
							DebugLog.addErrorEvent("checkForUpdate() Handler1 RomCheck installtion", "s", string.Format("{0}- {1}", ex.GetType().Name, ex.Message));
						}
					}
					for(int j = 0; j < cIarray.Length; j++)
					{
						try
						{
							if(cIarray[j] != null)
							{
								if(cIarray[j].strComponentName == "Windows Server 2003 Service Pack 1")
								{
									if(!(cIarray[j] == null))
									{
										_objFrmMsg.Visible = false;
										Button[] bts = new Button[2];
										bts[0] = new Button();
										bts[1] = new Button();

										bts[0].Text = localizedStrings._str_Continue;
										bts[1].Text = localizedStrings._str_Quit;

										string choice = frmDialog.show(SystemIcons.Asterisk, localizedStrings._str_SP1_Install,bts);
										// Continue starts the installer without waiting and leaves
										// the start form visible but disabled until
										// sp1InstallComplete re-enables it. Quit, or a dialog
										// closed without a choice (null), ends the application.
										if (choice == bts[0].Text)
										{
											_objFrmStartUp.Visible = true;
											_objFrmStartUp.Enabled = false;
											if(!cIarray[j].strLocation.EndsWith("\\"))
												cIarray[j].strLocation += @"\";
											launchSp1(cIarray[j].strLocation + cIarray[j].strInstallCommand, cIarray[j].strLocation, "");
											return;//to main

										}
										else if(choice == bts[1].Text)
										{
											DebugLog.addErrorEvent("PreupdateReqs()", "s", choice);
											Application.Exit();
											return;//to main
										}
										else
											if(choice == null)
										{
											DebugLog.addErrorEvent("PreupdateReqs()", "s", choice);
											Application.Exit();
											return;//to main
										}
									}
								}
							
							}
						}
						catch(System.Exception ex)
						{
							DebugLog.addErrorEvent("checkForUpdate() Handler1 SP1 installtion", "s", string.Format("{0}- {1}", ex.GetType().Name, ex.Message));
							
						}
					}//for
				}//if pre req not installed \ there is SP1 to be installed
			}//try
			catch(ManifestPlatformNotSupportedException mpSupEx) //specified platform is not found in the manifest
			{
				DebugLog.addErrorEvent("PreUpdateReqs()", "s", string.Format("{0}", mpSupEx.GetType().Name));
				_objFrmMsg.Visible = false;
				_objFrmStartUp.Visible = true;
				return;
			}
			catch(ManifestOperationException mOpErr)
			{
				DebugLog.addErrorEvent("PreUpdateReqs()", "s", string.Format("{0}", mOpErr.GetType().Name));
				_objFrmMsg.Visible = false;
				_objFrmStartUp.Visible = true;
				return;
			}
			catch(loadManifestException lmErr)
			{
				DebugLog.addErrorEvent("PreUpdateReqs()", "s", string.Format("{0}", lmErr.GetType().Name));
				_objFrmMsg.Visible = false;
				_objFrmStartUp.Visible = true;
				return;
			}
			catch(RomCheckException rError)
			{
				DebugLog.addErrorEvent("PreUpdateReqs()", "s", string.Format("{0}", rError.GetType().Name));
				_objFrmMsg.Visible = false;
				_objFrmStartUp.Visible = true;
				return;
			}
			catch(System.Exception e)
			{
				DebugLog.addErrorEvent("PreUpdateReqs()", "s", string.Format("{0}- {1}", e.GetType().Name, e.Message));
				_objFrmMsg.Visible = false;
				_objFrmStartUp.Visible = true;
				return;
			}



			// Reached when all prerequisites are present, or when no pass above returned; the
			// start form is closed and the tasks form takes over.
			CheckUpdates();

			if(! _objFrmTasks.IsDisposed)
			{
				

				// WinForms refuses ShowDialog on a form that is already visible, and CheckUpdates
				// has just shown it, so it is hidden first.
				_objFrmTasks.Visible = false;
				// Mono's ShowDialog disables every open form, the shown-before tasks window too
				_objFrmTasks.BeginInvoke(new MethodInvoker(delegate { _objFrmTasks.Enabled = true; }));
				_objFrmTasks.ShowDialog();
				// Application.Exit from the tasks window ends this loop as well
				if(_objFrmTasks.IsDisposed)
					Application.Exit();
			}
			else
			{
				if(_SRLog)
				{
					DebugLog.addInformationEvent("PreUpdateReqs()", "s", "Frmtasks disposed");
				}
				_objFrmMsg.Visible = false;
				_objFrmStartUp.Visible = true;
			}



		}


		/// <summary>
		/// helper method that checks for updates.
		/// </summary>
		private static void CheckUpdates()
		{
			// The tasks form receives the current SR path, which is the local copy for a remote
			// source.
			frmTasks._strDvdRoot = frmStartUp._strSrPath;
			_objFrmMsg.Visible = false;

			// Cleared before Close so formClosed_Event does not call Application.Exit when the
			// start form goes away.
			_blnUsrExitingApp = false;
			_objFrmStartUp.Close();
			_objFrmStartUp.Dispose();

			_objFrmTasks.Show();
			_objFrmTasks.BringToFront();

			// startTasks runs on its own thread so the tasks form stays responsive while it works.
			Thread ThreadFrmTasks = new Thread(_objFrmTasks.startTasks);
			ThreadFrmTasks.Start();

		}

		/// <summary>
		/// event handler that is called when some error occured while copying the files.
		/// </summary>
		private static void copyFailed()
		{

			// When the shared SR path no longer matches the text box, it points at the local temp
			// copy, which is deleted before the user is asked what to do.
			if( _blnIsRemoteLocation == true && frmStartUp._strSrPath != _objFrmStartUp.textSRPath.Text.Trim())
			{
				Directory.Delete(frmStartUp._strSrPath, true);
			}
			DialogResult result = MessageBox.Show(localizedStrings._str_Failed_To_Copy_Files, localizedStrings._str_HP_Service_Release_CAPTION, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
					
			// Retry restores the typed path and runs the start form's check-updates click handler
			// again. Cancel clears the remote flag and returns to the start form.
			if(result == DialogResult.Retry)
			{
				//set the directory path to the one entered by user
				frmStartUp._strSrPath = _objFrmStartUp.textSRPath.Text.Trim();
				if(!frmStartUp._strSrPath.EndsWith(@"\"))
					frmStartUp._strSrPath+=@"\";
				_objFrmStartUp.buttonCheckUpdates_Click(null , null);
			}
			else if(result == DialogResult.Cancel)
			{
				_blnIsRemoteLocation= false;
				_objFrmStartUp.buttonBrowse.Select();
				_objFrmMsg.Visible = false;
				_objFrmStartUp.Visible = true;
			}

		}

		/// <summary>
		/// Starts the installer and polls every 5 seconds until it exits, so the caller is blocked
		/// for up to 5 seconds past the installer's own run time.
		/// </summary>
		public static void InstallROMCheck(string strParPath, string strParWorkingDir, string strParArgs)
		{
			Process prInstallROMCheck = new Process();
			prInstallROMCheck.StartInfo.WorkingDirectory = strParWorkingDir;
			prInstallROMCheck.StartInfo.Arguments = strParArgs;
			prInstallROMCheck.StartInfo.FileName = strParPath;
			prInstallROMCheck.Start();
			while (!prInstallROMCheck.HasExited)
			{
				//wait for 5 secs
				Thread.Sleep(5000);
			}
			prInstallROMCheck.Dispose();
		}
	
		/// <summary>
		/// Blocks until the installer exits, then asks the application to quit.
		/// </summary>
		public static void SelfUpdate(string strParPath, string strParWorkingDir, string strParArgs)
		{
			
			
			Process prSelfUpdate = new Process();
			prSelfUpdate.StartInfo.WorkingDirectory = strParWorkingDir;
			prSelfUpdate.StartInfo.Arguments = strParArgs;
			prSelfUpdate.StartInfo.FileName = strParPath;
			prSelfUpdate.Start();
			prSelfUpdate.WaitForExit();
			DebugLog.addErrorEvent("SelfUpdate()", "s", "SelfUpdate");
			Application.Exit();
		}

		/// <summary>
		/// Handles the Exited event of the service pack installer. It re-enables the start form and
		/// checks the prerequisites again; if the service pack is still listed as missing, the
		/// local copy is removed and the failure is logged. All exceptions are logged or ignored
		/// and never rethrown.
		/// </summary>
		public static void sp1InstallComplete(object sender, EventArgs e)
		{
			_objFrmStartUp.Enabled = true;
			_objFrmStartUp.Visible = true;
			componentInstall[] invalidcomponents;
			try
			{
				string platformName = ROMCheckAPIs.mapProductIdToPlatformName(ROMCheckAPIs._getProductId);
				
				bool preReq = ManifestRoutines.checkPrerequisiteComponents(out invalidcomponents, platformName, frmStartUp._strSrPath);
				if(preReq == false) //all prereq are not installed 
				{
					for(int j = 0; j < invalidcomponents.Length; j++)
					{
						try
						{
							if(invalidcomponents[j] != null)
							{
								if(invalidcomponents[j].strComponentName == "Windows Server 2003 Service Pack 1" &&  ! (invalidcomponents[j] == null))
								{
									if(_blnIsRemoteLocation)
									{
										try
										{
											// For a remote source the SR path points at the temp
											// copy, so this and the next delete both target the
											// local files; errors from either are caught.
											Directory.Delete(frmStartUp._strSrPath, true);
										}
										catch(System.Exception ex)
										{
										}
										if(_blnIsRemoteLocation)
										{
											if(_SRLog)
											{
												DebugLog.addInformationEvent("applicationExit_CleanUp()", "s", string.Format("Deleting files @ {0}", _strLocalTempDir));
											}
											try
											{
												Directory.Delete(_strLocalTempDir, true);
												_strLocalTempDir = null;
											}
											catch(Exception ex)
											{
												DebugLog.addInformationEvent("applicationExit_CleanUp()", "s", string.Format("Exception while Deleting files {0}- {1}", ex.GetType().Name, ex.Message));
											}
										// Cleared so that exit or session-end cleanup does not try
										// to delete the same directory again.
										_blnIsRemoteLocation = false;
						
					}

									}
									if(_SRLog)
									{
										DebugLog.addErrorEvent("sp1InstallComplete() Handler", "s", "SP1 installation falied\\terminated unsuccessfully.");
									}

									return;//to main
								}
							}
						}
						catch(System.Exception ex)
						{
						}
					}//for
				}//if pre req not installed \ there is SP1 to be installed
			}
			catch(ManifestPlatformNotSupportedException mpSupEx) //specified platform is not found in the manifest
			{
				DebugLog.addErrorEvent("sp1InstallComplete()", "s", string.Format("{0}", mpSupEx.GetType().Name));
			}
			catch(ManifestOperationException mOpErr)
			{
				DebugLog.addErrorEvent("sp1InstallComplete()", "s", string.Format("{0}", mOpErr.GetType().Name));
			}
			catch(loadManifestException lmErr)
			{
				DebugLog.addErrorEvent("sp1InstallComplete()", "s", string.Format("{0}", lmErr.GetType().Name));
			}
			catch(RomCheckException rError)
			{
				DebugLog.addErrorEvent("sp1InstallComplete()", "s", string.Format("{0}", rError.GetType().Name));
			}
			catch(System.Exception exc)
			{
				DebugLog.addErrorEvent("sp1InstallComplete()", "s", string.Format("{0}- {1}", exc.GetType().Name, exc.Message));
			}	
		}

		/// <summary>
		/// Prepares and starts the service pack installer without waiting; completion is handled by
		/// sp1InstallComplete through the Exited event.
		/// </summary>
		public static void launchSp1(string strParPath, string strParWrkDir, string strParArgs)
		{
			// remove the trailing "\" since srsp1 allows a "\" to be a part of your path.
			if(frmStartUp._strSrPath.EndsWith(@"\"))
			{
				frmStartUp._strSrPath = frmStartUp._strSrPath.Remove(frmStartUp._strSrPath.Length - 1, 1);
			}

				
			prSp1Install =new Process();
			prSp1Install.StartInfo.WorkingDirectory = strParWrkDir;
			// For example, an SR path "C:\T\" becomes the argument /z"C:\T" once the trailing
			// backslash is removed above.
			prSp1Install.StartInfo.Arguments = "/z" + "\"" + frmStartUp._strSrPath + "\"" ;
			prSp1Install.StartInfo.FileName = strParPath;
			// Needed for Exited to be raised, so sp1InstallComplete can run when the installer
			// ends.
			prSp1Install.EnableRaisingEvents = true;
			prSp1Install.Exited += new EventHandler(sp1InstallComplete); 
			try
			{
				// The manifest is unloaded before the installer starts; a failure here is ignored
				// so the launch still goes ahead.
				ManifestRoutines.unloadManifest();
			}
			catch(System.Exception ex)
			{
			}
			prSp1Install.Start();
			if(_SRLog)
			{
				DebugLog.addInformationEvent("launchSp1()", "s", "SP1 installation started");
			
			}
		}
		/// <summary>
		/// Repeats the temp-directory cleanup from applicationExit_CleanUp for logoff or shutdown.
		/// It deletes recursively and, if the directory is still there, schedules it for deletion
		/// after reboot.
		/// </summary>
		private static void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
		{
			if(_blnIsRemoteLocation)
			{
				if(_SRLog)
				{
					DebugLog.addInformationEvent("SystemEvents_SessionEnding()", "s", string.Format("Deleting files @ {0}", " event arg: reason:" + e.Reason + " type:" + e.GetType() + " ,string:   " +  e.ToString()));
					DebugLog.addInformationEvent("SystemEvents_SessionEnding()", "s", string.Format("Deleting files @ {0}",  sender.GetType() + " ,string:   " + sender.ToString()));
					DebugLog.addInformationEvent("SystemEvents_SessionEnding()", "s", string.Format("Deleting files @ {0}", _strLocalTempDir));
				}
				try
				{
					Directory.Delete(_strLocalTempDir, true);
					_strLocalTempDir = null;
				}
				catch(System.Exception ex)
				{
					DebugLog.addInformationEvent("SystemEvents_SessionEnding()", "s", string.Format("Exception while Deleting files {0}- {1}", ex.GetType().Name, ex.Message));
				}
				if(Directory.Exists(_strLocalTempDir))
				{
					if(_SRLog)
					{
						DebugLog.addInformationEvent("SystemEvents_SessionEnding()", "s", "Failed to delete, file may be in use. Marking it for deletion after reboot");
					}
					if(!IXVEVO.SR.Utility.MoveFile.deleteDirAfterReboot(_strLocalTempDir))
					{
						if(_SRLog)
						{
							DebugLog.addInformationEvent("SystemEvents_SessionEnding()", "s", "MoveFile.deleteDirAfterReboot() call falied");
						}
					}
				}
			}
		}
	

	}//class
}//ns

/*
 * Gathers build and system details into a static array of nine label/data rows. Init calls
 * ServerType, which reads the "NAS" registry value under a platform-dependent key and returns its
 * last space-separated word: "R2" selects displayR2 and any other value selects displayR1. Both
 * methods rebuild _objData, set default labels for rows 0 to 7, and then fill keys and data from
 * registry values and from the WMI classes for the operating system, processors, computer system
 * and volumes. Each lookup has its own try block, so a failure is logged, that row keeps empty
 * strings, and the later rows are still filled.
 */
using IXVEVO.SR.Utility;
using System;
using System.Management;
using System.Reflection;


namespace IXVEVO.SR.serverInfo{

	
	/// <summary>
	/// Class to display the Build information on NAS.
	/// </summary>
	public sealed class nasServer
	{
		/// <summary>
		/// Max number of rows to be displayed in the Build information page.
		/// This need to be changed if any rows are added or removed from Display.
		/// </summary>
		public static int _intDataElems=9;

		/// <summary>
		/// One display row. A row whose strKey stays empty falls back to strDefaultKey, per the
		/// field comments below.
		/// </summary>
		public class _dataEntry
		{
			/// <summary>
			/// Key to be displayed on the right. This can be either localized or constant string.
			/// </summary>
			public string strKey;
			/// <summary>
			/// Data corresponding to the Key.
			/// </summary>
			public string strData;
			/// <summary>
			/// Default string for the key. If WMI does not give the key then, the string
			/// is displayed on the left, by default.
			/// </summary>
			public string strDefaultKey;
			/// <summary>
			/// Leaves all three strings null; the display methods set them to empty strings right
			/// after constructing each row.
			/// </summary>
			public _dataEntry()
			{
			}
			/// <summary>
			/// Trims every argument, so a null argument throws NullReferenceException.
			/// </summary>
			public _dataEntry(string strParKey, string strParData, string strParDefaultKey)
			{
				strKey = strParKey.Trim();
				strData = strParData.Trim();
				strDefaultKey = strParDefaultKey.Trim();
			}

			/// <summary>
			/// Copies par with each string trimmed; any null field in par, as left by the
			/// parameterless constructor, throws NullReferenceException.
			/// </summary>
			public _dataEntry( _dataEntry par) 
			{
				strKey = par.strKey.Trim();
				strData = par.strData.Trim();
				strDefaultKey = par.strDefaultKey.Trim();
			}

		}

		/// <summary>
		/// Variable to indicate whether the log is required or not.
		/// </summary>
		public static bool _SRLog=false;
		/// <summary>
		/// Registry subkey holding the build values, chosen by ROMCheckAPIs._isRebrandedPlatform;
		/// ServerType, displayR1 and displayR2 each reassign it.
		/// </summary>
		public static string _strNasRegKey; 
		public static string _strUpdaterRegSubKey;
		/// <summary>
		/// Rows 0 to 8 after a display method runs; each call replaces the whole array.
		/// </summary>
		public static _dataEntry[] _objData;

		public static void Init()
		{
			
			// ServerType also sets _strNasRegKey before the chosen method sets it again. An
			// exception from its registry read is not caught here.
			if(ServerType()!="R2")
			{
				displayR1();
			}
			else
			{
				displayR2();
			}

		}

		public static void displayR1()
		{
			int intCount = 0; 

			try
			{
                // A RomCheckException thrown anywhere in this block ends the method before any
                // lookup. If it comes before the array is allocated, _objData keeps its previous
                // value, which may be null.
                if (ROMCheckAPIs._isRebrandedPlatform)
				{
					_strNasRegKey = Library._strRebrandedPlatformRegSubKey;
				}
				else
				{
					_strNasRegKey = Library._strNonRebrandedPlatformRegSubKey;
				}
				_objData = new _dataEntry[_intDataElems];

				for(intCount=0;intCount<_intDataElems;intCount++)
					_objData[intCount] = new _dataEntry();
				// Each row gets empty strings, so later string concatenation and display never
				// meet null. Row 8 keeps only these empty strings.
				for(intCount=0;intCount<=8;intCount++)
				{
					_objData[intCount].strKey  ="";
					_objData[intCount].strData ="";
					_objData[intCount].strDefaultKey ="";
				}
			
				_objData[0].strDefaultKey = localizedStrings._str_HP_NAS_Server;  
				_objData[1].strDefaultKey = localizedStrings._str_Windows_2003_Storage_Server; 
				_objData[2].strDefaultKey = localizedStrings._str_HP_NAS_WebUI;
				_objData[3].strDefaultKey = localizedStrings._str_HP_Storage_Server_Service_Release;
				_objData[4].strDefaultKey = localizedStrings._str_Services_for_NFS;
				_objData[5].strDefaultKey = localizedStrings._str_System_Processors;
				_objData[6].strDefaultKey = localizedStrings._str_Total_Physical_Memory;
				_objData[7].strDefaultKey = localizedStrings._str_Free_Space_On_C;
			}		
			catch(RomCheckException) 
			{
				return;
			}

			try
			{
				// Row 0 key is the Base and Build values joined by a space, for example "3.0" and
				// "1234" give "3.0 1234"; its data stays empty.
				_objData[0].strKey =  Library.regRead("Base", _strNasRegKey ) + " " + Library.regRead("Build", _strNasRegKey );
				DebugLog.addInformationEvent("","s","=================================SR6.2 Log Information====================================" );
				DebugLog.addInformationEvent("System Information","s",_objData[0].strKey);


			}
			catch(Exception){
				DebugLog.addErrorEvent("serverInfo - Init()", "s", string.Format("Coudn't get Build and Base regisrty string at {0}", _strNasRegKey));
			}
			try
			{
				string strCSDVersion = "";
				ManagementClass oMgmt_OS = new ManagementClass("Win32_OperatingSystem");
				string strCSDVer; 
				// Takes CSDVersion from each operating system instance, so the last non-null one
				// wins. "Service Pack 1" and "Service Pack 2" are shortened to "SP1" and "SP2",
				// any other text is kept, and with no value the result stays "".
				foreach(ManagementObject queryObj in oMgmt_OS.GetInstances())
				{
					object oCsdVersion = queryObj.GetPropertyValue("CSDVersion");
					if(oCsdVersion != null)
					{
						strCSDVersion = oCsdVersion.ToString();
						if(strCSDVersion != null && strCSDVersion == "Service Pack 1")
						{
							strCSDVersion = "SP1";
						}
						else if (strCSDVersion != null && strCSDVersion == "Service Pack 2")
						{
							strCSDVersion = "SP2";
						}
					}
				}

				string strTPS = Library.regRead( "NAS", _strNasRegKey );
				// The NAS value is split at every colon; temp[0] is the text before the first one.
				string[] temp = strTPS.Split(':');
				if(temp[0] != "Windows Storage Server 2003")
				{
					string[] temp1 = temp[0].Split(' ');
					// Words are reordered 0, 2, 3, 1, so "A B C D" with SP1 gives "A C D B (SP1)".
					// Fewer than four words throws IndexOutOfRangeException; the catch below logs
					// it and row 1 stays empty.
					_objData[1].strKey =  (temp1[0] + " " + temp1[2] + " " + temp1[3] + " " + temp1[1] + " (" + strCSDVersion + ")");
					_objData[1].strData  = "";
				}
				else
				{
					// Requires a colon. For example "Windows Storage Server 2003: Standard
					// Edition" with SP2 gives key "Windows Storage Server 2003" and data "Standard
					// Edition SP2;".
					strCSDVer  = temp[1].Trim() + " " + strCSDVersion + ";";
					_objData[1].strKey = temp[0].Trim();  
					_objData[1].strData  = strCSDVer;
					DebugLog.addInformationEvent("System Information", "s", _objData[1].strData);
				}
							
			}
			catch(Exception ) {DebugLog.addErrorEvent("serverInfo - Init()", "s", string.Format("Coudn't get NAS regisrty string at {0}", _strNasRegKey));}

			{
				try
				{
					string strTmp  = Library.regRead("SWNWebUI", _strNasRegKey);
					// Splitting into at most two parts keeps later colons in the data. "Web UI:
					// 1.2:3" gives key "Web UI" and data "1.2:3". A value without a colon throws
					// at temp[1] and row 2 data stays empty.
					string[] temp  = strTmp.Split(new char[]{':'},2);
					_objData[2].strKey  = temp[0].Trim();
					_objData[2].strData = temp[1].Trim();
					DebugLog.addInformationEvent("System Information","s", "WebUI Version:"+_objData[2].strData);
				}
				catch(Exception ) {DebugLog.addErrorEvent("serverInfo - Init()", "s", string.Format("Coudn't get SWNWebUI regisrty string at {0}", _strNasRegKey));}

				{
					try
					{
						// Only the data is set here; the key stays empty so the default label is
						// used. A missing value or one without a colon gives "NA".
						string strTmp  = Library.regRead("SR", _strNasRegKey);
						string[] temp  = strTmp.Split(new char[]{':'},2);
						_objData[3].strData = temp[1].Trim();
						DebugLog.addInformationEvent("System Information","s", "Service Release Version:"+_objData[3].strData);
					}
					catch(Exception ) 
					{
						_objData[3].strData = "NA";
						DebugLog.addErrorEvent("serverInfo - Init()", "s", string.Format("Coudn't get SR regisrty string at {0}", _strNasRegKey));
					}

					try
					{
						// Read from the SFU key rather than _strNasRegKey; for example "3.5"
						// becomes "v3.5".
						_objData[4].strData = "v" + Library.regRead("Current_Release", Library._strSfuRegSubKey);
						DebugLog.addInformationEvent("System Information","s", "NFS Version:"+_objData[4].strData);
					}
					catch(Exception ) {DebugLog.addErrorEvent("serverInfo - Init()", "s", string.Format("Coudn't get Current_Release regisrty string at {0}", Library._strSfuRegSubKey));}
				
					_objData[5].strKey = "";
					{
						{
							{
								try 
								{
									ManagementClass cpmgmt = new ManagementClass("Win32_Processor");
									int intnumproc = 0; 
									string strprocname=null;
									// Counts every processor instance returned but keeps only the
									// last non-null Name, so two instances give "2 " plus that
									// name. If no instance has a name, the data stays empty.
									foreach(ManagementObject cpinst in cpmgmt.GetInstances())
									{
										intnumproc += 1;
										object oname = cpinst.GetPropertyValue("Name");
										if (oname != null)
										{
											strprocname = oname.ToString(); 
										}
									}
									if (strprocname != null)
									{
										_objData[5].strData = intnumproc.ToString() + " " + strprocname;
									}
                            			

								}
								catch(Exception ) { DebugLog.addErrorEvent("serverInfo - Init()", "s", string.Format("Coudn't fetch 'Description' Property value at Win32_Processors"));}

								_objData[6].strKey= "";
								{
									try 
									{
										ManagementClass cpmgmt = new ManagementClass("Win32_ComputerSystem"); 
										foreach(ManagementObject cpinst in cpmgmt.GetInstances())
										{
											object omem = cpinst.GetPropertyValue("TotalPhysicalmemory");
											if (omem != null)
											{
												string strtotm = omem.ToString();
												if(strtotm!=null)
												{
													// Bytes divided by 1048576 with integer division, so
													// 4294967296 gives "4096 MB" and any remainder is
													// dropped. A non-numeric value throws
													// FormatException, which the catch below logs.
													long lngtotm = long.Parse(strtotm)/1048576; 
													_objData[6].strData = string.Format("{0} {1}", lngtotm.ToString(), "MB");
												}
											}

										}
									}
									catch (Exception) { DebugLog.addErrorEvent("serverInfo - Init()", "s", string.Format("Coudn't fetch 'TotalPhysicalmemory' Property value at Win32_ComputerSystem"));}

									try 
									{
										ManagementClass cpmgmt = new ManagementClass("Win32_Volume"); 
										// Stops at the first volume whose drive letter is exactly
										// "C:"; volumes with no drive letter are skipped.
										foreach(ManagementObject cpinst in cpmgmt.GetInstances())
										{
											object oDrive =  cpinst.GetPropertyValue("DriveLetter");
											if (oDrive != null )
											{
												if (oDrive.ToString() == "C:")
												{
													object onumblocks = cpinst.GetPropertyValue("FreeSpace");
													if (onumblocks != null)
													{
														string strfreespace = onumblocks.ToString(); 
														if(strfreespace!=null)
														{
															// Bytes divided by 1073741824 and rounded to two
															// decimals. For example 1610612736 gives 1.5, shown
															// as "1.5 GB" with the current culture's decimal
															// separator.
															double dblspace = double.Parse(strfreespace)/1073741824; 
															dblspace = Math.Round(dblspace, 2);
															_objData[7].strData = string.Format("{0} {1}", dblspace.ToString(), "GB");
															break;
														}
													}
												}
											}
										}
									}
									catch (Exception ) { DebugLog.addErrorEvent("serverInfo - Init()", "s", string.Format("Coudn't fetch 'FreeSpace' Property value at Win32_Volume"));}
							
									
									
							
								


			
								}
							}
						}
					}
					
					
				}
			}

		}

		/// <summary>
		/// Same flow as displayR1, but rows 2 and 4 carry different labels and sources, and row 1
		/// adds the edition.
		/// </summary>
		public static void displayR2()
		{
			int intCount = 0; 
			
			try{
				
                if (ROMCheckAPIs._isRebrandedPlatform)
				{
					_strNasRegKey = Library._strRebrandedPlatformRegSubKey;
				}
				else
				{
					_strNasRegKey = Library._strNonRebrandedPlatformRegSubKey;
				}
				_objData = new _dataEntry[_intDataElems];
			
				for(intCount=0;intCount<_intDataElems;intCount++)
					_objData[intCount] = new _dataEntry();
				for(intCount=0;intCount<=8;intCount++)
				{
					_objData[intCount].strKey  ="";
					_objData[intCount].strData ="";
					_objData[intCount].strDefaultKey ="";
				}
			
				_objData[0].strDefaultKey = localizedStrings._str_HP_NAS_Server;  
				_objData[1].strDefaultKey = localizedStrings._str_Windows_2003_Storage_Server; 
				_objData[2].strDefaultKey = localizedStrings._str_HP_NAS_MMC;
				_objData[3].strDefaultKey = localizedStrings._str_HP_Storage_Server_Service_Release;
				_objData[4].strDefaultKey = localizedStrings._str_NasUpdater;
				_objData[5].strDefaultKey = localizedStrings._str_System_Processors;
				_objData[6].strDefaultKey = localizedStrings._str_Total_Physical_Memory;
				_objData[7].strDefaultKey = localizedStrings._str_Free_Space_On_C;
			}		
			catch(RomCheckException) 
			{
				return;
			}
						
			try
			{
				// Row 0 shows only the Base value, without Build.
				_objData[0].strKey =  string.Format("{0}", Library.regRead("Base", _strNasRegKey ));
				_objData[0].strData  = "";
				DebugLog.addInformationEvent("","s","=================================SR6.2 Log Information====================================" );
				DebugLog.addInformationEvent("System Information","s",_objData[0].strKey);

			}
			catch(Exception){
				DebugLog.addErrorEvent("serverInfo - Init()", "s", string.Format("Coudn't get Build and Base regisrty string at {0}", _strNasRegKey));
			}
			try
			{
				string strCSDVersion = "";
				ManagementClass oMgmt_OS = new ManagementClass("Win32_OperatingSystem");
				
				foreach(ManagementObject queryObj in oMgmt_OS.GetInstances())
				{
					object oCsdVersion = queryObj.GetPropertyValue("CSDVersion");
					if(oCsdVersion != null)
					{
						strCSDVersion = oCsdVersion.ToString();
						if(strCSDVersion != null && strCSDVersion == "Service Pack 1")
						{
							strCSDVersion = "SP1";
						}
						else if (strCSDVersion != null && strCSDVersion == "Service Pack 2")
						{
							strCSDVersion = "SP2";
						}
					}
				}

				
     			
				string strTPS =  Library.regRead("NAS", _strNasRegKey );
				// Only the exact text "Windows Storage Server 2003 R2" takes the else branch;
				// every other value is reordered here.
				if(strTPS != "Windows Storage Server 2003 R2")
				{
					string[] temp = Library.regRead("NAS", _strNasRegKey ).Split(' ');
					// Words are reordered 0, 2, 3, 1, 4, so "A B C D E" gives "A C D B E". Fewer
					// than five words throws and row 1 stays empty.
					string strVer = temp[0] + " " + temp[2] + " " + temp[3] + " " + temp[1] + " " + temp[4];
					string strOSType = Library.regRead("Edition",Library._strServerTypeRegString);
					// Edition codes "1", "2" and "3" become edition names; any other value,
					// including an empty one, is shown as read.
					if(strOSType == "1")
					{
						strOSType = "Workgroup Edition";
					}
					else if(strOSType == "2")
					{
						strOSType = "Standard Edition";
					}
					else if(strOSType == "3")
					{
						strOSType = "Enterprise Edition";
					}
					// For example version "A C D B E", SP2 and code "2" give "A C D B E (SP2);
					// Standard Edition"; row 1 data stays empty.
					_objData[1].strKey =  strVer + " (" + strCSDVersion + "); " + strOSType;
					DebugLog.addInformationEvent("System Information", "s", _objData[1].strKey);
				}
				else
				{
					string strOSType = Library.regRead("Edition",Library._strServerTypeRegString);
					if(strOSType == "1")
					{
						strOSType = "Workgroup Edition";
					}
					else if(strOSType == "2")
					{
						strOSType = "Standard Edition";
					}
					else if(strOSType == "3")
					{
						strOSType = "Enterprise Edition";
					}
					// The R2 text is used whole, for example "Windows Storage Server 2003 R2
					// (SP1); Enterprise Edition".
					_objData[1].strKey = strTPS + " (" + strCSDVersion + "); " + strOSType;
					DebugLog.addInformationEvent("System Information", "s", _objData[1].strKey);
				}
							
			}
			catch(Exception ) {DebugLog.addErrorEvent("serverInfo - Init()", "s", string.Format("Coudn't get NAS regisrty string at {0}", _strNasRegKey));}

			{

				{
					try
					{
						string strTmp  = Library.regRead("Type", Library._strMMCRegString);
						string[] MMCVersion  = strTmp.Split(new char[]{','},4);
						string[] temp = MMCVersion[2].Split(new char[]{'='});
						_objData[2].strData = "v" + temp[1];
						DebugLog.addInformationEvent("System Information:","s", "NAS MMC Version:"+_objData[2].strData);
					}
					catch(Exception ) {DebugLog.addErrorEvent("serverInfo - Init()", "s", string.Format("Coudn't get NAS MMC regisrty string at {0}", _strNasRegKey));}

					{
						try
						{
							string strTmp  = Library.regRead("SR", _strNasRegKey);
							string[] temp  = strTmp.Split(new char[]{':'},2);
							_objData[3].strData = temp[1].Trim();
							DebugLog.addInformationEvent("System Information:","s","Service Release Version:"+_objData[3].strData);
						}
						catch(Exception )
						{
							// Unlike displayR1, a missing SR value gives "None" and writes no log
							// entry.
							_objData[3].strData = "None";						 
						}
						try
						{
							_objData[4].strData = "";					
						}
							
						catch(Exception ) {DebugLog.addErrorEvent("serverInfo - Init()", "s", string.Format("Coudn't get NasUpdater Version Information at {0}", Library._strSfuRegSubKey));}
				
						_objData[5].strKey = "";
						{
							{
								{
									try 
									{
										// Processor, memory and free-space rows follow the same
										// rules as in displayR1: a count plus the last name, whole
										// megabytes, and gigabytes to two decimals for the first
										// "C:" volume.
										ManagementClass cpmgmt = new ManagementClass("Win32_Processor");
										int intnumproc = 0; 
										string strprocname=null;
										foreach(ManagementObject cpinst in cpmgmt.GetInstances())
										{
											intnumproc += 1;
											object oname = cpinst.GetPropertyValue("Name");
											if (oname != null)
											{
												strprocname = oname.ToString(); 
											}
										}
										if (strprocname != null)
										{
											_objData[5].strData = intnumproc.ToString() + " " + strprocname;
										}
                            			

									}
									catch(Exception ) { DebugLog.addErrorEvent("serverInfo - Init()", "s", string.Format("Coudn't fetch 'Description' Property value at Win32_Processors"));}

									_objData[6].strKey= "";
									{
										try 
										{
											ManagementClass cpmgmt = new ManagementClass("Win32_ComputerSystem"); 
											foreach(ManagementObject cpinst in cpmgmt.GetInstances())
											{
												object omem = cpinst.GetPropertyValue("TotalPhysicalmemory");
												if (omem != null)
												{
													string strtotm = omem.ToString();
													if(strtotm!=null)
													{
														long lngtotm = long.Parse(strtotm)/1048576; 
														_objData[6].strData = string.Format("{0} {1}", lngtotm.ToString(), "MB");
													}
												}

											}
										}
										catch (Exception ) { DebugLog.addErrorEvent("serverInfo - Init()", "s", string.Format("Coudn't fetch 'TotalPhysicalmemory' Property value at Win32_ComputerSystem"));}
										_objData[7].strKey = "";
										{
											try 
											{
												ManagementClass cpmgmt = new ManagementClass("Win32_Volume"); 
												foreach(ManagementObject cpinst in cpmgmt.GetInstances())
												{
													object oDrive =  cpinst.GetPropertyValue("DriveLetter");
													if (oDrive != null )
													{
														if (oDrive.ToString() == "C:")
														{
															object onumblocks = cpinst.GetPropertyValue("FreeSpace");
															if (onumblocks != null)
															{
																string strfreespace = onumblocks.ToString(); 
																if(strfreespace!=null)
																{
																	double dblspace = double.Parse(strfreespace)/1073741824; 
																	dblspace = Math.Round(dblspace, 2);
																	_objData[7].strData = string.Format("{0} {1}", dblspace.ToString(), "GB");
																	break;
																}
															}
														}
													}
												}
											}
											catch(Exception ) { DebugLog.addErrorEvent("serverInfo - Init()", "s", string.Format("Coudn't fetch 'FreeSpace' Property value at Win32_Volume"));}
							
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets _strNasRegKey as a side effect, then returns the last space-separated word of the
		/// NAS value. "Windows Storage Server 2003 R2" gives "R2", a value with no spaces is
		/// returned whole, and a trailing space gives "". Registry failures are not caught.
		/// </summary>
		public static string ServerType()
		{
            if (ROMCheckAPIs._isRebrandedPlatform)
			{
				_strNasRegKey = Library._strRebrandedPlatformRegSubKey;
			}
			else
			{
				_strNasRegKey = Library._strNonRebrandedPlatformRegSubKey;
			}
			string strTPS = Library.regRead( "NAS", _strNasRegKey );
			string[] strTmp = strTPS.Split(' ');
			strTPS = strTmp[ strTmp.Length - 1 ];
			return strTPS;
		}

		public static string UpdaterVersion()
		{
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		/// <summary>
		/// Writes the static _SRLog, so the last instance constructed sets the value shared by all
		/// of them.
		/// </summary>
		public nasServer(bool _boolSRlog)
		{
			_SRLog = _boolSRlog;
		}
	}
}

using System;
using System.Diagnostics;
using System.Collections;
using System.IO;
using System.Threading;
using IXVEVO.SR.Utility;

namespace IXVEVO.SR.ManifestOperations
{
	/// <summary>
	/// The ManifestRoutines class supports all the operations that can be
	/// performed on the Manifest.xml.
	/// </summary>
	public class ManifestRoutines : xmlParser
	{
		//static member declarations
		static bool								_blnManifestLoaded;
        /// <summary>
        /// Path used by the lazy loads until the setter assigns another. _blnManifestLoaded starts
        /// false and becomes true only when LoadManifest returns 1; together the two decide whether
        /// a routine must load the file before scanning.
        /// </summary>
        static string _strRemoteManifestLocation = @"D:\IXVEVO\Update\RemoteManifest.xml";
		
		/// <summary>
		/// Setter function for the manifest file location
		/// Loads in the manifest file in the memory and sets
        /// _blnManifestLoaded to true;
		/// </summary>
		public static string strRemoteManifestLocation
		{
			// Assigning a path loads the manifest at once. The new path is stored before the load,
			// so after a failure the getter and later lazy loads still use it. On any failure the
			// flag is cleared, and whether LoadManifest returns something other than 1 or throws,
			// the caller gets a loadManifestException naming the path.
			set
			{
				_strRemoteManifestLocation = value;
                try
				{
					int loadResult = LoadManifest(_strRemoteManifestLocation);
					// A result other than 1 is turned into an exception so that it reaches the
					// same catch as a thrown failure and is reported the same way.
					if (loadResult != 1)
						throw new Exception();
					_blnManifestLoaded = true;
				}
				catch(Exception)
				{
					_blnManifestLoaded = false;
					throw new IXVEVO.SR.Utility.loadManifestException("Location of file: " + _strRemoteManifestLocation);
				}
			}
			get
			{
				return _strRemoteManifestLocation;
			}
		}

		/// <summary>
		/// Helper Function to load in the manifest file in the memory.
		/// </summary>
		private static void loadRemoteManifest()
		{
			// Same load as the setter, done on the stored path for routines that find the flag
			// false. Callers invoke it outside their try blocks, so a loadManifestException ends
			// getSpaceRequired, checkPrerequisiteComponents or checkForUpdate before any parsing
			// starts.
			try
			{
				int loadResult = LoadManifest(_strRemoteManifestLocation);
				if (loadResult != 1)
					throw new Exception();
				_blnManifestLoaded = true;
			}
			catch(Exception)
			{
				_blnManifestLoaded = false;
                throw new IXVEVO.SR.Utility.loadManifestException("Location of file: " + _strRemoteManifestLocation);
			}
		}
		
		/// <summary>
		/// unloadManifest method clears the xml file and the matadata of it from the memory and sets
		/// the _blnManifestLoaded variable to false state.
		/// </summary>
		public static void unloadManifest()
		{
			// Failures from UnloadManifest are swallowed and the flag is cleared either way, so
			// the next scanning routine reloads from the stored location.
			try
			{
				UnloadManifest();
				_blnManifestLoaded = false;
			}
			catch (Exception)
			{
				_blnManifestLoaded = false;
			}
		}
		
		/// <summary>
		/// getSpaceRequired method checks for space requirements of the various 
		/// components mentioned in manifest file if they are supported on the 
		/// server's platform and mentions the total spaceRequired for the various
		/// updates.
		/// </summary>
		/// <param name="strParCurPlatform">current server platform.</param>
		/// <param name="strParDvdRoot">local dvd root location on the server.</param>
		/// <param name="arrParLocations">update share locations of the various 
		/// update component files</param>
		/// <returns>long type of number denoting the space required in MB for
		/// the updates</returns>
		public static long getSpaceRequired(string strParCurPlatform, string strParDvdRoot, out ArrayList arrParLocations)
		{
			// Running sum in bytes of the file and directory sizes for every install command that
			// applies to the platform; it is converted to megabytes only on return.
			long iSpaceRqd = 0;
			// The list is created before any early return, so callers receive an empty list rather
			// than null when the platform or categories checks end the method.
			arrParLocations = new ArrayList();
			if (!_blnManifestLoaded)
            {
                loadRemoteManifest();
            }

			// The cursor is shared with the other routines, so it is put back at the document
			// start and moved into the root before each scan.
			xmlParser.ResetPos();
			xmlParser.GetIntoTag();
			
			try{
				// A manifest without a top-level supported_platforms tag needs no space: the
				// method returns 0 with an empty list, and logs a warning only when logging is
				// enabled.
				if (xmlParser.FindTag("supported_platforms") != "supported_platforms")
				{
					if (serverInfo.nasServer._SRLog)
						IXVEVO.SR.Utility.DebugLog.addWarningEvent("getSpaceRequired()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, "supported_platforms tag not found");
					return 0;
				}

				// The child count bounds the platform loop. The saved position lets the cursor
				// return to supported_platforms after stepping into its children, so the later
				// search for categories starts from that tag.
				int iParentChildCount = xmlParser.GetChildCount();
				int iParentPos = xmlParser.SaveCurrentPos();
				// Unless all="true", each child's name attribute is compared with the platform
				// after trimming both sides, so a name " X " matches platform "X". The loop stops
				// at the first match, and no match returns 0.
				if (xmlParser.GetAttribValue("all") != "true")
				{
					//check for the platform availability
					xmlParser.GetIntoTag();
					bool blnSupported = false;
					for (int i=0; i < iParentChildCount; i++)
					{
						if (xmlParser.GetAttribValue("name").Trim() == strParCurPlatform.Trim())
						{
							blnSupported = true;
							break;
						}
						xmlParser.MoveToNextTag();
					}
					if (!blnSupported)
					{
						return 0;
					}
					xmlParser.RestoreSavedPos(iParentPos);
				}
			}
			catch(ManifestPlatformNotSupportedException)
			{
				// Problems while reading the platform list never propagate from here: this
				// exception type and, below it, any other exception both end the method with 0,
				// the latter after an error log.
				return 0;
			}
			catch(Exception excp)
			{
				IXVEVO.SR.Utility.DebugLog.addErrorEvent("getSpaceRequired()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("Exception occured while parsing supported_platforms tag; {0}- {1}", excp.GetType().Name, excp.Message));
				return 0;
			}

			string strCurNodeString = null;
			try{
				// Without a categories tag the result is 0 and the location list stays empty; a
				// categories tag with no children also returns 0 through the else branch below.
				if (xmlParser.FindTag("categories") != "categories")
					return 0;
				if (xmlParser.HasChilds() == 1)
				{
					xmlParser.GetIntoTag();						//get into the category tag
					strCurNodeString = null;
					strCurNodeString = xmlParser.GetAttribValue("name");
					// Every category is walked, with no name filtered out. The loop ends when the
					// name attribute reads "Not found" or when MoveToNextTag reports "Not found"
					// for the next sibling.
					while (strCurNodeString != "Not found")
					{
						try{
							// The category position is saved so that, after descending through
							// components and install entries, RestoreSavedPos can return to the
							// category before stepping to its sibling.
							int iCategoryPos = xmlParser.SaveCurrentPos();
							xmlParser.GetIntoTag();						//get into the component tag
							// Categories lacking a components tag, or with an empty one, are
							// skipped: the cursor climbs out, moves to the next category and reads
							// its name before continuing.
							if (xmlParser.FindTag("components") != "components")	//get into the components tag
							{
								xmlParser.GetOutOfTag();
								if (xmlParser.MoveToNextTag() == "Not found")
									break;
								strCurNodeString = xmlParser.GetAttribValue("name");
								continue;
							}
							if (xmlParser.HasChilds() == 0)
							{
								xmlParser.GetOutOfTag();
								if (xmlParser.MoveToNextTag() == "Not found")
									break;
								strCurNodeString = xmlParser.GetAttribValue("name");
								continue;
							}
							xmlParser.GetIntoTag();
							string strCurCompNodeString = null;
							strCurCompNodeString = xmlParser.GetAttribValue("name");
							// Each component is judged by its own component_supported_platforms
							// list. Components lacking that tag, or not listing the platform, are
							// skipped and add neither size nor locations.
							while (strCurCompNodeString != "Not found")		//name attrib not found
							{
								try{
									// Every skip path restores this position before MoveToNextTag,
									// so the move steps to the next component rather than to a
									// sibling of some nested tag.
									int iComponentPos = xmlParser.SaveCurrentPos();
									xmlParser.GetIntoTag();//get into the supported_platforms tag
									try{
										if (xmlParser.FindTag("component_supported_platforms") != "component_supported_platforms")
										{
											xmlParser.RestoreSavedPos(iComponentPos);
											if (xmlParser.MoveToNextTag() == "Not found")
												break;
											strCurCompNodeString = xmlParser.GetAttribValue("name");
											continue;
										}
										// Same name-matching loop as the top-level check, bounded
										// by the child count of this component's platform list.
										int iParentChildCount = xmlParser.GetChildCount();
										if (xmlParser.GetAttribValue("all") != "true")
										{
											//check for the platform availability
											xmlParser.GetIntoTag();
											bool blnSupported = false;
											for (int i=0; i < iParentChildCount; i++)
											{
												if (xmlParser.GetAttribValue("name").Trim() == strParCurPlatform.Trim())
												{
													blnSupported = true;
													break;
												}
												xmlParser.MoveToNextTag();
											}
											if (!blnSupported)
											{
												xmlParser.RestoreSavedPos(iComponentPos);
												if (xmlParser.MoveToNextTag() == "Not found")
													break;
												strCurCompNodeString = xmlParser.GetAttribValue("name");
												continue;
											}
											// After a match the cursor climbs back out of the
											// platform list so the component's following tags can
											// be looked up.
											xmlParser.GetOutOfTag();
										}
									}
									catch(ManifestOperationException excp)
									{
										// A ManifestOperationException is passed on unchanged.
										// Other parse errors here are logged with the component
										// and category names and rewrapped as
										// ManifestOperationException, which every outer catch
										// rethrows without logging again.
										throw excp;
									}
									catch(Exception excp)
									{
										IXVEVO.SR.Utility.DebugLog.addErrorEvent("getSpaceRequired", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("Exception while parsing 'component_supported_platforms' tag of {0} component in {1} category; {2}- {3}", strCurCompNodeString, strCurNodeString, excp.GetType().Name, excp.Message));
										throw new ManifestOperationException(excp.Message);
									}
									
									string strCompLocation = "";
									if (xmlParser.FindTag("component_location") == "component_location")
									{
										strCompLocation = xmlParser.GetTagData();
									}
									// The placeholder is expanded and a trailing backslash is
									// forced so the install command can be appended directly:
									// "%dvdroot%\tools" with root "E:\" becomes "E:\tools\". A
									// missing component_location leaves "", which becomes "\".
									strCompLocation = strCompLocation.Replace("%dvdroot%\\", strParDvdRoot);
									if (! strCompLocation.EndsWith("\\"))
										strCompLocation = string.Format(@"{0}\", strCompLocation);

									// A component without component_installation contributes
									// nothing, and the walk moves on to the next component.
									if (xmlParser.FindTag("component_installation") != "component_installation")
                                    {
                                        xmlParser.RestoreSavedPos(iComponentPos);
                                        if (xmlParser.MoveToNextTag() == "Not found")
                                            break;
                                        strCurCompNodeString = xmlParser.GetAttribValue("name");
                                        continue;
                                    }
									xmlParser.GetIntoTag();						//get into the componenents tag
									// Each sibling named component_install is one install entry.
									// The loop stops at the first sibling with another name, or
									// when no sibling follows.
									while (xmlParser.GetTagName() == "component_install")
									{
										try{
											int iCompInstallPos = xmlParser.SaveCurrentPos();
											xmlParser.GetIntoTag();					//get into the component_install tag
											
											try{
												// An entry with its own component_install_platforms
												// list is skipped when the platform is not in it; an
												// entry without that tag applies to every platform.
												if (xmlParser.FindTag("component_install_platforms") == "component_install_platforms")
												{
													int iParentChildCount = xmlParser.GetChildCount();
													if (xmlParser.GetAttribValue("all") != "true")
													{
														//check for the platform availability
														xmlParser.GetIntoTag();
														bool blnSupported = false;
														for (int i=0; i < iParentChildCount; i++)
														{
															if (xmlParser.GetAttribValue("name").Trim() == strParCurPlatform.Trim())
															{
																blnSupported = true;
																break;
															}
															xmlParser.MoveToNextTag();
														}
														if (!blnSupported)
														{
															// The skip restores the entry's position and moves
															// to the next sibling; the loop condition then
															// checks that the new tag is still a
															// component_install.
															xmlParser.RestoreSavedPos(iCompInstallPos);
															if (xmlParser.MoveToNextTag() == "Not found")
																break;
															continue;
														}
														xmlParser.GetOutOfTag();
													}
												}
											}
											catch(Exception excp)
											{
												IXVEVO.SR.Utility.DebugLog.addErrorEvent("getSpaceRequired", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("Exception while parsing 'component_install_platforms' tag of {0} component in {1} category; {2}- {3}", strCurCompNodeString, strCurNodeString, excp.GetType().Name, excp.Message));
												throw excp;
											}
											
											if (xmlParser.FindTag("component_install_command") == "component_install_command")
											{
												// The joined path is recorded even when nothing
												// exists there. A file adds its length and a
												// directory adds Library.getDirSize. Errors while
												// reading a size are logged and ignored, so one
												// unreadable entry does not stop the sum.
												string strCompIntllFileName = xmlParser.GetTagData();
												if ((strCompIntllFileName != null) && (strCompIntllFileName != ""))
												{
													try{
														arrParLocations.Add(strCompLocation + strCompIntllFileName);
														if (File.Exists(strCompLocation + strCompIntllFileName))
															iSpaceRqd = iSpaceRqd + (new FileInfo(strCompLocation + strCompIntllFileName)).Length;
														else if (Directory.Exists(strCompLocation + strCompIntllFileName))
														{
															iSpaceRqd = iSpaceRqd + Library.getDirSize(strCompLocation + strCompIntllFileName);
														}
													}
													catch(Exception excp)
													{
														IXVEVO.SR.Utility.DebugLog.addErrorEvent("getSpaceRequired", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("Exception while reading the size of {0}; {1}- {2}", strCompLocation + strCompIntllFileName, excp.GetType().Name, excp.Message));
													}
												}
											}
											// Only the check reached after entering the verify tag
											// is read, and only a script check adds a path: the
											// script name appended to the component location. That
											// way the list carries the verify script as well as
											// the installer.
											if (xmlParser.FindTag("component_install_verify") == "component_install_verify")
											{
												xmlParser.MoveToNextTag();
												xmlParser.GetIntoTag();						//get into the check tag
												string strVerifyType = xmlParser.GetAttribValue("type");
												if (strVerifyType == "script")
												{
													string strScriptName = xmlParser.GetAttribValue("scriptname");
													arrParLocations.Add(strCompLocation + strScriptName);
												}
											}
											xmlParser.RestoreSavedPos(iCompInstallPos);
											if (xmlParser.MoveToNextTag() == "Not found")
												break;
										}
										catch(Exception excp)
										{
											IXVEVO.SR.Utility.DebugLog.addErrorEvent("getSpaceRequired", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("Exception while parsing 'component_install' tag of {0} component in {1} category; {2}- {3}", strCurCompNodeString, strCurNodeString, excp.GetType().Name, excp.Message));
											throw excp;
										}
									}
									// After all entries the cursor returns to the component and
									// moves to its sibling; if none follows, the component loop
									// ends and the category position is restored below.
									xmlParser.RestoreSavedPos(iComponentPos);
									if (xmlParser.MoveToNextTag() == "Not found")
										break;
									strCurCompNodeString = xmlParser.GetAttribValue("name");
								}
								catch(ManifestOperationException excp)
								{
									throw excp;
								}
								catch(Exception excp)
								{
									IXVEVO.SR.Utility.DebugLog.addErrorEvent("getSpaceRequired", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("Exception while parsing {0} component in {1} category; {2}- {3}", strCurCompNodeString, strCurNodeString, excp.GetType().Name, excp.Message));
									throw excp;
								}
							}
							xmlParser.RestoreSavedPos(iCategoryPos);
							if (xmlParser.MoveToNextTag() == "Not found")
								break;
							strCurNodeString = xmlParser.GetAttribValue("name");
						}
						catch(ManifestOperationException excp)
						{
							throw excp;
						}
						catch(Exception excp)
						{
							IXVEVO.SR.Utility.DebugLog.addErrorEvent("getSpaceRequired", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("Exception while parsing {0} category; {1}- {2}", strCurNodeString, excp.GetType().Name, excp.Message));
							throw excp;
						}
					}
				}
				else
					return 0;
			}
			catch(ManifestOperationException excp)
			{
				throw excp;
			}
			catch(Exception excp)
			{
				IXVEVO.SR.Utility.DebugLog.addErrorEvent("getSpaceRequired", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("Exception while execing function {0}- {1}", excp.GetType().Name, excp.Message));
				throw excp;
			}
		
			// Integer division by 1,048,576 converts bytes to whole megabytes and truncates:
			// 5,242,880 bytes gives 5 and 1,500,000 bytes gives 1, so totals under 1 MB report 0.
			return (iSpaceRqd/1048576);
		}

		/// <summary>
		/// checkPrerequisiteComponents method checks the manifest file for components
		/// that have to be installed on the system prior to installation of updates and
        /// collects all the information that is needed to install them in an array of
		/// componentInstall type.For every component it checks whether it is supported 
		/// on the current server install platform of not. And returns true if all 
		/// components are installed else returns false</br> 
        /// About componentInstall type Array:</br>
        /// The componentInstall type Array is filled with the least value in the beginning
        /// and contains null values in the end of the array if some components are 
        /// not supported on the current server install platform and/or are prerequisites 
		/// to the update software.
		/// For ex if there are two components to be returned the array can be
		/// something like [2][3][][] ie the first and the second value are the required 
		/// components and remaining values are null.
		/// The order of the components to be returned as prerequisite is decided in
		/// the xml file hence there is a possibility that all four instance of the arr 
		/// Array may not be null depending on the order component tags.
		/// </summary>
		/// <param name="arrInstallInstrs">The reference to the componentInstall[] Array.</param>
		/// <param name="strParCurPlatform">contains the server install platform name.</param>
		/// <param name="strParDvdRoot">contains the locaton of update root directory from 
		/// where the prerequisite components will be installed.</param>
		/// <returns>true if all prerequisite components are installed</returns>
		public static bool checkPrerequisiteComponents(out componentInstall[] arrInstallInstrs, string strParCurPlatform, string strParDvdRoot)
		{
			// Stays true unless some check finds a component missing or out of date. In that case
			// the method returns false, with the array filled for those components.
			bool blnResult = true;
			// The array stays null on the early true returns, which happen for an unlisted
			// platform or an empty components tag.
			arrInstallInstrs = null;
			if (!_blnManifestLoaded)
            {
                loadRemoteManifest();
            }
			// Slot index into arrInstallInstrs. It advances once for each component that passes
			// its platform check, whether or not that component needs installing, so unsupported
			// components take no slot while components that need nothing leave their slot null.
			int iCurListPos = 0;
			try{
				xmlParser.ResetPos();
				xmlParser.GetIntoTag();
				try{
					// Unlike getSpaceRequired, a missing supported_platforms tag is an error here
					// and throws ManifestPlatformNotSupportedException. Any other failure while
					// reading the list is logged and converted to that same type.
					if (xmlParser.FindTag("supported_platforms") != "supported_platforms")
					{
						if (serverInfo.nasServer._SRLog)
							IXVEVO.SR.Utility.DebugLog.addWarningEvent("checkPrerequisiteComponents()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, "supported_platforms tag not found");
						throw new ManifestPlatformNotSupportedException();
					}
					if (xmlParser.GetAttribValue("all") != "true")
					{
                        int iParentChildCount = xmlParser.GetChildCount();
                        int iParentPos = xmlParser.SaveCurrentPos();
						//check for the platform availability
						xmlParser.GetIntoTag();
						bool blnSupported = false;
						for (int i=0; i < iParentChildCount; i++)
						{
							if (xmlParser.GetAttribValue("name").Trim() == strParCurPlatform.Trim())
							{
								blnSupported = true;
								break;
							}
							xmlParser.MoveToNextTag();
						}
						// A platform the manifest does not list needs no prerequisites, so the
						// method returns true with the array still null.
						if (!blnSupported)
						{
							if (serverInfo.nasServer._SRLog)
								IXVEVO.SR.Utility.DebugLog.addWarningEvent("checkPrerequisiteComponents()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, "Platform not supported");
							return true;
						}
						xmlParser.RestoreSavedPos(iParentPos);
					}
				}
				catch (ManifestPlatformNotSupportedException excp)
				{
					throw excp;
				}
				catch (Exception excp)
				{
					IXVEVO.SR.Utility.DebugLog.addErrorEvent("checkPrerequisiteComponents()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("Exception occured while parsing supported_platforms tag; {0}- {1}", excp.GetType().Name, excp.Message));
					throw new ManifestPlatformNotSupportedException();
				}
				// The prerequisites are the components of the category named "Update Application".
				// A missing categories tag, a missing category of that name or a missing
				// components tag each throw ManifestOperationException.
				if (xmlParser.FindTag("categories") != "categories")
				{
					if (serverInfo.nasServer._SRLog)
						IXVEVO.SR.Utility.DebugLog.addErrorEvent("checkPrerequisiteComponents()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,"checkPrerequisiteComponents(): Couldn't find 'categories' tag.");
					throw new ManifestOperationException("checkPrerequisiteComponents(): Couldn't find 'categories' tag.");
				}
				xmlParser.GetIntoTag();
				// Siblings are scanned until one is named "Update Application" or none remain; the
				// following test tells these two outcomes apart.
				while (xmlParser.GetAttribValue("name") != "Update Application")
                {
					if (xmlParser.MoveToNextTag() == "Not found")
						break;
                }
				if (xmlParser.GetAttribValue("name") != "Update Application")
                {
					if (serverInfo.nasServer._SRLog)
						IXVEVO.SR.Utility.DebugLog.addErrorEvent("checkPrerequisiteComponents()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, "checkPrerequisiteComponents(): 'Update Application' category not found");
					throw new ManifestOperationException("checkPrerequisiteComponents(): 'Update Application' category not found");
				}
				xmlParser.GetIntoTag();						//get into the category tag
				if (xmlParser.FindTag("components") != "components")	//get into the components tag
				{
					if (serverInfo.nasServer._SRLog)
						IXVEVO.SR.Utility.DebugLog.addErrorEvent("checkPrerequisiteComponents()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,"checkPrerequisiteComponents(): 'component' tag in 'Update Application' category not found");
					throw new ManifestOperationException("checkPrerequisiteComponents(): 'component' tag in 'Update Application' category not found");
				}
				//check if there are any components in the components tag
				if (xmlParser.HasChilds() != 0)
				{
					// One slot per child of components. Example: for children A (unsupported), B
					// (check fails), C (installed) and D (check fails), A takes no slot, B fills
					// slot 0, C leaves slot 1 null and D fills slot 2, giving [B, null, D, null].
					arrInstallInstrs = new componentInstall[xmlParser.GetChildCount()];
					xmlParser.GetIntoTag();					//get into the component tag
					string strCurCompNodeString = null;		
					strCurCompNodeString = xmlParser.GetAttribValue("name"); //name of the component
					while (strCurCompNodeString != "Not found")		//there are no more name attribs
					{
						// The component position is saved before descending, so every exit from
						// this component can restore it and step to the next sibling.
						int iCompPos = xmlParser.SaveCurrentPos();
						try{
							xmlParser.GetIntoTag();					//get into the supported_platforms tag
							string strCompLocation = "";
							if (xmlParser.FindTag("component_location") == "component_location")
							{
								string strTemp = xmlParser.GetTagData();
								// The expanded location is written back into the in-memory
								// manifest, so setInstallInstrArr later reads the expanded value
								// instead of the placeholder.
								strCompLocation = strTemp.Replace("%dvdroot%\\", strParDvdRoot);
								xmlParser.SetTagData(strCompLocation);
							}
							try{
								// A prerequisite component must carry
								// component_supported_platforms, and its absence is an error. An
								// unlisted platform, by contrast, only skips the component without
								// taking a slot.
								if (xmlParser.FindTag("component_supported_platforms") != "component_supported_platforms")
								{
									if (serverInfo.nasServer._SRLog)
										IXVEVO.SR.Utility.DebugLog.addErrorEvent("checkPrerequisiteComponents()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("'component_supported_platforms' not found in 'components' tag with attribute name = {0}", strCurCompNodeString));
                                    throw new ManifestOperationException("checkPrerequisiteComponents(): " + string.Format("'component_supported_platforms' not found in 'components' tag with attribut name = {0}", strCurCompNodeString));
								}

								if (xmlParser.GetAttribValue("all") != "true")
								{
									int iParentChildCount = xmlParser.GetChildCount();
									//check for the platform availability
									xmlParser.GetIntoTag();
									bool blnSupported = false;
									for (int i=0; i < iParentChildCount; i++)
									{
										if (xmlParser.GetAttribValue("name").Trim() == strParCurPlatform.Trim())
										{
											blnSupported = true;
											break;
										}
										xmlParser.MoveToNextTag();
									}
									if (!blnSupported)
									{
										if (serverInfo.nasServer._SRLog)
											IXVEVO.SR.Utility.DebugLog.addInformationEvent("checkPrerequisiteComponents()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format(@"Component {0} not supported on {1}", strCurCompNodeString, strParCurPlatform.Trim()));
										xmlParser.RestoreSavedPos(iCompPos);
										if (xmlParser.MoveToNextTag() == "Not found")
											break;
										strCurCompNodeString = xmlParser.GetAttribValue("name");
										continue;
									}
									xmlParser.GetOutOfTag();
								}
							}
							catch(ManifestOperationException excp)
							{
								throw excp;
							}
							catch(Exception excp)
							{
								IXVEVO.SR.Utility.DebugLog.addErrorEvent("", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("Unkown exception while parsing {0} 'component' tag of Update Applciation category:{1}- {2}", strCurCompNodeString, excp.GetType().Name, excp.Message));
								// Other exceptions here are logged and replaced by a
								// ManifestOperationException without a message, which the outer
								// catches pass on.
								throw new ManifestOperationException();
							}

							// A component with no component_installation, or (below) no
							// component_install, cannot be checked. It is treated as not needed:
							// it is logged, its slot is left null and the walk moves on.
							if (xmlParser.FindTag("component_installation") != "component_installation")
							{
								if (serverInfo.nasServer._SRLog)
									IXVEVO.SR.Utility.DebugLog.addInformationEvent("checkPrerequisiteComponents()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("{0} component does not have 'component_installation' tag", strCurCompNodeString));
							    xmlParser.RestoreSavedPos(iCompPos);
							    if (xmlParser.MoveToNextTag() == "Not found")
								    break;
							    strCurCompNodeString = xmlParser.GetAttribValue("name");
                                iCurListPos++;
                                continue;
							}
							xmlParser.GetIntoTag();						//get into the componenents tag
							if (xmlParser.FindTag("component_install") != "component_install")
							{
								if (serverInfo.nasServer._SRLog)
									IXVEVO.SR.Utility.DebugLog.addInformationEvent("checkPrerequisiteComponents()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("{0} component does not have 'component_install' tag", strCurCompNodeString));
							    xmlParser.RestoreSavedPos(iCompPos);
							    if (xmlParser.MoveToNextTag() == "Not found")
								    break;
							    strCurCompNodeString = xmlParser.GetAttribValue("name");
                                iCurListPos++;
                                continue;
							}
							
							xmlParser.GetIntoTag();						//get into the component_install_verify tag
							// Each check under the verify tag is evaluated in turn. Any failing
							// check clears blnResult and fills this component's slot, and a later
							// failing check on the same component overwrites that slot.
							if (xmlParser.FindTag("component_install_verify") != "Not found")
							{
								xmlParser.GetIntoTag();
								while (xmlParser.GetTagName() == "check")			//at least 1 check
								{
									switch (xmlParser.GetAttribValue("type").ToLower())
									{
										// A registry check passes only when Library.regRead for
										// the name and key attributes returns exactly the value
										// attribute; a read that throws counts as failing.
										case "registry" :
											try{
												if (Library.regRead(xmlParser.GetAttribValue("name"),xmlParser.GetAttribValue("key")) != xmlParser.GetAttribValue("value"))
												{
													blnResult = false;
													// Stepping out of the check leaves the cursor among
													// the component_install children, where
													// setInstallInstrArr looks for the command and its
													// options.
													xmlParser.GetOutOfTag();
													arrInstallInstrs[iCurListPos] = setInstallInstrArr(strCurCompNodeString);
												}
											}
											catch(Exception)
											{
												blnResult = false;
												xmlParser.GetOutOfTag();
												arrInstallInstrs[iCurListPos] = setInstallInstrArr(strCurCompNodeString);
											}
											break;
										// The FileVersion text must equal the version attribute
										// exactly, with no ordering, so a newer installed file
										// also fails. A missing file fails too, while other
										// exceptions are logged in the component catch and end the
										// method with false.
										case "file" :
											try{
												FileVersionInfo fiverInfo = FileVersionInfo.GetVersionInfo(xmlParser.GetAttribValue("path"));
												if (fiverInfo.FileVersion != xmlParser.GetAttribValue("version"))
												{
													blnResult = false;
													xmlParser.GetOutOfTag();
													arrInstallInstrs[iCurListPos] = setInstallInstrArr(strCurCompNodeString);
												}
											}
											catch(FileNotFoundException)
											{
												blnResult = false;
												xmlParser.GetOutOfTag();
												arrInstallInstrs[iCurListPos] = setInstallInstrArr(strCurCompNodeString);
											}
											break;
										// The script is run under WScript.exe from the component
										// folder and waited for; exit code 0 passes and any other
										// code fails.
										case "script" :
											try{
												String strScriptName = xmlParser.GetAttribValue("scriptname");
												String strScriptPath = "\"" + strCompLocation + @"\" + strScriptName+ "\"";
												Process proc = new Process();
												ProcessStartInfo runCommand = new ProcessStartInfo("WScript.exe", strScriptPath);
												runCommand.UseShellExecute=true;
												runCommand.WorkingDirectory = strCompLocation;
												proc.StartInfo = runCommand;
												proc.Start(); proc.WaitForExit();
												int exitCode = proc.ExitCode;
												if (exitCode != 0)
												{
													blnResult = false;
													xmlParser.GetOutOfTag();
													arrInstallInstrs[iCurListPos] = setInstallInstrArr(strCurCompNodeString);
												}
											}
											catch (FileNotFoundException)
											{
												blnResult = false;
												xmlParser.GetOutOfTag();
												arrInstallInstrs[iCurListPos] = setInstallInstrArr(strCurCompNodeString);
											}
											break;
										// Compares ROMCheckAPIs._getVersionOfUpdateApplication
										// with the version attribute as strings; any difference
										// fails.
										case "selfupdate":
											try
											{
												if (ROMCheckAPIs._getVersionOfUpdateApplication != xmlParser.GetAttribValue("version"))
												{
													blnResult = false;
													xmlParser.GetOutOfTag();
													arrInstallInstrs[iCurListPos] = setInstallInstrArr(strCurCompNodeString);
												}
											}
											catch (FileNotFoundException)
											{
												blnResult = false;
												xmlParser.GetOutOfTag();
												arrInstallInstrs[iCurListPos] = setInstallInstrArr(strCurCompNodeString);
											}
											break;
										// Unknown check types are logged and ignored, so they
										// neither pass nor fail the component.
										default :
											if (serverInfo.nasServer._SRLog)
												IXVEVO.SR.Utility.DebugLog.addWarningEvent("checkPrerequisiteComponents()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("Unknown check type[{0}] for {1} component", xmlParser.GetAttribValue("type"), strCurCompNodeString));
											break;
									} //switch
									if (xmlParser.MoveToNextTag() == "Not found")
										break;
								} //while
							} //if component_install_verify
						}
						catch(ManifestOperationException excp)
						{
							throw excp;
						}
						catch(Exception excp)
						{
							IXVEVO.SR.Utility.DebugLog.addInformationEvent("checkPrerequisiteComponents()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("Unkown exception whileparsing '{0}' component tag Exception- {1}: {2}", strCurCompNodeString, excp.GetType().ToString(), excp.Message));
							throw excp;
						}
						// After the checks, the component position is restored so MoveToNextTag
						// steps to the next component, and the slot index advances.
						xmlParser.RestoreSavedPos(iCompPos);
						if (xmlParser.MoveToNextTag() == "Not found")
							break;
						strCurCompNodeString = xmlParser.GetAttribValue("name");
						iCurListPos++;
					} //while
				}
				else
				{
					// An empty components tag means there are no prerequisites: the method returns
					// true with a null array.
					return true;
				}
			}
			catch(ManifestPlatformNotSupportedException excp)
			{
				throw excp;
			}
			catch(ManifestOperationException excp)
			{
				throw excp;
			}
			catch(Exception excp)
			{
				IXVEVO.SR.Utility.DebugLog.addInformationEvent("ManifestRoutines", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,	string.Format("checkPrerequisiteComponents Failed - {0}: {1}", excp.GetType().ToString(), excp.Message));
				// Unexpected exceptions, including those rethrown from inside the component walk,
				// are logged and reported as false rather than thrown; only the two manifest
				// exception types escape.
				return false;
			}
			return blnResult;
		}

		/// <summary>
		/// setInstallInstrArr function adds the installation instructions for a given componenet name 
		/// into the componentInstall type array and return is to the calling function. This is used by 
		/// checkPrerequisiteComponents() function
		/// </summary>
		/// <param name="strParCurNodeString">string containing the component name</param>
		/// <returns>configInstall type reference to an instance containing the installation instructions</returns>
		private static componentInstall setInstallInstrArr(string strParCurNodeString)
		{
			// Defaults used when a tag is absent: "setup.exe" as the command, no space, no reboot
			// flag, and empty parameters, location and description.
			string strCompInstlCmd = "setup.exe";
			int iCompSpaceRqd = 0;
			bool blnCompCheckReboot = false;
			string strCompInstlParams = "";
			string strCompInstlLoc = "";
            string strCompInstlDesc = "";

			if(xmlParser.FindTag("component_install_command") == "component_install_command")
			{
				strCompInstlCmd = xmlParser.GetTagData();
			}
			if(xmlParser.FindTag("component_install_options") == "component_install_options")
			{
				// Reboot is flagged only for the exact attribute value "yes"; any other value,
				// including "Yes", leaves it false.
				blnCompCheckReboot = ((xmlParser.GetAttribValue("reboot") == "yes") ? true: false);
			}
			if(xmlParser.FindTag("component_install_spacereqd") == "component_install_spacereqd")
			{
				// Missing or non-numeric space text leaves 0, so "abc" gives 0, while a number
				// beyond the int range, such as "99999999999", is clamped to Int32.MaxValue.
				try
				{
					iCompSpaceRqd = Int32.Parse(xmlParser.GetTagData());
				}
				catch (ArgumentNullException){}
				catch (FormatException){}
				catch (OverflowException)
				{
					iCompSpaceRqd = Int32.MaxValue;
				}
			}
			if(xmlParser.FindTag("component_install_command_params") == "component_install_command_params")
			{
				strCompInstlParams = xmlParser.GetTagData();
			}
			// The two steps out move from the install entry's children up to the component's
			// children, where component_location and component_description are looked up.
			xmlParser.GetOutOfTag();//get out of component_install tag
			xmlParser.GetOutOfTag();//get out of component tag
			// Because checkPrerequisiteComponents wrote the expanded path back, this reads the
			// location with %dvdroot% already replaced.
			if(xmlParser.FindTag("component_location") == "component_location")
			{
				strCompInstlLoc = xmlParser.GetTagData();
			}
			
            // The description is read only when component_description has children. The child
            // matching the UI culture, EN or JP, is used, and any other culture leaves the
            // description empty.
            if(xmlParser.FindTag("component_description") == "component_description" && xmlParser.HasChilds() !=0)
            {
                //if it has 'comoponent_description' get into the 'component_description' tag
                xmlParser.GetIntoTag();
                //get the description based on the OS language
                if (Thread.CurrentThread.CurrentUICulture.Name == Library._strEnCultureString)
                {
                    if (xmlParser.FindTag("EN") == "EN")
                        strCompInstlDesc = xmlParser.GetTagData();
                }
                else if(Thread.CurrentThread.CurrentUICulture.Name == Library._strJpCultureString)
                {
                    if(xmlParser.FindTag("JP") == "JP")
                        strCompInstlDesc = xmlParser.GetTagData();
                }

                //need to move out of the 'component_description' tag irrespective of the results
                xmlParser.GetOutOfTag();
            }

			// The arguments follow the componentInstall constructor's order: name, description,
			// reboot flag, command, location, space and parameters.
			return new componentInstall(strParCurNodeString,
                                        strCompInstlDesc,
										blnCompCheckReboot,
										strCompInstlCmd,
										strCompInstlLoc,
										iCompSpaceRqd,
										strCompInstlParams);
		}

        /// <summary>
        /// checkForUpdate method works on the locmanifest.xml and removes/disables the 
        /// updates that are not supported on the current install platform of server.
        /// Further, this function checks for updates that are already installed on the server.
        /// updates that are already installed are disabled and other once are selected for
        /// install.
        /// </summary>
        /// <param name="strParCurPlatform">contains the server install platform name.</param>
        /// <param name="strParDvdRoot">locaton of update root directory from where the prerequisite 
        /// components will be installed.</param>
        /// <param name="progressBarParMain">SmoothProgressBar1 type reference to the main progress bar
        /// of our main user interface.</param>
        /// <param name="intParTotalProgressRange">contains the total range of progressBarParMain.</param>
        /// <param name="arrParComponentsSkippedWhileCopy">contains the list of load optimized updates 
        /// that were not copied to the local share when the update share was located on a remote server.</param>
        /// <returns>true on sucess else false</returns>
		public static bool checkForUpdate(string strParCurPlatform, string strParDvdRoot,					//input parameters
									SmoothProgressBar1 progressBarParMain, 
										int intParTotalProgressRange, ArrayList arrParComponentsSkippedWhileCopy)			//output parameters
		{
			// True when at least one kept component is not installed, cannot be verified or is
			// marked DO_NOT_SELECT; once set, it never returns to false.
			bool blnUpgradesAvailable = false;
			// only run this if we haven't already loaded the manifest.
			if (!_blnManifestLoaded)
            {
                loadRemoteManifest();
            }
			
			// Unlike the other routines, this one edits the loaded manifest. It removes tags for
			// other platforms, the Update Application category and components that cannot be
			// installed, and it adds or updates a component_status tag on each verified component.
			xmlParser.ResetPos();
			xmlParser.GetIntoTag();
			if (xmlParser.FindTag("supported_platforms") != "supported_platforms")
			{
				if (serverInfo.nasServer._SRLog)
					IXVEVO.SR.Utility.DebugLog.addWarningEvent("checkForUpdate", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, "supported_platforms tag not found");
				// A missing top-level platform list, or one that does not match, throws
				// ManifestPlatformNotSupportedException rather than returning false, so callers
				// must catch it.
				throw new ManifestPlatformNotSupportedException("createLocalManifest: supported_platforms tag not found");
			}

			if (xmlParser.GetAttribValue("all") != "true")
			{
				//check for the platform availability
				int iParentChildCount = xmlParser.GetChildCount();
				int iParentPos = xmlParser.SaveCurrentPos();
				xmlParser.GetIntoTag();
				bool blnSupported = false;
				for (int i=0; i < iParentChildCount; i++)
				{
					if (xmlParser.GetAttribValue("name").Trim() == strParCurPlatform.Trim())
					{
						blnSupported = true;
						break;
					}
					xmlParser.MoveToNextTag();
				}
				if (!blnSupported)
				{
					if (serverInfo.nasServer._SRLog)
						IXVEVO.SR.Utility.DebugLog.addWarningEvent("checkForUpdate", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, "Platform not supported");
					throw new ManifestPlatformNotSupportedException("createLocalManifest: Platform not supported");
				}
				xmlParser.RestoreSavedPos(iParentPos);
			}
			else
            {
				if (serverInfo.nasServer._SRLog)
					IXVEVO.SR.Utility.DebugLog.addInformationEvent("checkForUpdate()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,"all=\"true\" attibute found for 'supported_platforms' tag");
            }
				
			//supported_platforms tag found and is supported on this platform
			xmlParser.RemoveTag();							//remove supported_platforms tag
			//earlier updates manifest(before 4.x) did not have the NAS-OS tag for the support check!!!!
			if (xmlParser.FindTag("categories") != "categories")	//get into the categories tag
			{
				// Reached after supported_platforms has been removed; a manifest without
				// categories reports no upgrades.
				if (serverInfo.nasServer._SRLog)
					IXVEVO.SR.Utility.DebugLog.addWarningEvent("checkForUpdates()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,"No category tags in the RemoteManifest file " );
				return blnUpgradesAvailable;
			}
			if (xmlParser.HasChilds() != 0)
			{
				// The bar gets a fixed 5 for the platform check and then one step per category,
				// with the step size spread over the categories: a range of 100 with 4 categories
				// gives steps of 25.
				progressBarParMain.Value = progressBarParMain.Value + 5;
				int iChildCount;
				iChildCount = xmlParser.GetChildCount();
				if (iChildCount != 0)
				{
					// The step is set only when there are categories; a range smaller than the
					// count gives a step of 0 by integer division, for example 3 / 4.
					try
					{
						progressBarParMain.Step = intParTotalProgressRange / iChildCount;
					}
					catch (ArithmeticException){}
				}
				xmlParser.GetIntoTag();
				string strCurNodeString = null;
				strCurNodeString = xmlParser.GetAttribValue("name");
				//while there are any more category tags
				while (strCurNodeString != "Not found")
				{
					//skip any categories called Update Application as these are not installable by the end user!!!
					if (strCurNodeString == "Update Application")
					{
						// Update Application categories are removed from the manifest rather than
						// skipped. After a removal the cursor is read in place, not moved, to get
						// the next category.
						progressBarParMain.PerformStep();
						xmlParser.RemoveTag();
						if (xmlParser.GetTagName() == "Not found")
							break;
						strCurNodeString = xmlParser.GetAttribValue("name");
					}
					else 
					{
						int iCategoryPos = xmlParser.SaveCurrentPos();
						xmlParser.GetIntoTag();						//get into the component tag
						// A category without a components tag, or with an empty one, is removed
						// after its progress step, using the same in-place read to continue.
						if (xmlParser.FindTag("components") != "components")	//get into the components tag
						{
							if (serverInfo.nasServer._SRLog)
								IXVEVO.SR.Utility.DebugLog.addWarningEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("{0} category has no component tags", strCurNodeString));
							progressBarParMain.PerformStep();
							xmlParser.GetOutOfTag();
							xmlParser.RemoveTag();
							if (xmlParser.GetTagName() == "Not found")
								break;
							strCurNodeString = xmlParser.GetAttribValue("name");
							continue;
						}
						if (xmlParser.HasChilds() == 0)
						{
							if (serverInfo.nasServer._SRLog)
								IXVEVO.SR.Utility.DebugLog.addWarningEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("{0} category has no component tags", strCurNodeString));
							progressBarParMain.PerformStep();
							xmlParser.GetOutOfTag();
							xmlParser.RemoveTag();
							if (xmlParser.GetTagName() == "Not found")
								break;
							strCurNodeString = xmlParser.GetAttribValue("name");
							continue;
						}
						xmlParser.GetIntoTag();
						string strCurCompNodeString = null;
						strCurCompNodeString = xmlParser.GetAttribValue("name");
						while (strCurCompNodeString != "Not found")
						{
							// Each component is either removed, after which the cursor is read in
							// place, or kept, in which case the cursor returns to this saved
							// position and moves to the next sibling.
							int iComponentPos = xmlParser.SaveCurrentPos();
							xmlParser.GetIntoTag();
							string strCompLocation = "";
							// The placeholder is expanded in the manifest itself, without adding a
							// trailing backslash, and the same value is used for the skipped-copy
							// match and the script checks.
							if (xmlParser.FindTag("component_location") == "component_location")
							{
								string strTemp = xmlParser.GetTagData();
								strCompLocation = strTemp.Replace("%dvdroot%\\", strParDvdRoot);
								xmlParser.SetTagData(strCompLocation);
							}
							//get into the supported_platforms tag
							if (xmlParser.FindTag("component_supported_platforms") != "component_supported_platforms")
							{
								// Components without a platform list, or whose list omits the
								// platform, are removed from the manifest.
								if (serverInfo.nasServer._SRLog)
									IXVEVO.SR.Utility.DebugLog.addWarningEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("'component_supported_platforms' tag not found for '{0}' component tag", strCurCompNodeString));
								xmlParser.RestoreSavedPos(iComponentPos);
								xmlParser.RemoveTag();
								strCurCompNodeString = xmlParser.GetAttribValue("name");
								continue;
							}
							if (xmlParser.GetAttribValue("all") != "true")
							{
								int iParentChildCount = xmlParser.GetChildCount();
								//check for the platform availability
								xmlParser.GetIntoTag();
								bool blnSupported = false;
								for (int i=0; i < iParentChildCount; i++)
								{
									if (xmlParser.GetAttribValue("name").Trim() == strParCurPlatform.Trim())
									{
										blnSupported = true;
										break;
									}
									xmlParser.MoveToNextTag();
								}
								if (!blnSupported)
								{
									if (serverInfo.nasServer._SRLog)
										IXVEVO.SR.Utility.DebugLog.addWarningEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("'component_supported_platforms' tag - '{0}' component tag - is not supported on {1} server.", strCurCompNodeString, strParCurPlatform.Trim()));
									xmlParser.RestoreSavedPos(iComponentPos);
									xmlParser.RemoveTag();
									strCurCompNodeString = xmlParser.GetAttribValue("name");
									continue;
								}
								xmlParser.GetOutOfTag();
							}
							// A component marked DO_NOT_SELECT is kept without verification and
							// counts as an available upgrade.
							if ((xmlParser.FindTag("component_status") == "component_status") && (xmlParser.GetTagData() == "DO_NOT_SELECT"))
							{
								if (serverInfo.nasServer._SRLog)
									IXVEVO.SR.Utility.DebugLog.addInformationEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("'DO_NOT_SELECT' 'component_status' tag data found for '{0}' component tag", strCurCompNodeString));
								blnUpgradesAvailable = true;
								xmlParser.RestoreSavedPos(iComponentPos);
								if (xmlParser.MoveToNextTag() == "Not found")
									break;
								strCurCompNodeString = xmlParser.GetAttribValue("name");
								continue;
							}
							//check for the existance of the 'component_installation' tag.
							//this will check for software that are not approved for installation on the update DVD and hence only has
							//the component_location tags filled
							if ((xmlParser.FindTag("component_installation") != "component_installation"))
							{
								// A component that has only location data and no
								// component_installation is kept and counts as an available
								// upgrade without verification.
								if (serverInfo.nasServer._SRLog)
									IXVEVO.SR.Utility.DebugLog.addWarningEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("'component_installation' tag not found for '{0}' component tag", strCurCompNodeString));
								blnUpgradesAvailable = true;
								xmlParser.RestoreSavedPos(iComponentPos);
								if (xmlParser.MoveToNextTag() == "Not found")
									break;
								strCurCompNodeString = xmlParser.GetAttribValue("name");
								continue;
							}

							xmlParser.GetIntoTag();						//get into the componenents tag
							// blnIsLoadOptUpdate marks a component whose installer appears in the
							// skipped-copy list. blnNoInstallTagParsed stays true until some
							// component_install entry survives the platform filter. Either flag
							// removes the whole component after the loop.
							bool blnIsLoadOptUpdate = false;
							bool blnNoInstallTagParsed = true;
							while (xmlParser.GetTagName() == "component_install")
							{
								int iCompInstallPos = xmlParser.SaveCurrentPos();
								xmlParser.GetIntoTag();					//get into the component_install tag
								if (xmlParser.FindTag("component_install_platforms") == "component_install_platforms")
								{
									if (xmlParser.GetAttribValue("all") != "true")
									{
										int iParentChildCount = xmlParser.GetChildCount();
										//check for the platform availability
										xmlParser.GetIntoTag();
										bool blnSupported = false;
										for (int i=0; i < iParentChildCount; i++)
										{
											if (xmlParser.GetAttribValue("name").Trim() == strParCurPlatform.Trim())
											{
												blnSupported = true;
												break;
											}
											xmlParser.MoveToNextTag();
										}
										if (!blnSupported)
										{
											if (serverInfo.nasServer._SRLog)
												IXVEVO.SR.Utility.DebugLog.addWarningEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("'component_install_platforms' tag in 'component_install' tag  - '{0}' component tag - is not supported on {1} server - Deleting the component_install tag.", strCurCompNodeString, strParCurPlatform.Trim()));
											// An install entry for another platform is removed,
											// and the loop condition re-reads the tag name at the
											// cursor position left by the removal.
											xmlParser.RestoreSavedPos(iCompInstallPos);
											xmlParser.RemoveTag();
											continue;
										}
										xmlParser.GetOutOfTag();
									}
									else
									{
										if (serverInfo.nasServer._SRLog)
											IXVEVO.SR.Utility.DebugLog.addInformationEvent("checkForUpdate()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("all=\"true\" attibute found for 'component_install_platforms' tag in 'component_install' tag of {0} component", strCurCompNodeString));
									}
								}
                                blnNoInstallTagParsed = false;
								// When the skipped list is non-empty, location and install command
								// are joined as "location\command", so "E:\tools" and "setup.exe"
								// give "E:\tools\setup.exe". If the list contains that path, the
								// component is flagged and its remaining entries and checks are
								// not examined.
								if(arrParComponentsSkippedWhileCopy != null && arrParComponentsSkippedWhileCopy.Count != 0)
								{
									if (xmlParser.FindTag("component_install_command") == "component_install_command")
									{
										string strCompIntllFileName = xmlParser.GetTagData();
										if ((strCompIntllFileName != null) && (strCompIntllFileName != "") && (strCompLocation != null) && (strCompLocation.Trim() != "")
											&& arrParComponentsSkippedWhileCopy.Contains(string.Format(@"{0}\{1}", strCompLocation, strCompIntllFileName)))
										{
											blnIsLoadOptUpdate = true;
											break;
										}
									}
								}
								if (xmlParser.FindTag("component_install_verify") == "component_install_verify")
								{
									// An empty verify tag means the component cannot be verified,
									// so it counts as an upgrade and the next install entry is
									// examined without writing a status.
									if (xmlParser.HasChilds() == 0)
									{
										if (serverInfo.nasServer._SRLog)
											IXVEVO.SR.Utility.DebugLog.addWarningEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("{0} has no component_intall_verify tag", strCurCompNodeString));
										blnUpgradesAvailable = true;
										xmlParser.RestoreSavedPos(iCompInstallPos);
										if (xmlParser.MoveToNextTag() == "Not found")
											break;
										continue;
									}
									xmlParser.GetIntoTag();						//get into the component_install_verify tag
									if (serverInfo.nasServer._SRLog)
										IXVEVO.SR.Utility.DebugLog.addWarningEvent("checkForUpdates()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("Loop through multiple checks tags : "));
									//if tag has more than one check loop through all of them
									while (xmlParser.GetTagName() == "check")
									{
										// Writing a status moves the cursor to the component, so
										// the check's position is saved in order to come back and
										// step to the next check.
										int iVerifyPos = xmlParser.SaveCurrentPos();
										if (serverInfo.nasServer._SRLog)
											IXVEVO.SR.Utility.DebugLog.addWarningEvent("checkForUpdates()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("case: {0}", xmlParser.GetAttribValue("type").ToLower()));
										// Each check writes component_status, adding the tag when
										// it is absent. With several checks, the last one to write
										// decides the status, while blnUpgradesAvailable stays
										// true once any check has set it.
										switch (xmlParser.GetAttribValue("type").ToLower())
										{
											case "registry" :
												try
												{
													// The value read for the name and key attributes
													// must equal the value attribute for INSTALLED; a
													// mismatch, or a read that throws, gives
													// NOT_INSTALLED.
													string strTemp = Library.regRead(xmlParser.GetAttribValue("name"), xmlParser.GetAttribValue("key"));
													if ( strTemp != xmlParser.GetAttribValue("value"))
												
													{
														blnUpgradesAvailable = true;
														xmlParser.RestoreSavedPos(iComponentPos);
														xmlParser.GetIntoTag();
														if (xmlParser.FindTag("component_status") != "component_status")
															xmlParser.AddTag("component_status", UpdateStatus.NOT_INSTALLED.ToString());
														else
															xmlParser.SetTagData(UpdateStatus.NOT_INSTALLED.ToString());
														if (serverInfo.nasServer._SRLog)
															IXVEVO.SR.Utility.DebugLog.addInformationEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("{0} Component NOT installed", strCurCompNodeString));
													}
													else
													{
														xmlParser.RestoreSavedPos(iComponentPos);
														xmlParser.GetIntoTag();
														if (xmlParser.FindTag("component_status") != "component_status")
															xmlParser.AddTag("component_status", UpdateStatus.INSTALLED.ToString());
														else
															xmlParser.SetTagData(UpdateStatus.INSTALLED.ToString());
														if (serverInfo.nasServer._SRLog)
															IXVEVO.SR.Utility.DebugLog.addInformationEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("{0} Component is found INSTALLED", strCurCompNodeString));
													}
														
												}
												catch (Exception)
												{
													if (serverInfo.nasServer._SRLog)
													{
														IXVEVO.SR.Utility.DebugLog.addInformationEvent("ManifestOps checkForUpdates",IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("Manifest - SubKey {0} String {1} Value {2}", 
															xmlParser.GetAttribValue("key"),
															xmlParser.GetAttribValue("name"),
															xmlParser.GetAttribValue("value")));
														IXVEVO.SR.Utility.DebugLog.addInformationEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("regRead Exception occured {0} Component NOT INSTALLED", strCurCompNodeString));
													}
													blnUpgradesAvailable = true;
													xmlParser.RestoreSavedPos(iComponentPos);
													xmlParser.GetIntoTag();
													if (xmlParser.FindTag("component_status") != "component_status")
														xmlParser.AddTag("component_status", UpdateStatus.NOT_INSTALLED.ToString());
													else
														xmlParser.SetTagData(UpdateStatus.NOT_INSTALLED.ToString());
												}
												break;
											case "file" :
												try
												{
													FileVersionInfo fviFileVersion = FileVersionInfo.GetVersionInfo(xmlParser.GetAttribValue("path"));
													string strfileVersion = string.Format("{0}.{1}.{2}.{3}",
																					fviFileVersion.FileMajorPart.ToString(),
																					fviFileVersion.FileMinorPart.ToString(),
																					fviFileVersion.FileBuildPart.ToString(),
																					fviFileVersion.FilePrivatePart.ToString());
													if (strfileVersion == xmlParser.GetAttribValue("version") || (FileVersionCompare(strfileVersion , xmlParser.GetAttribValue("version"))))
													{
														xmlParser.RestoreSavedPos(iComponentPos);
														xmlParser.GetIntoTag();
														if (xmlParser.FindTag("component_status") != "component_status")
															 xmlParser.AddTag("component_status", UpdateStatus.INSTALLED.ToString());
														 else
															 xmlParser.SetTagData(UpdateStatus.INSTALLED.ToString());
														if (serverInfo.nasServer._SRLog)
															IXVEVO.SR.Utility.DebugLog.addInformationEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("{0} Component is found INSTALLED", strCurCompNodeString));
													}
													else if(!FileVersionCompare(strfileVersion , xmlParser.GetAttribValue("version")))
													{
														if (serverInfo.nasServer._SRLog)
															IXVEVO.SR.Utility.DebugLog.addWarningEvent("checkForUpdates()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, String.Format("Current file version {0}",fviFileVersion.FileVersion));
														blnUpgradesAvailable = true;
														xmlParser.RestoreSavedPos(iComponentPos);
														xmlParser.GetIntoTag();
														if (xmlParser.FindTag("component_status") != "component_status")
															 xmlParser.AddTag("component_status", UpdateStatus.NOT_INSTALLED.ToString());
														 else
															 xmlParser.SetTagData(UpdateStatus.NOT_INSTALLED.ToString());
														if (serverInfo.nasServer._SRLog)
															IXVEVO.SR.Utility.DebugLog.addInformationEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("{0} Component NOT INSTALLED", strCurCompNodeString));
													}
												}
												catch(FileNotFoundException)
												{
													// A missing file means NOT_INSTALLED. Other errors,
													// such as a non-numeric part in the version
													// attribute, are only logged and leave the status
													// unchanged.
													if (serverInfo.nasServer._SRLog)
														IXVEVO.SR.Utility.DebugLog.addInformationEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("{0} Component NOT installed File {1} Not found", strCurCompNodeString, xmlParser.GetAttribValue("path")));
													blnUpgradesAvailable = true;
													xmlParser.RestoreSavedPos(iComponentPos);
													xmlParser.GetIntoTag();
													if (xmlParser.FindTag("component_status") != "component_status")
														 xmlParser.AddTag("component_status", UpdateStatus.NOT_INSTALLED.ToString());
													 else
														 xmlParser.SetTagData(UpdateStatus.NOT_INSTALLED.ToString());
												}
												catch (Exception excp)
												{
													if (serverInfo.nasServer._SRLog)
														IXVEVO.SR.Utility.DebugLog.addInformationEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("Unknow error while reading '{0}' component {1} - {2}", strCurCompNodeString, excp.GetType().Name, excp.Message));
												}
												break;
											case "script" :
												try
												{
													if (serverInfo.nasServer._SRLog)
														IXVEVO.SR.Utility.DebugLog.addWarningEvent("checkForUpdates()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("case script: "));
													// Unlike checkPrerequisiteComponents, the host
													// program comes from the scripthost attribute. The
													// quoted script path is passed as its argument and
													// the component folder is the working directory.
													String strScriptName = xmlParser.GetAttribValue("scriptname");
													String strScriptHost = xmlParser.GetAttribValue("scripthost");
													String strScriptPath = "\"" + strCompLocation + @"\" + strScriptName+ "\"";
													Process proc = new Process();
													if (serverInfo.nasServer._SRLog)
														IXVEVO.SR.Utility.DebugLog.addWarningEvent("checkForUpdates()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration, string.Format("case script: strscriptHost:{0} ,strscriptPath:{1}",strScriptHost,strScriptPath));
                                                    ProcessStartInfo runCommand = new ProcessStartInfo(strScriptHost,strScriptPath);
													runCommand.UseShellExecute=true;
													runCommand.WorkingDirectory = strCompLocation;
													String strHidden = xmlParser.GetAttribValue("hidden");

													// hidden="yes" runs the script without a window; an
													// absent attribute, read as "Not found", or "no"
													// runs it normally.
													if (strHidden == "Not found" || strHidden == "no")
													{
														proc.StartInfo = runCommand;
													}
													else if (strHidden == "yes")
													{
														runCommand.CreateNoWindow = true;
														runCommand.WindowStyle = ProcessWindowStyle.Hidden;
														proc.StartInfo = runCommand;
														if (serverInfo.nasServer._SRLog)
															IXVEVO.SR.Utility.DebugLog.addWarningEvent("checkForUpdates()",IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("case script: strHidden:{0} ", strHidden));
													}

													// The scan blocks here until the script exits.
													proc.Start(); proc.WaitForExit();
													int exitCode = proc.ExitCode;
													if (serverInfo.nasServer._SRLog)
														IXVEVO.SR.Utility.DebugLog.addWarningEvent("checkForUpdates()",IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("case script: ExitCode:{0}", exitCode));
													// Exit code 0 means INSTALLED and any other code
													// NOT_INSTALLED. A failure to start or run the
													// script is only logged and leaves the status
													// unchanged.
													if (exitCode == 0)
													{
														if (serverInfo.nasServer._SRLog)
															IXVEVO.SR.Utility.DebugLog.addWarningEvent("checkForUpdates()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("case script: changing status to 'INSTALLED' "));
														xmlParser.RestoreSavedPos(iComponentPos);
														xmlParser.GetIntoTag();
														if (xmlParser.FindTag("component_status") != "component_status")
															xmlParser.AddTag("component_status", UpdateStatus.INSTALLED.ToString());
														else
															xmlParser.SetTagData(UpdateStatus.INSTALLED.ToString());
														if (serverInfo.nasServer._SRLog)
															IXVEVO.SR.Utility.DebugLog.addInformationEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("{0} Component is found INSTALLED Tag set to INSTALLED", strCurCompNodeString));
													}
													else
													{
														blnUpgradesAvailable = true;
														xmlParser.RestoreSavedPos(iComponentPos);
														xmlParser.GetIntoTag();
														if (xmlParser.FindTag("component_status") != "component_status")
															 xmlParser.AddTag("component_status", UpdateStatus.NOT_INSTALLED.ToString());
														 else
															 xmlParser.SetTagData(UpdateStatus.NOT_INSTALLED.ToString());
													}
												}
												catch (Exception excp)
												{
													if (serverInfo.nasServer._SRLog)
														IXVEVO.SR.Utility.DebugLog.addInformationEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("Unknow error while reading '{0}' component {1} - {2}", strCurCompNodeString, excp.GetType().Name, excp.Message));
												}
												break;
											default :
												if (serverInfo.nasServer._SRLog)
													IXVEVO.SR.Utility.DebugLog.addWarningEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("{0} has unknown check tag type", strCurCompNodeString));
												break;
										}
										// Returning to the saved check position undoes the cursor
										// move made by the status write, so MoveToNextTag reaches
										// the next check.
										xmlParser.RestoreSavedPos(iVerifyPos);
										if (xmlParser.MoveToNextTag() == "Not found")
											break;
									}
								}
								else
								{
									if (serverInfo.nasServer._SRLog)
										IXVEVO.SR.Utility.DebugLog.addWarningEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("{0} has no component_intall_verify tag", strCurCompNodeString));
								}
								xmlParser.RestoreSavedPos(iCompInstallPos);
								if (xmlParser.MoveToNextTag() == "Not found")
									break;
							}
							// The component is removed when its installer was in the skipped-copy
							// list or when no install entry remained for this platform; otherwise
							// it is kept and the walk steps to its sibling.
							if (blnIsLoadOptUpdate || blnNoInstallTagParsed)
							{
								if (serverInfo.nasServer._SRLog)
									IXVEVO.SR.Utility.DebugLog.addWarningEvent("checkForUpdates()", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format(@"Removing '{0}' component as it was not copied to the local system (Case where user specifies remote share as path to service release updates)", strCurCompNodeString));
								xmlParser.RestoreSavedPos(iComponentPos);
								xmlParser.RemoveTag();
								strCurCompNodeString = xmlParser.GetAttribValue("name");
							}
							else
							{
								xmlParser.RestoreSavedPos(iComponentPos);
								if (xmlParser.MoveToNextTag() == "Not found")
									break;
								strCurCompNodeString = xmlParser.GetAttribValue("name");
							}
						}
						// Once all its components are handled, the category gets its progress step
						// and is re-entered to see whether any component survived; a components
						// tag left empty causes the whole category to be removed.
						progressBarParMain.PerformStep();
						xmlParser.RestoreSavedPos(iCategoryPos);
						xmlParser.GetIntoTag();
						xmlParser.FindTag("components");
						if (xmlParser.HasChilds() != 0)
						{
							xmlParser.RestoreSavedPos(iCategoryPos);
							if (xmlParser.MoveToNextTag() == "Not found")
								break;
							strCurNodeString = xmlParser.GetAttribValue("name");
						}
						else
						{
							xmlParser.RestoreSavedPos(iCategoryPos);
							xmlParser.RemoveTag();
							if (xmlParser.GetTagName() == "Not found")
								break;
							strCurNodeString = xmlParser.GetAttribValue("name");
						}
					} //else if name != 'Update Application'
				} //while
			}
			else
			{
				if (serverInfo.nasServer._SRLog)
					IXVEVO.SR.Utility.DebugLog.addWarningEvent("ManifestOps checkForUpdates", IXVEVO.SR.Utility.DebugLog.Categories.Configuration,string.Format("No category tags in the RemoteManifest file "));
				// A categories tag with no children returns false directly.
				return false;
			}
			return blnUpgradesAvailable;
		}

		/// <summary>
		/// Compares dotted versions part by part as integers and returns true only when the first
		/// differing part of FileVersion is larger. Equal versions, or versions equal over the
		/// shorter length, return false. For example, "1.2.10" against "1.2.9" is true at the third
		/// part, "1.2" against "1.2.1" is false after two equal parts, and a non-numeric or empty
		/// part throws FormatException from Convert.ToInt32.
		/// </summary>
		public static bool FileVersionCompare(string FileVersion , string FileVersionxml)
		{
			bool result = false ;
			string[] strArray =FileVersion.Split('.');
			string[] strArrayxml = FileVersionxml.Split('.');
			for (int i = 0 ; i < strArray.Length && i < strArrayxml.Length; i ++)
			{
				if(Convert.ToInt32(strArray[i]) > Convert.ToInt32(strArrayxml[i]))
				{ 
					result = true;
					break ;
				}
				else if (Convert.ToInt32(strArray[i]) < Convert.ToInt32(strArrayxml[i]))
				{					
					result = false;
					break ;
				}
				else
				{
				}
			}
			return result ;
		}
	}
}

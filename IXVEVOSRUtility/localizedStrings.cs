/*
 * Exposes each user-facing English text of the update program as a static read-only property whose
 * getter passes the text to I18N.String. Because I18N.String takes the calling method from the
 * stack, each resource ID is built from this class's full name, the getter's name (such as
 * get__str_Processing) and a hash of the English text. Under an English culture the text comes
 * back unchanged; otherwise the trimmed translation is returned, or the English text when no entry
 * matches. Nothing is cached, so every read looks the value up again for the current culture.
 */
using System;
namespace IXVEVO.SR.Utility
{	
	/// <summary>
	/// localizedStrings class which holds the localized representation of the strings used
    /// in the IXVEVO Storage Server Service Release update application
	/// </summary>
	public class localizedStrings
	{
		/// <summary>
		/// Constructing an instance only stores the flag in the shared static _SRLog, so each new
		/// instance overwrites the value that every other caller sees. The text properties do not
		/// depend on it.
		/// </summary>
		public localizedStrings(bool _boolSRlog)
		{
			_SRLog = _boolSRlog;
		}

        /// <summary>
        /// Being public and static, it holds whatever the last constructor call or direct
        /// assignment stored, and starts as false.
        /// </summary>
        public static bool _SRLog = false;
        /// <summary>
        /// Renaming a property changes its getter name and therefore its resource ID, so existing
        /// translations stop being found, just as they do when the English text is edited.
        /// </summary>
        public static string _str_Processing { get { return I18N.String("Processing..."); } }
        /// <summary>
        /// The "\n" is part of both the hashed text and the English fallback, so the translation
        /// entry is keyed on the text with that line break and must supply its own.
        /// </summary>
        public static string _str_Unhandled_exception_msg { get { return I18N.String("Critical Error: IXVEVO Storage Server Service Release will terminate now.\n Kindly try again later."); } }
        /// <summary>
        /// Trimming applies only to a translated value, so a translation loses its leading and
        /// trailing white space while the English text is returned exactly as written.
        /// </summary>
        public static string _str_text_SR_path_tooltipmsg { get { return I18N.String("Enter the location of Service Release \nDVD/network share that contains the files."); } }
        public static string _str_button_browse_tooltipmsg { get { return I18N.String("Browse the Service Release folder"); } }
        public static string _str_button_check_updates_tooltipmsg { get { return I18N.String("Click to being check for updates"); } }
        /// <summary>
        /// Each of the four tasks has a failure text here and a success text, numbered the same, in
        /// the _sucess properties below.
        /// </summary>
        public static string _str_task1_fail { get { return I18N.String("No valid hardware configuration found!"); } }
        public static string _str_task2_fail { get { return I18N.String("No new updates"); } }
        public static string _str_task3_fail { get { return I18N.String("Coudn't create a manifest file. Kindly try again."); } }
        public static string _str_task4_fail { get { return I18N.String("Error invoking installation. Kindly try again."); } }
        public static string _str_task1_sucess { get { return I18N.String("System recognized as a valid"); } }
        public static string _str_task2_sucess { get { return I18N.String("New Updates available!"); } }
        public static string _str_task3_sucess { get { return I18N.String("Manifest file created."); } }
        public static string _str_task4_sucess { get { return I18N.String("SR Installation started."); } }
        public static string _str_Failed_To_Copy_Files { get { return I18N.String("Failed to copy files to local system."); } }
        public static string _str_Not_Enough_Space_On_System { get { return I18N.String("Not enough space on system"); } }
        public static string _str_Failed_to_connect_to_share { get { return I18N.String("Failed to connect to remote share"); } }
        public static string _str_Retry { get { return I18N.String("Retry"); } }
        public static string _str_Copying { get { return I18N.String("Copying"); } }
        public static string _str_Copying_Files { get { return I18N.String("Copying files..."); } }
        public static string _str_not_Admin { get { return I18N.String("You must have Administrative privileges to apply IXVEVO Storage Server Service Release."); } }
        public static string _str_HP_NAS_Server { get { return I18N.String("IXVEVO Storage Server"); } }
        public static string _str_Windows_2003_Storage_Server { get { return I18N.String("Windows Storage Server 2003:"); } }
        public static string _str_HP_NAS_WebUI { get { return I18N.String("IXVEVO Storage Server WebUI:"); } }
        public static string _str_HP_NAS_MMC { get { return I18N.String("IXVEVO Storage Server Management UI"); } }
        public static string _str_HP_Storage_Server_Service_Release { get { return I18N.String("IXVEVO Storage Server Service Release:"); } }
        public static string _str_Services_for_NFS { get { return I18N.String("Services for NFS:"); } }
        public static string _str_NasUpdater { get { return I18N.String("NAS Updater Version"); } }
        public static string _str_System_Processors { get { return I18N.String("System Processors:"); } }
        public static string _str_System_Service_Tag { get { return I18N.String("System Service Tag:"); } }
        public static string _str_Total_Physical_Memory { get { return I18N.String("Total Physical Memory"); } }
        public static string _str_Service_Pack_1 { get { return I18N.String("Service Pack Installed"); } }
        public static string _str_Free_Space_On_C { get { return I18N.String("Free Space On C Drive"); } }
        /// <summary>
        /// This property and _str_HP_Service_Release_Title have the same English text but different
        /// getter names, so their resource IDs differ and each needs its own translation entry.
        /// </summary>
        public static string _str_HP_Service_Release_CAPTION { get { return I18N.String("IXVEVO NAS Updater Utility"); } }
        public static string _str_HP_Service_Release_Title { get { return I18N.String("IXVEVO NAS Updater Utility"); } }
        public static string _str_HP_Service_Release_Description { get { return I18N.String("This utility installs support updates supplied with the Service Release"); } }
        public static string _str_Exit { get { return I18N.String("Exit");} }
        public static string _str_Check_for_Updates { get { return I18N.String("Check for Updates"); } }
        public static string _str_Next { get { return I18N.String("Next"); } }
        public static string _str_Browse { get { return I18N.String("Browse"); } }
        public static string _str_Select_SR_location { get { return I18N.String("Select the IXVEVO Storage Server Service Release location:"); } }
        public static string _str_Launch_SR { get { return I18N.String("Locate Service Release from DVD, Network Share or Local Storage:"); } }
        public static string _str_Cancel { get { return I18N.String("Cancel"); } }
        public static string _str_SelfUpdate { get { return I18N.String("A newer version of IXVEVO Storage Server Service Release Update application is available. Click Continue to upgrade, Cancel to continue without upgrade"); } }
        public static string _str_Quit { get { return I18N.String("Quit"); } }
        /// <summary>
        /// Encoding.ASCII turns each ® into '?' before hashing, so the ID uses the hash of the text
        /// with question marks in those places.
        /// </summary>
        public static string _str_SP1_Install { get { return I18N.String("You must install Microsoft® Windows® Server 2003 SP1 to continue. Click Continue to start SP1 installation, Quit to exit."); } }
        public static string _str_Continue { get { return I18N.String("Continue"); } }
        public static string _str_Ok { get { return I18N.String("Ok"); } }
        public static string _str_Invalid_SR_Location { get { return I18N.String("IXVEVO Storage Server updates not found at the requested location. Please try again."); } }
        public static string _str_SP1_Restart { get { return I18N.String("Microsoft® Windows® Server 2003 SP1 installed successfully, you must restart the server. Click Restart to restart the server, Quit to exit."); } }
        public static string _str_Restart { get { return I18N.String("Restart"); } }
        public static string _str_Collecting_Info { get { return I18N.String("Collecting Information..."); } }
        public static string _str_Failed { get { return I18N.String("Failed"); } }
        public static string _str_Overall_Progress { get { return I18N.String("Overall Progress"); } }
        public static string _str_Creating_Manifest { get { return I18N.String("Creating a Manifest file..."); } }
        public static string _str_InProgress { get { return I18N.String("InProgress"); } }       
        public static string _str_Invoking_Installation { get { return I18N.String("Invoking Installation..."); } }
        public static string _str_Checking_for_Updates { get { return I18N.String("Checking for latest updates..."); } }
        public static string _str_Status { get { return I18N.String("Status:"); } }
        public static string _str_Pending { get { return I18N.String("Pending"); } }
        public static string _str_Cancelled { get { return I18N.String("Cancelled"); } }
        public static string _str_Validating_Nas { get { return I18N.String("Validating NAS server..."); } }
        public static string _str_Tasks { get { return I18N.String("Tasks:"); } }
        public static string _str_Success { get { return I18N.String("Success"); } }
        public static string _str_Log { get { return I18N.String("Log:"); } }
        /// <summary>
        /// As with every property here, a culture whose two-letter language name is "en", such as
        /// en-GB, gets the English text back with no resource lookup.
        /// </summary>
        public static string _str_Not_Valid_Nas { get { return I18N.String("This is not a valid IXVEVO Storage Server.\n Click Quit to exit IXVEVO Storage Server Service Release"); } }

	
	}

}

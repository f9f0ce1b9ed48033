using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.IO;

namespace IXVEVO.SR.Utility
{
	// Delete File after System Reboot
	public class MoveFile
	{
		/// <summary>
		/// These flags combine with OR. Only MOVEFILE_DELAY_UNTIL_REBOOT is used here.
		/// </summary>
		internal enum EDwFlags : int
		{
			MOVEFILE_REPLACE_EXISTING       = 0x00000001,
			MOVEFILE_COPY_ALLOWED           = 0x00000002,
			MOVEFILE_DELAY_UNTIL_REBOOT     = 0x00000004,
			MOVEFILE_WRITE_THROUGH          = 0x00000008,
			MOVEFILE_CREATE_HARDLINK        = 0x00000010,
			MOVEFILE_FAIL_IF_NOT_TRACKABLE  = 0x00000020
		}

		/// <summary>
		/// This is the ANSI entry point, so paths are passed as ANSI strings.
		/// </summary>
		[DllImport("kernel32.dll", ExactSpelling=true, SetLastError=true)]
		internal static extern bool MoveFileExA(string lpExistingFileName, string lpNewFileName, EDwFlags dwFlags);

        /// <summary>
        ///     <para>
        /// 	    delete file after system reboot.
        ///     </para>
        /// </summary>
        /// <param name="strParFileName">
        /// 	<para>
        /// 	    full path of file to be deleted.
        /// 	</para> 
        /// </param>
        /// <returns>
        /// 	<para>
        /// 	Returns true if the function succeeds
        /// 	</para> 
        /// 	<para>
        /// 	Returns false if any error occurs, if error occurs call  
        /// 	System.Runtime.InteropServices.Marshal.GetLastWin32Error() in try catch 
        /// 	block to fetch Win32 API error.
        /// 	</para> 
        /// </returns>           	
        public static bool deleteFileAfterReboot(String strParFileName)
        {
            // A null destination with MOVEFILE_DELAY_UNTIL_REBOOT schedules the file to be deleted
            // at the next restart rather than moved. Registering a delayed operation requires
            // administrative rights.
            return MoveFileExA(strParFileName, null, EDwFlags.MOVEFILE_DELAY_UNTIL_REBOOT);
        }

        /// <summary>
        ///     <para>
        /// 	    delete directory and it's contents after system reboot.
        ///     </para>
        /// </summary>
        /// <param name="strParDirPath">
        /// 	<para>
        /// 	    full path of directory to be deleted.
        /// 	</para> 
        /// </param>
        /// <returns>
        /// 	<para>
        /// 	Returns true if the function succeeds
        /// 	</para> 
        /// 	<para>
        /// 	Returns false if any error occurs, if error occurs call  
        /// 	System.Runtime.InteropServices.Marshal.GetLastWin32Error() in try catch 
        /// 	block to fetch Win32 API error.
        /// 	</para> 
        /// </returns>           	
		public static bool deleteDirAfterReboot(String strParDirPath)
		{
            // A folder that does not exist returns false without logging.
            if (!Directory.Exists(strParDirPath))
            {
                return false;
            }

            bool isDirDeleted;
            try
            {
                // The contents are registered before the folder itself because delayed operations
                // run in registration order, and a folder can only be removed once it is empty.
                // The results for children are ignored. Only the top folder's result is returned.
                foreach (string strSubDirPath in Directory.GetDirectories(strParDirPath))
                {
                    deleteDirAfterReboot(strSubDirPath);
                }
                foreach (string strFilePath in Directory.GetFiles(strParDirPath))
                {
                    deleteFileAfterReboot(strFilePath);
                }
                isDirDeleted = MoveFileExA(strParDirPath, null, EDwFlags.MOVEFILE_DELAY_UNTIL_REBOOT);
            }
            catch (Exception ex)
            {
                DebugLog.addErrorEvent("deleteDirAfterReboot()", "s", String.Format("{0}- {1}", ex.GetType().Name, ex.Message));
                isDirDeleted = false;
            }

            return isDirDeleted;
		}
	}
}

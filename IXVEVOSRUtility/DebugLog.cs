using System;
using System.Runtime.InteropServices;
namespace IXVEVO.SR.Utility
{
	/// <summary>
	/// The Debug Log class for NAS storage server update application. This class is used to log debug informations.
	/// This class uses DebugLog.dll for logging functionalities
	/// </summary>
	public class DebugLog
	{
		/// <summary>
		/// Type codes passed as szTypes by the manifest routines.
		/// </summary>
		public class Categories
		{
			public const string Configuration = "s";
		}

		/// <summary>
		///     <para>
		///		    Adds an Information sevelrity entry to the DebugLog
		///     </para>
		/// </summary>
		/// <param name="moduleName">
		/// 	<para>
		/// 		Module Name Specified by User
		/// 	</para> 
		/// </param>
		/// <param name="szTypes">
		/// 	<para>
		/// 		Specifies the type of data being passed. Specify multi-character padded to the right with a space character. Currently supported types are:
		/// 		c - SYSTEM_TIME
		/// 		s - String
		/// 	</para> 
		/// </param>
		/// <param name="logData">
		/// 	<para>
		/// 		Log Data to be passedd to the Log
		/// 	</para> 
		/// </param>
		/// <returns>
		/// 		<para>
		/// 	1 is returned if function successful, -1 is returned if any error
		/// 		</para> 
		/// </returns>		
		[DllImport("DebugLog.dll", EntryPoint="addInformationEvent")]
		public static extern int addInformationEvent(string moduleName, string szTypes, string logData);

		/// <summary>
		///     <para>
		///		    Adds a Warning severity entry to the DebugLog
		///     </para>
		/// </summary>
		/// <param name="moduleName">
		/// 	<para>
		/// 		Module Name Specified by User
		/// 	</para> 
		/// </param>
		/// <param name="szTypes">
		/// 	<para>
		/// 		Specifies the type of data being passed. Specify multi-character padded to the right with a space character. Currently supported types are:
		/// 		c - SYSTEM_TIME
		/// 		s - String
		/// 	</para> 
		/// </param>
		/// <param name="logData">
		/// 	<para>
		/// 		Log Data to be passedd to the Log
		/// 	</para> 
		/// </param>
		/// <returns>
		/// 		<para>
		/// 	1 is returned if function successful, -1 is returned if any error
		/// 		</para> 
		/// </returns>		
		[DllImport("DebugLog.dll", EntryPoint="addWarningEvent")]
		public static extern int addWarningEvent(string moduleName, string szTypes, string logData);

		/// <summary>
		///     <para>
		///		    Adds an Error severity entry to the DebugLog
		///     </para>
		/// </summary>
		/// <param name="moduleName">
		/// 	<para>
		/// 		Module Name Specified by User
		/// 	</para> 
		/// </param>
		/// <param name="szTypes">
		/// 	<para>
		/// 		Specifies the type of data being passed. Specify multi-character padded to the right with a space character. Currently supported types are:
		/// 		c - SYSTEM_TIME
		/// 		s - String
		/// 	</para> 
		/// </param>
		/// <param name="logData">
		/// 	<para>
		/// 		Log Data to be passedd to the Log
		/// 	</para> 
		/// </param>
		/// <returns>
		/// 		<para>
		/// 	1 is returned if function successful, -1 is returned if any error
		/// 		</para> 
		/// </returns>		
		[DllImport("DebugLog.dll", EntryPoint="addErrorEvent")]
		public static extern int addErrorEvent(string moduleName, string szTypes, string logData);
	}
}

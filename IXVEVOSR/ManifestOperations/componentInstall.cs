/*
 * Describes one installable component: its name, description, install command and parameters,
 * location, the install space it needs and whether a reboot follows. The four- and six-argument
 * constructors chain to the seven-argument one, which is the one that assigns every field. They
 * pass false for reboot, and the four-argument form also passes 0 for space and an empty parameter
 * string.
 */
namespace IXVEVO.SR.ManifestOperations
{
	public class componentInstall
	{
		public string strComponentName;
		public string strComponentDesc;
		public bool blnReboot;
		public string strInstallCommand;
		public string strLocation;
		public int intInstallSpaceReqd;
		public string strInstallCmdParams;

		public componentInstall(string strComponentName, string strComponentDesc)
		{
		}

		public componentInstall(string strComponentName, string strComponentDesc, string strParInstallCommand, string strParLocation):this(strComponentName, strComponentDesc, false, strParInstallCommand, strParLocation, 0, "")
		{
		}

		public componentInstall(string strComponentName, string strComponentDesc, string strParInstallCommand, string strParLocation, int intParInstallSpaceReqd, string strParInstallCmdParams):this(strComponentName, strComponentDesc, false, strParInstallCommand, strParLocation, intParInstallSpaceReqd, strParInstallCmdParams)
		{
		}

		/// <summary>
		/// Copies each argument into its matching field with no validation, so null strings or a
		/// negative space value are stored as given.
		/// </summary>
		public componentInstall(string strComponentName, string strComponentDesc, bool blnParReboot, string strParInstallCommand, string strParLocation, int intParInstallSpaceReqd, string strParInstallCmdParams)
		{
			this.strComponentName = strComponentName;
			this.strComponentDesc = strComponentDesc;
			blnReboot = blnParReboot;
			strInstallCommand = strParInstallCommand;
			strLocation = strParLocation;
			intInstallSpaceReqd = intParInstallSpaceReqd;
			strInstallCmdParams = strParInstallCmdParams;
		}
	}
}

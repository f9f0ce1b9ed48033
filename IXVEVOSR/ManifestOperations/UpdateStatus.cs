namespace IXVEVO.SR.ManifestOperations
{
	/// <summary>
	/// Installation state of a component, written by checkForUpdate into its component_status tag.
	/// </summary>
	public enum UpdateStatus
	{
		INSTALLED,
		NOT_INSTALLED
	}
}

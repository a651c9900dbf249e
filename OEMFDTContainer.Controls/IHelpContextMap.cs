namespace OEMFDTContainer.Controls
{
	/// <summary>
	/// Maps a help subject (a control's Name) to its context ID in the help file set with
	/// UtilityManager.SetHelpData.
	/// </summary>
	public interface IHelpContextMap
	{
		/// <summary>
		/// The context ID of the subject; null or empty when the help file has none.
		/// </summary>
		string GetContextId(string helpSubject);
	}
}

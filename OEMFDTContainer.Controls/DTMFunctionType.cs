namespace OEMFDTContainer.Controls
{
	/// <summary>
	/// The kinds of entry in a DTM's function XML, one per helper class (Functions,
	/// StandardFunctions, StandardFunction, Function, Document elements).
	/// </summary>
	public enum DTMFunctionType
	{
		Functions,
		StandardFunctions,
		StandardFunction,
		Function,
		Document
	}
}

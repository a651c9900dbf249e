namespace Callalor.DDP.EngineeringDesktop.LanguageResources
{
	/// <summary>
	/// Holds the language resources of the Engineering Desktop (LanguageResources.resx beside it,
	/// embedded as "LanguageResources.LanguageResources"); the class marks their assembly.
	/// </summary>
	public class LanguageResources
	{
	}
}

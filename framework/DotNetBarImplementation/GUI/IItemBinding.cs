namespace Callalor.DDP.DotNetBarImplementation.GUI
{
	/// <summary>
	/// Ties bar entries to a desktop object until it is released.
	/// </summary>
	internal interface IItemBinding
	{
		/// <summary>
		/// Stops following the desktop object.
		/// </summary>
		void Release();
	}
}

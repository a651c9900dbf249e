namespace Callalor.DDP.EngineeringDesktop.FactoryImplementation
{
	using System;
	using System.Collections.Generic;

	using Callalor.DDP.BarImplementation.APILayer;
	using Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation;
	using Callalor.DDP.DesktopObjects;
	using Callalor.DDP.DesktopObjects.Actions;
	using Callalor.DDP.DesktopObjects.DesktopObjectPools;
	using Callalor.DDP.DesktopObjects.Factory;
	using Callalor.DDP.DesktopObjects.HostedControls;
	using Callalor.DDP.DesktopObjects.Windows;
	using Callalor.DDP.EngineeringDesktop.DesktopObjectPools;
	using Callalor.DDP.EngineeringDesktop.FrameWindow;
	using Callalor.DDP.EngineeringDesktop.WindowsImplementation;

	/// <summary>
	/// The desktop-object factory of the Engineering Desktop. For the model types that the
	/// desktop implements it creates the live types: the DFL implementations of the foundation
	/// layer and the ENG windows and pool of this desktop. Every other type is created
	/// as it is.
	/// </summary>
	public class ENGFactory : DesktopObjectFactory
	{
		#region attributes

		/// <summary>
		/// Model type -> live type created for it.
		/// </summary>
		private static readonly Dictionary<Type, Type> _implementationTypes = CreateImplementationTypes();

		#endregion attributes

		#region Instantiating

		/// <summary>
		/// Creates the factory of a frame window.
		/// </summary>
		/// <param name="frameWindow">The frame window.</param>
		public ENGFactory(ENGFrameWindow frameWindow)
		{
		}

		#endregion Instantiating

		#region methods

		/// <summary>
		/// Creates the live type of a model type (e.g. ENGDocumentWindow for DocumentWindow).
		/// </summary>
		/// <param name="type">The model type asked for.</param>
		protected internal override DesktopObject CreateDesktopObject(Type type)
		{
			Type implementationType;
			if (type != null && _implementationTypes.TryGetValue(type, out implementationType))
			{
				type = implementationType;
			}
			return base.CreateDesktopObject(type);
		}

		private static Dictionary<Type, Type> CreateImplementationTypes()
		{
			Dictionary<Type, Type> types = new Dictionary<Type, Type>();
			// Desktop Foundation Layer
			types.Add(typeof(CommandAction), typeof(CommandActionImpl));
			types.Add(typeof(DynamicSubListAction), typeof(DynamicSubListActionImpl));
			types.Add(typeof(HostedUserControlDescription), typeof(DFLHostedUserControlDescription));
			types.Add(typeof(HostedURIDescription), typeof(DFLHostedURIDescription));
			types.Add(typeof(HostedCOMControlDescription), typeof(DFLHostedCOMControlDescription));
			// Engineering Desktop
			types.Add(typeof(DesktopObjectPool), typeof(ENGDesktopObjectPool));
			types.Add(typeof(DocumentWindow), typeof(ENGDocumentWindow));
			types.Add(typeof(ToolWindow), typeof(ENGToolWindow));
			types.Add(typeof(ModalForm), typeof(ENGModalForm));
			return types;
		}

		#endregion methods
	}
}

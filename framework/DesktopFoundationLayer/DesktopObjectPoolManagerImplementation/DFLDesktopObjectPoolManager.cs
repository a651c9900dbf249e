using System;
using System.Collections.Generic;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Visitors;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.DesktopServices.KeyStrokeManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;

using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DesktopFoundationLayer.DesktopObjectPoolManagerImplementation
{
	/// <summary>
	/// The desktop-object pool manager service of a desktop: creates the pools (every desktop
	/// object of a pool is created and its key stroke registered) and destroys them again.
	/// </summary>
	public class DFLDesktopObjectPoolManager : IDesktopObjectPoolManager
	{
		#region private members
		private static bool _isInShutdownSequence;
		private readonly List<DesktopObjectPool> _pools = new List<DesktopObjectPool>();
		#endregion

		#region construction
		/// <summary>
		/// Creates the manager and registers the desktop-object pool manager service.
		/// </summary>
		public DFLDesktopObjectPoolManager()
		{
			ServiceManager.GetInstance().RegisterService(DesktopObjectPoolManagerService.GUID, this);
		}
		#endregion

		#region properties
		/// <summary>
		/// Set while the desktop shuts down: pools are then only shut down (their objects are not
		/// destroyed one by one).
		/// </summary>
		public static bool IsInShutdownSequence
		{
			get { return _isInShutdownSequence; }
			set { _isInShutdownSequence = value; }
		}
		#endregion

		#region IDesktopObjectPoolManager
		/// <summary>
		/// Creates the pool and its objects, and registers the key strokes of its actions and
		/// tool windows with the key stroke manager.
		/// </summary>
		public void CreateDesktopObjectPool(DesktopObjectPool desktopObjectPool)
		{
			try
			{
				desktopObjectPool.CreatePool();
			}
			catch (Exception e)
			{
				throw new CreateDesktopObjectPoolException(e);
			}
			lock (_pools)
			{
				_pools.Add(desktopObjectPool);
			}
			IKeyStrokeManager keyStrokeManager = ServiceManager.GetInstance().QueryService(KeyStrokeManagerService.GUID) as IKeyStrokeManager;
			if (keyStrokeManager != null)
			{
				desktopObjectPool.Iterate(new KeyStrokeVisitor(keyStrokeManager, true), false);
			}
		}

		/// <summary>
		/// Releases the key strokes of the pool's objects and destroys the pool.
		/// </summary>
		public void DestroyDesktopObjectPool(DesktopObjectPool desktopObjectPool)
		{
			lock (_pools)
			{
				_pools.Remove(desktopObjectPool);
			}
			try
			{
				IKeyStrokeManager keyStrokeManager = ServiceManager.GetInstance().QueryService(KeyStrokeManagerService.GUID) as IKeyStrokeManager;
				if (keyStrokeManager != null && desktopObjectPool.IsCreated)
				{
					desktopObjectPool.Iterate(new KeyStrokeVisitor(keyStrokeManager, false), true);
				}
				if (_isInShutdownSequence)
				{
					desktopObjectPool.ShutdownPool();
				}
				else
				{
					desktopObjectPool.DestroyPool();
				}
			}
			catch (Exception e)
			{
				throw new DestroyDesktopObjectPoolException(e);
			}
		}
		#endregion

		#region KeyStrokeVisitor
		/// <summary>
		/// Registers (or releases) the key strokes of the command and toggle actions and of the
		/// tool windows of a tree. Document windows register their own.
		/// </summary>
		private sealed class KeyStrokeVisitor : IDesktopObjectVisitor
		{
			private readonly IKeyStrokeManager _keyStrokeManager;
			private readonly bool _register;

			public KeyStrokeVisitor(IKeyStrokeManager keyStrokeManager, bool register)
			{
				_keyStrokeManager = keyStrokeManager;
				_register = register;
			}

			public void Visit(DesktopObject desktopObject)
			{
				if (desktopObject is CommandAction || desktopObject is ToggleStateAction || desktopObject is ToolWindow)
				{
					if (_register)
					{
						_keyStrokeManager.RegisterKeyStroke(desktopObject);
					}
					else
					{
						_keyStrokeManager.UnRegisterKeyStroke(desktopObject);
					}
				}
				desktopObject.Iterate(this, !_register);
			}
		}
		#endregion
	}
}

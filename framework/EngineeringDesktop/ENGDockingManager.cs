using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Callalor.DDP.EngineeringDesktop.Exceptions;
using Syncfusion.Runtime.Serialization;
using Syncfusion.Windows.Forms.Tools;

namespace Callalor.DDP.EngineeringDesktop
{
	/// <summary>
	/// Docking manager of the Engineering Desktop: docks and floats the tool windows around the MDI
	/// area of the frame window.
	/// </summary>
	/// <remarks>
	/// <b>Description:</b>
	/// Every call into the docking library goes through a wrapper that rethrows failures as
	/// <see cref="SyncFusionException"/>, so callers handle a single exception type.
	/// </remarks>
	public class ENGDockingManager : DockingManager
	{
		#region Public methods

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="container">The container of the frame window's components.</param>
		/// <param name="languageResources">The language resources of the desktop.</param>
		public ENGDockingManager(IContainer container, ResourceManager languageResources)
			: base(container)
		{
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Wrapper function of base class method.
		/// </summary>
		internal void ENGLockHostFormUpdate()
		{
			try
			{
				LockHostFormUpdate();
			}
			catch (Exception ex)
			{
				throw new SyncFusionException(ex);
			}
		}

		/// <summary>
		/// Wrapper function of base class method.
		/// </summary>
		/// <param name="refresh">True to repaint the host form after unlocking.</param>
		internal void ENGUnlockHostFormUpdate(bool refresh)
		{
			try
			{
				UnlockHostFormUpdate();
				if (refresh && HostForm != null && HostForm.IsHandleCreated)
				{
					HostForm.Invalidate(true);
				}
			}
			catch (Exception ex)
			{
				throw new SyncFusionException(ex);
			}
		}

		/// <summary>
		/// Wrapper function of base class method.
		/// </summary>
		internal void ENGDockControl(Control control, Control parent, DockingStyle dockStyle, int size)
		{
			try
			{
				DockControl(control, parent, dockStyle, size);
			}
			catch (Exception ex)
			{
				throw new SyncFusionException(ex);
			}
		}

		/// <summary>
		/// Wrapper function of base class method.
		/// </summary>
		internal void ENGFloatControl(Control control, Rectangle rect)
		{
			try
			{
				FloatControl(control, rect);
			}
			catch (Exception ex)
			{
				throw new SyncFusionException(ex);
			}
		}

		/// <summary>
		/// Wrapper function of base class method.
		/// </summary>
		internal void ENGSetDockVisibility(Control control, bool visible)
		{
			try
			{
				SetDockVisibility(control, visible);
			}
			catch (Exception ex)
			{
				throw new SyncFusionException(ex);
			}
		}

		/// <summary>
		/// Wrapper function of base class method.
		/// </summary>
		internal void ENGSaveDockState(AppStateSerializer serializer)
		{
			try
			{
				SaveDockState(serializer);
			}
			catch (Exception ex)
			{
				throw new SyncFusionException(ex);
			}
		}

		/// <summary>
		/// Wrapper function of base class method.
		/// </summary>
		/// <returns>True if the serializer held a dock state.</returns>
		internal bool ENGLoadDockState(AppStateSerializer serializer)
		{
			try
			{
				return LoadDockState(serializer);
			}
			catch (Exception ex)
			{
				throw new SyncFusionException(ex);
			}
		}

		#endregion
	}
}

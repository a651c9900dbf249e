using System;
using System.Collections.Generic;

using Callalor.DDP.DesktopObjects.Statusbar;

namespace Callalor.DDP.DesktopFoundationLayer.StatusbarManagerImplementation
{
	class DFLManagedStatusbarCollection : Dictionary<String, Statusbar>
	{
		/// <summary>
		/// Each call makes a new key, so adding the same statusbar twice gives two keys.
		/// </summary>
		public String Add(Statusbar statusbar)
		{
			// Get a unique Id for this statusbar
			String key = "Statusbar " + Guid.NewGuid().ToString("B");
			// add the statusbar
			base.Add(key, statusbar);
			// return the unique Id for this statusbar
			return key;
		}

		/// <summary>
		/// Returns null for an unknown key instead of throwing.
		/// </summary>
		public Statusbar GetStatusbar(String key)
		{
			Statusbar statusbar;
			this.TryGetValue(key, out statusbar);
			return statusbar;
		}
	}
}

using System.Windows.Forms;

using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.BarInterface
{
	/// <summary>
	/// The manager of the menu bar and toolbars of a frame window. It builds them from the action
	/// groups of the desktop objects: a group of style MainMenu becomes the menu bar, a group of
	/// style Toolbar a toolbar; nested groups become menus and the actions their entries.
	/// </summary>
	public interface IBarGUIManager
	{
		/// <summary>
		/// True when the form is the bar manager's own customise dialog.
		/// </summary>
		bool IsCustomizedForm(Form form);

		/// <summary>
		/// True while a menu of the bars is open.
		/// </summary>
		bool IsPopupMenuActive { get; }

		/// <summary>
		/// Builds the menu bar or toolbar of one action group (style MainMenu or Toolbar).
		/// </summary>
		void CreateBar(ActionGroup actionGroup);

		/// <summary>
		/// Lays out the dock sites again.
		/// </summary>
		void RefreshDockSites();

		/// <summary>
		/// Shows the toolbars again that HideAllToolbars hid.
		/// </summary>
		void ShowAllToolbars();
	}
}

// Stands in for DevComponents DotNetBar's DotNetBarManager: the component that owns the bars of a
// form and docks them in the four dock sites. The stand-in does this with WinForms tool strips
// placed in the DockSite controls.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	/// <summary>
	/// Owns the bars of a form and docks them.
	/// </summary>
	public class DotNetBarManager : Component
	{
		private DockSite _topDockSite;
		private DockSite _bottomDockSite;
		private DockSite _leftDockSite;
		private DockSite _rightDockSite;
		private string _definitionName = string.Empty;
		private Form _parentForm;
		private eDotNetBarStyle _style = eDotNetBarStyle.OfficeXP;
		private bool _themeAware;
		private bool _isDisposed;
		private readonly Bars _bars;

		public DotNetBarManager()
		{
			_bars = new Bars(this);
		}

		public DotNetBarManager(IContainer container) : this()
		{
			if (container != null)
				container.Add(this);
		}

		#region properties
		public DockSite TopDockSite
		{
			get { return _topDockSite; }
			set { _topDockSite = value; }
		}

		public DockSite BottomDockSite
		{
			get { return _bottomDockSite; }
			set { _bottomDockSite = value; }
		}

		public DockSite LeftDockSite
		{
			get { return _leftDockSite; }
			set { _leftDockSite = value; }
		}

		public DockSite RightDockSite
		{
			get { return _rightDockSite; }
			set { _rightDockSite = value; }
		}

		/// <summary>
		/// Name of a bar definition file to load; the stand-in loads none.
		/// </summary>
		public string DefinitionName
		{
			get { return _definitionName; }
			set { _definitionName = value ?? string.Empty; }
		}

		public Form ParentForm
		{
			get { return _parentForm; }
			set { _parentForm = value; }
		}

		public eDotNetBarStyle Style
		{
			get { return _style; }
			set { _style = value; }
		}

		public bool ThemeAware
		{
			get { return _themeAware; }
			set { _themeAware = value; }
		}

		public bool IsDisposed
		{
			get { return _isDisposed; }
		}

		/// <summary>
		/// The bars of the form.
		/// </summary>
		public Bars Bars
		{
			get { return _bars; }
		}
		#endregion

		/// <summary>
		/// The dock site of a side (null for a site not set).
		/// </summary>
		public DockSite GetDockSite(eDockSide side)
		{
			switch (side)
			{
				case eDockSide.Top: return _topDockSite;
				case eDockSide.Bottom: return _bottomDockSite;
				case eDockSide.Left: return _leftDockSite;
				case eDockSide.Right: return _rightDockSite;
				default: return null;
			}
		}

		internal void OnBarAdded(Bar bar)
		{
			DockSite site = GetDockSite(bar.DockSide);
			if (site != null)
			{
				site.Controls.Add(bar);
				site.RecalcLayout();
			}
		}

		internal void OnBarRemoved(Bar bar)
		{
			if (bar.Parent != null)
				bar.Parent.Controls.Remove(bar);
		}

		protected override void Dispose(bool disposing)
		{
			_isDisposed = true;
			base.Dispose(disposing);
		}
	}
}

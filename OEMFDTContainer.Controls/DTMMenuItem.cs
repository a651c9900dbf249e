/*
 * Menu item that carries the helper it was built from, plus the ids the click handler reads back.
 * The helper constructor passes its id fields by ref to the helper's SetIDs. The string
 * constructor serves template entries and separators: it leaves the item disabled and uses appID
 * as both UniqueName and ApplID. UniqueName is fixed at construction, while setting Tag refreshes
 * ApplID and FunctionID.
 */
using System.Windows.Forms;
using System.Resources;

namespace OEMFDTContainer.Controls
{
	internal class DTMMenuItem : MenuItem
	{
		protected DtmAbstractHelper m_tag;
		protected string m_uniqueName;
		protected string m_applID;
		protected string m_functionID;
		protected string m_help;
		protected bool m_set;
		protected bool m_templateSubmenu;

		public DTMMenuItem(string appID, string text, DtmAbstractHelper tag) : base( text ) {
			m_tag = tag;
			m_uniqueName = appID;
			if ( m_tag != null ) {
				m_tag.SetIDs( ref m_applID, ref m_functionID, ref m_help );
			}
		}

		public DTMMenuItem() : base() {
		}

		internal DTMMenuItem(string appID, string text, string help) : base( text ) {
			m_uniqueName = appID;
			m_tag = null;
			m_applID = appID;
			m_help = help;
			Enabled = false;
		}

		internal string UniqueName {
			get { return m_uniqueName; }
		}

		/// <summary>
		/// Hides MenuItem.Tag with a typed property, so code holding a plain MenuItem reference
		/// sees the base Tag. The setter passes a throwaway string for help, leaving Help
		/// unchanged.
		/// </summary>
		public DtmAbstractHelper Tag {
			get { return m_tag; }
			set { m_tag = value;
						if ( m_tag != null ) {
							string x = string.Empty;
							m_tag.SetIDs( ref m_applID, ref m_functionID, ref x );
			}
					}
		}

		public string ApplID {
			get { return m_applID; }
		}

		public string FunctionID {
			get { return m_functionID; }
			set { m_functionID = value; }
		}

		public string Help {
			get { return m_help; }
			set { m_help = value; }
		}

		internal bool AlreadySet {
			set { m_set = value; }
			get { return m_set; }
		}

		internal bool TemplateSubmenu {
			set { m_templateSubmenu = value; }
			get { return m_templateSubmenu; }
		}
	}
}

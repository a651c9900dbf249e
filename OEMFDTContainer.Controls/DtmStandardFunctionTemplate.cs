namespace OEMFDTContainer.Controls
{
	/// <summary>Internal helper class to hold information about Standard Function Templates.</summary>
	internal class DtmStandardFunctionTemplate
	{
		/// <summary>The template identifier.</summary>
		private string m_id;

		/// <summary>The caption for the function template.</summary>
		private string m_caption;

		/// <summary>The help string for this function template.</summary>
		private string m_help;

		/// <summary>Constructor for the standard function template class.</summary>
		/// <param name="id">The identifier for this Standard Function Template.</param>
		/// <param name="caption">This caption for this Standard Function Template.</param>
		/// <param name="help">The help string for this Standard Function Template.</param>
		public DtmStandardFunctionTemplate (string id, string caption, string help)
		{
			// Values are stored exactly as passed, with no checks, so a null or empty id, caption
			// or help is returned unchanged by the properties.
			m_id = id;
			m_caption = caption;
			m_help = help;
		}//------------public DtmStandardFunctionTemplate(string id, string caption, string help)

		/// <summary>Returns the unique identifier for this Standard Function Template.</summary>
		public string Id
		{
			get
			{
				return m_id;
			}
		}

		/// <summary>Returns the caption for this Standard Function Template.</summary>
		public string Caption
		{
			get
			{
				return m_caption;
			}
		}

		/// <summary>Returns the help string for this Standard Function Template.</summary>
		public string Help
		{
			get
			{
				return m_help;
			}
		}
	}
}

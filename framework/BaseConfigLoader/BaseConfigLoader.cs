using System;
using System.IO;
using System.Collections;

namespace Callalor.DDP.BaseConfigLoader {

	/// <summary>
	///     The main class of the engine configuration loading project.
	/// </summary>
	public class BaseConfigLoader{

		/// <summary>
		/// Collects files whose name matches a given wildcard string.
		/// </summary>
		/// <param name="baseDirectory">The directory to start recursive collecting files in.</param>
		/// <param name="wildCard">The file names to search. The wildcard string can contain literal characters such as system dependent path names, 
		///              or a combination of literal and wildcard characters.
		///              ?  Matches any single character. <br/>
		///              *  Matches zero or more characters. <br/></param>
		/// <returns>An alphabetically sorted array of paths to all files matching the given wildcard string.</returns>
		public static string[] FindFiles(string baseDirectory, string wildCard) {			
			// The whole walk is inside one try, so any failure (missing directory, access denied
			// anywhere in the tree, invalid wildcard) returns an empty array rather than a partial
			// list.
			try{
				DirectoryInfo dirTree = new DirectoryInfo(baseDirectory);
				ArrayList results = new ArrayList();
				FindFiles(dirTree, wildCard, results);				
				// Sorting by full path interleaves files from the base directory and its
				// subdirectories alphabetically, so callers never see the depth-first visiting
				// order.
				results.Sort();				
				string[] result = new string[results.Count];
				for (int i =0; i < results.Count; ++i) {
					result[i] = (string) results[i];
				}
				return result;
			}
			catch(Exception) {
				return new string[0];
			}
		}

		/// <summary>
		/// Collects files whose name matches a given wildcard string.
		/// </summary>
		/// <param name="dirInfo">A DirectoryInfo input object containing the base directory.</param>
		/// <param name="wildCard">The file names to search. The wildcard string can contain literal characters such as system dependent path names, 
		///              or a combination of literal and wildcard characters.
		///              ? Matches any single character. <br/>
		///              * Matches zero or more characters. <br/></param>
		/// <param name="results">An IList instance to store the result in.</param>
		private static void FindFiles(DirectoryInfo dirInfo, string wildCard, IList results){			
			// subdirectories
			DirectoryInfo[] dirInfos =  dirInfo.GetDirectories();		
			// Subdirectories are searched before this directory's own files; the later sort makes
			// this order irrelevant to the result.
			foreach (DirectoryInfo childDirInfo in dirInfos) {
				FindFiles(childDirInfo, wildCard, results);
			}

			// files
			FileInfo[] fileInfos = dirInfo.GetFiles(wildCard);
			// GetFiles matches the wildcard in this directory only; recursion covers the rest of
			// the tree.
			foreach (FileInfo fi in fileInfos) {
				results.Add(fi.FullName);
			}
		}

		/// <summary>
		/// Scan the validation error table and build a string typically for a exception message.
		/// </summary>
		public static string BuildXMLValidationExceptionList() {
			// Only the keys are listed and values are ignored. Hashtable order is unspecified, so
			// entry order may vary between runs. Each key gets a leading newline, so keys "a" and
			// "b" give "\na\nb", and an empty table gives an empty string.
			IDictionaryEnumerator enumerator 	   = validationErrors.GetEnumerator();
			string				  msgText 		   = string.Empty;
			while(enumerator.MoveNext()) {
				msgText += "\n" + enumerator.Key; 
			}
			return msgText;
		}

		/// <summary>
		/// Display an exception dialog.
		/// </summary>
		/// <param name="ex">The exception to show, must not be null.</param>
		public static void DoReport(Exception ex) {
			DoReport(ex, string.Empty, string.Empty);
		}

		/// <summary>
		/// Display an exception dialog.
		/// </summary>
		/// <param name="ex">The exception to show, must not be null.</param>
		/// <param name="title">A title for the window, must not be null; use an empty string to select a default title. </param>
		public static void DoReport(Exception ex, string title) {
			DoReport(ex, title, string.Empty);
		}

		/// <summary>
		/// Display an exception dialog.
		/// </summary>
		/// <param name="ex">The exception to show, must not be null.</param>
		/// <param name="title">A title for the window, must not be null; use an empty string to select a default title. </param>
		/// <param name="extra">An additional string to display, must not be null; use an empty string to omit displaying such a string.</param>
		public static void DoReport(Exception ex, string title, string extra) {
			// All three arguments are required, even though empty strings are allowed for title
			// and extra.
			if (ex == null || title == null || extra == null) {
				throw new ArgumentNullException("ex");
			}

			ExceptionDialog dlg = new ExceptionDialog();
			dlg.SetException(ex);
			dlg.SetExtraText(extra);
			// An empty title keeps the default title chosen in the dialog constructor.
			if(string.IsNullOrEmpty(title) == false) {
				dlg.Text = title;
			}
			dlg.ShowDialog();
		}
	
		/// <summary>
		/// If a XML validation error is thrown the error message and exception is manages 
		///	in this hash table to inform the customer about the problem.
		///	Schema validation errors will cause an immediately halt.
		/// </summary>
		protected static Hashtable validationErrors = new Hashtable();
		
	} //class BaseConfigLoader
} // namespace Callalor.DDP.BaseConfigLoader

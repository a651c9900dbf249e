using System;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace OEMFDTContainer.Controls {
    /// <summary>
    /// Class providing some utility functions for handling context-sensitive 
    /// help and message boxes.
    /// </summary>
    public class UtilityManager {
        #region Protected Data
        /// <summary>
        /// Static state shared by every caller in the process; only SetHelpData replaces the help
        /// file and mapper.
        /// </summary>
        protected static IHelpContextMap m_helpMapper;
        protected static string m_helpFile;
        protected static ResourceManager m_stringTable;
        protected static Form m_helpOwner;
        #endregion

        #region Constructors
        static UtilityManager() {
            m_stringTable = null;
            m_helpMapper = null;
            m_helpFile = "";
        }
        #endregion

        #region Public Static Methods
        ///<summary>
        /// Stores the set of parses by which to determin
        /// the help context associated with a given <c>Control</c>. 
        ///</summary>
        ///<param name="helpFile"> The associated help file name.</param>
        ///<param name="helpMap"> The set of IHelpContextMap objects with
        /// which to process the help files.Only required if
        /// showHelp will be called.</param>
        public static void SetHelpData(string helpFile, IHelpContextMap helpMap) {
            m_helpFile = helpFile;
            m_helpMapper = helpMap;
        }

        ///<summary>
        ///Determines if help is available for a given <c>Control</c>.
        ///</summary>
        ///<param name="controlRequiringHelp"> The <c>Control</c> 
        /// which requires help.</param>
        public static bool IsHelpAvailableForControl(Control controlRequiringHelp) {
            if (controlRequiringHelp == null) {
                throw new ArgumentNullException("controlRequiringHelp");
            }
            string helpFile = string.Empty;
            string helpContext = string.Empty;
            // Help is looked up by the control's Name, so renaming a control changes its help
            // entry.
            bool helpAvailable = GetHelpData(controlRequiringHelp.Name, out helpFile, out helpContext);
            return helpAvailable;
        }

        ///<summary>
        ///Displays help information for a candidate help subject ID, 
        ///looked up in the help mapper file.
        ///</summary>
        ///<param name="helpSubjectType">
        /// A candidate help subject's ID.
        ///</param>
        public static void ShowHelp(string helpSubjectType) {
            string helpFile;
            string helpContext;
            // The lookup result is ignored; when nothing is found, empty file and context strings
            // are passed to Help.ShowHelp.
            GetHelpData(helpSubjectType, out helpFile, out helpContext);
            // One hidden owner serves every call: a help window closes with its owner, so it is kept.
            if (m_helpOwner == null) {
                m_helpOwner = new Form();
            }
            Help.ShowHelp(m_helpOwner, helpFile, HelpNavigator.Topic, helpContext);
        }

        ///<summary>
        /// Loads a string from the resources.
        ///</summary>
        ///<param name="resId">String ID to lookup.</param>
        public static string LoadString(string resId) {
            // Created lazily on first use, without any locking. GetString returns null for an
            // unknown ID.
            if (m_stringTable == null) {
                m_stringTable = new ResourceManager("OEMFDTContainer.Controls.Resources.VisualControls", Assembly.GetExecutingAssembly());
            }
            return m_stringTable.GetString(resId);
        }

        ///<summary>
        ///Logs normal entry-point errors and displays a value-added message
        ///box to the user.
        ///</summary>
        ///<param name="except"> The exception to log.</param>
        ///<param name="owner"> The form which owns displayed message box.</param>
        public static void LogEntryPointError(System.Exception except, IWin32Window owner) {
            //Display the error to the user
            ExceptionDialog.Show(except, owner);
        }

        public static void CheckForNullParameter(object param, string paramName) {
            if (param == null) {
                throw new ArgumentNullException(paramName);
            }
        }
        #endregion

        #region Private Methods

        ///<summary>
        ///Perform a lookup on the helpSubjectType in the help mapping
        ///file. This method will return true if it can find an 
        ///entry for the given help subject's ID.
        ///</summary>
        ///<param name="helpSubjectType"> 
        /// A candidate help subjects' ID.
        ///</param>
        ///<param name="helpFile">A string reference to return the value of the help file associated with the helpSubjectType.</param>
        ///<param name="helpContextId">A string reference to return the value of the help context associated with the helpSubjectType.</param>
        private static bool GetHelpData(string helpSubjectType, out string helpFile, out string helpContextId) {
            helpFile = string.Empty;
            helpContextId = string.Empty;
            // Help counts as available only when a mapper is set, the help file exists at call
            // time, and the mapper returns a non-empty context ID. Otherwise both outputs stay
            // empty.
            if (m_helpMapper != null && File.Exists(m_helpFile)) {
                string lookupval = m_helpMapper.GetContextId(helpSubjectType);
                if (lookupval != null && lookupval.Length > 0) {
                    helpFile = m_helpFile;
                    helpContextId = lookupval;
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}

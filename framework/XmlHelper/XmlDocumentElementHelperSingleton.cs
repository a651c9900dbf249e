namespace Callalor.DDP.XmlHelper
{  
    /// <summary>
    /// Class for processing xml elements.
    /// Use this as a singleton.
    /// </summary>
    public class XmlDocumentElementHelperSingleton : XmlDocumentElementHelper, IXmlHelper
    {
        #region Singleton
        /// <summary>
        /// Created on first access to Instance. The private constructor keeps other code from
        /// making further instances.
        /// </summary>
        private static XmlDocumentElementHelperSingleton _instance;

        private XmlDocumentElementHelperSingleton()
        {
        }

        /// <summary>
        /// Returns the one and only instance of this class.
        /// </summary>
        public static IXmlHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new XmlDocumentElementHelperSingleton();
                }
                return _instance;
            }
        }
        #endregion
    }
}

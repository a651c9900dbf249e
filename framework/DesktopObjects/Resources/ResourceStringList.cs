/*
 * Keeps a run-time list of texts next to the inherited ID and description. Count and the indexer
 * read only this list. Add and Clear change it and then call OnResourceItemChanged, which raises
 * ResourceItemChanged and notifies the parent.
 */
using System.Collections.Generic;

namespace Callalor.DDP.DesktopObjects.Resources
{
    /// <summary>
    /// A list of texts filled at run time, e.g. the sub-items of a DynamicSubListAction
    /// (element <c>ResourceStringList</c>; the texts are not written to XML).
    /// </summary>
    public class ResourceStringList : ResourceItem
    {
        #region Members

        private readonly List<string> _strings = new List<string>();

        #endregion

        #region Constructors

        protected internal ResourceStringList()
        {
        }

        #endregion

        #region Properties

        public int Count
        {
            get { return _strings.Count; }
        }

        public string this[int index]
        {
            get { return _strings[index]; }
        }

        #endregion

        #region Methods

        public void Add(string text)
        {
            // A null text is stored as String.Empty, so the indexer never returns null.
            _strings.Add(text ?? string.Empty);
            OnResourceItemChanged();
        }

        public void Clear()
        {
            // Clearing an empty list raises no change.
            if (_strings.Count == 0)
                return;
            _strings.Clear();
            OnResourceItemChanged();
        }

        #endregion

        #region XMLSerializer

        protected internal override bool HasPropertiesToWrite()
        {
            // Answers false even when the list holds texts, so the texts are never written.
            return false;
        }

        protected internal override string GetXmlElement()
        {
            return "ResourceStringList";
        }

        #endregion
    }
}

/*
 * List of option nodes that passes Save, DoLanguageChange and DisposeControl to each element in
 * order. An exception from one element ends the loop, so the remaining elements are skipped.
 */
using System.Collections.Generic;

namespace Callalor.DDP.OptionDialogManager
{
    internal class OptionNodeList : System.Collections.Generic.List<OptionNode>
    {
        #region Methods

        /// <summary>
        /// recursion ;->
        /// </summary>
        public void Save()
        {
            foreach (OptionNode on in this)
            {
                on.Save();
            }
        }


        public void DoLanguageChange()
        {
            foreach (OptionNode on in this)
            {
                on.DoLanguageChange();
            }
        }

        public void DoDispose()
        {
            foreach (OptionNode on in this)
            {
                on.DisposeControl();
            }
        }

        #endregion
    }
}

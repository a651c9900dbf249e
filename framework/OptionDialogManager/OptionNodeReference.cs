using Callalor.DDP.OptionDialogService;

namespace Callalor.DDP.OptionDialogManager
{
    /// <summary>
    /// Summary description for OptionNodeReference.
    /// </summary>
    internal class OptionNodeReference
    {
        // This class is only a container for a reference to a OptionNode

        readonly private IOptionNode _optionNode;

        /// <summary>
        /// Tree nodes keep an instance of this in Tag. The tree view casts Tag back to this type,
        /// and the reference cannot change after construction.
        /// </summary>
        public OptionNodeReference(IOptionNode optionNode)
        {
            _optionNode = optionNode;
        }

        public IOptionNode GetOptionNode()
        {
            return _optionNode;
        }
    }
}

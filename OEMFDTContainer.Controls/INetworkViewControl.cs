using System.Windows.Forms;
using OEMFDTContainer.Runtime;

namespace OEMFDTContainer.Controls
{
	/// <summary>
	/// What a host can do with the device network tree. Node paths are child indexes joined by
	/// PathSeparator, e.g. "0\0\1".
	/// </summary>
	public interface INetworkViewControl
	{
		/// <summary>Adds a DTM under the node, asking the user for its type.</summary>
		void AddDTM(string parentNodePath);
		/// <summary>Adds a DTM of the given type under the node.</summary>
		void AddDTM(DTMDeviceTypeInfo dtmInfo, string parentNodePath);
		void EditTag(string nodePath);
		void RemoveDTM(string nodePath);
		NetworkViewControlEvents Events { get; }
		string PathSeparator { get; }
		/// <summary>The topology node of the selected DTM; null for other nodes.</summary>
		ITopologyNode SelectedNode { get; }
		/// <summary>A copy of the selected node's context menu.</summary>
		ContextMenu SelectedNodeContextMenu { get; }
		string SelectedNodePath { get; }
	}
}

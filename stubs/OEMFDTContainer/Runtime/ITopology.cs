// Stands in for the FDT frame runtime's topology interfaces (OEMFDTContainer.Runtime): which DTM
// sits under which DTM and channel, and the events raised when that changes.
using System.Collections;

namespace OEMFDTContainer.Runtime
{
    public delegate void TopologyNodeAddedEventHandler(object sender, string nodeId, string parentNodeId);
    public delegate void TopologyNodeRemovedEventHandler(object sender, string nodeId, string parentNodeId);
    public delegate void TopologyNodeMovedEventHandler(object sender, string nodeId, string fromNodeId, string fromChannelId, string toNodeId, string toChannelId);

    /// <summary>
    /// The network of a project.
    /// </summary>
    public interface ITopology
    {
        /// <summary>Top-level DTMs and the environment's channels.</summary>
        ITopologyNodeCollection RootNodes { get; }
        ITopologyNodeCollection AllNodes { get; }
        TopologyEvents Events { get; }
        /// <summary>Null when the DTM does not fit there (validate) or is already placed.</summary>
        IDTMTopologyNode AddDTM(string dtmId, string parentDtmId, string channelId, bool validate);
        void MoveDTM(string dtmId, string fromParentId, string toParentId, string toChannelId, bool validate);
        void RemoveDTM(string dtmId, string parentId, bool removeChildren);
        /// <summary>Whether the device type may sit under the DTM (null: the top level).</summary>
        bool ValidateFitDTM(DTMDeviceTypeInfo deviceTypeInfo, string parentDtmId);
        bool ValidateRemoveDTM(string dtmId, string parentId);
    }

    /// <summary>
    /// Events of a topology, raised synchronously by the changes.
    /// </summary>
    public class TopologyEvents
    {
        public event TopologyNodeAddedEventHandler NodeAdded;
        public event TopologyNodeRemovedEventHandler NodeRemoved;
        public event TopologyNodeMovedEventHandler NodeMoved;
        public event ProgressEventHandler Progress;

        internal void RaiseNodeAdded(object sender, string nodeId, string parentNodeId)
        {
            TopologyNodeAddedEventHandler handler = NodeAdded;
            if (handler != null)
                handler(sender, nodeId, parentNodeId);
        }

        internal void RaiseNodeRemoved(object sender, string nodeId, string parentNodeId)
        {
            TopologyNodeRemovedEventHandler handler = NodeRemoved;
            if (handler != null)
                handler(sender, nodeId, parentNodeId);
        }

        internal void RaiseNodeMoved(object sender, string nodeId, string fromNodeId, string fromChannelId, string toNodeId, string toChannelId)
        {
            TopologyNodeMovedEventHandler handler = NodeMoved;
            if (handler != null)
                handler(sender, nodeId, fromNodeId, fromChannelId, toNodeId, toChannelId);
        }
    }

    /// <summary>
    /// A node of the topology.
    /// </summary>
    public interface ITopologyNode
    {
        string NodeID { get; }
        ITopologyNodeCollection ChildNodes { get; }
        ITopologyNodeCollection ParentNodes { get; }
    }

    /// <summary>
    /// Topology nodes by ID.
    /// </summary>
    public interface ITopologyNodeCollection : IEnumerable
    {
        int Count();
        /// <summary>Throws when there is no node with this ID.</summary>
        ITopologyNode this[string nodeId] { get; }
    }

    /// <summary>
    /// A DTM in the topology.
    /// </summary>
    public interface IDTMTopologyNode : ITopologyNode
    {
        /// <summary>The channel of the parent DTM this DTM sits on.</summary>
        string GetCommChannelID(string parentDtmId);
    }

    /// <summary>
    /// A communication channel in the topology (the environment's channels).
    /// </summary>
    public interface ICommChannelNode : ITopologyNode
    {
        BusProtocolInfo[] SupportedProtocols { get; }
    }
}

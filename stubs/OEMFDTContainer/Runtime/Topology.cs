// Stands in for the FDT frame runtime's topology (OEMFDTContainer.Runtime): DTMs placed under the
// channels of their parent DTMs, fitted by the protocols the child requires and the channel
// supports. Top-level DTMs need no protocol, or use one of the environment's channels.
using System;
using System.Collections;
using System.Collections.Generic;

namespace OEMFDTContainer.Runtime
{
    /// <summary>
    /// Topology nodes by ID, in the order they were added.
    /// </summary>
    internal class TopologyNodeCollection : ITopologyNodeCollection
    {
        private readonly List<ITopologyNode> m_nodes = new List<ITopologyNode>();

        public int Count()
        {
            return m_nodes.Count;
        }

        public ITopologyNode this[string nodeId]
        {
            get
            {
                ITopologyNode node = Find(nodeId);
                if (node == null)
                    throw new KeyNotFoundException("No topology node " + nodeId);
                return node;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<ITopologyNode>(m_nodes).GetEnumerator();
        }

        internal ITopologyNode Find(string nodeId)
        {
            foreach (ITopologyNode node in m_nodes)
                if (node.NodeID == nodeId)
                    return node;
            return null;
        }

        internal void Add(ITopologyNode node)
        {
            m_nodes.Add(node);
        }

        internal void Remove(ITopologyNode node)
        {
            m_nodes.Remove(node);
        }
    }

    /// <summary>
    /// A DTM in the topology, with the channel it uses on each parent.
    /// </summary>
    internal class DTMTopologyNode : IDTMTopologyNode
    {
        private readonly TopologyNodeCollection m_children = new TopologyNodeCollection();
        private readonly TopologyNodeCollection m_parents = new TopologyNodeCollection();
        private readonly Dictionary<string, string> m_channelOfParent = new Dictionary<string, string>();

        internal DTMTopologyNode(string nodeId, bool isChannel, BusProtocolInfo[] supportedProtocols)
        {
            NodeID = nodeId;
            IsChannel = isChannel;
            SupportedProtocols = supportedProtocols;
        }

        public string NodeID { get; private set; }
        public BusProtocolInfo[] SupportedProtocols { get; private set; }
        /// <summary>True for a channel of the environment, false for a DTM.</summary>
        internal bool IsChannel { get; private set; }

        public ITopologyNodeCollection ChildNodes
        {
            get { return m_children; }
        }

        public ITopologyNodeCollection ParentNodes
        {
            get { return m_parents; }
        }

        internal TopologyNodeCollection Children
        {
            get { return m_children; }
        }

        internal TopologyNodeCollection Parents
        {
            get { return m_parents; }
        }

        public string GetCommChannelID(string parentDtmId)
        {
            string channelId;
            return parentDtmId != null && m_channelOfParent.TryGetValue(parentDtmId, out channelId) ? channelId : null;
        }

        internal void SetCommChannelID(string parentId, string channelId)
        {
            m_channelOfParent[parentId] = channelId;
        }
    }

    /// <summary>
    /// Environment channel nodes are ICommChannelNodes only; DTM nodes are IDTMTopologyNodes only.
    /// </summary>
    internal class EnvironmentChannelNode : ICommChannelNode
    {
        internal readonly DTMTopologyNode Node;

        internal EnvironmentChannelNode(DTMTopologyNode node)
        {
            Node = node;
        }

        public string NodeID { get { return Node.NodeID; } }
        public ITopologyNodeCollection ChildNodes { get { return Node.ChildNodes; } }
        public ITopologyNodeCollection ParentNodes { get { return Node.ParentNodes; } }
        public BusProtocolInfo[] SupportedProtocols { get { return Node.SupportedProtocols; } }
    }

    /// <summary>
    /// The topology of a stand-in project.
    /// </summary>
    internal class Topology : ITopology
    {
        private readonly FrameProject m_project;
        private readonly TopologyNodeCollection m_rootNodes = new TopologyNodeCollection();
        private readonly TopologyNodeCollection m_allNodes = new TopologyNodeCollection();
        private readonly Dictionary<string, DTMTopologyNode> m_nodes = new Dictionary<string, DTMTopologyNode>();
        private readonly List<DTMTopologyNode> m_environmentChannels = new List<DTMTopologyNode>();
        private readonly TopologyEvents m_events = new TopologyEvents();

        internal Topology(FrameProject project, EnvironmentCommChannels environmentChannels)
        {
            m_project = project;
            if (environmentChannels != null)
            {
                foreach (KeyValuePair<string, BusProtocolInfo[]> channel in environmentChannels.Channels)
                {
                    DTMTopologyNode node = new DTMTopologyNode(channel.Key, true, channel.Value);
                    m_environmentChannels.Add(node);
                    m_nodes.Add(node.NodeID, node);
                    m_rootNodes.Add(new EnvironmentChannelNode(node));
                }
            }
        }

        public ITopologyNodeCollection RootNodes
        {
            get { return m_rootNodes; }
        }

        public ITopologyNodeCollection AllNodes
        {
            get { return m_allNodes; }
        }

        public TopologyEvents Events
        {
            get { return m_events; }
        }

        public IDTMTopologyNode AddDTM(string dtmId, string parentDtmId, string channelId, bool validate)
        {
            IDTMListItem item = m_project.DTMList[dtmId];
            if (item == null || m_allNodes.Find(dtmId) != null)
                return null;
            DTMTopologyNode parent;
            if (!FindPlace(item.DTMDeviceTypeInfo, parentDtmId, ref channelId, out parent) && validate)
                return null;

            DTMTopologyNode node = new DTMTopologyNode(dtmId, false, item.DTMDeviceTypeInfo.SupportedProtocols);
            m_nodes.Add(dtmId, node);
            m_allNodes.Add(node);
            Attach(node, parent, channelId);
            m_events.RaiseNodeAdded(this, dtmId, parentDtmId);
            return node;
        }

        public void MoveDTM(string dtmId, string fromParentId, string toParentId, string toChannelId, bool validate)
        {
            DTMTopologyNode node = GetDTMNode(dtmId);
            IDTMListItem item = m_project.DTMList[dtmId];
            DTMTopologyNode newParent;
            if (!FindPlace(item.DTMDeviceTypeInfo, toParentId, ref toChannelId, out newParent) && validate)
                throw new InvalidOperationException(item.DTMDeviceTypeInfo.Name + " does not fit there.");
            if (newParent != null && (newParent == node || IsBelow(newParent, node)))
                throw new InvalidOperationException("A DTM cannot be moved below itself.");

            DTMTopologyNode oldParent = GetParent(node, fromParentId);
            string fromChannelId = node.GetCommChannelID(fromParentId);
            Detach(node, oldParent);
            Attach(node, newParent, toChannelId);
            m_events.RaiseNodeMoved(this, dtmId, fromParentId, fromChannelId, toParentId, toChannelId);
        }

        public void RemoveDTM(string dtmId, string parentId, bool removeChildren)
        {
            DTMTopologyNode node = GetDTMNode(dtmId);
            if (removeChildren)
            {
                foreach (ITopologyNode child in node.ChildNodes)
                    RemoveDTM(child.NodeID, dtmId, true);
            }
            Detach(node, GetParent(node, parentId));
            if (node.Parents.Count() == 0 && !IsRoot(node))
            {
                m_allNodes.Remove(node);
                m_nodes.Remove(dtmId);
            }
            m_events.RaiseNodeRemoved(this, dtmId, parentId);
        }

        public bool ValidateFitDTM(DTMDeviceTypeInfo deviceTypeInfo, string parentDtmId)
        {
            string channelId = null;
            DTMTopologyNode parent;
            return FindPlace(deviceTypeInfo, parentDtmId, ref channelId, out parent);
        }

        public bool ValidateRemoveDTM(string dtmId, string parentId)
        {
            DTMTopologyNode node;
            return m_nodes.TryGetValue(dtmId, out node) && !node.IsChannel && (parentId == null || node.Parents.Find(parentId) != null);
        }

        #region Rules
        /// <summary>
        /// Whether a DTM of this type fits under the parent DTM (null: the top level), and where:
        /// the parent node and, when none is given, the first channel supporting a required
        /// protocol. A top-level DTM may require a protocol that one of the environment's channels
        /// supports; it stays a top-level DTM (a root node) using that channel.
        /// </summary>
        internal bool FindPlace(DTMDeviceTypeInfo deviceTypeInfo, string parentDtmId, ref string channelId, out DTMTopologyNode parent)
        {
            BusProtocolInfo[] required = deviceTypeInfo.RequiredProtocols;
            parent = null;
            if (parentDtmId == null)
            {
                if (required.Length == 0)
                    return true;
                foreach (DTMTopologyNode channel in m_environmentChannels)
                {
                    if (Intersects(required, channel.SupportedProtocols))
                    {
                        channelId = channel.NodeID;
                        return true;
                    }
                }
                return false;
            }

            if (!m_nodes.TryGetValue(parentDtmId, out parent))
                return false;
            IDTMListItem parentItem = m_project.DTMList[parentDtmId];
            if (parentItem == null || required.Length == 0)
                return false;
            DTMCatalogData.ChannelDefinition[] channels = parentItem.DTMDeviceTypeInfo.CatalogEntry.Channels;
            foreach (DTMCatalogData.ChannelDefinition channel in channels)
            {
                BusProtocolInfo[] supported = BusProtocolInfo.FromCatalog(channel.SupportedProtocols);
                if ((channelId == null || channelId == channel.ChannelID) && Intersects(required, supported))
                {
                    if (channelId == null)
                        channelId = channel.ChannelID;
                    return true;
                }
            }
            return false;
        }

        internal static bool Intersects(BusProtocolInfo[] required, BusProtocolInfo[] supported)
        {
            foreach (BusProtocolInfo protocol in required)
                if (Array.IndexOf(supported, protocol) >= 0)
                    return true;
            return false;
        }
        #endregion

        #region Helpers
        private DTMTopologyNode GetDTMNode(string dtmId)
        {
            DTMTopologyNode node;
            if (!m_nodes.TryGetValue(dtmId, out node) || node.IsChannel)
                throw new KeyNotFoundException("No DTM " + dtmId + " in the topology");
            return node;
        }

        /// <summary>
        /// The parent DTM by ID; null for the top level.
        /// </summary>
        private DTMTopologyNode GetParent(DTMTopologyNode node, string parentId)
        {
            return parentId != null ? GetDTMNode(parentId) : null;
        }

        private bool IsRoot(DTMTopologyNode node)
        {
            return m_rootNodes.Find(node.NodeID) != null;
        }

        private bool IsBelow(DTMTopologyNode node, DTMTopologyNode ancestor)
        {
            foreach (ITopologyNode parent in node.Parents)
            {
                DTMTopologyNode parentNode = m_nodes[parent.NodeID];
                if (parentNode == ancestor || IsBelow(parentNode, ancestor))
                    return true;
            }
            return false;
        }

        private void Attach(DTMTopologyNode node, DTMTopologyNode parent, string channelId)
        {
            if (parent == null)
            {
                m_rootNodes.Add(node);
            }
            else
            {
                node.Parents.Add(parent);
                node.SetCommChannelID(parent.NodeID, channelId);
                parent.Children.Add(node);
            }
        }

        private void Detach(DTMTopologyNode node, DTMTopologyNode parent)
        {
            if (parent == null)
            {
                m_rootNodes.Remove(node);
            }
            else
            {
                node.Parents.Remove(parent);
                parent.Children.Remove(node);
            }
        }

        /// <summary>
        /// For saving: each DTM with its parent DTM (null on the top level) and channel.
        /// </summary>
        internal List<string[]> GetPlacements()
        {
            List<string[]> placements = new List<string[]>();
            foreach (ITopologyNode node in m_allNodes)
            {
                DTMTopologyNode dtmNode = (DTMTopologyNode)node;
                string parentId = null;
                string channelId = null;
                foreach (ITopologyNode parent in dtmNode.Parents)
                {
                    channelId = dtmNode.GetCommChannelID(parent.NodeID);
                    parentId = parent.NodeID;
                }
                placements.Add(new string[] { node.NodeID, parentId, channelId });
            }
            return placements;
        }
        #endregion
    }
}

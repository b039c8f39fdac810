using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SharedObjects;
using SharedObjects.GUI;
using SharedObjects.Misc;
using static SharedObjects.Misc.XmlClass;
using UserInterface.GUI.Objects;

namespace UserInterface.GUI.OBD
{
    /// <summary>
    /// This class is an abstract user control that is used for maintaining the data
    /// received from on-board diagnostics application
    /// </summary>
    public class AbstractUserControl : UserControl, IDataEventCallback
    {
        #region Protected Members

        /// <summary>
        /// Internal interface to the application tree object
        /// </summary>
        protected SharedObjects.GUI.IApplicationTree applicationTree { get; private set; }

        /// <summary>
        /// This is the node that owns this object
        /// </summary>
        protected PanelTreeNode owningNode { get; private set; }

        /// <summary>
        /// Internal interface to the logging class
        /// </summary>
        protected ILogging iLogging { get; set; }

        /// <summary>
        /// The vehicle to which we're connected
        /// </summary>
        protected vehicle vehicle { get; private set; }

        /// <summary>
        /// SortedDictionary containing the ECU data
        /// </summary>
        protected SortedDictionary<uint, PanelTreeNode> ecuData { get; private set; }

        #endregion

        #region Ctors

        /// <summary>
        /// Default ctor
        /// </summary>
        protected AbstractUserControl()
        {
            // Both constructors create the dictionary, so ecuData is never null. Tree order
            // follows arrival order, not address order.
            this.ecuData = new SortedDictionary<uint, PanelTreeNode>();
            // This constructor leaves the tree, vehicle and logging unset. getDataPanelByAddress
            // reads applicationTree, and unit naming reads vehicle.ecus.
            this.iLogging = null;
            this.vehicle = null;
            this.applicationTree = null;
        }

        /// <summary>
        /// Parameterized ctor
        /// Sets all the member variables
        /// </summary>
        protected AbstractUserControl(ILogging iLogging,
                                      vehicle vehicle,
                                      SharedObjects.GUI.IApplicationTree applicationTree)
        {
            this.ecuData = new SortedDictionary<uint, PanelTreeNode>();
            this.iLogging = iLogging;
            this.vehicle = vehicle;
            this.applicationTree = applicationTree;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the owning node of this object
        /// </summary>
        public void setOwningNode(PanelTreeNode owningNode)
        {
            // This must be set before the first new address arrives, because every unit node is
            // added under the owning node.
            this.owningNode = owningNode;
        }

        /// <summary>
        /// Virtual function to handle the get data event
        /// </summary>
        public virtual void getDataEvent()
        {
            // Derived controls must override this, because the base version always throws.
            throw new NotImplementedException("Override this function!");
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Sets the application tree for the interface
        /// </summary>
        protected void setApplicationTree(SharedObjects.GUI.IApplicationTree applicationTree)
        {
            // This must be set before getDataPanelByAddress runs, since its first step reads
            // InvokeRequired on the tree.
            this.applicationTree = applicationTree;
        }

        /// <summary>
        /// Gets the EcuDataPanel associated with the sourceAddress or creates a new one
        /// and associates it, and returns that object
        /// </summary>
        protected EcuDataPanel getDataPanelByAddress(uint sourceAddress, int frameNumber)
        {
            EcuDataPanel dataPanel = null;

            // Check if we need to invoke the function
            if (applicationTree.InvokeRequired)
            {
                // Invoke blocks until the interface thread runs this same method again, where
                // InvokeRequired is false and the tree is changed there. If the control is
                // disposed or the call fails, dataPanel stays null.
                try
                {
                    // Because we are modifying UI elements, only let the owning thread handle this
                    dataPanel = (EcuDataPanel)applicationTree.Invoke(
                       new getDataPanelByAddressFunc(getDataPanelByAddress),
                       new object[] { sourceAddress, frameNumber });
                }
                catch (ThreadAbortException)
                {
                    // Rethrow ThreadAbortException
                    throw;
                }
                catch (TargetParameterCountException exception)
                {
                    // After the message the method falls through and returns a null panel.
                    MessageBox.Show("Exception: " + exception.Message + "\r\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                catch (ObjectDisposedException)
                {
                    // Control fields have been deallocateed, just ignore this event
                }
            }
            else
            {
                // We own the object, so we can modify it
                if (ecuData.ContainsKey(sourceAddress) == false)
                {
                    // Determine the ECU name
                    string ecuName = this.getEcuName(sourceAddress);

                    //We don't currently have this address recorded in the dictionary, so add it
                    dataPanel = new EcuDataPanel(iLogging, applicationTree, ecuName, this);
                    // Anchoring all four sides lets the panel resize with the area that shows it.
                    dataPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                    // The unit's tree layout is decided by the first reply from an address. Later
                    // replies only look up panels or add frame children.
                    PanelTreeNode ecuNode;
                    // A frame number of -1 means a single-frame reply, or a multi-frame reply
                    // already merged. The panel then sits directly on the unit node. Any other
                    // value makes the unit node a placeholder, with one child node per frame.
                    if (frameNumber == -1)
                    {
                        ecuNode = new PanelTreeNode(ecuName,
                                                    "application_form_magnify.png",
                                                    "application_form_magnify.png",
                                                    dataPanel);
                    }
                    else
                    {
                        // The unit node holds an EmptyControl rather than an EcuDataPanel, so only
                        // its frame children carry data panels.
                        EmptyControl mergedControl = new EmptyControl();

                        // Add the ECU node
                        ecuNode = new PanelTreeNode(ecuName,
                                                    "application_cascade.png",
                                                    "application_cascade.png",
                                                    mergedControl);

                        // Add the ECU data node
                        PanelTreeNode dataNode = new PanelTreeNode("Frame #" + frameNumber,
                                                                   "application_form_magnify.png",
                                                                   "application_form_magnify.png",
                                                                   dataPanel,
                                                                   frameNumber);

                        // Add this node as a child of the ECU node
                        ecuNode.Nodes.Add(dataNode);

                        // Expand the node
                        ecuNode.Expand();
                    }

                    // Add this node to the main node
                    this.owningNode.Nodes.Add(ecuNode);

                    // Expand the owning node
                    this.owningNode.Expand();

                    // Map this address and owning node to the dictionary
                    this.ecuData.Add(sourceAddress, ecuNode);
                }
                else
                {
                    // The data dictionary has an entry for this ECU, let's check the packets

                    // Check if the frame number was none: Standard single frame OBD response
                    //                                  : Or a multi frame that's been merged
                    if (frameNumber == -1 && ecuData[sourceAddress].userControl is EcuDataPanel)
                    {
                        // Yep, just set it to the data panel
                        dataPanel = (EcuDataPanel)ecuData[sourceAddress].userControl;
                    }
                    else
                    {
                        // Set the data panel here to null
                        dataPanel = null;

                        // The frame number wasn't none, check if in our existing contained control objects we have
                        // our control object
                        foreach (PanelTreeNode node in ecuData[sourceAddress].Nodes)
                        {
                            // Check the frame number
                            if (node.frameNumber == frameNumber)
                            {
                                // Yep, this is the one
                                dataPanel = (EcuDataPanel)node.userControl;
                            }
                        }

                        // Check if the data panel wasn't found
                        if (dataPanel == null)
                        {
                            // Determine the ecu name
                            string ecuName = this.getEcuName(sourceAddress);

                            // Something seriously wrong, create a new EcuDataPanel and place it under
                            // the ecu tree
                            dataPanel = new EcuDataPanel(iLogging, applicationTree, ecuName, this);
                            // New frame panels are anchored the same way as unit panels, so all
                            // panels resize alike.
                            dataPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                            // Add the ECU data node
                            PanelTreeNode dataNode = new PanelTreeNode("Frame #" + frameNumber,
                                                                       "application_form_magnify.png",
                                                                       "application_form_magnify.png",
                                                                       dataPanel,
                                                                       frameNumber);

                            // Add this node as a child of the ECU node
                            ecuData[sourceAddress].Nodes.Add(dataNode);

                            // Expand the node
                            ecuData[sourceAddress].Expand();
                        }
                    }
                }
            }

            // Null is returned only when marshalling to the interface thread failed, so callers on
            // worker threads must handle a null panel.
            return dataPanel;
        }

        /// <summary>
        /// Gets the ECU name, based on the source address
        /// </summary>
        private string getEcuName(uint sourceAddress)
        {
            string ecuName = null;

            // Determine the mask for this address
            uint mask;
            // Addresses 0x100 to 0x7FF are compared on their lowest three bits only. For example,
            // 0x7E9 & 0x7 = 1, which matches an id of "7E1". Any other address compares on its low
            // byte, so 0x18DAF110 & 0xFF = 0x10 matches an id of "10".
            if (sourceAddress >= 0x100 && sourceAddress < 0x800)
            {
                // 11-bit identifier: compare only the lowest three bits
                mask = 0x7;
            }
            else
            {
                mask = 0xFF;
            }

            // Search the ECU list for a matching ECU
            foreach (vehicle.ecuData ecu in this.vehicle.ecus)
            {
                // Check if this one matches the physical address we're attempting to register
                uint idCheck = Utils.hexParse(ecu.id);

                // Check if we have a search result
                if ((idCheck & mask) == (sourceAddress & mask))
                {
                    // We found a match, stop the search
                    ecuName = ecu.name;
                    // When several units share the masked bits, the first one in vehicle.ecus
                    // wins.
                    break;
                }
            }

            // Check if we found a name
            if (ecuName == null)
            {
                // If we didn't find a name, build one with the physical address that we do have
                ecuName = "ECU 0x" + sourceAddress.ToString("x2");
            }

            // Without a match the name comes from the address in lowercase hex, at least two
            // digits. For example, 0x7E8 gives "ECU 0x7e8" and 0x5 gives "ECU 0x05".
            return ecuName;
        }

        /// <summary>
        /// Delegate that is used to perform a data read
        /// </summary>
        delegate EcuDataPanel getDataPanelByAddressFunc(uint sourceAddress, int frameNumber);

        #endregion
    }
}

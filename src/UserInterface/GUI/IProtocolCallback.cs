/*
 * Callback contract for closing a protocol's connection panel tab and its tree node.
 */
using SharedObjects.Protocol;
using UserInterface.GUI.Objects;

namespace UserInterface.GUI
{
    public interface IProtocolCallback
    {
        void closeTab(ConnectionPanel panel, Protocols protocol, PanelTreeNode protocolNode);
    }
}

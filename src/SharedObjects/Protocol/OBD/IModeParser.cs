/*
 * Contract for an OBD mode handler that accepts raw payloads with source address and detected
 * protocol, tracks registered panels, and exposes its PID parser.
 */
using static SharedObjects.Misc.XmlClass.pidgroup;
using System.Collections.Generic;

namespace SharedObjects.Protocol.OBD
{
    public interface IModeParser
    {
        void close();
        void configureModePidDictionary();
        IPidParser pidParser
        {
            get;
        }
        void receiveMessageData(byte[] payload, uint srcAddress, uint detectedProtocol);
        void registerPanel(IDataPanel panel);
        void setPendingRequests(IList<Misc.IRequestData> pendingModeRequests);
        void unregisterPanel(IDataPanel panel);
    }
}

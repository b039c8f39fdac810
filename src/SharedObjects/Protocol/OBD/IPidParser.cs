/*
 * Contract for decoding one PID's payload, described by a pidlist entry, mode and frame number,
 * with OBD panels, data presentations and a gauge presentation attached to it.
 */
using SharedObjects.GUI;
using SharedObjects.Misc;
using static SharedObjects.Misc.XmlClass.pidgroup;

namespace SharedObjects.Protocol.OBD
{
    public interface IPidParser
    {
        void addDataPresentation(IDataPresentation iDataPresentation);
        void addPidReceiver(IObdDataPanel obdDataPanel);
        bool parsePid(pidlist pidItem, byte mode, byte frame, byte[] pidPayload, uint srcAddress);
        void removeUi(IDataPresentation iDataPresentation);
        void setGaugePresentation(IGaugePresentation iGaugePresentation);
    }
}

/*
 * Contract for an SSM response parser that takes mode, payload and the matching request, and
 * accepts SSM panels, data presentations and a gauge presentation.
 */
using SharedObjects.GUI.SSM;
using SharedObjects.Misc;

namespace SharedObjects.Protocol.OBD.SSM
{
    public interface ISsmParser
    {
        void addDataPresentation(IDataPresentation iDataPresentation);
        void addSsmPanel(ISsmPanel ssmPanel);
        bool parse(uint mode, byte[] payload, IRequestData requestData, ref bool popNext, uint srcAddress, uint detectedProtocol);
        void setGaugePresentation(IGaugePresentation iGaugePresentation);
    }
}

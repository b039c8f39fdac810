/*
 * Wraps an opened device so callers omit DeviceID: Gl_PassThruOpen sets DeviceID,
 * Gl_PassThruConnect returns a channel ID through channelID, and version text comes back as
 * strings instead of byte buffers.
 */
namespace SharedObjects.Api
{
	public interface IPassThruDevice
	{
		int DeviceID { get; }
		string lastError { get; }
		string name { get; }
		IPassThru passThruInterface { get; }
		bool disconnectBug();
		PassThruConstants.resultCode Gl_PassThruClose();
		PassThruConstants.resultCode Gl_PassThruOpen();
		PassThruConstants.resultCode Gl_PassThruConnect(int ProtocolID, uint Flags, uint Baudrate, out int channelID);
		PassThruConstants.resultCode Gl_PassThruReadVersion(out string ApiVersion, out string DllVersion, out string FirmwareVersion);
		PassThruConstants.resultCode Gl_PassThruSetProgrammingVoltage(int Pin, int Voltage);
	}
}

/*
 * Managed form of a pass-thru message with the same fields as PASSTHRU_MSG; toStruct writes them
 * into a native struct.
 */
namespace SharedObjects.Api
{
	public interface IPassThruMsg
	{
		unsafe void toStruct(PASSTHRU_MSG* pMsg);
		byte[] Data { get; set; }
		int DataSize { get; set; }
		int ExtraDataIndex { get; set; }
		bool isSentData { get; }
		int ProtocolID { get; set; }
		int RxStatus { get; set; }
		int Timestamp { get; set; }
		int TxFlags { get; set; }
	}
}

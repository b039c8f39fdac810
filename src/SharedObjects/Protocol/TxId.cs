namespace SharedObjects.Protocol
{
	/// <summary>
	/// Functional (broadcast) request identifiers of OBD on CAN: every emission-related ECU
	/// listens on them.
	/// </summary>
	public enum TxId : uint
	{
		OBD_CAN_11_FUNCTIONAL = 0x7DF,
		OBD_CAN_29_FUNCTIONAL = 0x18DB33F1
	}
}

/*
 * Native-layout structs for the pass-thru interface: message, counted byte buffer and parameter
 * list.
 */
using System.Runtime.InteropServices;

/// <summary>
/// Sequential layout keeps declared field order; six 4-byte ints plus the 4128-byte buffer make
/// 4152 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public unsafe struct PASSTHRU_MSG
{
	public int ProtocolID;
	public int RxStatus;
	public int TxFlags;
	public int Timestamp;
	public int DataSize;
	public int ExtraDataIndex;
	/// <summary>
	/// DataSize says how many bytes are used.
	/// </summary>
	public fixed byte Data[SharedObjects.Api.PassThruConstants.MAX_DATA_SIZE];
}

[StructLayout(LayoutKind.Sequential)]
public unsafe struct SBYTE_ARRAY
{
	public int bytes;
	public byte* data;
}

public unsafe struct SCONFIG
{
	public uint Parameter;
	public uint Value;
}

public unsafe struct SCONFIG_LIST
{
	public uint NumOfParams;
	public SCONFIG* ConfigPtr;
}

/*
 * One queued request: the message, an optional destination (null when absent), mode, divisor, PID,
 * received bytes and timestamps.
 */
using static SharedObjects.Misc.XmlClass;
using System.Collections.Generic;

namespace SharedObjects.Misc {
	public interface IRequestData {
		uint? destinationAddress { get; }
		long timestamp { get; set; }
		int part { get; set; }
		byte actualMode { get; }
		int divisor { get; }
		IList<byte> rxData { get; }
		SharedObjects.Protocol.TxMsg message { get; }
		pidgroup.pidlist pid { get; }
		long txTimestamp { get; set; }
	}
}

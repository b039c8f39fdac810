/*
 * Settings of one filter: its id, type, mask, pattern, flow, protocol and flags.
 */
namespace SharedObjects.Protocol
{
	public interface IFilterItem
	{
		int datasize { get; }
		int filterId { get; }
		uint filterType { get; }
		uint flow { get; }
		uint mask { get; }
		uint pattern { get; }
		Protocols protocol { get; }
		uint txFlags { get; }
	}
}

/*
 * Contract for storing request data, counting open requests and finding the stored request that
 * matches a reply's address, mode and payload.
 */
using SharedObjects.Misc;

namespace Protocol.OBD {
  public interface IRequestMatcher {
    int openRequests { get; }
    bool addRequestData(IRequestData requestData);
    IRequestData getMatchingRequest(uint? destinationAddress, byte mode,
      byte[] payload);
    bool hasListedAddress(uint address);
  }
}

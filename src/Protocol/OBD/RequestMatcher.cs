/*
 * Tracks at most one outstanding request per destination address and pairs incoming responses with
 * it. addRequestData stores or replaces the request for an address, with 0 standing for none, and
 * hasListedAddress reports whether one is still pending, dropping it after 2000.
 * getMatchingRequest hands the request back for a response and removes it unless it is the
 * address-0 entry, which also serves any response that has no entry of its own. All three lock the
 * same dictionary.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SharedObjects;
using SharedObjects.Misc;

namespace Protocol.OBD
{
  public class RequestMatcher : IRequestMatcher
  {
    private readonly IDictionary<uint, IRequestData> requestDataList = new Dictionary<uint, IRequestData>();
    private readonly ILogging iLogging;
    
    public int openRequests
    {
      get
      {
        return requestDataList.Count;
      }
    }

    public RequestMatcher(ILogging iLogging)
    {
      this.iLogging = iLogging;
    }
    
    public bool addRequestData(IRequestData requestData)
    {
      bool success = false;
      
      if (requestData != null)
      {
        long timestamp = DateTime.Now.Ticks / Utils.TICKS_PER_MILLISECOND;
        
        // Use Synchronised lock:
        lock(requestDataList)
        {
          requestData.timestamp = timestamp;
          
          uint destinationAddress = 0;
          if (requestData.destinationAddress != null)
          {
            destinationAddress = (uint)requestData.destinationAddress;
          }
          
          // A newer request for the same address replaces the older one, which can then no longer
          // be matched.
          if (requestDataList.ContainsKey(destinationAddress))
          {
            requestDataList.Remove(destinationAddress);
          }

          requestDataList.Add(destinationAddress, requestData);
          success = true;
        }
      }
      
      return success;
    }
    
    public bool hasListedAddress(uint address)
    {
      bool foundAddress = false;
      
      // Use Synchronised lock:
      lock(requestDataList)
      {
        foundAddress = requestDataList.ContainsKey(address);
        if (foundAddress)
        {
          IRequestData requestData = requestDataList[address];
          
          // Age is measured from txTimestamp rather than the timestamp set on adding, converted
          // with Utils.TICKS_PER_MILLISECOND.
          long diff = (DateTime.Now.Ticks - requestData.txTimestamp) / Utils.TICKS_PER_MILLISECOND;
          if (diff > 2000)
          {
            // Timeout request and match with next item if available..
            requestDataList.Remove(address);
            foundAddress = false;
          }
        }
      }
      
      return foundAddress;
    }

    public IRequestData getMatchingRequest(uint? destinationAddress, byte mode, byte[] payload)
    {
      IRequestData requestData = null;
      int expectedPid = 0; // not currently used
      
      uint arbId = (uint)(destinationAddress.HasValue ? destinationAddress.Value : 0);
      
      // Use Synchronised lock:
      lock(requestDataList)
      {
        if (requestDataList.Count > 0)
        {
          if (requestDataList.ContainsKey(arbId))
          {
            requestData = requestDataList[arbId];
            
            if (arbId != 0x00)
            {
              requestDataList.Remove(arbId);
            }
          }
          else if (requestDataList.ContainsKey(0x00))
          {
            requestData = requestDataList[0x00];
          }
        }
      }
      
      // Unmatched payloads are logged as lower-case hex bytes separated by spaces, such as 41 0c
      // 1a f8, and expectedPid is always reported as 0.
      if (requestData == null)
      {
        string data = string.Empty;
        
        if (payload != null)
        {
          foreach (byte b in payload)
          {
            if (!string.IsNullOrEmpty(data))
            {
              data += " ";
            }
            data += b.ToString("x2");
          }
        }
        
        iLogging.appendText("No matching request for mode_int=0x" + mode.ToString("x2") + ", expectedPid=0x" + expectedPid.ToString("x2") + ", data=[" + data + "]\r\n");
      }
      
      return requestData;
    }
  }
}

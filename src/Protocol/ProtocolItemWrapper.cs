/*
 * Bundles a protocol definition with its comm speed and address data into one object; the three
 * values are set only by the constructor and are read-only to other classes.
 */
using static SharedObjects.Misc.XmlClass;
using SharedObjects.Protocol;

namespace Protocol
{
  public class ProtocolItemWrapper
  {
    public Protocols protocol
    {
      get;
      private set;
    }
    
    public Protocols.AddressData addressData
    {
      get;
      private set;
    }
    
    public commspeed commspeed
    {
      get;
      private set;
    }

    public ProtocolItemWrapper(Protocols protocol, commspeed commspeed, Protocols.AddressData addressData)
    {
      this.protocol = protocol;
      this.addressData = addressData;
      this.commspeed = commspeed;
    }
  }
}

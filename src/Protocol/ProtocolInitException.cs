/*
 * Defines a serializable exception that adds no members of its own, with the standard Exception
 * constructor set for a message and an inner cause.
 */
using SharedObjects;
using System;

namespace Protocol
{
    [Serializable]
    public class ProtocolInitException : Exception
    {
        public ProtocolInitException() { }
        public ProtocolInitException(string msg) : base(msg) { }
        public ProtocolInitException(string msg, Exception cause) : base(msg, cause) 
        {        
        }
        /// <summary>
        /// The runtime serializer calls this constructor to rebuild the exception from stored data.
        /// </summary>
        protected ProtocolInitException(System.Runtime.Serialization.SerializationInfo serializationInfo, System.Runtime.Serialization.StreamingContext streamingContext) : base(serializationInfo, streamingContext) { }
    }
}

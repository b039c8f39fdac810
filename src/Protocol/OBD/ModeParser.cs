/*
 * Decodes reply payloads that a protocol handler delivers to receiveMessageData; the object
 * registers itself with that handler on construction and unregisters in close. Each payload is
 * first matched to a pending request through the request matcher and then routed by its first
 * byte, the mode. PID replies are resolved against a mode/PID table built from the data source and
 * handed to the PID parser. Negative replies become a readable explanation that is logged and may
 * be shown in a message box. Every other reply, and every reply while probePids is set, is offered
 * to each registered data panel. The table is a snapshot, so configureModePidDictionary must be
 * called again after the data source's restricted PID groups change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using SharedObjects;
using SharedObjects.DataMgmt;
using SharedObjects.Misc;
using static SharedObjects.Misc.XmlClass;
using SharedObjects.Protocol;
using SharedObjects.Protocol.OBD;

namespace Protocol.OBD {
  public class ModeParser : IModeParser {
    /// <summary>
    /// Byte offsets into a reply payload. BYTE_ERRCODE and BYTE_FRAME both name index 2: in a 0x7F
    /// reply that byte holds the response code, and in a 0x42 reply it holds the frame number.
    /// </summary>
    public const int BYTE_MODE = 0;
    public const int BYTE_PID = 1;
    public const int BYTE_ERRCODE = 2;
    public const int BYTE_FRAME = 2;

    /// <summary>
    /// Panels that handleOtherResponses calls, in registration order. A panel added twice is called
    /// twice, and List&lt;T&gt;.Remove takes out only its first entry.
    /// </summary>
    private List<IDataPanel> dataPanels = new List<IDataPanel>();

    private ILogging iLogging;
    private IProtocolHandler protocolHandler;
    private IMessaging iMessaging;
    private IDataSource iDataSource;
    /// <summary>
    /// Request matched to the payload now being handled. It is reset to null at the start of each
    /// receiveMessageData call and is only passed on to the data panels, so it is meaningful only
    /// during that call.
    /// </summary>
    private IRequestData requestData;
    private IRequestMatcher iRequestMatcher;

    /// <summary>
    /// The constructor requires the concrete PidParser, but the parser is exposed only through
    /// IPidParser; all decoded 0x41, 0x42 and 0x62 replies go to it.
    /// </summary>
    public IPidParser pidParser { get; private set; }
    /// <summary>
    /// When true, receiveMessageData skips the mode switch and sends every payload to the data
    /// panels, 0x7F replies included. handleNrc then logs negative replies without showing a
    /// message box.
    /// </summary>
    public bool probePids { get; set; }

    /// <summary>
    /// Maps a packed mode/PID key (see getDictionaryKey) to its pidgroup.pidlist definition.
    /// configureModePidDictionary fills it and findPidItem reads it.
    /// </summary>
    private Hashtable modePidDictionary = new Hashtable();

    /// <summary>
    /// The table is built from iDataSource before the parser registers with the handler, so it is
    /// filled before the handler holds a reference to this parser. iDataSource must not be null. A
    /// null protocolHandler leaves the parser unregistered but otherwise usable.
    /// </summary>
    public ModeParser(ILogging iLogging, IDataSource iDataSource,
      IProtocolHandler protocolHandler, PidParser pidParser,
      IMessaging iMessaging, IRequestMatcher iRequestMatcher) {
      this.iLogging = iLogging;
      this.iDataSource = iDataSource;
      this.protocolHandler = protocolHandler;
      this.pidParser = pidParser;
      this.iMessaging = iMessaging;
      this.iRequestMatcher = iRequestMatcher;

      configureModePidDictionary();

      if (protocolHandler != null) protocolHandler.addModeParser(this);
    }

    /// <summary>
    /// Runs close at finalization; because close nulls protocolHandler, a close that has already
    /// run makes this one do nothing.
    /// </summary>
    ~ModeParser() {
      close();
    }

    /// <summary>
    /// Removes this parser from the handler at most once. Clearing the field makes every later
    /// call, including the finalizer's, a no-op.
    /// </summary>
    public void close() {
      if (protocolHandler != null) {
        protocolHandler.removeModeParser(this);
        protocolHandler = null;
      }
    }

    public void registerPanel(IDataPanel panel) {
      dataPanels.Add(panel);
    }

    public void unregisterPanel(IDataPanel panel) {
      dataPanels.Remove(panel);
    }

    /// <summary>
    /// Entry point for each received payload. payload[0] is the reply mode and srcAddress
    /// identifies the sender; detectedProtocol is only passed through to the data panels. A null
    /// payload skips matching and dispatch, but it still reaches the final sendMsg. A non-null
    /// payload must hold at least one byte, and each handler below reads further fixed indices.
    /// </summary>
    public void receiveMessageData(byte[] payload, uint srcAddress,
      uint detectedProtocol) {
      // Cleared first so that a match from a previous call never reaches the panels for this
      // payload, including when this payload is null.
      requestData = null;

      if (payload != null) {
        byte mode = payload[BYTE_MODE];

        // The address derived from srcAddress and the messaging layer's protocol handler is
        // combined with the mode and the whole payload to find the pending request this payload
        // answers. The result, possibly null, is stored in requestData for the panels.
        var destinationAddress = DataRequester.getDestinationAddress(
          iMessaging.protocolHandler, srcAddress);

        requestData = iRequestMatcher.getMatchingRequest(
          destinationAddress, mode, payload);

        // sendMsg runs here, before any decoding, and again at the end of the method. A non-null
        // payload therefore prompts the messaging layer twice and a null payload once. An
        // exception escaping a handler below skips only the second call.
        iMessaging.sendMsg();

        // In probe mode even 0x7F replies bypass handleNrc, so the panels alone see them and no
        // message box appears.
        if (probePids) {
          handleOtherResponses(mode, payload, srcAddress, detectedProtocol);
        } else {
          // Each PID layout has its own handler. 0x41 carries one PID byte, 0x42 a PID byte plus a
          // frame byte, and 0x62 a two-byte PID. 0x7F is a negative reply. Mode bytes not listed
          // here go to the panels.
          switch (mode) {
            case 0x41:
              handleBasicPids(mode, payload, srcAddress);
              break;

            case 0x42:
              handleFreezeFramePids(mode, payload, srcAddress);
              break;

            case 0x62:
              handleExtendedPids(mode, payload, srcAddress);
              break;

            case 0x7F:
              handleNrc(payload);
              break;

            // Replies with these mode bytes are dropped without decoding or panel parsing. They
            // still went through getMatchingRequest above and still trigger both sendMsg calls.
            case 0x44:
            case 0x45:
            case 0x48:
              break;

            default:
              handleOtherResponses(mode, payload, srcAddress, detectedProtocol);
              break;
          }
        }
      }
      iMessaging.sendMsg();
    }

    /// <summary>
    /// Queues each pending request in list order, duplicates included. A null list throws on
    /// enumeration before anything is queued.
    /// </summary>
    public void setPendingRequests(IList<IRequestData> pendingModeRequests) {
      foreach (var requestData in pendingModeRequests)
        iMessaging.queueMsg(requestData);
    }

    /// <summary>
    /// Rebuilds the mode/PID table from the data source's restricted PID groups. For any key, the
    /// first definition met in group order wins, and later groups with the same mode and PID are
    /// ignored.
    /// </summary>
    public void configureModePidDictionary() {
      // A fresh table replaces the old one instead of being cleared, so definitions from groups no
      // longer in the data source disappear. findPidItem sees either the old table or the new one.
      modePidDictionary = new Hashtable();

      foreach (var restrictedPidgroup in iDataSource.restrictedPidgroups) {
        foreach (var pidList in restrictedPidgroup.pids) {
          var key = getDictionaryKey(restrictedPidgroup.mode_int,
            pidList.pid_int);

          // The ContainsKey check avoids the ArgumentException that Hashtable.Add throws for a
          // duplicate key. It is also what makes the first definition win.
          if (!modePidDictionary.ContainsKey(key))
            modePidDictionary.Add(key, pidList);

          // Handle PID duplicates for mode $01, $02 and $22
          if (restrictedPidgroup.mode_int == 0x01) {
            // Each mode 0x01 PID is also entered under modes 0x02 and 0x22 with the same
            // definition, unless those keys already exist. For example, PID 0x0C in a mode 0x01
            // group also yields keys 0x0200000C and 0x2200000C. A 0x62 reply for PID 0x000C then
            // resolves to the mode 0x01 definition. An explicit mode 0x02 or 0x22 group listed
            // after the mode 0x01 group cannot override these copies for the same PID.
            var key01_02 = getDictionaryKey(0x02,
              pidList.pid_int);
            var key01_22 = getDictionaryKey(0x22,
              pidList.pid_int);

            if (!modePidDictionary.ContainsKey(key01_02))
              modePidDictionary.Add(key01_02, pidList);

            if (!modePidDictionary.ContainsKey(key01_22))
              modePidDictionary.Add(key01_22, pidList);
          }
        }
      }
    }

    /// <summary>
    /// Resolves a reply mode and PID to a definition. Masking with 0xBF clears bit 6, which folds
    /// reply modes onto the configured modes: 0x41 &amp; 0xBF = 0x01, 0x42 gives 0x02 and 0x62
    /// gives 0x22. A mode without bit 6, such as 0x01, passes through unchanged. The result is
    /// never null. An unknown pair yields a placeholder whose name embeds the PID and the unmasked
    /// mode, and the miss is also logged.
    /// </summary>
    public pidgroup.pidlist findPidItem(uint mode_int, uint pid) {
      pidgroup.pidlist pidItem = null;
      var dictKey = getDictionaryKey(mode_int & 0xBFu, pid);

      if (modePidDictionary.ContainsKey(dictKey))
        pidItem = (pidgroup.pidlist)modePidDictionary[dictKey];

      if (pidItem == null) {
        // The placeholder is not stored in the table. Each unknown reply therefore builds a new
        // object and writes another log line, and configuration alone decides what is known.
        pidItem = new pidgroup.pidlist();
        pidItem.pid_int = pid;
        pidItem.name = " * UNKNOWN PID " + string.Format("0x{0:x2}", pid)
          + ", mode=" + string.Format("0x{0:x2}", mode_int) + " * ";

        iLogging.appendText("Received PID '" + string.Format("0x{0:x2}", pid)
          + "' is not configured.\r\n");
      }

      return pidItem;
    }

    /// <summary>
    /// Packs the mode into the top byte and the PID into the low 24 bits: mode 0x22 with PID 0x1234
    /// gives 0x22001234. A PID wider than 24 bits loses its top byte, so two such PIDs can collide
    /// under one key.
    /// </summary>
    private static uint getDictionaryKey(uint mode, uint pid) {
      return ((mode << 24) & 0xFF000000) | (pid & 0x00FFFFFF);
    }

    /// <summary>
    /// Decodes a 0x41 reply laid out as mode, one PID byte, then data from index 2, and passes
    /// frame 0 to the parser. It returns the parser's result, or false when the parser runs past
    /// the end of the data. The payload must hold at least two bytes, or the PID read itself throws
    /// outside the try block.
    /// </summary>
    private bool handleBasicPids(byte mode_int, byte[] payload,
      uint srcAddress) {
      var success = false;

      var pid = payload[BYTE_PID] & 0xFFu; // Fix for sign extend.
      const int dataOffset = 2;

      var pidItem = findPidItem(mode_int, pid);
      // Data starts right after the single PID byte. For example, 41 0C 1A F8 gives PID 0x0C and
      // data 1A F8.
      var data = Utils.extractData(payload, dataOffset);

      try {
        // Only IndexOutOfRangeException is caught; it is treated as a reply shorter than the PID
        // definition expects. It is logged with mode, PID, name and stack trace. Any other
        // exception from the parser propagates to receiveMessageData.
        success = pidParser.parsePid(pidItem, mode_int, 0x00, data, srcAddress);
      } catch (IndexOutOfRangeException e) {
        iLogging.appendText("Insufficient data for PID, mode=0x"
          + mode_int.ToString("x2") + ", PID=0x"
          + pidItem.pid_int.ToString("x4") + " - " + pidItem.name + "\r\n"
          + e.Message + "\r\n\r\n" + e.StackTrace + "\r\n");
      }

      return success;
    }

    /// <summary>
    /// Decodes a 0x42 reply. The frame number at index 2 sits between the PID and the data, so data
    /// starts at index 3 and the frame is passed to the parser. For example, 42 0C 00 1A F8 gives
    /// PID 0x0C, frame 0 and data 1A F8. The payload must hold at least three bytes for the frame
    /// read.
    /// </summary>
    private bool handleFreezeFramePids(byte mode_int, byte[] payload,
      uint srcAddress) {
      var success = false;

      var pid = payload[BYTE_PID] & 0xFFu; // Fix for sign extend.
      var frame = payload[BYTE_FRAME];
      const int dataOffset = 3;

      // The mode is masked to 0x02 inside findPidItem, so the lookup also hits the copies that
      // configureModePidDictionary made from mode 0x01 groups.
      var pidItem = findPidItem(mode_int, pid);
      var data = Utils.extractData(payload, dataOffset);

      try {
        success = pidParser.parsePid(pidItem, mode_int, frame, data, srcAddress);
      } catch (IndexOutOfRangeException e) {
        iLogging.appendText("Insufficient data for PID, mode=0x"
          + mode_int.ToString("x2") + ", PID=0x"
          + pidItem.pid_int.ToString("x4") + " - " + pidItem.name + "\r\n"
          + e.Message + "\r\n\r\n" + e.StackTrace + "\r\n");
      }

      return success;
    }

    /// <summary>
    /// Decodes a 0x62 reply whose PID occupies indices 1 and 2, high byte first, with data from
    /// index 3. For example, 62 12 34 05 gives PID (0x12 &lt;&lt; 8) | 0x34 = 0x1234 and data 05.
    /// The lookup then uses mode 0x22 after masking.
    /// </summary>
    private bool handleExtendedPids(byte mode_int, byte[] payload,
      uint srcAddress) {
      var success = false;

      var pid = (((uint)payload[BYTE_PID] << 8) | payload[BYTE_PID + 1])
        & 0xFFFFu; // Fix for sign extend.
      const int dataOffset = 3;

      var pidItem = findPidItem(mode_int, pid);
      var data = Utils.extractData(payload, dataOffset);

      try {
        success = pidParser.parsePid(pidItem, mode_int, 0x00, data, srcAddress);
      } catch (IndexOutOfRangeException e) {
        iLogging.appendText("Insufficient data for PID, mode=0x"
          + mode_int.ToString("x2") + ", PID=0x"
          + pidItem.pid_int.ToString("x4") + " - " + pidItem.name + "\r\n"
          + e.Message + "\r\n\r\n" + e.StackTrace + "\r\n");
      }

      return success;
    }

    /// <summary>
    /// Offers the payload and the matched request to every registered panel. result starts true and
    /// is passed by ref, so each panel sees and may change the value left by the panels before it.
    /// An exception from one panel is logged with its type and stack trace, and the remaining
    /// panels still run. Panels must not register or unregister during parse: changing the list
    /// while it is enumerated makes List&lt;T&gt; throw outside the per-panel try.
    /// </summary>
    private bool handleOtherResponses(byte mode_int, byte[] payload,
      uint srcAddress, uint detectedProtocol) {
      var result = true;

      foreach (var dataPanel in dataPanels) {
        try {
          dataPanel.parse(mode_int, payload, requestData, ref result, srcAddress,
            detectedProtocol);
        } catch (Exception ex) {
          iLogging.appendText(ex.GetType() + ": " + ex.Message + "\r\n"
            + ex.StackTrace + "\r\n");
        }
      }

      return result;
    }

    /// <summary>
    /// Builds a description of a negative reply. payload[1] is the rejected request mode, used to
    /// pick a heading from the data source's mode list. payload[2] is the response code, which
    /// selects the explanation text. The payload must hold at least three bytes. The text is always
    /// logged, and it is also shown in a modal error box unless probing or the code is 0x78.
    /// </summary>
    private void handleNrc(byte[] payload) {
      uint requestModeToIdentify = payload[1];

      var nrcMsg = string.Empty;

      // The scan does not stop at a match, so if two configured modes share a value, the last
      // one's name forms the heading. With no match the heading stays empty and only the code text
      // remains.
      for (var i = 0; i < iDataSource.modes.Count; i++) {
        if (requestModeToIdentify == iDataSource.modes[i].mode_int)
          nrcMsg = string.Format("0x{0:x2}", iDataSource.modes[i].mode_int)
            + ": " + iDataSource.modes[i].name + "\r\n\r\n";
      }

      // btnLoc stays 4 for every code except 0x78, which lowers it to 3. The check after the
      // switch shows the message box only while it is at least 4.
      var btnLoc = 4;

      switch (payload[2]) {
        case 0x10:
          nrcMsg = nrcMsg + "General Reject - Service rejected by ECU.\r\n\r\n"
            + "This response code indicates that the service is rejected\r\n"
            + "but the server (ECU) does not specify the reason of the rejection.";
          break;
        case 0x11:
          nrcMsg = nrcMsg + "Service Not Supported - Service not supported by ECU.\r\n\r\n"
            + "This response code indicates that the requested action will not\r\n"
            + "be taken because the server (ECU) does not support the requested service.";
          break;
        case 0x12:
          nrcMsg = nrcMsg + "Sub Function Not Supported -Invalid Format\r\n\r\n"
            + "This response code indicates that the requested action will not\r\n"
            + "be taken because the server (ECU) does not support the arguments of\r\n"
            + "the request message or the format of the argument bytes do not match\r\n"
            + "the prescribed format for the specified service.";
          break;
        case 0x13:
          nrcMsg = nrcMsg + "Incorrect Message Length Or Invalid Format\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "length of the received request message does not match the prescribed length for the\r\n"
            + "specified service or because the format of the parameters does not match the\r\n"
            + "prescribed format for the specified service.";
          break;
        case 0x14:
          nrcMsg = nrcMsg + "Response Too Long\r\n\r\n"
            + "This response code shall be reported by the server if the response to be generated\r\n"
            + "exceeds the maximum number of bytes available by the underlying network layer.\r\n"
            + "EXAMPLE This problem may occur when several DIDs are requested at a time and the\r\n"
            + "combination of all DIDs in the response exceeds the limit of the underlying transport protocol.\r\n";
          break;
        case 0x21:
          nrcMsg = nrcMsg + "Busy - Repeat Request\r\n"
            + "This response code indicates that the\r\n"
            + "server (ECU) is temporarily too busy to perform the requested operation.\r\n"
            + "For ISO 15765-4 protocol the client (external test equipment) shall behave\r\n"
            + "as defined in ISO 15765-4. In a multi-client (more than one external test\r\n"
            + "equipment, e.g. telematic client) environment the diagnostic request\r\n"
            + "message of one client might be blocked temporarily by a negative response\r\n"
            + "message with response code $21 while another client finishes\r\n"
            + "a diagnostic task.\r\n\r\n"
            + "Therefore this negative response code is only allowed to be used during the\r\n"
            + "initialization sequence of the protocol.\r\n\r\n"
            + "NOTE If the server (ECU) is able to perform the diagnostic task but needs\r\n"
            + "additional time to finish the task and prepares the response message,\r\n"
            + "the negative response message with response code $78 are used instead of $21.";
          break;
        case 0x22:
          nrcMsg = nrcMsg + "Conditions Not Correct Or Request Sequence Error\r\n\r\n"
            + "This response code indicates that the requested action will not be taken\r\n"
            + "because the server (ECU) prerequisite conditions are not met. This request\r\n"
            + "may also occur when sequence-sensitive requests are issued in the wrong order.";
          break;
        case 0x24:
          nrcMsg = nrcMsg + "Request Sequence Error\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server expects a different sequence of request messages or message to that sent by\r\n"
            + "the client. This may occur when sequence-sensitive requests are issued in the wrong\r\n"
            + "order.\r\n"
            + "EXAMPLE A successful SecurityAccess service specifies a sequence of requestSeed and\r\n"
            + "sendKey as sub-functions in the request messages. If the sequence is sent differently by the\r\n"
            + "client, the server shall send a negative response message with the negative response code\r\n"
            + "24 hex - requestSequenceError.\r\n";
          break;
        case 0x25:
          nrcMsg = nrcMsg + "No Response From Subnet Component\r\n\r\n"
            + "This response code indicates that the server has received the request but the\r\n"
            + "requested action could not be performed by the server, as a subnet component\r\n"
            + "which is necessary to supply the requested information did not respond within the\r\n"
            + "specified time.\r\n"
            + "The noResponseFromSubnetComponent negative response shall be implemented\r\n"
            + "by gateways in electronic systems which contain electronic subnet components and\r\n"
            + "which do not directly respond to the client’s request. The gateway may receive the\r\n"
            + "request for the subnet component and then request the necessary information from\r\n"
            + "the subnet component. If the subnet component fails to respond, the server shall use\r\n"
            + "this negative response to inform the client about the failure of the subnet component.\r\n"
            + "This response code is, in general, supported by each diagnostic service, unless\r\n"
            + "otherwise stated in the data-link-specific implementation document; therefore, it is\r\n"
            + "not listed in the list of applicable response codes of the diagnostic services.\r\n";
          break;
        case 0x26:
          nrcMsg = nrcMsg + "Failure Prevents Execution Of Requested Action\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because a\r\n"
            + "failure condition, identified by a DTC (with at least one DTC status bit for TestFailed,\r\n"
            + "Pending, Confirmed or TestFailedSinceLastClear set to 1), has occurred and that\r\n"
            + "this failure condition prevents the server from performing the requested action.\r\n"
            + "This NRC can, for example, direct the technician to read DTCs in order to identify\r\n"
            + "and fix the problem.\r\n"
            + "NOTE This implies that diagnostic services used to access DTCs shall not implement this\r\n"
            + "NRC, as an external test tool may check for the above NRC and automatically request DTCs\r\n"
            + "whenever the above NRC has been received.\r\n"
            + "This response code is, in general, supported by each diagnostic service (except the\r\n"
            + "services mentioned above), unless otherwise stated in the data-link-specific\r\n"
            + "implementation document; therefore, it is not listed in the list of applicable response\r\n"
            + "codes of the diagnostic services.\r\n";
          break;
        case 0x31:
          nrcMsg = nrcMsg + "Request Out Of Range\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server has detected that the request message contains a parameter which attempts\r\n"
            + "to substitute a value beyond its range of authority (e.g. attempting to substitute a\r\n"
            + "data byte of 111 when the data is only defined to 100), or which attempts to access a\r\n"
            + "dataIdentifier/routineIdentifer that is not supported or not supported in active session.\r\n"
            + "This response code shall be implemented for all services which allow the client to\r\n"
            + "read data, write data or adjust functions by data in the server.\r\n";
          break;
        case 0x33:
          nrcMsg = nrcMsg + "Security Access Denied\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server’s security strategy has not been satisfied by the client.\r\n"
            + "The server shall send this response code if one of the following cases occurs:\r\n"
            + " - the test conditions of the server are not met;\r\n"
            + " - the required message sequence, e.g. DiagnosticSessionControl, securityAccess, is not met;\r\n"
            + " - the client has sent a request message which requires an unlocked server.\r\n"
            + "Besides the mandatory use of this negative response code as specified in the\r\n"
            + "applicable services within this part of ISO 14229, this negative response code can\r\n"
            + "also be used for any case where security is required and is not yet granted to\r\n"
            + "perform the required service.\r\n";
          break;
        case 0x35:
          nrcMsg = nrcMsg + "Invalid Key\r\n\r\n"
            + "This response code indicates that the server has not given security access because\r\n"
            + "the key sent by the client did not match with the key in the server’s memory. This\r\n"
            + "counts as an attempt to gain security. The server shall remain locked and increment\r\n"
            + "its internal securityAccessFailed counter.\r\n";
          break;
        case 0x36:
          nrcMsg = nrcMsg + "Exceed Number Of Attempts\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "client has unsuccessfully attempted to gain security access more times than the\r\n"
            + "server’s security strategy will allow.\r\n";
          break;
        case 0x37:
          nrcMsg = nrcMsg + "Required Time Delay Not Expired\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "client’s latest attempt to gain security access was initiated before the server’s\r\n"
            + "required timeout period had elapsed.\r\n";
          break;
        case 0x70:
          nrcMsg = nrcMsg + "Upload Download Not Accepted\r\n\r\n"
            + "This response code indicates that an attempt to upload/download to a server’s\r\n"
            + "memory cannot be accomplished due to fault conditions.\r\n";
          break;
        case 0x71:
          nrcMsg = nrcMsg + "Transfer Data Suspended\r\n\r\n"
            + "This response code indicates that a data transfer operation was halted due to a fault.\r\n"
            + "The active transferData sequence shall be aborted.\r\n";
          break;
        case 0x72:
          nrcMsg = nrcMsg + "General Programming Failure\r\n\r\n"
            + "This response code indicates that the server detected an error when erasing or\r\n"
            + "programming a memory location in the permanent memory device (e.g. Flash Memory).\r\n";
          break;
        case 0x73:
          nrcMsg = nrcMsg + "Wrong Block Sequence Counter\r\n\r\n"
            + "This response code indicates that the server detected an error in the sequence of\r\n"
            + "blockSequenceCounter values. Note that the repetition of a TransferData request\r\n"
            + "message with a blockSequenceCounter equal to the one included in the previous\r\n"
            + "TransferData request message shall be accepted by the server.\r\n";
          break;
        // Special handling - RCR-RP is not a real NRC.
        case 0x78:
          // With btnLoc at 3, this reply is logged but never shown in a message box, even when
          // probePids is false.
          btnLoc = 3;
          nrcMsg = nrcMsg + "Request Correctly Received - Response Pending\r\n\r\n"
            + "This response code indicates that the request message was received\r\n"
            + "correctly, and that any parameters in the request message were valid,\r\n"
            + "but the action to be performed may not be completed yet. This response\r\n"
            + "code can be used to indicate that the request message was properly\r\n"
            + " received and does not need to be re-transmitted,\r\n"
            + "but the server (ECU) is not yet ready to receive another request.\r\n\r\n"
            + "The negative response message with this response code may be repeated\r\n"
            + "by the ECU(s) within P2K-Line = P2CAN = P2*max until the positive response\r\n"
            + "message with the requested data is available.";
          break;
        case 0x7e:
          nrcMsg = nrcMsg + "Sub Function Not Supported In Active Session\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server does not support the requested sub-function in the session currently active.\r\n"
            + "Within the programmingSession, negative response code SFNS\r\n"
            + "(subFunctionNotSupported) may optionally be reported instead of negative response\r\n"
            + "code SNFSIAS (subFunctionNotSupportedInActiveSession). This response code\r\n"
            + "shall only be used when the requested sub-function is known to be supported in\r\n"
            + "another session, otherwise response code SFNS (subFunctionNotSupported) shall\r\n"
            + "be used.\r\n"
            + "This response code shall be supported by each diagnostic service with a subfunction\r\n"
            + "parameter, if not otherwise stated in the data-link-specific implementation\r\n"
            + "document; therefore, it is not listed in the list of applicable response codes of the\r\n"
            + "diagnostic services.\r\n";
          break;
        case 0x7f:
          nrcMsg = nrcMsg + "Service Not Supported In Active Session\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server does not support the requested service in the session currently active. This\r\n"
            + "response code shall only be used when the requested service is known to be\r\n"
            + "supported in another session, otherwise response code SNS (serviceNotSupported)\r\n"
            + "shall be used.\r\n"
            + "This response code is, in general, supported by each diagnostic service, unless\r\n"
            + "otherwise stated in the data-link-specific implementation document; therefore, it is\r\n"
            + "not listed in the list of applicable response codes of the diagnostic services.\r\n";
          break;
        case 0x81:
          nrcMsg = nrcMsg + "Rpm Too High\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server prerequisite condition for RPM is not met (current RPM is above a\r\n"
            + "preprogrammed maximum threshold).\r\n";
          break;
        case 0x82:
          nrcMsg = nrcMsg + "Rpm Too Low\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server prerequisite condition for RPM is not met (current RPM is below a\r\n"
            + "preprogrammed minimum threshold).\r\n";
          break;
        case 0x83:
          nrcMsg = nrcMsg + "Engine Is Running\r\n\r\n"
            + "This is required for those actuator tests which cannot be actuated while the engine is\r\n"
            + "running. This is different from the RPM too high negative response and needs to be\r\n"
            + "allowed.\r\n";
          break;
        case 0x84:
          nrcMsg = nrcMsg + "Engine Is Not Running\r\n\r\n"
            + "This is required for those actuator tests which cannot be actuated unless the Engine\r\n"
            + "is running. This is different from the RPM too low negative response and shall be allowed.\r\n";
          break;
        case 0x85:
          nrcMsg = nrcMsg + "Engine Run Time Too Low\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server prerequisite condition for engine run time is not met (current engine run time\r\n"
            + "is below a preprogrammed limit).\r\n";
          break;
        case 0x86:
          nrcMsg = nrcMsg + "Temperature Too High\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server prerequisite condition for temperature is not met (current temperature is\r\n"
            + "above a preprogrammed maximum threshold).\r\n";
          break;
        case 0x87:
          nrcMsg = nrcMsg + "Temperature Too Low\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server prerequisite condition for temperature is not met (current temperature is below\r\n"
            + "a preprogrammed minimum threshold).\r\n";
          break;
        case 0x88:
          nrcMsg = nrcMsg + "Vehicle Speed Too High\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server prerequisite condition for vehicle speed is not met (current VS is above a\r\n"
            + "preprogrammed maximum threshold).\r\n";
          break;
        case 0x89:
          nrcMsg = nrcMsg + "Vehicle Speed Too Low\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server prerequisite condition for vehicle speed is not met (current VS is below a\r\n"
            + "preprogrammed minimum threshold).\r\n";
          break;
        case 0x8a:
          nrcMsg = nrcMsg + "Throttle/Pedal Too High\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server prerequisite condition for throttle/pedal position is not met (current TP/APP is\r\n"
            + "above a preprogrammed maximum threshold).\r\n";
          break;
        case 0x8b:
          nrcMsg = nrcMsg + "Throttle/Pedal Too Low\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server prerequisite condition for throttle/pedal position is not met (current TP/APP is\r\n"
            + "below a preprogrammed minimum threshold).\r\n";
          break;
        case 0x8c:
          nrcMsg = nrcMsg + "Transmission Range Not In Neutral\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server prerequisite condition for being in neutral is not met (current transmission\r\n"
            + "range is not in neutral).\r\n";
          break;
        case 0x8d:
          nrcMsg = nrcMsg + "transmissionRangeNotInGear\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server prerequisite condition for being in gear is not met (current transmission range\r\n"
            + "is not in gear).\r\n";
          break;
        case 0x8f:
          nrcMsg = nrcMsg + "Brake Switch(es) Not Closed (brake pedal not pressed or not applied)\r\n\r\n"
            + "For safety reasons, this is required before beginning certain tests, and must be\r\n"
            + "maintained for the entire duration of the test.\r\n";
          break;
        case 0x90:
          nrcMsg = nrcMsg + "Shifter Lever Not In Park\r\n\r\n"
            + "For safety reasons, this is required before beginning certain tests, and must be\r\n"
            + "maintained for the entire duration of the test.\r\n";
          break;
        case 0x91:
          nrcMsg = nrcMsg + "Torque Converter Clutch Locked\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server prerequisite condition for torque converter clutch is not met (current TCC\r\n"
            + "status is above a preprogrammed limit or locked).\r\n";
          break;
        case 0x92:
          nrcMsg = nrcMsg + "Voltage Too High\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server prerequisite condition for voltage at the primary pin of the server (ECU) is not\r\n"
            + "met (current voltage is above a preprogrammed maximum threshold).\r\n";
          break;
        case 0x93:
          nrcMsg = nrcMsg + "Voltage Too Low\r\n\r\n"
            + "This response code indicates that the requested action will not be taken because the\r\n"
            + "server prerequisite condition for voltage at the primary pin of the server (ECU) is not\r\n"
            + "met (current voltage is below a preprogrammed maximum threshold).\r\n";
          break;
        // Unlisted codes, such as 0x23 or 0x80, still get the mode heading plus the code in hex,
        // for example " * UNKNOWN * code=0x23".
        default:
          nrcMsg = nrcMsg + " * UNKNOWN * code=" 
            + string.Format("0x{0:x2}", payload[2]);
          break;
      }

      // Both conditions are needed: probing suppresses the box for every code, while btnLoc
      // suppresses it for 0x78 alone. MessageBox.Show blocks the calling thread until the user
      // closes it, so receiveMessageData does not return, and its final sendMsg does not run,
      // until then.
      if (!probePids && (btnLoc >= 4))
        MessageBox.Show(nrcMsg, "ECU Error Response!", MessageBoxButtons.OK,
          MessageBoxIcon.Error);

      // Logging does not depend on probePids or the code, so every negative reply that reaches
      // handleNrc is written to the log once.
      iLogging.appendText(nrcMsg);
    }
  }
}

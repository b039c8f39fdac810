/*
 * Turns selected PIDs into encoded request messages and sends them to the vehicle on a timed poll
 * thread, while an optional GPS thread logs NMEA fixes alongside. A caller resets state with
 * prepareRequestData and passes each PID through handlePid, which fills the shared requests list
 * and the log column names. finishPrepareDataRequest then flushes pending SSM batches and
 * initialises the log. preparePlotting sets the flags both threads loop on. startPlotThread builds
 * a slot schedule from each request's divisor and, every pollInterval milliseconds, hands the due
 * requests to the mode parser and messaging layer. stopPlotting clears the flags to end the loops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SharedObjects;
using SharedObjects.DataLogging;
using SharedObjects.DataLogging.Objects;
using SharedObjects.DataMgmt;
using SharedObjects.GUI.OBD;
using SharedObjects.Misc;
using SharedObjects.Misc.Objects;
using static SharedObjects.Misc.XmlClass;
using SharedObjects.Protocol;
using Thread = System.Threading.Thread;

namespace Protocol.OBD
{
  public class DataRequester
  {
    /// <summary>
    /// Upper bound on 3-byte addresses packed into one SSM 0xA8 read; it is applied only when the
    /// protocol id is 6.
    /// </summary>
    private const int ITEMS_PER_SSM_REQUEST = 64;
    
    /// <summary>
    /// Filled by handlePid and nextSsmChunk, replaced by prepareRequestData, and read once by
    /// buildRequestData when the poll thread starts.
    /// </summary>
    private IList<IRequestData> requests = new List<IRequestData>();
    /// <summary>
    /// Per destination address, the SSM addresses waiting to be packed into the next 0xA8 request;
    /// nextSsmChunk empties each list when it flushes it.
    /// </summary>
    private readonly IDictionary<uint, IList<SsmItemWrapper>> ssmReadAddresses = new Dictionary<uint, IList<SsmItemWrapper>>();
    
    private readonly IMessaging iMessaging;
    private readonly ModeParser modeParser;
    
    private Thread pollThread;
    private Thread gpsThread;
    
    private readonly ILogging iLogging;
    private readonly IPreferences iPreferences;
    private readonly IDataSource iDataSource;
    private IProgressFeedback iProgressFeedback;
    
    /// <summary>
    /// Log column labels keyed by destination, group mode, PID and sensor index; addValueNames
    /// fills it and finishPrepareDataRequest hands it to the log.
    /// </summary>
    private StackedDictionary<uint, string> nodeValueDictionary = new StackedDictionary<uint, string>();
    /// <summary>
    /// Limit addSsmEntry checks before flushing a batch; at 1, each one-byte SSM PID gets its own
    /// 0xA8 request.
    /// </summary>
    private int itemsPerSsmRequest = 1;
    /// <summary>
    /// Target milliseconds between poll cycles; pollLoop rereads it every cycle, and stopPlotting
    /// waits one interval plus 500 ms.
    /// </summary>
    public int pollInterval
    {
      get;
      set;
    }
    
    public IDataLogInstance iDataLog
    {
      get;
      private set;
    }
    
    /// <summary>
    /// logging and plotting are the loop conditions of both threads, so either one being true keeps
    /// them running.
    /// </summary>
    public bool logging
    {
      get;
      private set;
    }
    
    public bool plotting
    {
      get;
      private set;
    }
    
    public DataRequester(ILogging iLogging, IPreferences iPreferences, IMessaging iMessaging, ModeParser modeParser, IDataSource iDataSource, IProtocolHandler protocolHandler)
    {
      this.iLogging = iLogging;
      this.iPreferences = iPreferences;
      this.iMessaging = iMessaging;
      this.modeParser = modeParser;
      this.iDataSource = iDataSource;
      
itemsPerSsmRequest = 1;
      
      if (protocolHandler != null && protocolHandler.protocol != null)
      {
        int protocolId = protocolHandler.protocol.id;
        // Only protocol id 6 batches SSM reads; a missing handler or protocol leaves the limit at
        // 1.
        switch (protocolId)
        {
          case 6:
            itemsPerSsmRequest = ITEMS_PER_SSM_REQUEST;
            break;
          default:
            itemsPerSsmRequest = 1;
            break;
        }
      }

      // The log instance exists from construction, so finishPrepareDataRequest and both threads
      // can use iDataLog without a null check.
      this.iDataLog = new DataLogging.DataLogInstance(this.iLogging);
      this.pollInterval = 1000;
      this.plotting = false;
      this.logging = false;
    }
    
    /// <summary>
    /// Maps an ECU's response address to the address that requests are sent to, chosen by protocol
    /// id. Ids -2 and -1 go through the serial AT handler, 6 uses the ISO 15765 mapping, and 3 and
    /// 4 reuse the address; any other id or a missing protocol gives null.
    /// </summary>
    public static uint? getDestinationAddress(IProtocolHandler protocolHandler, uint sourceAddress)
    {
      uint? destinationAddress = null;
      
      if (protocolHandler != null && protocolHandler.protocol != null)
      {
        switch (protocolHandler.protocol.id)
        {
          case -2:
          case -1:
            destinationAddress = getSerialAtDestAddress(protocolHandler, sourceAddress);
            break;
          case 6:
            destinationAddress = getIso15765DestAddress(sourceAddress);
            break;
          case 3:
          case 4:
            // K-line: an ECU is asked at the address it answers from.
            destinationAddress = sourceAddress;
            break;
        }
      }

      return destinationAddress;
    }

    /// <summary>
    /// The schedule is built from requests when the thread starts, so handlePid and
    /// finishPrepareDataRequest must be done first, and preparePlotting must set a flag or the loop
    /// exits at once.
    /// </summary>
    public void startPlotThread(IProgressFeedback iProgressFeedback)
    {
      this.iProgressFeedback = iProgressFeedback;
      
      pollThread = new Thread(pollThreadImplementation);
      pollThread.Name = "DRQ Poll";
      pollThread.Start();
    }
    
    /// <summary>
    /// The thread opens the port named in preferences and reads only while plotting or logging is
    /// set.
    /// </summary>
    public void startGpsThread()
    {
      gpsThread = new Thread(gpsThreadImplementation);
      gpsThread.Name = "GPS Poll";
      gpsThread.Start();
    }
    
    public void preparePlotting(bool plotting, bool logging)
    {
      this.plotting = plotting;
      this.logging = logging;
    }
    
    public void stopPlotting()
    {
      // Clearing both flags ends the poll loop and the GPS loop at their next check; the GPS
      // thread is not joined here.
      plotting = false;
      logging = false;

      if (pollThread != null)
      {
        iLogging.appendText("Poll Thread stopping.\r\n");
        // It ends by itself after its sleep of one interval; Mono may crash aborting a waiting thread.
        pollThread.Join(pollInterval + 500);
        pollThread.Abort();
        pollThread.Interrupt();
        pollThread.Join(4000);
        pollThread = null;
        iLogging.appendText("Poll Thread stopped.\r\n");
      }
    }
    
    public void prepareRequestData()
    {
      // New collections are created, so objects already passed to the log are not changed by later
      // additions; ssmReadAddresses is kept, but its lists are empty after each flush.
      requests = new List<IRequestData>();
      nodeValueDictionary = new StackedDictionary<uint, string>();
    }

    public void finishPrepareDataRequest()
    {
      // Flushes the partly filled SSM batch of each address, which addSsmEntry leaves open until
      // it would overflow.
      foreach (uint address in ssmReadAddresses.Keys)
      {
        nextSsmChunk(address);
      }

      // logging must already be set through preparePlotting and the log must be open for the
      // columns to be initialised; the second argument tells the log whether a GPS thread is
      // running.
      if (logging && iDataLog.isLogOpen())
      {
        // Pass the number of columns (pids) that we expect in the log..
        iDataLog.initLog(nodeValueDictionary, gpsThread != null ? gpsThread.IsAlive : false);
      }      
    }
    
    /// <summary>
    /// Queues one request per destination address for a PID and registers its log columns. The
    /// payload depends on actualMode: 0x01 and unknown modes send the mode plus the low PID byte
    /// (PID 0x0C gives 01 0C), and 0x02 adds frameNumber. 0x22 sends the PID as two bytes (0xF40D
    /// gives 22 F4 0D), 0xA0 builds an SSM block read, and 0xA8 items are batched after the loop.
    /// </summary>
    public void handlePid(IList<uint> destinationAddresses, byte actualMode, byte frameNumber, uint pidGroupMode, pidgroup.pidlist pid, uint actualPid)
    {
      if (destinationAddresses != null)
      {
        foreach (uint destinationAddress in destinationAddresses)
        {
          addValueNames(destinationAddress, pidGroupMode, pid, actualPid);
          
          switch (actualMode)
          {
            case 0x01: // Read data by Local ID
              byte[] data1 = new byte[2] { actualMode, (byte)(actualPid & 0xff) };
              requests.Add(new RequestData(destinationAddress, actualMode, pid, new TxMsg(data1)));
              break;
            case 0x02: // Read data by Local ID
              byte[] data2 = new byte[3] { actualMode, (byte)(actualPid & 0xff), frameNumber };
              requests.Add(new RequestData(destinationAddress, actualMode, pid, new TxMsg(data2)));
              break;
            case 0x22: // Read data by extended Local ID
              byte[] data3 = new byte[3] { actualMode, (byte)((actualPid >> 8) & 0xff), (byte)(actualPid & 0xff) };
              requests.Add(new RequestData(destinationAddress, actualMode, pid, new TxMsg(data3)));
              break;
            case 0xA0: // SSM
              requests.Add(getSsmEntry(destinationAddress, actualMode, pid));
              break;
            case 0xA8:
              break;
            default:
              byte[] data4 = new byte[2] { actualMode, (byte)(actualPid & 0xff) };
              requests.Add(new RequestData(destinationAddress, actualMode, pid, new TxMsg(data4)));
              break;
          }
        }

        // Batched once after the loop, because addSsmEntry walks the destination addresses itself.
        if (actualMode == 0xA8)  // SSM
        {
          addSsmEntry(destinationAddresses, pid);
        }
      }
    }
    
    public void requestSelectedPids()
    {
      requestSelectedPids(requests);
    }
    
    /// <summary>
    /// Only a Protocol_Serial_AT handler yields an address. Detected protocols 6 to 9 use the ISO
    /// 15765 mapping, and any other gives 0x00, which RequestMatcher uses as its catch-all entry;
    /// other handler types give null.
    /// </summary>
    private static uint? getSerialAtDestAddress(IProtocolHandler protocolHandler, uint sourceAddress)
    {
      uint? destinationAddress = null;
      
      // Find out whether this is OBD or UDS..
      if (protocolHandler is Protocol_Serial_AT)
      {
        Protocol_Serial_AT serialHandler = (Protocol_Serial_AT)protocolHandler;
        
        switch (serialHandler.detectedProtocol)
        {
          case 6:
          case 7:
          case 8:
          case 9:
            destinationAddress = getIso15765DestAddress(sourceAddress);
            break;
          default:
            destinationAddress = 0x00;
            break;
        }
      }

      return destinationAddress;
    }

    /// <summary>
    /// Above 0x800 the ID is taken as 29-bit: bits 0x18ff0000 are kept and the two low bytes are
    /// swapped, so 0x18DAF110 becomes 0x18DA10F1. Otherwise bit 3 is cleared within 11 bits, so
    /// 0x7E8 becomes 0x7E0.
    /// </summary>
    private static uint? getIso15765DestAddress(uint sourceAddress)
    {
      uint? destinationAddress = null;
      
      // Determine whether request is standard or expanded CAN ID:
      if (sourceAddress > 0x0800)
      {
        destinationAddress = (sourceAddress & 0x18ff0000) | (sourceAddress & 0x00ff) << 8 | (sourceAddress & 0xff00) >> 8;
      }
      else
      {
        // If in 11-bit range, clear bit 3 to determine destination address:
        destinationAddress = sourceAddress & 0x7f7;
      }
      
      return destinationAddress;
    }
    
    /// <summary>
    /// For mode 0xA8, lists pid_bytes consecutive 3-byte addresses after A8 00 (pid_int 0x000120
    /// with pid_bytes 2 gives A8 00 00 01 20 00 01 21). Any other mode builds an 0xA0 block read of
    /// pid_bytes bytes (A0 00 00 01 20 02).
    /// </summary>
    private static IRequestData getSsmEntry(uint? destinationAddress, uint mode, pidgroup.pidlist ssmPid)
    {
      uint actualPid = ssmPid.pid_int;
      int index = 0;

      byte[] data;
      if (mode == 0xA8)
      {
        data = new byte[2 + (3 * ssmPid.pid_bytes)];
        data[index++] = 0xA8;
        data[index++] = 0x00;

        for (int j = 0; j < ssmPid.pid_bytes; j++)
        {
          data[index++] = (byte)((actualPid >> 16) & 0xff);
          data[index++] = (byte)((actualPid >> 8) & 0xff);
          data[index++] = (byte)(actualPid & 0xff);
          actualPid++;
        }

        return new RequestData(destinationAddress, 0xA8, ssmPid, new TxMsg(data));
      }

      data = new byte[6];
      data[index++] = 0xA0;
      data[index++] = 0x00;
      data[index++] = (byte)((actualPid >> 16) & 0xff);
      data[index++] = (byte)((actualPid >> 8) & 0xff);
      data[index++] = (byte)(actualPid & 0xff);
      data[index++] = (byte)ssmPid.pid_bytes;

      return new RequestData(destinationAddress, 0xA0, ssmPid, new TxMsg(data));
    }

    /// <summary>
    /// Adds a PID's consecutive 3-byte addresses to each destination's pending batch, flushing the
    /// batch first if the new items would exceed itemsPerSsmRequest. With a limit of 64, a list of
    /// 63 plus a 2-byte PID flushes the 63 and starts again with 2. A PID wider than the limit
    /// still goes into one batch, since flushing an empty list sends nothing.
    /// </summary>
    private void addSsmEntry(IList<uint> destinationAddresses, pidgroup.pidlist ssmPid)
    {
      foreach (uint destinationAddress in destinationAddresses)
      {
        IList<SsmItemWrapper> list;
        if (ssmReadAddresses.ContainsKey(destinationAddress))
        {
          list = ssmReadAddresses[destinationAddress];
        }
        else
        {
          list = new List<SsmItemWrapper>();
          ssmReadAddresses.Add(destinationAddress, list);
        }
        
        uint actualPid = ssmPid.pid_int;

        if ((list.Count + ssmPid.pid_bytes) > itemsPerSsmRequest)
        {
          nextSsmChunk(destinationAddress);
        }

        for (int j = 0; j < ssmPid.pid_bytes; j++)
        {
          byte[] data = new byte[3];
          int index = 0;
          data[index++] = (byte)((actualPid >> 16) & 0xff);
          data[index++] = (byte)((actualPid >> 8) & 0xff);
          data[index++] = (byte)(actualPid & 0xff);
          list.Add(new SsmItemWrapper(data));
          actualPid++;
        }
      }
    }
    
    /// <summary>
    /// Packs a destination's pending addresses into one A8 00 request with no PID attached (two
    /// addresses give 8 bytes) and empties the list; a missing or empty list adds nothing.
    /// </summary>
    private void nextSsmChunk(uint destinationAddress)
    {
      if (ssmReadAddresses.ContainsKey(destinationAddress))
      {
        IList<SsmItemWrapper> list = ssmReadAddresses[destinationAddress];
        if (list.Count > 0)
        {
          byte[] txData = new byte[2 + (list.Count * 3)];
          int index = 0;
          txData[index++] = 0xA8;
          txData[index++] = 0x00;
          
          foreach (SsmItemWrapper wrapper in list)
          {
            Array.Copy(wrapper.data, 0, txData, index, 3);
            index += 3;
          }

          requests.Add(new RequestData((uint?)destinationAddress, 0xA8, null, new TxMsg(txData)));
          list.Clear();
        }
      }
    }
    
    /// <summary>
    /// Registers one log column for each sensor of the PID that passes the unit filter. A sensor is
    /// kept when the selected category is 0, or when its unit, found by name in the data source,
    /// has category 0 or the selected one. A sensor whose unit is not found is dropped unless the
    /// category is 0. valueNo also advances for dropped sensors, so the key keeps the sensor's
    /// position.
    /// </summary>
    private void addValueNames(uint? destinationAddress, uint pidGroupMode, pidgroup.pidlist pid, uint actualPid)
    {
      uint valueNo = 0;
      foreach (pidgroup.pidlist.sensordata sensordata in pid.sensors)
      {
        unititem unit = null;
        foreach (unititem unititem in iDataSource.units)
        {
          if (sensordata != null && unititem != null && sensordata.unit != null && sensordata.unit.Equals(unititem.name))
          {
            unit = unititem;
            break;
          }
        }
        
        if (iPreferences.selectedUnitCategory == 0 || (unit != null && (unit.category == 0 || (unit.category > 0 &&  (unit.category == iPreferences.selectedUnitCategory)))))
        {
          // A null address is keyed as 0 and labelled like 0x00, while 0x7E0 gives labels such as
          // 0x7E0: name sensor unit.
          uint da = (uint)(destinationAddress.HasValue ? destinationAddress.Value : 0);
          uint[] key = new uint[4] { da, pidGroupMode, actualPid, valueNo };
          nodeValueDictionary.Add(key, "0x" + da.ToString("X2") + ": " + pid.name + " " + sensordata.name + " " + sensordata.unit);
        }
        
        valueNo++;
      }
    }
    
    /// <summary>
    /// Thread aborts pass straight through, so stopping the poll thread shows no dialog; any other
    /// failure is shown in a message box and then rethrown to the caller.
    /// </summary>
    private void requestSelectedPids(IList<IRequestData> requestItems)
    {
      try
      {
        performRequest(requestItems);
      }
      catch (ThreadAbortException)
      {
        throw;
      }
      catch (Exception e)
      {
        MessageBox.Show(e.Message + "\r\n\r\n" + e.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        throw;
      }
    }
    
    /// <summary>
    /// Copies the items into a new list, so the mode parser gets a list of its own as pending
    /// requests; the send is triggered even when there is no mode parser.
    /// </summary>
    private void performRequest(IList<IRequestData> requestItems)
    {
      IList<IRequestData> items = new List<IRequestData>();
      IRequestData[] list = requestItems.ToArray();

      foreach (IRequestData item in list)
      {
        items.Add(item);
      }
      
      if (modeParser != null)
      {
        this.modeParser.setPendingRequests(items);
      }

      iMessaging.sendMsg();
    }
    
    /// <summary>
    /// Reads NMEA sentences from the GPS port at 4800 baud, 8N1, and logs a position each time a
    /// GGA sentence follows a valid RMC fix.
    /// </summary>
    private void gpsThreadImplementation()
    {
      SerialPort port = null;
      
      try
      {
        iLogging.appendText("Open GPS port: '" + iPreferences.gpsSerialPortName + "'\r\n");
        
        port = new SerialPort(iPreferences.gpsSerialPortName, 4800, Parity.None, 8, StopBits.One);
        port.Handshake = Handshake.None;
        port.Open();
        
        GpsData gpsData = null;
        bool isFixed = false;
        String line;
        
        while (plotting || logging)
        {
        	try
        	{
            line = port.ReadLine();
            // RMC fields are 1 time, 2 status (A is valid), 3 to 6 latitude and longitude with
            // their hemispheres, 7 speed, 8 course and 9 date. A void status stops GGA logging
            // until a valid fix returns.
            if (line.StartsWith("$GPRMC"))
            {
            	String[] data = line.Split(new char[] {','});
              isFixed = data[2].Equals("A") ? true : false;
              if (isFixed)
              {
                gpsData = new GpsData(data[1], data[9], data[3], data[4], data[5], data[6], data[7], data[8]);
              }
            }
            // GGA fields 8 to 10 are HDOP, altitude and its unit; they are merged into the last
            // fix, and the entry is stamped with the current ticks.
            if (isFixed && gpsData != null && line.StartsWith("$GPGGA"))
            {
              String[] data = line.Split(new char[] {','});
              gpsData.addGGA(data[8],data[9],data[10]);

              this.iDataLog.logGps(gpsData, DateTime.Now.Ticks);
            }
          }
          catch (IOException)
          {
            // Port I/O failures leave the loop for the outer handler, which logs them and their
            // inner exceptions before the port is closed.
            throw;
          }
          catch (Exception e)
          {
            // Other errors, such as a sentence with too few fields, are logged, and reading goes
            // on as long as the port stays open.
            iLogging.appendText("gpsThreadImplementation(): " + e.GetType().ToString() + ", " + e.Message + "\r\n");
            if (!port.IsOpen)
            {
              break;
            }
          }
        }
      }
      catch (IOException e)
      {
        iLogging.appendText("gpsThreadImplementation(): " + e.GetType().ToString() + ", " + e.Message + "\r\n" + e.StackTrace + "\r\n");

        Exception exception = e.InnerException;
        while (exception != null)
        {
          iLogging.appendText("gpsThreadImplementation(sub): " + exception.GetType().ToString() + ", " + exception.Message + "\r\n" + exception.StackTrace + "\r\n");
          exception = exception.InnerException;
        }
      }
      finally
      {
        // Close and Dispose are tried separately, so a failure in one neither skips the other nor
        // escapes the thread.
        if (port != null)
        {
          try
          {
            port.Close();
          }
          catch
          {
          }
          
          try
          {
            port.Dispose();
          }
          catch
          {
          }
        }
      }
    }
    
    private void pollThreadImplementation()
    {
      // The schedule is built once, so requests added after the thread starts are not polled.
      IList<IRequestData>[] rqArr = buildRequestData();
      pollLoop(rqArr);
      iLogging.appendText("Poll Thread ended.\r\n");
    }
    
    /// <summary>
    /// Runs one cycle per pollInterval until both flags are clear: it sleeps, writes a log row if
    /// logging, then sends the due requests of the slot at count modulo the slot count.
    /// </summary>
    private void pollLoop(IList<IRequestData>[] rqArr)
    {
      int rqArrLen = rqArr.Length;
      
      uint count = 0;
      
      long lastTick = DateTime.Now.Ticks/TimeSpan.TicksPerMillisecond;
      int remainderSleep = 0;
      
      while (plotting || logging)
      {
        iProgressFeedback.tickProgress(count);
        
        long nowTick = DateTime.Now.Ticks/TimeSpan.TicksPerMillisecond;
        // The sleep is the interval less the last cycle's work time, which is the elapsed time
        // minus the previous sleep. With 1000 ms, a previous sleep of 900 and 1020 ms elapsed,
        // work took 120 ms and the sleep is 880. The first cycle sleeps the full interval, and
        // overruns clamp to 0.
        remainderSleep = (int)(this.pollInterval - (nowTick - lastTick - remainderSleep));
        lastTick = nowTick;
        if (remainderSleep < 0) remainderSleep = 0;
        System.Threading.Thread.Sleep(remainderSleep);
        
        if (logging) this.iDataLog.performLog();
        
        IList<IRequestData> newRequests = new List<IRequestData>();
        // count minus offset is always a multiple of the slot count, so with 2 slots a divisor-5
        // item in slot 1 goes out at counts 1, 11, 21 and so on.
        int offset = (int)(count % rqArrLen);
        
        foreach (IRequestData requestData in rqArr[offset])
        {
          if ((count - offset) % requestData.divisor == 0)
          {
            newRequests.Add(requestData);
          }
        }

        requestSelectedPids(newRequests);
        
        count++;
      }
    }
    
    /// <summary>
    /// Spreads requests over a ring of slots so that items polled less often are staggered.
    /// Requests are grouped by divisor in ascending order, and the slot count becomes the
    /// second-largest distinct divisor, or 1. Divisors 1, 2 and 5 give 2 slots: divisor 1 goes into
    /// both, divisor 2 into slot 0, and divisor 5 into slot 1, the emptier one.
    /// </summary>
    private  IList<IRequestData>[] buildRequestData()
    {
      IDictionary<int, IList<IRequestData>> rqMap = new SortedDictionary<int, IList<IRequestData>>();
      IDictionary<int, int> dvMap = new SortedDictionary<int, int>();
      
      foreach (IRequestData requestData in requests)
      {
        int divisor = requestData.divisor;
        
        if (!dvMap.ContainsKey(divisor))
        {
          dvMap.Add(divisor, divisor);
        }
        
        IList<IRequestData> list;
        if (rqMap.ContainsKey(divisor))
        {
          list = rqMap[divisor];
        }
        else
        {
          list = new List<IRequestData>();
          rqMap.Add(divisor, list);
        }
        
        list.Add(requestData);
      }
      
      int size = 1;
      int divmax = 1;
      // Each larger divisor moves the previous maximum into size, so for 1, 2 and 5 size goes from
      // 1 to 2.
      foreach (KeyValuePair<int, int> pair in dvMap)
      {
        if (pair.Key > divmax)
        {
          size = divmax;
          divmax = pair.Key;
        }
      }
      
      IList<IRequestData>[] rqArr = new IList<IRequestData>[size];
      {
        for (int i = 0; i < size; i++)
        {
          rqArr[i] = new List<IRequestData>();
        }
        
        foreach (KeyValuePair<int, IList<IRequestData>> pair in rqMap)
        {
          // Finds the first slot with the fewest items to anchor this group; 999 only seeds the
          // search.
          int counter = 999;
          int offset = 0;
          
          for (int i = 0; i < size; i++)
          {
            if (counter > rqArr[i].Count)
            {
              counter = rqArr[i].Count;
              offset = i;
            }
          }

          int cycleTime = pair.Key;
          IList<IRequestData> list = pair.Value;
 
          for (int i = 0; i < size; i++)
          {  
            // Places the group in the anchor slot and in every slot whose distance from it, on
            // either side, is a multiple of the divisor.
            if ((i - offset) % cycleTime == 0)
            {
              foreach (IRequestData item in list)
              {
                rqArr[i].Add(item);
              }
            }
          }
        }
        
        return rqArr;
      }
    }
  }
}

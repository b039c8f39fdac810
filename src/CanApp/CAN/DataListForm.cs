/*
 * Shows raw pass-through messages in a grid and writes each shown message to the CAN data log. The
 * message handler calls rawHandler on its own thread, and rawHandler passes the message to
 * dispMsg. dispMsg decodes the message and calls setData, which uses Invoke to run on the UI
 * thread and update one grid row. If that succeeds, dispMsg writes a log line under lockObject.
 * Start and Stop run and halt the handler's thread, and the Test checkbox runs a thread that sends
 * made-up messages down the same path.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using SharedObjects;
using SharedObjects.Misc;
using SharedObjects.Protocol;
using SharedObjects.Api;
using DeviceApi;

namespace CanApp.CAN
{
    public partial class DataListForm : Form, IRawReceiver
    {
        /// <summary>
        /// Maps each ID string to its grid row index. Entries are added only when appendLogging is
        /// false, and setData keeps the indices in step when it drops the oldest row.
        /// </summary>
        Hashtable addressTable = new Hashtable();
        /// <summary>
        /// Time string of the last logged message, reused by addTxtBT so that comment lines carry
        /// that time.
        /// </summary>
        string secondsStr = string.Empty;
        /// <summary>
        /// Makes log writes from receiving threads (dispMsg) and from the UI thread (addTxtBT) take
        /// turns.
        /// </summary>
        object lockObject = new object();
        ILogging iLogging = null;
        IMiscFunc iMiscFunc = null;
        /// <summary>
        /// Goes up on every rawHandler call, even for messages dispMsg skips, so the # column can
        /// have gaps.
        /// </summary>
        long messageCounter = 0;
        IMessageHandler messageHandler = null;
        IFilterHandler filterHandler = null;
        System.Threading.Thread testMsgThread = null;
        /// <summary>
        /// Loop flag for testThread. Unchecking Test or closing the form clears it.
        /// </summary>
        bool doRun = false;
        bool appendLogging = false;

        public DataListForm(ILogging iLogging, IMiscFunc iMiscFunc, IFilterHandler filterHandler, IMessageHandler messageHandler)
        {
            this.iLogging = iLogging;
            this.iMiscFunc = iMiscFunc;
            this.filterHandler = filterHandler;
            this.messageHandler = messageHandler;
            InitializeComponent();
            // Makes the checkbox show the field's starting value.
            appendLoggingCB.Checked = appendLogging;

            // Mono's InvokeRequired is false for a control without a handle, so it is made here, on the UI thread, while the form is not shown yet.
            IntPtr handle = Handle;
            // Registration comes last because rawHandler may be called at once from another
            // thread, and setData relies on the handle made above.
            this.messageHandler.setRawReceiver(this);
        }

        public bool rawHandler(IPassThruMsg rxmsg)
        {
            dispMsg(messageCounter++, rxmsg);
            return false;
        }

        /// <summary>
        /// Has the same signature as setData so that Invoke can call setData again on the UI
        /// thread.
        /// </summary>
        private delegate bool setDataFunc(long counter, string timestamp, string msgIdStr, string valueData, int dataSize, int extraDataIndex);
        private bool setData(long counter, string timestamp, string msgIdStr, string valueData, int dataSize1, int extraDataIndex1)
        {
            bool retValue = false;

            // On a non-UI thread this blocks until the UI thread has run setData, then returns
            // that result.
            if (this.InvokeRequired)
            {
                try
                {
                    setDataFunc d = new setDataFunc(setData);
                    retValue = (bool)this.Invoke(d, new object[] { counter, timestamp, msgIdStr, valueData, dataSize1, extraDataIndex1 });
                }
                catch (System.Reflection.TargetParameterCountException pce)
                {
                    MessageBox.Show("Exception: " + pce.Message + "\r\nmsgIdStr='" + msgIdStr + "'", 
                        "Error", 
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
                catch (System.ObjectDisposedException)
                {
                }
                // An ObjectDisposedException while the form closes leaves the result false, so
                // dispMsg logs nothing.
                return retValue;
            }

            try
            {
                DataGridViewRowCollection rows = tracedata.Rows;

                // Keeps the grid near 1000 rows. Removing row 0 shifts every stored index down by
                // one, so a row at index 5 becomes 4. The ID stored at index 0 is dropped because
                // its row is gone.
                if (rows.Count > 1000)
                {
                    rows.RemoveAt(0);
                    Hashtable shiftedTable = new Hashtable();
                    foreach (DictionaryEntry entry in addressTable)
                    {
                        int storedIndex = (int)entry.Value;
                        if (storedIndex > 0)
                        {
                            shiftedTable.Add(entry.Key, storedIndex - 1);
                        }
                    }
                    addressTable = shiftedTable;
                }

                int rowIndex = 0;

                // When appendLogging is false, an ID seen before reuses its row and a new ID gets
                // a new row that is recorded in the table. When it is true, every message adds a
                // row and the table is left alone.
                if ((appendLogging == false) && addressTable.ContainsKey(msgIdStr))
                {
                    rowIndex = (int)addressTable[msgIdStr];
                }
                else
                {
                    rowIndex = rows.Add(1);
                    if (appendLogging == false)
                    {
                        addressTable.Add(msgIdStr, rowIndex);
                    }
                }
                DataGridViewRow row = rows[rowIndex];
                DataGridViewCellCollection cells = row.Cells;

                cells[0].Value = counter;
                cells[1].Value = timestamp;
                cells[2].Value = msgIdStr;
                // DS and EDI are shown as two-digit lowercase hex, so 7 becomes "07".
                cells[3].Value = dataSize1.ToString("x2");
                cells[4].Value = extraDataIndex1.ToString("x2");
                cells[5].Value = valueData;
                retValue = true;
            }
            catch { }

            return retValue;
        }

        private void DataListForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            doRun = false;
            stopHandler();
        }

        private bool dispMsg(long msgCount, IPassThruMsg rxmsg)
        {
            bool retValue = false;

            // A message with RxStatus bit value 2 set is neither shown nor logged, yet the method
            // still returns true.
            if ((rxmsg.RxStatus & 2) != 0)
            {
                return true;
            }

            // The first four data bytes form the ID, most significant byte first. For example, 00
            // 00 01 23 gives msgId 0x123 and msgIdStr "00 00 01 23 " with a trailing space. A
            // message shorter than 4 bytes returns false.
            if (rxmsg.DataSize >= 4)
            {
                int msgId = 0;
                string ts = rxmsg.Timestamp.ToString();
                string msgIdStr = string.Empty;
                for (int i = 0; i < 4; i++)
                {
                    msgId = ( msgId << 8 ) | ( rxmsg.Data[i] & 0xff );
                    msgIdStr += string.Format("{0:x2} ", rxmsg.Data[i] & 0xff);
                }

                string valueData = string.Empty;
                // The remaining bytes become space-separated hex, such as "01 02 03".
                for (int i = 4; i < rxmsg.DataSize; i++)
                {
                    if (i > 4)
                    {
                        valueData += " ";
                    }
                    valueData += string.Format("{0:x2}", rxmsg.Data[i] & 0xff);
                }
                retValue = setData(msgCount, ts, msgIdStr, valueData, rxmsg.DataSize, rxmsg.ExtraDataIndex);
                // The log line is written only after the grid has been updated.
                if (retValue)
                {
                    System.IO.TextWriter canDataLogWriter = iLogging.getCanDataLogWriter();
                    if (canDataLogWriter != null)
                    {
                        // The time comes from the clock, not from the message timestamp.
                        secondsStr = iMiscFunc.getSecondsStr(System.DateTime.Now.Ticks);
                        lock (lockObject)
                        {
                            canDataLogWriter.Write(secondsStr);
                            canDataLogWriter.Write(" 1  ");
                            // The ID is written as hex without leading zeros and padded to 16
                            // characters. The length after "d " is the payload size, DataSize
                            // minus 4, so 7 gives 3.
                            canDataLogWriter.Write(string.Format("{0:x}", msgId).PadRight(16));
                            canDataLogWriter.Write("Tx   ");
                            canDataLogWriter.Write("d ");
                            canDataLogWriter.Write(string.Format("{0:x}", rxmsg.DataSize - 4) + " ");
                            canDataLogWriter.WriteLine(valueData);
                            canDataLogWriter.Flush();
                        }
                    }
                }
            }

            return retValue;
        }

        private void addTxtBT_Click(object sender, EventArgs e)
        {
            System.IO.TextWriter canDataLogWriter = iLogging.getCanDataLogWriter();
            if (canDataLogWriter != null)
            {
                lock (lockObject)
                {
                    // The comment line reuses the time of the last logged message. It is not
                    // flushed here.
                    canDataLogWriter.WriteLine(secondsStr + "    Comment: 0 " + textBox1.Text);
                }
            }
        }

        private void startBT_Click(object sender, EventArgs e)
        {
            // The raw logger filter is set before the handler's thread starts.
            filterHandler.setRawLoggerFilter();
            messageHandler.startThread();
            iLogging.appendText("Thread started.\r\n");
            startBT.Enabled = false;
            stopBT.Enabled = true;
        }

        private void stopBT_Click(object sender, EventArgs e)
        {
            stopHandler();
            iLogging.appendText("Thread stopped.\r\n");
            startBT.Enabled = true;
            stopBT.Enabled = false;
        }

        private void stopHandler()
        {
            messageHandler.stopThread();
        }

        private void testMessage(long e1, int timeout)
        {
            // Builds a 7-byte message whose byte 3 is random from 0 to 5, so test traffic fills at
            // most six ID rows in update mode. The sleep afterwards sets the pace.
            IPassThruMsg msg = PassThruMsg.getMaskedMsg(5);

            msg.Timestamp = 0x632714ec;
            msg.DataSize = 7;
            Random r1 = new Random();
            int i1 = r1.Next(0, 6);
            msg.Data[3] = (byte)i1;
            msg.Data[4] = 0x01;
            msg.Data[5] = 0x02;
            msg.Data[6] = 0x03;

            dispMsg((long)e1, msg);

            System.Threading.Thread.Sleep(timeout);

            return;
        }

        private void testThread()
        {
            doRun = true;
            long counter = 0;

            while (doRun)
            {
                // The value is read on each pass, so a change applies from the next message on.
                int timeout = (int)timeoutUD.Value;
                testMessage(counter++, timeout);
            }
        }


        private void testCB_CheckedChanged(object sender, EventArgs e)
        {
            var cb = (CheckBox)sender;

            if (cb.Checked)
            {
                testMsgThread =
                    new System.Threading.Thread(new System.Threading.ThreadStart(testThread));
                testMsgThread.Name = "Test Msg";
                // As a background thread it does not keep the process alive.
                testMsgThread.IsBackground = true;
                testMsgThread.Start();
            }
            else
            {
                // Clearing the flag lets the loop end after its current sleep. The wait is the
                // timeout plus 500 ms, so 1000 gives 1500 ms.
                doRun = false;
                // It ends by itself after its sleep and its Invokes; Mono may crash aborting a waiting thread.
                Utils.joinThread(testMsgThread, (int)timeoutUD.Value + 500);
                testMsgThread.Abort();
                testMsgThread.Interrupt();
                testMsgThread.Join(4000);
                testMsgThread = null;
            }
            return;
        }

        private void appendLoggingCB_CheckedChanged(object sender, EventArgs e)
        {
            // The new mode applies from the next setData call. Rows already in the grid and table
            // entries stay as they are.
            appendLogging = appendLoggingCB.Checked;
        }
    }
}

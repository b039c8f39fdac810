/*
 * Start turns the two text boxes into one CAN message and registers it as a periodic message with
 * the message handler, which keeps it in periodicId. Stop hands that id back, and the Stop button
 * and closing the window both lead there. While periodicId is -1 nothing is repeating, and only
 * one frame can be registered at a time because Start is disabled while it runs.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DeviceApi;
using Protocol;
using SharedObjects;
using SharedObjects.Api;
using SharedObjects.Misc;
using SharedObjects.Protocol;

namespace UserInterface.GUI.Special
{
    /// <summary>
    /// The Volvo CAN-bus workaround (vehicle capability "VC1"): these cars only answer on the
    /// diagnostic bus while a wake-up frame is repeated on it. The window has the adapter repeat the
    /// given frame (every 3 s) through the connection's message handler until stopped or closed.
    /// </summary>
    public class VolvoForm : Form
    {
        private readonly ILogging iLogging;
        private readonly IProtocolHandler protocolHandler;
        private readonly MessageHandler messageHandler;
        private readonly uint msgFlags;
        private readonly TextBox idBox = new TextBox { Text = "0x000FFFFE" };
        private readonly TextBox dataBox = new TextBox { Text = "D8 00 00 00 00 00 00 00" };
        private readonly Button startButton = new Button { Text = "Start" };
        private readonly Button stopButton = new Button { Text = "Stop", Enabled = false };
        /// <summary>
        /// The handler's id for the repeating frame, or -1 when none is running; stop only calls
        /// the handler when it is 0 or more.
        /// </summary>
        private int periodicId = -1;

        public VolvoForm(ILogging iLogging, IPassThruConnection passThruConnection, IProtocolHandler protocolHandler, MessageHandler messageHandler, uint msgFlags)
        {
            this.iLogging = iLogging;
            this.protocolHandler = protocolHandler;
            this.messageHandler = messageHandler;
            this.msgFlags = msgFlags;
            Text = "Volvo CAN-bus workaround";
            ClientSize = new Size(360, 120);
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            table.Controls.Add(new Label { Text = "CAN id", AutoSize = true });
            table.Controls.Add(idBox);
            table.Controls.Add(new Label { Text = "Data", AutoSize = true });
            table.Controls.Add(dataBox);
            table.Controls.Add(startButton);
            table.Controls.Add(stopButton);
            dataBox.Width = idBox.Width = 220;
            Controls.Add(table);
            startButton.Click += (s, e) => start();
            stopButton.Click += (s, e) => stop();
            // Closing the window stops the frame, so it does not keep repeating after the window
            // that could stop it is gone.
            FormClosing += (s, e) => stop();
        }

        private void start()
        {
            try
            {
                uint id = Utils.hexParse(idBox.Text);
                string[] tokens = dataBox.Text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // The message data is the 4-byte CAN id, most significant byte first, followed by
                // the data bytes. The defaults give 12 bytes: 00 0F FF FE D8 00 00 00 00 00 00 00.
                byte[] data = new byte[4 + tokens.Length];
                data[0] = (byte)(id >> 24);
                data[1] = (byte)(id >> 16);
                data[2] = (byte)(id >> 8);
                data[3] = (byte)id;
                for (int i = 0; i < tokens.Length; i++)
                    data[4 + i] = byte.Parse(tokens[i], NumberStyles.HexNumber);
                // An id above 0x7FF does not fit 11 bits, so the 29-bit flag is added to the
                // connection's flags; the default 0x000FFFFE is sent with an extended id.
                IPassThruMsg msg = new PassThruMsg(true, Protocols.CAN, 0, (int)(msgFlags | (id > 0x7FF ? (uint)PassThruConstants.txflags.CAN_29BIT_ID : 0)), 0, data.Length, 0, data);
                PassThruConstants.resultCode res = messageHandler.startPeriodicMessage(msg, out periodicId);
                string errtext;
                if (!messageHandler.errTestConnection(res, out errtext))
                {
                    MessageBox.Show(errtext, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // The id is reset so that a later stop does not try to stop a message that
                    // never started.
                    periodicId = -1;
                    return;
                }
                iLogging.appendTextLn("Volvo CAN-bus workaround started on " + protocolHandler.protocol.name + ".");
                startButton.Enabled = false;
                stopButton.Enabled = true;
            }
            catch (FormatException ex)
            {
                MessageBox.Show(ex.Message, "Invalid frame", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void stop()
        {
            // Stop also runs on closing and when nothing is running; this check limits the handler
            // call and the log line to a real stop, while the buttons are reset either way.
            if (periodicId >= 0)
            {
                messageHandler.stopPeriodicMessage(periodicId);
                periodicId = -1;
                iLogging.appendTextLn("Volvo CAN-bus workaround stopped.");
            }
            startButton.Enabled = true;
            stopButton.Enabled = false;
        }
    }
}

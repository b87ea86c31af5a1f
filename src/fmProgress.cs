/*
 * Downloads signal archives on a background thread while this dialog shows the current signal name
 * and counts finished signals on its bar. Showing the form starts the thread, so the public fields
 * must be set first. ReadSignals opens the serial port or TCP connection named in the app
 * settings, and Download asks for each signal's records in blocks through Exchange, which wraps
 * each request PDU in RTU or TCP framing and returns the reply PDU. Points in the time range go to
 * parent's StorePointCollection, and the form closes itself when the download ends or fails.
 */
namespace CalroRix
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Drawing;
    using System.IO;
    using System.IO.Ports;
    using System.Net.Sockets;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Downloads the signal archives from the controller over Modbus RTU (mode 2, serial port) or
    /// Modbus TCP (mode 3) with function 0x14 "Read File Record", and hands each signal's points to
    /// the chart window in parent.
    /// </summary>
    public class fmProgress : Form
    {
        /// <summary>
        /// Value 2 selects RTU over the serial port; any other value selects TCP, in ReadSignals
        /// and Exchange alike.
        /// </summary>
        public int i_Mode;
        public Signal[] signals;
        public DateTime dtStart;
        public DateTime dtStop;
        public fmChildform parent;
        /// <summary>
        /// Milliseconds, used as the serial ReadTimeout or the TCP ReceiveTimeout.
        /// </summary>
        public UInt16 timeout;
        private ProgressBar progressBar1;
        private Label lblSignal;
        private Thread thdRead;
        private byte address = Convert.ToByte(ConfigurationManager.AppSettings["DeviceAddress"]);
        private UInt16 transaction;

        public fmProgress()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.progressBar1 = new ProgressBar();
            this.lblSignal = new Label();
            base.SuspendLayout();
            this.progressBar1.Location = new Point(12, 40);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(360, 23);
            this.progressBar1.Step = 1;
            this.lblSignal.Location = new Point(12, 12);
            this.lblSignal.Name = "lblSignal";
            this.lblSignal.Size = new Size(360, 20);
            base.ClientSize = new Size(384, 80);
            base.Controls.Add(this.lblSignal);
            base.Controls.Add(this.progressBar1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "fmProgress";
            base.ShowInTaskbar = false;
            this.Text = "Загрузка данных";
            base.Shown += new EventHandler(this.fmProgress_Shown);
            base.ResumeLayout(false);
        }

        private void fmProgress_Shown(object sender, EventArgs e)
        {
            this.progressBar1.Maximum = this.signals.Length;
            this.thdRead = new Thread(this.ReadSignals);
            this.thdRead.IsBackground = true;
            this.thdRead.Start();
        }

        private void ReadSignals()
        {
            try
            {
                if (this.i_Mode == 2)
                {
                    using (SerialPort port = new SerialPort(ConfigurationManager.AppSettings["RtuPort"], Convert.ToInt32(ConfigurationManager.AppSettings["RtuBaudRate"]), Parity.None, 8, StopBits.One))
                    {
                        port.ReadTimeout = this.timeout;
                        port.Open();
                        this.Download(port.BaseStream);
                    }
                }
                else
                {
                    using (TcpClient client = new TcpClient(ConfigurationManager.AppSettings["TcpHost"], Convert.ToInt32(ConfigurationManager.AppSettings["TcpPort"])))
                    {
                        client.ReceiveTimeout = this.timeout;
                        this.Download(client.GetStream());
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors, timeouts from either stream included, land here; Invoke shows the
                // message on the UI thread and waits until it is dismissed, then the close below
                // is queued after success and failure alike.
                base.Invoke(new MethodInvoker(delegate { MessageBox.Show("Ошибка: " + ex.Message); }));
            }
            base.BeginInvoke(new MethodInvoker(base.Close));
        }

        // Reads the archive of each named signal and hands its points in the time range to the chart.
        private void Download(Stream stream)
        {
            foreach (Signal signal in this.signals)
            {
                if (signal.signame == null)
                {
                    continue;
                }
                base.Invoke(new MethodInvoker(delegate { this.lblSignal.Text = signal.signame; }));
                List<atPoint> points = new List<atPoint>();
                // An archive record is 4 registers: seconds since 01.01.2000 and a float value,
                // high word first. Blocks of 30 records are read until a short block or the end.
                for (int first = 0; ; first += 30)
                {
                    // The request is function 0x14, byte count 7, then one sub-request: reference
                    // type 6, file number signum, record number first and 120 registers, that is
                    // 30 records of 4. For signum 5 and first 30 the bytes are 14 07 06 00 05 00
                    // 1E 00 78.
                    byte[] reply = this.Exchange(stream, new byte[] { 0x14, 7, 6, (byte)(signal.signum >> 8), (byte)signal.signum, (byte)(first >> 8), (byte)first, 0, 120 });
                    // 0x94 is function 0x14 with the exception bit set; exception code 2 is taken
                    // as the end of the archive, and any other code aborts the download.
                    if (reply[0] == 0x94)
                    {
                        if (reply[1] == 2)
                        {
                            break;
                        }
                        throw new IOException("контроллер ответил исключением " + reply[1]);
                    }
                    // reply[2] is the sub-response length, one reference-type byte plus 8 bytes a
                    // record: 241 gives (241-1)/8 = 30. Records start at reply[4], after function,
                    // total length, sub-length and reference type.
                    int count = (reply[2] - 1) / 8;
                    for (int i = 0; i < count; i++)
                    {
                        int at = 4 + i * 8;
                        DateTime time = new DateTime(2000, 1, 1).AddSeconds((uint)(reply[at] << 24 | reply[at + 1] << 16 | reply[at + 2] << 8 | reply[at + 3]));
                        // BitConverter reads in the machine's byte order; reversing the big-endian
                        // value bytes yields the float on a little-endian machine.
                        float value = BitConverter.ToSingle(new byte[] { reply[at + 7], reply[at + 6], reply[at + 5], reply[at + 4] }, 0);
                        // Both ends are inclusive; records outside the range are still read, so
                        // the whole archive is fetched.
                        if (time >= this.dtStart && time <= this.dtStop)
                        {
                            points.Add(new atPoint { XValue = time, YValue = value });
                        }
                    }
                    if (count < 30)
                    {
                        break;
                    }
                }
                this.parent.StorePointCollection(signal.signame, points.ToArray());
                base.Invoke(new MethodInvoker(this.progressBar1.PerformStep));
            }
        }

        // Sends one request PDU in the framing of the mode and returns the reply PDU.
        private byte[] Exchange(Stream stream, byte[] pdu)
        {
            byte[] frame;
            byte[] reply;
            if (this.i_Mode == 2)
            {
                frame = new byte[pdu.Length + 3];
                frame[0] = this.address;
                pdu.CopyTo(frame, 1);
                Crc(frame);
                stream.Write(frame, 0, frame.Length);
                // address, function, then the byte count or the exception code
                byte[] head = Read(stream, 3);
                // A reply with the exception bit set holds only the code after the function, so
                // just the 2 CRC bytes follow; otherwise head[2] data bytes and the CRC follow.
                byte[] rest = Read(stream, (head[1] & 0x80) != 0 ? 2 : head[2] + 2);
                frame = new byte[head.Length + rest.Length];
                head.CopyTo(frame, 0);
                rest.CopyTo(frame, head.Length);
                // The received CRC is kept aside, Crc overwrites the last two bytes with the one
                // computed over the rest, and the two must match.
                byte[] crc = { frame[frame.Length - 2], frame[frame.Length - 1] };
                Crc(frame);
                if (crc[0] != frame[frame.Length - 2] || crc[1] != frame[frame.Length - 1])
                {
                    throw new IOException("неверная контрольная сумма ответа");
                }
                reply = new byte[frame.Length - 3];
                Array.Copy(frame, 1, reply, 0, reply.Length);
                return reply;
            }
            this.transaction++;
            frame = new byte[pdu.Length + 7];
            frame[0] = (byte)(this.transaction >> 8);
            frame[1] = (byte)this.transaction;
            // Bytes 2 and 3, the protocol identifier, stay 0. The length counts the unit
            // identifier plus the PDU, 10 for the 9-byte request, and only its low byte is set.
            frame[5] = (byte)(pdu.Length + 1);
            frame[6] = this.address;
            pdu.CopyTo(frame, 7);
            stream.Write(frame, 0, frame.Length);
            byte[] mbap = Read(stream, 7);
            // The length in mbap[4] and mbap[5] includes the unit identifier already read as
            // mbap[6], hence minus one.
            return Read(stream, (mbap[4] << 8 | mbap[5]) - 1);
        }

        private static byte[] Read(Stream stream, int count)
        {
            byte[] buf = new byte[count];
            for (int done = 0; done < count; )
            {
                int n = stream.Read(buf, done, count - done);
                if (n == 0)
                {
                    throw new IOException("соединение закрыто");
                }
                done += n;
            }
            return buf;
        }

        // Writes the CRC-16/Modbus of the frame, low byte first, into its last two bytes.
        private static void Crc(byte[] frame)
        {
            int crc = 0xFFFF;
            for (int i = 0; i < frame.Length - 2; i++)
            {
                crc ^= frame[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
                }
            }
            frame[frame.Length - 2] = (byte)crc;
            frame[frame.Length - 1] = (byte)(crc >> 8);
        }
    }
}

// Stands in for the controller, a device: it answers Modbus function 0x14 "Read File Record" for
// signal archives read from a text file, with one record a line "number;dd.MM.yyyy HH:mm:ss;value".
// It listens on 127.0.0.1 on one port with Modbus TCP framing and on one port with RTU framing
// carried over the TCP connection.
// Usage: ControllerStandIn <archive file> [tcp port, 502] [rtu port, 1502] [device address, 1]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ControllerStandIn
{
    static class Program
    {
        // The records of each signal number in file order, 8 bytes each: seconds since 01.01.2000
        // and the float value, both big-endian.
        static readonly Dictionary<int, List<byte[]>> archive = new Dictionary<int, List<byte[]>>();
        static byte address;

        static void Main(string[] args)
        {
            foreach (string line in File.ReadAllLines(args[0]))
            {
                string[] fields = line.Split(';');
                if (fields.Length < 3)
                {
                    continue;
                }
                int number = int.Parse(fields[0]);
                DateTime time = DateTime.ParseExact(fields[1], "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                byte[] record = new byte[8];
                BigEndian(BitConverter.GetBytes((uint)(time - new DateTime(2000, 1, 1)).TotalSeconds)).CopyTo(record, 0);
                BigEndian(BitConverter.GetBytes(float.Parse(fields[2], CultureInfo.InvariantCulture))).CopyTo(record, 4);
                if (!archive.ContainsKey(number))
                {
                    archive[number] = new List<byte[]>();
                }
                archive[number].Add(record);
            }
            address = args.Length > 3 ? byte.Parse(args[3]) : (byte)1;
            TcpListener tcp = new TcpListener(IPAddress.Loopback, args.Length > 1 ? int.Parse(args[1]) : 502);
            TcpListener rtu = new TcpListener(IPAddress.Loopback, args.Length > 2 ? int.Parse(args[2]) : 1502);
            tcp.Start();
            rtu.Start();
            new Thread(() => Listen(rtu, true)) { IsBackground = true }.Start();
            Console.WriteLine("Controller stand-in ready");
            Listen(tcp, false);
        }

        static byte[] BigEndian(byte[] bytes)
        {
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }

        static void Listen(TcpListener listener, bool rtu)
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client, rtu)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client, bool rtu)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                try
                {
                    while (true)
                    {
                        if (rtu)
                        {
                            byte[] head = Read(stream, 2);
                            byte[] pdu;
                            if (head[1] == 0x14)
                            {
                                byte[] count = Read(stream, 1);
                                pdu = new byte[2 + count[0]];
                                pdu[0] = 0x14;
                                pdu[1] = count[0];
                                Read(stream, count[0]).CopyTo(pdu, 2);
                                // The request's CRC is read and dropped unchecked, and the address
                                // in head[0] is never compared. A Modbus RTU device gives no
                                // answer to a frame with a wrong CRC or another device's address.
                                Read(stream, 2);
                            }
                            else
                            {
                                // An unknown function's length is unknown: drop what has arrived.
                                Thread.Sleep(50);
                                while (stream.DataAvailable)
                                {
                                    stream.ReadByte();
                                }
                                pdu = new byte[] { head[1] };
                            }
                            byte[] answer = Answer(pdu);
                            byte[] frame = new byte[answer.Length + 3];
                            frame[0] = address;
                            answer.CopyTo(frame, 1);
                            Crc(frame);
                            stream.Write(frame, 0, frame.Length);
                        }
                        else
                        {
                            byte[] mbap = Read(stream, 7);
                            byte[] answer = Answer(Read(stream, (mbap[4] << 8 | mbap[5]) - 1));
                            mbap[4] = (byte)((answer.Length + 1) >> 8);
                            mbap[5] = (byte)(answer.Length + 1);
                            stream.Write(mbap, 0, mbap.Length);
                            stream.Write(answer, 0, answer.Length);
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        // Answers a request PDU: the records asked for, exception 02 for a first record past the
        // end of the archive, exception 01 for any other function.
        static byte[] Answer(byte[] pdu)
        {
            if (pdu[0] != 0x14)
            {
                return new byte[] { (byte)(pdu[0] | 0x80), 1 };
            }
            // Only the first sub-request is read, and its reference type byte is not checked,
            // although Modbus allows several sub-requests in one Read File Record request.
            int file = pdu[3] << 8 | pdu[4];
            int first = pdu[5] << 8 | pdu[6];
            int registers = pdu[7] << 8 | pdu[8];
            List<byte[]> records;
            if (!archive.TryGetValue(file, out records) || first >= records.Count)
            {
                return new byte[] { 0x94, 2 };
            }
            int count = Math.Min(registers / 4, records.Count - first);
            byte[] reply = new byte[4 + count * 8];
            reply[0] = 0x14;
            reply[1] = (byte)(reply.Length - 2);
            reply[2] = (byte)(1 + count * 8);
            reply[3] = 6;
            for (int i = 0; i < count; i++)
            {
                records[first + i].CopyTo(reply, 4 + i * 8);
            }
            return reply;
        }

        static byte[] Read(Stream stream, int count)
        {
            byte[] buf = new byte[count];
            for (int done = 0; done < count; )
            {
                int n = stream.Read(buf, done, count - done);
                if (n == 0)
                {
                    throw new IOException("connection closed");
                }
                done += n;
            }
            return buf;
        }

        // Writes the CRC-16/Modbus of the frame, low byte first, into its last two bytes.
        static void Crc(byte[] frame)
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

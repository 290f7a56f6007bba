// Stand-in for SQL Server 2000, for tests and tries only: it speaks just enough TDS for
// System.Data.SqlClient and answers Utility_Help's table and field queries from a list of tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public class SqlServerStandIn
{
    public static void Main(string[] args)
    {
        Serve(File.ReadAllLines(args[0]));
        Thread.Sleep(Timeout.Infinite);
    }

    // Listens on 127.0.0.1:1433 and returns; each line is a table: its name, then its fields.
    public static void Serve(string[] lines)
    {
        List<string[]> tables = lines.Select(l => l.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).Where(t => t.Length > 0).ToList();
        TcpListener listener = new TcpListener(IPAddress.Loopback, 1433);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Talk(client.GetStream(), tables)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }

    static void Talk(Stream stream, List<string[]> tables)
    {
        BinaryReader reader = new BinaryReader(stream);
        MemoryStream message = new MemoryStream();
        try
        {
            byte[] head;
            while ((head = reader.ReadBytes(8)).Length == 8)
            {
                byte[] part = reader.ReadBytes((head[2] << 8 | head[3]) - 8);
                message.Write(part, 0, part.Length);
                if ((head[1] & 1) == 1)
                {
                    byte[] body = Answer(head[0], message.ToArray(), tables);
                    message.SetLength(0);
                    int length = body.Length + 8;
                    stream.Write(new byte[] { 4, 1, (byte)(length >> 8), (byte)length, 0, 0, 1, 0 }, 0, 8);
                    stream.Write(body, 0, body.Length);
                }
            }
        }
        catch (IOException)
        {
        }
    }

    static byte[] Answer(byte type, byte[] message, List<string[]> tables)
    {
        MemoryStream buffer = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(buffer);
        if (type == 0x12)
        {
            // PRELOGIN: VERSION, then ENCRYPTION = 2 (not supported).
            writer.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 8, 0, 0, 0, 0, 0, 2 });
            return buffer.ToArray();
        }
        // Any LOGIN7 gets this acknowledgement whatever user and password it carries, whereas SQL
        // Server checks them.
        if (type == 0x10)
        {
            // LOGIN7: LOGINACK with TDS 7.2, then DONE.
            writer.Write(new byte[] { 0xAD, 10, 0, 1, 0x72, 9, 0, 2, 0, 0, 0, 0, 0 });
            Done(writer, 0);
            return buffer.ToArray();
        }
        int skip = BitConverter.ToInt32(message, 0);
        string sql = Encoding.Unicode.GetString(message, skip, message.Length - skip);
        string column = "name";
        IEnumerable<string> rows = tables.Select(t => t[0]);
        // No SQL is run: a batch naming syscolumns gets the fields of the table in d.name='…', any
        // other batch gets every table name, unlike SQL Server, which runs the query it receives.
        if (sql.Contains("syscolumns"))
        {
            column = "字段名";
            string name = Regex.Match(sql, "d\\.name='((?:[^']|'')*)'").Groups[1].Value.Replace("''", "'");
            rows = tables.Where(t => t[0] == name).SelectMany(t => t.Skip(1));
        }
        // COLMETADATA: one nvarchar(4000) column with collation 09 04 D0 00 34.
        writer.Write(new byte[] { 0x81, 1, 0, 0, 0, 0, 0, 0, 0, 0xE7, 0x40, 0x1F, 9, 4, 0xD0, 0, 0x34, (byte)column.Length });
        writer.Write(Encoding.Unicode.GetBytes(column));
        int count = 0;
        foreach (string row in rows)
        {
            byte[] value = Encoding.Unicode.GetBytes(row);
            writer.Write((byte)0xD1);
            writer.Write((short)value.Length);
            writer.Write(value);
            count++;
        }
        Done(writer, count);
        return buffer.ToArray();
    }

    static void Done(BinaryWriter writer, long count)
    {
        writer.Write((byte)0xFD);
        writer.Write((short)0x10);
        writer.Write((short)0);
        writer.Write(count);
    }
}

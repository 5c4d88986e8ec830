// SQL Server stand-in for KsSubSys: not SQL Server. It listens on 127.0.0.1, speaks the part of
// TDS 7.4 that System.Data.SqlClient uses (prelogin without encryption, login for any user, SQL
// batches, RPC calls of stored procedures and of sp_executesql) and does the work in SQLite.
// Start: mono SqlServerStub.exe <database file> <schema file> [port, default 1433]
// The database is made from the schema file (batches split by GO) when the file doesn't exist;
// "create procedure Name @p type, ... as <statement>" batches are kept and run by name, and
// "select top N ..." is run as "select ... limit N" and N'text' as 'text'.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

/// <summary>
/// Runs a minimal TDS server over SQLite, with one thread per client. Main builds or opens the
/// database file, keeps each procedure's body in Procs, and then accepts connections. Serve reads
/// each message through ReadMessage and answers prelogin and login. For batches and RPCs it runs
/// the Translate'd SQL on the one shared connection under lock (Db), and Send splits the reply into
/// packets.
/// </summary>
class SqlServerStub
{
	static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
	static Dictionary<string, string> Procs = new Dictionary<string, string>();
	static SqliteConnection Db;

	static void Main(string[] args)
	{
		bool fresh = !File.Exists(args[0]);
		Db = new SqliteConnection("Data Source=" + args[0]);
		Db.Open();
		foreach (string batch in Regex.Split(File.ReadAllText(args[1]), @"^\s*go\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
		{
			Match m = Regex.Match(batch, @"^\s*create\s+procedure\s+(\w+)(.*?)\bas\b(.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
			if (m.Success) Procs[m.Groups[1].Value.ToLower()] = m.Groups[3].Value;
			else if (fresh && batch.Trim().Length > 0) new SqliteCommand(Translate(batch), Db).ExecuteNonQuery();
		}
		TcpListener listener = new TcpListener(IPAddress.Loopback, args.Length > 2 ? int.Parse(args[2]) : 1433);
		listener.Start();
		Console.WriteLine("SqlServerStub listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			new Thread(() => Serve(client)) { IsBackground = true }.Start();
		}
	}

	static void Serve(TcpClient client)
	{
		int packetSize = 4096;
		try
		{
			NetworkStream net = client.GetStream();
			byte type;
			byte[] msg;
			while ((msg = ReadMessage(net, out type)) != null)
			{
				MemoryStream o = new MemoryStream();
				BinaryWriter w = new BinaryWriter(o, Encoding.Unicode);
				if (type == 0x12) PreLogin(w);
				else if (type == 0x10) packetSize = Login(msg, w);
				else if (type == 0x06) Done(w, 0xFD, 0x20, 0);
				else
				{
					lock (Db)
					{
						try
						{
							if (type == 0x01) Execute(w, Encoding.Unicode.GetString(msg, Skip(msg), msg.Length - Skip(msg)), null, false);
							else Rpc(msg, w);
						}
						catch (Exception ex)
						{
							Error(w, ex.Message);
							Done(w, type == 0x01 ? (byte)0xFD : (byte)0xFE, 0x02, 0);
						}
					}
				}
				Send(net, o.ToArray(), packetSize);
			}
		}
		catch (IOException) { }
		finally { client.Close(); }
	}

	static byte[] ReadMessage(Stream s, out byte type)
	{
		MemoryStream msg = new MemoryStream();
		byte[] head = new byte[8];
		type = 0;
		do
		{
			if (!ReadFull(s, head, 8)) return null;
			type = head[0];
			byte[] body = new byte[(head[2] << 8 | head[3]) - 8];
			if (!ReadFull(s, body, body.Length)) return null;
			msg.Write(body, 0, body.Length);
		} while ((head[1] & 0x01) == 0);
		return msg.ToArray();
	}

	static bool ReadFull(Stream s, byte[] b, int n)
	{
		for (int got = 0, r; got < n; got += r)
			if ((r = s.Read(b, got, n - got)) <= 0) return false;
		return true;
	}

	static void Send(Stream s, byte[] data, int packetSize)
	{
		int at = 0, id = 1;
		do
		{
			int n = Math.Min(packetSize - 8, data.Length - at);
			byte[] p = new byte[n + 8];
			p[0] = 0x04;
			p[1] = (byte)(at + n >= data.Length ? 1 : 0);
			p[2] = (byte)((n + 8) >> 8);
			p[3] = (byte)(n + 8);
			p[6] = (byte)id++;
			Array.Copy(data, at, p, 8, n);
			s.Write(p, 0, p.Length);
			at += n;
		} while (at < data.Length);
	}

	static void PreLogin(BinaryWriter w)
	{
		// VERSION at 16 (6 bytes), ENCRYPTION at 22 (1 byte: not supported), MARS at 23 (off).
		w.Write(new byte[] { 0, 0, 16, 0, 6, 1, 0, 22, 0, 1, 4, 0, 23, 0, 1, 0xFF, 14, 0, 0, 0, 0, 0, 2, 0 });
	}

	static int Login(byte[] msg, BinaryWriter w)
	{
		int packetSize = BitConverter.ToInt32(msg, 8);
		string db = Encoding.Unicode.GetString(msg, BitConverter.ToUInt16(msg, 68), BitConverter.ToUInt16(msg, 70) * 2);
		byte[] name = Encoding.Unicode.GetBytes("SqlServerStub");
		w.Write((byte)0xAD);
		w.Write((ushort)(10 + name.Length));
		w.Write(new byte[] { 1, 0x74, 0, 0, 4, (byte)(name.Length / 2) });
		w.Write(name);
		w.Write(new byte[] { 14, 0, 0, 0 });
		EnvChange(w, 1, BVarChar(db), BVarChar("master"));
		EnvChange(w, 7, new byte[] { 5, 0x09, 0x04, 0xD0, 0x00, 0x34 }, new byte[] { 0 });
		EnvChange(w, 4, BVarChar(packetSize.ToString()), BVarChar("4096"));
		Done(w, 0xFD, 0, 0);
		return packetSize;
	}

	static byte[] BVarChar(string s)
	{
		byte[] b = new byte[s.Length * 2 + 1];
		b[0] = (byte)s.Length;
		Encoding.Unicode.GetBytes(s, 0, s.Length, b, 1);
		return b;
	}

	static void EnvChange(BinaryWriter w, byte type, byte[] now, byte[] old)
	{
		w.Write((byte)0xE3);
		w.Write((ushort)(1 + now.Length + old.Length));
		w.Write(type);
		w.Write(now);
		w.Write(old);
	}

	static void Done(BinaryWriter w, byte token, ushort status, long count, ushort command = 0)
	{
		w.Write(token);
		w.Write(status);
		w.Write(command);
		w.Write(count);
	}

	static void Error(BinaryWriter w, string message)
	{
		byte[] text = Encoding.Unicode.GetBytes(message);
		byte[] server = BVarChar("SqlServerStub");
		w.Write((byte)0xAA);
		w.Write((ushort)(4 + 1 + 1 + 2 + text.Length + server.Length + 1 + 4));
		w.Write(50000);
		w.Write((byte)1);
		w.Write((byte)16);
		w.Write((ushort)message.Length);
		w.Write(text);
		w.Write(server);
		w.Write((byte)0);
		w.Write(1);
	}

	// Skips ALL_HEADERS, whose first four bytes give its own length.
	static int Skip(byte[] msg)
	{
		return BitConverter.ToInt32(msg, 0);
	}

	static void Rpc(byte[] msg, BinaryWriter w)
	{
		BinaryReader r = new BinaryReader(new MemoryStream(msg, Skip(msg), msg.Length - Skip(msg)), Encoding.Unicode);
		ushort len = r.ReadUInt16();
		string proc = len == 0xFFFF ? "#" + r.ReadUInt16() : Encoding.Unicode.GetString(r.ReadBytes(len * 2));
		r.ReadUInt16();
		List<KeyValuePair<string, object>> ps = new List<KeyValuePair<string, object>>();
		while (r.BaseStream.Position < r.BaseStream.Length)
		{
			string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
			r.ReadByte();
			ps.Add(new KeyValuePair<string, object>(name, ReadValue(r)));
		}
		string sql;
		if (proc == "#10")
		{
			sql = (string)ps[0].Value;
			ps.RemoveRange(0, Math.Min(2, ps.Count));
		}
		else if (!Procs.TryGetValue(proc.ToLower(), out sql)) throw new Exception("Could not find stored procedure '" + proc + "'.");
		Execute(w, sql, ps, true);
	}

	static object ReadValue(BinaryReader r)
	{
		byte type = r.ReadByte();
		if (type == 0xE7 || type == 0xEF || type == 0xA7 || type == 0xAF)
		{
			ushort max = r.ReadUInt16();
			r.ReadBytes(5);
			Encoding enc = type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.Default;
			if (max != 0xFFFF)
			{
				ushort n = r.ReadUInt16();
				return n == 0xFFFF ? null : enc.GetString(r.ReadBytes(n));
			}
			if (r.ReadUInt64() == ulong.MaxValue) return null;
			MemoryStream plp = new MemoryStream();
			for (int n; (n = r.ReadInt32()) > 0;) plp.Write(r.ReadBytes(n), 0, n);
			return enc.GetString(plp.ToArray());
		}
		if (type == 0x26)
		{
			r.ReadByte();
			byte n = r.ReadByte();
			return n == 0 ? null : n == 8 ? r.ReadInt64() : n == 4 ? r.ReadInt32() : n == 2 ? r.ReadInt16() : (object)r.ReadByte();
		}
		throw new Exception("The stand-in does not take parameters of TDS type 0x" + type.ToString("X2") + ".");
	}

	static string Translate(string sql)
	{
		sql = Regex.Replace(sql.Trim().TrimEnd(';'), @"(?<![\w'])N'", "'");
		return Regex.Replace(sql, @"^select\s+top\s+(\d+)\s+(.*)$", "select $2 limit $1", RegexOptions.Singleline | RegexOptions.IgnoreCase);
	}

	static void Execute(BinaryWriter w, string sql, List<KeyValuePair<string, object>> ps, bool rpc)
	{
		SqliteCommand cmd = new SqliteCommand(Translate(sql), Db);
		if (ps != null) foreach (KeyValuePair<string, object> p in ps) cmd.Parameters.AddWithValue(p.Key, p.Value);
		using (SqliteDataReader rd = cmd.ExecuteReader())
		{
			long count = 0;
			ushort command = (ushort)(rd.FieldCount > 0 ? 0xC1 : 0xC3);
			if (rd.FieldCount > 0)
			{
				List<object[]> rows = new List<object[]>();
				while (rd.Read())
				{
					object[] row = new object[rd.FieldCount];
					for (int i = 0; i < row.Length; i++)
					{
						try { row[i] = rd.GetValue(i); }
						catch (FormatException) { row[i] = rd.GetString(i); }
					}
					rows.Add(row);
				}
				Rows(w, rd, rows);
				count = rows.Count;
			}
			else count = Math.Max(rd.RecordsAffected, 0);
			if (rpc)
			{
				Done(w, 0xFF, 0x11, count, command);
				// The return status is always 0 here. SQL Server sends the value the procedure
				// returned.
				w.Write((byte)0x79);
				w.Write(0);
				Done(w, 0xFE, 0, 0);
			}
			else Done(w, 0xFD, 0x10, count, command);
		}
	}

	// COLMETADATA and ROW tokens; a column's TDS type comes from its first value that isn't
	// NULL, else from the declared type.
	static void Rows(BinaryWriter w, SqliteDataReader rd, List<object[]> rows)
	{
		int n = rd.FieldCount;
		Type[] types = new Type[n];
		for (int i = 0; i < n; i++)
		{
			types[i] = rd.GetFieldType(i);
			foreach (object[] row in rows)
				if (!(row[i] is DBNull)) { types[i] = row[i].GetType(); break; }
		}
		w.Write((byte)0x81);
		w.Write((ushort)n);
		for (int i = 0; i < n; i++)
		{
			w.Write(0);
			w.Write((ushort)1);
			Type t = types[i];
			if (t == typeof(bool)) w.Write(new byte[] { 0x68, 1 });
			else if (t == typeof(long)) w.Write(new byte[] { 0x26, 8 });
			else if (t == typeof(int) || t == typeof(short) || t == typeof(byte)) { w.Write(new byte[] { 0x26, 4 }); types[i] = typeof(int); }
			else if (t == typeof(double) || t == typeof(float) || t == typeof(decimal)) { w.Write(new byte[] { 0x6D, 8 }); types[i] = typeof(double); }
			else if (t == typeof(DateTime)) w.Write(new byte[] { 0x6F, 8 });
			else { w.Write((byte)0xE7); w.Write((ushort)8000); w.Write(Collation); types[i] = typeof(string); }
			w.Write(BVarChar(rd.GetName(i)));
		}
		foreach (object[] row in rows)
		{
			w.Write((byte)0xD1);
			for (int i = 0; i < n; i++)
			{
				object v = row[i];
				Type t = types[i];
				if (t == typeof(string))
				{
					if (v is DBNull) { w.Write((ushort)0xFFFF); continue; }
					string s = Convert.ToString(v);
					if (s.Length > 4000) s = s.Substring(0, 4000);
					w.Write((ushort)(s.Length * 2));
					w.Write(Encoding.Unicode.GetBytes(s));
					continue;
				}
				DateTime d = default(DateTime);
				if (v is DBNull || (t == typeof(DateTime) && !(v is DateTime) && !DateTime.TryParse(Convert.ToString(v), out d))) { w.Write((byte)0); continue; }
				if (t == typeof(bool)) { w.Write((byte)1); w.Write(Convert.ToBoolean(v)); }
				else if (t == typeof(long)) { w.Write((byte)8); w.Write(Convert.ToInt64(v)); }
				else if (t == typeof(DateTime))
				{
					if (v is DateTime) d = (DateTime)v;
					w.Write((byte)8);
					w.Write((d.Date - new DateTime(1900, 1, 1)).Days);
					w.Write((int)(d.TimeOfDay.TotalMilliseconds * 0.3));
				}
				else if (t == typeof(double)) { w.Write((byte)8); w.Write(Convert.ToDouble(v)); }
				else { w.Write((byte)4); w.Write(Convert.ToInt32(v)); }
			}
		}
	}
}

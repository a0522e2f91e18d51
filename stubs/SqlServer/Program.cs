// Stand-in for Microsoft SQL Server, which does not run here. It listens on 127.0.0.1 and speaks the
// part of TDS 7.4 that Mono's System.Data.SqlClient uses (PRELOGIN without encryption, LOGIN7, SQL
// batches and sp_executesql RPC calls), and runs each statement on a SQLite file through
// Mono.Data.Sqlite, after turning the few T-SQL forms that the program writes into SQLite's.
// Start: mono SqlServer.exe <sqlite file> <port> <database> <user> <password>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServer
{
	public class Program
	{
		public static void Main(string[] args)
		{
			// Listens only on the loopback address, so unlike SQL Server it accepts no connections
			// from other machines.
			TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[1]));
			listener.Start();
			Console.WriteLine("SQL Server stand-in on 127.0.0.1," + args[1] + " over " + args[0]);
			while (true)
			{
				Session s = new Session(listener.AcceptTcpClient(), args);
				Thread t = new Thread(s.Run);
				t.IsBackground = true;
				t.Start();
			}
		}

		/// <summary>The T-SQL that the program's own statements use, in SQLite's form.</summary>
		public static string Translate(string sql)
		{
			Match top = Regex.Match(sql, @"^\s*SELECT\s+TOP\s+(\d+)\s", RegexOptions.IgnoreCase);
			// TOP is rewritten only at the start of a statement, so SELECT TOP 5 a FROM t becomes
			// SELECT a FROM t LIMIT 5. A TOP inside a subquery reaches SQLite unchanged and fails
			// there.
			if (top.Success) sql = "SELECT " + sql.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
			sql = Regex.Replace(sql, @"\bdbo\.", "", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"CONVERT\s*\(\s*DATETIME\s*,\s*'([^']*)'\s*,\s*102\s*\)",
				m => "'" + DateTime.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm:ss") + "'",
				RegexOptions.IgnoreCase);
			return Regex.Replace(sql, @"(?<![\w'])N'", "'");
		}
	}

	class Session
	{
		static readonly byte[] collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		TcpClient client;
		NetworkStream ns;
		string[] args;
		SqliteConnection db;
		MemoryStream buf = new MemoryStream();
		BinaryWriter w;

		public Session(TcpClient _client, string[] _args)
		{
			client = _client;
			ns = client.GetStream();
			args = _args;
			w = new BinaryWriter(buf);
		}

		public void Run()
		{
			try
			{
				byte type;
				byte[] msg;
				bool open = true;
				while (open && (msg = Receive(out type)) != null)
				{
					if (type == 0x12) Prelogin();
					else if (type == 0x10) open = Login(msg);
					else if (type == 0x01)
					{
						int headers = BitConverter.ToInt32(msg, 0);
						Execute(Encoding.Unicode.GetString(msg, headers, msg.Length - headers), null);
					}
					else if (type == 0x03) Rpc(msg);
					else if (type == 0x06) Done(0x20, 0);
					Send();
				}
			}
			catch (IOException) { }
			finally
			{
				if (db != null) db.Dispose();
				client.Close();
			}
		}

		#region Packets
		byte[] Receive(out byte type)
		{
			MemoryStream m = new MemoryStream();
			byte[] h = new byte[8];
			type = 0;
			do
			{
				if (!Fill(h)) return null;
				type = h[0];
				byte[] body = new byte[(h[2] << 8 | h[3]) - 8];
				if (!Fill(body)) return null;
				m.Write(body, 0, body.Length);
			}
			while ((h[1] & 0x01) == 0);
			return m.ToArray();
		}

		bool Fill(byte[] _b)
		{
			for (int n = 0, r; n < _b.Length; n += r)
			{
				if ((r = ns.Read(_b, n, _b.Length - n)) == 0) return false;
			}
			return true;
		}

		/// <summary>Sends what the tokens wrote as a tabular result, in packets of at most 4096 bytes.</summary>
		void Send()
		{
			byte[] data = buf.ToArray();
			int pos = 0;
			byte id = 1;
			do
			{
				int n = Math.Min(4088, data.Length - pos);
				bool last = pos + n == data.Length;
				byte[] p = new byte[n + 8];
				p[0] = 0x04;
				p[1] = (byte)(last ? 0x01 : 0x00);
				p[2] = (byte)((n + 8) >> 8);
				p[3] = (byte)(n + 8);
				p[6] = id++;
				Buffer.BlockCopy(data, pos, p, 8, n);
				ns.Write(p, 0, p.Length);
				pos += n;
			}
			while (pos < data.Length);
			buf.SetLength(0);
		}
		#endregion

		#region Login
		void Prelogin()
		{
			// VERSION, ENCRYPTION (NOT_SUP), INSTOPT and MARS, then their data
			w.Write(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF });
			w.Write(new byte[] { 11, 0, 0, 0, 0, 0, 2, 0, 0 });
		}

		bool Login(byte[] m)
		{
			string user = Login7String(m, 40);
			byte[] pw = new byte[(m[46] | m[47] << 8) * 2];
			for (int i = 0; i < pw.Length; i++)
			{
				int x = m[(m[44] | m[45] << 8) + i] ^ 0xA5;
				pw[i] = (byte)((x << 4 | x >> 4) & 0xFF);
			}
			string database = Login7String(m, 68);
			if (database.Length == 0) database = args[2];
			// Only the one user and password given at start can log in, unlike a server with its
			// own logins.
			if (user != args[3] || Encoding.Unicode.GetString(pw) != args[4])
			{
				Error(18456, 14, "Login failed for user '" + user + "'.");
				return false;
			}
			if (!string.Equals(database, args[2], StringComparison.OrdinalIgnoreCase))
			{
				Error(4060, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.");
				return false;
			}
			db = new SqliteConnection("Data Source=" + args[0]);
			db.Open();
			MemoryStream t = new MemoryStream();
			BinaryWriter b = new BinaryWriter(t);
			b.Write(new byte[] { 1, 0x74, 0, 0, 4 });
			BVarchar(b, "Microsoft SQL Server");
			b.Write(new byte[] { 11, 0, 0, 0 });
			Token(0xAD, t);
			t.SetLength(0);
			b.Write((byte)1);
			BVarchar(b, database);
			BVarchar(b, "master");
			Token(0xE3, t);
			t.SetLength(0);
			b.Write(new byte[] { 7, 5 });
			b.Write(collation);
			b.Write((byte)0);
			Token(0xE3, t);
			Done(0, 0);
			return true;
		}

		static string Login7String(byte[] m, int _at)
		{
			return Encoding.Unicode.GetString(m, m[_at] | m[_at + 1] << 8, (m[_at + 2] | m[_at + 3] << 8) * 2);
		}
		#endregion

		#region Statements
		/// <summary>sp_executesql: the statement, the declaration of its parameters, then their values.</summary>
		void Rpc(byte[] m)
		{
			int p = BitConverter.ToInt32(m, 0);
			int nameLength = BitConverter.ToUInt16(m, p);
			p += 2;
			string proc = nameLength == 0xFFFF ? "" + BitConverter.ToUInt16(m, p) : Encoding.Unicode.GetString(m, p, nameLength * 2);
			p += (nameLength == 0xFFFF ? 2 : nameLength * 2) + 2;
			List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
			while (p < m.Length)
			{
				string name = Encoding.Unicode.GetString(m, p + 1, m[p] * 2);
				p += m[p] * 2 + 2;
				values.Add(new KeyValuePair<string, object>(name, ReadValue(m, ref p)));
			}
			// Any RPC other than sp_executesql gets error 2812, even one that SQL Server would
			// run.
			if ((proc != "10" && proc.ToLowerInvariant() != "sp_executesql") || values.Count < 2)
			{
				Error(2812, 16, "Could not find stored procedure '" + proc + "'.");
				return;
			}
			Execute((string)values[0].Value, values.GetRange(2, values.Count - 2));
		}

		static object ReadValue(byte[] m, ref int p)
		{
			byte type = m[p++];
			if (type == 0x26 || type == 0x6D)
			{
				int n = m[p + 1];
				p += 2 + n;
				if (n == 0) return DBNull.Value;
				if (type == 0x6D) return n == 4 ? BitConverter.ToSingle(m, p - n) : BitConverter.ToDouble(m, p - n);
				return n == 1 ? m[p - 1] : n == 2 ? BitConverter.ToInt16(m, p - n) : n == 4 ? BitConverter.ToInt32(m, p - n) : BitConverter.ToInt64(m, p - n);
			}
			if (type == 0x63)
			{
				p += 9;
				int n = BitConverter.ToInt32(m, p);
				p += 4 + Math.Max(n, 0);
				return n < 0 ? (object)DBNull.Value : Encoding.Unicode.GetString(m, p - n, n);
			}
			// Only a few parameter types are read; others, which SQL Server accepts, throw here.
			if (type != 0xE7 && type != 0xEF) throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
			int max = BitConverter.ToUInt16(m, p);
			p += 7;
			if (max != 0xFFFF)
			{
				int n = BitConverter.ToUInt16(m, p);
				p += 2;
				if (n == 0xFFFF) return DBNull.Value;
				p += n;
				return Encoding.Unicode.GetString(m, p - n, n);
			}
			long total = BitConverter.ToInt64(m, p);
			p += 8;
			if (total == -1) return DBNull.Value;
			MemoryStream s = new MemoryStream();
			for (int n; (n = BitConverter.ToInt32(m, p)) != 0; p += n)
			{
				p += 4;
				s.Write(m, p, n);
			}
			p += 4;
			return Encoding.Unicode.GetString(s.ToArray());
		}

		void Execute(string sql, List<KeyValuePair<string, object>> _values)
		{
			try
			{
				using (SqliteCommand cmd = new SqliteCommand(Program.Translate(sql), db))
				{
					if (_values != null)
					{
						foreach (KeyValuePair<string, object> v in _values) cmd.Parameters.AddWithValue(v.Key, v.Value);
					}
					using (SqliteDataReader r = cmd.ExecuteReader())
					{
						long count = r.FieldCount > 0 ? Rows(r) : 0;
						Done(0x10, r.FieldCount > 0 ? count : Math.Max(r.RecordsAffected, 0));
					}
				}
			}
			catch (Exception ex)
			{
				buf.SetLength(0);
				// Every failure reports number 50000 with SQLite's message, not SQL Server's own
				// error number.
				Error(50000, 16, ex.Message);
			}
		}

		/// <summary>COLMETADATA and a ROW for each row: integers as bigint, reals as float, the rest as nvarchar(max).</summary>
		long Rows(SqliteDataReader r)
		{
			List<object[]> rows = new List<object[]>();
			while (r.Read())
			{
				object[] v = new object[r.FieldCount];
				r.GetValues(v);
				rows.Add(v);
			}
			char[] kinds = new char[r.FieldCount];
			MemoryStream t = new MemoryStream();
			BinaryWriter b = new BinaryWriter(t);
			b.Write((ushort)kinds.Length);
			for (int i = 0; i < kinds.Length; i++)
			{
				char kind = ' ';
				foreach (object[] v in rows)
				{
					if (v[i] == DBNull.Value) continue;
					char k = Kind(v[i].GetType());
					kind = kind == ' ' || kind == k ? k : kind == 's' || k == 's' ? 's' : 'f';
				}
				// Column types come from the values rather than a declared type. A column holding
				// 1 and 2.5 goes out as float, one holding 1 and 'x' goes out as nvarchar(max),
				// and one with only NULLs takes the reader's field type.
				kinds[i] = kind == ' ' ? Kind(r.GetFieldType(i)) : kind;
				b.Write(0);
				b.Write((ushort)1);
				if (kinds[i] == 's')
				{
					b.Write(new byte[] { 0xE7, 0xFF, 0xFF });
					b.Write(collation);
				}
				else b.Write(new byte[] { (byte)(kinds[i] == 'i' ? 0x26 : 0x6D), 8 });
				BVarchar(b, r.GetName(i));
			}
			w.Write((byte)0x81);
			w.Write(t.ToArray());
			foreach (object[] v in rows)
			{
				w.Write((byte)0xD1);
				for (int i = 0; i < kinds.Length; i++)
				{
					if (kinds[i] != 's')
					{
						w.Write((byte)(v[i] == DBNull.Value ? 0 : 8));
						if (v[i] == DBNull.Value) continue;
						if (kinds[i] == 'i') w.Write(Convert.ToInt64(v[i]));
						else w.Write(Convert.ToDouble(v[i]));
					}
					else if (v[i] == DBNull.Value) w.Write(-1L);
					else
					{
						// Dates are sent as text in yyyy-MM-dd HH:mm:ss form, not as datetime
						// values.
						byte[] s = Encoding.Unicode.GetBytes(v[i] is DateTime ? ((DateTime)v[i]).ToString("yyyy-MM-dd HH:mm:ss")
							: Convert.ToString(v[i], CultureInfo.InvariantCulture));
						w.Write((long)s.Length);
						if (s.Length > 0)
						{
							w.Write(s.Length);
							w.Write(s);
						}
						w.Write(0);
					}
				}
			}
			return rows.Count;
		}

		static char Kind(Type t)
		{
			// Booleans go out as the bigint 1 or 0, not as bit.
			if (t == typeof(long) || t == typeof(int) || t == typeof(short) || t == typeof(byte) || t == typeof(bool)) return 'i';
			return t == typeof(double) || t == typeof(float) || t == typeof(decimal) ? 'f' : 's';
		}
		#endregion

		#region Tokens
		void Token(byte _token, MemoryStream _body)
		{
			w.Write(_token);
			w.Write((ushort)_body.Length);
			w.Write(_body.ToArray());
		}

		void Done(ushort _status, long _count)
		{
			w.Write((byte)0xFD);
			w.Write(_status);
			w.Write((ushort)0);
			w.Write(_count);
		}

		/// <summary>An ERROR token and the DONE that ends the failed request.</summary>
		void Error(int _number, byte _class, string _message)
		{
			MemoryStream t = new MemoryStream();
			BinaryWriter b = new BinaryWriter(t);
			b.Write(_number);
			b.Write((byte)1);
			b.Write(_class);
			b.Write((ushort)_message.Length);
			b.Write(Encoding.Unicode.GetBytes(_message));
			BVarchar(b, "VPAR");
			BVarchar(b, "");
			b.Write(1);
			Token(0xAA, t);
			Done(0x02, 0);
		}

		static void BVarchar(BinaryWriter b, string _s)
		{
			b.Write((byte)_s.Length);
			b.Write(Encoding.Unicode.GetBytes(_s));
		}
		#endregion
	}
}

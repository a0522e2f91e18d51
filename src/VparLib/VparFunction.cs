/*
 * Helpers in three groups. Lenient conversions turn database values into string, int, decimal or
 * bool, falling back to "", 0 or a default instead of throwing. TripleDES encryption turns strings
 * into Base64 with a key derived from a passphrase. SQL Server calls each open their own
 * connection from the given connection string and report failure as "", null or -1 rather than an
 * exception. The conversions also serve the SQL calls, as GetSQLString passes ExecuteScalar's
 * result through ObjectToString.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace VparLib
{
	public class VparFunction
	{
		#region Chuyển đổi
		public string ObjectToString(object _value)
		{
			if (_value == null || _value == DBNull.Value) return "";
			return _value.ToString();
		}

		public int ObjectToInt(object _value)
		{
			try
			{
				// Uses invariant culture. Null gives 0, DBNull or text such as "1.5" throws and
				// gives 0, and the double 2.5 rounds to even, giving 2.
				return Convert.ToInt32(_value, CultureInfo.InvariantCulture);
			}
			catch
			{
				return 0;
			}
		}

		public decimal ObjectToDecimal(object _value)
		{
			try
			{
				return Convert.ToDecimal(_value, CultureInfo.InvariantCulture);
			}
			catch
			{
				return 0;
			}
		}

		public bool ObjectToBool(object _value)
		{
			return ObjectToBool(_value, false);
		}

		/// <summary>"True"/"False", or a number: non-zero is true; anything else gives _default.</summary>
		public bool ObjectToBool(object _value, bool _default)
		{
			bool b;
			decimal d;
			string s = ObjectToString(_value).Trim();
			if (bool.TryParse(s, out b)) return b;
			// "0.00" gives false and "-3" gives true; text such as "yes" matches neither parse and
			// gives _default.
			if (decimal.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d)) return d != 0;
			return _default;
		}

		public bool CheckLength(string _value)
		{
			return !string.IsNullOrEmpty(_value);
		}
		#endregion

		#region Mã hóa
		/// <summary>TripleDES keyed by the MD5 hash of _key; Base64 text.</summary>
		public string Encrypt(string _value, string _key)
		{
			byte[] b = Encoding.UTF8.GetBytes(_value);
			using (ICryptoTransform t = TripleDes(_key).CreateEncryptor())
			{
				return Convert.ToBase64String(t.TransformFinalBlock(b, 0, b.Length));
			}
		}

		public string Decrypt(string _value, string _key)
		{
			byte[] b = Convert.FromBase64String(_value);
			using (ICryptoTransform t = TripleDes(_key).CreateDecryptor())
			{
				return Encoding.UTF8.GetString(t.TransformFinalBlock(b, 0, b.Length));
			}
		}

		private static TripleDESCryptoServiceProvider TripleDes(string _key)
		{
			TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
			using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
			{
				// The MD5 hash is 16 bytes, which TripleDES takes as a two-part key. ECB uses no
				// IV, so the passphrase alone must match between Encrypt and Decrypt.
				des.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(_key));
			}
			des.Mode = CipherMode.ECB;
			des.Padding = PaddingMode.PKCS7;
			return des;
		}
		#endregion

		#region SQL
		/// <summary>The statement kept under _name in HT_SQLSTRING; "" when there is none.</summary>
		public string GetSQLString(string _name, string _ketnoi)
		{
			try
			{
				using (SqlConnection conn = new SqlConnection(_ketnoi))
				using (SqlCommand cmd = new SqlCommand("SELECT SQLSTRING FROM HT_SQLSTRING WHERE TENSQL=@TENSQL", conn))
				{
					cmd.Parameters.AddWithValue("@TENSQL", _name);
					conn.Open();
					// ExecuteScalar yields null when no row matches and DBNull when the value is
					// NULL; both become "".
					return ObjectToString(cmd.ExecuteScalar());
				}
			}
			catch
			{
				// A failed connection also gives "", the same as an unknown name.
				return "";
			}
		}

		/// <summary>The rows of _sql; null when the statement fails.</summary>
		public DataTable DT_DataTable(string _sql, string _ketnoi)
		{
			try
			{
				DataTable dt = new DataTable();
				using (SqlDataAdapter da = new SqlDataAdapter(_sql, _ketnoi))
				{
					da.Fill(dt);
				}
				return dt;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>Runs _sql; the rows it changed, or -1 when it fails.</summary>
		public int SQL_ExecuteNonQuery(string _sql, string _ketnoi)
		{
			try
			{
				using (SqlConnection conn = new SqlConnection(_ketnoi))
				using (SqlCommand cmd = new SqlCommand(_sql, conn))
				{
					conn.Open();
					return cmd.ExecuteNonQuery();
				}
			}
			catch
			{
				return -1;
			}
		}
		#endregion
	}
}

/*
 * Pins VparFunction's conversion helpers on database and text values, and checks that Encrypt
 * followed by Decrypt with the same key gives back Unicode text unchanged.
 */
using System;
using VparLib;
using Xunit;

namespace SENDEMAIL.Tests
{
	public class VparFunctionTests
	{
		VparFunction ftn = new VparFunction();

		[Fact]
		public void ConversionRulesOfRowValuesAndFileLines()
		{
			// Null and DBNull become empty, zero or false, and text that does not parse becomes
			// zero. ObjectToBool returns its second argument only for DBNull and empty text;
			// parsable values such as "False" or "0" override it.
			Assert.Equal("", ftn.ObjectToString(DBNull.Value));
			Assert.Equal("", ftn.ObjectToString(null));
			Assert.Equal(0, ftn.ObjectToInt(DBNull.Value));
			Assert.Equal(0, ftn.ObjectToInt(""));
			Assert.Equal(0, ftn.ObjectToInt("abc"));
			Assert.Equal(25, ftn.ObjectToInt("25"));
			Assert.Equal(14, ftn.ObjectToInt(14L));
			Assert.Equal(0m, ftn.ObjectToDecimal(DBNull.Value));
			Assert.Equal(0m, ftn.ObjectToDecimal("x"));
			Assert.Equal(1.5m, ftn.ObjectToDecimal("1.5"));
			Assert.Equal(25000m, ftn.ObjectToDecimal(25000.0));
			Assert.False(ftn.ObjectToBool(DBNull.Value));
			Assert.True(ftn.ObjectToBool(DBNull.Value, true));
			Assert.True(ftn.ObjectToBool("", true));
			Assert.True(ftn.ObjectToBool("True"));
			Assert.False(ftn.ObjectToBool("False", true));
			Assert.True(ftn.ObjectToBool(1L));
			Assert.False(ftn.ObjectToBool("0", true));
			Assert.False(ftn.CheckLength(null));
			Assert.False(ftn.CheckLength(""));
			Assert.True(ftn.CheckLength("a"));
		}

		[Fact]
		public void DecryptGivesBackWhatEncryptWrote()
		{
			string s = ftn.Encrypt("mật khẩu 123", "Vpar");
			// The encrypted form must differ from the input, and Decrypt with the same key must
			// restore it exactly, including Vietnamese diacritics.
			Assert.NotEqual("mật khẩu 123", s);
			Assert.Equal("mật khẩu 123", ftn.Decrypt(s, "Vpar"));
		}
	}
}

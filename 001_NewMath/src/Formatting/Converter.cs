/*
 * Converts byte arrays to uppercase hexadecimal text, two digits per byte with the high nibble
 * first, and parses digit pairs back into bytes.
 */
using System;

namespace NewMath.Formatting;

public class Converter
{
	public static string ByteArrayToHex(byte[] value)
	{
		char[] hexDigits = new char[checked((uint)(value.Length * 2))];
		for (int i = 0; i <= value.Length - 1; i++)
		{
			// Nibbles 0–9 add 48 to reach '0'–'9', and 10–15 add 55 to reach 'A'–'F'.
			byte b = Convert.ToByte(value[i] >> 4);
			hexDigits[i * 2] = Convert.ToChar((ushort)((b > 9) ? (b + 55) : (b + 48)));
			b = Convert.ToByte(value[i] & 0xF);
			hexDigits[i * 2 + 1] = Convert.ToChar((ushort)((b > 9) ? (b + 55) : (b + 48)));
		}
		return new string(hexDigits);
	}

	public static byte[] HexToByteArray(string value)
	{
		byte[] bytes = new byte[value.Length / 2];
		int byteIndex = 0;
		for (int i = 0; i < value.Length; i++)
		{
			// Each pass consumes two characters: codes up to 64 subtract 48, up to 96 subtract 55,
			// and above that 87, so "3f" gives 3 and 15, which make byte 63.
			byte b = Convert.ToByte(value[i]);
			b = ((b <= 96) ? ((b <= 64) ? ((byte)(b - 48)) : ((byte)(b - 55))) : ((byte)(b - 87)));
			i++;
			byte b2 = Convert.ToByte(value[i]);
			b2 = ((b2 <= 96) ? ((b2 <= 64) ? ((byte)(b2 - 48)) : ((byte)(b2 - 55))) : ((byte)(b2 - 87)));
			bytes[byteIndex] = Convert.ToByte((b << 4) + b2);
			byteIndex++;
		}
		return bytes;
	}
}

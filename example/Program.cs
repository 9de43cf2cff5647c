/*
 * Parses each argument as an unsigned code, decimal or 0x-prefixed hexadecimal, and prints every
 * name it has in ECError and in DN_NotifyCode, or says it has neither. An argument that does not
 * parse is reported and skipped, and the rest are still processed.
 */
using System;
using System.Globalization;
using EcMasterDotNet;

namespace EcCodes
{
	/// <summary>
	/// Names each code given on the command line as a master result (ECError) and as a notification
	/// (DN_NotifyCode, with its range).
	/// </summary>
	internal static class Program
	{
		private static int Main(string[] args)
		{
			if (args.Length == 0)
			{
				Console.WriteLine("usage: EcCodes <code> [<code> ...]   (decimal, or hexadecimal with 0x)");
				return 1;
			}
			foreach (string arg in args)
			{
				bool hex = arg.StartsWith("0x", StringComparison.OrdinalIgnoreCase);
				// NumberStyles.None rejects signs, spaces and separators, and AllowHexSpecifier
				// accepts digits only, so the 0x must be cut off first; a bare "0x" leaves an
				// empty string, which fails.
				if (!uint.TryParse(hex ? arg.Substring(2) : arg, hex ? NumberStyles.AllowHexSpecifier : NumberStyles.None, CultureInfo.InvariantCulture, out uint code))
				{
					Console.WriteLine("{0}: not a number", arg);
					continue;
				}
				// The unchecked cast keeps the bits, so 0x98110001 becomes a negative int and can
				// match enum members declared with that bit pattern.
				int value = unchecked((int)code);
				bool named = false;
				if (Enum.IsDefined(typeof(ECError), value))
				{
					Console.WriteLine("{0}: result {1}", arg, (ECError)value);
					named = true;
				}
				if (Enum.IsDefined(typeof(DN_NotifyCode), value))
				{
					// Shifting by 16 gives the range: 65546 is 0x1000A, so its range is 1.
					Console.WriteLine("{0}: notification {1}, range {2}", arg, (DN_NotifyCode)value, value >> 16);
					named = true;
				}
				if (!named)
				{
					Console.WriteLine("{0}: neither a result nor a notification code", arg);
				}
			}
			return 0;
		}
	}
}

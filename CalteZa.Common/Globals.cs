/*
 * Shared static state: two boolean flags and a 65-byte receive buffer.
 */
namespace CalteZa.Common
{
    internal static class Globals
    {
        public static bool dataRxDone;
        public static bool WriteOkay;
        public static byte[] rxBuffer = new byte[65];
    }	
}

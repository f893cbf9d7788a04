/*
 * Stores a 24-bit unsigned value as three bytes, converts it implicitly to and from int, and
 * exposes each byte by index.
 */
using System;

namespace DataTypes {

	[System.Serializable]
	public class Bits24 {
		byte low, mid, high;

		public Bits24() {
		}

		public Bits24(byte low, byte mid, byte high) {
			this.low  = low;
			this.mid  = mid;
			this.high = high;
		}

		/// <summary>
		/// Combines the bytes big end first, so high 1, mid 2, low 3 gives 0x010203 = 66051; the
		/// result always lies in 0..16777215.
		/// </summary>
		public static implicit operator int (Bits24 bits24) {
			int result = bits24.high;
			result <<= 8;
			result += bits24.mid;
			result <<= 8;
			result += bits24.low;
			return result;
		}

		/// <summary>
		/// Keeps only the low 24 bits in the default unchecked context, so -1 becomes 16777215 and
		/// does not round-trip.
		/// </summary>
		public static implicit operator Bits24 (int val) {
			byte low = (byte)val;
			val >>= 8;
			byte mid = (byte)val;
			val >>= 8;
			byte high = (byte)val;

			return new Bits24(low, mid, high);
		}

		/// <summary>
		/// Index 0 is low, 1 is mid and 2 is high; any other index throws.
		/// </summary>
		public byte this [int idx] {
			get {
				switch  (idx) {
				case 0:
					return low;
				case 1:
					return mid;
				case 2:
					return high;
				default:
					throw new Exception(idx + " not allowed as indexer");
				}
			}
			set {
				switch  (idx) {
				case 0:
					low = value;
					break;
				case 1:
					mid = value;
					break;
				case 2:
					high = value;
					break;
				default:
					throw new Exception(idx + " not allowed as indexer");
				}
			}
		}
	}
}

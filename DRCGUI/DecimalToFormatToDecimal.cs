/*
 * Converts between doubles and fixed-width two's-complement fixed-point hex strings, with MAXW
 * whole-number bits followed by MAXD fraction bits. Encoding splits the magnitude into whole and
 * fraction parts and turns them into bit arrays with LongtoBinary and
 * ConvertFromFractionToBinFormat. It joins them in nJoin, applies two's complement for negatives,
 * and zero-pads the hex. Decoding strips leading characters, expands the hex to bits, undoes two's
 * complement with SubtractOne plus inversion, and sums the whole and fraction weights. Every bit
 * array keeps its most significant bit at index 0, and each stage prints its bits to the console.
 */
using System;

namespace DRCGUI
{
	/// <summary>
	/// Summary description for DecimalToFormatToDecimal.
	/// </summary>
	class DecimalToFormatToDecimal
	{
		/// NOTES
		/// 23-bit hex data has to be 6 digits
		
		//
		// data member
		//
		public int MAXD;
		/// <summary>
		/// MAXW whole bits plus MAXD fraction bits give the width of every joined word.
		/// </summary>
		public int MAXW;
		public int[] nBinD;
		/// <summary>
		/// arrPowOf2[i] holds 2^(i+1), so 1/arrPowOf2[i] is the weight of fraction bit i (0.5,
		/// 0.25, ...).
		/// </summary>
		public double[] arrPowOf2;
		
		/// <summary>
		/// Whole bits first, then fraction bits; encoding reuses this across calls after
		/// ResetBinArray clears it.
		/// </summary>
		public int[] nJoin;
		public int[] nBinW;

		//
		// init
		//
		public DecimalToFormatToDecimal( int mW, int mD) {
			MAXW = mW;
			MAXD = mD;

			nBinD = new int[MAXD];
			arrPowOf2 = new double[MAXD];


			nJoin = new int[MAXW + MAXD];
			nBinW = new int[MAXW];

			InitializeArray();
			ResetBinArray();
		}

		//
		// reset all variable to 0
		//
		private void ResetBinArray() {
			for(int i=0; i<MAXD; i++)
				nBinD[i] = 0;

			for(int i=0; i<MAXW + MAXD; i++)
				nJoin[i] = 0;

			for(int i=0; i<MAXW; i++)
				nBinW[i] = 0;
		}
		//
		// init array of power of 2
		// reset all bin
		//
		private void InitializeArray() {
			for(int i=0; i<MAXD; i++) {
				arrPowOf2[i] = Math.Pow(2, i + 1);
			}

			ResetBinArray();
			
			System.Console.Write("\n");
		}

		//
		// convert fractional part into binary
		// testcase: 
		// @1. 0.345
		//
		private void ConvertFromFractionToBinFormat(double dBone) {

			int bFound = 0;
			// Greedy expansion: each pass picks the first j where 2^(j+1) >= 1/dBone, which is the
			// largest fraction weight not above dBone, sets that bit and subtracts it. Example
			// 0.75: j=0 removes 0.5, then j=1 removes 0.25, leaving bits 11.
			for(int i=0; i<MAXD; i++) {

				int j;
				for(j=0; j<MAXD; j++) {

					// Once dBone reaches 0, 1/dBone is infinity and no j matches, so later passes
					// change nothing. A remainder smaller than 2^-MAXD is dropped, which truncates
					// the value.
					if (arrPowOf2[j] >= 1/dBone) {
						bFound = 1;
						break;
					}
				}

				if (bFound == 1) {
					bFound = 0;
					dBone -= (double)1/arrPowOf2[j];
					nBinD[j] = 1;
				}
			}
		}

		/// <summary>
		/// Sets the bits of nBone, MSB at index 0, for values from 0 to 2^nSize-1. Each pass finds
		/// the smallest j with 2^j &gt;= nBone and clears the highest remaining power. Example
		/// nSize=4, nBone=5: 8&gt;5 sets index 1 (weight 4), then 1==1 sets index 3, giving 0101.
		/// The array is not cleared first.
		/// </summary>
		private void LongtoBinary(int[] pBin, int nSize, double nBone) {
			//
			if (nBone == 0)
				return;

			//
			//
			for(int i=0; i<nSize; i++) { // i=0 must be done || i < nSize
				for(int j=0; j <= nSize; j++) {

					double dTmp = (double)Math.Pow(2, j);

					if (dTmp == nBone) {
						pBin[nSize - j - 1] = 1;
						nBone -= Math.Pow(2, j);
						break;
					}
					else if (dTmp > nBone) {
						pBin[nSize - j] = 1;
						nBone -= Math.Pow(2, j - 1);
						break;
					}

				}

				//
				if (nBone == 0) {
					return;
				}
			}
		}

		/// <summary>
		/// Reads the array MSB first, so the last index has weight 1; the result is a double.
		/// </summary>
		private double BinaryToLong(int[] sBin, int nSize) {
			int nPower = 0;

			double dReturnValue = 0;
			for(int i=nSize-1; i >= 0; i--) {

				dReturnValue += sBin[i] * (double)Math.Pow(2, nPower);

				nPower++;
			}

			return dReturnValue;
		}

		
		/// <summary>
		/// Ripple-adds the carry from the last index toward index 0; a carry out of index 0 is
		/// discarded, so all ones plus 1 wraps to all zeros.
		/// </summary>
		private void AddOne(int[] p, int nSize, int nAddunDumTmp) {
			int nAddunDum = nAddunDumTmp;

			for(int i=nSize-1; i>=0; i--) {
				p[i] += nAddunDum;
					if (p[i] > 1) {
						p[i] = 0;
						nAddunDum = 1;
					}
					else
						nAddunDum = 0;
			}			
		}

		/// <summary>
		/// Example MAXW=5, MAXD=3, -2.5: whole 00010, fraction 100, joined 00010100, inverted
		/// 11101011, plus one 11101100 = EC, padded to "000000EC".
		/// </summary>
		public string FromDecimalTo25Or5_23HexString(double dBone) {
			//
			//
			ResetBinArray();

			System.Console.WriteLine("Given Number  = " + dBone);

			//
			//
			int bNegative = 0;
			if (dBone < 0) {
				bNegative = 1;
				dBone = -dBone;
			}

			//
			int nW = 0;
			double dF = 0;

			//
			//
			nW = (int)dBone;
			dF = dBone - nW;

			System.Console.WriteLine("WholeNumber part = " + nW);
			System.Console.WriteLine("Fractional  part = " + dF);

			//
			//
			LongtoBinary(nBinW, MAXW, nW);

			ConvertFromFractionToBinFormat(dF);


			//
			for(int i=0; i<MAXW; i++)
				nJoin[i] = nBinW[i];

			for(int i=MAXW; i<MAXW+MAXD; i++)
				nJoin[i] = nBinD[i-MAXW];

			// Two's complement over the full MAXW+MAXD width, so the sign lives in nJoin[0].
			if (bNegative == 1) {
				for(int i=0; i<MAXW+MAXD; i++) {
					if (nJoin[i] == 1)
						nJoin[i] = 0;
					else
						nJoin[i] = 1;
				}

				AddOne(nJoin, MAXW +MAXD, 1);
			}

			for(int i=0; i<MAXW+MAXD; i++)
				System.Console.Write(nJoin[i]);

			System.Console.Write("\n");
			

			long lH = (long)BinaryToLong(nJoin, MAXW + MAXD);

			return padForFile(lH.ToString("X"));
		}

		//
		// function : convert hex to bin
		// 
		// Parameter:
		// @pHex	hex Value: in string form
		// @return value as pointer
		// 
		//
		// Note
		// 0 - 23 bit hex decimal (6 digit hex)
		// 1 - bit 1 refers sign bit. 
		// 
		// 2 - 17 bits consitute the integer portion
		// 
		// 3 - 5 bits remainder represent fractional
		// portions of the floating point number while 
		// the most significant bits of all zeroes represent a 
		// floating point value of .345.
		//
		private void HexToBinary(string pHex, int[] pBin) {
			// Each hex character becomes 4 bits at the next 4 slots of pBin. Characters outside
			// 0-9, A-F and a-f leave 0000, and pBin needs 4 slots per character.
			int nLength = pHex.Length;
			int nCounter = 0;

			int[] Digit = new int[4];

			for(int i=0; i < nLength; i++) {

				for(int k=0; k<4; k++)
					Digit[k] = 0;

				switch(pHex[i]) {
					case '0' :  LongtoBinary(Digit, 4, 0);
						break;

					case '1' :  LongtoBinary(Digit, 4, 1);
						break;

					case '2' :  LongtoBinary(Digit, 4, 2);
						break;

					case '3' :  LongtoBinary(Digit, 4, 3);
						break;

					case '4' :  LongtoBinary(Digit, 4, 4);
						break;

					case '5' :  LongtoBinary(Digit, 4, 5);
						break;

					case '6' :  LongtoBinary(Digit, 4, 6);
						break;

					case '7' :  LongtoBinary(Digit, 4, 7);
						break;

					case '8' :  LongtoBinary(Digit, 4, 8);
						break;

					case '9' :  LongtoBinary(Digit, 4, 9);
						break;

					case 'A' :
					case 'a' :  LongtoBinary(Digit, 4, 10);
									break;

					case 'B' :
					case 'b' :  LongtoBinary(Digit, 4, 11);
									break;

					case 'C' :
					case 'c' :  LongtoBinary(Digit, 4, 12);
									break;

					case 'D' :
					case 'd' :  LongtoBinary(Digit, 4, 13);
									break;

					case 'E' :
					case 'e' :  LongtoBinary(Digit, 4, 14);
									break;

					case 'F' :
					case 'f' :  LongtoBinary(Digit, 4, 15);
									break;
				}

				int nDigit = 0;
				for(int j=nCounter; j < nCounter + 4; j++) {
					pBin[j] = Digit[nDigit];
					nDigit++;
				}

				nCounter += 4;
			}
		}

		/// <summary>
		/// Bit i has weight 2^-(i+1), matching the encoding's fraction layout.
		/// </summary>
		private double FromBinToFraction(int[] pBin, int nSize) {
			int nCounter = 1;

			double dFractionVal = 0;
			for(int i=0; i<nSize; i++) {
				double dTmp = Math.Pow(2, nCounter);

				dFractionVal += pBin[i] * ((double)1 / dTmp);

				nCounter++;
			}

			return dFractionVal;
		}

		//
		// convert hex into decimal
		//
		public double FromHexToDecimal(string pHex) {
			pHex = Strip(pHex);

			int nSign = 0;

			//
			// Decimal Value
			//
			double d;

			int i;

			int[] pDecimalPart = new int[MAXD];
			int[] pWholePart = new int[MAXW];
			int[] pBin = new int[MAXW + MAXD];
			int[] pBinCopy = new int[MAXW + MAXD];

			for(i=0; i < MAXW + MAXD; i++)
				pBin[i] = 0;

			for(i=0; i < MAXW; i++)
				pWholePart[i] = 0;

			for(i=0; i < MAXD; i++)
				pDecimalPart[i] = 0;

			//
			//
			//
			HexToBinary(pHex, pBin);

			System.Console.WriteLine("Full array Binary expansion");
			for(i=0; i< MAXD + MAXW; i++)
				System.Console.Write(pBin[i]);
			
			System.Console.Write("\n");

			// A set top bit means negative: subtracting one and inverting reverses the encoding.
			// Example: 11101100 becomes 11101011, then 00010100, which is 2 + 0.5, returned as
			// -2.5.
			if (pBin[0] == 1) {
				System.Console.WriteLine("%%%%% Negative number %%%%%");

				for(i=0; i < MAXW + MAXD; i++)
					pBinCopy[i] = pBin[i];

				SubtractOne(pBin, pBinCopy, MAXW + MAXD);

				System.Console.WriteLine("after Subtraction ");
				for(i=0; i< MAXW + MAXD; i++) {
					if (pBinCopy[i] == 1)
						pBin[i] = 0;
					else
						pBin[i] = 1;

					System.Console.Write(pBin[i]);
				}

				System.Console.Write("\n");


				nSign = 1;
			}

			int k = 0;
			for(i=MAXW; i<MAXW + MAXD; i++) {
				pDecimalPart[k] = pBin[i];
				k++;
			}

			k= 0;
			for(i=0; i<MAXW; i++) {
				pWholePart[k] = pBin[i];
				k++;
			}

			System.Console.WriteLine("whole Part Binary expansion");
						for(i=0; i< (MAXW); i++)
				System.Console.Write(pWholePart[i]);

			System.Console.Write("\n");

			

			System.Console.WriteLine("Fraction Part Binary expansion");
			for(i=0; i < MAXD; i++)
				System.Console.Write(pDecimalPart[i]);

			//
			// NOTE
			// Convert into Long 
			//
			double dF = FromBinToFraction(pDecimalPart, MAXD);
			System.Console.WriteLine("\nFraction Part = " + dF);
			

			//
			// whole number
			//
			double dW = BinaryToLong(pWholePart, MAXW);
			System.Console.WriteLine("Whole Part = " + dW);
			

			d = dF + dW;


			if(nSign == 1)
				d = d * -1;

			return d;
		}

		//
		// addition of two arrays of the same size ( in bin format )
		//
		private void ADDTwoBinariesWithSameSize(int[] p1, int[] p2, int[] pReturn, int nSizep1, int nSizep2) {
			// Unequal sizes return with pReturn untouched; the final carry out of index 0 is
			// dropped.
			if (nSizep1 != nSizep2)
				return;

			int nAddOne = 0;
			int i;

			for(i=nSizep1-1; i >= 0; i--) {
				pReturn[i] = p1[i] + p2[i] + nAddOne;

				if (pReturn[i] > 1) {
					pReturn[i] = pReturn[i] % 2;
					nAddOne = 1;
				}
				else
					nAddOne = 0;
			}

			for(i=0; i < nSizep1; i++)
				System.Console.Write(pReturn[i]);

			System.Console.Write("\n");
		}
		private void SubtractOne(int[] p, int[] pReturn, int nSize) {
			// Adding all ones equals subtracting 1 modulo 2^nSize, e.g. 1000 + 1111 gives 0111.
			// The result goes to pReturn and p is not changed.
			int[] pOne = new int[nSize];

			for(int i=0; i<nSize; i++)
				pOne[i] = 1;

			ADDTwoBinariesWithSameSize(p, pOne, pReturn, nSize, nSize);

			System.Console.Write("\n");

		}

		//
		// pad
		//
		private string padForFile(string str) {
			int nEndDataSize;

			// Left-pads with zeros to 8 characters when MAXW is 5, otherwise to 16; longer strings
			// come back unchanged. pad below does the same.
			if (MAXW == 5)
				nEndDataSize = 8;
			else
				nEndDataSize = 16;

			int nSize = nEndDataSize - str.Length;

			if (nSize >= 1) {
				string cstr = "";
				for(int i=0; i < nSize; i++)
					cstr += "0";

				cstr += str;
				return cstr;
			}
			else
				return str;
		}

		//
		// pad with 0 so that file size is fixed
		//
		public string pad(string str) {
			int nEndDataSize;

			if (MAXW == 5)
				nEndDataSize = 8;
			else
				nEndDataSize = 16;
			// if size of str is less than the size mentioned above
			// add zeros
			int nSize = nEndDataSize - str.Length;

			if (nSize >= 1) {
				string cstr = "";
				for(int i=0; i < nSize; i++)
					cstr += "0";


				cstr += str;

				return cstr;
			}
			else
				return str;
		}

		public string Strip(string str) {

			// Strings of the expected length (7 for MAXW 5, 12 for 25 or 23) pass through. Others
			// lose their first 1 or 4 characters, so an 8-character padded string for MAXW 5 drops
			// one leading digit.
			if (str.Length == 7 && MAXW == 5) {
				return str;
			}
			else if (str.Length == 12 && MAXW == 25) {
				return str;
			}
			else if (str.Length == 12 && MAXW == 23) {
				return str;
			}

			else {
				int nC;
				if (MAXW == 5)
					nC = 1;
				else if (MAXW == 25 || MAXW == 23) // High Resolution Original
					nC = 4;
				else
					nC = 0;

				string str1 = str.Substring(nC);

				return str1;
			}
		}
	}
}

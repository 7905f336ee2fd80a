/*
 * Back-translates braille cell bytes into text, either through a native translator handle built
 * from three table files or through a computer-table translator when one is configured.
 * translateBraille converts a whole array in one call. translateFile reads a file's translated
 * bytes and splits them into lines at 0xFF bytes; past maxLineSize cells it splits at the last 0x0
 * cell. It writes each translated chunk to the file's interial path. backTranslator maps each byte
 * through trans, may add a four-code grade1 prefix, calls BRLTRN_TranslateString and removes that
 * prefix from the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace MelleZo
{
	class DBBackTranslator : IBackTranslator
	{
		TranslatorID translatorID;
		int options;
		bool grade1;
		int computerTable;

		IntPtr handle = IntPtr.Zero;
		bool opened = false;
		string table;
		string scan;
		string chitab;
		int maxLineSize = 5000;
		/// <summary>
		/// Indexed by the cell byte value; brToUint16 maps bytes at or beyond its length to a
		/// space.
		/// </summary>
		string trans = " a1b'k2l@cif/msp\"e3h9o6r^djg>ntq,*5<-u8v.%[$+x!&;:4\\0z7(_?w]#y)=";

		public DBBackTranslator(TranslatorID translatorID, string table, string scan, string chitab, int computerTable, int options)
		{
			this.translatorID = translatorID;
			this.options = options;
			this.computerTable = computerTable;
			grade1 = false;
			// Bit 0 of options turns on grade1, which adds the prefix in backTranslator.
			if((options & 1) > 0)
			{
				grade1 = true;
			}
			init(table, scan, chitab);
		}
		public TranslatorID getTranslationID()
		{
			return translatorID;
		}

		public string translateBraille(byte[] braille)
		{
			// A positive computerTable hands the whole array to another translator; if the builder
			// returns null, the native path below is used.
			if(computerTable > 0)
			{
				IBackTranslator comp = BackTranslatorBuilder.getInstance().getBackComputerTranslator(computerTable);
				if(comp != null)
				{
					return comp.translateBraille(braille);
				}
			}

			// An empty array gives an inclusive range of length zero and so an empty string.
			char[] output = backTranslator(0, braille.Length - 1, braille);
			StringBuilder str = new StringBuilder();
			str.Append(output);
			return str.ToString();
		}

		public void init(String table, String scan, String chitab)
		{
			this.table = table;
			this.scan = scan;
			this.chitab = chitab;
			// A nonzero return leaves opened false, so close skips BRLTRN_Destroy.
			if(DuxburyLib.BRLTRN_CreateW(PathManager.DuxburyTable(table), PathManager.DuxburyTable(scan), ref handle, "", PathManager.DuxburyTable(chitab)) != 0)
			{
				return;
			}
			opened = true;
		}

		public void close()
		{
			if(opened)
			{
				DuxburyLib.BRLTRN_Destroy(handle);
			}
		}

		public bool translateFile(InterialFile file)
		{
			if(!file.checkIfTranslatedExist())
			{
				return false;
			}
			byte[] text = System.IO.File.ReadAllBytes(PathManager.translatedFile(file.getGuid()));
			try
			{
				// The old output is removed first, and any error from the delete is ignored.
				System.IO.File.Delete(PathManager.interialFile(file.getGuid()));
			}
			catch(Exception)
			{
			}
			// Empty input gives an empty output file.
			if(text.Length == 0)
			{
				System.IO.File.Create(PathManager.interialFile(file.getGuid())).Dispose();
				return true;
			}
			long indexBeg = 0;
			List<long> spaces = new List<long>();
			long counter = 0;
			long index = 0;
			bool done = false;
			StreamWriter sw = new StreamWriter(PathManager.interialFile(file.getGuid()));
			do
			{
				if(index >= text.Length)
				{
					// Handle unfinished portion of text - typically this indicates a bug
					done = true;
					if(indexBeg < index)
					{
						long indexend = text.Length - 1;
						char[] braille = backTranslator(indexBeg, indexend, text);
						sw.Write(braille, 0, braille.Length);
					}
				}
				else
				{
					// counter counts the cells since the current line began. A split at a recorded
					// 0x0 writes no line break, and the next chunk starts just after that cell.
					if(counter >= maxLineSize)
					{
						// Best effort was performed
						if(spaces.Count > 0)
						{
							long indexend = spaces[spaces.Count - 1];
							char[] braille = backTranslator(indexBeg, indexend, text);
							sw.Write(braille, 0, braille.Length);
							indexBeg = indexend + 1;
							index = indexend;
							counter = 0;
							spaces.Clear();
						}
						else
						{
							// No spaces found - see where the problem is!
							char[] braille = backTranslator(indexBeg, index - 1, text);
							sw.Write(braille, 0, braille.Length);
							spaces.Clear();
							indexBeg = index; // Start with new line at the current cell, which is checked again
							// Moves back one cell so that the increment below lands on the same
							// cell again.
							index--;
							counter = 0;
						}
					}
					else if(text[index] == 0xFF)
					{
						// 0xFF ends a line: the cells before it are translated and followed by CR
						// LF, and the 0xFF itself is not translated.
						char[] braille = backTranslator(indexBeg, index - 1, text);
						sw.Write(braille, 0, braille.Length);
						sw.Write('\r');
						sw.Write('\n');
						spaces.Clear();
						indexBeg = index + 1;
						counter = 0;
					}
					else if(text[index] == 0x0)
					{
						// Records 0x0 positions as fallback split points for overlong lines.
						spaces.Add(index);
					}
				}
				index++;
				counter++;
			}
			while(!done);
			sw.Close();
			return true;
		}

		private UInt16 brToUint16(byte br)
		{
			int index = br;
			if(index >= trans.Length)
			{
				return (UInt16)' ';
			}
			return (UInt16)(trans[index]);
		}

		/// <summary>
		/// Counts up to and including the first zero; with no zero it returns the array length.
		/// </summary>
		private int countU16(UInt16[] arr)
		{
			int ret = 0;
			for(int i = 0; i < arr.Length; i++)
			{
				ret++;
				if(arr[i] == 0)
				{
					break;
				}
			}
			return ret;
		}

		private char[] backTranslator(long indexBeg, long indexEnd, byte[] braille)
		{
			// Both ends are inclusive, so the range 2..4 gives 3 cells.
			long outLength = (indexEnd - indexBeg) + 1;

			if(outLength > 0)
			{
				UInt16[] input;
				long offset = 0;
				if(grade1)
				{
					offset = 4;
					input = new UInt16[outLength + 1 + offset];
					// Add grade1 prefix
					input[0] = 0x1c;
					input[1] = 0x67;
					input[2] = 0x31;
					input[3] = 0x1f;
				}
				else
				{
					input = new UInt16[outLength + 1];
					offset = 0;
				}
				for(long i = 0; i < outLength; i++)
				{
					input[i + offset] = brToUint16(braille[indexBeg + i]);
				}
				// Zero terminator ending the input string.
				input[outLength + offset] = 0;
				// Room for twenty output characters per input character, at most what the UInt16
				// length can pass.
				UInt16[] output = new UInt16[Math.Min(input.Length * 20, UInt16.MaxValue)];
				UInt16 outLen = 0;
				if(DuxburyLib.BRLTRN_TranslateString(handle, input, output, (UInt16)output.Length, 0, ref outLen) == 0)
				{
					offset = 0;
					long removeGrade1 = 0;
					// The prefix is removed only when the output begins with the same four codes.
					if(grade1 && output[0] == 0x1c && output[1] == 0x67 && output[2] == 0x31 && output[3] == 0x1f)
					{
						removeGrade1 = 4;
						offset = 4;
					}
					// The length comes from the first zero in output rather than outLen. For "abc"
					// plus its terminator, countU16 gives 4, so 3 characters are copied.
					long outLength2 = countU16(output) - 1 - removeGrade1;
					char[] initialText = new char[outLength2];
					for(long i = 0; i < outLength2; i++)
					{
						initialText[i] = (char)output[offset + i];
					}
					return initialText;
				}
			}
			// A failed translation or an empty range gives an empty array, so that chunk writes
			// nothing.
			return new char[0];
		}
	}
}

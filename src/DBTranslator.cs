/*
 * Translates text into reader braille cells through the Duxbury DLL. The constructor opens a DLL
 * handle on three table files, and close releases it. translateText uses a computer table instead
 * when computerTable is positive, but translateFile always goes through the DLL. Each line is
 * translated on its own, and each braille character is mapped to a cell number by its position in
 * trans.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MelleZo
{
	/// <summary>
	/// The forward twin of DBBackTranslator: text through the Duxbury translator, then its braille
	/// characters to cells by trans. LF becomes 255 and a form feed 255,246,255.
	/// </summary>
	class DBTranslator : ITranslator
	{
		TranslatorID translatorID;
		bool grade1;
		int computerTable;

		IntPtr handle = IntPtr.Zero;
		bool opened = false;
		/// <summary>
		/// The position of a character in this string is its cell number; characters are lowercased
		/// before the lookup, and one that is not found becomes cell 0.
		/// </summary>
		string trans = " a1b'k2l@cif/msp\"e3h9o6r^djg>ntq,*5<-u8v.%[$+x!&;:4\\0z7(_?w]#y)=";

		public DBTranslator(TranslatorID translatorID, string table, string scan, string chitab, int computerTable, int options)
		{
			this.translatorID = translatorID;
			this.computerTable = computerTable;
			// Bit 0 of options selects grade 1.
			grade1 = (options & 1) > 0;
			// The DLL returns 0 on success; only then is opened set, and only then does close
			// destroy the handle.
			if(DuxburyLib.BRLTRN_CreateW(PathManager.DuxburyTable(table), PathManager.DuxburyTable(scan), ref handle, "", PathManager.DuxburyTable(chitab)) == 0)
			{
				opened = true;
			}
		}

		public TranslatorID getTranslationID()
		{
			return translatorID;
		}

		public void close()
		{
			if(opened)
			{
				DuxburyLib.BRLTRN_Destroy(handle);
			}
		}

		public byte[] translateText(string text)
		{
			// With a positive computerTable, text passed here skips the DLL, but files translated
			// by translateFile still use it.
			if(computerTable > 0)
			{
				ITranslator comp = TranslatorBuilder.getInstance().getComputerTranslator(computerTable);
				return comp.translateText(text);
			}
			return translate(text);
		}

		public bool translateFile(InterialFile file)
		{
			if(!file.checkIfExist())
			{
				return false;
			}
			string text = File.ReadAllText(PathManager.interialFile(file.getGuid()));
			File.WriteAllBytes(PathManager.translatedFile(file.getGuid()), translate(text));
			return true;
		}

		private byte[] translate(string text)
		{
			List<byte> cells = new List<byte>();
			// CR is removed first, so CR LF and LF give the same cells. For example,
			// "ab\r\ncd\fef" splits into the pages "ab\ncd" and "ef", joined by 255,246,255, with
			// 255 between the cells of "ab" and "cd".
			string[] pages = text.Replace("\r", "").Split('\f');
			for(int p = 0; p < pages.Length; p++)
			{
				if(p > 0)
				{
					cells.AddRange(new byte[] { 255, 246, 255 });
				}
				string[] lines = pages[p].Split('\n');
				for(int l = 0; l < lines.Length; l++)
				{
					if(l > 0)
					{
						cells.Add(255);
					}
					foreach(char c in translateLine(lines[l]))
					{
						cells.Add((byte)Math.Max(trans.IndexOf(Char.ToLower(c)), 0));
					}
				}
			}
			return cells.ToArray();
		}

		/// <summary>
		/// One line through the Duxbury translator, with the grade 1 prefix in front when grade1 is
		/// set; empty when the translation fails.
		/// </summary>
		private string translateLine(string line)
		{
			if(line.Length == 0)
			{
				return "";
			}
			// When grade1 is set, this prefix is sent ahead of the line, and it is cut from the
			// output if the output starts with it.
			string prefix = grade1 ? "\x1c" + "g1\x1f" : "";
			string source = prefix + line;
			// The extra last element stays 0 and ends the string for the DLL.
			UInt16[] input = new UInt16[source.Length + 1];
			for(int i = 0; i < source.Length; i++)
			{
				input[i] = source[i];
			}
			// The buffer allows 20 output units per input unit, capped at 65535 so that its length
			// fits the UInt16 argument; a 9-character source gives 10 inputs and 200 outputs.
			UInt16[] output = new UInt16[Math.Min(input.Length * 20, UInt16.MaxValue)];
			UInt16 outLen = 0;
			if(DuxburyLib.BRLTRN_TranslateString(handle, input, output, (UInt16)output.Length, 0, ref outLen) != 0)
			{
				return "";
			}
			// The output is read up to its first 0, or in full when it has none; outLen is not
			// used.
			int length = Array.IndexOf(output, (UInt16)0);
			char[] braille = new char[length < 0 ? output.Length : length];
			for(int i = 0; i < braille.Length; i++)
			{
				braille[i] = (char)output[i];
			}
			string result = new string(braille);
			return grade1 && result.StartsWith(prefix) ? result.Substring(prefix.Length) : result;
		}
	}
}

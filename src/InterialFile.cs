/*
 * Describes one stored file: an identifier, original path, name and translated-name bytes,
 * translator code, status, dates, size and lowercase extension. Constructors cover new entries,
 * entries read from byte fields and entries read from text fields. The text constructor parses the
 * formats the getters write: hex for the translated name, a decimal translator number and
 * yyyy-MM-dd HH:mm:ss dates. The identifier's string form keys PathManager lookups that check
 * whether the stored or translated copy exists on disk and refresh the size from it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.IO;

namespace MelleZo
{
    public class InterialFile
    {
        FileGuid fileGuid;
        string originalPath;
        TranslatorID translatorID;
        ushort status;
        DateTime creationDate;
        DateTime modificationDate;
        long fileSize;

        FileName fileName;
        FileName alternativeName;

        string fileExtension;
        string originalPathTest;
        string translatedPathTest;

        public string selectedtext { get; set; }

        /// <summary>
        /// Sets the defaults for the simpler constructors: a fresh identifier, an all-zero
        /// translator code, status 0, both dates set to now and a placeholder name with an empty
        /// extension. Callers that replace the name must then call getFileExtensionFromName to
        /// derive the extension again.
        /// </summary>
        void init()
        {
            fileGuid = new FileGuid();
            translatorID = new TranslatorID();
            status = 0;
            creationDate = DateTime.Now;
            modificationDate = DateTime.Now;
            fileName = new FileName();
            fileName.Name = "Abc";
            fileSize = 0;
            fileExtension = "";
        }

        /// <summary>
        /// Keeps the placeholder name, and the extension stays empty because it is not derived from
        /// that name.
        /// </summary>
        public InterialFile()
        {
            init();   
        }

        public InterialFile(string name)
        {
            init();
            fileName.Name = name;
            getFileExtensionFromName();
        }

        /// <summary>
        /// The test paths are stored apart from originalPath and are returned only by the getters
        /// ending in Test.
        /// </summary>
        public InterialFile(string name, string originalPath, string translatedPath)
        {
            init();
            fileName.Name = name;
            getFileExtensionFromName();
            originalPathTest = originalPath;
            translatedPathTest = translatedPath;
        }

        public InterialFile(string name, long size)
        {
            init();
            fileName.Name = name;
            fileSize = size;
            getFileExtensionFromName();
        }

        public InterialFile(string name, long size,string originalPath)
        {
            init();
            fileName.Name = name;
            fileSize = size;
            this.originalPath = originalPath;
            getFileExtensionFromName();
        }

        /// <summary>
        /// Does not call init, so alternativeName, the test paths and selectedtext stay null.
        /// Without newName, the name is the last segment of originalPath: dir\b.TXT gives b.TXT and
        /// extension .txt. The int status is cast to ushort, which keeps only its low 16 bits.
        /// </summary>
        public InterialFile(string originalPath, 
            TranslatorID translatorID, 
            DateTime creationDate, 
            DateTime modificationDate, 
            long fileSize,int status=1,
            string newName="")
        {
            fileGuid = new FileGuid();
            this.translatorID = translatorID;
            this.creationDate = creationDate;
            this.modificationDate = modificationDate;
            this.fileSize = fileSize;
            fileName = new FileName();
            if (newName.Length > 0) fileName.Name = newName;
            else fileName.Name = Path.GetFileName(originalPath);
            this.originalPath = originalPath;
            getFileExtensionFromName();
            this.status = (ushort)status;
        }

        /// <summary>
        /// Builds an entry from byte fields. The guid bytes are copied, and originalPath is left
        /// empty. No creation date is supplied, so creationDate is set equal to modificationDate.
        /// </summary>
        public InterialFile(byte[] guid, string name, byte[] translatedName, 
            TranslatorID translatorID, DateTime modificationDate,long fileSize,int status=1)
        {
            fileGuid = new FileGuid(guid);
            this.translatorID = translatorID;
            this.modificationDate = modificationDate;
            creationDate = modificationDate;
            this.fileSize = fileSize;
            fileName = new FileName();
            fileName.Name = name;
            fileName.Translated = translatedName;
            originalPath = "";
            getFileExtensionFromName();
            this.status = (ushort)status;
        }

        /// <summary>
        /// Reads pairs of hex digits, so 0AFF becomes {0x0A, 0xFF}. A trailing odd character is
        /// ignored, and a non-hex pair makes Int32.Parse throw. This is the inverse of
        /// getTranslatedName.
        /// </summary>
        byte[] stringToByte(string str)
        {
            byte[] bytes = new byte[str.Length/2];
            int a = 0;
            for (int x = 0; x < bytes.Length; x++)
            {
                bytes[x] = (byte)Int32.Parse(str.Substring(a,2),System.Globalization.NumberStyles.HexNumber);
                a += 2;
            }
            return bytes;
        }

        /// <summary>
        /// Splits on space, hyphen and colon and takes the first six numbers as year, month, day,
        /// hour, minute and second, the layout GetCreatedDate writes. A part that fails to parse
        /// stays 0, which DateTime rejects for year, month or day.
        /// </summary>
        DateTime strToTime(string str)
        {
            char[] ch=new char[3];
            ch[0]=' ';
            ch[1]='-';
            ch[2]=':';
            string[] sp=str.Split(ch);
            int[] arr = new int[sp.Length];

            for (int a = 0; a < arr.Length; a++)
            {
                int value = 0;
                if (Int32.TryParse(sp[a], out value))
                {
                    arr[a] = value;
                }
            }

            return new DateTime(arr[0], arr[1], arr[2], arr[3], arr[4], arr[5]);
        }

        /// <summary>
        /// Builds an entry from text fields. Status text that fails to parse falls back to 1, and
        /// translator text falls back to 0, which gives Method, Table and Tag all zero. The
        /// translated name is read as hex text, and both dates go through strToTime.
        /// </summary>
        public InterialFile(string guid, string originalPath, string status,
            string translatorID,
            string originalName, string translationName, string creationDate,
            string modificationDate)
        {
            fileGuid = new FileGuid(guid);
            this.originalPath = originalPath;
            try
            {
                this.status = ushort.Parse(status);
            }
            catch (Exception){
                this.status = 1; 
            }
            uint number = 0;
            try
            {
                number = uint.Parse(translatorID);
            }
            catch (Exception)
            {
                number = 0;
            }
            this.translatorID = new TranslatorID(number);

            fileName = new FileName();
            fileName.Name = originalName;
            fileName.Translated = stringToByte(translationName);

            this.creationDate = strToTime(creationDate);
            this.modificationDate = strToTime(modificationDate);

            getFileExtensionFromName();
        }
        /// <summary>
        /// The invariant culture keeps the separators fixed, so strToTime can read the text back.
        /// </summary>
        public string GetCreatedDate()
        {
            return creationDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        

        public string GetModificationDate()
        {
            return modificationDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        

        public ushort getStatus()
        {
            return status;
        }

        public TranslatorID getTranslatorID()
        {
            return translatorID;
        }


        /// <summary>
        /// Lowercases the name before taking the extension, which keeps its dot: Notes.TXT gives
        /// .txt, and a name without a dot gives an empty string.
        /// </summary>
        void getFileExtensionFromName()
        {
            fileExtension=Path.GetExtension(fileName.Name.ToLower());
        }

        public string getOriginalPath()
        {
            return originalPath;
        }
        public string getGuid()
        {
            return fileGuid.ToString();
        }

        public byte[] getGuidArray()
        {
            return  fileGuid.getArray();
        }

        TranslatorID TransID
        {
            get { return translatorID; }
            set { translatorID = value; }
        }

        public string Name
        {
            get { return fileName.Name; }
        }

        /// <summary>
        /// Writes two uppercase hex digits per byte, so {0x0A, 0xFF} gives 0AFF, which stringToByte
        /// reads back; an unset array gives an empty string.
        /// </summary>
        public string getTranslatedName()
        {
            if (fileName.Translated == null)
            {
                return "";
            }

            StringBuilder sb = new StringBuilder();
            for (int a = 0; a < fileName.Translated.Length; a++)
            {
                int value = fileName.Translated[a];
                sb.Append(value.ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns a copy, so changes the caller makes do not reach the stored bytes.
        /// </summary>
        public byte [] getTranslatedNameArray()
        {
            return (byte[])fileName.Translated.Clone(); 
        }

        public void setTranslatedName(byte[] translatedName)
        {
            fileName.Translated = translatedName;
        }

        /// <summary>
        /// Returns the ASCII bytes of the invariant modification-date text, 19 bytes for the
        /// yyyy-MM-dd HH:mm:ss layout.
        /// </summary>
        public byte[] getChangeDateArray()
        {
            string str = modificationDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            byte[] bytes = new byte[str.Length];
            for (int a = 0; a < bytes.Length; a++)
            {
                bytes[a] = (byte)str[a];
            }
            return bytes;
        }

        public long FileSize
        {
            get { return fileSize; }
        }

        /// <summary>
        /// Formats with the current culture, unlike GetModificationDate, which uses the invariant
        /// culture.
        /// </summary>
        public string ModificationDate
        {
            get { return modificationDate.ToString("yyyy-MM-dd HH:mm:ss"); }
        }

        public string Extension{
            get { return fileExtension; }
        }

        public string getTranslatedPath()
        {
            return "";
        }

        public string getNoTranslatedPath()
        {
            return "";
        }


        public string getTranslatedPathTest()
        {
            return translatedPathTest;
        }

        public string getNoTranslatedPathTest()
        {
            return originalPathTest;
        }

        /// <summary>
        /// Looks for the stored copy at the path PathManager builds from the identifier string;
        /// when the file is found, fileSize is replaced by its length on disk.
        /// </summary>
        public bool checkIfExist()
        {
            string p = PathManager.interialFile(fileGuid.ToString());
            if (File.Exists(p))
            {
                FileInfo fi = new FileInfo(p);
                fileSize = fi.Length;
                return true;
            }
            return false;

        }

        /// <summary>
        /// Works like checkIfExist but for the translated copy, whose length then becomes fileSize.
        /// </summary>
        public bool checkIfTranslatedExist()
        {
            string p = PathManager.translatedFile(fileGuid.ToString());
            if (File.Exists(p))
            {
                FileInfo fi = new FileInfo(p);
                fileSize = fi.Length;
                return true;
            }
            return false;
        }

        public void setName(string name)
        {
            fileName.Name = name;
            getFileExtensionFromName();
        }

        /// <summary>
        /// Replaces any earlier alternative name; the byte array is stored without copying.
        /// </summary>
        public void setAlternativeName(string alternativeName, byte[] Translated)
        {
            this.alternativeName=new FileName();
            this.alternativeName.Name=alternativeName;
            this.alternativeName.Translated=Translated;
        }

        /// <summary>
        /// Returns null when no alternative name was set, otherwise a copy of its translated bytes.
        /// </summary>
        public byte[] getTranslatedAltNameArray()
        {
            if (alternativeName == null) return null;
            return (byte[])alternativeName.Translated.Clone();
        }


        /// <summary>
        /// Builds two sample entries and reads back the extension and the test paths.
        /// </summary>
        public static void test()
        {
            InterialFile iff = new InterialFile("a.txt", 1);
            string c = iff.Extension;

            InterialFile z = new InterialFile("Name", "C:\\tmpFIles\\a1.txt", "C:\\tmpFIles\\b1.txt");
            string d = z.getNoTranslatedPathTest();
            string e = z.getTranslatedPathTest();    
        }
    }
}

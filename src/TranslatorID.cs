/*
 * Packs a translator code of three parts into 32 bits: Method in bits 24 to 31, Tag in bits 16 to
 * 23 and Table in bits 0 to 15. toNumber and fromNumber convert to and from a uint. toArray and
 * fromArray convert to and from four bytes, and each pair reverses the other.
 */
namespace MelleZo
{
    public class TranslatorID
    {
        public TranslatorID()
        {
            Method=0;
            Table=0;
            Tag=0;
        }

         public TranslatorID(byte[] bytes)
        {
            fromArray(bytes);
        }
        public TranslatorID(uint number)
        {
            fromNumber(number);
        }

        public TranslatorID(byte method,ushort table,byte tag)
        {
            Method = method;
            Table = table;
            Tag = tag;
        }

        public byte Method { get; set; }
        public ushort Table { get; set; }
        public byte Tag { get; set; }


        /// <summary>
        /// For example, Method 1, Tag 2 and Table 0x0304 give 0x01020304. The shifted Method is an
        /// int and is negative for values of 128 and above, but the cast to uint keeps its bits.
        /// </summary>
        public uint  toNumber()
        {
            byte method = Method;
            uint table = Table;
            uint tag = Tag;

            int met = method << 24;
            tag=tag << 16;

            return (uint)met | table | tag; 
        }

        /// <summary>
        /// Byte order is Method, Tag, Table high, Table low, matching the big-endian form of
        /// toNumber; fromArray reads the same layout.
        /// </summary>
        public byte [] toArray()
        {
            byte[] bytes=new byte[]{Method,Tag,0,0};
            int lo=Table;
            lo&=0xFF;
            int hi = Table;
            hi >>= 8;
            hi &= 0xFF;

            bytes[2] = (byte)hi;
            bytes[3] = (byte)lo;

            return bytes;
        }

        public void fromNumber(uint number)
        {
            Method = (byte)((number >> 24) & 0xFF);
            Tag = (byte)((number >> 16) & 0xFF);
            Table = (ushort)(number & 0xFFFF);
        }

        /// <summary>
        /// Expects at least four bytes; the array {1, 2, 3, 4} yields Method 1, Tag 2 and Table
        /// 0x0304.
        /// </summary>
        public void fromArray(byte[] bytes)
        {
            Method = bytes[0];
            Tag = bytes[1];
            int hi = bytes[2];
            hi <<= 8;
            Table = (ushort)(hi|bytes[3]);
        }

    }
}

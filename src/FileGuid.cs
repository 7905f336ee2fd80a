/*
 * Holds a file identifier as a byte array of character codes. The identifier is either generated
 * from a new Guid or taken from bytes or a string. The byte constructor and getArray copy arrays,
 * so callers never share the internal buffer. ToString turns each byte back into a char.
 */
using System;
using System.Linq;
using System.Text;

namespace MelleZo
{
    class FileGuid
    {
        byte[] fileGuid;

        public FileGuid()
        {
            generate();
        }

        public FileGuid(byte[] guid)
        {
            fileGuid = (byte[])guid.Clone();
        }

        public FileGuid(string guid)
        {
            fileGuid = new byte[guid.Length];
            for (int a = 0; a < guid.Length; a++)
            {
                fileGuid[a] = (byte)guid[a];
            }
        }

        void generate()
        {
            Guid a=Guid.NewGuid();
            string str = a.ToString();
            // Default Guid text is 36 characters with four hyphens; removing them leaves 32
            // lowercase hex digits, stored as one ASCII byte each.
            str=str.Replace("-", "");
            fileGuid = new byte[str.Length];

            for (int x = 0; x < str.Length; x++)
            {
                fileGuid[x] = (byte)str[x];
            }
        }

        public byte[] getArray()
        {
            return (byte[])fileGuid.Clone();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int a = 0; a < fileGuid.Length; a++)
            {
                sb.Append((char)fileGuid[a]);
            }
            return sb.ToString();
        }
    }
}

// Stand-in for the reader maker's FCP protocol library and for the Braille Trail Reader LE: the
// reader's memory is the folder that the environment variable FCP_READER names (unset or absent:
// no reader), its size FCP_READER_MEMORY bytes (else 4 MiB). Each reader file is one file there
// holding its GUID, braille name, TranslatorID bytes, 19-byte date, status and braille content.
// Every call that fails throws an IOException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FCPLibrary
{
    public class ReaderFile
    {
        public byte[] Guid;
        public byte[] Name;
        public byte[] TranslatorID;
        public byte[] Date;
        public ushort Status;
        public long Size;
    }

    public class FCPReader
    {
        private const long defaultMemory = 4 * 1024 * 1024;
        private const int packetSize = 512;
        private string port;
        private bool session;

        /// <summary>
        /// The port of the reader, or null when no reader is there.
        /// </summary>
        public static string findReader()
        {
            string folder = Environment.GetEnvironmentVariable("FCP_READER");
            return !string.IsNullOrEmpty(folder) && Directory.Exists(folder) ? folder : null;
        }

        public void openPort(string port)
        {
            if (port == null || port != findReader())
                throw new IOException("No reader on port " + port);
            this.port = port;
        }

        public void closePort()
        {
            session = false;
            port = null;
        }

        public void startSession()
        {
            memory();
            session = true;
        }

        public void stopSession()
        {
            reader();
            session = false;
        }

        public DeviceInfo getDeviceInfo()
        {
            return new DeviceInfo("1.0", Path.GetFileName(reader().TrimEnd(Path.DirectorySeparatorChar)));
        }

        public List<ReaderFile> getFileList()
        {
            List<ReaderFile> list = new List<ReaderFile>();
            foreach (string path in Directory.GetFiles(reader(), "*.fcp"))
            {
                using (BinaryReader r = new BinaryReader(File.OpenRead(path)))
                {
                    list.Add(new ReaderFile { Guid = read(r), Name = read(r), TranslatorID = r.ReadBytes(4), Date = r.ReadBytes(19), Status = r.ReadUInt16(), Size = r.ReadInt32() });
                }
            }
            return list;
        }

        /// <summary>
        /// Stores the file, replacing one with the same GUID; progress gets the bytes sent and the
        /// size after each packet.
        /// </summary>
        public void sendFile(ReaderFile file, byte[] content, Action<int, int> progress)
        {
            string path = pathOf(file.Guid);
            long taken = File.Exists(path) ? new FileInfo(path).Length : 0;
            if (content.Length > freeMemory() + taken)
                throw new IOException("Reader memory full");
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                write(w, file.Guid);
                write(w, file.Name);
                w.Write(file.TranslatorID, 0, 4);
                w.Write(file.Date, 0, 19);
                w.Write(file.Status);
                w.Write(content.Length);
                for (int sent = 0; sent < content.Length; sent += packetSize)
                {
                    int count = Math.Min(packetSize, content.Length - sent);
                    w.Write(content, sent, count);
                    progress(sent + count, content.Length);
                }
            }
        }

        public byte[] getFile(byte[] guid, Action<int, int> progress)
        {
            using (BinaryReader r = new BinaryReader(File.OpenRead(existing(guid))))
            {
                read(r);
                read(r);
                r.ReadBytes(4 + 19 + 2);
                int size = r.ReadInt32();
                MemoryStream content = new MemoryStream();
                while (content.Length < size)
                {
                    byte[] packet = r.ReadBytes((int)Math.Min(packetSize, size - content.Length));
                    if (packet.Length == 0)
                        throw new IOException("Reader file cut short");
                    content.Write(packet, 0, packet.Length);
                    progress((int)content.Length, size);
                }
                return content.ToArray();
            }
        }

        public void deleteFile(byte[] guid)
        {
            File.Delete(existing(guid));
        }

        public void renameFile(byte[] guid, byte[] name)
        {
            string path = existing(guid);
            byte[] old = File.ReadAllBytes(path);
            int nameStart = 4 + BitConverter.ToInt32(old, 0);
            int rest = nameStart + 4 + BitConverter.ToInt32(old, nameStart);
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write(old, 0, nameStart);
                write(w, name);
                w.Write(old, rest, old.Length - rest);
            }
        }

        public long memorySize()
        {
            long size;
            return long.TryParse(Environment.GetEnvironmentVariable("FCP_READER_MEMORY"), out size) ? size : defaultMemory;
        }

        public long freeMemory()
        {
            return memorySize() - Directory.GetFiles(memory(), "*.fcp").Sum(f => new FileInfo(f).Length);
        }

        /// <summary>
        /// The reader's folder while its port is open and still there.
        /// </summary>
        private string memory()
        {
            if (port == null || !Directory.Exists(port))
                throw new IOException("Reader port not open");
            return port;
        }

        private string reader()
        {
            if (!session)
                throw new IOException("No session with the reader");
            return memory();
        }

        private string pathOf(byte[] guid)
        {
            return Path.Combine(reader(), BitConverter.ToString(guid).Replace("-", "") + ".fcp");
        }

        private string existing(byte[] guid)
        {
            string path = pathOf(guid);
            if (!File.Exists(path))
                throw new IOException("No such file on the reader");
            return path;
        }

        private static void write(BinaryWriter w, byte[] data)
        {
            w.Write(data.Length);
            w.Write(data);
        }

        private static byte[] read(BinaryReader r)
        {
            return r.ReadBytes(r.ReadInt32());
        }
    }
}

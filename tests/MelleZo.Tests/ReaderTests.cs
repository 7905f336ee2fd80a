/*
 * Drives the FCPReader stub through FCPControler and ConnectionControler, with the reader's memory
 * in a temporary folder named by FCP_READER. Every FCPControler event is first passed to
 * ConnectionControler, then queued, so tests assert the order of event types with next().
 * Connection and device state events go into their own queues, and upload progress is recorded in
 * a list. The tests cover connecting and disconnecting, sending and downloading, renames and
 * deletes, memory limits, error events without a reader, abort, and the name-clash choices of
 * FileExistDIalogResult.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;
using static MelleZo.FCPEvent.EventType;

namespace MelleZo.Tests
{
    /// <summary>
    /// The reader stand-in on a temporary folder, driven through FCPControler and
    /// ConnectionControler joined as MainWindow joins them.
    /// </summary>
    public class ReaderTests : TestEnvironment
    {
        readonly string readerFolder;
        /// <summary>
        /// The events arrive from the controllers' worker thread; blocking collections let the test
        /// thread wait for them with a timeout.
        /// </summary>
        readonly BlockingCollection<FCPEvent.EventType> events = new BlockingCollection<FCPEvent.EventType>();
        readonly BlockingCollection<bool> connection = new BlockingCollection<bool>();
        readonly BlockingCollection<string> device = new BlockingCollection<string>();
        readonly List<int[]> uploads = new List<int[]>();
        /// <summary>
        /// While it is an unset event, the handler holds the worker after forwarding each event, so
        /// later operations pile up behind it; null means no waiting.
        /// </summary>
        ManualResetEventSlim gate;

        public ReaderTests()
        {
            readerFolder = Path.Combine(root, "reader");
            Directory.CreateDirectory(readerFolder);
            Environment.SetEnvironmentVariable("FCP_READER", readerFolder);
            // Cleared so the stub's default 4 MiB applies unless a test sets a size.
            Environment.SetEnvironmentVariable("FCP_READER_MEMORY", null);
            FCPControler.getInstance().fcpLibEvent += fcpEvents;
            FCPControler.getInstance().UploadProcessEvent += uploadProcess;
            ConnectionControler.getInstance().connectionStateEvent += connectionState;
            ConnectionControler.getInstance().deviceStateEvent += deviceState;
            // The handlers are subscribed before init, so no event raised by the work that init
            // starts is missed.
            FCPControler.getInstance().init();
        }

        void fcpEvents(FCPEvent fcp_event)
        {
            // ConnectionControler reacts before the test sees the event, so state it changes is
            // settled by the time next() returns.
            ConnectionControler.getInstance().fcpAction(fcp_event);
            gate?.Wait();
            events.Add(fcp_event.Type);
        }

        void uploadProcess(int index, int size, int count)
        {
            // The progress handler runs on the worker thread, and List<T> is not thread-safe.
            lock (uploads)
                uploads.Add(new[] { index, size, count });
        }

        void connectionState(bool state) => connection.Add(state);

        void deviceState(bool state, string port) => device.Add(state ? port : null);

        /// <summary>
        /// The controllers are singletons shared by all tests, so the handlers are removed here;
        /// otherwise the next test would receive every event twice.
        /// </summary>
        public override void Dispose()
        {
            ConnectionControler.getInstance().close();
            FCPControler.getInstance().closePort();
            // Each test must have taken every event it caused: any event left over would be taken
            // here in place of the disconnect and fail the test.
            Assert.Equal(et_PortDisconnected, next());
            FCPControler.getInstance().fcpLibEvent -= fcpEvents;
            FCPControler.getInstance().UploadProcessEvent -= uploadProcess;
            ConnectionControler.getInstance().connectionStateEvent -= connectionState;
            ConnectionControler.getInstance().deviceStateEvent -= deviceState;
            base.Dispose();
        }

        FCPEvent.EventType next()
        {
            // The 10 s timeout turns a missing event into a failed assertion rather than a hang.
            Assert.True(events.TryTake(out var type, 10000), "no event from FCPControler");
            return type;
        }

        static T take<T>(BlockingCollection<T> collection)
        {
            Assert.True(collection.TryTake(out var item, 10000), "no event from ConnectionControler");
            return item;
        }

        /// <summary>
        /// The program's start sequence: reader found, connect, device info, file list.
        /// </summary>
        List<InterialFile> connect()
        {
            // Closing first lets a test call connect again after a disconnect; init then searches
            // again and reports the found port through deviceState.
            ConnectionControler.getInstance().close();
            ConnectionControler.getInstance().init();
            string port = take(device);
            Assert.NotNull(port);
            ConnectionControler.getInstance().manualConnect(port);
            Assert.Equal(et_PortOpened, next());
            Assert.Equal(et_StartFCPOK, next());
            Assert.True(take(connection));
            FCPControler.getInstance().getDeviceInfoData();
            Assert.Equal(et_GetDeviceInfoOK, next());
            // The stub reports the reader folder's name as its serial.
            Assert.Equal("reader", FCPControler.getInstance().getDeviceInfo().getSerial());
            return list();
        }

        List<InterialFile> list()
        {
            FCPControler.getInstance().getFileList();
            Assert.Equal(et_GetFileListOK, next());
            return FCPControler.getInstance().getFileListResult();
        }

        [Fact]
        public void ExitClosesTheSessionAndThenThePort()
        {
            connect();
            FCPControler.getInstance().closeFCP();
            FCPControler.getInstance().close();
            FCPControler.getInstance().closePort();
            // The three calls run in order: the session stops, the port closes, and the connection
            // is reported down.
            Assert.Equal(et_StopFCPOK, next());
            Assert.Equal(et_PortDisconnected, next());
            Assert.False(take(connection));
            // The worker has ended; the closePort queued after close() runs on the next init.
            Assert.False(events.TryTake(out _, 500));
            FCPControler.getInstance().init();
            Assert.Equal(et_PortDisconnected, next());
        }

        [Fact]
        public void ConnectListAndDisconnect()
        {
            // A fresh reader folder holds no files, so the list is empty.
            Assert.Empty(connect());
            ConnectionControler.getInstance().manualClose();
            Assert.Equal(et_StopFCPOK, next());
            Assert.Equal(et_PortDisconnected, next());
            Assert.False(take(connection));

            connect();
            // With its folder gone the reader is no longer found: the device is reported gone with
            // a null port, then the port is disconnected.
            Directory.Delete(readerFolder, true);
            Assert.Null(take(device));
            Assert.Equal(et_PortDisconnected, next());
            Assert.False(take(connection));
        }

        [Fact]
        public void FilesSentToTheReaderComeBackIntoTheLibrary()
        {
            connect();
            string brfText = "braille page\r\n\fsecond page";
            string duxText = "a longer text for the reader\r\n" + new string('x', 1200) + "\r\n";
            InterialFile brf = FileManager.getInstance().addNewFile(userFile("Brf File.brf", brfText), new TranslatorID(1, 1, 0), "");
            InterialFile dux = FileManager.getInstance().addNewFile(userFile("source.txt", duxText), new TranslatorID(2, 2, 0), "Dux File.txt");
            FCPControler.getInstance().sendFile(brf);
            FCPControler.getInstance().sendFile(dux);
            Assert.Equal(et_UploadFileOK, next());
            Assert.Equal(et_UploadFileOK, next());
            // Progress is reported as sent bytes, size, and a third value. Here the size is the
            // text's length less 2: 1232 − 2 = 1230. The first report is 512 sent with the third
            // value 1, and the last has the sent bytes equal to the size (512, 1024, 1230).
            Assert.Contains(uploads, u => u[0] == 512 && u[1] == duxText.Length - 2 && u[2] == 1);
            Assert.Contains(uploads, u => u[0] == u[1] && u[1] == duxText.Length - 2);
            // No report gives a zero size.
            Assert.All(uploads, u => Assert.True(u[1] > 0));

            List<InterialFile> onReader = list();
            Assert.Equal(2, onReader.Count);
            foreach (InterialFile original in new[] { brf, dux })
            {
                InterialFile readerFile = onReader.Find(f => f.getGuid() == original.getGuid());
                Assert.Equal(original.Name, readerFile.Name);
                Assert.Equal(original.ModificationDate, readerFile.ModificationDate);
                // The library copy is removed so that addDeviceFile re-adds the file from what is
                // downloaded.
                FileManager.getInstance().removeFile(original);

                FCPControler.getInstance().downloadFile(readerFile);
                Assert.Equal(et_DownloadFileOK, next());
                Assert.Equal(original.getGuid(), FCPControler.getInstance().lastDownloadedGuid);
                FileManager.getInstance().addDeviceFile(readerFile);
            }
            DBManager.getInstance().init();
            List<InterialFile> library = DBManager.getInstance().getFileList();
            // After a reload from the database, the downloaded files are stored under their reader
            // names with the exact text first added, the form feed and the long line included.
            Assert.Equal(brfText, File.ReadAllText(PathManager.interialFile(library.Find(f => f.Name == "Brf File.brf").getGuid())));
            Assert.Equal(duxText, File.ReadAllText(PathManager.interialFile(library.Find(f => f.Name == "Dux File.txt").getGuid())));
        }

        [Fact]
        public void RenameDeleteAndLookUpOnTheReader()
        {
            connect();
            InterialFile file = FileManager.getInstance().addNewFile(userFile("first.txt", "text"), TranslationDicManager.DefaultID, "");
            FCPControler.getInstance().sendFile(file);
            Assert.Equal(et_UploadFileOK, next());
            // The same file added again gets a new GUID. setAlternativeName gives it another name
            // and its translated form, so it reaches the reader as a second file named
            // "Second.txt".
            InterialFile copy = FileManager.getInstance().addNewFile(userFile("first.txt", "text"), TranslationDicManager.DefaultID, "");
            copy.setAlternativeName("Second.txt", TranslatorBuilder.getInstance().getTranslator(copy.getTranslatorID()).translateText("Second.txt"));
            FCPControler.getInstance().sendFileWithDifferentName(copy);
            Assert.Equal(et_UploadFileOK, next());
            list();

            // The name lookup ignores case.
            Assert.True(isNameOnReader.getInstance().isName("FIRST.TXT"));
            Assert.True(isNameOnReader.getInstance().isName("Second.txt"));
            Assert.True(isGuidOnReader.getInstance().isGuid(file));
            Assert.Equal("first.txt", isGuidOnReader.getInstance().existingGuidName());
            // A file made from a name alone matches no GUID on the reader.
            Assert.False(isGuidOnReader.getInstance().isGuid(new InterialFile("first.txt")));

            FCPControler.getInstance().changeFile(file, "Renamed.txt");
            Assert.Equal(et_ChangeFileOK, next());
            List<InterialFile> onReader = list();
            Assert.Equal("Renamed.txt", onReader.Find(f => f.getGuid() == file.getGuid()).Name);

            // Each listed file gets one DeleteFileOK, then a fresh list shows the reader empty.
            RemoveFilesOperation.getInstance().RemoveFiles(onReader, 2);
            Assert.Equal(et_DeleteFileOK, next());
            Assert.Equal(et_DeleteFileOK, next());
            Assert.Equal(et_GetFileListOK, next());
            Assert.Empty(FCPControler.getInstance().getFileListResult());
            // The file is already gone from the reader, so the delete fails and raises its error
            // event.
            FCPControler.getInstance().deleteFile(file);
            Assert.Equal(et_DeleteFileError, next());
        }

        [Fact]
        public void SmallMemoryWarnsThenFills()
        {
            Environment.SetEnvironmentVariable("FCP_READER_MEMORY", "1000");
            connect();
            Assert.False(CheckMemorySpaceInDevice.getInstance().Warning());
            // With 1000 bytes and an empty reader, Availablememory gives "100"; when the reader is
            // full it gives "0".
            Assert.Equal("100", CheckMemorySpaceInDevice.getInstance().Availablememory());

            // The stub stores the GUID, name, translator, date, status and size before the 850
            // bytes of content, so more than 850 of the 1000 bytes are taken; this raises the
            // warning but is not yet full.
            InterialFile big = FileManager.getInstance().addNewFile(userFile("big.txt", new string('a', 850)), TranslationDicManager.DefaultID, "");
            FCPControler.getInstance().sendFile(big);
            Assert.Equal(et_UploadFileOK, next());
            list();
            Assert.True(CheckMemorySpaceInDevice.getInstance().Warning());
            Assert.False(CheckMemorySpaceInDevice.getInstance().FullUsage());

            InterialFile more = FileManager.getInstance().addNewFile(userFile("more.txt", new string('b', 100)), TranslationDicManager.DefaultID, "");
            FCPControler.getInstance().sendFile(more);
            // 100 more bytes exceed what remains, so the upload fails.
            Assert.Equal(et_UploadFileError, next());

            // Setting the memory size to exactly the bytes now taken leaves none free; the list
            // refresh then makes FullUsage true.
            long taken = 1000 - FCPControler.getInstance().getFreeMemory();
            Environment.SetEnvironmentVariable("FCP_READER_MEMORY", taken.ToString());
            list();
            Assert.True(CheckMemorySpaceInDevice.getInstance().FullUsage());
            Assert.Equal("0", CheckMemorySpaceInDevice.getInstance().Availablememory());
        }

        [Fact]
        public void OperationsWithoutAReaderGiveTheirErrorEvents()
        {
            // With the folder gone no reader is found, so each operation below gives its error
            // event, starting with opening the port and starting the session.
            Directory.Delete(readerFolder);
            ConnectionControler.getInstance().manualConnect("COM9");
            Assert.Equal(et_PortOpenError, next());
            Assert.Equal(et_StartFCPError, next());
            FCPControler.getInstance().getDeviceInfoData();
            Assert.Equal(et_GetDeviceInfoErr, next());
            FCPControler.getInstance().getFileList();
            Assert.Equal(et_GetFileListError, next());
            InterialFile file = FileManager.getInstance().addNewFile(userFile("a.txt", "a"), TranslationDicManager.DefaultID, "");
            FCPControler.getInstance().sendFile(file);
            Assert.Equal(et_UploadFileError, next());
            FCPControler.getInstance().downloadFile(file);
            Assert.Equal(et_DownloadFileError, next());
            FCPControler.getInstance().changeFile(file, "b.txt");
            Assert.Equal(et_ChangeFileError, next());
            FCPControler.getInstance().closeFCP();
            Assert.Equal(et_StopFCPError, next());
        }

        [Fact]
        public void AbortDropsTheQueuedOperations()
        {
            connect();
            // The unset gate holds the worker inside the first GetFileListOK handler. The sleep
            // lets that first list start, so the next three calls are queued behind it.
            gate = new ManualResetEventSlim(false);
            FCPControler.getInstance().getFileList();
            Thread.Sleep(200);
            for (int i = 0; i < 3; i++)
                FCPControler.getInstance().getFileList();
            // Queued list requests are not counted as files to upload.
            Assert.Equal(0, FCPControler.getInstance().prepareStateInfo().numberFilesToUpload());
            FCPControler.getInstance().abort();
            gate.Set();
            Assert.Equal(et_GetFileListOK, next());
            // Once released, the first list completes, then Aborted is raised, and none of the
            // three queued lists runs.
            Assert.Equal(et_Aborted, next());
            Assert.False(events.TryTake(out _, 300));
        }
    

        /// <summary>
        /// Puts "doc (1).txt" on the reader only, and "doc.txt" in the library.
        /// </summary>
        InterialFile nameClashes()
        {
            // Leaves "doc (1).txt" only on the reader, by sending it and then removing it from the
            // library, and adds "doc.txt" to the library.
            connect();
            InterialFile onReader = FileManager.getInstance().addNewFile(userFile("doc (1).txt", "reader"), TranslationDicManager.DefaultID, "");
            FCPControler.getInstance().sendFile(onReader);
            Assert.Equal(et_UploadFileOK, next());
            FileManager.getInstance().removeFile(onReader);
            list();
            return FileManager.getInstance().addNewFile(userFile("doc.txt", "library"), TranslationDicManager.DefaultID, "");
        }

        [Fact]
        public void FileExistChoicesReplaceRenameOrSkip()
        {
            InterialFile old = nameClashes();
            // The list is static and may hold files from earlier tests.
            FileExistDIalogResult.allAddedFilesToPC.Clear();
            string path = userFile("doc.txt", "new");
            FileExistDIalogResult result = FileExistDIalogResult.getInstance();

            // In these calls, a first argument of true makes the new name also skip "doc (1).txt",
            // which is only on the reader, giving "doc (2).txt". With false the new name is "doc
            // (1).txt". Choice 3 adds nothing.
            result.Result(true, 2, path);
            result.Result(false, 2, path);
            result.Result(false, 3, path);
            Assert.Equal(new[] { "doc (2).txt", "doc (1).txt" }, FileExistDIalogResult.allAddedFilesToPC.ConvertAll(f => f.Name));

            // Choice 1 replaces the library's "doc.txt": the old stored copy is deleted and a new
            // file with a new GUID holds "new". That file is the third added, after the two
            // renamed ones.
            result.Result(false, 1, path);
            Assert.False(File.Exists(PathManager.interialFile(old.getGuid())));
            InterialFile replaced = FileManager.getInstance().getLocalList().Find(f => f.Name == "doc.txt");
            Assert.NotEqual(old.getGuid(), replaced.getGuid());
            Assert.Equal("new", File.ReadAllText(PathManager.interialFile(replaced.getGuid())));
            Assert.Equal(3, FileManager.getInstance().getLocalList().Count);
            Assert.Same(replaced, FileExistDIalogResult.allAddedFilesToPC[2]);
        }

        [Fact]
        public void FileExistRemovesTheSameNamedFile()
        {
            nameClashes();
            FileExistDIalogResult result = FileExistDIalogResult.getInstance();

            // Names match regardless of case, so "DOC.txt" removes "doc.txt"; a name that is only
            // on the reader leaves the library untouched.
            result.DeleteExistNameFromPC(new InterialFile("DOC.txt"));
            Assert.Empty(FileManager.getInstance().getLocalList());
            result.DeleteExistNameFromPC(new InterialFile("doc (1).txt"));

            result.DeleteExistNameFromReader(new InterialFile("doc.txt"));
            // A name that is not on the reader causes no operation, so no event arrives.
            Assert.False(events.TryTake(out _, 300));
            result.DeleteExistNameFromReader(new InterialFile("doc (1).txt"));
            Assert.Equal(et_DeleteFileOK, next());
            Assert.Empty(list());
        }
    }
}

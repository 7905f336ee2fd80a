/*
 * Runs all communication with the reader on one background thread. Each public call wraps an
 * operation in a Job holding its OK and error event types and queues it under the queue lock. run
 * takes the jobs in order, execute performs each one by switching on its OK type, and the result
 * is raised through fcpLibEvent. Results such as the device info, file list and memory figures are
 * kept in fields that the getters read later, and transfers report progress through the upload and
 * download events. Jobs added before init wait in the queue until init starts the worker.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using FCPLibrary;

namespace MelleZo
{
    /// <summary>
    /// Talks to the reader: every call queues an operation, one worker thread runs them in order
    /// and raises fcpLibEvent after each with its OK or error event. Nothing thrown by an
    /// operation leaves the worker; it becomes the error event.
    /// </summary>
    class FCPControler
    {
        public delegate void FCPLibEvent(FCPEvent fcp_event);
        public event FCPLibEvent fcpLibEvent;

        public delegate void UploadProcessDel(int index, int size, int count);
        public event UploadProcessDel UploadProcessEvent;

        public delegate void DownloadProcessDel(int index, int size, int count);
        public event DownloadProcessDel DownloadProcessEvent;

        /// <summary>
        /// GUID of the file of the last et_DownloadFileOK.
        /// </summary>
        public string lastDownloadedGuid = "";

        /// <summary>
        /// ok selects the work in execute and is the event raised on success, while error is raised
        /// when that work throws; the meaning of file and text depends on ok.
        /// </summary>
        class Job
        {
            public FCPEvent.EventType ok;
            public FCPEvent.EventType error;
            public InterialFile file;
            public string text;
        }

        private static FCPControler instance;
        private FCPReader reader = new FCPReader();
        private Queue<Job> queue = new Queue<Job>();
        /// <summary>
        /// The job being executed, kept so that prepareStateInfo counts it along with the queued
        /// ones; it is guarded by the queue lock.
        /// </summary>
        private Job current;
        private string currentGuid;
        /// <summary>
        /// Set by init and cleared by the worker when it takes the null job, so init can start a
        /// new worker after close.
        /// </summary>
        private Thread worker;
        private DeviceInfo deviceInfo = new DeviceInfo();
        private List<InterialFile> fileList = new List<InterialFile>();
        private long memorySize;
        private long freeMemory;

        public static FCPControler getInstance()
        {
            if (instance == null)
                instance = new FCPControler();
            return instance;
        }

        public void init()
        {
            lock (queue)
            {
                // Calling init while a worker exists does nothing.
                if (worker != null)
                    return;
                worker = new Thread(run) { IsBackground = true };
                worker.Start();
            }
        }

        /// <summary>
        /// The worker closes the port and ends once the operations queued before this call have run.
        /// </summary>
        public void close()
        {
            closePort();
            // The null job goes in behind the close-port job, so the port closes before the worker
            // ends; any job queued after it waits until init starts another worker.
            add(null);
        }

        public void log(string text)
        {
            try
            {
                // lock(this) keeps log lines from different threads apart, and any failure to
                // write is ignored.
                lock (this)
                    File.AppendAllText(PathManager.LogFilePath(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text + Environment.NewLine);
            }
            catch
            {
            }
        }

        public void openPort(string port)
        {
            add(FCPEvent.EventType.et_PortOpened, FCPEvent.EventType.et_PortOpenError, null, port);
        }

        public void startFCP()
        {
            add(FCPEvent.EventType.et_StartFCPOK, FCPEvent.EventType.et_StartFCPError);
        }

        public void closeFCP()
        {
            add(FCPEvent.EventType.et_StopFCPOK, FCPEvent.EventType.et_StopFCPError);
        }

        public void closePort()
        {
            // Closing uses the same event for success and failure, so listeners see
            // et_PortDisconnected after every close.
            add(FCPEvent.EventType.et_PortDisconnected, FCPEvent.EventType.et_PortDisconnected);
        }

        public void getDeviceInfoData()
        {
            add(FCPEvent.EventType.et_GetDeviceInfoOK, FCPEvent.EventType.et_GetDeviceInfoErr);
        }

        public DeviceInfo getDeviceInfo()
        {
            return deviceInfo;
        }

        public void getFileList()
        {
            add(FCPEvent.EventType.et_GetFileListOK, FCPEvent.EventType.et_GetFileListError);
        }

        /// <summary>
        /// The reader's files from the last et_GetFileListOK, names back-translated.
        /// </summary>
        public List<InterialFile> getFileListResult()
        {
            return fileList;
        }

        public void sendFile(InterialFile file)
        {
            add(FCPEvent.EventType.et_UploadFileOK, FCPEvent.EventType.et_UploadFileError, file);
        }

        /// <summary>
        /// Sends under the translated name given to setAlternativeName.
        /// </summary>
        public void sendFileWithDifferentName(InterialFile file)
        {
            // Any non-null text marks the alternative name, because execute only tests text
            // against null.
            add(FCPEvent.EventType.et_UploadFileOK, FCPEvent.EventType.et_UploadFileError, file, "alternative");
        }

        public void downloadFile(InterialFile file)
        {
            add(FCPEvent.EventType.et_DownloadFileOK, FCPEvent.EventType.et_DownloadFileError, file);
        }

        public void deleteFile(InterialFile file)
        {
            add(FCPEvent.EventType.et_DeleteFileOK, FCPEvent.EventType.et_DeleteFileError, file);
        }

        public void changeFile(InterialFile file, string newName)
        {
            add(FCPEvent.EventType.et_ChangeFileOK, FCPEvent.EventType.et_ChangeFileError, file, newName);
        }

        /// <summary>
        /// Drops every queued operation; the one in progress finishes, then et_Aborted follows.
        /// </summary>
        public void abort()
        {
            lock (queue)
                queue.Clear();
            add(FCPEvent.EventType.et_Aborted, FCPEvent.EventType.et_Aborted);
        }

        public FCPInfo prepareStateInfo()
        {
            lock (queue)
            {
                // This is a snapshot taken under the lock, and the filters skip the null stop job.
                // For example, two queued uploads plus one running give an upload count of 3.
                List<Job> jobs = new List<Job>(queue);
                if (current != null)
                    jobs.Add(current);
                return new FCPInfo(jobs.FindAll(j => j != null && j.ok == FCPEvent.EventType.et_UploadFileOK).Count,
                    jobs.FindAll(j => j != null && j.ok == FCPEvent.EventType.et_DownloadFileOK).Count);
            }
        }

        /// <summary>
        /// GUID of the file of the last transfer that started, null before the first.
        /// </summary>
        public string getCurrentGuid()
        {
            return currentGuid;
        }

        /// <summary>
        /// The reader's memory and what is free of it, in bytes, as read with the last file list.
        /// </summary>
        public long getMemorySize()
        {
            return memorySize;
        }

        public long getFreeMemory()
        {
            return freeMemory;
        }

        private void add(FCPEvent.EventType ok, FCPEvent.EventType error, InterialFile file = null, string text = null)
        {
            add(new Job { ok = ok, error = error, file = file, text = text });
        }

        private void add(Job job)
        {
            lock (queue)
            {
                queue.Enqueue(job);
                // Wakes the worker if it is waiting in Monitor.Wait.
                Monitor.Pulse(queue);
            }
        }

        private void run()
        {
            while (true)
            {
                Job job;
                lock (queue)
                {
                    // Wait releases the lock while it waits, so the count is checked again after
                    // every wake.
                    while (queue.Count == 0)
                        Monitor.Wait(queue);
                    job = queue.Dequeue();
                    current = job;
                    // The null job ends the worker, and any jobs behind it stay queued.
                    if (job == null)
                    {
                        worker = null;
                        return;
                    }
                }
                // execute runs outside the lock, so other threads can queue jobs or read the state
                // during a long transfer.
                FCPEvent.EventType result = execute(job);
                lock (queue)
                    current = null;
                // The event is raised on the worker thread after current has been cleared, so a
                // handler calling prepareStateInfo no longer counts the finished job.
                if (fcpLibEvent != null)
                    fcpLibEvent(new FCPEvent(result));
            }
        }

        private FCPEvent.EventType execute(Job job)
        {
            try
            {
                // OK types not listed here, such as et_Aborted, do no work and are reported as
                // they are.
                switch (job.ok)
                {
                    case FCPEvent.EventType.et_PortOpened:
                        reader.openPort(job.text);
                        break;
                    case FCPEvent.EventType.et_StartFCPOK:
                        reader.startSession();
                        break;
                    case FCPEvent.EventType.et_StopFCPOK:
                        reader.stopSession();
                        break;
                    case FCPEvent.EventType.et_PortDisconnected:
                        reader.closePort();
                        break;
                    case FCPEvent.EventType.et_GetDeviceInfoOK:
                        // The field changes only on success, so after an error the previous device
                        // info remains.
                        deviceInfo = reader.getDeviceInfo();
                        break;
                    case FCPEvent.EventType.et_GetFileListOK:
                        // The file list and the memory figures that CheckMemorySpaceInDevice reads
                        // are replaced here and read by other threads without a lock.
                        fileList = readFileList();
                        memorySize = reader.memorySize();
                        freeMemory = reader.freeMemory();
                        break;
                    case FCPEvent.EventType.et_UploadFileOK:
                        send(job.file, job.text != null);
                        break;
                    case FCPEvent.EventType.et_DownloadFileOK:
                        download(job.file);
                        break;
                    case FCPEvent.EventType.et_DeleteFileOK:
                        reader.deleteFile(job.file.getGuidArray());
                        break;
                    case FCPEvent.EventType.et_ChangeFileOK:
                        ITranslator translator = TranslatorBuilder.getInstance().getTranslator(job.file.getTranslatorID());
                        // The new name is translated with the file's own translator before it is
                        // sent to the reader.
                        reader.renameFile(job.file.getGuidArray(), translator.translateText(job.text));
                        translator.close();
                        break;
                }
                return job.ok;
            }
            catch (Exception e)
            {
                // Only the message is logged; the exception goes no further, and the job's error
                // type is reported instead.
                log(job.error + " " + e.Message);
                return job.error;
            }
        }

        private List<InterialFile> readFileList()
        {
            List<InterialFile> list = new List<InterialFile>();
            foreach (ReaderFile file in reader.getFileList())
            {
                TranslatorID id = new TranslatorID(file.TranslatorID);
                // An ID that names no known table falls back to computer table 1, so every file on
                // the reader still gets a name.
                IBackTranslator back = BackTranslatorBuilder.getInstance().GetBackTranslator(id)
                    ?? BackTranslatorBuilder.getInstance().getBackComputerTranslator(1);
                string name = back.translateBraille(file.Name);
                back.close();
                DateTime date;
                // The reader's date is ASCII text in exactly this format, and a date that does not
                // parse becomes the current time.
                if (!DateTime.TryParseExact(Encoding.ASCII.GetString(file.Date), "yyyy-MM-dd HH:mm:ss",
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    date = DateTime.Now;
                list.Add(new InterialFile(file.Guid, name, file.Name, id, date, file.Size, file.Status));
            }
            return list;
        }

        /// <summary>
        /// Translates the library file with the translator of its ID and sends the braille.
        /// </summary>
        private void send(InterialFile file, bool alternativeName)
        {
            // This is set before translation, so getCurrentGuid already names this file while it
            // is being translated and sent.
            currentGuid = file.getGuid();
            ITranslator translator = TranslatorBuilder.getInstance().getTranslator(file.getTranslatorID());
            // A missing stored copy becomes an exception, so the job reports et_UploadFileError.
            if (!translator.translateFile(file))
                throw new IOException("No stored copy of " + file.Name);
            // The name sent is either the stored alternative braille name or the file's name
            // translated by the same translator.
            byte[] name = alternativeName ? file.getTranslatedAltNameArray() : translator.translateText(file.Name);
            translator.close();
            byte[] content = File.ReadAllBytes(PathManager.translatedFile(file.getGuid()));
            ReaderFile readerFile = new ReaderFile { Guid = file.getGuidArray(), Name = name, TranslatorID = file.getTranslatorID().toArray(),
                Date = file.getChangeDateArray(), Status = file.getStatus() };
            // Each progress callback counts the uploads still queued or running, which includes
            // this one.
            reader.sendFile(readerFile, content, (index, size) =>
            {
                if (UploadProcessEvent != null)
                    UploadProcessEvent(index, size, prepareStateInfo().numberFilesToUpload());
            });
        }

        /// <summary>
        /// Fetches the braille to translatedFile(guid) and back-translates it to the library copy.
        /// </summary>
        private void download(InterialFile file)
        {
            currentGuid = file.getGuid();
            byte[] content = reader.getFile(file.getGuidArray(), (index, size) =>
            {
                if (DownloadProcessEvent != null)
                    DownloadProcessEvent(index, size, prepareStateInfo().numberFilesToDownload());
            });
            // The braille is written to the translated path first, because back-translation reads
            // it from there.
            File.WriteAllBytes(PathManager.translatedFile(file.getGuid()), content);
            IBackTranslator back = BackTranslatorBuilder.getInstance().GetBackTranslator(file.getTranslatorID());
            if (!back.translateFile(file))
                throw new IOException("No braille of " + file.Name);
            back.close();
            // This is set only after the back translation has written the library copy.
            lastDownloadedGuid = file.getGuid();
        }
    }
}

/*
 * Deletes every file directly inside the temporary directory that PathManager resolves, skipping
 * any file that cannot be deleted. Subdirectories are not listed and stay untouched.
 */
using System;
using System.IO;

namespace MelleZo
{
    class TmpDirClear
    {
        public static void Clear()
        {
            String[] files = Directory.GetFiles(PathManager.tmpFile(""));

            foreach(var file in files)
            {
                if (!String.IsNullOrEmpty(file))
                    try
                    {
                        File.Delete(file);
                    }
                    catch
                    {
                    }
            }

        }
    }
}

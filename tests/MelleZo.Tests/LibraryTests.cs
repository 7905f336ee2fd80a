/*
 * Checks the library kept by FileManager and DBManager in the test environment. Added files come
 * back from a database reload with their name, extension, translator, dates and size. Renames and
 * removals persist. The tests also cover lookup by GUID and the temporary copy of a stored file.
 */
using System.IO;
using Xunit;

namespace MelleZo.Tests
{
    public class LibraryTests : TestEnvironment
    {
        [Fact]
        public void FilesAddedToTheLibraryAreReadBackRenamedAndRemoved()
        {
            // Method 2, table 1, so this file carries a translator other than the default one.
            TranslatorID duxbury = new TranslatorID(2, 1, 0);
            InterialFile notes = FileManager.getInstance().addNewFile(userFile("notes.txt", "some notes"), duxbury, "");
            // The last argument becomes the name the library shows ("Tale.brf"); an empty one
            // keeps the user's file name, as "notes.txt" shows below.
            InterialFile story = FileManager.getInstance().addNewFile(userFile("story.brf", "a story"), TranslationDicManager.DefaultID, "Tale.brf");

            // Reinitialising and reading the list again makes the checks below test what was
            // saved, not the objects returned by addNewFile.
            DBManager.getInstance().init();
            FileManager.getInstance().init(DBManager.getInstance().getFileList());
            var list = FileManager.getInstance().getLocalList();
            Assert.Equal(2, list.Count);
            InterialFile read = list.Find(f => f.getGuid() == notes.getGuid());
            Assert.Equal("notes.txt", read.Name);
            Assert.Equal(".txt", read.Extension);
            Assert.Equal(duxbury.toNumber(), read.getTranslatorID().toNumber());
            Assert.Equal(notes.GetCreatedDate(), read.GetCreatedDate());
            Assert.Equal(notes.GetModificationDate(), read.ModificationDate);
            // "some notes" is 10 characters, and FileSize is 10.
            Assert.Equal(10, read.FileSize);
            // Asked in lower case, yet "Tale.brf" is found, so the name check ignores case.
            Assert.True(FileManager.getInstance().checkFileNameExist("tale.brf"));
            // The expected number is 1 << 24 | 1 = 16777217: method 1 in the top byte and table 1
            // at the bottom, the translator this test expects DefaultID to hold.
            Assert.Equal(1u << 24 | 1, list.Find(f => f.Name == "Tale.brf").getTranslatorID().toNumber());

            FileManager.getInstance().renameFile(read, "renamed.brf");
            Assert.Equal(".brf", read.Extension);
            InterialFile tale = list.Find(f => f.getGuid() == story.getGuid());
            FileManager.getInstance().removeFile(tale);
            // Removing a file also deletes its stored copy.
            Assert.False(File.Exists(PathManager.interialFile(story.getGuid())));

            DBManager.getInstance().init();
            var again = DBManager.getInstance().getFileList();
            Assert.Equal("renamed.brf", Assert.Single(again).Name);
            Assert.True(again[0].checkIfExist());
        }

        [Fact]
        public void GuidLookupAndTemporaryCopy()
        {
            InterialFile file = FileManager.getInstance().addNewFile(userFile("a.txt", "abc"), TranslationDicManager.DefaultID, "");
            // Same GUID bytes under another name: isGuidOnList matches on the GUID alone and
            // reports the name the library holds.
            InterialFile sameGuid = new InterialFile(file.getGuidArray(), "other.txt", new byte[0], file.getTranslatorID(), System.DateTime.Now, 3);
            Assert.True(FileManager.getInstance().isGuidOnList(sameGuid));
            Assert.Equal("a.txt", FileManager.getInstance().getExistingGuidName());
            Assert.False(FileManager.getInstance().isGuidOnList(new InterialFile("b.txt")));

            // createTmpFile gives the path of a copy holding the stored content.
            Assert.Equal("abc", File.ReadAllText(FileManager.getInstance().createTmpFile(file)));
            // A reader file has no stored copy: a path still comes back, with nothing thrown.
            Assert.False(File.Exists(FileManager.getInstance().createTmpFile(new InterialFile("reader.txt"))));
        }
    }
}

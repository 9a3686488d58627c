/*
 * Saves an SQLProject to a file and reads it back. The check is that extensions, the order of
 * top-level folders, each folder's two include flags and nested folders all survive the round
 * trip, and that the project remembers its file path.
 */
using System.IO;
using SQLRunnerLib.Project;
using Xunit;

namespace SQLRunner.Tests
{
    public class ProjectTests
    {
        [Fact]
        public void SavedProjectReadsBackWithFoldersFlagsAndExtensions()
        {
            using (var dir = new TempServer())
            {
                var project = new SQLProject();
                project.Extensions.Add("sql");
                var folder = new Folder { Path = "/scripts/a", IncludeAllFiles = true, IncludeAllSubFolders = true };
                folder.Folders.Add(new Folder { Path = "/scripts/a/b", IncludeAllFiles = true, IncludeAllSubFolders = true });
                project.Folders.Add(folder);
                project.Folders.Add(new Folder { Path = "/scripts/c" });
                // FileFullPath is empty until the project is saved. Serialize sets it, and
                // Deserialize sets it to the file that was read.
                Assert.Equal("", project.FileFullPath());
                string file = Path.Combine(dir.Path, "p.sqlrunner");
                project.Serialize(file);
                Assert.Equal(file, project.FileFullPath());

                var read = SQLProject.Deserialize(file);
                Assert.Equal(file, read.FileFullPath());
                Assert.Equal(new object[] { "sql" }, read.Extensions.ToArray());
                Assert.Equal(2, read.Folders.Count);
                var a = (Folder)read.Folders[0];
                var c = (Folder)read.Folders[1];
                Assert.Equal(("/scripts/a", true, true), (a.Path, a.IncludeAllFiles, a.IncludeAllSubFolders));
                // The flags were never set on folder c, so they read back false.
                Assert.Equal(("/scripts/c", false, false), (c.Path, c.IncludeAllFiles, c.IncludeAllSubFolders));
                // Nested folders come back as Folder objects, with their own paths.
                Assert.Equal("/scripts/a/b", ((Folder)a.Folders[0]).Path);
                Assert.Empty(c.Folders);
            }
        }
    }
}

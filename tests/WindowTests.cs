/*
 * Tests the main form's controller and its helpers without showing a form: per-server settings
 * saved to a file and read back, error text split at square brackets, status groups switching
 * control properties, drag-and-drop readers, and folder tree building. The controller comes from
 * an uninitialized instance, and the settings test depends on the static LastPath. The settings
 * test writes test.settings.xml in the working directory and deletes it at the end.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using SQLLog4net.Log;
using SqlRunner;
using SqlRunner.Readers;
using SqlRunner.UserInterfaceStatus;
using SQLRunnerLib.Util;
using Xunit;

namespace SQLRunner.Tests
{
    public class WindowTests
    {
        /// <summary>The controller's logic without its window.</summary>
        private static FormMainController Controller()
        {
            // No constructor runs here, so every field of the controller holds its default value.
            return (FormMainController)FormatterServices.GetUninitializedObject(typeof(FormMainController));
        }

        [Fact]
        public void SettingsWrittenPerServerAreReadBack()
        {
            var controller = Controller();
            FormMainController.LastPath = "/scripts";
            controller.WriteProperties(new RunnerSettings(), "srvA", "shop", "");
            // Reading the file back depends on WriteProperties having saved its settings to
            // test.settings.xml.
            var settings = RunnerSettings.Deserialize("test.settings.xml");
            controller.WriteProperties(settings, "srvB", "sales", "sa");
            // Writing srvA again replaces its entry instead of adding one, so the count stays at 2
            // and srvA's database becomes "stock".
            controller.WriteProperties(settings, "srvA", "stock", "");

            settings = RunnerSettings.Deserialize("test.settings.xml");
            Assert.Equal(2, settings.Properties.Count);
            Assert.Equal("srvA", settings.DefaultSetProperties().FindProperty("servername").value);
            Assert.Equal("stock", settings.FindSetPropertiesByKeyField("srvA").FindProperty("databasename").value);
            var b = settings.FindSetPropertiesByKeyField("srvB");
            Assert.Equal(("sales", "sa", "/scripts"), (b.FindProperty("databasename").value, b.FindProperty("uid").value, b.FindProperty("path").value));
            // A server or property name that is not stored yields null instead of throwing.
            Assert.Null(settings.FindSetPropertiesByKeyField("srvC"));
            Assert.Null(b.FindProperty("colour"));
            File.Delete("test.settings.xml");
        }

        [Fact]
        public void ErrorMessageIsSplitAtSquareBrackets()
        {
            StringBuilder text = Controller().ParseErrorMessage(new[] { "a [b] c", "[x]y" });
            // "a [b] c" splits into "a ", "b" and " c", and "[x]y" splits into "x" and "y". The
            // pieces are joined with CRLF, with no break at the end and no empty piece before
            // "[x".
            Assert.Equal("a \r\nb\r\n c\r\nx\r\ny", text.ToString());
        }

        [Fact]
        public void StatusGroupsSetTheirPropertyWhereTheStatusIsAmongTheirFlags()
        {
            var run = new Button();
            var timer = new Timer();
            var groups = new Groups();
            var group = new GroupControls("Enabled", Status.DBSelected | Status.Executing);
            group.AddControl(run);
            group.AddControl(timer);
            // ToolTip has no Enabled property, so UpdateStatus must cope with members that lack
            // the group's property.
            group.AddControl(new ToolTip());
            groups.AddGroup(group);
            // The same group is added twice, and updating the status must still give the same
            // result.
            groups.AddGroup(group);

            groups.UpdateStatus(Status.Executing);
            Assert.True(run.Enabled && timer.Enabled);
            groups.UpdateStatus(Status.Initial);
            Assert.False(run.Enabled || timer.Enabled);
            // Sharing the DBSelected flag is not enough, because Cancel lies outside the group's
            // flags, so run stays disabled.
            groups.UpdateStatus(Status.DBSelected | Status.Cancel);
            Assert.False(run.Enabled);
        }

        [Fact]
        public void DroppedFoldersAreReadAndOtherDropsRefused()
        {
            using (var dir = new TempServer())
            {
                string a = Directory.CreateDirectory(Path.Combine(dir.Path, "a")).FullName;
                string b = Directory.CreateDirectory(Path.Combine(dir.Path, "b")).FullName;
                string file = dir.Write("x.sql", "");

                var files = new DataObject(DataFormats.FileDrop, new[] { a, file, b });
                IFolderReader reader = ReaderFactory.GetReader(files);
                Assert.IsType<FileReader>(reader);
                // The dropped file x.sql is left out, and the folders keep their drop order.
                Assert.Equal(new[] { a, b }, Names(reader.ReadFolders(Drag(files))));

                var csv = new DataObject(DataFormats.CommaSeparatedValue,
                    new MemoryStream(Encoding.UTF8.GetBytes(b + "\n" + Path.Combine(dir.Path, "gone") + "\n" + a + "\n")));
                reader = ReaderFactory.GetReader(csv);
                Assert.IsType<CsvReader>(reader);
                Assert.Equal(new[] { b, a }, Names(reader.ReadFolders(Drag(csv))));

                // A drop offering only plain text gets no reader.
                Assert.Throws<ArgumentException>(() => ReaderFactory.GetReader(new DataObject(DataFormats.Text, "c:\\a")));
            }
        }

        private static DragEventArgs Drag(IDataObject data)
        {
            return new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
        }

        private static string[] Names(ArrayList folders)
        {
            var names = new string[folders.Count];
            // Each entry is expected to be a DirectoryInfo.
            for (int i = 0; i < names.Length; i++) names[i] = ((DirectoryInfo)folders[i]).FullName;
            return names;
        }

        [Fact]
        public void TreeNestsEachPathOnceUnderItsFolders()
        {
            var controller = Controller();
            var tree = new TreeView();
            var root = new PathItem("/", null);
            var scripts = new PathItem("scripts", root);
            var sub = new PathItem("sub", scripts);
            // This chain uses separate PathItem objects with the same names as the first chain.
            var other = new PathItem("other", new PathItem("scripts", new PathItem("/", null)));

            TreeNode first = controller.GetParentNode(tree.Nodes, sub.FirstNode());
            first.Nodes.Add("1.sql");
            TreeNode second = controller.GetParentNode(tree.Nodes, other.FirstNode());
            Assert.Same(first, controller.GetParentNode(tree.Nodes, root));

            // Both chains share the "/" and "scripts" nodes, so one root holds everything and
            // "scripts" ends up with the two children "sub" and "other".
            Assert.Single(tree.Nodes);
            Assert.Equal(@"/\scripts\sub", first.FullPath);
            Assert.Equal(@"/\scripts\other", second.FullPath);
            Assert.Equal(2, tree.Nodes[0].Nodes[0].Nodes.Count);
        }
    }
}

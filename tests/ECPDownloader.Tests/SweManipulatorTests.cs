/*
 * Checks SweManipulator's file exchange with the host. Importing a downloaded tewzip renames it in
 * the download folder by appending Show or Hide according to the wizard flag. A close request
 * writes ALT+F4 to ECPRequest.ecpreq in the temporary folder.
 */
using EcpDownloader.Controllers;
using System.IO;
using Xunit;

namespace EcpDownloader.Tests
{
    public class SweManipulatorTests
    {
        [Theory]
        [InlineData("Show.tewzip", true, "Show.tewzipShow")]
        [InlineData("Hide.tewzip", false, "Hide.tewzipHide")]
        public void ImportRenamesTewzipForTheImporter(string fileName, bool showWizard, string importedName)
        {
            string folder = Directory.CreateDirectory(SweManipulator.GetECPTewzipDownloadFolderPath()).FullName;
            // Deleting the target first keeps a leftover file from an earlier run from making the
            // test pass.
            File.Delete(Path.Combine(folder, importedName));
            File.WriteAllText(Path.Combine(folder, fileName), "serie");

            new SweManipulator().ImportSeriesFromTewzip(fileName, showWizard);

            Assert.True(File.Exists(Path.Combine(folder, importedName)));
            Assert.False(File.Exists(Path.Combine(folder, fileName)));
        }

        [Fact]
        public void RequestToCloseWritesAltF4()
        {
            Directory.CreateDirectory(SweManipulator.GetECPTemporaryFolderPath());

            SweManipulator.RequestToCloseApp();

            Assert.Equal("ALT+F4", File.ReadAllText(SweManipulator.GetECPTemporaryFolderPath() + "\\ECPRequest.ecpreq").Trim());
        }
    }
}

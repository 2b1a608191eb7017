using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using EwAPI;

namespace EcpDownloader.Controllers
{
    /// <summary>
    /// This class is kind of tool box for today and tommorow SWE task
    /// </summary>
    class SweManipulator
    {
        /// <summary>
        /// Key name, paired with SOFTVERSIONLABEL.
        /// </summary>
        public const string SOFTTYPELABEL = "s_type";
        public const string SOFTVERSIONLABEL = "s_version";
        /// <summary>
        /// Stays null until LoadCommonTextResources runs, and is filled at most once per process.
        /// </summary>
        private static SortedDictionary<string, string> loadedCommonTextResources = null;

        /// <summary>
        /// Returns "" when resources were never loaded or the key is absent. Callers that pass this
        /// to string.Format then get an empty status text. Keys are the enum member names.
        /// </summary>
        public static string LoadStrEwiUiRc(EwUiCommonResourceText nResID)
        {
            if (loadedCommonTextResources == null)
                return "";
            if (!loadedCommonTextResources.ContainsKey(nResID.ToString()))
                return "";
            return loadedCommonTextResources[nResID.ToString()];
        }

        public static void LoadCommonTextResources()
        {
            // Only the first call loads anything. Later calls do nothing, even if the file appears
            // afterwards.
            if (loadedCommonTextResources != null)
                return;
            // The dictionary is assigned before the file check, so a missing file leaves it empty
            // and every lookup returns "".
            loadedCommonTextResources = new SortedDictionary<string, string>();

            string ECPCommonResPath = Path.Combine(
                SweManipulator.GetECPTemporaryFolderPath(), "CommonResources.ecpres");
            if (!File.Exists(ECPCommonResPath))
                return;

            using (var sr = new StreamReader(ECPCommonResPath, Encoding.UTF8))
            {
                string strKey;
                // The file holds alternating lines: a key, then its text. An odd final line stores
                // a null text. A duplicate key makes Add throw and leaves the dictionary partly
                // filled, and it is never reloaded.
                while ((strKey = sr.ReadLine()) != null)
                {
                    string strInfo = sr.ReadLine();
                    loadedCommonTextResources.Add(strKey, strInfo);
                }
            }
        }

        /// <summary>
        /// Rename the downloaded TewZip so that the importer imports its series
        /// </summary>
        /// <param name="strFileName">TewZip file without the path</param>
        public void ImportSeriesFromTewzip(string strFileName, bool bShowWizzard)
        {
            // Renaming changes only the extension: "a.tewzip" becomes "a.tewzipShow" or
            // "a.tewzipHide". File.Move throws if the source is gone or the target already exists.
            string serieFullPath = Path.Combine(SweManipulator.GetECPTewzipDownloadFolderPath(), strFileName);
            if (bShowWizzard == true)
            {
                // Move file, executableeqIMporter watch new EcpShow file to launch import process with wizzard
                File.Move(serieFullPath, Path.ChangeExtension(serieFullPath, ".tewzipShow"));
                return;
            }

            // Next step move file, executableeqIMporter watch new EcpHide file to launch import process without wizzard
            File.Move(serieFullPath, Path.ChangeExtension(serieFullPath, ".tewzipHide"));
        }

        /// <summary>
        /// Write file to ask ECp process to close
        /// </summary>
        public static void RequestToCloseApp()
        {
            // Overwrites any earlier request file instead of appending.
            using (StreamWriter sw = new StreamWriter(SweManipulator.GetECPTemporaryFolderPath() + "\\ECPRequest.ecpreq", false, Encoding.UTF8))
            {
                sw.WriteLine("ALT+F4");
            }
        }

        /// <summary>
        /// Get full path for ECP temporary folder
        /// </summary>
        /// <returns></returns>
        public static string GetECPTemporaryFolderPath()
        {
            // GetTempFolder creates the base folder, but the "ECP" subfolder is not created here.
            return Path.Combine(GetTempFolder().ToString(), "ECP");
        }


        /// <summary>
        /// Get Download ECP TewZip Folder Path
        /// </summary>
        /// <returns></returns>
        public static string GetECPTewzipDownloadFolderPath()
        {
            return Path.Combine(GetECPTemporaryFolderPath(), "Download");
        }

        /// <summary>
        /// Get the full path of the folder used by this application to store browser based cache
        /// </summary>
        /// <returns></returns>
        public static string GetCachePath()
        {
            // By default this is the temp folder itself, %TEMP%\EcpDownloader. With
            // --tmpFolder=C:\x\y it is C:\x\EcpDownloader. A drive-root folder has no Parent,
            // which throws.
            return Path.Combine(GetTempFolder().Parent.FullName, "EcpDownloader");
        }

        /// <summary>
        /// returns the name of the folder that contains user data; and creates it if not existing
        /// 
        /// This function supports a command argument --tmpFolder=<path> to specify a custom folder for the session
        /// </summary>
        /// <returns></returns>
        public static DirectoryInfo GetTempFolder(string subFolderPath = "", bool persistBetweenSession = false)
        {
            // When --tmpFolder is given it replaces the whole path, subFolderPath included.
            string wfoldername = Path.Combine(Path.GetTempPath(), "EcpDownloader", subFolderPath);
            try
            {
                string tmpArg = "--tmpFolder=";
                // The value is read from a fixed offset, so the option must start the argument.
                // The last matching argument wins, and surrounding quotes are stripped:
                // --tmpFolder="C:\t" gives C:\t.
                foreach (string arg in Environment.GetCommandLineArgs())
                {
                    if (arg.Contains(tmpArg) == true)
                        wfoldername = arg.Substring(tmpArg.Length).Trim('"');
                }
            }
            catch (Exception) { }

            // Create also builds any missing parent folders.
            DirectoryInfo tempFolder = new DirectoryInfo(wfoldername);
            if (!tempFolder.Exists)
                tempFolder.Create();

            return tempFolder;
        }

        /// <summary>
        /// get url of current Ecp
        /// </summary>

        public static string GetEcpAddress()
        {
            // The first matching argument wins. Quotes are kept, and "" means no address was
            // given.
            string tmpArg = "--address=";
            foreach (string arg in Environment.GetCommandLineArgs())
            {
                if (arg.Contains(tmpArg) == true)
                    return arg.Substring(tmpArg.Length);
            }
            return "";
        }

        /// <summary>
        /// Get the language code for ECPdownloader executable from the host id of swapp
        /// </summary>
        /// <returns></returns>
        public static string GetLanguageCode()
        {
            string tmpArgAccept = "--codeLanguage=";
            foreach (string arg in Environment.GetCommandLineArgs())
            {
                // A neutral name is widened to a specific culture, so "fr" gives "fr-fr". An
                // unknown name throws CultureNotFoundException.
                if (arg.Contains(tmpArgAccept) == true)
                    return CultureInfo.CreateSpecificCulture(arg.Substring(tmpArgAccept.Length)).Name.ToLower();
            }

            return "en-us";
        }
    }
}

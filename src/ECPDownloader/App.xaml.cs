using System.Windows;

namespace EcpDownloader
{
    /// <summary>
    /// Start of ECPDownloader: opens the main window
    /// </summary>
    public partial class App : Application
    {
    }
}

using System;
using System.ComponentModel;

namespace EcpDownloader.Controllers
{
    /// <summary>
    /// One row of the download list: a series file downloaded from the ECP
    /// </summary>
    public class DownloadSerieItem : INotifyPropertyChanged
    {
        private string status;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Id { get; } = Guid.NewGuid().ToString();

        public string Name { get; set; }

        public string Url { get; set; }

        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
                // Raised on every set, even when the text is unchanged. Only Status notifies, so a
                // changed Name or Url does not refresh the list.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status)));
            }
        }

        public bool ProcessFinished { get; set; }

        /// <summary>
        /// Two rows are the same download when they have the same url
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is DownloadSerieItem other && Url == other.Url;
        }

        public override int GetHashCode()
        {
            // Hashes only the url, to stay consistent with Equals. A null url hashes to 0.
            return Url?.GetHashCode() ?? 0;
        }
    }
}

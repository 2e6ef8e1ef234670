namespace ThreeTicketInOne.Utils.DownLoad
{
    /// <summary>
    /// Told the bytes downloaded so far and the file's full size.
    /// </summary>
    public interface IDownloadProgressListener
    {
        void OnDownloadSize(long size, long fileszie);
    }
}

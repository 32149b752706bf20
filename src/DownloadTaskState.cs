/// <summary>
/// Where a DownloadTask is: waiting in the queue, being downloaded, or finished.
/// </summary>
public enum DownloadTaskState
{
	None,
	Downloading,
	Done
}

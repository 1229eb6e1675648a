/// <summary>
/// One released version: its version string and its place in the release order.
/// </summary>
public class TrackedBundleVersionInfo
{
	public string version;
	public int code;

	public TrackedBundleVersionInfo(string version, int code)
	{
		this.version = version;
		this.code = code;
	}
}

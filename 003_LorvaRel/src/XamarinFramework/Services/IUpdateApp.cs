namespace XamarinFramework.Services
{
	/// <summary>
	/// 检查更新
	/// </summary>
	public interface IUpdateApp
	{
		UpdateModel CheckUpdate(string url);
	}
}

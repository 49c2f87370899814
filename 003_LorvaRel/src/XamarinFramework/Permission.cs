namespace XamarinFramework
{
	/// <summary>
	/// 权限
	/// </summary>
	public enum Permission { Storage }

	/// <summary>
	/// 权限状态
	/// </summary>
	public enum PermissionStatus { Granted, Denied, Unknown }
}

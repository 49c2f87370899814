using System.Threading.Tasks;
using XamarinFramework;

namespace XamarinFramework.Services
{
	/// <summary>
	/// 权限帮助
	/// </summary>
	public interface IPermissions
	{
		/// <summary>
		/// 是否需要显示权限说明
		/// </summary>
		Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);

		/// <summary>
		/// 检查权限
		/// </summary>
		Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

		/// <summary>
		/// 获取某项权限	
		/// </summary>
		Task<System.Collections.Generic.Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);

		/// <summary>
		/// 打开应用权限设置页面
		/// </summary>
		bool OpenAppSettings();
	}
}

/*
 * Toast duration and position choices, mapped to Android values in DialogsService.
 */
namespace XamarinFramework.Services
{
	public enum ToastLength { Short, Long }

	public enum ToastPosition { Top, Center, Bottom }
}

using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace XamarinFramework.Controls
{
	/// <summary>
	/// How an action sheet item is displayed.
	/// </summary>
	public enum ItemType { Text, Icon, IconText, Template }
}

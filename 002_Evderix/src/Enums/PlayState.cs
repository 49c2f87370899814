using System.ComponentModel;

namespace Evderix.Enums
{
    /// <summary>
    /// Description is the text of the button that leaves the state: while playing (Start) it
    /// reads 停止, while stopped (Stop) it reads 开始.
    /// </summary>
    public enum PlayState
    {
        [Description("停止")]
        Start = 0,
        [Description("开始")]
        Stop = 1
    }
}

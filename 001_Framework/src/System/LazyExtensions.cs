using System.Threading;

namespace System
{
    /// <summary>
    /// 惰性初始化拓展
    /// </summary>
    public static class LazyExtensions
    {
        /// <summary>
        /// 创建惰性初始化对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="factory">Lazy对象</param>
        /// <param name="mode">线程模式</param>
        /// <returns></returns>
        public static Lazy<T> Create<T>(Func<T> factory, LazyThreadSafetyMode mode = LazyThreadSafetyMode.ExecutionAndPublication)
        {
            // Fails at creation time, not at first access of Value.
            if (factory == null) throw new ArgumentNullException("factory");
            return new Lazy<T>(factory, mode);
        }
    }
}

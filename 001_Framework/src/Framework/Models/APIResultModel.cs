namespace Framework.Models
{
    /// <summary>
    /// 返回对象
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class APIResultModel<T>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public APIResultModel()
        {
            // New results start with Code 1. Other values are set by callers.
            Code = 1;
        }
        public int Code { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }
    }
}

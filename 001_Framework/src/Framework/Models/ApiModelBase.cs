namespace Framework.Models
{
    /// <summary>
    /// API请求模型
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ApiModelBase<T>
    {
        /// <summary>
        /// 时间戳
        /// </summary>
        public long Ticket { get; set; }
        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// 数据
        /// </summary>
        public T Data { get; set; }
        /// <summary>
        /// 签名
        /// </summary>
        public string Sign { get; set; }
        /// <summary>
        /// 签名版本
        /// </summary>
        public string Token { get; set; }

    }
}

namespace System
{
    /// <summary>
    /// 分组属性
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = true)]
    public class GroupEnum : Attribute
    {
        /// <summary>
        /// 分组构造函数
        /// </summary>
        /// <param name="group"></param>
        /// <param name="displayName"></param>
        public GroupEnum(string group, string displayName)
        {
            // AllowMultiple is true, so a single enum field can carry several group and display
            // name pairs.
            this.Group = group;
            this.DisplayName = displayName;
        }

        /// <summary>
        /// 分组
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// 显示名称
        /// </summary>
        public String DisplayName { get; set; }
    }
}

namespace System
{
    /// <summary>
    /// 文本值结构
    /// </summary>
    public class TextValue
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public TextValue()
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="text"></param>
        public TextValue(string text)
        {
            Text = text;
            // Value starts as an empty string rather than null.
            Value = string.Empty;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="text"></param>
        /// <param name="value"></param>
        public TextValue(string text, string value)
        {
            Text = text;
            Value = value;
        }
        /// <summary>
        /// 文本属性
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// 值属性
        /// </summary>
        public string Value { get; set; }
    }

    /// <summary>
    /// 文本名称值
    /// </summary>
    public class TextNameValue
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public TextNameValue()
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="text"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public TextNameValue(string text, string name, string value)
        {
            Text = text;
            Name = name;
            Value = value;
        }
        /// <summary>
        /// 文本属性
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// 名称属性
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 值属性
        /// </summary>
        public string Value { get; set; }
    }

    /// <summary>
    /// 文本值结构
    /// </summary>
    public class TextValue<TText, TValue>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public TextValue()
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="text"></param>
        public TextValue(TText text)
        {
            // Value keeps default(TValue).
            Text = text;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="text"></param>
        /// <param name="value"></param>
        public TextValue(TText text, TValue value)
        {
            Text = text;
            Value = value;
        }
        /// <summary>
        /// 文本属性
        /// </summary>
        public TText Text { get; set; }
        /// <summary>
        /// 值属性
        /// </summary>
        public TValue Value { get; set; }
    }

    /// <summary>
    /// 文本名称值
    /// </summary>
    public class TextNameValue<TText, TName, TValue>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public TextNameValue()
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="text"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public TextNameValue(TText text, TName name, TValue value)
        {
            Text = text;
            Name = name;
            Value = value;
        }
        /// <summary>
        /// 文本属性
        /// </summary>
        public TText Text { get; set; }
        /// <summary>
        /// 名称属性
        /// </summary>
        public TName Name { get; set; }
        /// <summary>
        /// 值属性
        /// </summary>
        public TValue Value { get; set; }
    }

    /// <summary>
    /// 文本值
    /// </summary>
    public class TextValueState
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public TextValueState()
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="text"></param>
        /// <param name="value"></param>
        /// <param name="state"></param>
        public TextValueState(string text, string value, bool state)
        {
            Text = text;
            State = state;
            Value = value;
        }

        /// <summary>
        /// 文本
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public bool State { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; }
    }
    /// <summary>
    /// 树数据源
    /// </summary>
    public class TreeItem
    {
        /// <summary>
        /// There is no parameterless constructor, so serializers that need one cannot create this
        /// type.
        /// </summary>
        public TreeItem(object value, object text, object html)
        {
            this.Value = value;
            this.Text = text;
            this.Html = html;
        }
        /// <summary>
        /// 值
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// 文本显示
        /// </summary>
        public object Text { get; set; }
        /// <summary>
        /// html
        /// </summary>
        public object Html { get; set; }
    }
}

namespace quaravel.WeChat.Core.UI
{
    /// <summary>
    /// 下拉框的选项：显示的文本和对应的枚举值
    /// </summary>
    public class SelectedItemBindEnum<T>
    {
        /// <summary>
        /// The setters are private, so text and value are fixed together at construction and never
        /// drift apart.
        /// </summary>
        public string Text { get; private set; }

        public T SelectedEnum { get; private set; }

        public SelectedItemBindEnum(string text, T selectedEnum)
        {
            Text = text;
            SelectedEnum = selectedEnum;
        }

        /// <summary>
        /// ComboBox 显示此文本
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}

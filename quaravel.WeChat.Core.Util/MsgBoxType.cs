using System.Windows;

namespace quaravel.WeChat.Core.Util
{
    /// <summary>
    /// 消息框类型
    /// </summary>
    public enum MsgBoxType
    {
        Info,
        Error,
        Select
    }

    /// <summary>
    /// MsgBox.Show 的委托，用于在所有者的调度线程上重新调用
    /// </summary>
    public delegate MessageBoxResult DelegateShow(MsgBoxType Type, FrameworkElement owner, string Text);
}

using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace quaravel.WeChat.Core.UI
{
    /// <summary>
    /// 按钮帮助类
    /// </summary>
    public static class ExButton
    {
        /// <summary>
        /// 触发按钮的Click事件，如同用户点击
        /// </summary>
        public static void PerformClick(Button button)
        {
            // Click handlers run, but a bound Command does not, since that runs in OnClick.
            button.RaiseEvent(new System.Windows.RoutedEventArgs(ButtonBase.ClickEvent));
        }
    }
}

using System;
using System.Media;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace quaravel.WeChat.Core.Util
{
    /// <summary>
    /// 消息框
    /// </summary>
    public static class MsgBox
    {
        public static MessageBoxResult Show(MsgBoxType Type, FrameworkElement owner, string Text)
        {
            // Calls from another thread are re-run on the owner's dispatcher thread, because WPF
            // elements belong to that thread.
            if (owner != null && (owner.Dispatcher.Thread != Thread.CurrentThread))
            {
                return (MessageBoxResult)owner.Dispatcher.Invoke(new DelegateShow(MsgBox.Show), Type, owner, Text);
            }
            switch (Type)
            {
                case MsgBoxType.Info:
                    return MessageBox.Show(Text, "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                case MsgBoxType.Error:
                    return MessageBox.Show(Text, "错误", MessageBoxButton.OK, MessageBoxImage.Hand);
                case MsgBoxType.Select:
                    // This is a Yes/No question with No as the default button.
                    return MessageBox.Show(Text, "询问", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                default:
                    return MessageBox.Show(Text);
            }
        }
        /// <summary>
        /// 显示致命错误并退出应用程序
        /// </summary>
        public static void ShowAppError()
        {
            MessageBox.Show("软件出现严重错误，请重新安装软件！！！");
            // Exits with code 0 right after the box is closed.
            Environment.Exit(0);
        }
    }
}

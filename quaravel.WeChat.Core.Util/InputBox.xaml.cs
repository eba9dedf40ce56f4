using System;
using System.Windows;
using System.Windows.Controls;

namespace quaravel.WeChat.Core.Util
{
	public partial class InputBox : Window
	{
        /// <summary>
        /// In the three-argument ShowDialog, the Input modes prefill the box with inputstr, while
        /// Single and Multiple start empty. The four-argument ShowDialog always prefills with
        /// Default.
        /// </summary>
        public enum InputBoxMode
        {
            SingleInput = 0,
            MultipleInput = 1,
            Single = 2,
            Multiple = 3
        }

        public static string Show(InputBoxMode Mode, Window Owner, string Prompt, string inputstr)
        {
            var Box = new InputBox() { Owner = Owner };
            return Box.ShowDialog(Mode, Prompt, inputstr);
        }
        public static string Show(InputBoxMode Mode, Window Owner, string Prompt)
        {
            var Box = new InputBox() { Owner = Owner };
            return Box.ShowDialog(Mode, Prompt, "");
        }
        public static string Show(InputBoxMode Mode, Window Owner, string Title, string Prompt, string Default)
        {
            var Box = new InputBox() { Owner = Owner };
            return Box.ShowDialog(Mode, Title, Prompt, Default);
        }

        public string ShowDialog(InputBoxMode Mode, string Prompt, string inputstr)
        {
            // The title is taken from the application's main window, so
            // Application.Current.MainWindow must be set.
            this.Title = System.Windows.Application.Current.MainWindow.Title;
            Label.Text = Prompt;
            switch (Mode)
            {
                case InputBoxMode.Single:
                    Accept.IsDefault = true;
                    Input.TextWrapping = TextWrapping.NoWrap;
                    Input.AcceptsReturn = false;
                    Input.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                    InputHeight.Height = new System.Windows.GridLength(23);
                    break;
                case InputBoxMode.Multiple:
                    // Accept is not the default button here, so Return inserts a line break
                    // instead of accepting.
                    Accept.IsDefault = false;
                    Input.TextWrapping = TextWrapping.Wrap;
                    Input.AcceptsReturn = true;
                    Input.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                    InputHeight.Height = new System.Windows.GridLength(130);
                    break;
                case InputBoxMode.SingleInput:
                    Accept.IsDefault = true;
                    Input.TextWrapping = TextWrapping.NoWrap;
                    Input.AcceptsReturn = false;
                    Input.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                    InputHeight.Height = new System.Windows.GridLength(23);
                    Input.Text = inputstr;
                    break;
                case InputBoxMode.MultipleInput:
                    Accept.IsDefault = false;
                    Input.TextWrapping = TextWrapping.Wrap;
                    Input.AcceptsReturn = true;
                    Input.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                    InputHeight.Height = new System.Windows.GridLength(130);
                    Input.Text = inputstr;
                    break;
            }
            // Returns null on Cancel or when the window is closed. Otherwise it returns the text,
            // which may be empty.
            if (this.ShowDialog() == false)
            {
                return null;
            }
            return Input.Text;
        }

        public string ShowDialog(InputBoxMode Mode, string Title, string Prompt, string Default)
        {
            this.Title = Title;
            Label.Text = Prompt;
            Input.Text = Default;
            // Only Single and Multiple are configured here. The Input modes keep the XAML layout,
            // a single row 23 high, with the default TextBox settings.
            switch (Mode)
            {
                case InputBoxMode.Single:
                    Accept.IsDefault = true;
                    Input.TextWrapping = TextWrapping.NoWrap;
                    Input.AcceptsReturn = false;
                    Input.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                    InputHeight.Height = new System.Windows.GridLength(23);
                    break;
                case InputBoxMode.Multiple:
                    Accept.IsDefault = false;
                    Input.TextWrapping = TextWrapping.Wrap;
                    Input.AcceptsReturn = true;
                    Input.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                    InputHeight.Height = new System.Windows.GridLength(130);
                    break;
            }
            if (this.ShowDialog() == false)
            {
                return null;
            }
            return Input.Text;
        }


        public InputBox()
		{
			this.InitializeComponent();

            // Setting DialogResult closes a window shown with ShowDialog and makes that call
            // return the value.
            Accept.Click += delegate
            {
                DialogResult = true;
            };
            Cancel.Click += delegate
            {
                DialogResult = false;
            };
        }
	}
}

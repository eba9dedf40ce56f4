using quaravel.WeChat.Core.UI;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace ChangeIpLib
{
    /// <summary>
    /// ucMainSetting.xaml 的交互逻辑
    /// </summary>
    public partial class ucMainSetting : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Set in the Loaded handler; null until the control is loaded.
        /// </summary>
        private Window OwnerWindow = null;
        private System.Threading.Thread ThreadName = null;
        /// <summary>
        /// While true, RefAll returns without doing anything.
        /// </summary>
        private bool LockRef = false;
        /// <summary>
        /// Index 0 means no city restriction and is the default selection. Matching against the
        /// saved server is exact, so entries with a leading space only match a saved value that has
        /// the same space.
        /// </summary>
        private string[] Servers = new String[] {
           "不限定城市","北京", "天津", "上海", "重庆", "河北", "山西",
          "辽宁", "吉林", "黑龙江", "江苏", "浙江", "安徽", "福建",
          "江西", "山东", "河南", "湖北", " 湖南", "广东", " 海南",
          "四川", "贵州", "云南", "陕西", "甘肃", "青海" };

        /// <summary>
        /// InitService runs first because InitControls reads ChangeIPService.OtherConfig,
        /// Connecteds and RouterBinds.
        /// </summary>
        public ucMainSetting()
        {
            ChangeIPService.InitService(); //初始化
            InitializeComponent();
            // InitControls runs before the handlers are attached, so its selections raise none of
            // them here. A later InitControls call from btn_Recovery_Click does raise them.
            InitControls();
            InitControlsEvents();
        }

        private void InitControls()
        {
            try
            {
                //91
                this.cmb_CIP_91_Country.IsEnabled = false;
                this.btn_CIP_91_GetCountry.Visibility = System.Windows.Visibility.Hidden;
                this.chk_CIP_Use.IsChecked = ChangeIPService.OtherConfig.UseChangeIP;
                this.txt_CIP_LoginNumber.Text = ChangeIPService.OtherConfig.LoginNum.ToString();
                //总配置
                SelectedItemBindEnum<EnumerationChangeIPMod>[] temps = {
                        new SelectedItemBindEnum<EnumerationChangeIPMod>("ADSL拨号上网换IP",EnumerationChangeIPMod.ADSL),
                        new SelectedItemBindEnum<EnumerationChangeIPMod>("连接路由器上网换IP",EnumerationChangeIPMod.Router),
                        new SelectedItemBindEnum<EnumerationChangeIPMod>("使用91更换IP",EnumerationChangeIPMod._91VPN)
                        };
                this.cmb_CIP_ChangeMod.ItemsSource = new System.Collections.Generic.List<SelectedItemBindEnum<EnumerationChangeIPMod>>(temps);
                // When no item matches the saved mode, nothing is selected.
                foreach (SelectedItemBindEnum<EnumerationChangeIPMod> item in this.cmb_CIP_ChangeMod.Items)
                {
                    if (item.SelectedEnum == ChangeIPService.OtherConfig.ChangeIPMod)
                    {
                        this.cmb_CIP_ChangeMod.SelectedItem = item;
                        break;
                    }
                }
                //ADSL
                this.cmb_CIP_ADSL_Name.ItemsSource = ChangeIPService.Connecteds;
                foreach (string item in this.cmb_CIP_ADSL_Name.Items)
                {
                    if (item == ChangeIPService.OtherConfig.ADSL.Name)
                    {
                        this.cmb_CIP_ADSL_Name.SelectedItem = item;
                        break;
                    }
                }
                this.txt_CIP_ADSL_UserName.Text = ChangeIPService.OtherConfig.ADSL.UserName;
                this.txt_CIP_ADSL_Password.Password = ChangeIPService.OtherConfig.ADSL.Password;

                //路由更换IP
                this.cmb_CIP_Router_Mod.ItemsSource = ChangeIPService.RouterBinds;
                foreach (RouterChangeIPComboBoxBind item in this.cmb_CIP_Router_Mod.Items)
                {
                    if (item.id == ChangeIPService.OtherConfig.Router.id)
                    {
                        this.cmb_CIP_Router_Mod.SelectedItem = item;
                        break;
                    }
                }
                // When the saved router id is not in the list, the first model is selected and its
                // id is written into OtherConfig at once, before any save.
                if (cmb_CIP_Router_Mod.Items.Count > 0 && cmb_CIP_Router_Mod.SelectedIndex == -1)
                {
                    //重置值
                    ChangeIPService.OtherConfig.Router.id = ((RouterChangeIPComboBoxBind)cmb_CIP_Router_Mod.Items[0]).id;
                    cmb_CIP_Router_Mod.SelectedIndex = 0;
                }

                // This runs after the router selection, so on a re-run the saved name replaces the
                // "admin" that the selection handler writes.
                this.txt_CIP_Router_UserName.Text = ChangeIPService.OtherConfig.Router.UserName;
                this.txt_CIP_Router_Password.Password = ChangeIPService.OtherConfig.Router.Password;
                this.txt_CIP_Router_IP.Text = ChangeIPService.OtherConfig.Router.Address;
                this.txt_Wan.Text = ChangeIPService.OtherConfig.Router.Wan.ToString();

                //91VPN配置
                this.txt_CIP_91_AppPath.Text = ChangeIPService.OtherConfig._91VPN.ProgramPath;
                this.txt_CIP_91_UserName.Text = ChangeIPService.OtherConfig._91VPN.UserName;
                this.txt_CIP_91_Password.Password = ChangeIPService.OtherConfig._91VPN.Password;

                // Until a login fills the list, it holds only the saved country, so that country is
                // shown and saved again.
                this.cmb_CIP_91_Country.ItemsSource = new string[] { ChangeIPService.OtherConfig._91VPN.Country };
                foreach (string item in this.cmb_CIP_91_Country.Items)
                {
                    if (item == ChangeIPService.OtherConfig._91VPN.Country)
                    {
                        this.cmb_CIP_91_Country.SelectedItem = item;
                        break;
                    }
                }
                this.cmb_CIP_91_Server.ItemsSource = Servers;
                // Sets the default first; the loop below overrides it only on an exact match.
                this.cmb_CIP_91_Server.SelectedIndex = 0;
                foreach (var item in this.cmb_CIP_91_Server.Items)
                {
                    if (item.ToString() == ChangeIPService.OtherConfig._91VPN.Server)
                    {
                        this.cmb_CIP_91_Server.SelectedItem = item; break;
                    }
                }

                LockRef = false;
                RefAll(); //设置切换时的控件默认可用性
            }
            catch (Exception ex)
            {
                // Only logged. Any step after the failing one is skipped, so later controls keep
                // their previous contents.
                Console.WriteLine(ex.Message + ex.Source);
            }
        }

        private void InitControlsEvents()
        {
            // SelectionChanged is a routed event, so the ComboBoxes inside the tabs also reach
            // this handler. It only reapplies the current tab index, which keeps the mode box and
            // tab in step.
            this.tab_CIP_SettingTab.SelectionChanged += (s, e) =>
            {
                cmb_CIP_ChangeMod.SelectedIndex = this.tab_CIP_SettingTab.SelectedIndex;
            };
            this.Loaded += (s, e) =>
            {
                OwnerWindow = Window.GetWindow(this);
            };
            this.txt_91VPNWebSite.MouseLeftButtonDown += (s, e) =>
               {
                   try
                   {
                       // Opens in the default browser. Any failure is swallowed so it never
                       // reaches the user.
                       System.Diagnostics.Process.Start("http://www.5291vpn.me/vpn/useradmin/register.php?i=REFERRAL_ID");
                   }
                   catch { }
               };
            this.cmb_CIP_Router_Mod.SelectionChanged += (s, e) =>
                 {
                     RouterChangeIPComboBoxBind item = this.cmb_CIP_Router_Mod.SelectedItem as RouterChangeIPComboBoxBind;
                     if (item != null && item.item.HaveWAN)
                     {
                         this.lblWan.Visibility = System.Windows.Visibility.Visible;
                         this.txt_Wan.Visibility = System.Windows.Visibility.Visible;
                         // With WAN shown, the IP box keeps to its own column.
                         this.txt_CIP_Router_IP.Style = null;
                     }
                     else
                     {
                         this.lblWan.Visibility = System.Windows.Visibility.Hidden;
                         this.txt_Wan.Visibility = System.Windows.Visibility.Hidden;
                         // The "Two" style spans the IP box over three columns, into the space the
                         // hidden WAN field leaves.
                         this.txt_CIP_Router_IP.Style = this.Resources["Two"] as Style;
                     }
                     //用户名
                     if (item != null && !item.item.HaveUserName)
                     {
                         // Models without a user name get a blank, read-only field.
                         this.txt_CIP_Router_UserName.Text = string.Empty;
                         this.txt_CIP_Router_UserName.IsReadOnly = true;
                     }
                     else
                     {
                         // Every model change overwrites the user name with "admin", including
                         // text the user typed.
                         this.txt_CIP_Router_UserName.Text = "admin";
                         this.txt_CIP_Router_UserName.IsReadOnly = false;
                     }
                     this.txt_CIP_Router_Password.Visibility = item.item.HavePassword ? Visibility.Visible : Visibility.Hidden;
                 };
            this.cmb_CIP_ChangeMod.SelectionChanged += (sender, e) =>
            {
                // SelectedItem is null while the ItemsSource is being replaced.
                if (this.cmb_CIP_ChangeMod.SelectedItem == null) return;
                switch (((SelectedItemBindEnum<EnumerationChangeIPMod>)(this.cmb_CIP_ChangeMod.SelectedItem)).SelectedEnum)
                {
                    case EnumerationChangeIPMod.ADSL:
                        this.tab_CIP_SettingTab.SelectedIndex = 0;
                        break;
                    case EnumerationChangeIPMod.Router:
                        this.tab_CIP_SettingTab.SelectedIndex = 1;
                        break;
                    case EnumerationChangeIPMod._91VPN:
                        this.tab_CIP_SettingTab.SelectedIndex = 2;
                        break;
                    default:
                        break;
                }
            };
            this.btn_CIP_ADSL_Ref.Click += (sender, e) =>
            {
                // Clearing first makes the ComboBox re-read the list even when Connecteds returns
                // the same instance. Assigning the same reference again would not refresh it.
                this.cmb_CIP_ADSL_Name.ItemsSource = null;
                this.cmb_CIP_ADSL_Name.ItemsSource = ChangeIPService.Connecteds;
                if (this.cmb_CIP_ADSL_Name.Items.Count > 0)
                    this.cmb_CIP_ADSL_Name.SelectedIndex = 0;
            };
            this.btn_CIP_91_View.Click += (sender, e) =>
            {
                System.Windows.Forms.OpenFileDialog dia = new System.Windows.Forms.OpenFileDialog();
                dia.Filter = "91主程序|*.exe";
                dia.InitialDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
                dia.Title = "打开文件";
                if (dia.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.txt_CIP_91_AppPath.Text = dia.FileName;
                }
            };
            this.btn_CIP_91_Login.Click += (s, e) =>
            {
                // btn_CIP_91_GetCountry is hidden in InitControls. Its Click handler does the
                // login, and this visible button hands off to it.
                ExButton.PerformClick(btn_CIP_91_GetCountry);
            };
            cmb_CIP_91_Server.SelectionChanged += (s, e) =>
            {
                // Shows how many VPN entries GetVpnList returns for the chosen city.
                serverCount.Content = _91VPNChangeIP.GetVpnList(cmb_CIP_91_Server.SelectedItem.ToString()).Count + " 个IP";
            };
        }

        /// <summary>
        /// 重新载入控件可用性
        /// </summary>
        private void RefAll()
        {
            if (LockRef) return;
            this.txt_CIP_LoginNumber.IsEnabled = true;
            this.tab_CIP_SettingTab.IsEnabled = true;
            // Repeats the mode-to-tab mapping of the cmb_CIP_ChangeMod handler, because that
            // handler is not attached yet when InitControls first runs.
            switch (((SelectedItemBindEnum<EnumerationChangeIPMod>)(this.cmb_CIP_ChangeMod.SelectedItem)).SelectedEnum)
            {
                case EnumerationChangeIPMod.ADSL:
                    this.tab_CIP_SettingTab.SelectedIndex = 0;
                    break;
                case EnumerationChangeIPMod.Router:
                    this.tab_CIP_SettingTab.SelectedIndex = 1;
                    break;
                case EnumerationChangeIPMod._91VPN:
                    this.tab_CIP_SettingTab.SelectedIndex = 2;
                    break;
                default:
                    break;
            }
        }

        #region 逻辑方法
        private void btn_CIP_ADSL_Test_Click(object sender, RoutedEventArgs e)
        {
            // The change runs on the UI thread and blocks it until it returns. The button is
            // re-enabled only after the result box is closed.
            this.btn_CIP_ADSL_Test.IsEnabled = false;
            if (this.cmb_CIP_ADSL_Name.SelectedIndex > -1 &&
                !string.IsNullOrWhiteSpace(this.txt_CIP_ADSL_UserName.Text) &&
                !string.IsNullOrWhiteSpace(this.txt_CIP_ADSL_Password.Password))
            {
                if (ADSLChangeIP.ChangeIP(this.cmb_CIP_ADSL_Name.SelectedItem.ToString(), this.txt_CIP_ADSL_UserName.Text, this.txt_CIP_ADSL_Password.Password))
                {
                    System.Windows.MessageBox.Show(OwnerWindow, "测试成功。请点击保存设置按钮保存。");
                }
                else
                {
                    System.Windows.MessageBox.Show(OwnerWindow, "测试失败，请确任您的配置是否正确。");
                }
            }
            else
            {
                System.Windows.MessageBox.Show(OwnerWindow, "您的设置有误，请确任您的配置是否正确。");
            }
            this.btn_CIP_ADSL_Test.IsEnabled = true;
        }

        private void btn_CIP_Router_Test_Click(object sender, RoutedEventArgs e)
        {
            Regex r = new Regex(@"^(((1?\d?\d|(2([0-4]\d|5[0-5])))\.){3}(1?\d?\d|(2([0-4]\d|5[0-5]))))$");
            this.btn_CIP_Router_Test.IsEnabled = false;
            RouterChangeIPComboBoxBind item = this.cmb_CIP_Router_Mod.SelectedItem as RouterChangeIPComboBoxBind;
            if (this.cmb_CIP_Router_Mod.SelectedIndex > -1
                && (!item.item.HaveUserName || !string.IsNullOrWhiteSpace(this.txt_CIP_Router_UserName.Text))
                && (!item.item.HavePassword || !string.IsNullOrWhiteSpace(this.txt_CIP_Router_Password.Password))
                && !string.IsNullOrWhiteSpace(this.txt_CIP_Router_IP.Text)
                && r.IsMatch(this.txt_CIP_Router_IP.Text))
            {
                // Starts as Error so that an exception, including a non-numeric or empty WAN field
                // in Convert.ToInt32, ends in the unknown-error message.
                RouterChangeIPStatus status = RouterChangeIPStatus.Error;
                try
                {
                    status = RouterChangeIP2.ChangeIP(item.item.Script.Script, this.txt_CIP_Router_IP.Text, Convert.ToInt32(this.txt_Wan.Text), this.txt_CIP_Router_UserName.Text, this.txt_CIP_Router_Password.Password);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message + ex.Source);
                }

                switch (status)
                {
                    case RouterChangeIPStatus.Error:
                        System.Windows.MessageBox.Show("未知错误,请确任您的配置是否正确。");
                        break;
                    case RouterChangeIPStatus.OK:
                        System.Windows.MessageBox.Show("测试成功");
                        break;
                    case RouterChangeIPStatus.Timeout:
                        System.Windows.MessageBox.Show("超时");
                        break;
                    case RouterChangeIPStatus.UserNameOrPasswordError:
                        System.Windows.MessageBox.Show("用户名或密码错误");
                        break;
                    default:
                        break;
                }
            }
            else
            {
                System.Windows.MessageBox.Show(OwnerWindow, "您的设置有误，请确任您的配置是否正确。");
            }
            this.btn_CIP_Router_Test.IsEnabled = true;
        }

        private void btn_CIP_91_GetCountry_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txt_CIP_91_AppPath.Text) && !string.IsNullOrEmpty(txt_CIP_91_UserName.Text) && !string.IsNullOrEmpty(txt_CIP_91_Password.Password))
            {
                this.btn_CIP_91_Login.IsEnabled = false;
                this.btn_CIP_91_GetCountry.IsEnabled = false;
                this.btn_CIP_91_Test.IsEnabled = false;

                // The match is case-sensitive. A path containing "91GA" goes to _9GAChangeIP and
                // every other path goes to _91VPNChangeIP.
                if (txt_CIP_91_AppPath.Text.Contains("91GA"))
                {
                    if (!_9GAChangeIP.LoginAndRefCountry(cmb_CIP_91_Country, this.txt_CIP_91_AppPath.Text, this.txt_CIP_91_UserName.Text, this.txt_CIP_91_Password.Password))
                        System.Windows.MessageBox.Show(OwnerWindow, "打开或登录91VPN失败，可能因为以下几个原因：\n1、91VPN主程序路径设置错误；\n2、91VPN用户名或密码输入错误；\n3、91VPN用户名已在其他地方登陆；\n4、您的网络出现问题。");
                    else
                    {
                        int i = cmb_CIP_91_Country.Items.IndexOf("01-中国");
                        // Prefers "01-中国". If it is not in the list, the first country is chosen;
                        // an empty list leaves no selection.
                        cmb_CIP_91_Country.SelectedIndex = cmb_CIP_91_Country.Items.Count > 0 ? (i >= 0 && i < cmb_CIP_91_Country.Items.Count ? i : 0) : -1;
                    }
                }
                else
                {
                    if (!_91VPNChangeIP.LoginAndRefCountry(cmb_CIP_91_Country, this.txt_CIP_91_AppPath.Text, this.txt_CIP_91_UserName.Text, this.txt_CIP_91_Password.Password))
                        System.Windows.MessageBox.Show(OwnerWindow, "打开或登录91VPN失败，可能因为以下几个原因：\n1、91VPN主程序路径设置错误；\n2、91VPN用户名或密码输入错误；\n3、91VPN用户名已在其他地方登陆；\n4、您的网络出现问题。");
                    else
                    {
                        int i = cmb_CIP_91_Country.Items.IndexOf("01-中国");
                        cmb_CIP_91_Country.SelectedIndex = cmb_CIP_91_Country.Items.Count > 0 ? (i >= 0 && i < cmb_CIP_91_Country.Items.Count ? i : 0) : -1;
                    }
                }

                this.btn_CIP_91_Login.IsEnabled = true;
                this.btn_CIP_91_GetCountry.IsEnabled = true;
                this.btn_CIP_91_Test.IsEnabled = true;
            }
            else
            {
                System.Windows.MessageBox.Show(OwnerWindow, "您的设置有误，请确任您的配置是否正确。");
            }
        }

        private void btn_CIP_91_Test_Click(object sender, RoutedEventArgs e)
        {
            this.btn_CIP_91_Test.IsEnabled = false;
            if (txt_CIP_91_AppPath.Text.Contains("91GA"))
            {
                if (_9GAChangeIP.ChangeIP(
                    this.txt_CIP_91_AppPath.Text,
                    this.txt_CIP_91_UserName.Text,
                    this.txt_CIP_91_Password.Password,
                    string.IsNullOrEmpty(this.cmb_CIP_91_Country.Text) ? ChangeIPService.OtherConfig._91VPN.Country : this.cmb_CIP_91_Country.Text,
                    true,
                    this.cmb_CIP_91_Server.Text))
                {
                    System.Windows.MessageBox.Show(OwnerWindow, "测试成功。请点击保存设置按钮保存。");
                }
                else
                {
                    System.Windows.MessageBox.Show(OwnerWindow, "测试失败，请确任您的配置是否正确。");
                }
            }
            else
            {
                if (_91VPNChangeIP.ChangeIP(
                    this.txt_CIP_91_AppPath.Text,
                    this.txt_CIP_91_UserName.Text,
                    this.txt_CIP_91_Password.Password,
                    string.IsNullOrEmpty(this.cmb_CIP_91_Country.Text) ? ChangeIPService.OtherConfig._91VPN.Country : this.cmb_CIP_91_Country.Text,
                    true,
                    this.cmb_CIP_91_Server.Text))
                {
                    System.Windows.MessageBox.Show(OwnerWindow, "测试成功。请点击保存设置按钮保存。");
                }
                else
                {
                    System.Windows.MessageBox.Show(OwnerWindow, "测试失败，请确任您的配置是否正确。");
                }
            }
            this.btn_CIP_91_Test.IsEnabled = true;
        }

        private void btn_Recovery_Click(object sender, RoutedEventArgs e)
        {
            if (System.Windows.MessageBox.Show("您确定要恢复所有设置？", "询问", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // OtherConfig is replaced by a fresh default object and every control is
                // repopulated from it. The handlers attached in the constructor fire during this.
                LockRef = true;
                //恢复配置
                ChangeIPService.OtherConfig = new ChangeIPOtherConfig();
                InitControls();
            }
        }

        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The CheckBox is not three-state, so IsChecked is only true or false here.
                ChangeIPService.OtherConfig.UseChangeIP = (bool)this.chk_CIP_Use.IsChecked;
                // A blank count keeps the previous value. A non-numeric count makes int.Parse
                // throw, and the catch shows the message. UseChangeIP is already written by then,
                // but none of the fields below are.
                if (!string.IsNullOrWhiteSpace(this.txt_CIP_LoginNumber.Text))
                {
                    ChangeIPService.OtherConfig.LoginNum = int.Parse(this.txt_CIP_LoginNumber.Text);
                }
                //ADSL
                ChangeIPService.OtherConfig.ADSL.Name = this.cmb_CIP_ADSL_Name.Text;
                ChangeIPService.OtherConfig.ADSL.UserName = this.txt_CIP_ADSL_UserName.Text;
                ChangeIPService.OtherConfig.ADSL.Password = this.txt_CIP_ADSL_Password.Password;

                //路由器
                if (cmb_CIP_Router_Mod.Items.Count > 0)
                {
                    RouterChangeIPComboBoxBind item = this.cmb_CIP_Router_Mod.SelectedItem as RouterChangeIPComboBoxBind;
                    ChangeIPService.OtherConfig.Router.id = item.id;
                }
                ChangeIPService.OtherConfig.Router.UserName = this.txt_CIP_Router_UserName.Text;
                ChangeIPService.OtherConfig.Router.Password = this.txt_CIP_Router_Password.Password;
                ChangeIPService.OtherConfig.Router.Address = this.txt_CIP_Router_IP.Text;
                ChangeIPService.OtherConfig.Router.Wan = Convert.ToInt32(this.txt_Wan.Text);

                //91配置
                ChangeIPService.OtherConfig._91VPN.ProgramPath = this.txt_CIP_91_AppPath.Text;
                ChangeIPService.OtherConfig._91VPN.UserName = this.txt_CIP_91_UserName.Text;
                ChangeIPService.OtherConfig._91VPN.Password = this.txt_CIP_91_Password.Password;
                ChangeIPService.OtherConfig._91VPN.Country = this.cmb_CIP_91_Country.Text;
                ChangeIPService.OtherConfig._91VPN.Server = this.cmb_CIP_91_Server.Text;
                //总配置
                ChangeIPService.OtherConfig.ChangeIPMod = ((SelectedItemBindEnum<EnumerationChangeIPMod>)(this.cmb_CIP_ChangeMod.SelectedItem)).SelectedEnum;
                //重启换IP服务
                ChangeIPService.EndService();

                System.Windows.MessageBox.Show(OwnerWindow, "保存成功");
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region 事件
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = null;
        #endregion
    }
}

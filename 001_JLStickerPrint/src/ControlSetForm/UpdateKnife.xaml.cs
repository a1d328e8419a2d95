/*
 * Backs a cutter maintenance dialog. Two buttons send a JSON command over the shared
 * PublicHelp.client connection to move the blade left or right, and another resets the stored cut
 * counter after confirmation. Commands go out only while the client reports a connection;
 * otherwise a localized message box asks the user to start the cutter service and try again.
 */
using JL_StickerPrint.Command;
using Newtonsoft.Json;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace JL_StickerPrint.ControlSetForm
{
    /// <summary>
    /// UpdateKnife.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateKnife : Window
    {
        public UpdateKnife()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }
        private void Button_Click_12(object sender, RoutedEventArgs e)
        {
            if (PublicHelp.client.IsConnected)
            {
                // The serialized JsonMsg carries action "moveleft" and time 1 and goes out as
                // UTF-8 bytes in one Send call; the right-move handler differs only in its action.
                var jsonstring = JsonConvert.SerializeObject(new JsonMsg { action = "moveleft", time = 1});
                var sendBytes = Encoding.UTF8.GetBytes(jsonstring);
                PublicHelp.client.Send(sendBytes);
            }
            else
            {
                System.Windows.MessageBox.Show(PublicHelp.GetLanguageString("当前切割机未链接，请运行切割机服务后重试"));
            }
        }

        private void Button_Click_20(object sender, RoutedEventArgs e)
        {
            if(PublicHelp.client.IsConnected)
            {
                var jsonstring = JsonConvert.SerializeObject(new JsonMsg { action = "moveright", time = 1});
                var sendBytes = Encoding.UTF8.GetBytes(jsonstring);
                PublicHelp.client.Send(sendBytes);
            }
            else
            {
                System.Windows.MessageBox.Show(PublicHelp.GetLanguageString("当前切割机未链接，请运行切割机服务后重试"));
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            QustionForm FQ = new QustionForm();
            FQ.SetMSG("提示", "您确认重置切割次数吗");
            FQ.eventhandle += () =>
            {
                // The counter is reset both in the XML settings and in PublicHelp.CutNum, so the
                // saved value and the in-memory value both read 0.
                PublicHelp.SetXML("切割设置", "CutNumb", "0");
                PublicHelp.CutNum = 0;
                QustionForm FQ2 = new QustionForm();
                FQ2.SetMSG("提示", "重置成功");
                FQ2.Show();
                
            };
            FQ.Show();
           
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

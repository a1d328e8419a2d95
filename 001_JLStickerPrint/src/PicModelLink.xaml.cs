/*
 * User control whose code only loads its XAML-defined layout and adds no behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace JL_StickerPrint
{
    /// <summary>
    /// picmodellink.xaml 的交互逻辑
    /// </summary>
    public partial class PicModelLink : UserControl
    {
        public PicModelLink()
        {
            InitializeComponent();
        }
    }
}

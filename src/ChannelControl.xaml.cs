/*
 * WPF user control code-behind whose constructor just builds the XAML-declared content.
 */
using System.Windows;
using System.Windows.Controls;

namespace SBSettingApp
{
    public partial class ChannelControl : UserControl
    {
        public ChannelControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a WPF user control whose constructor only loads the matching XAML markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Connect.Adapter.WpfForms
{
    /// <summary>
    /// Interaction logic for Wpf_UC_SqlConfiguration.xaml
    /// </summary>
    public partial class Wpf_UC_SqlConfiguration : UserControl
    {
        public Wpf_UC_SqlConfiguration()
        {
            InitializeComponent();
        }
    }
}

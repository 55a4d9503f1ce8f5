/*
 * Dialog for editing the stored ObdaviaKey setting: the constructor fills the text box from it, OK
 * writes the box back and saves, and Cancel closes without touching settings.
 */
using System.Windows;
using System.Windows.Controls;

namespace PriroNia
{
    /// <summary>
    /// Interaction logic for AccessKeyWindow.xaml
    /// </summary>
    public partial class AccessKeyWindow : Window
    {
        public AccessKeyWindow()
        {
            InitializeComponent();
            AccessKeyTextBox.Text = Properties.Settings.Default.ObdaviaKey;           
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default["ObdaviaKey"] = AccessKeyTextBox.Text;
            // Save persists the change beyond the current run.
            Properties.Settings.Default.Save();
            Close();
        }
    }
}

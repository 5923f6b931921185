// Stand-in for MahApps.Metro, which no registry here serves: only the members that CommaToDot uses, on plain WPF.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }

    public class ToggleSwitch : CheckBox
    {
        public object Header
        {
            get { return Content; }
            set { Content = value; }
        }
    }
}

namespace MahApps.Metro.Controls.Dialogs
{
    public enum MessageDialogStyle
    {
        Affirmative,
        AffirmativeAndNegative
    }

    public enum MessageDialogResult
    {
        Negative,
        Affirmative
    }

    public static class DialogManager
    {
        public static Task<MessageDialogResult> ShowMessageAsync(MetroWindow window, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative)
        {
            var buttons = style == MessageDialogStyle.AffirmativeAndNegative ? MessageBoxButton.OKCancel : MessageBoxButton.OK;
            // Blocks on a MessageBox; MahApps instead awaits an in-window dialog.
            var result = MessageBox.Show(window, message, title, buttons) == MessageBoxResult.OK ? MessageDialogResult.Affirmative : MessageDialogResult.Negative;
            return Task.FromResult(result);
        }
    }
}

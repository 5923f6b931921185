using IWshRuntimeLibrary;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

namespace CommaToDot
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow, IDisposable
    {
        private System.Windows.Forms.NotifyIcon notifyIcon;
        public bool search_for_updates { get; set; } = true;
        public bool autostart_with_windows { get; set; } = true;

        private static readonly string fileAppData_updates = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\GALRORA\\GENIUS_TOOLS_CommaToDot_updates.txt";
        private static readonly string startupShortcut = Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\GENIUS_TOOLS_CommaToDot.lnk";

        private const int WH_KEYBOARD_LL = 13;
        private const int WM_KEYDOWN = 0x0100;
        private delegate IntPtr LowLevelKeyboardProc(int nCode, IntPtr wParam, IntPtr lParam);
        private LowLevelKeyboardProc keyboardProc;
        private IntPtr keyboardHook;

        [DllImport("user32.dll")]
        private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelKeyboardProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        private static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WINTRUST_FILE_INFO
        {
            public int cbStruct;
            public string pcwszFilePath;
            public IntPtr hFile;
            public IntPtr pgKnownSubject;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct WINTRUST_DATA
        {
            public int cbStruct;
            public IntPtr pPolicyCallbackData;
            public IntPtr pSIPClientData;
            public int dwUIChoice;
            public int fdwRevocationChecks;
            public int dwUnionChoice;
            public IntPtr pFile;
            public int dwStateAction;
            public IntPtr hWVTStateData;
            public IntPtr pwszURLReference;
            public int dwProvFlags;
            public int dwUIContext;
            public IntPtr pSignatureSettings;
        }

        [DllImport("wintrust.dll")]
        private static extern int WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, ref WINTRUST_DATA pWVTData);

        public MainWindow()
        {
            notifyIcon = new System.Windows.Forms.NotifyIcon()
            {
                Icon = DotToComma.Properties.Resources.icon,
                Text = "GALRORA Solutions GENIUS TOOLs Comma to Dot",
                Visible = true
            };

            notifyIcon.Click += new EventHandler(notifyIcon_Click);
            notifyIcon.DoubleClick += new EventHandler(notifyIcon_Click);
            InitializeComponent();
            DispatcherHelper.Initialize();

            Messenger.Default.Register<GTMessage>(this, ShowMessage);
            Messenger.Default.Register<GTUpdateQuestion>(this, ShowMessage);

            Window1.Title += " " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            string fileAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\GALRORA\\GENIUS_TOOLS_CommaToDot_accept.txt";
            if (!File.Exists(fileAppData))
            {
                new System.Threading.Thread(() =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(async () =>
                    {
                        var dialogResult = await DialogManager.ShowMessageAsync(this, "License", DotToComma.Properties.Resources.lic, MessageDialogStyle.AffirmativeAndNegative);
                        if (dialogResult != MessageDialogResult.Affirmative)
                        {
                            System.Environment.Exit(0);
                        }
                        else
                        {
                            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\GALRORA");
                            File.Create(fileAppData).Dispose();
                            autoUpdatesTS.IsChecked = true;
                            autoStartTS.IsChecked = true;
                            StartKeyboardHook();
                        }
                    });
                }).Start();
                return;
            }
            StartKeyboardHook();
            autoStartTS.IsChecked = File.Exists(startupShortcut);
            autoUpdatesTS.IsChecked = File.Exists(fileAppData_updates);
            Visibility = System.Windows.Visibility.Hidden;
        }

        private void StartKeyboardHook()
        {
            keyboardProc = KeyboardProc;
            keyboardHook = SetWindowsHookEx(WH_KEYBOARD_LL, keyboardProc, Marshal.GetHINSTANCE(typeof(MainWindow).Module), 0);
        }

        private IntPtr KeyboardProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode < 0 || wParam != (IntPtr)WM_KEYDOWN)
            {
                return CallNextHookEx(keyboardHook, nCode, wParam, lParam);
            }
            var key = (Keys)Marshal.ReadInt32(lParam);
            if (key == Keys.Decimal)
            {
                Dispatcher.BeginInvoke(new Action(() => SendKeys.SendWait(".")));
            }
            if (showPressedButtons.IsChecked == true)
            {
                Dispatcher.BeginInvoke(new Action(() => Messenger.Default.Send(new GTMessage("Pressed button", key.ToString()))));
            }
            return key == Keys.Decimal ? (IntPtr)1 : CallNextHookEx(keyboardHook, nCode, wParam, lParam);
        }

        private void AutoStartChanged(object sender, RoutedEventArgs e)
        {
            autostart_with_windows = autoStartTS.IsChecked == true;
            if (!autostart_with_windows)
            {
                File.Delete(startupShortcut);
                return;
            }
            var shellType = Type.GetTypeFromProgID("WScript.Shell");
            var shortcut = (IWshShortcut)shellType.InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, Activator.CreateInstance(shellType), new object[] { startupShortcut });
            shortcut.TargetPath = System.Windows.Forms.Application.ExecutablePath;
            shortcut.Description = notifyIcon.Text;
            shortcut.Save();
        }

        private void AutoUpdatesChanged(object sender, RoutedEventArgs e)
        {
            search_for_updates = autoUpdatesTS.IsChecked == true;
            if (!search_for_updates)
            {
                File.Delete(fileAppData_updates);
                return;
            }
            File.Create(fileAppData_updates).Dispose();
            new System.Threading.Thread(() =>
            {
                try
                {
                    var fileAppData_new = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\GALRORA\\GENIUS_TOOLS_CommaToDot_update.new";
                    using (WebClient client = new WebClient())
                    {
                        client.DownloadFile("https://updates.example/updates/GENIUS_TOOLS_CommaToDot.exe", fileAppData_new);
                    }
                    var version = AssemblyName.GetAssemblyName(fileAppData_new).Version;
                    if (version > Assembly.GetExecutingAssembly().GetName().Version)
                    {
                        Messenger.Default.Send(new GTUpdateQuestion("Update", "Version " + version + " is available. Download and install it now?"));
                    }
                }
                catch (Exception)
                {
                }
            }).Start();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            Visibility = System.Windows.Visibility.Hidden;
            ShowInTaskbar = false;
            e.Cancel = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            notifyIcon.Dispose();
        }

        void notifyIcon_Click(object sender, EventArgs e)
        {
            Visibility = System.Windows.Visibility.Visible;
            ShowInTaskbar = true;
        }

        private void ShutdownClick(object sender, RoutedEventArgs e)
        {
            notifyIcon.Visible = false;
            Environment.Exit(0);
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            Visibility = System.Windows.Visibility.Hidden;
            ShowInTaskbar = false;
        }

        private void ShowMessage(GTMessage msg)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                Visibility = System.Windows.Visibility.Visible;
                DialogManager.ShowMessageAsync(this, msg.Title, msg.Message);
            });
        }

        private async System.Threading.Tasks.Task DoUpdateAsync(GTUpdateQuestion msg)
        {
            var dialogResult = await DialogManager.ShowMessageAsync(this, msg.Title, msg.Message, MessageDialogStyle.AffirmativeAndNegative);
            if (dialogResult == MessageDialogResult.Affirmative)
            {
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\GALRORA");
                var fileAppData_bak = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\GALRORA\\GENIUS_TOOLS_CommaToDot_update.bak";
                var fileAppData_new = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\GALRORA\\GENIUS_TOOLS_CommaToDot_update.new";
                var filePath = System.Windows.Forms.Application.ExecutablePath;
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile("https://updates.example/updates/GENIUS_TOOLS_CommaToDot.exe", fileAppData_new);
                }
                if (File.Exists(fileAppData_new))
                {
                    VerifyUpdateSignature(fileAppData_new, filePath);
                    File.Delete(fileAppData_bak);
                    File.Move(filePath, fileAppData_bak);
                    File.Move(fileAppData_new, filePath);
                    System.Diagnostics.Process.Start(filePath);
                    Environment.Exit(0);
                }
                else
                {
                    Messenger.Default.Send(new GTMessage("Warning", "Failure happend while download the update"));
                }
            }
        }

        private static void VerifyUpdateSignature(string file, string signedLike)
        {
            var fileInfo = new WINTRUST_FILE_INFO { cbStruct = Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)), pcwszFilePath = file };
            var pFile = Marshal.AllocHGlobal(fileInfo.cbStruct);
            Marshal.StructureToPtr(fileInfo, pFile, false);
            var data = new WINTRUST_DATA { cbStruct = Marshal.SizeOf(typeof(WINTRUST_DATA)), dwUIChoice = 2, dwUnionChoice = 1, pFile = pFile };
            try
            {
                if (WinVerifyTrust(IntPtr.Zero, WINTRUST_ACTION_GENERIC_VERIFY_V2, ref data) != 0
                    || X509Certificate.CreateFromSignedFile(file).Subject != X509Certificate.CreateFromSignedFile(signedLike).Subject)
                {
                    throw new System.Security.SecurityException("The update is not signed by the publisher of this program");
                }
            }
            finally
            {
                Marshal.DestroyStructure(pFile, typeof(WINTRUST_FILE_INFO));
                Marshal.FreeHGlobal(pFile);
            }
        }

        private void ShowMessage(GTUpdateQuestion msg)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(async () =>
            {
                Visibility = System.Windows.Visibility.Visible;
                try
                {
                    await DoUpdateAsync(msg);
                }
                catch (Exception ex)
                {
                    Messenger.Default.Send(new GTMessage("Warning", ex.Message));
                }
            });
        }
    }
}

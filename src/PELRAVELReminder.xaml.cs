/*
 * Shows a small popup window beside the taskbar once the machine has stayed lightly loaded for a
 * while. The window offers to start a recovery program, run a registration program or open a web
 * page. The constructor runs several startup checks and exits early if any fails, writes a
 * first-run date to the registry, and starts a BackgroundWorker that samples CPU and disk counters
 * every second to set OSLoadingLightly. A 120 s DispatcherTimer reads that flag and shows the
 * window one time, unless a full-screen window is in front; it either makes the window visible or
 * plays a slide-in storyboard. SizeChange and CalculateReminderPosition turn taskbar work-area
 * pixels into WPF units, and each button hides the window, disposes the tray icon and starts a 5 s
 * timer that closes it.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Interop;
//functionEx
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
//about process
using System.Diagnostics;
using System.ComponentModel;

//NotifyIcon
using System.Windows.Forms;

using System.Management;
using System.Windows.Media.Animation;
using System.Threading;
//system infomation
using System.Text.RegularExpressions;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Resources;

namespace jReminder
{
    public partial class PELRAVELReminder : Window
    {
        /// <summary>
        /// Counter names for total CPU time across all processors; cpuPerformanceCounter is built
        /// from these.
        /// </summary>
        private const string CategoryName_CPU = "Processor";
        private const string CounterName_CPU = "% Processor Time";
        private const string InstanceName_CPU = "_Total";
        /// <summary>
        /// Disk counter category; cpuPerformanceCounter's disk twin pairs it with "% Disk Time"
        /// over the "_Total" instance.
        /// </summary>
        private const string CategoryName_LogicalDisk = "LogicalDisk";
        /// <summary>
        /// Win32 message and power-broadcast codes; WndProc compares incoming messages against
        /// WM_CLOSE.
        /// </summary>
        private const int WM_CLOSE = 0x0010;
        private const int WM_POWERBROADCAST = 0x0218;
        private const int PBT_APMPOWERSTATUSCHANGE = 0x000A;
        private const int PBT_APMSUSPEND = 0x0004;
        private const int PBT_APMRESUMESUSPEND = 0x0007;
        private const int PBT_POWERSETTINGCHANGE = 0x8013;
        private const int PBT_APMRESUMEAUTOMATIC = 0x0012;

        /// <summary>
        /// Static, so the named mutex created in IsAlreadyRunning stays referenced for the life of
        /// the process and later copies find it.
        /// </summary>
        private static Mutex mutex;
        /// <summary>
        /// Runs every 120 s until the reminder has been shown once; stopped on suspend and when the
        /// tray icon is clicked.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer;
        /// <summary>
        /// One-shot 5 s delay between a button click and Close, which leaves time for the slide-out
        /// animation.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timerForClose;
        private NotifyIcon reminder_NotifyIcon;
        private AppBarInfo reminder_AppBarInfo;
        /// <summary>
        /// Device pixels per WPF unit (for example 1.25 at 120 DPI), set by TransformToPixels;
        /// CalculateReminderPosition divides by them, so they must be set before it runs.
        /// </summary>
        public double thisDpiWidthFactor;
        public double thisDpiHeightFactor;
        /// <summary>
        /// Resting position in WPF units, stored by CalculateReminderPosition and copied into the
        /// key frames of both slide storyboards.
        /// </summary>
        public double thisWindowWidthPosition;
        public double thisWindowHeightPosition;
        /// <summary>
        /// Window size captured by SizeChange; tempheight is the distance the slide animations move
        /// the window.
        /// </summary>
        public double tempheight;
        public double tempwidth;
        /// <summary>
        /// Scratch value for each counter reading, clamped into 0..100 before it is copied into
        /// cpuUsage or diskUsage.
        /// </summary>
        private double tmpValue;
        public double cpuUsage;
        public double diskUsage;
        /// <summary>
        /// Hysteresis count for bw_DoWork: it rises on each light sample and falls on each heavy
        /// one.
        /// </summary>
        private int countOSLoadingStableTime;
        /// <summary>
        /// Written by the worker thread and read by timer_Tick on the UI thread.
        /// </summary>
        private bool OSLoadingLightly;
        /// <summary>
        /// Captured once in the constructor so IsForegroundWindowFullScreen never treats the
        /// desktop or the shell as a full-screen application.
        /// </summary>
        private IntPtr desktopHandle;
        private IntPtr shellHandle;
        private Storyboard reminderStoryboard;
        private Storyboard reminderReverseStoryboard;

        /// <summary>
        /// Stays true until timer_Tick shows the reminder; also decides whether a resume from sleep
        /// restarts the timer.
        /// </summary>
        private bool theFirstReminder = true;
        /// <summary>
        /// Shared registry path: checkReg sets it and createReg reopens that same path, so checkReg
        /// must run first; CheckModelToApplyUI and setHiddenReg overwrite it as well.
        /// </summary>
        private string subkey = "";
        public double defaultUnitX = 96;
        public double defaultUnitY = 96;
        /// <summary>
        /// CPU percentage at or below which a sample counts as light; the constructor raises it to
        /// 70 on machines with two or fewer processors.
        /// </summary>
        private int cpuPerformanceSetPoint = 55;
        /// <summary>
        /// Picks the highlight colour in window_Loaded; CheckModelToApplyUI clears it for certain
        /// BIOS product names.
        /// </summary>
        private bool applyDefaultUI = true;
        private ManagementObjectSearcher SearcherVGA = new ManagementObjectSearcher("root\\WMI", "SELECT VGA FROM PELRAVEL_VGA");
        private PerformanceCounter cpuPerformanceCounter = new PerformanceCounter(CategoryName_CPU, CounterName_CPU, InstanceName_CPU);
        private PerformanceCounter LogicalDiskPerformanceCounter = new PerformanceCounter(CategoryName_LogicalDisk, "% Disk Time", "_Total");
        /// <summary>
        /// While true, bw_DoWork keeps sampling; timer_Tick clears it to end the loop once the
        /// reminder has been shown.
        /// </summary>
        private bool isStopBW = true;
        public BackgroundWorker bw = new BackgroundWorker();
        /// <summary>
        /// Current directory at construction time; the helper launched by both exception handlers
        /// is located relative to it.
        /// </summary>
        public string path_cd = "";
        public string path_reminderrecovery = "";
        /// <summary>
        /// Culture tag chosen in window_Loaded; it drives flow direction, fonts, font sizes and
        /// which resource string is loaded.
        /// </summary>
        private string currentLanguage = "";

        /// <summary>
        /// Used by IsForegroundWindowFullScreen to find the window the user is working in.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        private static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll", EntryPoint = "GetDesktopWindow")]
        private static extern IntPtr GetDesktopWindow();
        [DllImport("user32.dll", EntryPoint = "GetShellWindow")]
        private static extern IntPtr GetShellWindow();
        /// <summary>
        /// Fills rc with the window's bounds in screen pixels.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowRect", SetLastError = true)]
        private static extern int GetWindowRect(IntPtr hwnd, out RECT rc);

        public bool IsStopBW
        {
            get { return isStopBW; }
            set { isStopBW = value; }
        }

        /// <summary>
        /// Each read looks the storyboard up again by key with FindResource, which throws if no
        /// resource has that key.
        /// </summary>
        public Storyboard ReminderStoryboard
        {
            get
            {
                reminderStoryboard = this.FindResource("Reminder_Storyboard") as Storyboard;
                return reminderStoryboard;
            }
            set { reminderStoryboard = value; }
        }

        /// <summary>
        /// Same lookup as ReminderStoryboard, for the slide-out storyboard.
        /// </summary>
        public Storyboard ReminderReverseStoryboard
        {
            get
            {
                reminderReverseStoryboard = this.FindResource("Reminder_Reverse_Storyboard") as Storyboard;
                return reminderReverseStoryboard;
            }
            set { reminderReverseStoryboard = value; }
        }

        /// <summary>
        /// Startup checks run before any timer or worker starts; when a check fails, the code
        /// closes the window and exits with code 0.
        /// </summary>
        public PELRAVELReminder()
        {
            InitializeComponent();
            // Both handlers start the helper at path_reminderrecovery, dispose the tray icon and
            // end the process.
            System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            // Reading IsAlreadyRunning creates the named mutex, so a second copy of the same
            // executable exits here.
            if (IsAlreadyRunning)
            {
                Close();
                System.Environment.Exit(0);
            }

            // When the recovery executable is missing, setHiddenReg sets the registry flag and the
            // process exits.
            if (!isBurnRecoveryExist())//no recovery
            {
                setHiddenReg();
                Close();
                System.Environment.Exit(0);
            }
            // A running process with that name also ends startup.
            Process[] notificationProcesses = Process.GetProcessesByName("PELRAVEL Notification");
            if (notificationProcesses.Length > 0)
            {
                Close();
                System.Environment.Exit(0);
            }
            // checkReg returns true only when the key exists without BootTime; createReg then
            // writes BootTime under the subkey path that checkReg left set.
            if (checkReg())
            {
                createReg();
            }
            // Icon-category preference changes re-run SizeChange; power changes pause the timer or
            // restart it.
            SystemEvents.UserPreferenceChanged += new UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
            // The message hook needs a window handle, which exists only once SourceInitialized
            // fires.
            SourceInitialized += new EventHandler(MainWindow_SourceInitialized);
            // On two or fewer processors, a CPU reading of up to 70% still counts as light load.
            if (System.Environment.ProcessorCount <= 2)
            {
                cpuPerformanceSetPoint = 70;
            }
            bw.WorkerSupportsCancellation = true;
            bw.WorkerReportsProgress = true;
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);

            // Waits for a taskbar by polling every 15 s on the UI thread; with retryCount running
            // from 0 to 10000 that is at most 10001 waits, about 41.7 hours. SizeChange then
            // queries again and exits if there is still no taskbar.
            reminder_AppBarInfo = new AppBarInfo();
            if (!reminder_AppBarInfo.GetSystemTaskBarPosition())
            {
                int retryCount = 0;
                while (true)
                {
                    Thread.Sleep(15000);
                    if (reminder_AppBarInfo.GetSystemTaskBarPosition() || retryCount == 10000)
                    {
                        break;
                    }
                    retryCount++;
                }

            }
            // The first check comes two minutes after startup.
            timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(2 * 60 * 1000);//120s
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
            // Created but not started here; the button handlers start it.
            timerForClose = new System.Windows.Threading.DispatcherTimer();
            timerForClose.Interval = TimeSpan.FromMilliseconds(5 * 1000);//5s
            timerForClose.Tick += new EventHandler(timerForClose_Tick);
            path_cd = System.Environment.CurrentDirectory;
            path_reminderrecovery = path_cd + "\\ReminderRecovery.exe";
            // Needs InitializeComponent to have run. It runs before InitializeNotifyIcon, which is
            // why SizeChange checks reminder_NotifyIcon for null.
            SizeChange();
            InitializeNotifyIcon();
            // Captured here for comparison in IsForegroundWindowFullScreen.
            desktopHandle = GetDesktopWindow();
            shellHandle = GetShellWindow();
            // The slide-out Completed handler hides the window; the slide-in handler only logs.
            ReminderReverseStoryboard.Completed += new EventHandler(ReminderReverseStoryboard_Completed);
            ReminderStoryboard.Completed += new EventHandler(ReminderStoryboard_Completed);
            // Must be true before RunWorkerAsync, or bw_DoWork returns at once.
            isStopBW = true;
            if (!bw.IsBusy)
            {
                bw.RunWorkerAsync();
            }
            // Runs before the Loaded event, so applyDefaultUI is already set when window_Loaded
            // picks the highlight colour.
            CheckModelToApplyUI();
        }

        /// <summary>
        /// Reads the BIOS product name from HKLM, lowercases it and tests its prefix; for example,
        /// a name "GX70" becomes "gx70", which starts with "g" and clears applyDefaultUI. A missing
        /// key or value leaves the default UI on.
        /// </summary>
        private void CheckModelToApplyUI()
        {
            RegistryKey rk = Registry.LocalMachine;
            subkey = "HARDWARE\\DESCRIPTION\\SYSTEM\\BIOS";
            rk = rk.OpenSubKey(subkey, false);
            string systemProductName;
            if (rk != null && rk.GetValue("SystemProductName") != null)
            {
                systemProductName = rk.GetValue("SystemProductName").ToString().ToLower();
                if (systemProductName.StartsWith("g")
                    || systemProductName.StartsWith("ag")
                    || systemProductName.StartsWith("gaming")
                    || systemProductName.StartsWith("nightblade"))
                {
                    applyDefaultUI = false;
                }
                rk.Close();
            }
        }

        /// <summary>
        /// Reports whether the recovery executable exists at a fixed install folder;
        /// rmRecoveryButton_Click builds the same path in the same way.
        /// </summary>
        private bool isBurnRecoveryExist()
        {
            string x86PathString = @"C:\Program Files (x86)\BurnRecovery";
            string x64PathString = @"C:\Program Files\BurnRecovery";
            string exePathString = "";
            if (Is64Bit())
            {
                x64PathString = x86PathString;
            }
            exePathString = x64PathString + "\\BurnRecovery.exe";
            if (File.Exists(exePathString))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when the key exists but has no BootTime value; a missing key also
        /// returns false. It leaves subkey set for createReg.
        /// </summary>
        private bool checkReg()
        {
            RegistryKey rk = Registry.LocalMachine;

            // Is64Bit tests the pointer size of this process, so a 64-bit process names the
            // Wow6432Node path explicitly.
            subkey = Is64Bit() ? "SOFTWARE\\Wow6432Node\\PELRAVEL Remind Manager" : "SOFTWARE\\PELRAVEL Remind Manager";
            rk = rk.OpenSubKey(subkey, false);
            if (rk != null)
            {
                if (rk.GetValue("BootTime") == null)
                {
                    rk.Close();
                    return true;

                }
                else
                {
                    rk.Close();
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Stores BootTime as eight digits, year then month then day, formatted with en-US so the
        /// digits are the same in any locale. It writes the value only when Windows setup reports
        /// IMAGE_STATE_COMPLETE.
        /// </summary>
        private void createReg()
        {
            RegistryKey rk = Registry.LocalMachine;
            RegistryKey rks = Registry.LocalMachine;
            RegistryKey registryKey;
            DateTime dt = DateTime.Now;
            string timestamp = dt.ToString("yyyyMMdd", CultureInfo.CreateSpecificCulture("en-US"));
            // Reopens the path checkReg stored, this time for writing.
            rk = rk.OpenSubKey(subkey, true);
            if (rk != null)
            {
                // BootTime is written only if it is still absent; a missing ImageState value
                // returns the default and fails the comparison.
                if ((rk.GetValue("BootTime") == null) && Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Setup\State", "ImageState", "").ToString() == "IMAGE_STATE_COMPLETE")
                {
                    rk.SetValue("BootTime", timestamp);

                }
                rk.Close();
            }
            else
            {
                // The key is missing, so it is created under the software root that matches the
                // process bitness.
                if (Is64Bit())
                {
                    rks = rks.OpenSubKey(@"SOFTWARE\Wow6432Node", true);
                }
                else
                {
                    rks = rks.OpenSubKey(@"SOFTWARE", true);
                }
                registryKey = rks.CreateSubKey("PELRAVEL Remind Manager");
                if (Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Setup\State", "ImageState", "").ToString() == "IMAGE_STATE_COMPLETE")
                {
                    registryKey.SetValue("BootTime", timestamp);
                }
                registryKey.Close();
                rks.Close();
            }
        }

        /// <summary>
        /// Samples about once a second. A light sample (CPU at or below the setpoint and disk at or
        /// below 70%) increments the count, and once the count passes 22 (23 net light samples from
        /// zero) it resets to 0 and sets OSLoadingLightly. A heavy sample decrements the count and
        /// clears the flag, and at -20 the count snaps back to 0. For example, starting from -19,
        /// it takes 42 light samples to reach 23.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            while (isStopBW)
            {
                try
                {
                    // The counter reading is clamped into 0..100; if the read throws, cpuUsage
                    // keeps its previous value.
                    tmpValue = cpuPerformanceCounter.NextValue();
                    if (tmpValue < 0)
                    {
                        tmpValue = 0;
                    }
                    if (tmpValue > 100)
                    {
                        tmpValue = 100;
                    }
                    cpuUsage = tmpValue;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                try
                {
                    // Same clamping for disk time; if the read fails, diskUsage keeps its previous
                    // value.
                    tmpValue = LogicalDiskPerformanceCounter.NextValue();
                    if (tmpValue < 0)
                    {
                        tmpValue = 0;
                    }
                    if (tmpValue > 100)
                    {
                        tmpValue = 100;
                    }
                    diskUsage = tmpValue;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                // Compares the latest stored values, which may be stale if a read above has
                // failed.
                if (cpuUsage <= cpuPerformanceSetPoint && diskUsage <= 70)
                {
                    countOSLoadingStableTime++;
                    if (countOSLoadingStableTime > 22)
                    {
                        countOSLoadingStableTime = 0;
                        OSLoadingLightly = true;
                    }
                }
                else
                {
                    countOSLoadingStableTime--;
                    if (countOSLoadingStableTime <= -20)
                    {
                        countOSLoadingStableTime = 0;
                    }
                    OSLoadingLightly = false;
                }
                // Sets the one-second period, so the thresholds above are counted in seconds.
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Suspend stops the timer. Resume restarts it only if the reminder has not yet been shown,
        /// and the 120 s interval then starts again from zero.
        /// </summary>
        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Suspend && timer.IsEnabled)
            {
                timer.Stop();
            }
            if (e.Mode == PowerModes.Resume && theFirstReminder && !timer.IsEnabled)
            {
                timer.Start();
            }
        }

        /// <summary>
        /// Starts the helper, disposes the tray icon so it leaves the notification area, then exits
        /// with the current ExitCode.
        /// </summary>
        public void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Process.Start(path_reminderrecovery);
            if (reminder_NotifyIcon.Icon != null)
            {
                reminder_NotifyIcon.Dispose();
            }
            System.Windows.Forms.Application.Exit();
            System.Environment.Exit(System.Environment.ExitCode);
        }

        public void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // A ThreadAbortException does not trigger the helper or the exit.
            if (!(e.ExceptionObject is ThreadAbortException))
            {
                Process.Start(path_reminderrecovery);
                if (reminder_NotifyIcon.Icon != null)
                {
                    reminder_NotifyIcon.Dispose();
                }
                System.Windows.Forms.Application.Exit();
                System.Environment.Exit(System.Environment.ExitCode);
            }
        }

        /// <summary>
        /// Once the slide-out ends, the window is hidden so it no longer sits at the animation's
        /// end point.
        /// </summary>
        private void ReminderReverseStoryboard_Completed(object sender, EventArgs e)
        {
            window.Visibility = Visibility.Hidden;
        }

        private void ReminderStoryboard_Completed(object sender, EventArgs e)
        {
            Console.WriteLine("Animation completed!!");
        }

        /// <summary>
        /// Attaches WndProc to the window's message loop; this needs the handle created by
        /// SourceInitialized.
        /// </summary>
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            IntPtr windowHandle = new WindowInteropHelper(this).Handle;
            HwndSource.FromHwnd(windowHandle).AddHook(new HwndSourceHook(WndProc));
        }

        /// <summary>
        /// Only a WM_CLOSE that carries wParam 30 and lParam 31 starts the silent uninstall and
        /// deletes the scheduled task. It always returns zero without setting handled, so WPF still
        /// processes the message as usual.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_CLOSE)
            {
                int wParamValue = wParam.ToInt32();
                int lParamValue = lParam.ToInt32();
                if (30 == wParamValue && 31 == lParamValue)
                {
                    if (reminder_NotifyIcon.Icon != null)
                    {
                        reminder_NotifyIcon.Dispose();
                    }
                    UninstallProcedure();
                    DeleteTaskSchedule();
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// FindTask with true also searches subfolders; deletion goes through the root folder by
        /// the same name.
        /// </summary>
        private void DeleteTaskSchedule()
        {
            using (TaskService ts = new TaskService())
            {
                Task task = ts.FindTask("PELRAVEL_Reminder", true);
                if (task != null)
                {
                    ts.RootFolder.DeleteTask("PELRAVEL_Reminder");
                }
            }
        }

        /// <summary>
        /// Starts setup.exe with /s and /f1 followed by the quoted path of a response file in the
        /// install folder chosen by Is64Bit. It does not wait for the process to finish.
        /// </summary>
        private void UninstallProcedure()
        {
            string x86PathString = @"C:\Program Files (x86)\PELRAVEL\PELRAVEL Remind Manager";
            string x64PathString = @"C:\Program Files\PELRAVEL\PELRAVEL Remind Manager";
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = "setup.exe";
            if (Is64Bit())
            {
                startInfo.Arguments = " /s /f1\"" + x86PathString + "\\suninstall.iss\"";
            }
            else
            {
                startInfo.Arguments = " /s /f1\"" + x64PathString + "\\suninstall.iss\"";
            }
            startInfo.CreateNoWindow = false;
            startInfo.UseShellExecute = false;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            Process uninstallProcess = new Process();
            uninstallProcess.StartInfo = startInfo;
            uninstallProcess.Start();
        }

        /// <summary>
        /// Only the Icon category triggers a recompute of size and position.
        /// </summary>
        private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            if (e.Category == UserPreferenceCategory.Icon)
            {
                SizeChange();
            }
        }

        /// <summary>
        /// Scales a 330x260 design, made for 1920x1080, to the primary screen. For example, at
        /// 2560x1440 with 150% scaling, WPF reports 1706.67 units wide, so the ratio is 1.5 and
        /// Width = 330 × (2560/1920) / 1.5 = 293.33 units, which is 440 pixels: the same share of
        /// the screen as 330 of 1920.
        /// </summary>
        private void SizeChange()
        {
            double screenWidth, screenHeight, wpfScreenWidth, wpfScreenHeight, dpiWidthRatio, dpiHeightRatio;
            System.Drawing.Rectangle workArea;
            int positionX, positionY, pixelX, pixelY;
            screenWidth = Screen.PrimaryScreen.Bounds.Width;
            screenHeight = Screen.PrimaryScreen.Bounds.Height;
            wpfScreenWidth = SystemParameters.PrimaryScreenWidth;
            wpfScreenHeight = SystemParameters.PrimaryScreenHeight;
            dpiWidthRatio = screenWidth / wpfScreenWidth;
            dpiHeightRatio = screenHeight / wpfScreenHeight;
            this.Width = 330 * (screenWidth / 1920) / dpiWidthRatio;
            this.Height = 260 * (screenHeight / 1080) / dpiHeightRatio;

            // Saves the size just set; the slide animations move the window by tempheight.
            tempheight = window.Height;
            tempwidth = window.Width;

            // A new taskbar query on each call; if no taskbar is found, the process ends.
            reminder_AppBarInfo = new AppBarInfo();
            if (!reminder_AppBarInfo.GetSystemTaskBarPosition())
            {
                System.Windows.Forms.Application.Exit();
                if (reminder_NotifyIcon != null && reminder_NotifyIcon.Icon != null)
                {
                    reminder_NotifyIcon.Dispose();
                }
                System.Environment.Exit(System.Environment.ExitCode);
            }
            workArea = reminder_AppBarInfo.WorkArea;
            positionX = 0;
            positionY = 0;
            // Anchor point in pixels for each taskbar edge: the bottom-left of the work area (plus
            // 2) for a left taskbar, the top-right for a top taskbar, and the bottom-right for
            // bottom and right taskbars.
            if (reminder_AppBarInfo.Edge == AppBarInfo.ScreenEdge.Left)
            {
                positionX = workArea.Left + 2;
                positionY = workArea.Bottom;
            }
            else if (reminder_AppBarInfo.Edge == AppBarInfo.ScreenEdge.Bottom)
            {
                positionX = workArea.Right;
                positionY = workArea.Bottom;
            }
            else if (reminder_AppBarInfo.Edge == AppBarInfo.ScreenEdge.Top)
            {
                positionX = workArea.Right;
                positionY = workArea.Top;
            }
            else if (reminder_AppBarInfo.Edge == AppBarInfo.ScreenEdge.Right)
            {
                positionX = workArea.Right;
                positionY = workArea.Bottom;
            }
            // Only called for its side effect of setting the DPI factors that
            // CalculateReminderPosition divides by. The pixel outputs are not used.
            TransformToPixels(this, defaultUnitX, defaultUnitY, out pixelX, out pixelY);
            CalculateReminderPosition(positionX, positionY);
            // If the window is showing when this is recomputed, it replays the slide-in to the new
            // position; without that animation it is hidden instead.
            if (window.Visibility == Visibility.Visible)
            {
                if (this.FindName("topDoubleAnimationUsingKeyFrames") is DoubleAnimationUsingKeyFrames)
                {
                    LaunchReminderAnimation(false);
                    return;
                }
                window.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Fills the key frames at run time from the stored resting position. With a resting y of
        /// 1040 and a height of 260, the slide-in moves Top from 1040 to 780 (upward), and the
        /// slide-out moves it from 780 back to 1040; for a top taskbar the direction is reversed.
        /// Left stays constant in both.
        /// </summary>
        private void LaunchReminderAnimation(bool IsAnimationReverse)
        {
            if (!IsAnimationReverse)
            {
                DoubleAnimationUsingKeyFrames topAnimation = this.FindName("topDoubleAnimationUsingKeyFrames") as DoubleAnimationUsingKeyFrames;
                DoubleAnimationUsingKeyFrames leftAnimation = this.FindName("leftDoubleAnimationUsingKeyFrames") as DoubleAnimationUsingKeyFrames;
                if (reminder_AppBarInfo.Edge == AppBarInfo.ScreenEdge.Top)
                {
                    topAnimation.KeyFrames[0].Value = thisWindowHeightPosition - tempheight;
                    topAnimation.KeyFrames[1].Value = thisWindowHeightPosition;
                }
                else
                {
                    topAnimation.KeyFrames[0].Value = thisWindowHeightPosition;
                    topAnimation.KeyFrames[1].Value = thisWindowHeightPosition - tempheight;
                }
                leftAnimation.KeyFrames[0].Value = thisWindowWidthPosition;
                leftAnimation.KeyFrames[1].Value = thisWindowWidthPosition;
                ReminderStoryboard.Begin();
                return;
            }
            if (IsAnimationReverse)
            {
                DoubleAnimationUsingKeyFrames topReverseAnimation = this.FindName("topReverseDoubleAnimationUsingKeyFrames") as DoubleAnimationUsingKeyFrames;
                DoubleAnimationUsingKeyFrames leftReverseAnimation = this.FindName("leftReverseDoubleAnimationUsingKeyFrames") as DoubleAnimationUsingKeyFrames;
                if (reminder_AppBarInfo.Edge == AppBarInfo.ScreenEdge.Top)
                {
                    topReverseAnimation.KeyFrames[0].Value = thisWindowHeightPosition;
                    topReverseAnimation.KeyFrames[1].Value = thisWindowHeightPosition - tempheight;
                }
                else
                {
                    topReverseAnimation.KeyFrames[0].Value = thisWindowHeightPosition - tempheight;
                    topReverseAnimation.KeyFrames[1].Value = thisWindowHeightPosition;
                }
                leftReverseAnimation.KeyFrames[0].Value = thisWindowWidthPosition;
                leftReverseAnimation.KeyFrames[1].Value = thisWindowWidthPosition;
                ReminderReverseStoryboard.Begin();
            }
        }

        /// <summary>
        /// Static layout (two or fewer processors, or no slide-out animation): the window is placed
        /// fully in view at once. Animated layout: Top is set at the anchor so the storyboard can
        /// move the window into view. For example, with a factor of 1.25 and a bottom anchor at
        /// pixel (1920, 1040), the static Top is 832 minus Height and the static Left is 1536 minus
        /// Width minus 24.
        /// </summary>
        private void CalculateReminderPosition(int x, int y)
        {
            if (System.Environment.ProcessorCount <= 2 || !(this.FindName("topReverseDoubleAnimationUsingKeyFrames") is DoubleAnimationUsingKeyFrames))
            {
                if (reminder_AppBarInfo.Edge == AppBarInfo.ScreenEdge.Left)
                {
                    window.Top = y / thisDpiHeightFactor - this.Height;
                    window.Left = x / thisDpiWidthFactor + 10;
                }
                else if (reminder_AppBarInfo.Edge == AppBarInfo.ScreenEdge.Top)
                {
                    window.Top = y / thisDpiHeightFactor;
                    window.Left = x / thisDpiWidthFactor - this.Width;
                }
                else
                {
                    window.Top = y / thisDpiHeightFactor - this.Height;
                    window.Left = x / thisDpiWidthFactor - this.Width - 30 / thisDpiWidthFactor;
                }
                // The stored resting position uses the anchor's y, not the window's Top, because
                // the animations offset Top from it by tempheight.
                if (reminder_AppBarInfo.Edge == AppBarInfo.ScreenEdge.Left)
                {
                    thisWindowHeightPosition = y / thisDpiHeightFactor;
                    thisWindowWidthPosition = x / thisDpiWidthFactor + 10;
                    return;
                }
                thisWindowHeightPosition = y / thisDpiHeightFactor;
                thisWindowWidthPosition = x / thisDpiWidthFactor - window.Width - 30 / thisDpiWidthFactor;
                return;
            }
            // Animated layout; the storyboard later sets Left from thisWindowWidthPosition.
            if (reminder_AppBarInfo.Edge == AppBarInfo.ScreenEdge.Left)
            {
                window.Top = y / thisDpiHeightFactor;
                window.Left = x / thisDpiWidthFactor + 10;
                thisWindowHeightPosition = y / thisDpiHeightFactor;
                thisWindowWidthPosition = x / thisDpiWidthFactor + 10;
                return;
            }
            window.Top = y / thisDpiHeightFactor;
            window.Left = x / thisDpiWidthFactor - this.Width;
            thisWindowHeightPosition = y / thisDpiHeightFactor;
            thisWindowWidthPosition = x / thisDpiWidthFactor - this.Width - 30 / thisDpiWidthFactor;
        }

        /// <summary>
        /// True when this process is 64-bit, judged by pointer size rather than by the operating
        /// system.
        /// </summary>
        private bool Is64Bit()
        {
            if (IntPtr.Size == 8)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// TransformToDevice's M11 and M22 give device pixels per WPF unit: 1.0 at 96 DPI and 1.25
        /// at 120 DPI, so 96 units become 120 pixels. Before the window has a PresentationSource,
        /// which is the case when the constructor calls this, a temporary HwndSource is created to
        /// read the system DPI and then disposed.
        /// </summary>
        public void TransformToPixels(Visual visual, double unitX, double unitY, out int pixelX, out int pixelY)
        {
            Matrix matrix;
            PresentationSource source = PresentationSource.FromVisual(visual);
            if (source != null)
            {
                matrix = source.CompositionTarget.TransformToDevice;
            }
            else
            {
                using (HwndSource hwndSource = new HwndSource(new HwndSourceParameters()))
                {
                    matrix = hwndSource.CompositionTarget.TransformToDevice;
                }
            }
            pixelX = (int)(matrix.M11 * unitX);
            pixelY = (int)(matrix.M22 * unitY);
            thisDpiWidthFactor = matrix.M11;
            thisDpiHeightFactor = matrix.M22;
        }

        /// <summary>
        /// The tray icon gets an empty context menu; a click opens the reminder through
        /// reminder_NotifyIcon_Click.
        /// </summary>
        private void InitializeNotifyIcon()
        {
            reminder_NotifyIcon = new NotifyIcon();
            reminder_NotifyIcon.Icon = jReminder.Properties.Resources.remind;
            reminder_NotifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu();
            reminder_NotifyIcon.Click += new EventHandler(reminder_NotifyIcon_Click);
            reminder_NotifyIcon.Visible = true;
        }

        /// <summary>
        /// Shows the window if it is hidden or if the automatic reminder has already fired, then
        /// stops the timer so a manual open prevents the automatic one. timer_Tick also calls this
        /// handler, with null arguments.
        /// </summary>
        private void reminder_NotifyIcon_Click(object Sender, EventArgs e)
        {
            if (Visibility.Hidden == window.Visibility || !theFirstReminder)
            {
                window.Visibility = Visibility.Visible;

                if (this.FindName("topDoubleAnimationUsingKeyFrames") is DoubleAnimationUsingKeyFrames)
                {
                    LaunchReminderAnimation(false);
                }
            }
            if (timer.IsEnabled)
            {
                timer.Stop();
            }
        }

        /// <summary>
        /// The reminder fires once, when load has been light, nothing is running full screen and it
        /// has not fired before. It then stops the timer and ends the sampling loop.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (OSLoadingLightly && !IsForegroundWindowFullScreen() && theFirstReminder)
            {
                theFirstReminder = false;
                timer.Stop();
                // Without animation support, the window is just made visible; otherwise the
                // tray-click path plays the slide-in.
                if (System.Environment.ProcessorCount <= 2 || !(this.FindName("topReverseDoubleAnimationUsingKeyFrames") is DoubleAnimationUsingKeyFrames))
                {
                    if (Visibility.Hidden == window.Visibility)
                    {
                        window.Visibility = Visibility.Visible;
                    }
                }
                else if (reminder_NotifyIcon.Icon != null)
                {
                    reminder_NotifyIcon_Click(null, null);
                }
                isStopBW = false;
                bw.CancelAsync();
            }
        }

        /// <summary>
        /// Stops itself first so Close runs only once, 5 s after a button click.
        /// </summary>
        private void timerForClose_Tick(object sender, EventArgs e)
        {
            if (timerForClose.IsEnabled)
            {
                timerForClose.Stop();
            }
            Close();
        }

        /// <summary>
        /// A window counts as full screen only when its rectangle exactly matches the bounds of its
        /// monitor; on a 1920x1080 monitor, a window that is one pixel smaller in either dimension
        /// does not count. A null handle, the desktop and the shell are never counted.
        /// </summary>
        private bool IsForegroundWindowFullScreen()
        {
            bool isFullScreen = false;
            RECT windowRect;
            System.Drawing.Rectangle screenBounds;
            IntPtr foregroundHandle = GetForegroundWindow();
            if (!foregroundHandle.Equals(IntPtr.Zero) && !foregroundHandle.Equals(desktopHandle) && !foregroundHandle.Equals(shellHandle))
            {
                GetWindowRect(foregroundHandle, out windowRect);
                screenBounds = Screen.FromHandle(foregroundHandle).Bounds;
                if ((windowRect.Bottom - windowRect.Top) == screenBounds.Height && (windowRect.Right - windowRect.Left) == screenBounds.Width)
                {
                    isFullScreen = true;
                    return isFullScreen;
                }
            }
            return isFullScreen;
        }

        /// <summary>
        /// Creates a session-local mutex named after the executable's file name. The first instance
        /// gets doesNotExist true and releases ownership right away, while the static field keeps
        /// the mutex object alive so later instances see it already exists. Each read creates a new
        /// mutex, so read this property only once.
        /// </summary>
        private static bool IsAlreadyRunning
        {
            get
            {
                string strLoc = Assembly.GetExecutingAssembly().Location;
                FileSystemInfo fileInfo = new FileInfo(strLoc);
                string sExeName = fileInfo.Name;
                bool doesNotExist;
                mutex = new Mutex(true, "Local\\" + sExeName, out doesNotExist);
                if (doesNotExist)
                {
                    mutex.ReleaseMutex();
                }
                return !doesNotExist;
            }
        }

        /// <summary>
        /// Starts the registration program from the assembly's folder and shows any exception text
        /// in a message box. It then hides the window (animated or directly) and, while the tray
        /// icon still has an icon, disposes it and starts the close timer.
        /// </summary>
        private void rmRegisterButton_Click(object sender, RoutedEventArgs e)
        {
            string appPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            Process registerProcess = new Process();
            registerProcess.StartInfo.FileName = appPath + "\\PELRAVELOnlineRegister.exe";
            try
            {
                registerProcess.Start();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(Convert.ToString(ex));
            }
            if (this.FindName("topDoubleAnimationUsingKeyFrames") is DoubleAnimationUsingKeyFrames)
            {
                LaunchReminderAnimation(true);
            }
            else
            {
                window.Visibility = Visibility.Hidden;
            }
            if (reminder_NotifyIcon.Icon != null)
            {
                reminder_NotifyIcon.Dispose();
                if (!timerForClose.IsEnabled)
                {
                    timerForClose.Start();
                }
            }
        }

        /// <summary>
        /// Opens the web page through the shell, then follows the same hide, dispose and close
        /// steps as the other buttons.
        /// </summary>
        private void rmHomeButton_Click(object sender, RoutedEventArgs e)
        {
            Process homeProcess = new Process();
            homeProcess.StartInfo.FileName = "http://www.vendor.example/language/";
            try
            {
                homeProcess.Start();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(Convert.ToString(ex));
            }
            if (this.FindName("topDoubleAnimationUsingKeyFrames") is DoubleAnimationUsingKeyFrames)
            {
                LaunchReminderAnimation(true);
            }
            else
            {
                window.Visibility = Visibility.Hidden;
            }
            if (reminder_NotifyIcon.Icon != null)
            {
                reminder_NotifyIcon.Dispose();
                if (!timerForClose.IsEnabled)
                {
                    timerForClose.Start();
                }
            }
        }

        /// <summary>
        /// Shared hide-and-close path; rmRecoveryButton_Click also calls it with null arguments.
        /// </summary>
        private void rmCloseButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.FindName("topDoubleAnimationUsingKeyFrames") is DoubleAnimationUsingKeyFrames)
            {
                LaunchReminderAnimation(true);
            }
            else
            {
                window.Visibility = Visibility.Hidden;
            }
            if (reminder_NotifyIcon.Icon != null)
            {
                reminder_NotifyIcon.Dispose();
                if (!timerForClose.IsEnabled)
                {
                    timerForClose.Start();
                }
            }
        }

        /// <summary>
        /// Two sets of controls exist, one for left-to-right and one for right-to-left layouts;
        /// only the visible, checked set switches its button caption to the close text.
        /// </summary>
        private void rmHaveRecoveryButton_Checked(object sender, RoutedEventArgs e)
        {
            if (rmHaveRecoveryButton.Visibility == Visibility.Visible && rmHaveRecoveryButton.IsChecked == true)
            {
                rmRecoveryButton.Content = jReminder.Properties.Resources.reminder_close_text;
            }
            if (rmHaveRecoveryButton1.Visibility == Visibility.Visible && rmHaveRecoveryButton1.IsChecked == true)
            {
                rmRecoveryButton1.Content = jReminder.Properties.Resources.reminder_close_text;
            }
        }

        /// <summary>
        /// Restores the recovery caption on whichever visible set is unchecked.
        /// </summary>
        private void rmHaveRecoveryButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (rmHaveRecoveryButton.Visibility == Visibility.Visible && rmHaveRecoveryButton.IsChecked == false)
            {
                rmRecoveryButton.Content = jReminder.Properties.Resources.reminder_recovery_button;
            }
            if (rmHaveRecoveryButton1.Visibility == Visibility.Visible && rmHaveRecoveryButton1.IsChecked == false)
            {
                rmRecoveryButton1.Content = jReminder.Properties.Resources.reminder_recovery_button;
            }
        }

        /// <summary>
        /// If the visible checkbox is checked, setHiddenReg runs first. The recovery executable
        /// then starts with its own folder as the working directory, and the window closes the same
        /// way as with the close button.
        /// </summary>
        private void rmRecoveryButton_Click(object sender, RoutedEventArgs e)
        {
            string x86PathString = @"C:\Program Files (x86)\BurnRecovery";
            string x64PathString = @"C:\Program Files\BurnRecovery";
            string exePathString = "";
            if (Is64Bit())
            {
                x64PathString = x86PathString;
            }
            exePathString = x64PathString + "\\BurnRecovery.exe";
            ProcessStartInfo startInfo;
            Process recoveryProcess;
            if (rmHaveRecoveryButton.Visibility == Visibility.Visible && rmHaveRecoveryButton.IsChecked == true)
            {
                setHiddenReg();
            }
            if (rmHaveRecoveryButton1.Visibility == Visibility.Visible && rmHaveRecoveryButton1.IsChecked == true)
            {
                setHiddenReg();
            }
            if (File.Exists(exePathString))
            {
                startInfo = new ProcessStartInfo();
                startInfo.FileName = "BurnRecovery.exe";
                startInfo.WorkingDirectory = x64PathString;
                recoveryProcess = new Process();
                recoveryProcess.StartInfo = startInfo;
                recoveryProcess.Start();
            }
            rmCloseButton_Click(null, null);
        }

        /// <summary>
        /// Sets unReminderUI to "True" only when the value already exists; it never creates the
        /// value.
        /// </summary>
        private void setHiddenReg()
        {
            RegistryKey rk = Registry.LocalMachine;
            subkey = Is64Bit() ? "SOFTWARE\\Wow6432Node\\PELRAVEL Remind Manager" : "SOFTWARE\\PELRAVEL Remind Manager";
            rk = rk.OpenSubKey(subkey, true);
            if (rk != null)
            {
                if (rk.GetValue("unReminderUI") != null)
                {
                    rk.SetValue("unReminderUI", "True");
                }
                rk.Close();
            }
        }

        /// <summary>
        /// The culture LCIDs 2074 and 9242 are remapped to sr-Latn-CS, and Chinese tags are
        /// normalized to zh-TW or zh-CN; the later checks all test currentLanguage in lowercase.
        /// </summary>
        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            CulturesHelper.ChangeCulture(culture);
            if (culture.LCID == 2074 || culture.LCID == 9242)
            {
                culture = CultureInfo.CreateSpecificCulture("sr-Latn-CS");
                CulturesHelper.ChangeCulture(culture);
                currentLanguage = "sr-Latn-CS";
            }
            else
            {
                currentLanguage = CultureInfo.CurrentCulture.IetfLanguageTag;
            }
            if (currentLanguage.ToLower() == "zh-hant" || currentLanguage.ToLower() == "zh-tw" || currentLanguage.ToLower() == "zh-hk" || currentLanguage.ToLower() == "zh-mo" || currentLanguage.ToLower() == "zh-cht")
            {
                culture = CultureInfo.CreateSpecificCulture("zh-TW");
                CulturesHelper.ChangeCulture(culture);
                currentLanguage = "zh-TW";
            }
            if (currentLanguage.ToLower() == "zh-hans" || currentLanguage.ToLower() == "zh-cn" || currentLanguage.ToLower() == "zh-chs" || currentLanguage.ToLower() == "zh-sg")
            {
                culture = CultureInfo.CreateSpecificCulture("zh-CN");
                CulturesHelper.ChangeCulture(culture);
                currentLanguage = "zh-CN";
            }
            // Arabic and Hebrew use the second control set, flowing right to left; all other
            // languages use the first set, flowing left to right.
            if (currentLanguage.ToLower().StartsWith("ar") || currentLanguage.ToLower().StartsWith("he"))
            {
                rmHaveRecoveryButton.Visibility = Visibility.Hidden;
                rmHaveRecoveryDescribe.Visibility = Visibility.Hidden;
                rmRecoveryButton.Visibility = Visibility.Hidden;
                rmHaveRecoveryButton1.Visibility = Visibility.Visible;
                rmDescribeTextBlock.Language = System.Windows.Markup.XmlLanguage.GetLanguage(currentLanguage);
                rmDescribeTextBlock.FlowDirection = System.Windows.FlowDirection.RightToLeft;
                rmDescribeTextBlock_shadow.Language = System.Windows.Markup.XmlLanguage.GetLanguage(currentLanguage);
                rmDescribeTextBlock_shadow.FlowDirection = System.Windows.FlowDirection.RightToLeft;
                RTB.FlowDirection = System.Windows.FlowDirection.RightToLeft;
                rmRecoveryButton1.Visibility = Visibility.Visible;
                rmRecoveryButton1.Language = System.Windows.Markup.XmlLanguage.GetLanguage(currentLanguage);
                rmRecoveryButton1.FlowDirection = System.Windows.FlowDirection.RightToLeft;
                rmHaveRecoveryDescribe1.Visibility = Visibility.Visible;
                rmHaveRecoveryDescribe1.Language = System.Windows.Markup.XmlLanguage.GetLanguage(currentLanguage);
                rmHaveRecoveryDescribe1.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            else
            {
                rmHaveRecoveryButton1.Visibility = Visibility.Hidden;
                rmHaveRecoveryDescribe1.Visibility = Visibility.Hidden;
                rmRecoveryButton1.Visibility = Visibility.Hidden;
                rmHaveRecoveryButton.Visibility = Visibility.Visible;
                rmDescribeTextBlock.Language = System.Windows.Markup.XmlLanguage.GetLanguage(currentLanguage);
                rmDescribeTextBlock.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                rmDescribeTextBlock_shadow.Language = System.Windows.Markup.XmlLanguage.GetLanguage(currentLanguage);
                rmDescribeTextBlock_shadow.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                RTB.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                rmRecoveryButton.Visibility = Visibility.Visible;
                rmRecoveryButton.Language = System.Windows.Markup.XmlLanguage.GetLanguage(currentLanguage);
                rmRecoveryButton.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                rmHaveRecoveryDescribe.Visibility = Visibility.Visible;
                rmHaveRecoveryDescribe.Language = System.Windows.Markup.XmlLanguage.GetLanguage(currentLanguage);
                rmHaveRecoveryDescribe.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                // Chinese text gets a different font family and a tighter line height in the
                // left-to-right set.
                if (currentLanguage.ToLower().StartsWith("zh"))
                {
                    RTB.FontFamily = new FontFamily("Microsoft JhengHei");
                    rmRecoveryButton.FontFamily = new FontFamily("Microsoft JhengHei");
                    rmHaveRecoveryDescribe.FontFamily = new FontFamily("Microsoft JhengHei");
                    rmHaveRecoveryDescribe.LineHeight = 14;
                }
            }
            // These languages, plus the two remapped LCIDs, get smaller fonts in the description,
            // caption and button.
            if (currentLanguage.ToLower().StartsWith("el") || currentLanguage.ToLower().StartsWith("es") || currentLanguage.ToLower().StartsWith("lt") || currentLanguage.ToLower().StartsWith("pl") || currentLanguage.ToLower().StartsWith("pt") || currentLanguage.ToLower().StartsWith("ru") || culture.LCID == 2074 || culture.LCID == 9242 || currentLanguage.ToLower().StartsWith("uk") || currentLanguage.ToLower().StartsWith("et") || currentLanguage.ToLower().StartsWith("ro"))
            {
                RTB.FontSize = 12;
                rmHaveRecoveryDescribe.FontSize = 12;
                rmRecoveryButton.FontSize = 11;
            }
            if (currentLanguage.ToLower().StartsWith("ja"))
            {
                rmHaveRecoveryDescribe.FontSize = 12;
                rmRecoveryButton.FontSize = 11;
            }
            // Loads the description text for currentLanguage explicitly rather than through the
            // thread's UI culture.
            ResourceManager rm = new ResourceManager("jReminder.Properties.Resources", Assembly.GetExecutingAssembly());
            RTB.AppendText(rm.GetString("reminder_describe_text", CultureInfo.GetCultureInfo(currentLanguage)));
            // Walks the document's text runs and colours the first regex match in each run:
            // (0,164,255) with the default UI and (226,0,18) otherwise. The pointer then jumps to
            // the end of the coloured range so the walk continues after it.
            Regex highlightRegex = new Regex("(BurnRecovery|της)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            for (TextPointer pointer = RTB.Document.ContentStart; pointer != null && pointer.CompareTo(RTB.Document.ContentEnd) < 0; pointer = pointer.GetNextContextPosition(LogicalDirection.Forward))
            {
                if (pointer.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                {
                    Match match = highlightRegex.Match(pointer.GetTextInRun(LogicalDirection.Forward));
                    TextRange range = new TextRange(pointer.GetPositionAtOffset(match.Index, LogicalDirection.Forward), pointer.GetPositionAtOffset(match.Index + match.Length, LogicalDirection.Backward));
                    if (applyDefaultUI)
                    {
                        range.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(Color.FromRgb(0, 164, 255)));
                    }
                    else
                    {
                        range.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(Color.FromRgb(226, 0, 18)));
                    }
                    pointer = range.End;
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using TelviVia.Utils;

namespace TelviVia
{
    /// <summary>
    /// The first window, and so the main one. It registers this PC when it is not yet registered,
    /// then offers the other windows and runs the background jobs: the database sync, the
    /// fingerprint terminals' timesheets and the terminals' user lists.
    /// </summary>
    public partial class InitEnvironment : Window
    {
        /// <summary>
        /// Minutes between runs of the background jobs.
        /// </summary>
        const int BACKGROUND_JOBS_MINUTES = 5;

        private DispatcherTimer m_timer = new DispatcherTimer();
        /// <summary>
        /// Set while a run is in progress, so a tick that comes during a long run is skipped.
        /// </summary>
        private bool m_jobsRunning;

        public InitEnvironment()
        {
            InitializeComponent();
            m_timer.Interval = TimeSpan.FromMinutes(BACKGROUND_JOBS_MINUTES);
            m_timer.Tick += (sender, e) => RunBackgroundJobs(false);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Register();
        }

        /// <summary>
        /// The other windows need this PC's device row, so they are offered, and the jobs started,
        /// only once it is registered.
        /// </summary>
        private void Register()
        {
            bool registered = false;
            try
            {
                Sync sync = new Sync();
                registered = sync.IsRegistered();
                if (!registered)
                {
                    PCId pcId = new PCId();
                    pcId.Owner = this;
                    if (pcId.ShowDialog() == true)
                    {
                        registered = sync.InitPC(pcId.PCCode);
                        if (registered)
                        {
                            // The full sync that follows provisioning runs as the first background run.
                            sync.ProvisionClient(false);
                        }
                        else
                        {
                            new SoldarixException("The registration code " + pcId.PCCode + " was not accepted.", true, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new SoldarixException("InitEnvironment: registration failed - " + ex.Message, ex, true, true);
            }

            pnlHub.IsEnabled = registered;
            btnRegister.Visibility = registered ? Visibility.Collapsed : Visibility.Visible;
            if (registered)
            {
                RunBackgroundJobs(true);
                m_timer.Start();
            }
            else
            {
                txtStatus.Text = "This PC has not been registered.";
            }
        }

        /// <summary>
        /// Runs the jobs one after another off the window's thread. The first run checks which
        /// terminals answer and syncs every scope; later runs sync the basic scopes.
        /// </summary>
        private void RunBackgroundJobs(bool atStart)
        {
            if (m_jobsRunning)
            {
                return;
            }
            m_jobsRunning = true;
            txtStatus.Text = "Synchronising...";
            progressBar.Value = 0;
            List<string> unansweredReaders = null;

            Task.Run(() =>
            {
                if (atStart)
                {
                    RunJob("InitFP_Readers", () => unansweredReaders = FPreaders.InitFP_Readers());
                }
                // The terminals' logs become sign-ins and sign-outs before the Times scope is
                // uploaded. With no active terminal there is nothing to read.
                RunJob("UpdateTimesheets", () => { if (FPreaders.UpdateReaderList().Count > 0) FPreaders.UpdateTimesheets(); });
                // Pushes the users to the terminals only when ReaderSyncFreqHrs has passed since the
                // last database sync, or after a terminal refused a user.
                RunJob("SyncAllReaders", () => FPreaders.SyncAllReaders());
                RunJob("Synchronise", () =>
                {
                    Sync sync = new Sync();
                    sync.Status += Sync_Status;
                    if (atStart)
                        sync.Synchronise();
                    else
                        sync.SynchroniseBasics();
                });
            }).ContinueWith(t =>
            {
                m_jobsRunning = false;
                if (unansweredReaders != null)
                {
                    txtReaders.Text = unansweredReaders.Count == 0 ? "" : "Fingerprint readers not answering: " + string.Join(", ", unansweredReaders);
                }
                txtSyncErrors.Text = "Sync errors: " + Sync.ErrCount;
                txtStatus.Text = "Last run " + DateTime.Now.ToString("HH:mm");
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private static void RunJob(string name, Action job)
        {
            try
            {
                job();
            }
            catch (Exception ex)
            {
                new SoldarixException("InitEnvironment: " + name + " failed - " + ex.Message, ex, Properties.Settings.Default.ForceExceptionDisplay, true);
            }
        }

        private void Sync_Status(int percent, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                progressBar.Value = percent;
                txtStatus.Text = ((Sync.MessageArgs)e).Message;
            }));
        }

        /// <summary>
        /// These windows show their owner again when they close, so this one hides meanwhile.
        /// </summary>
        private void ShowOwned(Window window)
        {
            window.Owner = this;
            Hide();
            window.Show();
        }

        private void btnUsers_Click(object sender, RoutedEventArgs e)
        {
            ShowOwned(new Users());
        }

        private void btnAddUser_Click(object sender, RoutedEventArgs e)
        {
            // No User_GUID is set, so AddUser starts a new user.
            ShowOwned(new AddUser());
        }

        private void btnMuster_Click(object sender, RoutedEventArgs e)
        {
            ShowOwned(new Muster());
        }

        private void btnZoneStatus_Click(object sender, RoutedEventArgs e)
        {
            ShowOwned(new ZoneStatus());
        }

        private void btnReaders_Click(object sender, RoutedEventArgs e)
        {
            ShowOwned(new Readers());
        }

        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            // About does not show its owner again, so it stays a dialog over this window.
            About about = new About();
            about.Owner = this;
            about.ShowDialog();
        }

        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            Register();
        }
    }
}

namespace SevenOffice_Sync_Service
{
    using Selronix.SevenOffice;

    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.ServiceProcess;
    using System.Threading;
    using System.Timers;

    /// <summary>   The seven office service class. </summary>
    ///
    /// <seealso cref="T:System.ServiceProcess.ServiceBase"/>
    public class SO_Service : ServiceBase
    {
        private Thread _thread;

        private System.Timers.Timer _timer;

        private SO_Synchronization sync_obj;

        private SO_ErrorHandler errhndlr_obj;

        private string constr_pos;

        private bool bl;

        private System.ComponentModel.IContainer components;

        #region Public(nonpublic)Methods

        /// <summary>   Default constructor. </summary>
        public SO_Service()
        {
            this.InitializeComponent();
        }

        /// <summary>   Executes the 'start' action. </summary>
        ///
        /// <param name="args"> The arguments. </param>
        protected override void OnStart(string[] args)
        {
            try
            {
                // The worker thread runs DoWork, which loops until OnStop aborts it.
                _thread = new Thread(new System.Threading.ThreadStart(DoWork));
                sync_obj = new SO_Synchronization();

                // An empty setting counts as unconfigured. Only a non-empty online connection
                // string starts the worker thread.
                constr_pos = sync_obj.FetchConnectionSetting("constr_online");
                if (constr_pos != "")
                {
                    // As a background thread it cannot keep the process alive after the service
                    // stops.
                    _thread.IsBackground = true;
                    _thread.Start();
                    Thread.Sleep(100);
                }
                else
                {
                    // Without a connection string the service still reports as started, but
                    // nothing runs. Only this log entry shows the cause.
                    errhndlr_obj = new SO_ErrorHandler();
                    errhndlr_obj.MakeEntry("database innstillinger er ikke satt riktig.\n");
                }

            }
            catch (Exception e)
            {
                // Any startup exception is logged and swallowed, so OnStart still returns normally
                // to the service controller.
                errhndlr_obj = new SO_ErrorHandler();
                errhndlr_obj.MakeEntry("database innstillinger er ikke satt riktig." + e.Message + "\n");
            }

        }

        #endregion, public methods

        /// <summary>
        /// Debug service if we make build as DEBUG_SERVICE
        /// </summary>
        [Conditional("DEBUG_SERVICE")]
        private static void DebugMode()
        {
            // Calls to this method are compiled in only when DEBUG_SERVICE is defined.
            Debugger.Break();
        }

        /// <summary>   Executes the 'stop' action. </summary>
        protected override void OnStop()
        {
            try
            {
                // The thread is null if OnStart threw before creating it. It is not alive if the
                // connection string was empty, so then no stop entry is logged.
                if (_thread != null)
                {
                    if (_thread.IsAlive)
                    {
                        errhndlr_obj = new SO_ErrorHandler();
                        errhndlr_obj.MakeEntry("Synkronisering Tjenesten stoppet på : " + DateTime.Now.ToString("F") + "\n");
                        if (_timer != null)
                        {
                            _timer.Enabled = false;
                        }

                        // Abort raises ThreadAbortException inside DoWork. Its catch block logs
                        // it, and the runtime rethrows it at the end of the catch, which ends the
                        // loop.
                        _thread.Abort();
                    }

                }

            }
            catch (Exception e)
            {
                errhndlr_obj = new SO_ErrorHandler();
                errhndlr_obj.MakeEntry("Feil ved stopp av tjenesten" + e.Message + "\n");
            }

        }

        /// <summary>
        /// Runs the synchronization repeatedly.
        /// </summary>
        public void DoWork()
        {
            // Each pass builds a fresh synchronization object. After a success the loop waits 500
            // ms before the next pass. After a false result or an exception it starts the next
            // pass at once.
            while (true)
            {
                try
                {
                    constr_pos = "";
                    sync_obj = new SO_Synchronization();
                    bl = sync_obj.Synchronize();
                    // A false result is not logged.
                    if (bl == true)
                    {
                        errhndlr_obj = new SO_ErrorHandler();
                        errhndlr_obj.MakeEntry("Synkronisering fullført.\n");
                        // The previous pass's timer is released before a new one is made.
                        if (_timer != null)
                        {
                            _timer.Dispose();
                        }
                        _timer = new System.Timers.Timer();
                        _timer.Interval = 3000;
                        _timer.Enabled = true;
                        Thread.Sleep(500);
                    }

                }
                catch (Exception e)
                {
                    // Exceptions are logged and the loop continues with the next pass.
                    errhndlr_obj = new SO_ErrorHandler();
                    errhndlr_obj.MakeEntry("database innstillinger er ikke satt riktig." + e.Message + "\n");
                }

            }
        }

        /// <summary>
        /// Clean up any resources being used. Disposes the component.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ServiceName = "Service1";
        }
    }
}

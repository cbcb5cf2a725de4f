/*
 * Hooks startup, exit and unhandled-exception handlers before InitializeComponent. On startup it
 * turns on the frame-rate counter, raises the frame cap and shows MainPage. Errors not caught
 * elsewhere and raised outside a debugger are marked handled, then reported to the hosting page on
 * a later dispatcher turn.
 */
using System;
using System.Windows;
using System.Windows.Browser;

namespace MedievalTowerDefense
{
    public partial class App : Application
    {

        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Application.Current.Host.Settings.EnableFrameRateCounter = true;
            // Sets the cap to 1000 frames per second; the counter enabled above shows the rate
            // actually reached.
            Application.Current.Host.Settings.MaxFrameRate = 1000;
            this.RootVisual = new MainPage();
        }

        private void Application_Exit(object sender, EventArgs e)
        {

        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // With a debugger attached the exception is left unhandled so the debugger can break
            // on it.
            if (!System.Diagnostics.Debugger.IsAttached)
            {
                // Keep the application running and report the error to the hosting page
                e.Handled = true; 

                // BeginInvoke queues the report, so it runs after this handler has returned.
                Deployment.Current.Dispatcher.BeginInvoke(delegate 
                {
                    ReportErrorToDOM(e);
                });
            }
        }
        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Double quotes become single quotes and CRLF pairs become a literal backslash-n,
                // so the text sits inside the double-quoted script string built below.
                errorMsg = errorMsg.Replace('"', '\'').Replace("\r\n", "\\n");

                // The script throws inside the browser to show the message there; any failure of
                // this call is swallowed by the empty catch.
                HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
    }
}

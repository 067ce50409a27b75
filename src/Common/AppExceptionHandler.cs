/*
 * Logs unhandled exceptions from the UI dispatcher and from non-UI threads through App.logger,
 * with both paths sharing one helper. Neither handler marks the exception as handled, so they only
 * record the failure.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace BlankApp.Common
{

    public class AppExceptionHandler
    {
        /// <summary>
        /// ui线程中未经处理的异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            HandledException("Dispatcher unhandled exception", e.Exception);
        }        

        /// <summary>
        /// 非ui线程中未经处理的异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void OnDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // ExceptionObject is typed as object and need not be an Exception. Such values are
                // logged through their string form.
                if (e.ExceptionObject is Exception ex)
                {
                    HandledException("domain unhandled exception", ex);
                }
                else
                {
                    App.logger.Error($"unknow exception object throwen:{Environment.NewLine}[{e.ExceptionObject}]");
                }
            }
            catch (Exception ex)
            {
                // If logging throws inside the try, one more error entry is attempted here.
                App.logger.Error(ex, "unrecoverable exception:");
            }
        }

        private static void HandledException(string messgae, Exception exception)
        {
            App.logger.Error(exception, messgae);
        }
    }
}

using System;
using UnityEngine;

/// <summary>
/// Writes exceptions that nothing caught to the error log. AppManager turns it on at start-up
/// through M_Defines.Singleton&lt;ExceptionHandler&gt;.
/// </summary>
public class ExceptionHandler
{
    private bool isEnable;

    public ExceptionHandler()
    {
    }

    public void Enable()
    {
        // Hooked once, however often Enable is called.
        if (isEnable)
            return;

        AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
        isEnable = true;
    }

    public void Disable()
    {
        if (!isEnable)
            return;

        AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
        isEnable = false;
    }

    private void OnUnhandledException(object sender, UnhandledExceptionEventArgs args)
    {
        Exception e = args.ExceptionObject as Exception;
        if (e != null)
        {
            Debug.LogError(string.Format("Unhandled exception: {0}\n{1}", e.Message, e.StackTrace));
        }
        else
        {
            Debug.LogError("Unhandled exception: " + args.ExceptionObject);
        }
    }
}

/*
 * Hooks Unity's log callback so that every logged exception is counted and its message and stack
 * trace are flattened to one line. The text is then written to the debug log, and also sent as a
 * GUI error event outside production when not running in the editor.
 */
using System;
using UnityEngine;
using Spitfire;

public class ExceptionHandler : MonoBehaviour 
{
	int m_exceptionCount;

    void Awake()
    {
        Application.RegisterLogCallback(HandleException);
    }

    void HandleException(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            m_exceptionCount++;

            // Commas become periods and newlines become spaces, so "a,b\nc" turns into "a.b c"
            // with no commas or line breaks left.
            condition = condition.Replace(',', '.');
            stackTrace = stackTrace.Replace(',', '.');
            condition = condition.Replace("\n", " ");
            stackTrace = stackTrace.Replace("\n", " ");

           if (Ruzzle.Environment.CurrentEnvironmentType != Ruzzle.EnvironmentType.Production &&
                !Application.isEditor)
            {
                DavinciEvents.LogEvent(Spitfire.Event.GuiError, condition + stackTrace, string.Empty, string.Empty);
            }
            Debug.Log(condition + stackTrace);
        }
    }
}

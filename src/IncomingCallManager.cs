/*
 * Bridges phone call state between an Android Java listener class and Unity. Of the three
 * CallState* callbacks, only ringing acts, raising OnCallStateRinging when a handler is attached.
 * The static methods share one lazily created AndroidJavaClass handle to query or reset the call
 * flag.
 */
using Fenlera;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IncomingCallManager : MonoBehaviour 
{
    public System.Action OnCallStateRinging;

	private static AndroidJavaClass callListener;

    public void CallStateIdle(string param)
    {
    }

    public void CallStateOffhook(string param)
    {
    }

    public void CallStateRinging(string param)
    {
        if(OnCallStateRinging != null)
        {
            OnCallStateRinging();
        }
    }

    public static bool IsCallingState()
    {
        // Created on first use by either static method and reused afterwards.
        if(callListener == null)
        {
            callListener = new AndroidJavaClass ("se.meldenix.rumble.phoneCallListener.CustomPhoneStateListener");
        }

        return callListener.CallStatic<bool>("IsCallState");
    }

    public static void ResetCallingState()
    {
        if(callListener == null)
        {
            callListener = new AndroidJavaClass ("se.meldenix.rumble.phoneCallListener.CustomPhoneStateListener");
        }

        callListener.CallStatic("ResetCallState");
    }
}

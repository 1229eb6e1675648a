/*
 * Base singleton for sharing through Android Java classes. Each share call invokes a static Java
 * method with this GameObject's name and the method name SocialShareDone, then stores the caller's
 * callback. The Java side reports back by calling SocialShareDone on this object with a result
 * string, which resolves that callback. The availability checks ask Java once and cache the answer
 * in nullable fields. Subclasses supply the store page and the Facebook permissions.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;
using Fenlera;
using DavinciConnector;

namespace Fenlera {
    /// <summary>
    /// Base SocialManager for communicating with different social medias. Implementation needed for each social media.
    /// </summary>
    public abstract class SocialManager : Singleton<SocialManager> {
        /// <summary>
        /// Holds a single pending share callback, so a new share replaces any earlier one that has
        /// not completed yet.
        /// </summary>
        System.Action<bool> callback;
        bool initialized = false;

        #region Implemented in Native Code

        [DllImport("__Internal")]
        static extern bool _IsTwitterAvailable();
        [DllImport("__Internal")]
        static extern void _TwitterShare(string initialText, string screenshotPath, string url, string gameObjectName, string callbackMethod);

        [DllImport("__Internal")]
        static extern void _SMSShare(string message, string path, string gameObjectName, string callbackMethod);
        [DllImport("__Internal")]
        static extern bool _IsSMSAvailable();

        [DllImport("__Internal")]
        static extern void _EmailShare(string recipient, string header, string body, string imagePath, string gameObjectName, string callbackMethod);
        [DllImport("__Internal")]
        static extern bool _IsEmailAvailable();

        [DllImport("__Internal")]
        static extern void _ShareTextAndImage(string message, string path, string gameObjectName, string callbackMethod);

        #endregion

        #region Abstract methods

        public abstract void OpenAppStorePage();

        protected abstract List<string> GetFacebookPermissions();

        #endregion

        #region Social networks

        private bool? isTwitterAvailable = null;

        /// <summary>
        /// The Java class handle is disposed right after the call, while the callback is kept until
        /// SocialShareDone arrives.
        /// </summary>
        public virtual void TwitterShare(string message, System.Action<bool> callback, string imagePath = null, string url = null) {
            AndroidJavaClass twitterActivity = new AndroidJavaClass("se.meldenix.twitter.TwitterShareActivity");
            twitterActivity.CallStatic("share",message, imagePath, url, this.gameObject.name, "SocialShareDone");
            twitterActivity.Dispose();

            this.callback = callback;
        }

        public virtual bool IsTwitterAvailable() {
            Debug.Log("Checking twitter");
            // The cache is set to false before Java is asked, so if the Java call throws, later
            // calls return false without asking again.
            if (!isTwitterAvailable.HasValue)
            {
                isTwitterAvailable = false;
                AndroidJavaClass twitterActivity = new AndroidJavaClass("se.meldenix.twitter.TwitterShareActivity");
                if (twitterActivity.CallStatic<bool>("isTwitterAvailable"))
                {
                    isTwitterAvailable = true;
                }
                twitterActivity.Dispose();
            }
            return this.isTwitterAvailable.Value;
        }

        private bool? isSMSAvailable = null;

        /// <summary>
        /// Follows the same flow as TwitterShare but goes through the sharing class from
        /// GetSocialUtils. imagePath may be null.
        /// </summary>
        public virtual void SMSShare(string message, System.Action<bool> callback, string imagePath = null) {
            AndroidJavaClass socialUtilsClass = GetSocialUtils();
            socialUtilsClass.CallStatic("smsShare", message, imagePath, this.gameObject.name, "SocialShareDone");
            socialUtilsClass.Dispose();

            this.callback = callback;
        }

        public virtual bool IsSMSAvailable() {
            if (!this.isSMSAvailable.HasValue)
            {
                isSMSAvailable = false;
                AndroidJavaClass socialUtilsClass = GetSocialUtils();
                isSMSAvailable = socialUtilsClass.CallStatic<bool>("isSMSAvailable");
                socialUtilsClass.Dispose();
            }
            return this.isSMSAvailable.Value;
        }

        private bool? isEmailAvailable = null;

        public void EmailShare(string subject, string body, string recipient = null, string imagePath = null, System.Action<bool> callback = null) {
            AndroidJavaClass socialUtilsClass = GetSocialUtils();
            socialUtilsClass.CallStatic("emailShare", recipient, subject, body, imagePath, this.gameObject.name, "SocialShareDone");
            socialUtilsClass.Dispose();
            this.callback = callback;
        }

        /// <summary>
        /// Always reports true. No platform check is made.
        /// </summary>
        public bool IsEmailAvailable() {
            if (!this.isEmailAvailable.HasValue)
            {
                isEmailAvailable = false;

                //android supports arbitrary sharing with email client through intent
                isEmailAvailable = true;
            }
            return this.isEmailAvailable.Value;
        }

        #endregion

        /// <summary>
        /// The Java side calls this by name. The result must parse as a bool, ignoring case; any
        /// other string leaves the callback pending. After a parsed result the callback runs once
        /// and is cleared, so a repeated message is ignored.
        /// </summary>
        public void SocialShareDone(string result) {
            bool success;
            if (this.callback != null && bool.TryParse(result, out success)) {
                this.callback(success);
                this.callback = null;
            }
        }

        /// <summary>
        /// Returns a new handle on each call, and callers dispose it after use.
        /// </summary>
        AndroidJavaClass GetSocialUtils() {
            return new AndroidJavaClass("se.meldenix.sharing.SharingActivity");
        }

        AndroidJavaClass GetGeneralUtils() {
            return new AndroidJavaClass("se.meldenix.wordbrain.util.GeneralUtils");
        }


        /// <summary>
        /// Both static helpers open a fixed page through Application.OpenURL and need no instance.
        /// </summary>
        public static void OpenFacebookPage() {
            Application.OpenURL("http://www.facebook.com/examplepuzzle/");
        }

        public static void OpenTwitterPage() {
            Application.OpenURL("http://www.twitter.com/examplepuzzle");
        }
    }
}

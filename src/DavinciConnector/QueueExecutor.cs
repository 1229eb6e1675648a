/*
 * A serial request queue driven from the Unity frame loop. QueueRequest stamps device and
 * application fields onto a typed request, serializes it to a RawRequest, stores it if it is
 * persisted, and wraps it in a QueueJob held in a linked list. Update runs one job at a time: it
 * starts the head job, then on a later frame, once the job reports done, it calls the job's end
 * method, which decrypts the response and hands it to the receiver and the type listeners.
 * Transport errors and unexpected statuses put the request back at the front and set an
 * exponential wait, which Update counts down using Time.deltaTime. A "force upgrade" server error
 * raises ForceUpgradeReceivedEvent and stops the queue for good.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DavinciConnector {
    public class QueueExecutor {
        /// <summary>
        /// Storage key for the list of persisted requests that have not yet been answered.
        /// </summary>
        private const string PersistedRequestKey = "persisted_requests";
        /// <summary>
        /// Pending jobs. Retries go to the front, so a failed request runs again before any request
        /// queued after it.
        /// </summary>
        private LinkedList<QueueJob> jobQueue = new LinkedList<QueueJob>();
        /// <summary>
        /// Copied into each request's premium field when the request is queued.
        /// </summary>
        public bool Premium;
        /// <summary>
        /// Listeners per request type, called in the order they were added after a successful
        /// response of that type; registering the same listener twice makes it run twice.
        /// </summary>
        private Dictionary<Type, List<ResponseListener> > listeners = new Dictionary<Type, List<ResponseListener> >();
        /// <summary>
        /// Passed to Davinci.SerializeRequest each time a request is encrypted for sending.
        /// </summary>
        private byte[] sharedKey;
        /// <summary>
        /// The job that has been started but not yet ended; while it is set, no other job starts.
        /// </summary>
        private QueueJob currentJob;
        /// <summary>
        /// Seconds left before Update may start or end a job; set by QueueWait.
        /// </summary>
        private double queueWait;
        /// <summary>
        /// Backoff exponent; reset to 0 by any 200 or 500 response.
        /// </summary>
        private int queueWaitMultiplier;
        /// <summary>
        /// Set after a force upgrade response; once it is true Update does nothing, and nothing in
        /// this class clears it.
        /// </summary>
        private bool stop;

        /// <summary>
        /// For applications identified by a numeric ID; ApplicationKey stays null.
        /// </summary>
        public QueueExecutor(string apiUrl, int applicationId, IPersistence persistence, HttpExecutor executor, byte[] sharedKey) {
            this.ApiUrl = apiUrl;
            this.ApplicationID = applicationId;
            this.Persistence = persistence;
            this.Executor = executor;
            this.sharedKey = sharedKey;
        }

        /// <summary>
        /// For applications identified by a key; ApplicationID stays 0, so the URL rewrite in
        /// GetURL never applies.
        /// </summary>
        public QueueExecutor(string apiUrl, string applicationKey, IPersistence persistence, HttpExecutor executor, byte[] sharedKey) {
            this.ApiUrl = apiUrl;
            this.ApplicationKey = applicationKey;
            this.Persistence = persistence;
            this.Executor = executor;
            this.sharedKey = sharedKey;
        }

        public string ApiUrl { get; private set; }

        public long UserId { get; set; }

        public string Session { get; set; }

        public string Platform { get; set; }

        public string OSVersion { get; set; }

        public string DeviceModel { get; set; }

        public string Version { get; set; }

        public string Locale { get; set; }

        public int ApplicationID { get; private set; }

        public string ApplicationKey { get; private set; }

        public HttpExecutor Executor { get; private set; }

        public string UserAgent { get; set; }

        public IPersistence Persistence { get; private set; }

        //Used when we know we currently under no circumstance should do any request.
        public event FuncVoid ForceUpgradeReceivedEvent;

        /// <summary>
        /// Call once per frame. Each call does at most one step: count down the wait, start a job,
        /// or end a finished job. A job therefore ends no earlier than the frame after it starts.
        /// </summary>
        public void Update() {
            if (stop) {
                return;
            }

            if (queueWait > 0) {
                // While waiting, nothing is started or ended, not even a job that is already
                // running.
                queueWait -= Time.deltaTime;
                return;
            }

            // Clears the negative remainder left by the last deltaTime subtraction.
            queueWait = 0;

            if (currentJob == null && jobQueue.Count > 0) {
                currentJob = jobQueue.First.Value;
                jobQueue.RemoveFirst();
                try {
                    // If the start method throws, the job is logged and dropped, and the next call
                    // moves on to the following job.
                    currentJob.InvokeStartMethod();
                } catch (Exception e) {
                    Debug.LogException(e);
                    currentJob = null;
                }
            }
            else if (currentJob != null && currentJob.Done) {
                try {
                    currentJob.InvokeEndMethod();
                } catch (Exception e) {
                    Debug.LogException(e);
                }
                // The job is cleared even if its end method threw, so one failing job cannot block
                // the queue.
                currentJob = null;
            }
        }

        /// <summary>
        /// Listens for response requests of passed type. Only running requests called using QueueRequest in this queue executor will invoke the listener.
        /// </summary>
        /// <param name="listener">Listener.</param>
        /// <param name="requestTypes">Request types.</param>
        public void ListenToRequests(ResponseListener listener, params Type[] requestTypes) {
            // A type with no list yet gets a new one; the types are matched against
            // RawRequest.RequestType when responses arrive.
            foreach (Type type in requestTypes) {
                List<ResponseListener> list;
                if (!listeners.ContainsKey(type)) {
                    list = new List<ResponseListener>();
                    listeners.Add(type, list);
                }
                else 
                    list = listeners[type];

                list.Add(listener);
            }
        }

        /// <summary>
        /// Queues at the back with no receiver, so only type listeners see the response.
        /// </summary>
        public void QueueRequest<T>(Request<T> request) where T: Response {
            QueueRequest(request, null);
        }

        public void QueueRequest<T>(Request<T> request, RequestReceiver<T> receiver) where T: Response {
            QueueRequest(request, receiver, false);
        }

        /// <summary>
        /// Adds a ready-made job directly, skipping serialization, persistence and signing;
        /// addFirstInQueue puts it ahead of every waiting job.
        /// </summary>
        public void QueueJob(QueueJob queueJob, bool addFirstInQueue) {
            if (addFirstInQueue) {
                jobQueue.AddFirst(queueJob);
            }
            else {
                jobQueue.AddLast(queueJob);
            }   
        }

        /// <summary>
        /// Platform, device, version, locale, premium and application fields are fixed here at
        /// queue time, while UserId and Session are read later, when the job starts.
        /// </summary>
        private void QueueRequest<T>(Request<T> request, RequestReceiver<T> receiver, bool addFirstInQueue) where T: Response {
            request.platform = Platform;
            request.deviceModel = DeviceModel;
            request.osVersion = OSVersion;
            request.version = Version;
            request.locale = Locale;
            request.premium = this.Premium;
            request.applicationId = ApplicationID;
            request.applicationKey = ApplicationKey;

            RawRequest internalRequest = Davinci.SerializeRequest(request);

            // Persisted requests are stored before queuing and stay in storage until a 200
            // response, or a 500 that is not a force upgrade, removes them.
            if (internalRequest.Persisted) {
                PersistRequest(internalRequest);
            }

            QueueRequest(
                internalRequest,
                delegate(string responseBody, Error error) {
                // On success the body is deserialized once into T, and the same instance goes to
                // the receiver and to every listener of the request type.
                if (error == null) {
                    T response = Davinci.DeserializeResponse<T>(responseBody);

                    if (receiver != null) {
                        receiver.Invoke(response, null);
                    }
                    if (internalRequest.RequestType != null) {
                        if (listeners.ContainsKey(internalRequest.RequestType)) {
                            foreach (var listener in listeners[internalRequest.RequestType]) {
                                // Each listener is called with two arguments: the request type and
                                // the response.
                                listener.DynamicInvoke( new object[] { internalRequest.RequestType, response } );
                            }
                        }
                    }
                } else if (receiver != null) {
                    // Errors reach only the receiver; listeners are not called for failures.
                    receiver(null, error);
                }
            }, addFirstInQueue);
        }

        /// <summary>
        /// Wraps a RawRequest in a QueueJob. The job's start delegate signs and sends the request,
        /// and its end delegate acts on the HTTP result. The same rawRequest object is reused for
        /// every retry.
        /// </summary>
        private void QueueRequest(RawRequest rawRequest, InternalRequestReceiver receiver, bool addFirstInQueue) {
            QueueJob innerJob = new QueueJob(delegate() {
                // User and session are set when the job starts rather than when it is queued, so a
                // retry picks up values that changed in between.
                rawRequest.userId = UserId;
                rawRequest.session = Session;
                rawRequest.localTimestamp = Convert.ToString(Utils.GetLocalEpochTimestamp());
                Davinci.SignRequest(rawRequest);

                // Starts the HTTP call; the done delegate below polls the response through
                // QueueJob.Done on each frame.
                ExecuteResponse executeResponse = ExecuteRequest(rawRequest);

                return new QueueJob.QueueJobStartMethodReturn(
                    delegate() {
                    return executeResponse.Response.Done;
                },
                    delegate() {
                    string url = GetURL(executeResponse.Request.URI);
                    // Transport failure: log, then requeue at the front. QueueWait sets the delay,
                    // which grows over successive failures as 5, 10, 20, 40, 80, then 120 seconds.
                    if (executeResponse.Response.Error) {
                        Debug.Log("Request(" + url + "): Error: \"" + executeResponse.Response.ErrorMessage + "\", retry in " + QueueWait() + " sec");

                        QueueRequest(rawRequest, receiver, true);
                    }
                    else if (executeResponse.Response.Status == 500) {
                        // A 500 response counts as answered, so the backoff resets and the request
                        // is not retried; its body is decrypted with the key and salt used for
                        // this request.
                        QueueWaitReset();
                        string plainTextResponse = Davinci.DeserializeResponseToString(executeResponse.Request.EncryptionKey, executeResponse.Request.EncryptionSalt, executeResponse.Response.Body);
                        Debug.Log("Recvived Response(" + url + "): " + plainTextResponse);
                        ServerError serverError = Davinci.DeserializeErrorResponse(plainTextResponse);

                        // Only the exact message "force upgrade" stops the queue; in that case a
                        // persisted request is left in storage.
                        if ("force upgrade".Equals(serverError.ServerMessage)) {
                            if (ForceUpgradeReceivedEvent != null) {
                                ForceUpgradeReceivedEvent();
                            }
                            stop = true;
                        }
                        else if (rawRequest.Persisted) {
                            RemovePersistedRequest(rawRequest);
                        }

                        if (receiver != null) {
                            // The receiver gets a freshly deserialized ServerError built from the
                            // same plaintext.
                            receiver(null, Davinci.DeserializeErrorResponse(plainTextResponse));
                        }
                    }
                    else if (executeResponse.Response.Status == 200) {
                        // Success: reset the backoff, decrypt the body, drop the stored copy and
                        // pass the plain JSON to the receiver.
                        QueueWaitReset();
                        string plainTextResponse = Davinci.DeserializeResponseToString(executeResponse.Request.EncryptionKey, executeResponse.Request.EncryptionSalt, executeResponse.Response.Body);
                        Debug.Log("Recvived Response(" + url + "): " + plainTextResponse);

                        if (rawRequest.Persisted) {
                            RemovePersistedRequest(rawRequest);
                        }

                        if (receiver != null) {
                            receiver(plainTextResponse, null);
                        }
                    }
                    else {
                        // Any other status, for example 404 or 503, is handled like a transport
                        // error and retried at the front after the backoff.
                        Debug.Log("Request(" + url + "): Error - \"Server returned " + executeResponse.Response.Status + " on url " + url + ".\" - retry in " + QueueWait() + " sec");

                        QueueRequest(rawRequest, receiver, true);
                    }
                    rawRequest.Queued = false;
                }
                );
            }
            );
            if (addFirstInQueue) {
                jobQueue.AddFirst(innerJob);
            }
            else {
                jobQueue.AddLast(innerJob);
            }
            // QueuePersistedRequests skips any request whose flag is set.
            rawRequest.Queued = true;
        }

        /// <summary>
        /// Sets session and local timestamp and signs the request again right before sending, then
        /// encrypts it with sharedKey. The salt goes as hex in the payload-session header, and the
        /// returned SerializedRequest keeps the key and salt used later to decrypt the response.
        /// </summary>
        private ExecuteResponse ExecuteRequest(RawRequest request) {
            request.session = Session;
            request.localTimestamp = Convert.ToString(Utils.GetLocalEpochTimestamp());
            Davinci.SignRequest(request);

            SerializedRequest serializedRequest = Davinci.SerializeRequest(request, sharedKey);

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "application/json");
            headers.Add("User-Agent", this.UserAgent);
            headers.Add("payload-session", Encryption.ByteArrayToHexString(serializedRequest.EncryptionSalt));

            string url = GetURL(request.URI);
            Debug.Log("Request(" + url + "):" + request.Json);

            HttpResponse response = Executor.Request(url, serializedRequest.EncryptedBody, headers);

            return new ExecuteResponse {
                Request = serializedRequest,
                Response = response
            };
        }

        private string GetURL(string uri) {
            // We have to redirect the "common" part to "rumble"
            if(ApplicationID == 1) {
                // The two named endpoints keep /common/; in every other URI each "/common/" is
                // replaced, so "/common/getX" becomes "/rumble/getX".
                if(!uri.EndsWith("listExternalInvites") && !uri.EndsWith("registerCustomEvent")) {
                    uri = uri.Replace("/common/", "/rumble/");
                }
            }

            // ApiUrl is joined to the URI as is, so one of the two must supply the slash between
            // them.
            return ApiUrl + uri; 
        }

        #region exponential wait
        /// <summary>
        /// Sets the wait to 5 * 2^n seconds, capped at 120, and then increments n. Successive
        /// failures give 5, 10, 20, 40, 80, 120, 120 seconds and so on. The returned value is shown
        /// in the retry log.
        /// </summary>
        private double QueueWait() {
            queueWait = 5 * Math.Pow(2, queueWaitMultiplier);
            if (queueWait > 120) {
                queueWait = 120;
            }
            queueWaitMultiplier++;
            return queueWait;
        }

        /// <summary>
        /// Only the exponent needs resetting, because Update ends a job only after queueWait has
        /// counted down to 0.
        /// </summary>
        private void QueueWaitReset() {
            queueWaitMultiplier = 0;
        }

        #endregion

        #region persisted requests

        /// <summary>
        /// Queues at the back every stored request whose Queued flag is not set, with no receiver.
        /// Their responses are logged and cleared from storage but reach no receiver or listener.
        /// Does nothing when there is no persistence.
        /// </summary>
        public void QueuePersistedRequests() {
            if (Persistence == null) {
                return;
            }

            PersistedRequests persistedRequests = Persistence.Get<PersistedRequests>(PersistedRequestKey, new PersistedRequests());

            foreach (var rawRequest in persistedRequests.Requests) {
                if (!rawRequest.Queued) {
                    QueueRequest(rawRequest, null, false);
                }
            }
        }

        /// <summary>
        /// Reads, changes and writes back the whole stored list; an empty PersistedRequests is the
        /// default when nothing is stored yet.
        /// </summary>
        private void PersistRequest(RawRequest request) {
            if (Persistence == null) {
                return;
            }

            PersistedRequests persistedRequests = Persistence.Get<PersistedRequests>(PersistedRequestKey, new PersistedRequests());
            persistedRequests.Requests.Add(request);

            Persistence.Put(PersistedRequestKey, persistedRequests);
        }

        private void RemovePersistedRequest(RawRequest request) {
            if (Persistence == null) {
                return;
            }
            PersistedRequests persistedRequests = Persistence.Get<PersistedRequests>(PersistedRequestKey, new PersistedRequests());
            persistedRequests.Requests.Remove(request);

            Persistence.Put(PersistedRequestKey, persistedRequests);
        }

        /// <summary>
        /// Stored wrapper for the request list; the constructor makes sure a fresh instance never
        /// has a null Requests.
        /// </summary>
        class PersistedRequests
        {
            public PersistedRequests() {
                Requests = new List<RawRequest>();
            }

            public List<RawRequest> Requests { get; set; }
        }
        #endregion

        /// <summary>
        /// Pairs the encrypted request, with its key and salt, with the HTTP response, so the end
        /// delegate can decrypt the body.
        /// </summary>
        class ExecuteResponse
        {
            public HttpResponse Response { get; set; }
            public SerializedRequest Request { get; set; }
        }

    }

}

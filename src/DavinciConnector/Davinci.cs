/*
 * Turns typed requests into signed, encrypted payloads and turns server replies back into objects.
 * A request first becomes a RawRequest holding its JSON plus the URI, description and persisted
 * flag from its APIAttribute. That RawRequest is then encrypted into a SerializedRequest with a
 * fresh salt. Replies are decrypted with the caller's key and salt and parsed with Json.NET. Track
 * variables and type transitions are process-wide static state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using Newtonsoft.Json;

namespace DavinciConnector
{
    internal class Davinci
    {
        /// <summary>
        /// When true, DeserializeResponse also applies the global single-or-array converter to
        /// every reply.
        /// </summary>
        public static bool AutoSingleOrArrayConverter { get; set; }
        /// <summary>
        /// Maps a requested response type to the subtype registered by AddTypeTransition;
        /// TypeTransition returns the type itself when none is registered.
        /// </summary>
        private static Dictionary<Type, Type> typeTransition = new Dictionary<Type, Type>();
        private static SingleOrArrayConverterGlobal singleOrArrayConverterGlobal = new SingleOrArrayConverterGlobal();
        private static TypeTransitionConverter typeTransitionConverter = new TypeTransitionConverter();

        public static void AddTypeTransition<T, R>() where R : T where T : Response
        {
            // A later call for the same T replaces the earlier subtype.
            Davinci.typeTransition[typeof(T)] = typeof(R);
        }

        public static bool HasTypeTransition(Type type)
        {
            return Davinci.typeTransition.ContainsKey(type);
        }

        public static Type TypeTransition(Type type)
        {
            if (Davinci.typeTransition.ContainsKey(type))
            {
                return Davinci.typeTransition[type];
            }
            else
            {
                return type;
            }
        }

        private static Dictionary<string, GlobalTrackVar> globalTrackVars = new Dictionary<string, GlobalTrackVar>();
        /// <summary>
        /// Keeps one variable per Key, with the latest one added replacing any earlier one.
        /// </summary>
        public static void AddGlobalTrackVar(GlobalTrackVar globalTrackVar)
        {
            if (globalTrackVars.ContainsKey(globalTrackVar.Key)) {
                globalTrackVars[globalTrackVar.Key] = globalTrackVar;
            } else {
                globalTrackVars.Add(globalTrackVar.Key, globalTrackVar);
            }
        }

        internal static SerializedRequest SerializeRequest(RawRequest rawRequest, byte[] encryptionKey)
        {
            SerializedRequest serializedRequest = new SerializedRequest();
            serializedRequest.URI = rawRequest.URI;
            serializedRequest.Description = rawRequest.Description;
            serializedRequest.Persisted = rawRequest.Persisted;
            serializedRequest.Body = rawRequest.Json;
                
            byte[] rawBody = Encoding.UTF8.GetBytes(rawRequest.Json);
            serializedRequest.EncryptionKey = encryptionKey;
            // Each request gets a new 16-byte salt, and the key and salt stay on the result so
            // DeserializeResponseToString can be called with the same pair.
            byte[] salt = Encryption.SecuredRandom(16);
            serializedRequest.EncryptionSalt = salt;
            byte[] encryptedBody = Encryption.Encrypt(rawBody, encryptionKey, salt);
            serializedRequest.EncryptedBody = encryptedBody;

            return serializedRequest;
        }

        internal static RawRequest SerializeRequest<T>(Request<T> request) where T : Response
        {
            // Global track variables are attached before serializing so they appear in the JSON
            // body.
            foreach (GlobalTrackVar globalTrackVar in globalTrackVars.Values)
            {
                request.AddGlobalTrackVar(globalTrackVar);
            }

            RawRequest rawRequest = new RawRequest();
            APIAttribute attribute = request.GetAttribute();
            rawRequest.URI = attribute.uri;
            rawRequest.Description = attribute.description;
            rawRequest.Persisted = attribute.persisted;
            rawRequest.RequestType = request.GetType();
            string json = SerializeObjectToJson(request);
            rawRequest.Json = json;
            return rawRequest;
        }

        internal static string DeserializeResponseToString(byte[] encryptionKey, byte[] encryptionSalt, byte[] responseBody)
        {
            byte[] rawResponse = Encryption.Decrypt(responseBody, encryptionKey, encryptionSalt);
            return Encoding.UTF8.GetString(rawResponse);
        }

        public static T DeserializeResponse<T>(string responseBody) where T : Response
        {
            if (AutoSingleOrArrayConverter)
                return JsonConvert.DeserializeObject<T>(responseBody, typeTransitionConverter, singleOrArrayConverterGlobal);
            else
                return JsonConvert.DeserializeObject<T>(responseBody, typeTransitionConverter);
        }
        internal static ServerError DeserializeErrorResponse(string responseBody)
        {
            // The error body is parsed into a message and a description, which ServerError folds
            // into its Message.
            ServerError.ServerErrorResponse response = JsonConvert.DeserializeObject<ServerError.ServerErrorResponse>(responseBody);
            return new ServerError(response);
        }
        internal static string SerializeObjectToJson(object serializeObject)
        {
            return JsonConvert.SerializeObject(serializeObject);
        }

        internal static void SignRequest(RawRequest request)
        {
            long epochTimestamp = Encryption.GetEpochTimestamp();
            // Only the last URI segment is hashed, so "commerce/purchase" contributes "purchase".
            string[] uriParts = request.URI.Split('/');
            // The ticket is the lowercase SHA-1 of a fixed prefix, the version, that segment, the
            // session (or "rumble" when there is none) and the timestamp. The timestamp is sent as
            // well because it is part of the hashed text.
            string rawTicket = "SIGNING_SECRET_PLACEHOLDER" + request.version + uriParts[uriParts.Length - 1] + (request.session != null ? request.session : "rumble") + epochTimestamp;
            request.ticket = Encryption.sha1(rawTicket).ToLower();
            request.timestamp = Convert.ToString(epochTimestamp);
        }
    }
}

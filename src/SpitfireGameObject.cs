using UnityEngine;
using System;
using System.Collections.Generic;

using Fenlera;

using Spitfire;
using DavinciConnector;

public class SpitfireGameObject : Singleton<SpitfireGameObject> 
{
    public string apiUrl;
    public QueueExecutor QueueExecutor { get; private set; }
    public IPersistence Persistence { get; private set; }
    public Cache Cache { get; private set; }

    /// <summary>
    /// Checks if the Spitfire system is initialized
    /// </summary>
    /// <returns><c>true</c>, if initialized, <c>false</c> otherwise.</returns>
    public bool IsInitialized()
    {
        // All three services are created together in InitSpitfire; any null means initialisation
        // has not run yet.
        if (Instance.Persistence == null)
        {
            return false;
        }
        if (Instance.QueueExecutor == null)
        {
            return false;
        }
        if (Instance.Cache == null)
        {
            return false;
        }
        return true;
    }
    
    // This should probably be exposed in the sample app
    static byte[] sharedKey = Encryption.StringToByteArray( Ruzzle.Environment.GetParameterValue( "sharedKey" ) );

    // Called from unity or fb
    public void InitSpitfire( string locale )
    {
        // Production always overrides the environment's apiURL with the fixed endpoint below.
        apiUrl = Ruzzle.Environment.GetParameterValue( "apiURL" );
        
        if ( Ruzzle.Environment.CurrentEnvironmentType == Ruzzle.EnvironmentType.Production )
        {
            apiUrl = "https://gameserver.example/api/";
        }
        
        HttpExecutor httpExecutor = new UnityHttpExecutor();
        Persistence = new FilePersistence( DataPathResolver.ruzzlePersistentDataPath + "/spitfire/", sharedKey );
        Cache = new Cache( Persistence );
        
        QueueExecutor = new QueueExecutor( apiUrl, 1, Persistence, httpExecutor, sharedKey );
        QueueExecutor.Platform = "android";
        // The user agent carries the same bundle version that is assigned to Version below.
        QueueExecutor.UserAgent = "AndroidUnity/Ruzzle/" + TrackedBundleVersion.Current.version;
        QueueExecutor.OSVersion = SystemInfo.operatingSystem;
        QueueExecutor.DeviceModel = SystemInfo.deviceModel;
        QueueExecutor.Version = TrackedBundleVersion.Current.version;

        // A null locale falls back to "en_US".
        if ( locale == null )
        {
            QueueExecutor.Locale = "en_US";
        }
        else
        {
            QueueExecutor.Locale = locale;
        }
        QueueExecutor.Premium = UserMethods.IsPremium();
        
        // OnLogin runs after any of these three requests succeeds, which is what sets up the
        // session and the remaining method modules.
        QueueExecutor.ListenToRequests( OnLogin, 
            typeof( RequestLogin ), typeof( RequestFacebookLogin ), typeof( RequestRegister ) );

        // Must be set before requests are parsed so single-object-or-array fields are handled
        // automatically.
        Davinci.AutoSingleOrArrayConverter = true;

        // Transition session user to spitfire SessionUser
        Davinci.AddTypeTransition<SessionUser, RuzzleSessionUser>();
            
        UserMethods.Init();
        GameConfigurationMethods.Init();
            
        AdTracker.Instance.Initialize();

        // Add reserved variable to send the current level with all tracks
        string variableName = "level";
        // Evaluated at each track, so the level sent is always the current one, not the one at
        // start-up.
        Func<object> method = () => 
        { 
            return UserMethods.GetCurrentLevelNumber().ToString(); 
        }; 
        
        Davinci.AddGlobalTrackVar( new GlobalTrackVar( variableName, method ) );

        // Check and request permission (its required to resolve custom image url for avatars)
        if ( !AndroidPermissions.Instance.HasPermission( AndroidPermissions.Permission.WRITE_EXTERNAL_STORAGE ) )
        {
            AndroidPermissions.Instance.GrantPermission( AndroidPermissions.Permission.WRITE_EXTERNAL_STORAGE, PermissionCallback );
        }

    }
    
    void PostLoginInit() 
    {
        // Methods ordered alphabetically, i.e. no particular order!
        CommonMethods.Init();
        TournamentMethods.Init();
        StatisticMethods.Init();        
        AchievementMethods.Init();
        GameMethods.Init();
        CommerceMethods.Init();
        TeamplayMethods.Init();
    }
    
    
    /// <summary>
    /// Empty on purpose; the result of the permission request is not acted on here.
    /// </summary>
    void PermissionCallback(Dictionary<AndroidPermissions.Permission, bool> grantedDict)
    {
    }

    // Called when a login request is received
    void OnLogin(Type request, Response response)
    {
        // Login responses are transitioned to SessionUser by the type transition set in
        // InitSpitfire, which this cast relies on.
        SessionUser resp = (SessionUser)response;

        // User id and session must be set before persisted requests are queued so they go out
        // authenticated.
        QueueExecutor.UserId = resp.userId;
        QueueExecutor.Session = resp.session;
        QueueExecutor.QueuePersistedRequests();
        
        // Module init runs before the InitOnLogin calls, which may depend on it.
        PostLoginInit();
        
        GameMethods.InitOnLogin();
        CommerceMethods.InitOnLogin();
        AchievementMethods.InitOnLogin();
    }

    /// <summary>
    /// Drives the request queue once per frame; before InitSpitfire runs QueueExecutor is null.
    /// </summary>
    void Update () 
    {
        if ( QueueExecutor != null )
        {
            QueueExecutor.Update();
        }
    }

    void Awake ()
    {
        Debug.Log( "Spitfire initiating..." );
    }
    
    void SetFBLocale( string locale )
    {
        InitSpitfire( locale );
    }
}

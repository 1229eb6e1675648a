/*
 * Keeps the signed-in player as shared static state and wraps each account, login and friend
 * request that goes through QueueExecutor. On a successful login, registration, block or update,
 * the callback goes through OnLogin, which replaces Player, caches it and notifies progress
 * listeners. The callback then writes the autologin data to PlayerPrefs that AutoLogin and
 * CanAutologin read back later. Init must run before round results can arrive, so that
 * OnUpdateUserProgress receives them. The level, experience, inventory, A/B test and ads helpers
 * read Player directly, and most of them return defaults when it or its fields are missing. Logout
 * clears the session, the stored credentials with their legacy copies, and the cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DavinciConnector;
using System;
using Fenlera;

namespace Spitfire
{
	public class UserMethods : Methods
	{
		/// <summary>
		/// The event accessors and the Register/Unregister methods all change this one multicast
		/// delegate. It is null when nobody listens, so every raise checks it first.
		/// </summary>
		private static System.Action<UserProgress> userProgressRefreshed;

		/// <summary>
		/// A handler subscribed through this event is not called with the current progress at once,
		/// unlike one added through RegisterUserProgressRefreshedListener.
		/// </summary>
		public static event System.Action<UserProgress> UserProgressRefreshedEvent
		{
	        add
	        {
	            UserMethods.userProgressRefreshed = (System.Action<UserProgress> )System.Delegate.Combine(UserMethods.userProgressRefreshed, value);
	        }
	        remove
	        {
	            UserMethods.userProgressRefreshed = (System.Action<UserProgress> )System.Delegate.Remove(UserMethods.userProgressRefreshed, value);
	        }
	    }

		private static RuzzleSessionUser player;

		/// <summary>
		/// The new modifier hides an inherited Player member, so code that reads Player through the
		/// Methods type does not see this field.
		/// </summary>
		public new static RuzzleSessionUser Player
		{
			get
			{
				return UserMethods.player;
			}
			set
			{
				UserMethods.player = value;
			}
		}

		/// <summary>
		/// Subscribes the action and calls it at once if progress and game configuration are both
		/// loaded. A listener added after login therefore starts with the current state instead of
		/// waiting for the next refresh.
		/// </summary>
		public static void RegisterUserProgressRefreshedListener(System.Action<UserProgress> action)
		{
			UserMethods.userProgressRefreshed = (System.Action<UserProgress> )System.Delegate.Combine(UserMethods.userProgressRefreshed, action);
			if (UserMethods.Player != null && UserMethods.Player.userProgress != null && GameConfigurationMethods.gameConfiguration != null)
			{
				action(UserMethods.Player.userProgress);
			}
		}

		/// <summary>
		/// Delegate.Remove takes out the last matching entry, and an action that was never added
		/// leaves the delegate unchanged.
		/// </summary>
		public static void UnregisterUserProgressRefreshedListener(System.Action<UserProgress> action)
		{
			UserMethods.userProgressRefreshed = (System.Action<UserProgress> )System.Delegate.Remove(UserMethods.userProgressRefreshed, action);
		}
		
		public new static bool IsLoggedIn
		{
			get
			{
				// Both conditions must hold. Logout resets the user id to 0 and the session to
				// null.
				return QueueExecutor.UserId != 0 && QueueExecutor.Session != null;
			}
		}
		
		public new static void Init()
		{
			// Sends the responses to both round request types into OnUpdateUserProgress, so
			// progress refreshes after every round.
			QueueExecutor.ListenToRequests(new ResponseListener (OnUpdateUserProgress), new System.Type[]{typeof(RequestPlayTournamentRound), typeof(RequestPlayRound)});
			
			// Loads the cached player only when none is set, so a player set by an earlier login
			// is kept.
			if (Player == null)
			{
				Player = Cache.GetCacheEntry<RuzzleSessionUser>("player");
			}
		}	
		
		/// <summary>
		/// Scans the player's test assignments in order and needs an exact match on both name and
		/// group. With no player or no list it returns false.
		/// </summary>
		public static bool InABTest (string name, string testGroup)
		{
			if (Player == null || Player.abTests == null)
			{
				return false;
			}
			foreach (ABTest test in Player.abTests)
			{
				if (test.name == name && test.group == testGroup)
				{
					return true;
				}
			}
			return false;
		}
		
		public static bool InTeamPlayABTest()
		{
			return InABTest("teamPlayEnabled:0","1");
		}
		
		public static bool InAdsDisabledABTest()
		{
			return InABTest("ApplicationSetting_adsEnabled:0","1");
		}
		
		public static GameLevelConfiguration GetCurrentLevel()
		{
			return GameConfigurationMethods.GetLevelConfiguration(GetCurrentLevelNumber());
		}
		
		public static GameLevelConfiguration GetNextLevel()
		{
			return GameConfigurationMethods.GetLevelConfiguration(GetCurrentLevelNumber()+1);
		}
		
		/// <summary>
		/// Precedence: a positive developmentLevelOverride wins (a missing key reads as 0), then
		/// the stored level. A missing player, missing progress or level 0 all give 1. Example:
		/// override 0 and stored level 7 give 7; override 3 gives 3 whatever the stored level is.
		/// </summary>
		public static int GetCurrentLevelNumber()
		{
			int levelOverride = PlayerPrefs.GetInt("developmentLevelOverride");
			if (levelOverride > 0)
			{
				return levelOverride;
			}
			else
			{
				if (Player == null || Player.userProgress == null || Player.userProgress.userExperienceLevel == 0)
				{
					return 1;
				}
				return Player.userProgress.userExperienceLevel;
			}
		}
		
		/// <summary>
		/// Uses the same level number as GetCurrentLevel, override included.
		/// </summary>
		public static int GetCurrentLevelUpExperience()
		{
			GameLevelConfiguration level = GameConfigurationMethods.GetLevelConfiguration(GetCurrentLevelNumber());
			return level.maximumExperience;
		}
		
		/// <summary>
		/// Needs Player and its userProgress to be set. The test is strict: with 90 XP, addedXP 10
		/// and a maximum of 100, 100 &gt; 100 is false, so reaching the cap exactly is not a
		/// level-up, while 11 XP would be.
		/// </summary>
		public static bool WillLevelUp(int addedXP)
		{
			GameLevelConfiguration level = GameConfigurationMethods.GetLevelConfiguration(GetCurrentLevelNumber());
			return Player.userProgress.userExperience + addedXP > level.maximumExperience;
		}
		
		public static int GetCurrentExperience()
		{
			// Returns 0 before any player or progress is loaded.
			if (Player != null && Player.userProgress != null)
			{
				return Player.userProgress.userExperience;
			}
			return 0;
		}

		public static bool HasInventory(string inventoryName)
		{
			// Premium users own these four features without an inventory lookup. The match here is
			// against the enum member's own name, not the feature definition name that the
			// GameFeature overload uses.
			if (IsPremium() && (inventoryName == GameFeature.AvatarPack1.ToString() || inventoryName == GameFeature.AllWords.ToString() || inventoryName == GameFeature.StatsPack1.ToString() || inventoryName == GameFeature.RuzzleRemoveAds.ToString()))
			{
				return true;
			}

			if (Player == null || Player.inventory == null)
			{
				return false;
			}
			// The comparison is exact and case-sensitive against each item name. The first match
			// wins, so an item count of 0 still counts as owned.
			foreach (DavinciConnector.Item item in Player.inventory)
			{
				if (item.name.Equals(inventoryName))
				{
					return true;
				}
			}
			return false;
		}
		
		public static bool HasInventory(GameFeature feature)
		{
			// Turns the feature into its configured definition name before searching the
			// inventory.
			string inventoryName = GameConfigurationMethods.GetFeatureDefinitionForFeature(feature).name;
			return HasInventory(inventoryName);
		}

		public static bool IsPremium()
		{
			// Premium when the environment says so, or when the setting read through
			// FilePersistantManager under "proVersion" (a second key is passed as well) equals 1.
			// The default is 0.
			return Ruzzle.Environment.IsPremium || FilePersistantManager.GetMigratableIntSettingAndroidBool("proVersion", "FeatureBought_ruzzle_premium", 0) == 1;
		}

		public static void SetPremium(bool premium)
		{
			// Stores 1 or 0 under the same "proVersion" key that IsPremium passes.
			PlayerPrefs.SetInt("proVersion", premium ? 1 : 0);
		}
		
		public static bool AllowAds()
		{
			// Ads are allowed only if all three hold: not premium, no remove-ads item, and not in
			// group "1" of the ads A/B test.
			return !IsPremium() && !HasInventory(GameFeature.RuzzleRemoveAds.ToString()) && !InAdsDisabledABTest();
		}

		/// <summary>
		/// Records a purchase locally only, without any request. Ink refill products are skipped,
		/// an existing item of the same name gets its count raised, and a new name is added with
		/// count 1. Example: buying the same product twice gives one item with count 2.
		/// </summary>
		public static void AddLocallyToInventory(CommerceProduct product)
		{
			if (Player == null)
			{
				return;
			}
			if (product.name == GameFeature.RefillInk.ToString())
			{
				return;
			}
			if (product.name == "AddInk")
			{
				return;
			}
			if (Player.inventory == null)
			{
				// The list is created lazily, so the first purchase works for a player whose
				// inventory was never sent.
				Player.inventory = new List<DavinciConnector.Item>(){};
			}
			foreach (DavinciConnector.Item item in Player.inventory)
			{
				if (item.name.Equals(product.name))
				{
					item.count++;
					return;
				}
			}
			Player.inventory.Add(new DavinciConnector.Item()
                {
                    name = product.name,
                    count = 1
                }
            );
		}

		/// <summary>
		/// Runs for every round response registered in Init. Without a player it does nothing. A
		/// null response keeps the previous progress. Listeners are still notified with the
		/// player's progress, or with a fresh empty one if none existed.
		/// </summary>
		public static void OnUpdateUserProgress (System.Type request, Response response)
		{
			if (Player == null)
			{
				return;
			}
			GameResponse gameResponse = (GameResponse)response;
			if(gameResponse != null && gameResponse.userProgress != null)
			{
				Player.userProgress = gameResponse.userProgress;
			}
			if (Player.userProgress == null)
			{
				Player.userProgress = new UserProgress();	
			}
			if (Player.userProgress != null && userProgressRefreshed != null)
			{
				userProgressRefreshed(Player.userProgress);
			}
		}
		
		/// <summary>
		/// Stored in PlayerPrefs, and a missing key reads as 0.
		/// </summary>
		public static int launchCount
		{
			get
			{
				return PlayerPrefs.GetInt("launchCount");
			}
			set
			{
				PlayerPrefs.SetInt("launchCount", value);
			}			
		}
		
		public static void IncrementLaunchCount()
		{
			// Reads the stored count, adds one and writes it back through the property setter.
			launchCount++;
		}
		
		/// <summary>
		/// An existing session is enough. Otherwise it needs a stored username plus either a
		/// password or an access token. Example: username set, password empty and token set gives
		/// true.
		/// </summary>
		public static bool CanAutologin()
		{
			if (IsLoggedIn)
			{
				return true;
			}
			
			string username = GetAutoLoginUsername();
			string password = GetAutoLoginPassword();
			string accesstoken = GetAutoLoginAccesstoken();
			return !string.IsNullOrEmpty(username) && (!string.IsNullOrEmpty(password) || !string.IsNullOrEmpty(accesstoken));
		}		

		/// <summary>
		/// The shared success path for logins, registrations, blocks and user updates. Progress is
		/// made non-null before caching and notifying, so listeners never get null from here.
		/// </summary>
		private static void OnLogin (SessionUser response)
		{
			Player = (RuzzleSessionUser)response;
			if (Player.userProgress == null)
			{
				Player.userProgress = new UserProgress();
			}
			Cache.DoCache<RuzzleSessionUser>(Player);
            if (userProgressRefreshed != null)
			{
                userProgressRefreshed(Player.userProgress);
			}
		}
		
		/// <summary>
		/// Saves the username, password and userId from the server response for later AutoLogin
		/// calls.
		/// </summary>
		public static void UpdateAutoLogin(SessionUser response)
		{
			SetAutoLoginUsername(response.username);
			PlayerPrefs.SetString("password", response.password);			
			PlayerPrefs.SetString("userId", response.userId.ToString());
		}

        public static void SetAutoLoginAccessToken(string accessToken)
        {
            // The key is prefixed with the stored userId, so the userId has to be written first,
            // as LoginWithFacebook does by calling UpdateAutoLogin before this. Before any userId
            // is stored, the prefix is "0".
            string userId = PlayerPrefs.GetString ("userId", "0");
            PlayerPrefs.SetString(userId + "_FBAccessTokenKey", accessToken);
        }

        private static void SetAutoLoginUsername(String username)
        {
            // The username is stored as Base64 of its UTF-8 bytes, and GetAutoLoginUsername
            // reverses this.
            string encodedUsername = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(username));
            PlayerPrefs.SetString ("username", encodedUsername);
        }

        /// <summary>
        /// Decodes the Base64 value and treats a stored value that is not valid Base64 as plain
        /// text. If the result is still empty, it reads the Android preference "USERNAME" and
        /// copies it into the new encoded storage.
        /// </summary>
        private static String GetAutoLoginUsername()
        {
            String username = null;
            try
            {
                string encodedUsername = PlayerPrefs.GetString ("username", null);
                username = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(encodedUsername));
            }
            catch (FormatException ex)
            {
                Debug.LogWarning(ex);
                username  = PlayerPrefs.GetString("username", null);
            }
            
            if (String.IsNullOrEmpty(username))
            {
                Debug.Log("No locally saved username found.");
                // Fall back on legacy storage.
                username = SolneRel.GetAndroidPreferenceString("USERNAME", null);
                if (username != null)
                {
                    Debug.Log("Legacy username found, migrating to new storage.");
                    SetAutoLoginUsername(username);
                }
            }
            return username;
        }

        /// <summary>
        /// Uses the same fallback and migration as the username, but the password is stored as is,
        /// without Base64.
        /// </summary>
        private static String GetAutoLoginPassword()
        {
            String password = PlayerPrefs.GetString("password", null);
            if (String.IsNullOrEmpty(password))
            {
                Debug.Log("No locally saved password found.");
                // Fall back on legacy storage.
                password = SolneRel.GetAndroidPreferenceString("PASSWORD", null);
                if (password != null)
                {
                    Debug.Log("Legacy password found, migrating to new storage.");
                    PlayerPrefs.SetString("password", password);
                }
            }
            return password;
        }

        private static String GetAutoLoginAccesstoken()
        {
            string userId = PlayerPrefs.GetString ("userId", string.Empty);
            // Builds the key from the stored userId. Logout writes an empty token under that key.
            return PlayerPrefs.GetString (userId + "_FBAccessTokenKey");
        }

		/// <summary>
		/// Anonymous login by device id with userId -1. Unlike the other logins it does not call
		/// OnLogin or store any autologin data. The device id is also sent as advertisingId.
		/// </summary>
		public static void DeviceLogin(RequestReceiver<SessionUser> receiver)
		{
			QueueExecutor.QueueRequest (new RequestDeviceLogin () 
            { 
				user = new SessionUser() 
				{ 
					deviceId = SolneRel.GetDeviceId(),
					userId = -1 
				},
				advertisingId = SolneRel.GetDeviceId()
			}, 
			delegate(SessionUser user, DavinciConnector.Error error) 
			{
				if (error != null)
				{
					receiver.Invoke(null, error);
				}
				else
				{
					receiver.Invoke(user, null);
				}
			});
		}

		public static void AutoLogin(RequestReceiver<SessionUser> receiver)
		{
			// The stored password is sent unchanged, because LoginWithUsername and RegisterUser
			// store it already passed through Encryption.Encode.
			string username = GetAutoLoginUsername();
			string password = GetAutoLoginPassword();
			// An empty password becomes null, so a token-only login sends no password value.
			if (password == String.Empty)
				password = null;

            string accessToken = GetAutoLoginAccesstoken();

			QueueExecutor.QueueRequest (new RequestLogin () 
            {
				user = new SessionUser()
				{
					username = username,
					password = password,
                    facebookAccessToken = accessToken,
					deviceId = SolneRel.GetDeviceId()
				}
			}, 
			delegate(SessionUser user, DavinciConnector.Error error) 
			{
				if (error != null)
				{
					receiver.Invoke(null, error);
				}
				else
				{
					// OnLogin runs first, so the receiver already sees the new Player.
					OnLogin(user);
					receiver.Invoke(user, null);
				}
			});
		}
		
		public static void Logout()
		{
			// The steps come in this order: drop the session, the player and the stored
			// credentials, then the token, then the cache.
			QueueExecutor.UserId = 0;
			QueueExecutor.Session = null;
			Player = null;
			PlayerPrefs.SetString("username", null);
			PlayerPrefs.SetString("password", null);
			// The legacy copies are cleared too, else the getters would migrate them back.
			SolneRel.SetAndroidPreferenceString("USERNAME", null);
			SolneRel.SetAndroidPreferenceString("PASSWORD", null);
            // Must read the userId before it is blanked below. Otherwise the token key would get
            // an empty prefix, and the stored token would survive.
            string userId = PlayerPrefs.GetString ("userId", "0");
            PlayerPrefs.SetString(userId + "_FBAccessTokenKey", string.Empty);
            PlayerPrefs.SetString("userId", string.Empty);
			Cache.Clear();
		}
		
		/// <summary>
		/// Encodes the password with Encryption.Encode for the request, and stores the same encoded
		/// form for AutoLogin. Credentials are written only on success, after the receiver has run.
		/// </summary>
		public static void LoginWithUsername(string username, string password, RequestReceiver<SessionUser> receiver)
		{
			QueueExecutor.QueueRequest (new RequestLogin ()  
            {
				user = new SessionUser() 
				{ 
					username = username, 
					password = DavinciConnector.Encryption.Encode(password),
					deviceId = SolneRel.GetDeviceId()
				} 
			}, 
			delegate(SessionUser user, DavinciConnector.Error error) 
			{ 
				if (error != null)
				{
					receiver.Invoke(null, error);
				}
				else
				{
					OnLogin(user);
					receiver.Invoke(user, null);
					SetAutoLoginUsername(username);
					PlayerPrefs.SetString("password", DavinciConnector.Encryption.Encode(password));
					PlayerPrefs.SetString("userId", user.userId.ToString());
				}
			});
		}

		/// <summary>
		/// After OnLogin, the response credentials are stored first, so that
		/// SetAutoLoginAccessToken finds the new userId when it builds its key.
		/// </summary>
		public static void LoginWithFacebook(string facebookUserId, string facebookAccessToken, RequestReceiver<SessionUser> receiver)
		{
			QueueExecutor.QueueRequest (new RequestFacebookLogin () 
            {
				user = new SessionUser()
				{
					facebookId = facebookUserId,
					facebookAccessToken = facebookAccessToken
				}
			}, 
			delegate(SessionUser user, DavinciConnector.Error error) 
			{
				if (error != null)
				{
					receiver.Invoke(null, error);
				}
				else
				{
					OnLogin(user);
					UpdateAutoLogin(user);
                    SetAutoLoginAccessToken(facebookAccessToken);
					receiver.Invoke(user, null);
				}
			});		
		}

		/// <summary>
		/// Works like LoginWithUsername but also sends an email. Player comes from the server
		/// response.
		/// </summary>
		public static void RegisterUser(string username, string password, string email, RequestReceiver<SessionUser> receiver)
		{
			QueueExecutor.QueueRequest (new RequestRegister () 
            {
				user = new SessionUser() 
				{
					username = username, 
					password = DavinciConnector.Encryption.Encode(password),
					email = email,
					deviceId = SolneRel.GetDeviceId()
				} 
			}, 
			delegate(SessionUser user, DavinciConnector.Error error) 
			{
				if (error != null)
				{
					receiver.Invoke(null, error);
				}
				else
				{
					OnLogin(user);
					receiver.Invoke(user, null);
					SetAutoLoginUsername(username);
					PlayerPrefs.SetString("password", DavinciConnector.Encryption.Encode(password));
					PlayerPrefs.SetString("userId", user.userId.ToString());
				}
			});
		}
		
		/// <summary>
		/// Registers a username for a Facebook account. The password is derived from the Facebook
		/// user id through CreateFacebookHashedPass, and the token key uses the response userId
		/// directly.
		/// </summary>
		public static void RegisterUsernameToFacebook(string username, string facebookUserId, string facebookAccessToken, RequestReceiver<SessionUser> receiver)
		{
			QueueExecutor.QueueRequest (new RequestRegister () 
            {
                user = new SessionUser() 
                {
                    username = username,
                    password = CreateFacebookHashedPass(facebookUserId),
                    facebookId = facebookUserId,
                    facebookAccessToken = facebookAccessToken
                } 
            }, 
			delegate(SessionUser user, DavinciConnector.Error error) 
			{
				if (error != null)
				{
					receiver.Invoke(null, error);
				}
				else
				{
					OnLogin(user);
					UpdateAutoLogin(user);
                    PlayerPrefs.SetString(user.userId + "_FBAccessTokenKey", facebookAccessToken);
					receiver.Invoke(user, null);
				}
			});			
		}
		
		public static void GetFacebookUsersById(IList<string> facebookIds, int language, RequestReceiver<RuzzleUserList> receiver)
		{						
			QueueExecutor.QueueRequest (new RequestRuzzleFacebookUsersById () 
            {
				facebookIds = new List<string>(facebookIds), 
				gameLanguage = language
			}, 
			delegate(RuzzleUserList userList, DavinciConnector.Error error) 
			{
				if (error != null)
				{
					receiver.Invoke(null, error);
				}
				else
				{					
					receiver.Invoke(userList, null);
				}
			});
		}		

		public static void GetFacebookUsersById(IList<string> facebookIds, RequestReceiver<RuzzleUserList> receiver)
		{						
			GetFacebookUsersById (facebookIds, -1, receiver);
		}

		/// <summary>
		/// Salted SHA-1 of the Facebook id with a fixed salt, so the same id always gives the same
		/// password.
		/// </summary>
		static string CreateFacebookHashedPass(string facebookUserId)
		{
			byte[] salt = System.Text.Encoding.UTF8.GetBytes("FACEBOOK_SALT_PLACEHOLDER");
			return DavinciConnector.Encryption.sha1WithSalt (facebookUserId, salt);
		}

		/// <summary>
		/// Reads Player.userId directly, so a player must be set first.
		/// </summary>
		public static void RegisterPushId (string pushId, RequestReceiver<SessionUser> receiver)
		{
			QueueExecutor.QueueRequest (new RequestRegisterPushId () 
            { 
				user = new SessionUser() 
				{ 
					deviceToken = pushId, 
					userId = Player.userId 
				}
			}, 
			delegate(SessionUser response, DavinciConnector.Error error) {
				if (error != null)
				{
					receiver.Invoke(null, error);
				}
				else
				{
					receiver.Invoke(response, null);
				}
			});
		}
		
		/// <summary>
		/// Without a player the receiver is never called. The blocked ids are sent as strings, and
		/// a null list sends an empty list.
		/// </summary>
		public static void GetBlockedUsers(RequestReceiver<UserList> receiver)
		{
			if (Player == null)
			{
				return;
			}
			List<string> stringList = new List<string>();
			if(Player.blockedUsers != null) 
			{
				foreach (long userId in Player.blockedUsers)
				{
					stringList.Add(userId.ToString());
				}
			}
			QueueExecutor.QueueRequest (new RequestReadUsers () { userIds = stringList }, 
			delegate(UserList response, DavinciConnector.Error error) 
			{
				if (error != null)
				{
					receiver.Invoke(null, error);
				}
				else
				{
					receiver.Invoke(response, null);
				}
			});
		}
		
		/// <summary>
		/// The server returns the updated session user. It goes through OnLogin, so Player's
		/// blocked list is refreshed, and the autologin data is written again.
		/// </summary>
		public static void BlockUser(User user, RequestReceiver<SessionUser> receiver)
		{
			QueueExecutor.QueueRequest (new RequestBlockUser() { user = user }, 
			delegate(SessionUser response, DavinciConnector.Error error) 
			{
				if (error != null)
				{
					receiver.Invoke(null, error);
				}
				else
				{
					OnLogin(response);
					UpdateAutoLogin(response);
					receiver.Invoke(response, null);
				}
			});
		}

		public static void UnblockUser (User user, RequestReceiver<SessionUser> receiver)
		{
			QueueExecutor.QueueRequest (new RequestUnblockUser () { user = user }, 
			delegate(SessionUser response, DavinciConnector.Error error) 
			{
				if (error != null)
				{
					receiver.Invoke(null, error);
				}
				else
				{
					OnLogin(response);
					UpdateAutoLogin(response);
					receiver.Invoke(response, null);
				}
			});
		}

		/// <summary>
		/// Caches the caller's user before the request and again after success. On success Player
		/// becomes the response, but the receiver gets the user that was passed in.
		/// </summary>
		public static void UpdateUser (SessionUser user, RequestReceiver<SessionUser> receiver)
		{
			Cache.DoCache((RuzzleSessionUser)user);
			QueueExecutor.QueueRequest (new RequestUpdateUser {user = user}, 
				delegate(SessionUser response, DavinciConnector.Error error)
				{
					if (error != null)
					{
						receiver.Invoke(null, error);
					}
					else
					{
						OnLogin(response);
						UpdateAutoLogin(response);
						receiver.Invoke(user, null);
						Cache.DoCache((RuzzleSessionUser)user);
					}
				}
			);
		}
		
		/// <summary>
		/// Uses the same caching and callback order as UpdateUser, with the username update
		/// request.
		/// </summary>
		public static void UpdateUsername (SessionUser user, RequestReceiver<SessionUser> receiver)
		{
			Cache.DoCache((RuzzleSessionUser)user);
			QueueExecutor.QueueRequest (new RequestUpdateUsername {user = user}, 
				delegate(SessionUser response, DavinciConnector.Error error)
				{
					if (error != null)
					{
						receiver.Invoke(null, error);
					}
					else
					{
						OnLogin(response);
						UpdateAutoLogin(response);
						receiver.Invoke(user, null);
						Cache.DoCache((RuzzleSessionUser)user);
					}
				}
			);
		}
		
		/// <summary>
		/// Sent without a player or session, and nothing local is changed.
		/// </summary>
		public static void RequestResetPassword(string email, RequestReceiver<SessionUser> receiver)
		{
			SessionUser user = new SessionUser { email = email };
			QueueExecutor.QueueRequest (new RequestResetPassword { user = user }, 
				delegate(SessionUser response, DavinciConnector.Error error)
				{
					if (error != null)
					{
						receiver.Invoke(null, error);
					}
					else
					{
						receiver.Invoke(response, error);
					}
				}
			);
		}

		/// <summary>
		/// Returns the cached list at once, which may be null, and refreshes it in the background.
		/// The receiver later gets the fresh list, which is also cached.
		/// </summary>
		public static RuzzleUserList GetMyRuzzleFriends(int language, DavinciConnector.RequestReceiver<RuzzleUserList> receiver)
		{
			RuzzleUserList cached = GetMyRuzzleFriendsFromCache(language);
			QueueExecutor.QueueRequest (new RequestFriendList () 
            { 
                gameLanguage = language 
            }, 
			delegate(RuzzleUserList userList, DavinciConnector.Error error) 
			{ 
				if (error != null)
				{
					receiver.Invoke(null, error);
				}
				else
				{
					Cache.DoCache(userList);
					receiver.Invoke(userList, null);
				}
			});
			return cached;
		}

		public static RuzzleUserList GetMyRuzzleFriendsFromCache(int language)
		{
			return Cache.GetCacheEntry<RuzzleUserList>(language);
		}

		/// <summary>
		/// Only sends the request. No local friend list or cache is updated here or in
		/// RemoveFriend.
		/// </summary>
		public static void AddFriend (long userId, RequestReceiver<RuzzleUser> receiver)
		{
			QueueExecutor.QueueRequest (new RequestAddFriend () 
            {
				user = new RuzzleUser () 
				{ 
					userId = userId, 
				}  
			}, 
			delegate(RuzzleUser user, DavinciConnector.Error error) 
			{
				if (error != null)
				{
					receiver.Invoke(null, error);
				}
				else
				{
					receiver.Invoke(user, null);
				}
			});
		}
		
		
		
		public static void RemoveFriend (long userId, RequestReceiver<RuzzleUser> receiver)
		{
			QueueExecutor.QueueRequest (new RequestRemoveFriend () 
            {
				user = new RuzzleUser () 
				{ 
					userId = userId, 
				}  
			}, 
			delegate(RuzzleUser user, DavinciConnector.Error error) 
			{
				if (error != null)
				{
					receiver.Invoke(null, error);
				}
				else
				{
					receiver.Invoke(user, null);
				}
			});
		}

		public static void FindFriend (string username, RequestReceiver<RuzzleUser> receiver)
		{
			QueueExecutor.QueueRequest (new RequestFindFriend ()
            { 
				user = new RuzzleUser() 
				{ 
					username = username
				} 
			}, 
			delegate(RuzzleUser user, DavinciConnector.Error error) 
			{
				if (error != null)
				{
					receiver.Invoke(null, error);
				}
				else
				{
					receiver.Invoke(user, null);
				}
			});
		}
	}
}

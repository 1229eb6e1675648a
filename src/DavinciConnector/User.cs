using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text.RegularExpressions;

namespace DavinciConnector
{
	/// <summary>
	/// User profile that is cached by userId and used as the base of SessionUser.
	/// </summary>
	public class User : CachedResponse
	{
		public long userId    { get; set; }
		public string username    { get; set; }
		public string usernameStripped
		{
			get {
				// Removes CR, LF and CRLF, so "ab\r\ncd" becomes "abcd", and a null username stays
				// null. Without JsonIgnore, this property is also written when the user is
				// serialized.
				return username == null ? username : Regex.Replace(username, @"\r\n?|\n", string.Empty);
			}
		}
		public int avatarId  { get; set; }
		public string facebookId  { get; set; }
		public bool useFacebookImage { get; set; }

		public User () {}

		[JsonIgnore]
		public override object CacheIdentifier {
			get {
				// userId is boxed, so User 42 is cached as cache_User_42, while SessionUser 42
				// goes under cache_SessionUser_42 because the key uses the runtime type.
				return userId;
			}
		}
	}


	/// <summary>
	/// Adds login, device, Facebook and account data to User; the lists below go through
	/// single-or-array converters.
	/// </summary>
	public class SessionUser : User
	{
		public string password { get; set; }
		public string email { get; set; }
		public string session { get; set; }
		public string deviceId { get; set; }
		public string facebookAccessToken { get; set; }
		public string facebookTokenForBusiness { get; set; }
		public string facebookName { get; set; }
		public string sex { get; set; }
		public string locale { get; set; }
		public string deviceToken { get; set; }
		public bool payer { get; set; }

		[JsonConverter(typeof(SingleOrArrayConverter<FacebookIdsForBusiness>))]
		public List<FacebookIdsForBusiness> facebookIdsForBusiness { get; set; }

		[JsonConverter(typeof(SingleOrArrayConverter<int>))]
		public List<int> applications { get; set; }

		[JsonConverter(typeof(SingleOrArrayConverter<ABTest>))]
		public List<ABTest> abTests { get; set; }

		[JsonConverter(typeof(SingleOrArrayConverter<Item>))]
		public List<Item> inventory { get; set; }
	}

	public class FacebookIdsForBusiness
	{
		public string appId;
		public string appScopedUserId;
	}

	public class ABTest
	{
		public ABTest () {}

		public string data { get; set; }
		public string group { get; set; }
		public string name { get; set; }
	}

	public class Item
	{
		public Item () {}

		public string name { get; set; }
		public int count { get; set; }
	}

	/// <summary>
	/// Reply listing users, parsed through the converter declared below.
	/// </summary>
	public class UserList : Response
	{
		[JsonConverter(typeof(UserSingleOrArrayConverter))]
		public List<User> user { get; set; }
	}

	/// <summary>
	/// Closed converter type named by UserList.user.
	/// </summary>
	public class UserSingleOrArrayConverter : SingleOrArrayConverter<User> {}
}

// Stand-in for the phone: the Android activity behind com.unity3d.player.UnityPlayer.currentActivity, a
// plain device answering every Java method the game's Android plugin manager calls (public instance methods
// named as in Java). It reports its facts, answers as a clean device of the Korean carrier build (not RNTS)
// with an expansion file only when the host says the app ships one, and answers its native dialogs as a player who agrees, with the account the host
// sets. What the native side sends back goes by message to the object named "MELDATOPlugin" on a later
// frame, as UnitySendMessage does. The public statics are the host's settings and the record of what the
// phone was asked (stand-in only).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Phone
{
	// A social network account signed in on the phone.
	public class SocialAccount
	{
		public string Id;
		public string Name;
		public string[] FriendIds = new string[0];
	}

	public sealed class Device
	{
		const string PLUGIN_OBJECT = "MELDATOPlugin";
		// The carrier code of KT, the carrier this build is made for (the editor manager in src answers 1 too).
		const int CARRIER_CODE = 1;

		// --- Host settings ---
		// The Torlatra e-mail account typed into the native login/signup dialogs; no e-mail or password: the
		// player cancels the dialog. Signup also needs a name.
		public static string AccountEmail;
		public static string AccountPassword;
		public static string AccountName;
		// The social network account signed in on the phone (null: the player cancels the sign-in).
		public static SocialAccount Social;
		public static string PhoneNumber;
		public static string Model;
		public static string PackageName;
		public static string VersionName;
		public static int VersionCode;
		public static bool KakaoInstalled;
		// TnK: ads on offer (0: none available), points earned (withdrawn all at once), and the points of
		// the offer the player completes on the ad list.
		public static int TnKAdCount;
		public static int TnKPoints;
		public static int TnKOfferPoints;
		// Tapjoy points held by the player's Tapjoy account.
		public static int TapjoyPoints;
		// The app store; its Buy answers every purchase (unpaid unless a test puts another store here).
		public static Store Store;

		// Whether the app ships an expansion file at all, downloaded yet or not.
		public static bool AppHasExpansionFile;

		// Whether the main expansion file (OBB) lies in the expansion folder; setting it places or removes one.
		public static bool ExpansionFilePresent
		{
			get { return File.Exists(MainOBBPath); }
			set
			{
				if (value)
				{
					File.WriteAllBytes(MainOBBPath, new byte[0]);
				}
				else
				{
					File.Delete(MainOBBPath);
				}
			}
		}

		// --- What the phone was asked and shows ---
		// Every call made to the phone, as "name(arg, arg)"; SDK calls as "Class.name(arg)".
		public static readonly List<string> Calls = new List<string>();
		public static bool ProgressShown { get; private set; }

		internal static readonly Device Activity = new Device();
		static readonly Queue<KeyValuePair<int, Action>> s_queue = new Queue<KeyValuePair<int, Action>>();
		static PhonePump s_pump;

		static Device()
		{
			Reset();
		}

		Device()
		{
		}

		// Puts every setting back to the plain device's and forgets the calls and pending answers.
		public static void Reset()
		{
			AccountEmail = null;
			AccountPassword = null;
			AccountName = null;
			Social = null;
			PhoneNumber = "01012345678";
			Model = "SHW-M250K";
			PackageName = "com.example.game";
			VersionName = "1.00.00";
			VersionCode = 1;
			KakaoInstalled = true;
			AppHasExpansionFile = false;
			TnKAdCount = 3;
			TnKPoints = 0;
			TnKOfferPoints = 0;
			TapjoyPoints = 0;
			Store = new Store();
			Calls.Clear();
			ProgressShown = false;
			s_queue.Clear();
			TapjoyPlugin.ResetState();
		}

		// Sends a message from the native side to the game's plugin object, delivered on the next frame.
		public static void Send(string method, string arg = null)
		{
			Later(delegate
			{
				GameObject plugin = GameObject.Find(PLUGIN_OBJECT);
				if (null == plugin)
				{
					Debug.Log("UnitySendMessage: object " + PLUGIN_OBJECT + " not found (" + method + ")");
				}
				else if (null == arg)
				{
					plugin.SendMessage(method);
				}
				else
				{
					plugin.SendMessage(method, arg);
				}
			});
		}

		internal static void Record(string method, params object[] args)
		{
			Calls.Add(method + "(" + string.Join(", ", args) + ")");
		}

		// Runs the action on the next frame, from the phone's hidden pump object.
		internal static void Later(Action action)
		{
			if (null == s_pump)
			{
				// A pump destroyed by an engine reset leaves answers meant for the old game behind.
				if (!ReferenceEquals(s_pump, null))
				{
					s_queue.Clear();
				}
				GameObject pump = new GameObject("- PHONE -");
				s_pump = pump.AddComponent<PhonePump>();
				UnityEngine.Object.DontDestroyOnLoad(pump);
			}
			s_queue.Enqueue(new KeyValuePair<int, Action>(Time.frameCount + 1, action));
		}

		internal static void Deliver()
		{
			while (s_queue.Count > 0 && s_queue.Peek().Key <= Time.frameCount)
			{
				s_queue.Dequeue().Value();
			}
		}

		// Another app takes the screen (browser, messenger, offer wall, download service) and the player
		// comes back: the game gets OnApplicationPause(true), then OnApplicationPause(false).
		internal static void LeaveApp()
		{
			Later(delegate
			{
				Engine.ApplicationPause(true);
				Engine.ApplicationPause(false);
			});
		}

		internal static string ExpansionFolder
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "Android", "obb", PackageName);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		internal static string MainOBBName
		{
			get { return "main." + VersionCode + "." + PackageName + ".obb"; }
		}

		static string MainOBBPath
		{
			get { return Path.Combine(ExpansionFolder, MainOBBName); }
		}

		// --- Java methods of the activity ---

		// A UUID made on first use and kept on the phone's storage.
		public string getUUID()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			string path = Path.Combine(Application.persistentDataPath, "device_uuid");
			if (!File.Exists(path))
			{
				File.WriteAllText(path, Guid.NewGuid().ToString());
			}
			return File.ReadAllText(path).Trim();
		}

		public string getDevicePhoneNumber()
		{
			return PhoneNumber;
		}

		public string getDeviceModel()
		{
			return Model;
		}

		public string getVersion()
		{
			return VersionName;
		}

		public string getPackageName()
		{
			return PackageName;
		}

		public string getStoreTypeString()
		{
			return Store.Type;
		}

		public bool isRNTSVersion()
		{
			return false;
		}

		// No abusive apps are installed.
		public bool isValidApplication()
		{
			return true;
		}

		public bool availableExtensionFile()
		{
			return AppHasExpansionFile;
		}

		public void showProgressDialog()
		{
			ProgressShown = true;
		}

		public void hideProgressDialog()
		{
			ProgressShown = false;
		}

		// --- store ---
		public void initProducts(string productIds)
		{
			Store.Products.Clear();
			Store.Products.AddRange(productIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
			Send("OnCompletedInitProducts");
		}

		// The store's price text of a registered product; null when the store has none.
		public string queryProductPrice(string productId)
		{
			string price;
			if (Store.Products.Contains(productId) && Store.Prices.TryGetValue(productId, out price))
			{
				return price;
			}
			return null;
		}

		public bool buyProduct(string goodsId, string productId, int price)
		{
			Store.Buy(goodsId, productId, price);
			return true;
		}

		public void iapProcessCompleted(string productId)
		{
		}

		// --- login and social ---
		public void openWebBrowser(string url)
		{
			Debug.Log("open browser: " + url);
			LeaveApp();
		}

		public void openLoginDialog()
		{
			if (string.IsNullOrEmpty(AccountEmail) || string.IsNullOrEmpty(AccountPassword))
			{
				Send("OnLoginCancelled");
				return;
			}
			Send("SetUserEmail", AccountEmail);
			Send("SetUserPassword", AccountPassword);
			Send("Login", JsonConvert.SerializeObject(new { email = AccountEmail, password = AccountPassword }));
		}

		public void openSignupDialog()
		{
			if (string.IsNullOrEmpty(AccountEmail) || string.IsNullOrEmpty(AccountPassword) || string.IsNullOrEmpty(AccountName))
			{
				Send("OnLoginCancelled");
				return;
			}
			Send("SetUserEmail", AccountEmail);
			Send("SetUserPassword", AccountPassword);
			Send("SetUserName", AccountName);
			Send("Signup", JsonConvert.SerializeObject(new { email = AccountEmail, password = AccountPassword, name = AccountName }));
		}

		public void loginFailed(string message)
		{
			Debug.Log("login failed: " + message);
		}

		public void signupFailed(string message)
		{
			Debug.Log("signup failed: " + message);
		}

		public void authenticateWithSocial()
		{
			if (null != Social && !string.IsNullOrEmpty(Social.Id))
			{
				Send("OnAuthenticateWithSocialSuccess", JsonConvert.SerializeObject(new { social_id = Social.Id, social_name = Social.Name }));
			}
			else
			{
				Send("OnAuthenticateWithSocialFailed");
			}
		}

		// The friends' ids of the signed-in social account, comma-separated.
		public void retrieveSocialFriends()
		{
			Send("OnRetrieveCompletedSocialFriends", null == Social ? "" : string.Join(",", Social.FriendIds));
		}

		// --- KTH carrier ---
		public int kthGetCarrierCode()
		{
			return CARRIER_CODE;
		}

		// The player agrees to the policy and to SMS.
		public void kthShowPolicyDialog()
		{
			Send("onKTHPolicyAgree", "Y");
		}

		// --- KakaoTalk ---
		public bool isAvailableKakao()
		{
			return KakaoInstalled;
		}

		// Opens the messenger's share screen; the player shares and comes back.
		public bool recommendToKakaoFriends()
		{
			if (!KakaoInstalled)
			{
				return false;
			}
			LeaveApp();
			return true;
		}

		// --- TnK ads ---
		public void queryAvailableTnkAd()
		{
			Send("OnQueryResultTnKAdAvailable", TnKAdCount > 0 ? "1" : "0");
		}

		public void queryTnkAdvertiseCount()
		{
			Send("OnQueryResultTnKAdAvailableCount", TnKAdCount.ToString(CultureInfo.InvariantCulture));
		}

		public void showTnKFeaturedAd()
		{
			Debug.Log("featured ad shown");
		}

		// Opens the offer wall; the player completes an offer worth TnKOfferPoints and comes back.
		public bool showTnkAdList()
		{
			Debug.Log("ad list: an offer of " + TnKOfferPoints + " points completed");
			TnKPoints += TnKOfferPoints;
			LeaveApp();
			return true;
		}

		public void requestWithdrawTnKPoints()
		{
			int points = TnKPoints;
			TnKPoints = 0;
			Send("OnWithdrawTnKPoints", points.ToString(CultureInfo.InvariantCulture));
		}
	}
}

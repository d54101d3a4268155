/*
 * Wraps a game backend behind one persistent Unity singleton. Callers pass success and failure
 * delegates to a Request or Update method. The method stores them in a pair of fields for that
 * operation, creates a request component through CreateInstance, and routes that component's
 * callbacks to a private On...Success or On...Failed method. Success paths copy server results
 * such as identity, coin, buck and items into the local user before calling the stored delegate.
 * Authentication runs first through Initialize or UpdateAccountType, and RequestPlayerInfo must
 * succeed before any call whose success path writes into m_user. Base64 helpers at the end convert
 * strings to and from UTF-8 Base64.
 */
using UnityEngine;
using JsonFx.Json;
using System;
using System.Collections;
using UnityThreading;
using System.Text;
using System.Collections.Generic;

public class Torlatra : MonoBehaviour {
	public const string RESULT_OK = "WU_SUCCESSFUL";
	
	/// <summary>
	/// A holder for two strings: a result code and its cause.
	/// </summary>
	public class Result
	{
		public string WU_RESULT;
		public string WU_CAUSE;
	}
		
	/// <summary>
	/// Values count up from 0, so _COUNT equals 3, the number of social account kinds listed before
	/// it, and _UNKNOWN is 4.
	/// </summary>
	public enum ACCOUNT_TYPE
	{
		FACEBOOK,
		TWITTER,
		GAMECENTER,
		_COUNT,
		_UNKNOWN,
	};
	/// <summary>
	/// Ordinals differ from ACCOUNT_TYPE. Here FACEBOOK is 1 because TORLATRA comes first, while
	/// ACCOUNT_TYPE.FACEBOOK is 0, so converting between the two enums by integer cast would not
	/// match names that look the same.
	/// </summary>
	public enum AuthType {
		TORLATRA,
		FACEBOOK,
		TWITTER,
		GAMECENTER,
		GUEST,
		_UNKNOWN,
	};
	/// <summary>
	/// Static, so every instance shares one value; within this class only the AccountType property
	/// reads or writes it.
	/// </summary>
	private static ACCOUNT_TYPE s_accountType;
	public static ACCOUNT_TYPE AccountType {
		get {
			return s_accountType;
		}
		set {
			s_accountType = value;	
		}
	}
	
	/// <summary>
	/// The current authentication kind. It starts as _UNKNOWN and Initialize forces it back to
	/// _UNKNOWN when offline. It takes the value of m_updateTargetAuthType only when an
	/// authentication succeeds with a success handler registered.
	/// </summary>
	private AuthType m_authType = AuthType._UNKNOWN;
	/// <summary>
	/// The kind that the pending authentication or account update is aiming for.
	/// OnAuthenticationSuccess copies it into m_authType and reports it, so an update from GUEST to
	/// FACEBOOK only takes effect after the server accepts it.
	/// </summary>
	private AuthType m_updateTargetAuthType = AuthType._UNKNOWN;
	
	//------------------------------------------------------
	// Variables for Session
	//------------------------------------------------------
	private Hashtable m_session = new Hashtable();
	/// <summary>
	/// Returns the live table itself, not a copy, so callers can change COOKIE or add other keys
	/// directly.
	/// </summary>
	public Hashtable Session {
		get {
			return m_session;
		}
	}
	//------------------------------------------------------
	// MUST BE CHECK SESSION
	//------------------------------------------------------
	public bool IsValieSession {
		get {
			// Only the COOKIE entry is checked; other keys in the table do not count.
			return null != m_session ["COOKIE"];
        }
    }
	
	public void ClearSession(){
		m_session ["COOKIE"] = null;
	}
	/// <summary>
	/// Passing null has the same effect as ClearSession.
	/// </summary>
	public void SetSession(string session){
		m_session ["COOKIE"] = session;
	}
	//------------------------------------------------------
	// Variables for Authentications
	//------------------------------------------------------
	private static Torlatra s_instance;
	/// <summary>
	/// Every operation keeps one success and one failure delegate in fields like these, overwritten
	/// on each call. If the same operation is requested again before the first answer arrives, both
	/// answers go to the newer delegates.
	/// </summary>
	private System.Action<AuthType> m_authenticationSuccessHandler;
	private System.Action<AuthType, string> m_authenticationFailedHandler;
	private string m_pid;
	/// <summary>
	/// Filled only by OnAuthenticationSuccess; it reads null before the first successful
	/// authentication.
	/// </summary>
	public string PID{
		get {
			return m_pid;
		}
	}
	private string m_name;
	public string NAME {
		get {
			return m_name;
		}
	}
	/// <summary>
	/// Copied from the authenticating request on success; it stays 0 until then.
	/// </summary>
	private int m_token;
	public int TOKEN {
		get {
			return m_token;
		}
	}
	/// <summary>
	/// Setting this changes the kind directly without authenticating. RequestFindFriendFromSocial
	/// reads it to choose which social lookup to run.
	/// </summary>
	public AuthType AuthorizationType {
		get {
			return m_authType;
		}
		set {
			m_authType = value;
		}
	}

	//------------------------------------------------------
	// Variables for User Info
	//------------------------------------------------------
	private TorlatraLocalUser m_user;
	/// <summary>
	/// Null until RequestPlayerInfo succeeds. The success paths of event confirm, buy, add item,
	/// in-app apply, add money, consume buck and item, synthesis, upgrade, unlimited, achievement
	/// reward, pay and recommend all write into it.
	/// </summary>
	public TorlatraLocalUser User
	{
		set
		{
			m_user = value;
		}
		get
		{
			return m_user;
		}
	}

	// GameCommunityEvent
	private WUEvent[] m_events;
	/// <summary>
	/// Set only through this setter; the event list request passes its array to the caller without
	/// storing it here.
	/// </summary>
	public WUEvent[] Events
	{
		set
		{
			m_events = value;
		}
		get
		{
			return m_events;
		}
	}
	/// <summary>
	/// False for both a null and an empty array; for example, Length 0 gives false and Length 2
	/// gives true.
	/// </summary>
	public bool HasEvent
	{
		get
		{
			return null != m_events && 0 < m_events.Length;
		}
	}
	/// <summary>
	/// Set from the event list response, and only when an event list success handler was
	/// registered.
	/// </summary>
	private int m_visitCount;
	public int VisitCount
	{
		get{
			return m_visitCount;
		}
	}
	/// <summary>
	/// Stored alongside VisitCount from the same response and under the same condition.
	/// </summary>
	private int m_visitReward;
	public int VisitReward
	{
		get{
			return m_visitReward;
		}
	}

	private bool m_validSession = false;
	/// <summary>
	/// Becomes true when player info arrives; nothing in this class sets it back to false.
	/// </summary>
	public bool IsValidSession
	{
		get
		{
			return m_validSession;
		}
	}


	//------------------------------------------------------
	// Variables for Player Info
	//------------------------------------------------------
    private System.Action m_playerInfoSuccessHandler;
    private System.Action<string> m_playerInfoFailedHandler;

    //------------------------------------------------------
    // Variables for Partner Info
    //------------------------------------------------------
    private System.Action m_partnerInfoSuccessHandler;
    private System.Action<string> m_partnerInfoFailedHandler;
	
	//------------------------------------------------------
	// Variables for Event List
	//------------------------------------------------------
	private System.Action<WUEvent[]> m_eventListSuccessHandler;
	private System.Action<string> m_eventListFailedHandler;

	//------------------------------------------------------
	// Variables for Event Confirm
	//------------------------------------------------------
	private System.Action<string, string, string> m_eventConfirmSuccessHandler;
	private System.Action<string> m_eventConfirmFailedHandler;
	
	//------------------------------------------------------
	// Variables for GoodsList
	//------------------------------------------------------
	private System.Action<WUGoods[]> m_goodsListSuccessHandler;
	private System.Action<string> m_goodsListFailedHandler;
	
	//------------------------------------------------------
	// Variables for ItemBuy
	//------------------------------------------------------
	private System.Action<WUBuyItemRequest.Result> m_buySuccessHandler;
	private System.Action<string> m_buyFailedHandler;

	//------------------------------------------------------
	// Variables for ItemAdd
	//------------------------------------------------------
	private System.Action m_addItemSuccessHandler;
	private System.Action<string> m_addItemFailedHandler;

	//------------------------------------------------------
	// Variables for Request ApplyInApp
	//------------------------------------------------------
	private System.Action m_applyInAppSuccessHandler;
	private System.Action<string> m_applyInAppFailedHandler;

	//------------------------------------------------------
	// Variables for Request AddMoney
	//------------------------------------------------------
	private System.Action m_addMoneySuccessHandler;
	private System.Action<string> m_addMoneyFailedHandler;

	//------------------------------------------------------
	// Variables for Request ConsumeBuck
	//------------------------------------------------------
	private System.Action<int> m_consumeBuckSuccessHandler;
	private System.Action<string> m_consumeBuckFailedHandler;

	//------------------------------------------------------
	// Variables for Request ConsumeItem
	//------------------------------------------------------
	private System.Action m_consumeItemSuccessHandler;
	private System.Action<string> m_consumeItemFailedHandler;

	//------------------------------------------------------
	// Variables for Request ItemSynthesis
	//------------------------------------------------------
	private System.Action<bool> m_itemSynthesisSuccessHandler;
	private System.Action<string> m_itemSynthesisFailedHandler;

	//------------------------------------------------------
	// Variables for Request ItemUpgrade
	//------------------------------------------------------
	private System.Action<bool, string, int> m_itemUpgradeSuccessHandler;
	private System.Action<string> m_itemUpgradeFailedHandler;

	//------------------------------------------------------
	// Variables for Request ItemUnlimited
	//------------------------------------------------------
	private System.Action m_itemUnlimitedSuccessHandler;
	private System.Action<string> m_itemUnlimitedFailedHandler;

	//------------------------------------------------------
	// Variables for Request AchievementReward
	//------------------------------------------------------
	private System.Action m_achievementRewardSuccessHandler;
	private System.Action<string> m_achievementRewardFailedHandler;

	//------------------------------------------------------
	// Variables for Request Pay
	//------------------------------------------------------
	private System.Action m_paySuccessHandler;
	private System.Action<string> m_payFailedHandler;

	//------------------------------------------------------
	// Variables for Request Recommend
	//------------------------------------------------------
	private System.Action<DateTime> m_recommendSuccessHandler;
	private System.Action<string> m_recommendFailedHandler;
	
	//------------------------------------------------------
	// Variables for Manual Add Friend
	//------------------------------------------------------
	private	System.Action m_manualAddFriendSuccessHandler;
	private	System.Action<string> m_manualAddFriendFailedHandler;
	
	//------------------------------------------------------
	// Variables for Friends
	//------------------------------------------------------
	private List<TorlatraFriend> m_friends = new List<TorlatraFriend>();
	/// <summary>
	/// Returns the live list. RequestFriendList clears it and OnReceivedFriendsList refills it, so
	/// a held reference sees those changes.
	/// </summary>
	public List<TorlatraFriend> Friends {
		get {
			return m_friends;
		}
	}
	private	System.Action m_friendSuccessHandler;
	private	System.Action<string> m_friendFailedHandler;
	
	//------------------------------------------------------
	// Variables for Find Friend From Social
	//------------------------------------------------------
	
	private	System.Action m_findFriendFromSocialSuccessHandler;
	private	System.Action<string> m_findFriendFromSocialFailedHandler;

    //------------------------------------------------------
    // Variables for SimplePlayerInfo
    //------------------------------------------------------
    private System.Action<TorlatraUser> m_simplePlayerInfoSuccessHandler;
    private System.Action<string> m_simplePlayerInfoFailedHandler;

    //------------------------------------------------------
    // Variables for Reset Player
    //------------------------------------------------------
    private System.Action m_resetSuccessHandler;
    private System.Action<string> m_resetFailedHandler;

    //--- Monobehaviors -----------------------------------
    private void Awake() {
		s_instance = this;
		
		DontDestroyOnLoad(this);
	}
	//------------------------------------------------------

	//------------------------------------------------------
	public static Torlatra Instance {
		get {
			return s_instance;
		}
	}
	
	//------------------------------------------------------
	public AuthType Initialize(AuthType authType, System.Action<AuthType> successHandler, System.Action<AuthType, string> failedHandler) {
		m_authType = authType;
		if (false == IsNetworkReachable()) {
			m_authType = AuthType._UNKNOWN;
		}
		m_authenticationSuccessHandler = successHandler;
		m_authenticationFailedHandler = failedHandler;
		// Returns the kind after any offline downgrade, which is what callers see as the attempted
		// authentication.
		return Authentication();
	}
	
	//------------------------------------------------------	
	public void UpdateAccountType(AuthType authType, System.Action<AuthType> successHandler, System.Action<AuthType, string> failedHandler) {
		m_authenticationSuccessHandler = successHandler;
		m_authenticationFailedHandler = failedHandler;
		UpdateAccount(authType);
	}
	
	//------------------------------------------------------	
	private AuthType Authentication() {
		// Aiming the target at the current kind means the success path leaves m_authType unchanged
		// and reports that same kind back.
		m_updateTargetAuthType = m_authType;
		WUAuthentication authMethod = GetAuthenticationMethod(m_authType);
		// Null covers both an offline device and a kind with no method, such as _UNKNOWN; both
		// report failure with an empty message.
		if (null == authMethod) {
			OnAuthenticationFailed(string.Empty);
			return m_authType;
		}
        // Both outcomes are funnelled into the shared handlers, so authentication and account
        // update follow the same success and failure path.
        authMethod.Request(
            (requestInfo) => { OnAuthenticationSuccess(requestInfo); },
            (error) => { OnAuthenticationFailed(error); }
        );
		return m_authType;
	}
	//------------------------------------------------------	
	private void UpdateAccount(AuthType authType) {
		// GUEST and _UNKNOWN have no update method, so they fail at once with an empty message, as
		// does any kind while offline.
		m_updateTargetAuthType = authType;
		WUAuthentication authMethod = GetUpdateAccountMethod(authType);
		if (null == authMethod) {
			OnAuthenticationFailed(string.Empty);
			return;
		}
		authMethod.Request(
            (requestInfo) => { OnAuthenticationSuccess(requestInfo); },
            (error) => { OnAuthenticationFailed(error); }
        );
	}

	//------------------------------------------------------	
	private void OnAuthenticationSuccess(TorlatraRequest requestInfo)
	{
		// Only authentication requests carry PID, NAME and TOKEN. Any other request type is logged
		// as an error and no handler runs.
		if (requestInfo is WUAuthentication)
		{
            m_pid = (requestInfo as WUAuthentication).PID;
            m_name = (requestInfo as WUAuthentication).NAME;
            m_token = (requestInfo as WUAuthentication).TOKEN;
			
			// The switch to the target kind happens inside this check. Without a success handler,
			// PID, NAME and TOKEN still update but AuthorizationType keeps its old value.
			if (null != m_authenticationSuccessHandler) {
				m_authType = m_updateTargetAuthType;
				m_authenticationSuccessHandler(m_updateTargetAuthType);
			}
		}
		else
		{
			Debug.LogError("INVALID CLASS");
		}
	}

	//------------------------------------------------------	
	private void OnAuthenticationFailed(string error) {
		// Reports m_authType, which during an account update is still the previous kind, not the
		// target.
		if (null != m_authenticationFailedHandler) {
			m_authenticationFailedHandler (m_authType, error);
		}
	}
	
	//------------------------------------------------------	
    public bool RequestPlayerInfo(System.Action successHandler, System.Action<string> failedHandler)
    {
		// Shows the plugin progress indicator before the request; both callbacks below hide it
		// again.
		MELDATOPluginManager.ShowProgress ();
		
        m_playerInfoSuccessHandler = successHandler;
        m_playerInfoFailedHandler = failedHandler;

        // Always returns true and makes no reachability check of its own; the outcome arrives only
        // through the handlers.
        WURequestPlayerInfo request = Torlatra.CreateInstance<WURequestPlayerInfo>();
        request.Request(
            (requestInfo) => { OnPlayerInfoReceiveSuccess(requestInfo); },
            (error) => { OnPlayerInfoReceiveFailed(error); }
        );

        return true;
    }

	//------------------------------------------------------	
	private void OnPlayerInfoReceiveSuccess(TorlatraRequest requestInfo)
	{
		MELDATOPluginManager.HideProgress ();
		
		// A request of another type skips everything below, so no handler runs, although the
		// progress indicator is already hidden.
		if (requestInfo is WURequestPlayerInfo)
		{
			WURequestPlayerInfo typedInfo = requestInfo as WURequestPlayerInfo;
			
			// The user object comes from the response itself and replaces any earlier one.
			m_user = typedInfo.UserInfo;
			
			// Initialzie runs before the valid flag is set and before the caller is told, so the
			// success handler sees a prepared user.
			m_user.Initialzie (); 

			m_validSession = true;
			
			if (null != m_playerInfoSuccessHandler) {
				m_playerInfoSuccessHandler();
			}
		}
	}
	
	//------------------------------------------------------
	private void OnPlayerInfoReceiveFailed(string error) {
		MELDATOPluginManager.HideProgress ();
		
		if (null != m_playerInfoFailedHandler) {			
			m_playerInfoFailedHandler(error);
		}
	}

    //------------------------------------------------------	
    public bool RequestPartnerInfo(System.Action successHandler, System.Action<string> failedHandler)
    {
        failedHandler(string.Empty);

        return true;
    }

    //------------------------------------------------------	
    private void OnPartnerInfoReceiveSuccess(TorlatraRequest requestInfo)
    {
		MELDATOPluginManager.HideProgress ();
		
        if (requestInfo is WURequestPlayerInfo)
        {
            WURequestPartnerInfo typedInfo = requestInfo as WURequestPartnerInfo;

            if (null != m_partnerInfoSuccessHandler)
            {
                m_partnerInfoSuccessHandler();
            }
        }
    }

    //------------------------------------------------------
    private void OnPartnerInfoReceiveFailed(string error)
    {
		MELDATOPluginManager.HideProgress ();
		
        if (null != m_partnerInfoFailedHandler)
        {
            m_partnerInfoFailedHandler(error);
        }
    }

	//------------------------------------------------------	
	public bool RequestEventList(System.Action<WUEvent[]> successHandler, System.Action<string> failedHandler) {
		m_eventListSuccessHandler = successHandler;
		m_eventListFailedHandler = failedHandler;
		
		WUEventListRequest request = Torlatra.CreateInstance<WUEventListRequest> ();
		request.Request (
			(requestInfo) => { OnEventListReceiveSuccess(requestInfo); },
			(error) => { OnEventListReceiveFailed(error); }
		);
		
		return true;
	}
	
	//------------------------------------------------------	
	// ASSUME result == "WU_SUCCESSFUL"
	private void OnEventListReceiveSuccess(TorlatraRequest request) {
		// The visit counters and the events array are read only inside this check, so without a
		// handler none of them are stored.
		if (null != m_eventListSuccessHandler) {
			WUEventListRequest typedRequest = (WUEventListRequest)request;
			
			// The server's count and reward are kept for the VisitCount and VisitReward getters
			// before the events go to the caller.
			m_visitCount = typedRequest.EventList.visit_count;
			m_visitReward = typedRequest.EventList.visit_reward;
			
			m_eventListSuccessHandler (typedRequest.EventList.events);
		}
	}
	
	//------------------------------------------------------
	private void OnEventListReceiveFailed(string errorMsg) {
		if (null != m_eventListFailedHandler) {			
			m_eventListFailedHandler(errorMsg);
		}
	}

	//------------------------------------------------------	
	// ASSUME result == "WU_SUCCESSFUL"
	public bool RequestEventConfirm(WUEvent eventInfo, System.Action<string, string, string> successHandler, System.Action<string> failedHandler) {
		// Returns false while offline without touching the stored handlers. eventInfo must be
		// non-null, since its id and execute URL are read directly.
		if (false == IsNetworkReachable ()) {
			return false;
		}
		
		m_eventConfirmSuccessHandler = successHandler;
		m_eventConfirmFailedHandler = failedHandler;
		
		WUEventConfirmRequest request = Torlatra.CreateInstance<WUEventConfirmRequest> ();
		// The server is given both the event id and the execute URL taken from the chosen event.
		request.m_eventId = eventInfo.event_id;
		request.m_eventExeUrl = eventInfo.event_exe_url;
		request.Request (
			(requestInfo) => { OnEventConfirmSuccess(requestInfo); },
			(error) => { OnEventConfirmFailed(error); }
		);
		
		return true;
	}
	
	//------------------------------------------------------	
	// ASSUME result == "WU_SUCCESSFUL"
	private void OnEventConfirmSuccess(TorlatraRequest request) {
		// Balances are written only when a handler is registered, and they require m_user to be
		// set.
		if (null != m_eventConfirmSuccessHandler) {
			WUEventConfirmRequest typedRequest = (WUEventConfirmRequest)request;
			
			// On response, server would return updated money count.
			m_user.archive.coin = typedRequest.result.updated_coin;
			m_user.archive.buck = typedRequest.result.updated_buck;
			
			if (null != m_eventConfirmSuccessHandler) {
				// Passes the title, message and promotion URL from the server's result, in that
				// order.
				m_eventConfirmSuccessHandler (typedRequest.result.result_title, typedRequest.result.result_message, typedRequest.result.promotion_url);
			}
		}
	}
	
	//------------------------------------------------------
	private void OnEventConfirmFailed(string errorMsg) {
		if (null != m_eventConfirmFailedHandler) {			
			m_eventConfirmFailedHandler(errorMsg);
		}
	}

	//------------------------------------------------------	
	// ASSUME result == "WU_SUCCESSFUL"
	public bool RequestGoodsList(string storeType, System.Action<WUGoods[]> successHandler, System.Action<string> failedHandler) {
		// Sends the store type exactly as given and always returns true.
		m_goodsListSuccessHandler = successHandler;
		m_goodsListFailedHandler = failedHandler;
		
		WUGoodsListRequest request = Torlatra.CreateInstance<WUGoodsListRequest> ();
		request.m_storeType = storeType;
		request.Request (
			(requestInfo) => { OnGoodsListReceiveSuccess(requestInfo); },
			(error) => { OnGoodsListReceiveFailed(error); }
		);
		
		return true;
	}
	
	//------------------------------------------------------	
	// ASSUME result == "WU_SUCCESSFUL"
	private void OnGoodsListReceiveSuccess(TorlatraRequest request) {
		if (null != m_goodsListSuccessHandler) {
			WUGoodsListRequest typedRequest = (WUGoodsListRequest)request;			
			// The goods array goes straight to the caller and is not stored anywhere in this
			// class.
			m_goodsListSuccessHandler (typedRequest.GoodsList.goods);
		}
	}
	
	//------------------------------------------------------
	private void OnGoodsListReceiveFailed(string errorMsg) {
		if (null != m_goodsListFailedHandler) {			
			m_goodsListFailedHandler(errorMsg);
		}
	}

	//------------------------------------------------------	
	// ASSUME result == "WU_ITEM_ADD_SUCCESSFUL"
	public bool RequestBuyItem(string goodsId, System.Action<WUBuyItemRequest.Result> successHandler, System.Action<string> failedHandler) {
		// Always returns true, with no reachability check; the only input sent is the goods id.
		m_buySuccessHandler = successHandler;
		m_buyFailedHandler = failedHandler;
		
		WUBuyItemRequest request = Torlatra.CreateInstance<WUBuyItemRequest> ();
		request.m_goodsId = goodsId;
		request.Request (
			(requestInfo) => { OnItemBuySuccess(requestInfo); },
			(error) => { OnItemBuyFailed(error); }
		);
		
		return true;
	}
	
	//------------------------------------------------------	
	// ASSUME result == "WU_SUCCESSFUL"
	private void OnItemBuySuccess(TorlatraRequest request) {
		// Nothing is applied to the local user unless a success handler is registered.
		if (null != m_buySuccessHandler) {
			WUBuyItemRequest typedRequest = (WUBuyItemRequest)request;

			// Coin and buck are replaced with the server's totals, not adjusted by a local price.
			m_user.archive.coin = typedRequest.result.updated_coin;
			m_user.archive.buck = typedRequest.result.updated_buck;
			// Passes the item's id, reference, quantity and grade as the server reported them.
			m_user.UpdateItem(typedRequest.result.item_id, typedRequest.result.item_ref, typedRequest.result.quantity, typedRequest.result.grade);
			
			// The caller receives the whole result object, so it can read the same updated values.
			m_buySuccessHandler (typedRequest.result);
		}
	}
	
	//------------------------------------------------------
	private void OnItemBuyFailed(string errorMsg) {
		if (null != m_buyFailedHandler) {			
			m_buyFailedHandler(errorMsg);
		}
	}
	
	//------------------------------------------------------	
	// ASSUME result == "WU_ITEM_ADD_SUCCESSFUL"
	private void OnItemAddSuccess(TorlatraRequest request) {
		// This callback updates the user even when no success handler is set. A null items array
		// adds nothing and still reports success.
		WUAddItemRequest typedRequest = (WUAddItemRequest)request;

		if (null != typedRequest.result.items) {
			foreach (WUAddItemRequest.NewItem item in typedRequest.result.items) {
                // Each new item is added with its id, reference, quantity and grade.
                m_user.AddItem(item.id, item.reference, item.quantity, item.grade);
			}
		}
		
		if (null != m_addItemSuccessHandler) {
			m_addItemSuccessHandler();
		}
	}
	
	//------------------------------------------------------
	private void OnItemAddFailed(string errorMsg) {
		if (null != m_addItemFailedHandler) {			
			m_addItemFailedHandler(errorMsg);
		}
	}
	
	//------------------------------------------------------	
	// ASSUME result == "WU_ITEM_ADD_SUCCESSFUL"
	public void RequestAddItemList(List<string> itemList, System.Action successHandler, System.Action<string> failedHandler) {

		// No reachability check and no return value, so the caller learns the outcome only from
		// the handlers.
		m_addItemSuccessHandler = successHandler;
		m_addItemFailedHandler = failedHandler;
		
		WUAddItemRequest request = Torlatra.CreateInstance<WUAddItemRequest> ();
		// The request field refers to the caller's list itself, not a copy.
		request.m_itemList = itemList;
		request.Request (
			(requestInfo) => { OnItemAddSuccess(requestInfo); },
			(error) => { OnItemAddFailed(error); }
		);
	}

	
	//------------------------------------------------------	
	// ASSUME result == "WU_SUCCESSFUL"
	private void OnApplyInAppSuccess(TorlatraRequest request) {
		// Shared by all four in-app apply variants. It replaces coin and buck with the server's
		// totals and saves the user locally before notifying the caller.
		WURequestApplyInApp typedRequest = (WURequestApplyInApp)request;
		
		m_user.archive.coin = typedRequest.result.updated_coin;
		m_user.archive.buck = typedRequest.result.updated_buck;
		// Saves through Instance, which is this object when it is the registered singleton.
		Instance.User.SaveToLocal ();
		
		if (null != m_applyInAppSuccessHandler) {
			m_applyInAppSuccessHandler ();
		}
	}
	
	//------------------------------------------------------
	private void OnApplyInAppFailed(string errorMsg) {
		if (null != m_applyInAppFailedHandler) {			
			m_applyInAppFailedHandler(errorMsg);
		}
	}
	
	//------------------------------------------------------	
	// ASSUME result == "WU_SUCCESSFUL"
	private bool PrepareForRequestApplyInApp(System.Action successHandler, System.Action<string> failedHandler) {
		// Offline, it returns false and leaves the handlers from any earlier apply call in place.
		// Online, it stores the new handlers for OnApplyInAppSuccess and OnApplyInAppFailed.
		if (false == IsNetworkReachable ()) {
			return false;
		}
		
		m_applyInAppSuccessHandler = successHandler;
		m_applyInAppFailedHandler = failedHandler;
		
		return true;
	}

	//------------------------------------------------------	
	public bool ReportInAppPurchase(string internalId, string externalId, string price) {
		if (true == IsNetworkReachable ()) {
			WUReportInAppPurchase request = Torlatra.CreateInstance<WUReportInAppPurchase> ();
			request.m_internalId = internalId;
			request.m_externalId = externalId;
			request.m_price = price;
			request.Report ();
            return true;
        }

		return false;
	}

    //------------------------------------------------------	
    // ASSUME result == "WU_SUCCESSFUL"
    public bool RequestApplyInAppCoin(string productId, int coin, System.Action successHandler, System.Action<string> failedHandler) {
		if (false == PrepareForRequestApplyInApp (successHandler, failedHandler)) {
			return false;
		}

		WURequestApplyInAppCoin request = Torlatra.CreateInstance<WURequestApplyInAppCoin>();
        // CreateInstance ends in an as cast, so a null result is checked here before any field is
        // set.
        if (null != request)
        {
			request.m_product = productId;
            request.m_coin = coin;
            return request.Request(
                (requestInfo) => { OnApplyInAppSuccess(requestInfo); },
                (error) => { OnApplyInAppFailed(error); }
            );
        }
        return false;
    }

    //------------------------------------------------------	
    // ASSUME result == "WU_SUCCESSFUL"
    public bool RequestApplyInAppBuck(string productId, int buck, System.Action successHandler, System.Action<string> failedHandler) {
		if (false == PrepareForRequestApplyInApp (successHandler, failedHandler)) {
			return false;
		}

		WURequestApplyInAppBuck request = Torlatra.CreateInstance<WURequestApplyInAppBuck>();
        if (null != request)
        {
			request.m_product = productId;
            request.m_buck = buck;
            return request.Request(
                (requestInfo) => { OnApplyInAppSuccess(requestInfo); },
                (error) => { OnApplyInAppFailed(error); }
            );
        }
        return false;
    }

    //------------------------------------------------------	
    // ASSUME result == "WU_SUCCESSFUL"
    public bool RequestApplyInAppCoinToBuck(string productId, int coin, int buck, System.Action successHandler, System.Action<string> failedHandler) {
		if (false == PrepareForRequestApplyInApp (successHandler, failedHandler)) {
			return false;
		}

		WURequestApplyInAppCoinToBuck request = Torlatra.CreateInstance<WURequestApplyInAppCoinToBuck>();
        if (null != request)
        {
			request.m_product = productId;
            request.m_coin = coin;
            request.m_buck = buck;
            return request.Request(
                (requestInfo) => { OnApplyInAppSuccess(requestInfo); },
                (error) => { OnApplyInAppFailed(error); }
            );
        }
        return false;
    }

    //------------------------------------------------------	
    // ASSUME result == "WU_SUCCESSFUL"
    public bool RequestApplyInAppBuckToCoin(string productId, int buck, int coin, System.Action successHandler, System.Action<string> failedHandler) {
		if (false == PrepareForRequestApplyInApp (successHandler, failedHandler)) {
			return false;
		}

		WURequestApplyInAppBuckToCoin request = Torlatra.CreateInstance<WURequestApplyInAppBuckToCoin>();
        if (null != request)
        {
			request.m_product = productId;
            request.m_buck = buck;
            request.m_coin = coin;
            return request.Request(
                (requestInfo) => { OnApplyInAppSuccess(requestInfo); },
                (error) => { OnApplyInAppFailed(error); }
            );
        }
        return false;
    }


    /// <summary>
    /// Reports equipment to the server when reachable, without callbacks, and saves the user
    /// locally in every case, so offline changes stay on the device.
    /// </summary>
    public void UpdateEquipments()
    {
        // report it.
        if (IsNetworkReachable())
        {
            TorlatraRequest request = Torlatra.CreateInstance<WUUpdateEquipments>();
            (request as WUUpdateEquipments).Report();
        }

        // Instance.User must be non-null here, since SaveToLocal is called on it directly.
        Instance.User.SaveToLocal();
    }

	/// <summary>
	/// Same pattern as UpdateEquipments: a report when reachable and a local save always.
	/// </summary>
	public void UpdateGender() {
		// report it.
		if (IsNetworkReachable()) {
			TorlatraRequest request = Torlatra.CreateInstance<WUUpdateGender>();
			(request as WUUpdateGender).Report();
		}
		
		Instance.User.SaveToLocal();
	}

	/// <summary>
	/// Same report-then-save pattern, using the options report.
	/// </summary>
	public void UpdateOptions() {
		// report it.
		if (IsNetworkReachable()) {
			TorlatraRequest request = Torlatra.CreateInstance<WUUpdateOptions>();
			(request as WUUpdateOptions).Report();
		}
		
		Instance.User.SaveToLocal();
	}

	/// <summary>
	/// Same report-then-save pattern, using the player info report.
	/// </summary>
	public void UpdatePlayerInfo() {
		// report it.
		if (IsNetworkReachable()) {
			TorlatraRequest request = Torlatra.CreateInstance<WUUpdatePlayerInfo>();
			(request as WUUpdatePlayerInfo).Report();
		}
		
		Instance.User.SaveToLocal();
	}

	/// <summary>
	/// Returns early when the user reports no achievement change; in that case neither the report
	/// nor the local save happens.
	/// </summary>
	public void UpdateAchievements()
	{
		if (false == Instance.User.IsAchievementsUpdated ())
			return;

		// report it.
		if (IsNetworkReachable()) {
			TorlatraRequest request = Torlatra.CreateInstance<WUUpdateAchievements>();
			(request as WUUpdateAchievements).Report();
		}
		
		Instance.User.SaveToLocal();
	}

	/// <summary>
	/// Returns early when no record has changed, skipping both the report and the save.
	/// </summary>
	public void UpdateRecords()
	{
		if (false == Instance.User.IsRecordUpdated ())
			return;

		// report it.
		if (IsNetworkReachable()) {
			TorlatraRequest request = Torlatra.CreateInstance<WUUpdateRecords>();
			(request as WUUpdateRecords).Report();
		}
		
		Instance.User.SaveToLocal();
	}

	//------------------------------------------------------------
	// Money
	//------------------------------------------------------------
	// RequestAddMoney
	public void RequestAddMoney(string type, int value, System.Action successHandler, System.Action<string> failedHandler)
	{
		m_addMoneySuccessHandler = successHandler;
		m_addMoneyFailedHandler = failedHandler;
		
		if (IsNetworkReachable ())
		{
			WURequestAddMoney request = Torlatra.CreateInstance<WURequestAddMoney>();
			request.m_type = type;
			request.m_value = value;
			
			request.Request(
				(requestInfo) => { OnAddMoneySuccess(requestInfo); },
				(error) => { OnAddMoneyFailed(error); }
			);
		}
		else
		{
			// The same empty-message failure path used by authentication when no method is
			// available.
			OnAddMoneyFailed(string.Empty);
		}

	}

	//------------------------------------------------------	
	// ASSUME result == "WU_SUCCESSFUL"
	private void OnAddMoneySuccess(TorlatraRequest request) {
		WURequestAddMoney typedRequest = (WURequestAddMoney) request;
		
		m_user.archive.coin = typedRequest.result.updated_coin;
		m_user.archive.buck = typedRequest.result.updated_buck;
		
		if (null != m_addMoneySuccessHandler) {
			m_addMoneySuccessHandler 	();
		}
	}
	
	//------------------------------------------------------
	private void OnAddMoneyFailed(string errorMsg) {
		if (null != m_addMoneyFailedHandler) {			
			m_addMoneyFailedHandler(errorMsg);
		}
	}

    //------------------------------------------------------	
    // ASSUME result == "WU_SUCCESSFUL"
    public bool ConsumeBuck(int buck, System.Action<int> successHandler, System.Action<string> failedHandler) {
		if (false == IsNetworkReachable ()) {
			return false;
		}
		
		m_consumeBuckSuccessHandler = successHandler;
		m_consumeBuckFailedHandler = failedHandler;
		
		if (IsNetworkReachable()) {
			WUConsumeBuckRequest request = Torlatra.CreateInstance<WUConsumeBuckRequest>();
			request.m_buck = buck;

			request.Request (
				(requestInfo) => { OnConsumeBuckSuccess(requestInfo); },
				(error) => { OnConsumeBuckFailed(error); }
			);
		}

		// Runs right after the request is started, not from the success callback.
		Instance.User.SaveToLocal ();

		return true;
	}

	//------------------------------------------------------	
	private void OnConsumeBuckSuccess(TorlatraRequest request) {
		// Buck is updated only when a success handler is set; the handler then receives the new
		// server total.
		if (null != m_consumeBuckSuccessHandler) {
			WUConsumeBuckRequest typedRequest = (WUConsumeBuckRequest)request;

			m_user.archive.buck = typedRequest.result.updated_buck;
			
			m_consumeBuckSuccessHandler (m_user.archive.buck);
		}
	}
	
	//------------------------------------------------------
	private void OnConsumeBuckFailed(string errorMsg) {
		if (null != m_consumeBuckFailedHandler) {			
			m_consumeBuckFailedHandler(errorMsg);
		}
	}

	//------------------------------------------------------	
	public bool ConsumeItem(string itemId, int count, System.Action successHandler, System.Action<string> failedHandler) {
		m_consumeItemSuccessHandler = successHandler;
		m_consumeItemFailedHandler = failedHandler;
		
		if (IsNetworkReachable ()) {
			WUConsumeItemRequest request = Torlatra.CreateInstance<WUConsumeItemRequest> ();
			request.m_itemId = itemId;
			request.m_count = count;
			
			request.Request (
				(requestInfo) => { OnConsumeItemSuccess(requestInfo); },
				(error) => { OnConsumeItemFailed(error); }
			);
		}
		return true;
	}

	//------------------------------------------------------	
	private void OnConsumeItemSuccess(TorlatraRequest request) {
		WUConsumeItemRequest typedRequest = (WUConsumeItemRequest)request;
		
		// Sets the item's quantity to the remaining count the server returned for that id.
		m_user.UpdateItemQuantity (typedRequest.result.item_id, typedRequest.result.item_quantity);
		
		if (null != m_consumeItemSuccessHandler) {
			m_consumeItemSuccessHandler();
		}		
	}

	//------------------------------------------------------
	private void OnConsumeItemFailed(string errorMsg) {
		if (null != m_consumeItemFailedHandler) {			
			m_consumeItemFailedHandler(errorMsg);
		}
	}

	//------------------------------------------------------	
	private void OnItemSynthesisSuccess(TorlatraRequest request) {
		// Applies the outcome only when a handler is set. Balances and the material quantity
		// change whether or not result is true; for example, a failed attempt that leaves 3 of the
		// material still sets it to 3 and passes false.
		if (null != m_itemSynthesisSuccessHandler) {
			WURequestItemSynthesis typedRequest = (WURequestItemSynthesis) request;

			m_user.archive.coin = typedRequest.result.updated_coin;
			m_user.archive.buck = typedRequest.result.updated_buck;
			m_user.UpdateItemQuantity(typedRequest.result.material_item_id, typedRequest.result.material_item_quantity);

			if (typedRequest.result.result) {
				// The resulting item is written with grade 0, and only when result is true.
				m_user.UpdateItem(typedRequest.result.result_item_id, typedRequest.result.result_item_ref_id, typedRequest.result.result_item_quantity, 0);
			}
			
			if (null != m_itemSynthesisSuccessHandler) {
				m_itemSynthesisSuccessHandler (typedRequest.result.result);
			}
		}
	}

	//------------------------------------------------------
	private void OnItemSynthesisFailed(string errorMsg) {
		if (null != m_itemSynthesisFailedHandler) {			
			m_itemSynthesisFailedHandler(errorMsg);
		}
	}
	
	//------------------------------------------------------	
	public bool RequestItemSynthesis(string targetItemRefId, float probability, string materialItemId, int materialItemQuantity, int coin, int buck, System.Action<bool> successHandler, System.Action<string> failedHandler) {
		if (IsNetworkReachable ()) {
			m_itemSynthesisSuccessHandler = successHandler;
			m_itemSynthesisFailedHandler = failedHandler;
			
			WURequestItemSynthesis request = Torlatra.CreateInstance<WURequestItemSynthesis> ();
			request.m_resultItemRefId = targetItemRefId;
			request.m_probability = probability;
			request.m_materialItemId = materialItemId;
			request.m_materialItemQuantity = materialItemQuantity;
			request.m_coin = coin;
			request.m_buck = buck;
			request.Request (
				(requestInfo) => { OnItemSynthesisSuccess (requestInfo); },
				(error) => { OnItemSynthesisFailed (error); }
			);
			
			return true;
		}
		
		return false;
	}

	//------------------------------------------------------	
	private void OnItemUpgradeSuccess(TorlatraRequest request) {
		// As with synthesis, balances and the material quantity always update. The grade changes
		// only when result is true, and the caller receives result, item id and grade.
		if (null != m_itemUpgradeSuccessHandler) {
			WURequestItemUpgrade typedRequest = (WURequestItemUpgrade) request;
			
			m_user.archive.coin = typedRequest.result.updated_coin;
			m_user.archive.buck = typedRequest.result.updated_buck;
			m_user.UpdateItemQuantity(typedRequest.result.material_item_id, typedRequest.result.material_item_quantity);
			
			if (typedRequest.result.result) {
				// The grade is set to the server's value, not raised by a step here.
				m_user.UpdateItemGrade(typedRequest.result.result_item_id, typedRequest.result.result_item_grade);
			}

			if (null != m_itemUpgradeSuccessHandler) {
				m_itemUpgradeSuccessHandler (typedRequest.result.result, typedRequest.result.result_item_id, typedRequest.result.result_item_grade);
			}
		}
	}
	
	//------------------------------------------------------
	private void OnItemUpgradeFailed(string errorMsg) {
		if (null != m_itemUpgradeFailedHandler) {			
			m_itemUpgradeFailedHandler(errorMsg);
		}
	}
	
	//------------------------------------------------------	
	public bool RequestItemUpgrade(string itemId, float probability, int grade, string materialItemId, int materialItemQuantity, int coin, int buck, System.Action<bool, string, int> successHandler, System.Action<string> failedHandler) {
		// Sends the item id, target grade, probability, material and costs. Offline, it returns
		// false with the handlers unchanged.
		if (IsNetworkReachable ()) {
			m_itemUpgradeSuccessHandler = successHandler;
			m_itemUpgradeFailedHandler = failedHandler;
			
			WURequestItemUpgrade request = Torlatra.CreateInstance<WURequestItemUpgrade> ();
			request.m_itemId = itemId;
			request.m_grade = grade;
			request.m_probability = probability;
			request.m_materialItemId = materialItemId;
			request.m_materialItemQuantity = materialItemQuantity;
			request.m_coin = coin;
			request.m_buck = buck;
			request.Request (
				(requestInfo) => { OnItemUpgradeSuccess (requestInfo); },
				(error) => { OnItemUpgradeFailed (error); }
			);
			
			return true;
		}
		
		return false;
	}

	//------------------------------------------------------	
	private void OnItemUnlimitedSuccess(TorlatraRequest request) {
		// Updates both balances and the item's unlimited state from the server, whether or not a
		// handler is set.
		WURequestItemUnlimited typedRequest = (WURequestItemUnlimited) request;
		
		m_user.archive.coin = typedRequest.result.updated_coin;
		m_user.archive.buck = typedRequest.result.updated_buck;
		m_user.UpdateItemUnlimited(typedRequest.result.result_item_id, typedRequest.result.result_item_unlimited);
		
		if (null != m_itemUnlimitedSuccessHandler) {
			m_itemUnlimitedSuccessHandler ();
		}
	}
	
	//------------------------------------------------------
	private void OnItemUnlimitedFailed(string errorMsg) {
		if (null != m_itemUnlimitedFailedHandler) {			
			m_itemUnlimitedFailedHandler(errorMsg);
		}
	}
	
	//------------------------------------------------------	
	public bool RequestItemUnlimited(string itemId, int coin, int buck, System.Action successHandler, System.Action<string> failedHandler) {
		// Same guard as the other item calls: offline, it returns false and stores nothing.
		if (IsNetworkReachable ()) {
			m_itemUnlimitedSuccessHandler = successHandler;
			m_itemUnlimitedFailedHandler = failedHandler;
			
			WURequestItemUnlimited request = Torlatra.CreateInstance<WURequestItemUnlimited> ();
			request.m_itemId = itemId;
			request.m_coin = coin;
			request.m_buck = buck;
			request.Request (
				(requestInfo) => { OnItemUnlimitedSuccess (requestInfo); },
				(error) => { OnItemUnlimitedFailed (error); }
			);
			
			return true;
		}
		return false;
	}


	//------------------------------------------------------	
	private void OnAchievementRewardSuccess(TorlatraRequest request) {
		// Marks the achievement's reward on the user after updating the balances, so both are in
		// place before the caller is notified.
		WURequestAchievementReward typedRequest = (WURequestAchievementReward)request;
		
		m_user.archive.coin = typedRequest.result.updated_coin;
		m_user.archive.buck = typedRequest.result.updated_buck;
		
		m_user.SetAchievementReward(typedRequest.result.achievement_id);
		
		if (null != m_achievementRewardSuccessHandler) {
			m_achievementRewardSuccessHandler ();
		}
	}
	
	//------------------------------------------------------
	private void OnAchievementRewardFailed(string errorMsg) {
		if (null != m_achievementRewardFailedHandler) {			
			m_achievementRewardFailedHandler(errorMsg);
		}
	}
	
	//------------------------------------------------------	
	// ASSUME result == "WU_SUCCESSFUL"
	public bool RequestAchievementReward(string achievementId, string rewardType, int rewardQuantity, System.Action successHandler, System.Action<string> failedHandler) {
		// Sends the achievement id with the reward type and quantity; offline, it returns false.
		if (IsNetworkReachable ()) {
			m_achievementRewardSuccessHandler = successHandler;
			m_achievementRewardFailedHandler = failedHandler;
			
			WURequestAchievementReward request = Torlatra.CreateInstance<WURequestAchievementReward> ();
			request.m_achievementId = achievementId;
			request.m_rewardType = rewardType;
			request.m_rewardQuantity = rewardQuantity;

			request.Request (
				(requestInfo) => { OnAchievementRewardSuccess (requestInfo); },
				(error) => { OnAchievementRewardFailed (error); }
			);
			
			return true;
		}

		return false;
	}

	//------------------------------------------------------	
	private void OnPaySuccess(TorlatraRequest request) {
		// Updates coin and the payday value from the server; buck is left unchanged here.
		WURequestPay typedRequest = (WURequestPay) request;
		
		m_user.archive.coin = typedRequest.result.updated_coin;
		m_user.archive.payday = typedRequest.result.payday;
		
		if (null != m_paySuccessHandler) {
			m_paySuccessHandler ();
		}
	}
	
	//------------------------------------------------------
	private void OnPayFailed(string errorMsg) {
		if (null != m_payFailedHandler) {			
			m_payFailedHandler(errorMsg);
		}
	}

	//------------------------------------------------------	
	public bool RequestPay(int pay, System.Action successHandler, System.Action<string> failedHandler) {
		// Sends the pay amount as given; offline, it returns false and stores nothing.
		if (IsNetworkReachable ()) {
			m_paySuccessHandler = successHandler;
			m_payFailedHandler = failedHandler;
			
			WURequestPay request = Torlatra.CreateInstance<WURequestPay> ();
			request.m_pay = pay;
			request.Request (
				(requestInfo) => { OnPaySuccess (requestInfo); },
				(error) => { OnPayFailed (error); }
			);
			
			return true;
		}

		return false;
	}

	//------------------------------------------------------	
	private void OnRecommendSuccess(TorlatraRequest request) {
		// Updates only buck and passes the recommended_day value from the result to the caller.
		WURequestRecommend typedRequest = (WURequestRecommend) request;
		m_user.archive.buck = typedRequest.result.updated_buck;
		if (null != m_recommendSuccessHandler) {
			m_recommendSuccessHandler (typedRequest.result.recommended_day);
		}
	}
	
	//------------------------------------------------------
	private void OnRecommendFailed(string errorMsg) {
		if (null != m_recommendFailedHandler) {			
			m_recommendFailedHandler(errorMsg);
		}
	}

	//------------------------------------------------------	
	public bool RequestRecommend(System.Action<DateTime> successHandler, System.Action<string> failedHandler) {
		// Takes no input besides the handlers; offline, it returns false.
		if (IsNetworkReachable ()) {
			m_recommendSuccessHandler = successHandler;
			m_recommendFailedHandler = failedHandler;
			
			WURequestRecommend request = Torlatra.CreateInstance<WURequestRecommend> ();
			request.Request (
				(requestInfo) => { OnRecommendSuccess (requestInfo); },
				(error) => { OnRecommendFailed (error); }
			);
			
			return true;
		}

		return false;
	}
	
	//------------------------------------------------------	
	private void OnManualAddFriendSuccess(TorlatraRequest request) {
		// Nothing from the response is used; success only notifies the caller.
		if (null != m_manualAddFriendSuccessHandler) {
			m_manualAddFriendSuccessHandler ();
		}
	}
	
	//------------------------------------------------------
	private void OnManualAddFriendFailed(string message) {
		if (null != m_manualAddFriendFailedHandler) {			
			m_manualAddFriendFailedHandler(message);
		}
	}

	//------------------------------------------------------	
	public bool RequestAddFriend(string targetId, System.Action successHandler, System.Action<string> failedHandler) {
		// Handlers are stored before the reachability check, so when offline they stay set but are
		// not called, and false is returned.
		m_manualAddFriendSuccessHandler = successHandler;
		m_manualAddFriendFailedHandler = failedHandler;

		if (IsNetworkReachable ()) {
		    WURequestManualAddFriend request = Torlatra.CreateInstance<WURequestManualAddFriend>();
		    request.m_friendId = targetId;

		    request.Request(
				(requestInfo)=>{OnManualAddFriendSuccess(requestInfo);},
				(error)=>{OnManualAddFriendFailed(error);}
			    );

			return true;
		}
	    
		return false;
	}
	
	//------------------------------------------------------	
	private void OnReceivedFriendsList(TorlatraRequest request) {
		
		// Appends to m_friends, which RequestFriendList cleared when it started, so the list then
		// holds this response's friends.
		WURequestFriendList typedRequest = (WURequestFriendList) request;

		m_friends.AddRange(typedRequest.result.friends);
		if (null != m_friendSuccessHandler) {
			m_friendSuccessHandler ();
		}
	}
	
	//------------------------------------------------------
	private void OnReceiveFriendsListFailed(string message) {
		if (null != m_friendFailedHandler) {			
			m_friendFailedHandler(message);
		}
	}
	
	//------------------------------------------------------	
	public bool RequestFriendList(System.Action successHandler, System.Action<string> failedHandler) {
		// Handlers are stored before the reachability check, as in RequestAddFriend.
		m_friendSuccessHandler = successHandler;
		m_friendFailedHandler = failedHandler;
		
		if (IsNetworkReachable ()) {
			// Clearing happens only when online, so while a request is pending the list reads as
			// empty. Offline, the previous list is kept and false is returned.
			m_friends.Clear();
			WURequestFriendList request = Torlatra.CreateInstance<WURequestFriendList> ();
			request.Request (
				(requestInfo) => { OnReceivedFriendsList (requestInfo); },
				(error) => { OnReceiveFriendsListFailed (error); }
			);
			
			return true;
		}
	    
		return false;
	}
	
	//------------------------------------------------------	
	private void OnFindFriendsCompleted(TorlatraRequest request) {
		// Nothing from the response is stored; success only notifies the caller.
		if (null != m_findFriendFromSocialSuccessHandler) {
			m_findFriendFromSocialSuccessHandler();
		}
	}
	
	//------------------------------------------------------
	private void OnFindFriendsFailed(string message) {
		if (null != m_findFriendFromSocialFailedHandler) {			
			m_findFriendFromSocialFailedHandler(message);
		}
	}
	
	//------------------------------------------------------	
	public bool RequestFindFriendFromSocial(System.Action successHandler, System.Action<string> failedHandler) {
		// Handlers are stored even when no lookup ends up being sent.
		m_findFriendFromSocialSuccessHandler = successHandler;
		m_findFriendFromSocialFailedHandler = failedHandler;
		
		if (IsNetworkReachable ()) {

			WURequestFindFriendsFromSocial findFriendFromSocial = null;
			// FACEBOOK, TWITTER and GAMECENTER each have a lookup. TORLATRA, GUEST and _UNKNOWN
			// leave it null, so the call returns false without calling a handler.
			switch(Instance.AuthorizationType) {
			case AuthType.FACEBOOK: {
				
				findFriendFromSocial = Torlatra.CreateInstance<WURequestFindFriendsFromFacebook>();
				break;
			}

			case AuthType.TWITTER: {

				findFriendFromSocial = Torlatra.CreateInstance<WURequestFindFriendsFromTwitter>();
				break;
			}

			case AuthType.GAMECENTER: {

				findFriendFromSocial = Torlatra.CreateInstance<WURequestFindFriendsFromGamecenter>();
				break;
			}
			}


			if (null != findFriendFromSocial) {

				findFriendFromSocial.Request (
					(requestInfo) => { OnFindFriendsCompleted (requestInfo); },
					(error) => { OnFindFriendsFailed (error); }
				);

				return true;
			}

		}
		
		return false;
	}

    //------------------------------------------------------
    public bool RequestSimplePlayerInfo(string playerId, System.Action<TorlatraUser> successHandler, System.Action<string> failedHandler) {
        // Looks up another player by id. Offline, it returns false and stores nothing.
        if (IsNetworkReachable ()) {
            m_simplePlayerInfoSuccessHandler = successHandler;
            m_simplePlayerInfoFailedHandler = failedHandler;

            WURequestSimplePlayerInfo request = Torlatra.CreateInstance<WURequestSimplePlayerInfo>();

            request.m_playerId = playerId;

            request.Request(
                (requestInfo) => { OnSimplePlayerInfoSuccess(requestInfo); },
                (error) => { OnSimplePlayerInfoFailed(error); }
                );

            return true;
        }

        return false;
    }

    //------------------------------------------------------	
    private void OnSimplePlayerInfoSuccess(TorlatraRequest request)
    {
        WURequestSimplePlayerInfo typedRequest = (WURequestSimplePlayerInfo)request;
        if (null != m_simplePlayerInfoSuccessHandler)
        {
            // The TorlatraUser from the response goes to the caller and does not replace m_user.
            m_simplePlayerInfoSuccessHandler(typedRequest.result);
        }
    }

    //------------------------------------------------------
    private void OnSimplePlayerInfoFailed(string message)
    {
        if (null != m_simplePlayerInfoFailedHandler)
        {
            m_simplePlayerInfoFailedHandler(message);
        }
    }

    //------------------------------------------------------	
    public bool RequestPlayerReset(System.Action successHandler, System.Action<string> failedHandler)
    {
        // Offline, it returns false; online, it sends a reset request with no parameters.
        if (IsNetworkReachable ()) {

            m_resetSuccessHandler = successHandler;
            m_resetFailedHandler = failedHandler;
            
            WURequestReset request = Torlatra.CreateInstance<WURequestReset>();
            request.Request(
                (requestInfo) => { OnResetPlayerInfoSuccess(requestInfo); },
                (error) => { OnResetPlayerInfoFailed(error); }
                );
            
            return true;
        }
        
        return false;
    }
    //------------------------------------------------------	
    private void OnResetPlayerInfoSuccess(TorlatraRequest request)
    {
        // Success only notifies the caller; no local user state is changed here.
        if (null != m_resetSuccessHandler)
        {
            m_resetSuccessHandler();
        }
    }
    //------------------------------------------------------
    private void OnResetPlayerInfoFailed(string message)
    {
        if (null != m_resetFailedHandler)
        {
            m_resetFailedHandler(message);
        }
    }

    //------------------------------------------------------	
    public static bool IsNetworkReachable() {
		// Compares Unity's reported reachability with NotReachable, so carrier data and local
		// network both count. It does not confirm that the server answers.
		return NetworkReachability.NotReachable != Application.internetReachability;
	}

	//------------------------------------------------------	
	public static bool ExistsLocalFile() {
		// Hands the question to TorlatraLocalUser, which decides whether a saved user file exists.
		return TorlatraLocalUser.ExistsLocalFile ();
	}

    //------------------------------------------------------	
    public static T CreateInstance<T>() where T : TorlatraRequest
    {
        // Each call builds a new GameObject with this name and attaches a T component to it, so
        // every request lives on its own object.
        GameObject gameObject = new GameObject("- TORLATRA HELPER -");
        // The as cast yields null if AddComponent returns null.
        return gameObject.AddComponent(typeof(T)) as T;
    }

	//------------------------------------------------------	
	private WUAuthentication GetAuthenticationMethod(AuthType type) {

		// Offline, or for _UNKNOWN, no case matches and the method returns null, which
		// Authentication treats as failure.
		if (IsNetworkReachable()) {

			switch(type) {
			case AuthType.TORLATRA: return Torlatra.CreateInstance<WUAuthenticationWithTorlatra>();
	        case AuthType.FACEBOOK: return Torlatra.CreateInstance<WUAuthenticationWithFacebook>();
	        case AuthType.TWITTER: return Torlatra.CreateInstance<WUAuthenticationWithTwitter>();
	        case AuthType.GAMECENTER: return Torlatra.CreateInstance<WUAuthenticationWithGamecenter>();
	        case AuthType.GUEST: return Torlatra.CreateInstance<WUAuthenticationWithGuest>();
    	    }
		}

        return null;
    }
	//------------------------------------------------------	
	private WUAuthentication GetUpdateAccountMethod(AuthType type) {

		// There is no GUEST case, so an account update to guest always fails.
		if (IsNetworkReachable()) {

			switch(type) {
			case AuthType.TORLATRA: return Torlatra.CreateInstance<WUUpdateAccountWithTorlatra>();
	        case AuthType.FACEBOOK: return Torlatra.CreateInstance<WUUpdateAccountWithFacebook>();
	        case AuthType.TWITTER: return Torlatra.CreateInstance<WUUpdateAccountWithTwitter>();
	        case AuthType.GAMECENTER: return Torlatra.CreateInstance<WUUpdateAccountWithGamecenter>();
    	    }
		}



        return null;
    }
	//------------------------------------------------------	
    public static string Encoding(string src) {
        try {
			byte[] bin = System.Text.Encoding.UTF8.GetBytes (src);
            return Convert.ToBase64String(bin);
        } catch (Exception) {
        }

        return null;
    }
	
    /// <summary>
    /// Reverses Encoding: Base64 text to bytes, then bytes read as UTF-8. Null or malformed Base64
    /// throws inside the try and yields null. Bytes that are not valid UTF-8 do not throw; they
    /// decode with replacement characters.
    /// </summary>
    public static string Decoding(string src) {
        try {
			byte[] bin = System.Convert.FromBase64String(src);
            return System.Text.Encoding.UTF8.GetString(bin);
		} catch (Exception) {
        }
		
		return null;
	}
}

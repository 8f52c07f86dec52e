/*
 * Builds and sends requests to one REST backend. Each public method packs its arguments into a
 * fresh string-to-string form, adds the shared applicationKey entry and a methodName entry that
 * repeats the query part of its URL, and hands URL, form and the caller's callback to
 * RESTApiConnector.GetConnector.SendRequest<T>. No method returns data or waits; results arrive
 * only through the typed callback, whose type argument picks the response class the reply is read
 * into. The config and the three login requests send no user credentials, while every other
 * request identifies the player with a user_id and access_token pair. Callers usually reach the
 * class through Main, whose first read also initializes ConnectivityChecker.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace Tellazo.Communication.Server
{
    /// <summary>
    /// Holds no per-request state: each method builds its own dictionary, so requests started back
    /// to back never share or overwrite each other's form data.
    /// </summary>
    public class ServerCommunicator
    {
        RESTApiConnector _RESTApiConnector;
        /// <summary>
        /// The constructor is public, so instances can also be made with new; only the Main getter
        /// goes on to call ConnectivityChecker.Main.Initialize, so such instances skip that step.
        /// </summary>
        public ServerCommunicator()
        {
            _RESTApiConnector = RESTApiConnector.GetConnector;
        }
        /// <summary>
        /// Backing field for Main; it stays null until Main is first read and is never reset
        /// afterwards.
        /// </summary>
        private static ServerCommunicator _instance;
        public static ServerCommunicator Main
        {
            get
            {
                // Lazy creation: the first read builds the instance and initializes the
                // connectivity checker, and every later read returns the cached object without
                // calling Initialize again.
                if (_instance == null)
                {
                    _instance = new ServerCommunicator();
                    // Runs after _instance is assigned, so if Initialize reads
                    // ServerCommunicator.Main again it gets the stored object instead of entering
                    // this branch a second time.
                    ConnectivityChecker.Main.Initialize();
                }
                return _instance;
            }
        }
        
        /// <summary>
        /// Sends only the application key and methodName, with no user_id or access_token, so it
        /// does not depend on any login having happened; the reply is read into GetConfigResponse.
        /// </summary>
        public void GetConfig(Action<GetConfigResponse> getConfigCallBack)
        {
            string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?config.get";
            Dictionary<string, string> formData = new Dictionary<string, string>();

            // Each form starts with the same applicationKey entry; Dictionary.Add throws
            // ArgumentException on a repeated key, so adding a field that shares a key with an
            // existing one breaks the whole request before it is sent.
            formData.Add("applicationKey", "12345");
            // methodName names the same call as the query part of webUrl, so an endpoint is named
            // both in the URL and in the form body, and the two are edited together in every
            // method below.
            formData.Add("methodName", "config.get");

            // SendRequest is generic on the reply type: GetConfigResponse here decides how the
            // reply is read, and since nothing comes back from this call, code that needs the
            // config belongs in the callback.
            RESTApiConnector.GetConnector.SendRequest<GetConfigResponse>(webUrl, formData, getConfigCallBack);
        }

        


        /// <summary>
        /// notificationId is sent under last_notification_id and contentType under content_type;
        /// the limit is not a parameter, so every call asks for the same count.
        /// </summary>
        public void GetNotification(int _userId,string accessToken,int notificationId,int contentType, Action<InviteNotificationResponse> notificationCallBack) {

            string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?notification.get";
            Dictionary<string, string> formData = new Dictionary<string, string>();

            formData.Add("applicationKey", "12345");
            formData.Add("user_id", _userId.ToString());
            formData.Add("access_token", accessToken);
            formData.Add("last_notification_id", notificationId.ToString());                      
            formData.Add("content_type", contentType.ToString());
            // 10.ToString() yields the string "10"; changing the count means editing this literal,
            // as GetLeaderBoard and GetChatHistory do with their own fixed limits.
            formData.Add("limit", 10.ToString());
            formData.Add("methodName", "notification.get");

            RESTApiConnector.GetConnector.SendRequest<InviteNotificationResponse>(webUrl, formData, notificationCallBack);
        }
                  

        /// <summary>
        /// teamId is already a string and is added unchanged, unlike the int ids and type, which go
        /// through ToString; a null teamId is stored as a null value, since Dictionary accepts null
        /// values.
        /// </summary>
        public void RoomRespond(int uId, string accToken,int roomId,string teamId,int type, Action<RoomRespondResponse> RoomRespondCallBack)
        {

            string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?room.respond";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add("user_id",uId.ToString());
			formData.Add("access_token", accToken);
            formData.Add("room_id", roomId.ToString());
            formData.Add("team_id", teamId);
            formData.Add("type", type.ToString());
            formData.Add("methodName", "room.respond");

            RESTApiConnector.GetConnector.SendRequest<RoomRespondResponse>(webUrl, formData, RoomRespondCallBack);
        }

        /// <summary>
        /// Every argument apart from the token is an int turned into its decimal text, so a diamond
        /// value of 50 goes into the form as "50".
        /// </summary>
        public void ClanStart(int userId,string accToken, int battleType,int clanType, int diamond, Action<ClanStartResponse> ClanStartRespondCallBack)
        {

            string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?clan.start";
            Dictionary<string, string> formData = new Dictionary<string, string>();

            formData.Add("applicationKey", "12345");
            formData.Add("user_id", userId.ToString());
            formData.Add("access_token", accToken);
            formData.Add("type",battleType.ToString());
            formData.Add("battle_type",clanType.ToString());
            formData.Add("diamond",diamond.ToString());
            formData.Add("methodName", "clan.start");

            RESTApiConnector.GetConnector.SendRequest<ClanStartResponse>(webUrl, formData, ClanStartRespondCallBack);
        }

        /// <summary>
        /// The request is named by clanRoomId under clan_room_id, the same key used by
        /// ClanRequestGetDetails and ClanRoomCancel; clan calls such as ClanJoin use clan_id
        /// instead.
        /// </summary>
        public void ClanAcceptRequest(int uId, string accToken,int clanRoomId, Action<ClanAcceptRequestResponse> ClanAcceptRespondCallBack)
        {

            string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?clan.acceptRequest";
            Dictionary<string, string> formData = new Dictionary<string, string>();

            formData.Add("applicationKey", "12345");
            formData.Add("user_id", uId.ToString());
            formData.Add("access_token", accToken);
            formData.Add("clan_room_id",clanRoomId.ToString());
            formData.Add("methodName", "clan.acceptRequest");

            RESTApiConnector.GetConnector.SendRequest<ClanAcceptRequestResponse>(webUrl, formData, ClanAcceptRespondCallBack);
        }

        /// <summary>
        /// Same form shape as ClanAcceptRequest (user_id, access_token, clan_room_id); only the
        /// URL, methodName and reply type differ.
        /// </summary>
        public void ClanRequestGetDetails(int userId,string accToken, int clanRoomId, Action<ClanRequestDetailResponse> ClanRequestRespondCallBack)
        {

            string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?clan.requestGetDetail";
            Dictionary<string, string> formData = new Dictionary<string, string>();

            formData.Add("applicationKey", "12345");
            formData.Add("user_id",userId.ToString());
            formData.Add("access_token",accToken);
            formData.Add("clan_room_id",clanRoomId.ToString());
            formData.Add("methodName", "clan.requestGetDetail");

            RESTApiConnector.GetConnector.SendRequest<ClanRequestDetailResponse>(webUrl, formData, ClanRequestRespondCallBack);
        }

        /// <summary>
        /// GuestLogin, FacebookLogin and GoogleLogin all post user.login and all reply with
        /// UserLoginResponse; they differ only in the credential fields, and here the device token
        /// goes under device_token.
        /// </summary>
        public void GuestLogin(int type, string devToken, string userName,string androidToken, Action<UserLoginResponse> GuestLoginCallBack)
        {
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?user.login";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add("type",type.ToString());
			formData.Add("device_token", devToken);
            formData.Add("name", userName);
            formData.Add("android_token", androidToken);
            formData.Add("methodName", "user.login");

            RESTApiConnector.GetConnector.SendRequest<UserLoginResponse>(webUrl, formData, GuestLoginCallBack);
        }

        /// <summary>
        /// Puts the Facebook token under facebook_access_token in place of device_token; no device
        /// token is included in this form.
        /// </summary>
        public void FacebookLogin(int type, string FbToken, string userName,string androidToken, Action<UserLoginResponse> FacebookLoginCallBack)
        {
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?user.login";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add("type",	type.ToString());
			formData.Add("facebook_access_token", FbToken);
            formData.Add("name", userName);
            formData.Add("android_token", androidToken);
            formData.Add("methodName", "user.login");

            RESTApiConnector.GetConnector.SendRequest<UserLoginResponse>(webUrl, formData, FacebookLoginCallBack);
        }

        /// <summary>
        /// Of the three login calls this one is the only one to send both an account id (google_id)
        /// and device_token, plus force_login as an int string, so a forceLogin of 1 is sent as
        /// "1".
        /// </summary>
        public void GoogleLogin(int type, string googleId,string devToken, int forceLogin ,string userName,string androidToken, Action<UserLoginResponse> GoogleLoginCallBack)
        {
            string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?user.login";
            Dictionary<string, string> formData = new Dictionary<string, string>();

            formData.Add("applicationKey", "12345");
            formData.Add("type", type.ToString());
            formData.Add("google_id", googleId);
            formData.Add("device_token", devToken);
            formData.Add("force_login", forceLogin.ToString());
            formData.Add("name", userName);
            formData.Add("android_token", androidToken);
            formData.Add("methodName", "user.login");

            RESTApiConnector.GetConnector.SendRequest<UserLoginResponse>(webUrl, formData, GoogleLoginCallBack);
        }

        /// <summary>
        /// Posts user.getDetail with only the user_id and access_token pair; the reply is read into
        /// UserDetailResponse.
        /// </summary>
        public void LoginGetDetails(int uId, string accToken, Action<UserDetailResponse> UserDetailCallBack)
        {
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?user.getDetail";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add("user_id", uId.ToString());
			formData.Add("access_token", accToken);
            formData.Add("methodName", "user.getDetail");

            RESTApiConnector.GetConnector.SendRequest<UserDetailResponse>(webUrl, formData, UserDetailCallBack);
			
        }

        /// <summary>
        /// Same two-credential form as LoginGetDetails and UserShare; only the URL, methodName and
        /// reply type set them apart.
        /// </summary>
        public void UserResetBadge(int uId, string accToken, Action<UserResetBadgeResponse> UserResetBadgeCallBack)
        {
            string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?user.resetBadge";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add("user_id", uId.ToString());
			formData.Add("access_token", accToken);
            formData.Add("methodName", "user.resetBadge");

            RESTApiConnector.GetConnector.SendRequest<UserResetBadgeResponse>(webUrl, formData, UserResetBadgeCallBack);
			
        }

        /// <summary>
        /// Credentials-only form posted to user.share; the reply is read into UserShareResponse.
        /// </summary>
        public void UserShare(int uId, string accToken, Action<UserShareResponse> UserShareCallBack)
        {
            string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?user.share";
            Dictionary<string, string> formData = new Dictionary<string, string>();

            formData.Add("applicationKey", "12345");
            formData.Add("user_id", uId.ToString());
            formData.Add("access_token", accToken);
            formData.Add("methodName", "user.share");

            RESTApiConnector.GetConnector.SendRequest<UserShareResponse>(webUrl, formData, UserShareCallBack);

        }


        /// <summary>
        /// The widest room call: besides credentials it sends room_id, mode, type, diamond and
        /// tutorial_mode, each an int converted with ToString; isTutorialMode is an int, not a
        /// bool, and goes out as that number's digits.
        /// </summary>
        public void JoinRoom(int userId,string accessToken,int roomId,int mode, int type, int diamond,int isTutorialMode, Action<JoinRoomResponse> RoomJoinCallBack)
		{
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?room.join";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add("user_id", userId.ToString());
			formData.Add("access_token", accessToken);
            formData.Add("room_id", roomId.ToString());
            formData.Add("mode", mode.ToString());
            formData.Add("type", type.ToString());
            formData.Add("diamond", diamond.ToString());
            formData.Add("tutorial_mode", isTutorialMode.ToString());           
            formData.Add("methodName", "room.join");

            RESTApiConnector.GetConnector.SendRequest<JoinRoomResponse>(webUrl, formData, RoomJoinCallBack);
		}

		/// <summary>
		/// Sends the credentials and the int room id; the reply is read into RoomDetailResponse.
		/// </summary>
		public void RoomGetDetails(int _userId, string _accessToken, int _roomId, Action<RoomDetailResponse> GetRoomDetailCallBack)
		{
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?room.getDetail";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add ("user_id", _userId.ToString ());
			formData.Add ("access_token", _accessToken);
			formData.Add ("room_id", _roomId.ToString ());
            formData.Add("methodName", "room.getDetail");

            RESTApiConnector.GetConnector.SendRequest<RoomDetailResponse> (webUrl, formData, GetRoomDetailCallBack);
		}

        
        /// <summary>
        /// friendId is a string and goes under invite_user_id, the same key ClanInvite uses, while
        /// the room is named by the int room_id.
        /// </summary>
        public void RoomInvite(int userId,string accToken,int roomId,string friendId,Action<RoomInviteResponse> RoomInviteCallBack)
		{

			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?room.invite";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add("user_id", userId.ToString());
			formData.Add("access_token", accToken);
            formData.Add("room_id", roomId.ToString());
            formData.Add("invite_user_id", friendId);            
            formData.Add("methodName", "room.invite");

            RESTApiConnector.GetConnector.SendRequest<RoomInviteResponse>(webUrl, formData, RoomInviteCallBack);
		}

		/// <summary>
		/// Credentials-only form; no paging or limit field is sent for this list.
		/// </summary>
		public void ClanTopList(int userId, string accessToken, Action<ClanTopListResponse> ClanListCallBack)
		{
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?clan.topList";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add ("user_id", userId.ToString ());
			formData.Add ("access_token", accessToken);
            formData.Add("methodName", "clan.topList");

            RESTApiConnector.GetConnector.SendRequest<ClanTopListResponse> (webUrl, formData, ClanListCallBack);
		}

        /// <summary>
        /// Uses clan_id, as do ClanGetDetail, ClanLeave, ClanKick, ClanInvite and GetChatHistory,
        /// while ClanAcceptRequest, ClanRequestGetDetails and ClanRoomCancel send clan_room_id.
        /// </summary>
        public void ClanJoin(int uId,string accToken,int clanId, Action<ClanJoinResponse> ClanJoinCallBack)
		{			
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?clan.join";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add("user_id", uId.ToString());
			formData.Add("access_token", accToken);
            formData.Add("clan_id", clanId.ToString());
            formData.Add("methodName", "clan.join");

            RESTApiConnector.GetConnector.SendRequest<ClanJoinResponse>(webUrl, formData, ClanJoinCallBack);
		}

		/// <summary>
		/// Same form as ClanJoin with a different URL and methodName; the reply is read into
		/// ClanGetDetailResponse.
		/// </summary>
		public void ClanGetDetail(int userId, string accessToken, int clanId, Action<ClanGetDetailResponse> ClanGetDetailCallBack)
		{            

			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?clan.getDetail";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add ("user_id", userId.ToString ());
			formData.Add ("access_token", accessToken);
			formData.Add ("clan_id", clanId.ToString());
            formData.Add("methodName", "clan.getDetail");

            RESTApiConnector.GetConnector.SendRequest<ClanGetDetailResponse> (webUrl, formData, ClanGetDetailCallBack);
		}

		/// <summary>
		/// The search text goes under clan_name exactly as given: nothing here trims it or checks
		/// its length, so an empty string is sent as an empty field.
		/// </summary>
		public void ClanSearch(int userId, string accessToken, string clanName, Action<ClanSearchListSearchResponse> ClanSearchCallBack)
		{
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?clan.search";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add ("user_id", userId.ToString ());
			formData.Add ("access_token", accessToken);
			formData.Add ("clan_name", clanName);
            formData.Add("methodName", "clan.search");

            RESTApiConnector.GetConnector.SendRequest<ClanSearchListSearchResponse> (webUrl, formData, ClanSearchCallBack);
		}

		/// <summary>
		/// The name is sent under title, not clan_name as in ClanSearch, and clanDescrptn goes
		/// unchanged under description.
		/// </summary>
		public void ClanCreate(int userId, string accessToken, string clanName, string clanDescrptn, Action<ClanCreateResponse> ClanCreateCallBack)
		{
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?clan.create";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add ("user_id", userId.ToString ());
			formData.Add ("access_token", accessToken);
			formData.Add ("title", clanName);
			formData.Add ("description", clanDescrptn);
            formData.Add("methodName", "clan.create");

            RESTApiConnector.GetConnector.SendRequest<ClanCreateResponse> (webUrl, formData, ClanCreateCallBack);
		}

		/// <summary>
		/// Sends the credentials and the int clan_id; the reply is read into ClanLeaveResponse.
		/// </summary>
		public void ClanLeave(int userId, string accessToken, int clanId, Action<ClanLeaveResponse> ClanLeaveCallback)
		{
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?clan.leave";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add ("user_id", userId.ToString ());
			formData.Add ("access_token", accessToken);
			formData.Add ("clan_id", clanId.ToString ());
            formData.Add("methodName", "clan.leave");
            RESTApiConnector.GetConnector.SendRequest<ClanLeaveResponse> (webUrl, formData, ClanLeaveCallback);
		}

		/// <summary>
		/// Names two users: user_id with its access_token for the caller, and other_user_id for the
		/// second user, both ints converted with ToString.
		/// </summary>
		public void ClanKick(int userId, string accessToken, int clanId, int otherUserId, Action<ClanKickResponse> ClanKickCallback)
		{
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?clan.kick";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add ("user_id", userId.ToString ());
			formData.Add ("access_token", accessToken);
			formData.Add ("clan_id", clanId.ToString ());
			formData.Add ("other_user_id", otherUserId.ToString());
            formData.Add("methodName", "clan.kick");
            
            RESTApiConnector.GetConnector.SendRequest<ClanKickResponse> (webUrl, formData, ClanKickCallback);
		}

		/// <summary>
		/// friendUserId is already a string, so ToString returns it unchanged, but the call needs a
		/// non-null value: a null argument raises NullReferenceException before the form is sent.
		/// </summary>
		public void ClanInvite(int userId, string accessToken, int clanId, string friendUserId, Action<ClanInviteResponse> ClanInviteCallBack)
		{
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?clan.invite";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add ("user_id", userId.ToString ());
			formData.Add ("access_token", accessToken);
			formData.Add ("clan_id", clanId.ToString ());
			formData.Add ("invite_user_id", friendUserId.ToString());
            formData.Add("methodName", "clan.invite");

            RESTApiConnector.GetConnector.SendRequest<ClanInviteResponse> (webUrl, formData, ClanInviteCallBack);
		}

        /// <summary>
        /// Sends clan_room_id, not clan_id; the reply is read into ClanRoomCancelResponse.
        /// </summary>
        public void ClanRoomCancel(int userId,string accessToken,int clanRoomId, Action<ClanRoomCancelResponse> RoomCancelCallBack)
        {
            string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?clan.cancelRoom";
            Dictionary<string, string> formData = new Dictionary<string, string>();

            formData.Add("applicationKey", "12345");
            formData.Add("user_id", userId.ToString());
            formData.Add("access_token", accessToken);
            formData.Add("clan_room_id", clanRoomId.ToString());
            formData.Add("methodName", "clan.cancelRoom");
            RESTApiConnector.GetConnector.SendRequest<ClanRoomCancelResponse>(webUrl, formData, RoomCancelCallBack);

        }
        #region UPDATE
        /// <summary>
        /// All calls in this region post user.update with different field sets, so the server
        /// receives only the fields each method puts in its form; this one sends diamond and level
        /// as strings already formatted by the caller, plus the iOS and Android tokens.
        /// </summary>
        public void UserUpdate(int userId, string accessToken, string diamond, string level,string iosToken,string androidToken, Action<UserUpdateResponse> UserUpdateCallBack)
		{
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?user.update";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add ("user_id", userId.ToString ());
			formData.Add ("access_token", accessToken);
			formData.Add ("diamond", diamond);
			formData.Add ("level", level);
            // Null tokens become empty strings before being added, so ios_token and android_token
            // are always present in this form and never hold a null value.
            if (androidToken == null)
                androidToken = string.Empty;
            if (iosToken == null)
                iosToken = string.Empty;
            formData.Add ("ios_token", iosToken);
            formData.Add ("android_token",androidToken);
            formData.Add("methodName", "user.update");

            RESTApiConnector.GetConnector.SendRequest<UserUpdateResponse>(webUrl, formData, UserUpdateCallBack);
		}
        /// <summary>
        /// Sends tutorial_played only, leaving diamond, level and the tokens out of the form.
        /// </summary>
        public void UserUpdateTutorialMode(int userId, string accessToken, int tutorialPlayed, Action<UserUpdateResponse> UserUpdateCallBack)
        {
            string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?user.update";
            Dictionary<string, string> formData = new Dictionary<string, string>();

            formData.Add("applicationKey", "12345");
            formData.Add("user_id", userId.ToString());
            formData.Add("access_token", accessToken);                      
            formData.Add("tutorial_played", tutorialPlayed.ToString());                  
            formData.Add("methodName", "user.update");
            
            RESTApiConnector.GetConnector.SendRequest<UserUpdateResponse>(webUrl, formData, UserUpdateCallBack);
        }

        /// <summary>
        /// Takes diamond as an int, unlike UserUpdate's string, and sends its decimal text, so 120
        /// becomes "120".
        /// </summary>
        public void UserUpdateDiamond(int userId, string accessToken,int diamond,Action<UserUpdateResponse> UserUpdateCallBack)
        {
            string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?user.update";
            Dictionary<string, string> formData = new Dictionary<string, string>();

            formData.Add("applicationKey", "12345");
            formData.Add("user_id", userId.ToString());
            formData.Add("access_token", accessToken);
            formData.Add("diamond", diamond.ToString());
            formData.Add("methodName", "user.update");

            RESTApiConnector.GetConnector.SendRequest<UserUpdateResponse>(webUrl, formData, UserUpdateCallBack);
        }

        /// <summary>
        /// The URL and methodName match the other update calls, but the reply is read into
        /// UserUpdateSoundResponse; sfx and music are sent as int strings.
        /// </summary>
        public void UserUpdateSound(int userId, string accessToken, int sfx,int music, Action<UserUpdateSoundResponse> UserUpdateSoundCallBack)
        {
            string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?user.update";
            Dictionary<string, string> formData = new Dictionary<string, string>();

            formData.Add("applicationKey", "12345");
            formData.Add("user_id", userId.ToString());
            formData.Add("access_token", accessToken);
            formData.Add("sfx", sfx.ToString());
            formData.Add("music", music.ToString());            
            formData.Add("methodName", "user.update");

            RESTApiConnector.GetConnector.SendRequest<UserUpdateSoundResponse>(webUrl, formData, UserUpdateSoundCallBack);
        }

        /// <summary>
        /// fbToken.ToString() needs a non-null token; the token goes under facebook_access_token,
        /// the same key FacebookLogin uses.
        /// </summary>
        public void UserUpdateFbAccToken(int userId, string accessToken, string fbToken, Action<UserUpdateResponse> UserUpdateCallBack)
		{
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?user.update";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add ("user_id", userId.ToString ());
			formData.Add ("access_token", accessToken);
			formData.Add ("facebook_access_token", fbToken.ToString());
            formData.Add("methodName", "user.update");

            RESTApiConnector.GetConnector.SendRequest<UserUpdateResponse>(webUrl, formData, UserUpdateCallBack);
		}


		#endregion

		/// <summary>
		/// Sends the credentials and the int room_id; the reply is read into RoomLeaveResponse.
		/// </summary>
		public void RoomLeave(int userId,string accessToken,int roomId, Action<RoomLeaveResponse> RoomLeaveCallBack)
		{
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?room.leave";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add("user_id", userId.ToString());
			formData.Add("access_token", accessToken);
			formData.Add ("room_id", roomId.ToString());
            formData.Add("methodName", "room.leave");

            RESTApiConnector.GetConnector.SendRequest<RoomLeaveResponse>(webUrl, formData, RoomLeaveCallBack);
		}

		/// <summary>
		/// Takes no room id, so only the user_id and access_token pair is sent with this request.
		/// </summary>
		public void GetLatestRoom(int userId, string accToken, Action<GetLatestRoomResponse> GetLatestRoomCallBack)
		{
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?room.getLatestRoom";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add("user_id", userId.ToString());
			formData.Add("access_token", accToken);
            formData.Add("methodName", "room.getLatestRoom");

            RESTApiConnector.GetConnector.SendRequest<GetLatestRoomResponse>(webUrl, formData, GetLatestRoomCallBack);
		}

		/// <summary>
		/// limit is fixed at 20, twice the 10 used by GetNotification and GetLeaderBoard; the
		/// clan_id parameter is sent under the key of the same name.
		/// </summary>
		public void GetChatHistory(int userId, string accToken, int clan_id, Action<GetChatHistoryResponse> GetChatHistoryCallBack)
		{
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?clan.getChatHistory";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add("user_id", userId.ToString());
			formData.Add("access_token", accToken);
			formData.Add("clan_id", clan_id.ToString());
            formData.Add("limit", 20.ToString());
            formData.Add("methodName", "clan.getChatHistory");

            RESTApiConnector.GetConnector.SendRequest<GetChatHistoryResponse>(webUrl, formData, GetChatHistoryCallBack);
		}

        /// <summary>
        /// view is sent as an int string; the callback parameter shares the method's name, so
        /// inside the body GetDailyReward refers to the callback, not to this method.
        /// </summary>
        public void GetDailyReward(int userId, string accToken,int view, Action<DailyReward> GetDailyReward)
        {
            string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?dailyReward.get";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add("user_id", userId.ToString());
			formData.Add("access_token", accToken);
            formData.Add("view", view.ToString());
            formData.Add("methodName", "dailyReward.get");

            RESTApiConnector.GetConnector.SendRequest<DailyReward>(webUrl, formData, GetDailyReward);
		}

		/// <summary>
		/// fbId goes unchanged under facebook_id_list, so any list the server expects must already
		/// be packed into this one string by the caller; ToString also means a null fbId throws
		/// before sending.
		/// </summary>
		public void AddFriend(int userId, string accToken, string fbId, Action<UserAddFriendResponse> AddFriendCallBack)
		{
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?user.addFriend";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add("user_id", userId.ToString());
			formData.Add("access_token", accToken);
			formData.Add("facebook_id_list", fbId.ToString());
            formData.Add("methodName", "user.addFriend");

            RESTApiConnector.GetConnector.SendRequest<UserAddFriendResponse>(webUrl, formData, AddFriendCallBack);
		}

		/// <summary>
		/// Credentials-only form; the reply is read into UserGetFriendListResponse.
		/// </summary>
		public void UserGetFriendsList(int userId, string accToken, Action<UserGetFriendListResponse> GetFriendListCallBack)
		{
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?user.getFriendList";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add("user_id", userId.ToString());
			formData.Add("access_token", accToken);
            formData.Add("methodName", "user.getFriendList");

            RESTApiConnector.GetConnector.SendRequest<UserGetFriendListResponse>(webUrl, formData, GetFriendListCallBack);
		}
        
		/// <summary>
		/// scope and type are int codes passed through as their digits, and limit is fixed at 10;
		/// the reply's rows land in LeaderBoardResponse.leaderboard.
		/// </summary>
		public void GetLeaderBoard(int userId, string accToken, int scope, int type, Action<LeaderBoardResponse> LeaderBoardCallBack)
		{
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?leaderboard.get";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add("user_id", userId.ToString());
			formData.Add("access_token", accToken);
			formData.Add("scope", scope.ToString());
            formData.Add("type", type.ToString());
            formData.Add("limit", 10.ToString());
            formData.Add("methodName", "leaderboard.get");

            RESTApiConnector.GetConnector.SendRequest<LeaderBoardResponse>(webUrl, formData, LeaderBoardCallBack);
		}

		/// <summary>
		/// achievementType is sent as an int string under achievement_type; the reply fills
		/// AchievementsResponse.achievement.
		/// </summary>
		public void GetAchievement(int userId, string accToken, int achievementType, Action<AchievementsResponse> AchievementCallBack)
		{
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?user.getAchievement";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add("user_id", userId.ToString());
			formData.Add("access_token", accToken);
			formData.Add("achievement_type", achievementType.ToString());
            formData.Add("methodName", "user.getAchievement");

            RESTApiConnector.GetConnector.SendRequest<AchievementsResponse>(webUrl, formData, AchievementCallBack);
		}
      

		public void UserRemoveFriend(int userId, string accToken, Action<UserRemoveFriendResponse> RemoveFriendcallBack)
		{         
			string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?user.removeFriend";
			Dictionary<string, string> formData = new Dictionary<string, string>();

			formData.Add("applicationKey", "12345");
			formData.Add("user_id", userId.ToString());
			formData.Add("access_token", accToken);
            formData.Add("methodName", "user.removeFriend");

            RESTApiConnector.GetConnector.SendRequest<UserRemoveFriendResponse>(webUrl, formData, RemoveFriendcallBack);
		}

        /// <summary>
        /// Credentials-only form; the reply is read into UserAddIapAchievementResponse.
        /// </summary>
        public void UserAddIapAchievement(int userId, string accToken, Action<UserAddIapAchievementResponse> AddAchievementCallBack)
        {
           

            string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?user.addIapAchievement";
            Dictionary<string, string> formData = new Dictionary<string, string>();

            formData.Add("applicationKey", "12345");
            formData.Add("user_id", userId.ToString());
            formData.Add("access_token", accToken);
            formData.Add("methodName", "user.addIapAchievement");

            RESTApiConnector.GetConnector.SendRequest<UserAddIapAchievementResponse>(webUrl, formData, AddAchievementCallBack);
        }

        /// <summary>
        /// AdView and AdCanShow send the same form apart from URL and methodName; nothing in this
        /// class orders the two calls, so any sequence between them is up to the caller.
        /// </summary>
        public void AdView(int userId, string accToken, Action<AdViewResponse> AdViewCallBack)
        {



            string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?ad.view";
            Dictionary<string, string> formData = new Dictionary<string, string>();

            formData.Add("applicationKey", "12345");
            formData.Add("user_id", userId.ToString());
            formData.Add("access_token", accToken);
            formData.Add("methodName", "ad.view");

            RESTApiConnector.GetConnector.SendRequest<AdViewResponse>(webUrl, formData, AdViewCallBack);
        }

        /// <summary>
        /// Credentials-only form; the reply is read into AdCanShowResponse.
        /// </summary>
        public void AdCanShow(int userId, string accToken, Action<AdCanShowResponse> AdCanShowCallBack)
        {    
            string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?ad.canShow";
            Dictionary<string, string> formData = new Dictionary<string, string>();

            formData.Add("applicationKey", "12345");
            formData.Add("user_id", userId.ToString());
            formData.Add("access_token", accToken);
            formData.Add("methodName", "ad.canShow");

            RESTApiConnector.GetConnector.SendRequest<AdCanShowResponse>(webUrl, formData, AdCanShowCallBack);
        }
        /// <summary>
        /// diamond is sent as an int string and _productDetail unchanged under product; the
        /// callback type InAppPurchase shares this method's name, but in
        /// Action&lt;InAppPurchase&gt; and SendRequest&lt;InAppPurchase&gt; it names the response
        /// class.
        /// </summary>
        public void InAppPurchase(int userId,string accToken, int diamond,string _productDetail,Action<InAppPurchase> InAppPurchaseCallBack)
        {

            string webUrl = "https://api.game-backend.example/TELLAZO/API/V1/PHP/rest.php?iap.purchase";
            Dictionary<string, string> formData = new Dictionary<string, string>();
  
            formData.Add("applicationKey", "12345");
            formData.Add("user_id", userId.ToString());
            formData.Add("access_token", accToken);
            formData.Add("diamond", diamond.ToString());
            formData.Add("product", _productDetail);
            formData.Add("methodName", "iap.purchase");

            RESTApiConnector.GetConnector.SendRequest<InAppPurchase>(webUrl, formData, InAppPurchaseCallBack);
        }
    }

    #region Response Classes      

	/// <summary>
	/// Reply type of GetAchievement; achievement holds one AchievementData per entry in the reply.
	/// </summary>
	[System.Serializable]
	public class AchievementsResponse : AbstractServerResponse
	{
		public List<AchievementData> achievement;  
	}

	/// <summary>
	/// Public fields only, named in snake_case like the request form keys; if the reply is read by
	/// matching field names, renaming a field stops it being filled.
	/// </summary>
	[System.Serializable]
	public class AchievementData
	{
		public int master_achievement_id;
		public string title;
		public string description;
		public int google_play_point;
		public string play_achievement_id;
		public string gamecentre_achievement_id;
		public int xp;
		public int status;

	}

	/// <summary>
	/// Reply type of GetLeaderBoard; leaderboard holds one LeaderBoard row per entry.
	/// </summary>
	[System.Serializable]
	public class LeaderBoardResponse : AbstractServerResponse
	{
		public List<LeaderBoard> leaderboard;
	}

	/// <summary>
	/// win_ratio is a double while the totals are ints, so the ratio is taken as the server sends
	/// it rather than worked out here from total_win and total_match.
	/// </summary>
	[System.Serializable]
	public class LeaderBoard
	{
		public int normal_rank;
		public int smart_rank;
		public int user_id;
		public int total_win;
		public int total_match;
		public int total_lose;		
		public double win_ratio;
		public int level;
		public string name;
        public string profile_picture;
	}

	/// <summary>
	/// Reply type of GetChatHistory; chat_messages holds the messages returned for the clan_id
	/// sent, at most the requested limit of 20 if the server keeps it.
	/// </summary>
	[System.Serializable]
	public class GetChatHistoryResponse : AbstractServerResponse
	{
		public List<ChatMessages> chat_messages;
	}       

    /// <summary>
    /// Used directly as the reply type of GetDailyReward, carrying a status code and a message on
    /// top of whatever AbstractServerResponse declares.
    /// </summary>
    [System.Serializable]
    public class DailyReward : AbstractServerResponse
    {
        public int status;
        public string message;
    }
    #endregion
}

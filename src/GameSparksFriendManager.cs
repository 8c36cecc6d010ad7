/*
 * Builds a scrollable NGUI list of player entries and picks between the player's friends and
 * recently active players based on FacebookChallenge.ListMode. DisplayList destroys the current
 * entries and then sends asynchronous GameSparks requests. Their callbacks instantiate FriendEntry
 * prefabs into FriendsGrid and record them in m_friends. In friends mode, the wheel-online friends
 * request runs first and, when Facebook login is active, chains into the game-friends request, so
 * both sets land in one list. m_friends is the shared state that isFriendOnline searches and every
 * rebuild clears. A removed friend triggers a message box and a full rebuild.
 */
using UnityEngine;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Facebook.Unity;

public class GameSparksFriendManager : MonoBehaviour {

    public GameObject MessageBoxPrefab;
    public GoogleAnalyticsV4 googleAnalytics;
    public GameObject FriendEntryPrefab;
    public UIGrid FriendsGrid;
    public Transform BtnFacebookInvite;
    public Transform EmptyListContainer;
    public UIScrollView ScrollView;

    /// <summary>
    /// Every entry the request callbacks create is tracked here, so DisplayList and ClearGridItems
    /// can destroy them and isFriendOnline can search them.
    /// </summary>
    private List<GameObject> m_friends = new List<GameObject>();
    private static FacebookDelegate<IAppRequestResult> callback;

    void Start()
    {
        // The list is built once when the component starts; later rebuilds come from DisplayList
        // calls, such as the one after a friend is removed.
        DisplayList();   
    }

    /// <summary>
    /// Clearing happens up front, before any request is sent. The empty-list container is hidden
    /// here and only re-shown by a callback that ends with zero entries.
    /// </summary>
    public void DisplayList()
    {
        // Clear Grid
        for (int i = 0; i < m_friends.Count; i++)
        {
            Destroy(m_friends[i]);
        }
        m_friends.Clear();
        EmptyListContainer.gameObject.SetActive(false);

        // If ListMode is neither Friends nor RecentUsers, the grid is just left empty.
        if (FacebookChallenge.ListMode == MainMenuV2.MultiplayerListMode.Friends)
        {
            getWheelOnlineFriends();
            // This method hides the invite button when Facebook is not logged in and never
            // re-activates it.
            if (!MainMenuV2.IsFacebookLogin)
            {
                BtnFacebookInvite.gameObject.SetActive(false);
            }                         
        }
        else if (FacebookChallenge.ListMode == MainMenuV2.MultiplayerListMode.RecentUsers)
        {
            getRecentActivePlayers();
        }
    }

    private void getRecentActivePlayers()
    {
        // Recent players are requested per country, using the language code from SettingsManager
        // as the country code.
        new LogEventRequest_EVT_GET_RECENT_PLAYERS()
            .Set_countryCode(SettingsManager.Instance.LanguageCode)
            .Send((response) =>
            {
                // On error the failure is only logged, so the grid stays empty and the empty-list
                // container stays hidden.
                if (response.HasErrors)
                {
                    Debug.Log("Error Request Get Recent Players" + response.Errors.JSON);
                }
                else
                {
                    GSData scriptData = response.ScriptData;
                    // Each item in the recent_players list holds a player record and an optional
                    // wheelOnlinePlayer record.
                    List <GSData> recentPlayerList = scriptData.GetGSDataList("recent_players");
                    
                    foreach ( GSData recentPlayer in recentPlayerList)
                    {
                        GSData player = recentPlayer.GetGSData("player");
                        GSData wheelOnlineData = recentPlayer.GetGSData("wheelOnlinePlayer");                      

                        // The entry id is the string inside the player's _id object under $oid,
                        // and it is the value compared against the logged-in user below.
                        string id = player.GetGSData("_id").GetString("$oid");
                        string facebookId = player.GetGSData("externalIds").GetString("FB");                      
                        // Each player record must carry an online flag, because reading Value on a
                        // missing nullable bool throws.
                        bool online = player.GetBoolean("online").Value;
                        string displayName = string.Empty;
                        string avatarName = string.Empty;

                        displayName = player.GetString("displayName");
                        Debug.Log("Display Name:" + displayName);
                        
                        // The player's own displayName is the default. When wheelOnlinePlayer has
                        // META, both name and avatar come from there; otherwise avatarName stays
                        // empty.
                        if (wheelOnlineData != null && wheelOnlineData.ContainsKey("META"))
                        {
                            displayName = wheelOnlineData.GetGSData("META").GetString("displayName");
                            avatarName = wheelOnlineData.GetGSData("META").GetString("avatarName");
                        }
                       
                        // The logged-in user is skipped by comparing ids against the static
                        // GameSparksLoginManager.userId.
                        if (GameSparksLoginManager.userId != id)
                        {
                            GameObject friendEntry = NGUITools.AddChild(FriendsGrid.gameObject, FriendEntryPrefab);
                            FriendEntry entry = friendEntry.GetComponent<FriendEntry>();
                            entry.id = id;            
                            entry.displayName = displayName;
                            entry.avatarName = avatarName;
                            entry.isOnline = online;
                            entry.facebookId = facebookId;
                            entry.ToggleCancel = false;
                            entry.acceptMode = FriendEntry.AcceptMode.ISSUE_INVITE;
                            entry.googleAnalytics = googleAnalytics;
                            entry.IsWheelOnlineFriend = false;            

                            m_friends.Add(friendEntry);
                            // The grid is repositioned after each added child so layout stays
                            // current as entries arrive.
                            FriendsGrid.Reposition();
                        }
                        
                    }                    
                    // Recent-players mode never shows the empty-list container, even when nothing
                    // was added.
                    ScrollView.ResetPosition();  
                }
            });
    }

    /// <summary>
    /// Does the same teardown as DisplayList's first step, but also repositions the grid, and it
    /// neither sends requests nor touches the empty-list container.
    /// </summary>
    public void ClearGridItems()
    {
        for (int i = 0; i < m_friends.Count; i++)
        {
            Destroy(m_friends[i]);
        }
        m_friends.Clear();
        FriendsGrid.Reposition();
    }

    private void getFriends()
    {
        // Called only from the wheel-online callback, so these Facebook game friends are appended
        // after any wheel-online entries already in the grid.
        new ListGameFriendsRequest().Send((response) => {
            foreach (ListGameFriendsResponse._Player player in response.Friends) {

                GameObject friendEntry = NGUITools.AddChild(FriendsGrid.gameObject, FriendEntryPrefab);
                FriendEntry entry = friendEntry.GetComponent<FriendEntry>();
                entry.displayName = player.DisplayName;
                entry.id = player.Id;
                // The Facebook id is read from the player's ExternalIds under FB.
                entry.facebookId = player.ExternalIds.GetString("FB");
                entry.isOnline = player.Online.Value;
                entry.BackgroundColor = FriendEntry.BackgroundColorMode.Green;
                entry.ToggleCancel = false;
                entry.acceptMode = FriendEntry.AcceptMode.ISSUE_INVITE;
                entry.googleAnalytics = googleAnalytics;
                entry.IsWheelOnlineFriend = false;

                m_friends.Add(friendEntry);
                FriendsGrid.Reposition();
            }
            ScrollView.ResetPosition();
            // The count covers both lists, so the empty-list container appears only when
            // wheel-online friends and Facebook friends together produced nothing.
            if (m_friends.Count == 0)
            {
                EmptyListContainer.gameObject.SetActive(true);
            }
        });
    }

    private void getWheelOnlineFriends()
    {
        new LogEventRequest_EVT_LIST_WHEELONLINE_FRIENDS().Send((response) =>
        {
            if (response.HasErrors)
            {   
                Debug.Log("Wheel Online Friends List Error" + response.Errors.JSON);
            }
            else
            {
                GSData scriptData = response.ScriptData;
                // Each item in wheelOnlineFriends carries flat id, online, displayName and
                // avatarName fields.
                List<GSData> wheelOnlineFriends = scriptData.GetGSDataList("wheelOnlineFriends");

                foreach (GSData wheelOnlineFriend in wheelOnlineFriends)
                {
                    GameObject friendEntry = NGUITools.AddChild(FriendsGrid.gameObject, FriendEntryPrefab);
                    FriendEntry entry = friendEntry.GetComponent<FriendEntry>();
                    entry.id = wheelOnlineFriend.GetString("id");
                    entry.isOnline = wheelOnlineFriend.GetBoolean("online").Value;
                    entry.displayName = wheelOnlineFriend.GetString("displayName");
                    entry.avatarName = wheelOnlineFriend.GetString("avatarName");                  
                    entry.BackgroundColor = FriendEntry.BackgroundColorMode.Green;
                    // Only wheel-online entries get the REMOVE_FRIEND cancel mode and the removal
                    // subscription, so only they can trigger friendEntry_FriendRemoved.
                    entry.cancelMode = FriendEntry.CancelMode.REMOVE_FRIEND;
                    entry.acceptMode = FriendEntry.AcceptMode.ISSUE_INVITE;
                    entry.googleAnalytics = googleAnalytics;
                    entry.IsWheelOnlineFriend = true;

                    entry.OnFriendRemoved += friendEntry_FriendRemoved;

                    m_friends.Add(friendEntry);
                    FriendsGrid.Reposition();
                }
                ScrollView.ResetPosition();
            }
            // This check sits outside the error branch, so Facebook friends are still loaded when
            // the wheel-online request fails.
            if (MainMenuV2.IsFacebookLogin) 
            {
                getFriends();
            }
            else
            {
                // Without Facebook login the list is final at this point, and an error response
                // also leaves it at zero entries, which shows the container.
                if (m_friends.Count == 0)
                {
                    EmptyListContainer.gameObject.SetActive(true);
                }
            }
        });
    }

    /// <summary>
    /// Shows a message box without a spinner, inserting the removed entry's displayName into a
    /// localized format string. It then calls DisplayList, which destroys every entry, including
    /// the sender, and requests the lists again.
    /// </summary>
    void friendEntry_FriendRemoved(FriendEntry sender)
    {
        MessageBox box = instantiateMessageBox();
        box.ToggleSpinner = false;
        string message = string.Format(Localization.Get("WheelOnlineFriends_Removed"), sender.displayName);
        box.Message = message;
        DisplayList();
    }

    /// <summary>
    /// Searches linearly for the first entry whose id matches. It returns false when no entry
    /// matches or the list is empty, and the online flag reflects the state at the last load.
    /// </summary>
    public bool isFriendOnline(string playerId)
    {
        bool isFriendOnline = false;
        foreach ( GameObject friendEntry in m_friends)
        {
            FriendEntry entry = friendEntry.GetComponent<FriendEntry>();
            if (entry.id.Equals(playerId))
            {                
                isFriendOnline = entry.isOnline;
                break;
            }
        }
        return isFriendOnline;        
    }

    public void BtnBackToMenu()
    {
        // Application.LoadLevel switches to the scene named MainMenuRound, destroying this scene's
        // objects along with this component.
        Application.LoadLevel("MainMenuRound");
    }

    public void BtnFacebookShare()
    {
        DebugPanel.Log("FB Share", "Sending invite.");

        // Sends a Facebook app request with only the localized message set and every other
        // argument left null; the result callback just logs the raw result.
        FB.AppRequest(Localization.Get("Facebook_Share_Message"),
        null,
        null,
        null,
        null,
        null,
        null,
        delegate(IAppRequestResult result)
        {
            DebugPanel.Log("FB Share", result.RawResult);

        });

        // The analytics event is logged when the request is started, outside the callback, so it
        // is recorded whatever the request's outcome.
        googleAnalytics.LogEvent("Facebook Share App", "Facebook Share", "", 0);
    }

    /// <summary>
    /// Adds the prefab under the object named UI Root and returns the MessageBox component of its
    /// child named MessageBox, so the prefab must contain such a child.
    /// </summary>
    private MessageBox instantiateMessageBox()
    {        
        GameObject infoObject = NGUITools.AddChild(GameObject.Find("UI Root"), MessageBoxPrefab);
        MessageBox messageBox = infoObject.transform.FindChild("MessageBox").gameObject.GetComponent<MessageBox>();

        return messageBox;
    }
}

/*
 * Prepares the screen for accepting a challenge. Start fills the category popup from
 * QuestionManager according to the game mode saved in PlayerPrefs, plays audio if sound is on, and
 * shows both players' names and Facebook pictures. Popup callbacks record the chosen category and
 * question count, and OnAcceptStartGame sends them with a GameSparks AcceptChallengeRequest. On
 * success it records the local player as the challenged side.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class MultiplayerGameStart : MonoBehaviour
{
    public UILabel Player1DisplayNameLabel, Player2DisplayNameLabel;
    public UITexture Player1ProfilerPic, Player2ProfilePic;
    public UIPopupList CategoriesPopuList;

    string selectedCategoryName = string.Empty;
    private int selectedCategoryId;
    private int numberOfQuestions = 1;

	void Start () {

        GameMode mode = (GameMode)PlayerPrefs.GetInt(PrefKeys.GAME_MODE);

        CategoriesPopuList.items.Clear();

        if (mode == GameMode.FacebookFriends)
        {
            // The popup gets the manager's list object itself, not a copy, so edits to the popup's
            // items also change that list.
            CategoriesPopuList.items = QuestionManager.Instance.CloudCategories;
        }
        else
        {
            CategoriesPopuList.items = QuestionManager.Instance.Categories;
        }
        
        DebugPanel.Log("categories", "facebook friends", QuestionManager.Instance.CloudCategories);

        toggleSound();
        updatePlayerInformations();
	}

    public void OnCategorySelected()
    {
        var categories = UIPopupList.current.items;
        selectedCategoryName = UIPopupList.current.value;
        // The id is the position in the popup's items, for example 2 for the third entry, or -1 if
        // the name is not in the list.
        selectedCategoryId = categories.FindIndex(s => s == selectedCategoryName);
        Debug.Log("Category selected:" + selectedCategoryName + " index:" + selectedCategoryId);
    }

    public void OnNumberOfQuestionsSelected()
    {
        var value = UIPopupList.current.value;
        // TryParse writes 0 when parsing fails, so "10" gives 10 but an empty or non-numeric value
        // gives 0.
        int.TryParse(value, out numberOfQuestions);
    }

    void updatePlayerInformations()
    {
        Player1DisplayNameLabel.text = GameSparksLoginManager.displayName;
        Player2DisplayNameLabel.text = GameSparksChallengeManager.instance.challengerDisplayName;

        //fetch facebook pictures
        StartCoroutine(getFacebookProfilePicture(Player1ProfilerPic, GameSparksLoginManager.facebookId));
        StartCoroutine(getFacebookProfilePicture(Player2ProfilePic, GameSparksChallengeManager.instance.challengerFacebookId));
    }

    public void OnAcceptStartGame()
    {
        Dictionary<string, object> scriptData = new Dictionary<string, object>();

        scriptData.Add("language", SettingsManager.Instance.LanguageCode);
        scriptData.Add("selectedCategoryName", selectedCategoryName);
        // The count chosen in OnNumberOfQuestionsSelected, 1 until one is chosen.
        scriptData.Add("nmbrOfQuestions", numberOfQuestions);
        // The dictionary is wrapped as GameSparks request data and attached as the request's
        // script data.
        var requestData = new GSRequestData(scriptData);

        new AcceptChallengeRequest()
            .SetChallengeInstanceId(GameSparksChallengeManager.instance.acceptedChalangeId)
            .SetScriptData(requestData)
            .Send((response) =>
            {
                if (response.HasErrors)
                {
                    // On error the result is only logged, and the player mode in PlayerPrefs stays
                    // unchanged.
                    Debug.Log("Chalenge request error:" + response.Errors);                
                }
                else
                {
                    // Only the mode is stored here; no scene is loaded in this handler.
                    PlayerPrefs.SetInt(PrefKeys.CHALLENGE_PLAYER_MODE, (int)ChallengePlayerMode.Challenged);
                }
            });
    }

    IEnumerator getFacebookProfilePicture(UITexture profilePic, string fbId)
    {
        WWW www = new WWW("http://graph.facebook.com/" + fbId + "/picture?width=210&height=210");
        // Waits until the download finishes before reading it.
        yield return www;
        if (fbId != null)
        {
            // LoadImageIntoTexture replaces the 80x80 size with the downloaded image's size.
            Texture2D profileTex = new Texture2D(80, 80);
            www.LoadImageIntoTexture(profileTex);
            profilePic.mainTexture = profileTex;
        }
    }

    public void BtnBackToMenu()
    {
        Application.LoadLevel("MainMenuRound");
    }

    void toggleSound()
    {
        // Needs an AudioSource on the same GameObject, and playback starts from the beginning each
        // time Start runs.
        AudioSource audio = GetComponent<AudioSource>();

        if (SettingsManager.Instance.IsSoundOn)
        {
            audio.enabled = true;
            audio.Play();
        }
        else
        {
            audio.enabled = false;
        }
    }

}

/*
 * Shows a message popup with an optional button row, and it destroys itself ten seconds after
 * Start. One button opens the received-matches list: it stores the list mode in PlayerPrefs, then
 * loads the list scene unless that scene is already active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MessagePopup : MonoBehaviour {

    public Transform ButtonsContainer;
    public UILabel MessageTextLabel;
    public Transform Container;
    string messageText;
    public string MessageText
    {
        get
        {
            return messageText;
        }
        set
        {
            messageText = value;
            MessageTextLabel.text = messageText;
        }
    }

    public bool ToggleButtons
    {
        get
        {
            return ButtonsContainer.gameObject.activeSelf;
        }
        set
        {
            ButtonsContainer.gameObject.SetActive(value);
        }
    }

    void Start()
    {
        Container.gameObject.SetActive(true);
        // The delayed destroy is scheduled whether or not BtnClose is pressed; BtnClose only
        // deactivates the popup.
        Destroy(gameObject, 10);
    }

    public void BtnLoadReceivedList()
    {
        string sceneName = SceneManager.GetActiveScene().name;

        // When the list scene is already open, nothing is stored or reloaded.
        if (sceneName != "FacebookChallange")
        {
            // Stored before loading so that the next scene can read which list to show.
            PlayerPrefs.SetInt(PrefKeys.MULTIPLAYER_LIST_MODE, (int)MainMenuV2.MultiplayerListMode.ReceivedMatches);
            SceneManager.LoadScene("FacebookChallange");
        }
    }

    public void BtnClose()
    {
        this.gameObject.SetActive(false);
    }
}

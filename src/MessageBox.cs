/*
 * Runs a modal dialog that shows a message with optional buttons, a spinner, a countdown and a
 * close button. The callback overload of ShowMessage stores a target component and method names,
 * and the Message setter then shows the dialog; dialogDone or dialogClose later calls the stored
 * method by name through EventDelegate and destroys the dialog. The auto-close overload hides the
 * buttons and spinner, and a coroutine raises OnDialogClosed after the delay and destroys the
 * dialog. While ToggleTimer is on, FixedUpdate copies the remaining time into TimerLabel, and when
 * the countdown runs out, ButtonCloseDialog raises OnDialogClosed and destroys the parent object.
 */
using UnityEngine;
using System;
using System.Collections;

public class MessageBox : MonoBehaviour
{
    public CountdownTimer CoundownTimer;
    public UIButton PositiveButton;
    public UIButton CancelButton;
    public Transform Spinner;
    public UILabel MessageLabel;
    public UILabel TimerLabel;
    public UISprite CharacterSprite;
    public Transform CloseButton;

    public delegate void DialogClosedHandler();
    /// <summary>
    /// Raised by ButtonCloseDialog and autoClose, but not by dialogDone or dialogClose.
    /// </summary>
    public event DialogClosedHandler OnDialogClosed;
    /// <summary>
    /// Method names, not delegates: they are looked up on m_target by name when the dialog
    /// finishes.
    /// </summary>
    string m_closeCallback;
    string m_doneCallback;

    /// <summary>
    /// Set only when ShowMessage gets at least one non-null callback, so otherwise it keeps its
    /// earlier value.
    /// </summary>
    MonoBehaviour m_target;

    bool toggleTimer;

    bool toggleSpinner;
    
    public bool ToggleTimer
    {
        get
        {
            return toggleTimer;
        }
        set
        {
            toggleTimer = value;
            if (toggleTimer == true)
            {
                TimerLabel.gameObject.SetActive(true);
                // The handler is added once however often the timer is switched on, so the dialog
                // closes once when it runs out.
                CoundownTimer.StartCountdown();
                CoundownTimer.OnCountDownExceeded -= countDownTimer_OnCountDownExceeded;
                CoundownTimer.OnCountDownExceeded += countDownTimer_OnCountDownExceeded;
            }
            else
            {
                TimerLabel.gameObject.SetActive(false);
                CoundownTimer.Pause();
            }
        }
    }

    public int CharacterSpriteId
    {
        set
        {
            // For example, a value of 3 selects the sprite named "KARAKTER_3".
            CharacterSprite.spriteName = String.Format("KARAKTER_{0}", value);
        }
    }


    void countDownTimer_OnCountDownExceeded(CountdownTimer timer)
    {
        // ButtonCloseDialog destroys the dialog's parent first, so the label is null-checked
        // before it is used.
        ButtonCloseDialog();
        if (TimerLabel != null)
        {
            TimerLabel.gameObject.SetActive(false);
        }        
    }

    public bool ToggleSpinner
    {
        get
        {
            return toggleSpinner;
        }
        set
        {
            toggleSpinner = value;

            Spinner.gameObject.SetActive(value);
        }
    }

    public bool ToggleButtons
    {
        get
        {
            // Reads true unless both buttons are active. For example, with the positive button
            // shown and cancel hidden, it reads true.
            return !(PositiveButton.gameObject.activeSelf && CancelButton.gameObject.activeSelf);
        }
        set
        {
            if (PositiveButton != null)
            {
                PositiveButton.gameObject.SetActive(value);
            }

            if (CancelButton != null)
            {
                CancelButton.gameObject.SetActive(value);
            }
        }
    }

    [HideInInspector]
    string message;
    public string Message
    {
        get
        {
            return message;
        }
        set
        {
            message = value;
            // Activating the object here means that assigning Message alone is enough to show the
            // dialog.
            this.gameObject.SetActive(true);
            MessageLabel.text = message;
            // With both buttons visible, ToggleButtons reads false and the close button is hidden;
            // with either button hidden, the close button is shown.
            if (ToggleButtons)
            {
                CloseButton.gameObject.SetActive(true);
            }
            else
            {
                CloseButton.gameObject.SetActive(false);
            }
        }
    }


    bool toggleCloseButton;
    public bool ToggleCloseButton
    {
        get
        {
            return toggleCloseButton;
        }
        set
        {
            toggleCloseButton = value;
            CloseButton.gameObject.SetActive(value);
        }
    }
      
    void Start()
    {
        // Each button needs a child named "Label" with a UILabel, or this throws; the captions
        // come from localization keys.
        UILabel positiveBtnLabel = PositiveButton.transform.Find("Label").GetComponent<UILabel>();
        positiveBtnLabel.text = Localization.Get("Generic_PositiveButtonTitle");

        UILabel closeBtnLabel = CancelButton.transform.Find("Label").GetComponent<UILabel>();
        closeBtnLabel.text = Localization.Get("Generic_CloseButtonTitle");
    }

    void FixedUpdate()
    {
        // The label is refreshed once per fixed step, and only while the timer is on.
        if (toggleTimer == true)
        {
            TimerLabel.text = CoundownTimer.RemainingTime;
        }
    }

    public void ButtonCloseDialog()
    {
        ToggleSpinner = false;
        if (this.OnDialogClosed != null)
        {
            this.OnDialogClosed();
        }
        // Destroys the parent object, whereas dialogDone, dialogClose and autoClose destroy only
        // this object.
        DestroyImmediate(transform.parent.gameObject);
    }

    public void ShowMessage(MonoBehaviour target, string doneCallback, string closeCallback, string message)
    {
        // Both buttons become active here, so the Message setter below hides the close button.
        ToggleButtons = true;

        // A null callback clears any earlier one, so reusing the dialog fires no stale callback.
        m_doneCallback = null;
        m_closeCallback = null;
        if (doneCallback != null)
        {
            m_target = target;
            m_doneCallback = doneCallback;
        }

        if (closeCallback != null)
        {
            m_target = target;
            m_closeCallback = closeCallback;
        }

        // Assigned last, so the callbacks are stored before the dialog becomes visible.
        Message = message;
    }

    public void dialogDone()
    {
        if (m_target != null && m_doneCallback != null)
        {
            // EventDelegate finds the named method on m_target, and Execute invokes it before the
            // dialog is destroyed.
            EventDelegate ed = new EventDelegate(m_target, m_doneCallback);
            ed.Execute();
        }

        DestroyImmediate(this.gameObject);
    }

    public void dialogClose()
    {
        if (m_target != null && m_closeCallback != null)
        {
            EventDelegate ed = new EventDelegate(m_target, m_closeCallback);
            ed.Execute();
        }

        DestroyImmediate(this.gameObject);
    }

    public void ShowMessage(MonoBehaviour target, string message, float autocloseDelay)
    {
        ToggleButtons = false;
        ToggleSpinner = false;
        Message = message;
        // Buttons are off, so the Message setter shows the close button while the delay runs.
        StartCoroutine(autoClose(autocloseDelay));
    }

    IEnumerator autoClose(float delay)
    {
        // WaitForSeconds counts scaled game time in seconds.
        yield return new WaitForSeconds(delay);
        if (this.OnDialogClosed != null)
        {
            this.OnDialogClosed();
        }
        DestroyImmediate(this.gameObject);
    }
}

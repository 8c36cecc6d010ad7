/*
 * Help panel that tells OnHelpClosed subscribers it is closing, then destroys its own object.
 */
using UnityEngine;
public class Help : MonoBehaviour
{
    public delegate void HelpClosedHandler(Help help);
    public event HelpClosedHandler OnHelpClosed;

    void Start()
    {
        
    }
    public void BtnClose()
    {
        if (OnHelpClosed != null)
        {
            OnHelpClosed(this);
        }
        Destroy(gameObject);
    }
}

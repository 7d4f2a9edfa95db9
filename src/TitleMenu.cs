/*
 * Button handlers: start begins the scene flow from the title, and quit exits the application.
 */
using UnityEngine;

public class TitleMenu : MonoBehaviour
{
    public void OnClickStart()
    {
        FlowManager.StartFromTitle();
    }

    public void OnClickQuit()
    {
        Application.Quit();
    }
}

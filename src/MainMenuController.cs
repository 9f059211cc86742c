/*
 * Menu button handlers that start a game and reset lives, quit the application, or play a click
 * sound.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    public void StartGame()
    {
        ScenesManager.instance.StartGame();
        PlayerManager.instance.RestartLifes();
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void ButtonClicked()
    {
        SettingsController.instance.PlayBubblePop();
    }
}

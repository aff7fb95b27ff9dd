/*
 * Button handlers that restore normal time scale before loading a named scene, or quit the
 * application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour
{
    public void Clicked(string name)
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(name);
    }

    public void End()
    {
        Application.Quit();
    }
}

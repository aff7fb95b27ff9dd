/*
 * Once enabled, freezes game time and removes every live monster. Its button handlers either
 * restore normal time before loading a named scene or quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class Finished : MonoBehaviour
{
    void Start()
    {
        Time.timeScale = 0;
        Monster_Controller[] Monsters = FindObjectsOfType<Monster_Controller>();
        if(Monsters.Length != 0)
        {
            for(int i = 0; i < Monsters.Length; i++)
            {
                Destroy(Monsters[i].gameObject);
            }

        }
    }
    public void Clicked(string SceneName)
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneName);
    }
    public void Finish()
    {
        Application.Quit();
    }
}

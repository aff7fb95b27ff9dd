/*
 * Sets the window to 960 by 540, windowed, when it starts.
 */
using UnityEngine;

public class Screan : MonoBehaviour
{
    private void Start()
    {
        Screen.SetResolution(960, 540, false);
    }
    private void Update()
    {
        
    }
}

/*
 * Removes its own game object sixty seconds after it starts.
 */
using UnityEngine;

public class Destroy_Tetris : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, 60f);
    }

}

/*
 * Shows only the child piece whose index is num and hides the rest, re-applied every frame. num
 * must be a valid index into Tetris.
 */
using UnityEngine.UI;
using UnityEngine;

public class Tetris_Window_Image : MonoBehaviour
{
    public GameObject[] Tetris;


    public int num;

    private void Update()
    {
        Tetris[num].SetActive(true);
        for(int i = 0; i < num; i++)
        {
            Tetris[i].SetActive(false);
        }
        for (int i = num + 1; i < Tetris.Length; i++)
        {
            Tetris[i].SetActive(false);
        }
    }
}

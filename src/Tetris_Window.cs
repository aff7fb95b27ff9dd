/*
 * Each frame, passes the four upcoming piece indices that Spawn writes here to the four preview
 * images, in queue order. window_Image needs four entries, each with a Tetris_Window_Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tetris_Window : MonoBehaviour
{

    public GameObject[] window_Image;

    public int first;
    public int second;
    public int third;
    public int fourth;
    private void Update()
    {
        window_Image[0].GetComponent<Tetris_Window_Image>().num = first;
        window_Image[1].GetComponent<Tetris_Window_Image>().num = second;
        window_Image[2].GetComponent<Tetris_Window_Image>().num = third;
        window_Image[3].GetComponent<Tetris_Window_Image>().num = fourth;

    }
}

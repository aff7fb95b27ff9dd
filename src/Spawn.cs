using UnityEngine;

public class Spawn : MonoBehaviour
{
    public GameObject[] Tetris;

    public GameObject Tetris_Res;

    public float timer;

    bool first_Tetris;

    int num;

    int first;

    int second;

    int third;

    int fourth;

    int fifth;

    public void NewTetris()
    {
        // The spawner itself is moved to (5,17), in the spawn rows where a clash triggers game over.
        GameObject tetris = Instantiate(Tetris[first], transform.position = new Vector2(5, 17), Quaternion.identity);
        num++;
        FindObjectOfType<Shutter>().num = num;
        first = second;
        second = third;
        third = fourth;
        // The queue shifts one step and the hidden fifth pick becomes the last previewed piece.
        fourth = fifth;


        FindObjectOfType<Tetris_Window>().first = this.first;
        FindObjectOfType<Tetris_Window>().second = this.second;
        FindObjectOfType<Tetris_Window>().third = this.third;
        FindObjectOfType<Tetris_Window>().fourth = this.fourth;

        // fifth is drawn after the shift, so it always stays one piece ahead of the preview.
        fifth = Random.Range(0, Tetris.Length);
    }
    void Start()
    {
        first = Random.Range(0, Tetris.Length);
        second = Random.Range(0, Tetris.Length);
        third = Random.Range(0, Tetris.Length);
        fourth = Random.Range(0, Tetris.Length);
        fifth = Random.Range(0, Tetris.Length);
    }

    void Update()
    {

        // The preview is pushed every frame only until the first piece drops, one second in;
        // NewTetris updates it afterwards.
        if (first_Tetris == false)
        {
            timer += Time.deltaTime;
            FindObjectOfType<Tetris_Window>().first = this.first;
            FindObjectOfType<Tetris_Window>().second = this.second;
            FindObjectOfType<Tetris_Window>().third = this.third;
            FindObjectOfType<Tetris_Window>().fourth = this.fourth;
        }
        if (timer >= 1f)
        {
            NewTetris();
            timer = 0;
            first_Tetris = true;
        }


    }

}

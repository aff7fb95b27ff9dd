/*
 * Controls one falling piece on a 10 by 20 board whose locked blocks live in a static grid shared
 * by all pieces. Each frame it tries a shift, turn or fall step and undoes it when ValidMove
 * rejects the new spot. A blocked fall locks the blocks into the grid, clears full rows, disables
 * the piece and asks Spawn for the next piece unless a loss was detected.
 */
using UnityEngine.UI;
using UnityEngine;

public class TetrisBlock : MonoBehaviour
{

    public static int height = 20;
    public static int width = 10;
    /// <summary>
    /// Holds the transform of each locked block, indexed [x, y] with y = 0 at the bottom, and null
    /// where a cell is empty.
    /// </summary>
    public static Transform[,] grid = new Transform[width, height];
    public Vector3 rotaionPoint;
    public GameObject[] Tetris;


    private float previousTime;
    public float fallTime = 0.5f;
    public float TetrisRotation;

    bool Fail = false;
    int One_Fail;
    void Start()
    {
        // A new piece that spawns on placed blocks clashes in the spawn rows, which ends the game.
        ValidMove();
    }
    void Update()
    {
        if(Fail == false)
        {
            // Shifts and turns are ignored while time is frozen by the pause or finish screens.
            if (Input.GetKeyDown(KeyCode.LeftArrow) && Time.timeScale > 0)
            {
                transform.position += new Vector3(-1 , 0, 0);
                if (!ValidMove())
                {
                    transform.position -= new Vector3(-1, 0, 0);
                }
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow) && Time.timeScale > 0)
            {
                transform.position += new Vector3(1, 0, 0);
                if (!ValidMove())
                {
                    transform.position -= new Vector3(1, 0, 0);
                }
            }
            else if (Input.GetKeyDown(KeyCode.C) && Time.timeScale > 0)
            {
                transform.RotateAround(transform.TransformPoint(rotaionPoint), new Vector3(0, 0, 1), 90);
                if (!ValidMove())
                {
                    transform.RotateAround(transform.TransformPoint(rotaionPoint), new Vector3(0, 0, 1), -90);
                }
            }
            else if (Input.GetKeyDown(KeyCode.Space))
            {
                // 0.5 / 100000 is five microseconds, so the piece drops one row every frame until
                // Space is released.
                fallTime /= 100000;
            }
            else if (Input.GetKeyUp(KeyCode.Space))
            {
                fallTime = 0.5f;
            }
            

            // Time.time is scaled, so falling halts while paused. Holding Down cuts the interval
            // to a tenth, 0.05 seconds at the default.
            if (Time.time - previousTime > (Input.GetKey(KeyCode.DownArrow) ? fallTime / 10 : fallTime))
            {
                transform.position += new Vector3(0, -1, 0);
                if (!ValidMove())
                {
                    transform.position -= new Vector3(0, -1, 0);
                    // Blocks must be in the grid before rows are checked. Disabling the script
                    // then keeps this piece from moving again.
                    AddToGrid();
                    CheckForLines();
                    this.enabled = false;
                    if(One_Fail < 1)
                    {
                        FindObjectOfType<Spawn>().NewTetris();
                    }
                    
                }

                previousTime = Time.time;
            }

        }
    }
    void CheckForLines()
    {
        // Scanning from the top down means each row shifted into a cleared row was already found
        // not full. For example, full rows 3 and 4 clear as 4, then 3.
        for (int i = height - 1; i >= 0; i--)
        {
            if (HasLine(i))
            {
                DeleteLine(i);
                RowDown(i);
            }
        }
    }
    bool HasLine(int i)
    {
        for (int j = 0; j < width; j++)
        {
            if (grid[j, i] == null)
            {
                return false;
            }
        }
        return true;
    }
    void DeleteLine(int i)
    {
        for (int j = 0; j < width; j++)
        {
            Destroy(grid[j, i].gameObject);
            grid[j, i] = null;
        }

        // Each cleared row adds 0.2, so five rows fill an empty gauge.
        FindObjectOfType<Gage>().Plus_Gage(0.2f);

    }
    void RowDown(int i)
    {
        // This depends on DeleteLine having emptied row i first; otherwise row i would be copied
        // onto the row below it.
        for (int y = i; y < height; y++)
        {
            for (int j = 0; j < width; j++)
            {
                if (grid[j, y] != null)
                {
                    grid[j, y - 1] = grid[j, y];
                    grid[j, y] = null;
                    grid[j, y - 1].transform.position -= new Vector3(0, 1, 0);
                }
            }
        }
    }
    void AddToGrid()
    {
        foreach (Transform block in transform)
        {
            // Rounding absorbs float drift left by rotation, so a block maps to a whole cell.
            int ROUND_X = Mathf.RoundToInt(block.position.x);
            int ROUND_Y = Mathf.RoundToInt(block.position.y);

            grid[ROUND_X, ROUND_Y] = block;
        }
    }
    bool ValidMove()
    {
        foreach (Transform block in transform)
        {
            int ROUND_X = Mathf.RoundToInt(block.position.x);
            int ROUND_Y = Mathf.RoundToInt(block.position.y);

            // A block outside the board rejects the move without any loss check.
            if (ROUND_X < 0 || ROUND_X >= width || ROUND_Y < 0 || ROUND_Y >= height)
            {
                return false;
            }

            if (grid[ROUND_X, ROUND_Y] != null)
            {
                // A clash in the spawn rows, 17 and up, means the stack reached the top and the game
                // is lost.
                if(ROUND_Y >= 17)
                {
                    FindObjectOfType<Shutter>().On_Shutter();
                    One_Fail++;
                    Fail = true;
                    return false;
                }
                return false;
            }
        }
        return true;
    }
}

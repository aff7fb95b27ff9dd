/*
 * Spawns a monster at one fixed point, first fifteen seconds after start and then every five
 * seconds.
 */
using UnityEngine;

public class Monster_Spawn : MonoBehaviour
{
    public GameObject Monster;

    float timer;
    bool first_Monster;
    void Start()
    {
        timer = 0;
    }
    void Update()
    {
        timer += Time.deltaTime;
        if (first_Monster == false)
        {
            if (timer >= 15f)
            {
                Instantiate(Monster, new Vector2(37f, 31.25f), Quaternion.identity);
                first_Monster = true;
                // Resetting the timer to zero rather than subtracting drops each frame's
                // overshoot, so real gaps run slightly past the thresholds.
                timer = 0;
            }
        }
        else if(first_Monster == true)
        {
            if (timer >= 5f)
            {
                Instantiate(Monster, new Vector2(37f, 31.25f), Quaternion.identity);
                timer = 0;
            }

        }

    }
}

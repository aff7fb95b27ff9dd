/*
 * Runs the player. A key fires a bullet on a one-second cooldown, and Escape toggles a paused
 * settings panel. Lives shown as white or black icons are lowered through HP_Manager, and at zero
 * lives the finish panel is activated and input stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player_Attack : MonoBehaviour
{
    Animator anim;

    public GameObject bullet;

    public GameObject Setting;

    public GameObject Finished;

    public Image[] HPs;

    public int HP;

    float timer;

    bool On_Setting;
    void Start()
    {
        anim = GetComponent<Animator>();
        HP = 3;
    }
    void Update()
    {
        // With no lives left Update returns early, so firing, pausing and the cooldown all stop.
        if(HP == 0)
        {
            for(int i = HP; i < HPs.Length; i++)
            {
                HPs[i].color = Color.black;
            }
            this.Finished.SetActive(true);
            return;
        }

        // The cooldown keeps growing between shots and uses scaled time, so it does not advance
        // while paused.
        timer += Time.deltaTime;

        if (Input.GetKeyDown(KeyCode.A) && timer >= 1f)
        {
            anim.SetTrigger("Attack");
            Instantiate(bullet, new Vector2(-20f, 30.9f), Quaternion.identity);

            timer = 0;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!On_Setting)
            {
                Time.timeScale = 0;
                Setting.SetActive(true);
                On_Setting = true;
            }
            else
            {
                Time.timeScale = 1;
                Setting.SetActive(false);
                On_Setting = false;
            }
        }
        // HPs needs at least three entries, since HP can index up to three icons.
        for (int i = 0; i < HP; i++)
        {
            HPs[i].color = Color.white;
        }
        for (int i = HP; i < HPs.Length; i++)
        {
            HPs[i].color = Color.black;
        }
    }

    public void HP_Manager(int i)
    {
        // Only the sign of i counts: a positive value raises HP 1 or 2 by one (capped at 3), and a
        // negative value lowers HP 1 to 3 by one. Anything else leaves HP unchanged, so HP 1 with
        // i = 5 becomes 2.
        if(i > 0)
        {
            switch (HP)
            {

                case 3:
                    HP = 3;
                    break;
                case 2:
                    HP = 3;
                    break;
                case 1:
                    HP = 2;
                    break;
            }
        }
        else if(i < 0)
        {
            switch (HP)
            {
                case 3:
                    HP = 2;
                    break;
                case 2:
                    HP = 1;
                    break;
                case 1:
                    HP = 0;
                    break;
            }
        }
    }
}

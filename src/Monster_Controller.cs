/*
 * Drives one monster that walks left at Speed, shows a randomly chosen look and mirrors its HP on
 * a bar. It dies at zero HP, and touching the Player costs the player one life and removes the
 * monster.
 */
using UnityEngine;
using UnityEngine.UI;

public class Monster_Controller : MonoBehaviour
{
    public Image HP_Image;

    Animator anim;

    public int Speed;

    int Look;

    public float HP;

    float Xmove;

    void Start()
    {
        anim = GetComponent<Animator>();
        // The integer Range excludes 3, so Look is 0, 1 or 2, matching the three switch cases.
        Look = Random.Range(0, 3);
        HP = 100f;
        Xmove = transform.position.x;
    }
    void Update()
    {
        HP_Image.fillAmount = HP / 100;

        // Hit only lowers HP, so death is applied here on the next frame. Destroy is deferred, so
        // the rest of this Update still runs once.
        if(HP <= 0)
        {
            Destroy(gameObject);
        }

        switch (Look)
        {
            case 0:
                anim.SetBool("Dog", true);
                anim.SetBool("Bunny", false);
                anim.SetBool("Chameleon", false);
                break;
            case 1:
                anim.SetBool("Dog", false);
                anim.SetBool("Bunny", true);
                anim.SetBool("Chameleon", false);
                break;
            case 2:
                anim.SetBool("Dog", false);
                anim.SetBool("Bunny", false);
                anim.SetBool("Chameleon", true);
                break;
        }

        Xmove -= Time.deltaTime * Speed;
        transform.position = new Vector2(
            Xmove,
            transform.position.y
            );
    }
    public void Hit(float damage)
    {
        HP -= damage;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            FindObjectOfType<Player_Attack>().HP_Manager(-1);
            Destroy(gameObject);
        }
    }
}

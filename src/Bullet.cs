/*
 * Moves a projectile rightward and removes it after five seconds. When it hits a Monster, it deals
 * damage scaled by the current gauge fill and then drains the gauge a little.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public int speed;

    public float Damage;

    float Xmove;
    private void Start()
    {
        Xmove = transform.position.x;
        Destroy(gameObject, 5f);
    }
    private void Update()
    {
        Damage = FindObjectOfType<Gage>().Damage;
        Xmove += Time.deltaTime * speed;

        transform.position = new Vector2(
            Xmove,
            transform.position.y);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Monster")
        {
            // Range(0, 4) gives 0 to 3, so the drain is 0, 0.05, 0.10 or 0.15. A fill of 0.4 deals
            // 40 damage, and a full gauge removes all 100 HP of a monster.
            int Random_minus = Random.Range(0, 4);
            collision.GetComponent<Monster_Controller>().Hit(Damage * 100f);
            FindObjectOfType<Gage>().Minus_Gage(Random_minus * 0.05f);
            Destroy(gameObject);
        }
    }
}

/*
 * Moves a simple enemy back and forth each frame at 2 units per second, so about 3 units in each
 * 1.5 s leg, then turns and resets the leg timer from setmovet. Die, called by a stomp or a Phone
 * hit, stops the walk by disabling the script, flips the sprite, turns off the collider, pops the
 * enemy upward and destroys it after 3 s.
 */
using UnityEngine;

public class WanderingMob : MonoBehaviour
{
    private bool lmove;
    public float movet = 1.5f;
    public float setmovet = 1.5f;
    private float speed = 2f;

    void Start()
    {

    }

    void Update()
    {
        if (lmove)
        {
            transform.Translate(-speed * Time.deltaTime, 0f, 0f);
            transform.localScale = new Vector3(-1, 1, 1);
            movet -= Time.deltaTime;
            if (movet <= 0f)
            {
                lmove = false;
                movet = setmovet;
            }
        }
        else if (!lmove)
        {
            transform.Translate(speed * Time.deltaTime, 0f, 0f);
            transform.localScale = new Vector3(1, 1, 1);
            movet -= Time.deltaTime;
            if (movet <= 0f)
            {
                lmove = true;
                movet = setmovet;
            }
        }
    }
    public void Die()
    {
        this.enabled = false;
        SpriteRenderer spr = gameObject.GetComponentInChildren<SpriteRenderer>();
        spr.flipY = true;
        BoxCollider2D bc2d = gameObject.GetComponent<BoxCollider2D>();
        bc2d.enabled = false;
        Rigidbody2D rb2d = gameObject.GetComponent<Rigidbody2D>();
        rb2d.AddForce(new Vector2(0, 10), ForceMode2D.Impulse);
        Destroy(gameObject, 3);
    }
}

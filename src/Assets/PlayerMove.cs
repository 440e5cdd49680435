/*
 * Controls the player: arrow keys walk and jump, Q spawns a Phone attack, and collisions handle
 * ground, springs, exits, hazards and enemies. Jumps use two flags, jumpon for a ground jump and
 * the static ajump for one extra jump granted by leaving ground or by an MJ pickup. Enemy contact
 * either stomps the enemy or costs hit points, with a knockback and a 1 s blinking period.
 * UIControls, CamMove, MJ and Phone read or set the static fields CHP, Playerdead, ajump and flip.
 */
using UnityEngine;

public class PlayerMove : MonoBehaviour
{
    public GameObject Phone;
    private float speed = 7f;
    private float jspeed = 17f;
    public Rigidbody2D rb;
    private bool jumpon = true;
    private bool blink = true;
    private bool hit;
    private float hitt = 1f;
    private int MHP = 3;
    /// <summary>
    /// Static so the HUD can read it; Start resets it and Playerdead because static values outlive
    /// a scene reload.
    /// </summary>
    public static int CHP = 3;
    public static bool ajump;
    public static bool Playerdead;
    private bool atk = true;
    private float atkt = 1f;
    private Animator ani;
    private bool moving;
    private bool attacking;
    public static bool flip;
    // Use this for initialization
    void Start()
    {
        ani = gameObject.GetComponentInChildren<Animator>();
        Playerdead = false;
        CHP = MHP;
    }

    // Update is called once per frame
    void Update()
    {
        // Counts down the 1 s attack cooldown after each Phone spawn.
        if (!atk)
        {
            atkt -= Time.deltaTime;
            if (atkt <= 0f)
            {
                atkt = 1f;
                atk = true;
            }
        }
        if (moving)
        {
            ani.SetBool("Walking", true);
        }
        else
        {
            ani.SetBool("Walking", false);
        }

        if (attacking)
        {
            ani.SetBool("Attacking", true);
        }
        else
        {
            ani.SetBool("Attacking", false);
        }


        SpriteRenderer spr = GetComponent<SpriteRenderer>();
        if (hit)
        {
            // The player sits on layer 8 while hit and returns to layer 0 when the 1 s period
            // ends.
            gameObject.layer = 8;
            hitt -= Time.deltaTime;
            // Alpha alternates between 0.25 and 1 every frame, so the flicker speed follows the
            // frame rate.
            if (blink)
            {
                spr.material.color = new Color(spr.material.color.r, spr.material.color.g, spr.material.color.b, 0.25f);
                blink = !blink;
            }
            else if (!blink)
            {
                spr.material.color = new Color(spr.material.color.r, spr.material.color.g, spr.material.color.b, 1f);
                blink = !blink;
            }
            if (hitt <= 0f)
            {
                hit = false;
                gameObject.layer = 0;
                blink = true;
                hitt = 1f;
                spr.material.color = new Color(spr.material.color.r, spr.material.color.g, spr.material.color.b, 1f);
            }
        }
        // Holding both arrows runs Move left and then right in one frame, so the moves cancel and
        // the player ends facing right with flip false.
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            flip = true;
            moving = true;
            Move(true);
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            flip = false;
            moving = true;
            Move(false);
        }
        // Releasing either arrow stops the walk animation, even while the other is still held.
        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            moving = false;
        }
        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            moving = false;
        }
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            if (jumpon || ajump)
            {
                // Zeroing velocity makes every jump start from rest with the 17 impulse, whether
                // the player was rising or falling; the ground jump is spent before the extra one.
                rb.velocity = Vector3.zero;
                rb.AddForce(Vector3.up * jspeed, ForceMode2D.Impulse);
                if (jumpon)
                {
                    jumpon = false;
                }
                else if (ajump)
                {
                    ajump = false;
                }
            }
        }
        // Holding Q fires once per cooldown, and Wait clears the attack animation 0.5 s later.
        if (Input.GetKey(KeyCode.Q))
        {
            if (atk)
            {
                attacking = true;
                int p = 1;
                if (flip)
                {
                    p = -1;
                }
                // The Phone appears one unit to the facing side, matching where Phone places
                // itself each frame.
                Instantiate(Phone, new Vector3(transform.position.x + p * 1f, transform.position.y, 0), Quaternion.identity);
                Invoke("Wait", 0.5f);
                atk = false;
            }
        }
    }
    public void Wait()
    {
        attacking = false;
    }
    public void Die()
    {
        // Playerdead stops CamMove and shows the game-over logos; the object is removed after 1 s.
        Playerdead = true;
        this.enabled = false;
        SpriteRenderer spr = gameObject.GetComponentInChildren<SpriteRenderer>();
        spr.flipY = true;
        BoxCollider2D bc2d = gameObject.GetComponent<BoxCollider2D>();
        bc2d.enabled = false;
        rb.velocity = Vector3.zero;
        rb.AddForce(new Vector2(0, 10), ForceMode2D.Impulse);
        Destroy(gameObject, 1);
    }
    public void OnTriggerEnter2D(Collider2D col)
    {

        if (col.tag == "Danger")
        {
            Die();
        }
        if (col.tag == "Exit")
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Stages");
        }
    }
    public void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Spring")
        {
            // Counts only when the player is more than 0.5 above the spring's position, i.e.
            // landing on it from above.
            if (transform.position.y - 0.5f > col.transform.position.y)
            {
                rb.AddForce(new Vector2(0, 55), ForceMode2D.Impulse);
            }
        }
        if (col.gameObject.tag == "Ground")
        {
            if (transform.position.y - 0.5f > col.transform.position.y)
            {
                jumpon = true;
            }
        }
        if (col.gameObject.tag == "AMob")
        {
            // A stomp needs the player to be falling and more than 0.5 above the mob; it kills the
            // mob, bounces the player with 15, and the return skips the damage below.
            if (rb.velocity.y < 0)
            {
                if (transform.position.y - 0.5f > col.transform.position.y)
                {
                    AttackMob a = col.gameObject.GetComponent<AttackMob>();
                    a.Die();
                    rb.AddForce(new Vector2(0, 15), ForceMode2D.Impulse);
                    return;
                }
            }
            CHP--;
            if (CHP <= 0)
            {
                Die();
            }
            else
            {
                // Knockback pushes away from the mob: (-5, 6) when the mob is to the right, (5, 6)
                // otherwise.
                if (col.gameObject.transform.position.x > transform.position.x)
                {
                    rb.AddForce(new Vector2(-5, 6), ForceMode2D.Impulse);
                }
                else
                {
                    rb.AddForce(new Vector2(5, 6), ForceMode2D.Impulse);
                }
                hit = true;

            }
        }
        if (col.gameObject.tag == "CMob")
        {
            // A CMob cannot be stomped and costs 2 points: from 3, the first touch leaves 1 and
            // the second reaches -1 and calls Die.
            CHP -= 2;
            if (CHP <= 0)
            {
                Die();
            }
            else
            {
                if (col.gameObject.transform.position.x > transform.position.x)
                {
                    rb.AddForce(new Vector2(-5, 6), ForceMode2D.Impulse);
                }
                else
                {
                    rb.AddForce(new Vector2(5, 6), ForceMode2D.Impulse);
                }
                hit = true;

            }
        }
        if (col.gameObject.tag == "Mob")
        {
            if (rb.velocity.y < 0)
            {
                if (transform.position.y - 0.5f > col.transform.position.y)
                {
                    WanderingMob b = col.gameObject.GetComponent<WanderingMob>();
                    b.Die();
                    rb.AddForce(new Vector2(0, 15), ForceMode2D.Impulse);
                    return;
                }
            }
            CHP--;
            if (CHP <= 0)
            {
                Die();
            }
            else
            {
                if (col.gameObject.transform.position.x > transform.position.x)
                {
                    rb.AddForce(new Vector2(-5, 6), ForceMode2D.Impulse);
                }
                else
                {
                    rb.AddForce(new Vector2(5, 6), ForceMode2D.Impulse);
                }
                hit = true;
            }
        }
    }
    public void OnCollisionExit2D(Collision2D col)
    {
        if (col.gameObject.tag == "Ground")
        {
            if (transform.position.y - 0.5f > col.transform.position.y)
            {
                // Walking off ground swaps the ground jump for one extra jump, so the player can
                // still jump once in the air.
                jumpon = false;
                ajump = true;
            }
        }
    }
    /// <summary>
    /// Translates at 7 units per second and mirrors the x scale to face the direction of travel.
    /// </summary>
    public void Move(bool left)
    {
        if (left)
        {
            transform.Translate(-speed * Time.deltaTime, 0f, 0f);
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            transform.Translate(speed * Time.deltaTime, 0f, 0f);
            transform.localScale = new Vector3(1, 1, 1);
        }
    }
}

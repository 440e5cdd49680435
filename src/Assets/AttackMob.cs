/*
 * Drives a hopping enemy on a Rigidbody2D. Move repeats every 3 seconds and, when the jump flag is
 * set, hops up and sideways, alternating left and right. When a Player enters the trigger, Move
 * stops and the next OnTriggerStay2D starts Chase, which hops toward the player instead; leaving
 * the trigger swaps back. Both loops share the jump flag: ground contact sets it and each hop
 * clears it, so the mob hops at most once per landing. Die is called from outside, by a player
 * stomp or a Phone hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackMob : MonoBehaviour
{

    public Rigidbody2D rb;
    private bool lmove;
    private bool chasing;
    /// <summary>
    /// Starts true so the first Move hop fires before any Ground contact has been seen.
    /// </summary>
    private bool jump = true;
    public float movet = 1f;
    public float setmovet = 1f;
    private float speed = 2f;

    void Start()
    {
        StartCoroutine("Move");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Die()
    {
        StopAllCoroutines();
        jump = false;
        SpriteRenderer spr = gameObject.GetComponentInChildren<SpriteRenderer>();
        spr.flipY = true;
        BoxCollider2D bc2d = gameObject.GetComponent<BoxCollider2D>();
        bc2d.enabled = false;
        Rigidbody2D rb2d = gameObject.GetComponent<Rigidbody2D>();
        rb2d.AddForce(new Vector2(0, 10), ForceMode2D.Impulse);
        Destroy(gameObject, 3);
    }

    IEnumerator Chase()
    {
        Transform player = GameObject.Find("Player").transform;
        if (jump)
        {
            // The up and sideways impulses are each speed * 5 = 10.
            rb.AddForce(Vector3.up * speed * 5, ForceMode2D.Impulse);
            jump = false;
            if (player.position.x < transform.position.x)
            {
                transform.localScale = new Vector3(-1, 1, 1);
                rb.AddForce(Vector3.left * speed * 5, ForceMode2D.Impulse);
                // Set opposite to the chase direction, so if Move resumes, its next hop goes the
                // other way.
                lmove = false;
            }
            else
            {
                transform.localScale = new Vector3(1, 1, 1);
                rb.AddForce(Vector3.right * speed * 5, ForceMode2D.Impulse);
                lmove = true;
            }
        }
        yield return new WaitForSeconds(3);
        // Restarts itself by name after each wait, so the loop lasts until it is stopped by that
        // name or by StopAllCoroutines.
        StartCoroutine("Chase");
    }

    IEnumerator Move()
    {
        if (jump)
        {
            rb.AddForce(Vector3.up * speed * 5, ForceMode2D.Impulse);
            jump = false;
            if (lmove)
            {
                transform.localScale = new Vector3(-1, 1, 1);
                rb.AddForce(Vector3.left * speed * 5, ForceMode2D.Impulse);
                lmove = false;
            }
            else if (!lmove)
            {
                transform.localScale = new Vector3(1, 1, 1);
                rb.AddForce(Vector3.right * speed * 5, ForceMode2D.Impulse);
                lmove = true;
            }
        }
        yield return new WaitForSeconds(3);
        StartCoroutine("Move");
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Player")
        {
            StopCoroutine("Move");
            chasing = true;
        }
    }

    void OnTriggerStay2D(Collider2D col)
    {
        if (col.tag == "Player" && chasing)
        {
            // Clearing chasing here means only the first stay callback starts a Chase loop.
            StartCoroutine("Chase");
            chasing = false;
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.tag == "Player")
        {
            chasing = false;
            StopCoroutine("Chase");
            StartCoroutine("Move");
        }
    }
    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Ground")
        {
            jump = true;
        }
    }
    void OnCollisionExit2D(Collision2D col)
    {
        if (col.gameObject.tag == "Ground")
        {
            jump = false;
        }
    }
}

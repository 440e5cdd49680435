/*
 * Drives a walking enemy drawn at double scale. Move steps it left or right and turns after each
 * 1.5 s leg. When a Player enters the trigger, Move stops and the next stay callback starts Chase,
 * which steps toward the player each round; leaving the trigger swaps back. A Phone touching it
 * costs one of its two hit points and knocks it back, and hit then blocks further Phone hits until
 * Update has counted hitt down from 1 s. The second hit calls Die.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChasingMob : MonoBehaviour
{
    private bool lmove;
    private bool chasing;
    private bool hit;
    public float movet = 1.5f;
    public float setmovet = 1.5f;
    private float speed = 4f;
    private int hp = 2;
    private float hitt = 1f;

    void Start()
    {
        StartCoroutine("Move");
        hp = 2;
    }

    void Update()
    {
        if (hit)
        {
            hitt -= Time.deltaTime;
            if (hitt <= 0f)
            {
                hitt = 1f;
                hit = false;
            }
        }
    }

    IEnumerator Chase()
    {
        Transform player = GameObject.Find("Player").transform;
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(-2, 2, 2);
            // Each step moves speed * Time.deltaTime, e.g. 4 * 0.0167 ≈ 0.067 units at 60 fps; at
            // such rates the 0.01 s wait ends by the next frame, so it steps about once a frame.
            transform.Translate(-speed * Time.deltaTime, 0f, 0f);
            lmove = false;
        }
        else
        {
            transform.localScale = new Vector3(2, 2, 2);
            transform.Translate(speed * Time.deltaTime, 0f, 0f);
            lmove = true;
        }
        yield return new WaitForSeconds(0.01f);
        StartCoroutine("Chase");
    }

    IEnumerator Move()
    {
        if (lmove)
        {
            transform.Translate(-speed * Time.deltaTime, 0f, 0f);
            transform.localScale = new Vector3(-2, 2, 2);
            // movet sums the frame times of the steps; when it runs out, the direction flips and
            // the leg timer resets to setmovet.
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
            transform.localScale = new Vector3(2, 2, 2);
            movet -= Time.deltaTime;
            if (movet <= 0f)
            {
                lmove = true;
                movet = setmovet;
            }
        }
        yield return new WaitForSeconds(0.01f);
        StartCoroutine("Move");
    }

    public void Die()
    {
        this.enabled = false;
        StopAllCoroutines();
        SpriteRenderer spr = gameObject.GetComponentInChildren<SpriteRenderer>();
        spr.flipY = true;
        PolygonCollider2D pc2d = gameObject.GetComponent<PolygonCollider2D>();
        pc2d.enabled = false;
        Rigidbody2D rb2d = gameObject.GetComponent<Rigidbody2D>();
        rb2d.AddForce(new Vector2(0, 10), ForceMode2D.Impulse);
        Destroy(gameObject, 3);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Player")
        {
            StopCoroutine("Move");
            chasing = true;
        }
        if (col.tag == "Phone" && !hit)
        {
            hit = true;
            int p = 1;
            // p becomes -1 when the Phone is to the right, so the (p * 7, 7) impulse throws the
            // mob away from it.
            if (transform.position.x < col.transform.position.x)
            {
                p = -1;
            }
            hp--;
            Rigidbody2D rb2d = gameObject.GetComponent<Rigidbody2D>();
            // Zeroing velocity first makes the knockback the same whatever the mob was doing.
            rb2d.velocity = Vector3.zero;
            rb2d.AddForce(new Vector2(p * 7, 7), ForceMode2D.Impulse);
            if (hp <= 0)
            {
                Die();
            }

        }
    }

    void OnTriggerStay2D(Collider2D col)
    {
        if (col.tag == "Player" && chasing)
        {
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
}

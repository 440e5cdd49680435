/*
 * Runs the boss with two looping coroutines, one spawning Phone copies every 3 s and one spawning
 * Immortal copies every 5 s at the right side of the arena. Each Immortal clone that touches the
 * boss takes one of its three hit points, and the third hit calls Die.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss : MonoBehaviour
{
    public GameObject Immortal;
    public GameObject Phone;
    private int BHP = 3;

    // Use this for initialization
    void Start()
    {
        StartCoroutine("SendPhone");
        StartCoroutine("SendImmortal");
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator SendPhone()
    {
        // Integer Random.Range excludes 4, so sp is 0 to 3 and the spawn height is 1, 3, 5 or 7.
        int sp = Random.Range(0, 4);
        Vector3 pos = new Vector3(7, 2 * sp + 1, 0);
        Instantiate(Phone, pos, Quaternion.identity);
        yield return new WaitForSeconds(3);
        StartCoroutine("SendPhone");
    }

    IEnumerator SendImmortal()
    {
        int sp = Random.Range(0, 4);
        Vector3 pos = new Vector3(7, 2 * sp + 1, 0);
        Instantiate(Immortal, pos, Quaternion.identity);
        yield return new WaitForSeconds(5);
        StartCoroutine("SendImmortal");
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        // Matches the name that Instantiate gives a copy of Immortal.
        if (col.transform.name == "Immortal(Clone)")
        {
            BHP--;
            Destroy(col.gameObject);
            if (BHP <= 0)
            {
                Die();
            }
        }
    }

    public void Die()
    {
        this.enabled = false;
        StopAllCoroutines();
        SpriteRenderer spr = gameObject.GetComponentInChildren<SpriteRenderer>();
        spr.flipY = true;
        PolygonCollider2D bc2d = gameObject.GetComponent<PolygonCollider2D>();
        bc2d.enabled = false;
        Destroy(gameObject, 3);
    }
}

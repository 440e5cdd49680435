/*
 * Acts as the player's short-lived attack hitbox. Each frame it moves to one unit in front of the
 * player, on the side given by PlayerMove.flip, and mirrors its scale to match. It destroys itself
 * once 0.5 s has counted down and calls Die on any AMob or Mob it touches.
 */
using UnityEngine;

public class Phone : MonoBehaviour {

    private Transform player;
    private float Dcount = .5f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        player = GameObject.Find("Player").transform;
        Dcount -= Time.deltaTime;
        if (!PlayerMove.flip)
        {
            transform.localScale = new Vector3(1.5f, 3f, 1f);
            transform.position = new Vector3(player.position.x + 1f, player.position.y, transform.position.z);
        }
        else if (PlayerMove.flip)
        {
            transform.localScale = new Vector3(-1.5f, 3f, 1f);
            transform.position = new Vector3(player.position.x - 1f, player.position.y, transform.position.z);
        }
        if (Dcount <= 0f)
        {
            Destroy(gameObject);
        }
	}

    public void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "AMob")
        {
            AttackMob s = col.gameObject.GetComponent<AttackMob>();
            s.Die();
        }
        if (col.tag == "Mob")
        {
            WanderingMob s = col.gameObject.GetComponent<WanderingMob>();
            s.Die();
        }
    }
}

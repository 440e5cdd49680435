/*
 * Acts as an air-jump pickup. A Player touching it sets PlayerMove.ajump, and the pickup turns
 * invisible and untagged until Respawn, invoked 3 s later, restores its tag and alpha.
 */
using UnityEngine;

public class MJ : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnTriggerEnter2D(Collider2D col)
    {
        // The MJ tag check is what stops a second pickup while it is hidden.
        if(col.tag == "Player" && this.tag == "MJ")
        {
            PlayerMove.ajump = true;
            SpriteRenderer spr = GetComponent<SpriteRenderer>();
            spr.material.color = new Color(spr.material.color.r, spr.material.color.g, spr.material.color.b, 0);
            this.enabled = false;
            gameObject.tag = "Untagged";
            Invoke("Respawn", 3);
        }
    }

    public void Respawn()
    {
        this.enabled = true;
        gameObject.tag = "MJ";
        SpriteRenderer spr = GetComponent<SpriteRenderer>();
        spr.material.color = new Color(spr.material.color.r, spr.material.color.g, spr.material.color.b, 1);
    }
}

/*
 * Runs the HUD. Start hides the two game-over logos, and the first Update creates three heart
 * icons as children of this object. After that, each frame removes hearts as PlayerMove.CHP drops,
 * shows the logos on death, and reloads the current scene when R is held.
 */
using UnityEngine;

public class UIControls : MonoBehaviour
{

    public GameObject h;
    public GameObject gologo;
    public GameObject gologo2;
    private GameObject H1;
    private GameObject H2;
    private GameObject H3;
    private bool start = true;
    // Use this for initialization
    void Start()
    {
        SpriteRenderer spr = gologo.GetComponent<SpriteRenderer>();
        spr.material.color = new Color(spr.material.color.r, spr.material.color.g, spr.material.color.b, 0);
        SpriteRenderer spr2 = gologo2.GetComponent<SpriteRenderer>();
        spr2.material.color = new Color(spr2.material.color.r, spr2.material.color.g, spr2.material.color.b, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (start)
        {
            // Hearts sit 4 units apart at x -16, -12 and -8; start keeps this to one run.
            H1 = Instantiate(h, new Vector3(-16, 8.5f, 0), Quaternion.identity);
            H2 = Instantiate(h, new Vector3(-12, 8.5f, 0), Quaternion.identity);
            H3 = Instantiate(h, new Vector3(-8, 8.5f, 0), Quaternion.identity);
            H1.transform.parent = this.transform;
            H2.transform.parent = this.transform;
            H3.transform.parent = this.transform;
            start = false;
        }
        SpriteRenderer spr = gologo.GetComponent<SpriteRenderer>();
        SpriteRenderer spr2 = gologo2.GetComponent<SpriteRenderer>();
        if (PlayerMove.Playerdead)
        {
            spr.material.color = new Color(spr.material.color.r, spr.material.color.g, spr.material.color.b, 255);
            spr2.material.color = new Color(spr2.material.color.r, spr2.material.color.g, spr2.material.color.b, 255);
        }
        if (Input.GetKey(KeyCode.R))
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(Application.loadedLevelName);
        }
        // H3 goes at CHP 2, H2 at 1 and H1 at 0. Every heart goes once Playerdead is set, which
        // also covers a CMob hit that drives CHP below zero.
        if (PlayerMove.CHP <= 2 || PlayerMove.Playerdead)
        {
            Destroy(H3,0f);
        }
        if (PlayerMove.CHP <= 1 || PlayerMove.Playerdead)
        {
            Destroy(H2,0f);
        }
        if (PlayerMove.CHP == 0 || PlayerMove.Playerdead)
        {
            Destroy(H1,0f);
        }
    }
}

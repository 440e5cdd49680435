using UnityEngine;

public class StageButton : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SceneChange(int stage)
    {
        // Builds the scene name, so 2 loads "Stage2". That scene must be in the build settings.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Stage"+stage);
        Debug.Log(stage);
    }

    public void Goto(string sceneName)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
    }

    public void QuitThis()
    {
        // Application.Quit has no effect inside the editor.
        Application.Quit();
    }
}

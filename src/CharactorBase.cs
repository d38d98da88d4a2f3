using UnityEngine;

public class CharactorBase : MonoBehaviour {
    public bool IsFileExists(string path) {
        WWW www = new WWW(path);
        // Busy-waits on the main thread until the request ends; any error counts as the file
        // missing.
        while (!www.isDone) { }
        if (www.error == null) {
            www.Dispose();
            return true;
        }
        www.Dispose();
        return false;
    }

    // Use this for initialization
    protected void Start () {
	
	}
	
	// Update is called once per frame
    protected void Update () {
	
	}
}

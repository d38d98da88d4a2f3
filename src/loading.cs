/*
 * Loads a scene by name asynchronously, either at once or after a delay through a coroutine on
 * this component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class loading : MonoBehaviour 
{
	void Start () 
	{
	}
	

    public void OnNextScene(string next, float delay = 0f)
    {
        //开始异步读场景
        if (delay != 0f)
        {
            // Only a delay of exactly 0 loads at once; the coroutine stops if this object is
            // deactivated or destroyed, so the scene would never load.
            StartCoroutine(NextScene(next, delay));
        }
        else
        {
            SceneManager.LoadSceneAsync(next);
        }
    }

    IEnumerator NextScene(string next,float delay)
    {
        yield return new WaitForSeconds(delay);

        SceneManager.LoadSceneAsync(next);
    }

    void Update () 
	{	
	}
}

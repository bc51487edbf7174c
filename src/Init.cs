/*
 * Starts a coroutine on Awake that waits three seconds and then loads the "Prototype" scene by
 * name, replacing the current one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Init : MonoBehaviour {
	
	void Awake ()
    {
        StartCoroutine(DisplayCardboardRequirement());
    }

    IEnumerator DisplayCardboardRequirement()
    {
        yield return new WaitForSeconds(3);
        LoadScene();
    }

    void LoadScene()
    {
        SceneManager.LoadScene("Prototype");
    }
}

/*
 * Shows a loading background and loads a scene asynchronously while a slider follows the load's
 * progress. The static LoadLevel goes through Instance, which finds a Loading already in the scene
 * or adds one to a new GameObject. It then starts the loading coroutine on that instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class Loading : MonoBehaviour {
	public GameObject Back;
	public Slider Progress;

	static Loading instance = null;
	public static Loading Instance {
		get {
			if(instance == null) {
				instance = GameObject.FindObjectOfType<Loading>();
			}
			if(instance == null) {
				instance = new GameObject().AddComponent<Loading>();
			}
			return instance;
		}
	}
	public static void LoadLevel(string LevelName) {
		Instance.Back.SetActive(true);
		Instance.StartCoroutine(Instance.cr_LoadLevel(LevelName));
	}

	IEnumerator cr_LoadLevel(string LevelName) {
		yield return new WaitForEndOfFrame();
		AsyncOperation ao = SceneManager.LoadSceneAsync(LevelName);
		while(!ao.isDone) {
			Progress.value = ao.progress;
			yield return null;
		}
		yield return null;
		ao.allowSceneActivation = true;
	}
}

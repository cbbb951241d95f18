/*
 * Loads the scene whose build index the caller passes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevelUtil : MonoBehaviour {

	public void LoadLevel(int level) {
		SceneManager.LoadScene(level);

	}
}

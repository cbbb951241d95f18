/*
 * Holds scene-loading, pause and respawn handlers that call into the player found at Start. Most
 * loaders reset Time.timeScale to 1 so a paused game runs in the new scene. The static
 * checkpointPosition persists across scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {

	public static Vector3 checkpointPosition;

	PlayerController player;

	public GameObject healthPrefab;
	public GameObject healthPickups;

	public bool hasCheckpoint;	

	// Use this for initialization
	void Start () {
		// Looked up once; resumeGame and checkPointRespawn rely on it.
		player = FindObjectOfType<PlayerController>();
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void RestartLevel() {
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
		// Restores normal time in case the game was paused or stopped.
		Time.timeScale = 1;	
	}

	public void ExitLevel() {
		SceneManager.LoadScene("MainMenu");
	}
		
	public void LoadMainMenu() {
		SceneManager.LoadScene(0);
	}

	public void Play () {
		Time.timeScale = 1;
		SceneManager.LoadScene(1);
	}

	public void LoadLevel2 () {
		Time.timeScale = 1;
		SceneManager.LoadScene(3);
	}

	public void LoadLevel3(){
		Time.timeScale = 1;
		SceneManager.LoadScene(5);
	}

	public void LoadLevel4(){
		Time.timeScale = 1;
		SceneManager.LoadScene(7);
	}

	public void LoadLevel5(){
		Time.timeScale = 1;
		SceneManager.LoadScene(8);
	}

	public void LoadControlMenu(){
		SceneManager.LoadScene(10);
	}

	public void LoadStoryScene(){
		SceneManager.LoadScene(11);
	}

	public void LoadControlScene(){
		SceneManager.LoadScene(9);
	}

	public void resumeGame() {
		Time.timeScale = 1;
		player.PausePanel.SetActive(false);
	}

	public void checkPointRespawn() {
		if (hasCheckpoint) {
			// LoadScene completes on a later frame, so the following calls still act on the
			// current scene's player.
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
			player.gameOverPanel.SetActive (false);
			player.playerControl = true;
			player.PlayerDamage (-player.health);
			Time.timeScale = 1;
		}
		else {
			// Without a checkpoint this behaves the same as a full restart.
			RestartLevel();
		}
	}

	public void ExitGame() {
		Application.Quit ();
	}
}

/*
 * Copies the player's hit points onto a slider each frame and triggers game over when the value
 * falls to zero or below.
 */
using UnityEngine;

public class PlayerHealth : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(GameObject.FindGameObjectWithTag("Player")!=null){
			GetComponent<UnityEngine.UI.Slider>().value=GameObject.Find("GameController").GetComponent<GameController>().FPS.transform.GetComponentInChildren<FPSPlayer>().hitPoints;
			}
		// The gameOver flag stops GameOver from being called again on later frames.
		if(GetComponent<UnityEngine.UI.Slider>().value<=0 && !Constants.gameOver){
			Constants.gameOver=true;
			GameObject.Find("GameController").GetComponent<GameController>().GameOver();
		}
	}
}

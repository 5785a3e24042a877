/*
 * Level picker. Start unlocks entries up to the saved LastLevelUnLock and preselects the highest
 * one. LevelSelected moves the highlight and sets the 1-based Constants.level. Play always loads
 * Scene1, which reads that level.
 */
using UnityEngine;

public class LevelSelection : MonoBehaviour {

	string sceneName;
    public GameObject loading;
	public AudioClip buttonSound;
	public AudioSource aud;
	private int lastunlock;
   
	public GameObject[] levels;
	public GameObject[] hover;

	// Use this for initialization
	void Start () {
		
        loading = GameObject.Find("LoadingScreen");
        loading.SetActive(false);
		aud=GetComponent<AudioSource>();
		for (int i = 0; i < hover.Length; i++) {
			hover[i].SetActive(false);
		}
		// Depends on MainMenu having stored at least 1. For a saved value of 3, entries 0 to 2
		// have child 1 hidden and hover[2] is highlighted.
		lastunlock = PlayerPrefs.GetInt(Constants.LastLevelUnLock);
		for (int i = 0; i < lastunlock; i++)
		{
			levels[i].transform.GetChild(1).gameObject.SetActive(false);
		}
		Constants.level = lastunlock;
		hover [Constants.level - 1].SetActive (true);
		Debug.Log (Constants.level);
	}

	public void LevelSelected(int lvl){
		aud.PlayOneShot (buttonSound);
		Debug.Log (hover.Length);
		for (int i = 0; i < hover.Length; i++) {
			hover[i].SetActive(false);
		}
		hover [lvl - 1].SetActive (true);
		sceneName = "Scene1";
		Constants.level = lvl;
		Debug.Log (sceneName);
	}

	// Update is called once per frame
	void Update () {
	}
	public void Play()
	{
        sceneName = "Scene1";
		if (sceneName != null) {
			aud.PlayOneShot (buttonSound);
            loading.SetActive(true);
            Application.LoadLevel (sceneName);
		}
	}
	public void Back()
	{
		aud.PlayOneShot (buttonSound);
		Application.LoadLevel ("MainMenu");
	}
}

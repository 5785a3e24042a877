/*
 * Main menu. It seeds saved progress at level 1, plays a click sound on each button, and routes to
 * level selection, external store pages or an exit confirmation.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour {

   public GameObject splashScreen;
	public AudioClip buttonSound;
	public GameObject exitPopUp;
	public AudioSource aud;

	// Use this for initialization
	void Start () {
        Adds.instance.ShowAdmobBannerAd();
        // Seeds the key only when it is absent, so saved progress is kept; LevelSelection depends
        // on the value being at least 1.
        if (!PlayerPrefs.HasKey(Constants.LastLevelUnLock)){
			PlayerPrefs.SetInt(Constants.LastLevelUnLock,1);		
		}
		aud=GetComponent<AudioSource>();
	}
	

	IEnumerator waitForSplash()
	{
		yield return new WaitForSeconds (3.5f);
	}

	public void Yes()
	{
		aud.PlayOneShot (buttonSound);
		Application.Quit ();
	}
	public void No()
	{
		aud.PlayOneShot (buttonSound);
		exitPopUp.SetActive (false);
	}
	public void Play()
	{
        Adds.instance.ShowAdmobInterstitialAd();
        GoogleAnalytics.instance.LogScreen("Play Clicked");
        aud.PlayOneShot (buttonSound);
        Application.LoadLevel("LevelSelection");
      
    }

	public void MoreApps()
	{
		aud.PlayOneShot (buttonSound);
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }
	public void RateUs()
	{
		aud.PlayOneShot (buttonSound);
        Application.OpenURL("market://details?id=com.example.BorderSecurityForce");

    }
	void Update () {
		// Escape, which Unity also raises for the Android back button, opens the exit confirmation
		// rather than quitting; Yes then quits.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			ShowExitDialogue();
				}
	}
	public void ShowExitDialogue()
	{
		exitPopUp.SetActive (true);
	}
}

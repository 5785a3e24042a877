/*
 * Maps on-screen buttons to driving input for the vehicle tagged "car" by writing its
 * EVP.VehicleStandardInput fields on press and zeroing them on release. A gear button cycles a
 * counter and shows one of three indicator objects, and the throttle button reads which indicator
 * is visible to pick forward or reverse. Pause, resume, restart, menu and objective-dialog buttons
 * drive Time.timeScale and scene loading, and most handlers shrink the pressed button to 0.8 scale
 * as press feedback.
 */
using UnityEngine;
using System.Collections;

public class GameControl : MonoBehaviour
{
    /// <summary>
    /// Set once in Start and stays null if no object tagged "car" exists then; every driving
    /// handler dereferences it.
    /// </summary>
    EVP.VehicleStandardInput vehiclecontrols;
    public GameObject gearNeutral;
    public GameObject gearDrive;
    public GameObject gearReverse;
    /// <summary>
    /// Cycles 0, 1, 2, 3, 0 on each GearPress. Both 0 and 2 show the neutral indicator, 1 shows
    /// drive and 3 shows reverse.
    /// </summary>
    int gearNo = 0;


    public GameObject pauseDialoge;
    public GameObject ObjectiveDialoge;

    void Start()
    {
        if (GameObject.FindGameObjectWithTag("car"))
        {
            vehiclecontrols = GameObject.FindGameObjectWithTag("car").GetComponent<EVP.VehicleStandardInput>();
            
        }
    }

    void Update()
    {

    }

    public void GearPress()
    {
        Debug.Log("0");
        if (gearNo == 3)
        {
            gearNo = 0;
        }
        else
        {
            gearNo++;
        }
        Debug.Log("gearno : " + gearNo);
        if (gearNo == 0)
        {
            gearNeutral.SetActive(true);
            gearDrive.SetActive(false);
            gearReverse.SetActive(false);
        }
        else if (gearNo == 1)
        {
            Debug.Log("1");
            gearNeutral.SetActive(false);
            gearDrive.SetActive(true);
            gearReverse.SetActive(false);
        }
        else if (gearNo == 2)
        {
            gearNeutral.SetActive(true);
            gearDrive.SetActive(false);
            gearReverse.SetActive(false);
        }
        else if (gearNo == 3)
        {
            gearNeutral.SetActive(false);
            gearDrive.SetActive(false);
            gearReverse.SetActive(true);
        }
    }


    public void ButtonReleased(GameObject obj)
    {
        obj.transform.localScale = new Vector3(1, 1, 1);
    }
    public void RaceButtonPressed()
    {
        Debug.Log("race button clicked");
        // The gear is read from which indicator is visible, not from gearNo. With neutral shown,
        // both inputs are cleared and pressing does nothing.
        if (gearDrive.activeSelf)
        {
            vehiclecontrols.forwardInput = 1;
        }
        else if (gearReverse.activeSelf)
        {
            vehiclecontrols.forwardInput = 0;
            vehiclecontrols.reverseInput = 1;
        }
        else
        {
            vehiclecontrols.forwardInput = 0;
            vehiclecontrols.reverseInput = 0;
        }
    }
    /// <summary>
    /// Clears both directions whatever the gear, so releasing always stops throttle input; steering
    /// and handbrake keep their values.
    /// </summary>
    public void RaceButtonReleased()
    {
        vehiclecontrols.forwardInput = 0;
        vehiclecontrols.reverseInput = 0;
    }
    public void BreakButtonPressed()
    {
        Debug.Log("Break button clicked");
        vehiclecontrols.handbrakeInput = 1;
    }
    public void BreakButtonReleased()
    {
        Debug.Log("Break button clicked");
        vehiclecontrols.handbrakeInput = 0;
    }
    public void NosButtonPressed()
    {
        Debug.Log("shiftInput button clicked");
    }
    public void NosButtonReleased()
    {
        Debug.Log("shiftInput button clicked");
    }
    /// <summary>
    /// Steering is -1 for full left, +1 for full right and 0 for centred. Release resets it to 0
    /// even if the opposite button is still held.
    /// </summary>
    public void LeftButtonPressed(GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        vehiclecontrols.steerInput = -1;
    }
    public void LeftButtonReleased(GameObject obj)
    {
        obj.transform.localScale = new Vector3(1, 1, 1);
        vehiclecontrols.steerInput = 0;
    }
    public void RightButtonPressed(GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        vehiclecontrols.steerInput = 1;
    }
    public void RightButtonReleased(GameObject obj)
    {
        obj.transform.localScale = new Vector3(1, 1, 1);
        vehiclecontrols.steerInput = 0;
    }
    public void CameraSwitchPressed(GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
    }
    public void CameraSwitchReleased(GameObject obj)
    {
        obj.transform.localScale = new Vector3(1, 1, 1);
    }
    /// <summary>
    /// Time.timeScale 0 freezes physics and scaled-time waits until Resume, Restart or MainMenu
    /// sets it back to 1.
    /// </summary>
    public void PauseButtonClicked(GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        Time.timeScale = 0;
        pauseDialoge.SetActive(true);
    }
    public void ResumeButtonClicked(GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        Debug.Log("resume button clicked");
        Time.timeScale = 1;
        pauseDialoge.SetActive(false);
    }
    public void RestartButtonClicked(GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        // timeScale is global and persists across LoadLevel, so it is restored first or the
        // reloaded scene would start frozen.
        Time.timeScale = 1;
        Application.LoadLevel(Application.loadedLevel);
    }
    public void MainMenuClicked(GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        Time.timeScale = 1;
        Application.LoadLevel(0);
    }
    public void NextLevelButtonClicked(GameObject obj)
    {
		obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		Time.timeScale = 1;
        Application.LoadLevel(Application.loadedLevel);
    }
    /// <summary>
    /// Starts the delayed close, then plays the Animation on every child of the dialog's ninth
    /// child (index 8) in the same frame.
    /// </summary>
    public void ObjectiveDialogePlayPressed(GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        StartCoroutine(ObjectiveDialogeDisapear());
        for (int i = 0; i < ObjectiveDialoge.transform.GetChild(8).transform.childCount; i++)
        {
            ObjectiveDialoge.transform.GetChild(8).transform.GetChild(i).GetComponent<Animation>().Play();
        }
    }
    IEnumerator ObjectiveDialogeDisapear()
    {
        // WaitForSeconds counts scaled time, so this 1.1 s wait only elapses while timeScale is
        // above zero.
        yield return new WaitForSeconds(1.1f);
        Time.timeScale = 1;
        // The ninth child is moved up to the dialog's parent before the dialog is deactivated, so
        // it stays visible instead of being hidden along with its former parent.
        ObjectiveDialoge.transform.GetChild(8).transform.SetParent(ObjectiveDialoge.transform.parent.transform);
        ObjectiveDialoge.SetActive(false);
    }
}

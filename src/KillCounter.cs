using UnityEngine;

public class KillCounter : MonoBehaviour {

	// Use this for initialization
	void Start () {
    }
	
	// Update is called once per frame
	void Update () {
        // Shows kills against the target, for example "3/6".
        GetComponent<UnityEngine.UI.Text>().text = "" + Constants.totalKilled +"/" + Constants.numberOfEnemies;
	}

  

  
}

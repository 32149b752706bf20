using System.Collections.Generic;
using UnityEngine;

public class DifficultyDetector : MonoBehaviour {

    [System.Serializable]
    public class CarsInluded
    {
        public Transform[] cars;
    }

    public CarsInluded[] Levels;

	// Use this for initialization
	void Start () 
    {
        string markedS = GameManager.gameDifficulty;
        // Any value other than "Medium" or "Hard" falls back to Easy, index 0. Levels must hold at
        // least three entries.
        int markedLevel = markedS.Equals("Medium") ? 1 : markedS.Equals("Hard") ? 2 : 0;// 0-Easy,1-Medium, 2-Hard,

        List<Transform> deleted = new List<Transform>();
        foreach (Transform t in this.transform)
        {
            // Children not listed for the chosen difficulty are gathered first, because destroying
            // them while looping over the transform would change the child list.
            if (ParsResult.Find<Transform>(Levels[markedLevel].cars, t) == false)
            {
                deleted.Add(t);//do not Destroy inside foreach!
            }
        }
        foreach (Transform t in deleted)
        {
            Destroy(t.gameObject);
        }
	}
	
	// Update is called once per frame
	void Update () {
	}
}

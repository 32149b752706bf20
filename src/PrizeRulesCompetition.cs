/*
 * Fills in car buttons with a shared grid, which is taken from a RewardsChecker when one exists
 * and from the inspector otherwise.
 */
using UnityEngine;

public class PrizeRulesCompetition : MonoBehaviour {
    public UIGridSelected grid;

    public CarButton[] cars;

    void Start() {
        RewardsChecker rewardsChecker = FindObjectOfType(typeof (RewardsChecker)) as RewardsChecker;
        if (rewardsChecker != null) {
            grid = rewardsChecker.carsGrid;
        }
        for (int i = 0; i < cars.Length; i++) {
            cars[i].grid = grid;
            // The grid is assigned before setInfo is called.
            cars[i].setInfo();
        }
    }

    void OnOK() {
        Destroy(gameObject);
    }
}

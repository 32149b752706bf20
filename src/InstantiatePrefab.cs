using UnityEngine;

/// <summary>
/// Puts the AI opponents of a time trial on the track: one car from the AI car list at each spawn
/// point, created through the session so the replay records them.
/// </summary>
public class InstantiatePrefab : MonoBehaviour
{
	public static InstantiatePrefab instance;

	public Transform[] aiSpawnPoints;

	/// <summary>Session id of the first AI car; the others follow it.</summary>
	public int firstAICarId = 1000;

	void Awake()
	{
		instance = this;
	}

	/// <summary>Time trials only, and not in drift war or a replay (the replay creates its own cars).</summary>
	public void InitAI()
	{
		GameSession session = GameSession.instance;
		if (session == null || GameManager.IsFullReplay || session.gameLogicType != "time" || session.isDriftWar || aiSpawnPoints == null)
		{
			return;
		}
		AICarListData list = AICarListData.Get();
		if (list == null || list.cars == null || list.cars.Length == 0)
		{
			return;
		}
		for (int i = 0; i < aiSpawnPoints.Length; i++)
		{
			Transform point = aiSpawnPoints[i];
			if (point == null)
			{
				continue;
			}
			AICarData data = list.cars[i % list.cars.Length];
			CreateCarAction action = session.CreateCar(data.model, firstAICarId + i, point.position, point.forward, true, data.name);
			if (action != null && action.car != null)
			{
				action.car.gameObject.name = data.name;
			}
		}
	}
}

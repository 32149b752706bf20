using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A saved session: its name, players and recorded actions. Written to and read from a replay file
/// with each action's own Write and Read; every action starts with its TypeId, which picks the
/// class to read it back into.
/// </summary>
public class GameSessionData
{
	/// <summary>Version of the file layout; actions read newer fields only from newer files.</summary>
	internal const float Version = 0.2f;

	public string name = string.Empty;

	/// <summary>Replay slot the data was read from, -1 when it has not been saved.</summary>
	internal int slot = -1;

	internal List<GameSessionPlayer> players = new List<GameSessionPlayer>();

	internal List<GameAction> actions = new List<GameAction>();

	/// <summary>Copies the session's players and actions, so later recording does not change it.</summary>
	public void FillFrom(GameSession session)
	{
		name = Application.loadedLevelName;
		players.Clear();
		foreach (NetworkRigidbody car in session.cars)
		{
			if (car == null)
				continue;
			GameSessionPlayer p = new GameSessionPlayer();
			p.CarId = car.sessionId;
			p.Name = car.name;
			p.IsAI = car.IsAI;
			players.Add(p);
		}
		actions.Clear();
		for (LinkedListNode<GameAction> node = session.actions.First; node != null; node = node.Next)
		{
			actions.Add(node.Value.Copy());
		}
		Link(actions);
	}

	public T GetFirstAction<T>() where T : GameAction
	{
		foreach (GameAction a in actions)
		{
			T t = a as T;
			if (t != null)
				return t;
		}
		return null;
	}

	/// <summary>Seconds from the first action to the last one that ends before the game is over.</summary>
	public float GetPeriod()
	{
		float start = float.MaxValue;
		float end = 0f;
		foreach (GameAction a in actions)
		{
			start = Mathf.Min(start, a.TimeStart);
			end = Mathf.Max(end, a.TimeStart);
			if (a.TimeEnd < int.MaxValue)
				end = Mathf.Max(end, a.TimeEnd);
		}
		if (actions.Count == 0)
			return 0f;
		return end - start;
	}

	/// <summary>Fresh copies of the actions in a list the session can play.</summary>
	internal LinkedList<GameAction> CopyActions()
	{
		List<GameAction> copies = new List<GameAction>(actions.Count);
		foreach (GameAction a in actions)
			copies.Add(a.Copy());
		Link(copies);
		return new LinkedList<GameAction>(copies);
	}

	public byte[] Write()
	{
		using (MemoryStream ms = new MemoryStream())
		{
			BinaryWriter w = new BinaryWriter(ms);
			w.Write(Version);
			GameSessionUtil.WriteString(w, name);
			w.Write(players.Count);
			foreach (GameSessionPlayer p in players)
				p.Write(w);
			w.Write(actions.Count);
			foreach (GameAction a in actions)
				a.Write(w);
			w.Flush();
			return ms.ToArray();
		}
	}

	internal static GameSessionData Read(byte[] bytes)
	{
		GameSessionData data = new GameSessionData();
		using (MemoryStream ms = new MemoryStream(bytes))
		{
			BinaryReader r = new BinaryReader(ms);
			float version = r.ReadSingle();
			data.name = r.ReadString();
			int count = r.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				GameSessionPlayer p = new GameSessionPlayer();
				p.Read(r, version);
				data.players.Add(p);
			}
			count = r.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				ushort typeId = r.ReadUInt16();
				GameAction a = CreateAction(typeId);
				if (a == null)
				{
					// Actions carry no length, so nothing after an unknown one can be read.
					Debug.LogError("unknown action type " + typeId);
					break;
				}
				a.Read(r, version);
				data.actions.Add(a);
			}
		}
		Link(data.actions);
		return data;
	}

	private static GameAction CreateAction(ushort typeId)
	{
		switch (typeId)
		{
		case 1: return new SessionInitializeAction();
		case 2: return new SessionStartAction();
		case 3: return new SpawnConeAction();
		case 4: return new CarStateAction();
		case 5: return new BallStateAction();
		case 6: return new CreateCarAction();
		case 7: return new CollectConeAction();
		case 8: return new ShowGameOverAction();
		case 9: return new SmokeButtonAction();
		case 10: return new NosButtonAction();
		case 11: return new SlowButtonAction();
		case 12: return new SetTimeAction();
		case 13: return new EffectButtonAction();
		case 14: return new DestroyCarAction();
		case 15: return new VanishButtonAction();
		case 16: return new SirenButtonAction();
		case 17: return new AxleButtonAction();
		case 18: return new LaunchButtonAction();
		case 19: return new PortalButtonAction();
		case 20: return new SupplyButtonAction();
		case 25: return new FreeWillyWindowAction();
		case 26: return new TiggerCarAction();
		case 27: return new TyreHealthAction();
		}
		return null;
	}

	/// <summary>
	/// Chains the samples that playback interpolates between: each car's states, the ball states
	/// and the tyre health samples, in recording order.
	/// </summary>
	private static void Link(List<GameAction> list)
	{
		Dictionary<int, CarStateAction> lastCar = new Dictionary<int, CarStateAction>();
		BallStateAction lastBall = null;
		TyreHealthAction lastTyre = null;
		foreach (GameAction a in list)
		{
			CarStateAction car = a as CarStateAction;
			if (car != null)
			{
				CarStateAction prev;
				lastCar.TryGetValue(car.CarId, out prev);
				car.Prev = prev;
				car.Next = null;
				if (prev != null)
					prev.Next = car;
				lastCar[car.CarId] = car;
				continue;
			}
			BallStateAction ball = a as BallStateAction;
			if (ball != null)
			{
				ball.Next = null;
				if (lastBall != null)
					lastBall.Next = ball;
				lastBall = ball;
				continue;
			}
			TyreHealthAction tyre = a as TyreHealthAction;
			if (tyre != null)
			{
				tyre.Prev = lastTyre;
				tyre.Next = null;
				if (lastTyre != null)
					lastTyre.Next = tyre;
				lastTyre = tyre;
			}
		}
	}
}

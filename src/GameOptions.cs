/*
 * Maps each GameOptions.InputType to an int and serializes the map by hand through ISerializable,
 * writing and reading one value per enum name, so adding or renaming enum members changes which
 * keys a saved stream must hold.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;


public class GameOptions
{
    public enum InputType
    {
        Throttle,
        Brake,
        Steer,
        Clutch,
        Handbrake,
        ShiftUp,
        ShiftDown,
        StartEngine,
        FirstGear,
        SecondGear,
        ThirdGear,
        FourthGear,
        FifthGear,
        SixthGear,
        ReverseGear,
        Combined,
        InvertFFB,
        FFBGain,
        None
    }			
		    
}


[System.Serializable]
public class SaveData : ISerializable 
{
  /// <summary>
  /// Only inputMap entries are written by GetObjectData, so error and errorMsg are not saved.
  /// </summary>
  public bool error;
  public string errorMsg = string.Empty;
  
  public Dictionary<GameOptions.InputType, int> inputMap = new Dictionary<GameOptions.InputType, int>();  
	
	public SaveData()
	{            
	}

  /// <summary>
  /// Every enum name must be present in info, since GetValue throws if one is missing.
  /// </summary>
  public SaveData ( SerializationInfo info, StreamingContext ctxt)
  {        
    foreach(GameOptions.InputType stat in System.Enum.GetValues(typeof(GameOptions.InputType)))
    {
	    if(inputMap.ContainsKey(stat))
	    {
	    	inputMap[stat] = (int)info.GetValue(stat.ToString(), typeof(int));
	  	}
	  	else
	  	{
	  		inputMap.Add(stat, (int)info.GetValue(stat.ToString(), typeof(int)));
	  	}
 	  }  	               
  }

  public void GetObjectData ( SerializationInfo info, StreamingContext ctxt)
  {        
		foreach(GameOptions.InputType stat in System.Enum.GetValues(typeof(GameOptions.InputType)))
		{
			if(inputMap.ContainsKey(stat))
			{
				info.AddValue(stat.ToString(), inputMap[stat]); 
			}
			else
			{
				// Unmapped inputs are saved as -1, so every enum name is written.
				info.AddValue(stat.ToString(), -1); 
			}
		}
	}
}  

/*
 * Switches one behaviour in fects on as the active filter, remembered in lastId, and mirrors the
 * choice on each EffectsItem in the scene through Select; choosing the active id again switches it
 * off.
 */
using UnityEngine;

public class EffectsManager : MonoBehaviour {
  static EffectsManager _instance;
  public MonoBehaviour[] fects;
  int lastId = -1;

  public EffectsManager() {
  }

  /// <summary>
  /// Found in the scene on first access, then cached.
  /// </summary>
  public static EffectsManager instance {
    get {
      if(_instance == null) {
        _instance = GameObject.FindObjectOfType<EffectsManager>();
      }
      return _instance;
    }
  }

  /// <summary>
  /// Reset runs first, so calling twice with id 2 leaves it off, clears lastId and returns false.
  /// </summary>
  public bool EnableFilter(int id) {
    Reset();
    if(id == lastId) {
      lastId = -1;
      return false;
    }
    if(id >= 0 && id < fects.Length) {
      fects[id].enabled = true;
      lastId = id;
      return true;
    }
    return false;
  }

  public void ToggleFilter(int id, bool state) {
    fects[id].enabled = state;    
  }

  public void EnableFilter(EffectsItem eItem) {
    EffectsItem[] eItems = GameObject.FindObjectsOfType(typeof(EffectsItem)) as EffectsItem[];
    for(int i=0;i<eItems.Length;i++) {
      if(eItems[i] == eItem) {
        // The chosen item shows as selected only if its filter ended up on.
        eItems[i].Select(EnableFilter(eItems[i].id));
      } else {
        eItems[i].Select(false);
      }
    }
  }

  public void Reset() {
    for(int i=0;i<fects.Length;i++) {
      // Entries 3, 8 and 9 keep their state here; ResetAll switches them off too.
      if(i == 3 || i == 8 || i == 9) {        
      } else {
        fects[i].enabled = false;
      }
    }    
    
    EffectsItem[] eItems = GameObject.FindObjectsOfType(typeof(EffectsItem)) as EffectsItem[];
    foreach(EffectsItem item in eItems) {
      item.Select(false);
    }    
  }

  public void ResetAll() {
    for (int i = 0; i < fects.Length; i++) {
      fects[i].enabled = false;
    }    
    
    EffectsItem[] eItems = GameObject.FindObjectsOfType(typeof(EffectsItem)) as EffectsItem[];
    foreach(EffectsItem item in eItems) {
      item.Select(false);
    }    
  }  

}

// Stand-in for iTween: MoveTo adds an iTween to the target whose Update moves it linearly over "time" (after "delay"), then sends "oncomplete" (with "oncompleteparams") to "oncompletetarget" or the target.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }
    public enum LoopType { none }

    readonly Dictionary<string, object> m_Args = new Dictionary<string, object>();
    Vector3 m_From, m_To;
    float m_Time = 1f, m_Delay, m_Elapsed;
    bool m_IsLocal, m_Started, m_Done;

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        foreach (DictionaryEntry e in args) tween.m_Args[e.Key.ToString().ToLowerInvariant()] = e.Value;
        object v;
        if (tween.m_Args.TryGetValue("time", out v)) tween.m_Time = System.Convert.ToSingle(v);
        if (tween.m_Args.TryGetValue("delay", out v)) tween.m_Delay = System.Convert.ToSingle(v);
        if (tween.m_Args.TryGetValue("islocal", out v)) tween.m_IsLocal = (bool)v;
        if (tween.m_Args.TryGetValue("position", out v)) tween.m_To = v is Transform t ? (tween.m_IsLocal ? t.localPosition : t.position) : (Vector3)v;
    }

    // Stops every tween in the scene.
    public static void Stop()
    {
        foreach (iTween tween in FindObjectsOfType<iTween>())
        {
            tween.m_Done = true;
            Destroy(tween);
        }
    }

    void Update()
    {
        if (m_Done) return;
        if (m_Delay > 0f) { m_Delay -= Time.deltaTime; return; }
        if (!m_Started)
        {
            m_Started = true;
            m_From = m_IsLocal ? transform.localPosition : transform.position;
        }
        m_Elapsed += Time.deltaTime;
        // Always moves linearly and plays once, whatever "easetype" or "looptype" say; iTween
        // honours both and defaults to easeOutExpo.
        float k = m_Time > 0f ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f;
        Vector3 p = m_From + (m_To - m_From) * k;
        if (m_IsLocal) transform.localPosition = p; else transform.position = p;
        if (k >= 1f) Complete();
    }

    void Complete()
    {
        m_Done = true;
        Destroy(this);
        object method, target, param;
        if (!m_Args.TryGetValue("oncomplete", out method) || method == null) return;
        GameObject receiver = m_Args.TryGetValue("oncompletetarget", out target) && target is GameObject go ? go : gameObject;
        if (m_Args.TryGetValue("oncompleteparams", out param) && param != null)
            receiver.SendMessage(method.ToString(), param, SendMessageOptions.DontRequireReceiver);
        else
            receiver.SendMessage(method.ToString(), SendMessageOptions.DontRequireReceiver);
    }
}

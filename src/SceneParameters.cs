/*
 * Gives scene-wide settings through one shared component. Named string, texture, material and
 * color values can be checked with ParamExist and read with ParamValue. Instance returns the
 * component that ran Awake last. If none exists, it finds one in the scene, or creates a hidden
 * GameObject that carries one. Both lookups search the lists in the same order, and the first name
 * that matches wins.
 */
using UnityEngine;

public class SceneParameters : MonoBehaviour
{
    [System.Serializable]
    public class parameter
    {
        public string name;
        public string value;
    }
    [System.Serializable]
    public class TextureParameter
    {
        public string name;
        public Texture2D value;
    }
    [System.Serializable]
    public class MaterialParameter
    {
        public string name;
        public Material value;
    }
    [System.Serializable]
    public class ColorParameter
    {
        public string name;
        public Color value;
    }
    public Cubemap cubmap;
    public parameter[] parameters;
    public TextureParameter[] textureParameters;
    public MaterialParameter[] materialParameters;
    public ColorParameter[] colorParameter;
    private static SceneParameters instance;
    public int TurboSpeed;
    public bool DontGoThroughThings = true;
    public bool Interstellar;
    /// <summary>
    /// The lazy creation means callers never receive null, but a created instance has only default
    /// field values.
    /// </summary>
    public static SceneParameters Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(SceneParameters)) as SceneParameters;
                if (instance == null)
                {
                    GameObject obj = new GameObject("Scene Parameters");
                    obj.hideFlags = HideFlags.HideInHierarchy;
                    instance = obj.AddComponent<SceneParameters>();
                }
            }

            return instance;
        }
    }

    void Awake()
    {
        // A component that wakes later replaces any instance stored earlier.
        instance = this;
    }

    /// <summary>
    /// Checks strings, then textures, materials and colors. Only the last three lists are
    /// null-checked. Names are compared with Equals, so matching is exact and case-sensitive.
    /// </summary>
    public static bool ParamExist(string paramName)
    {
        for (int i = 0; i < Instance.parameters.Length; i++)
        {
            if (Instance.parameters[i].name.Equals(paramName))
            {
                return true;
            }
        }

        if (Instance.textureParameters != null)
        {
            for (int i = 0; i < Instance.textureParameters.Length; i++)
            {
                if (Instance.textureParameters[i].name.Equals(paramName))
                {
                    return true;
                }
            }
        }
        if (Instance.materialParameters != null)
        {
            for (int i = 0; i < Instance.materialParameters.Length; i++)
            {
                if (Instance.materialParameters[i].name.Equals(paramName))
                {
                    return true;
                }
            }
        }
        if (Instance.colorParameter != null)
        {
            for (int i = 0; i < Instance.colorParameter.Length; i++)
            {
                if (Instance.colorParameter[i].name.Equals(paramName))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns a boxed object that the caller must cast. For example, if "fog" is both a string and
    /// a color parameter, the string value is returned. On a miss it logs an error or an exception
    /// according to paramError and returns null; for any other paramError value it returns null
    /// without logging.
    /// </summary>
    public static System.Object ParamValue(string paramName, ParamError paramError = ParamError.DebugError)
    {
        for (int i = 0; i < Instance.parameters.Length; i++)
        {
            if (Instance.parameters[i].name.Equals(paramName))
            {
                return Instance.parameters[i].value;
            }
        }

        if (Instance.textureParameters != null)
        {
            for (int i = 0; i < Instance.textureParameters.Length; i++)
            {
                if (Instance.textureParameters[i].name.Equals(paramName))
                {
                    return Instance.textureParameters[i].value;
                }
            }
        }
        if (Instance.materialParameters != null)
        {
            for (int i = 0; i < Instance.materialParameters.Length; i++)
            {
                if (Instance.materialParameters[i].name.Equals(paramName))
                {
                    return Instance.materialParameters[i].value;
                }
            }
        }
        if (Instance.colorParameter != null)
        {
            for (int i = 0; i < Instance.colorParameter.Length; i++)
            {
                if (Instance.colorParameter[i].name.Equals(paramName))
                {
                    return Instance.colorParameter[i].value;
                }
            }
        }

        switch (paramError)
        {
            case ParamError.DebugError:
                Debug.LogError(paramName + " parameter not exist");
                break;
            case ParamError.DebugExpetion:
                Debug.LogException(new System.Exception(paramName + " parameter not exist"));
                break;
        }
        return null;
    }
}

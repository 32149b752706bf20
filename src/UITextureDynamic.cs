/*
 * Loads a Texture2D from Resources by a themed path and shows it through a UITexture widget on the
 * same GameObject, adding that widget when it is missing. Set builds the path
 * "theme1/<resolution>/[language/]file", gives the widget a material and puts the loaded texture
 * on it; when shareMaterial is true, materials are cached per file name in a static dictionary
 * that every instance uses. SetTexture shows a texture supplied by the caller instead and keeps it
 * in overrideFile, so Set2 (called from OnEnable) restores it rather than reloading from
 * Resources; assigning File clears that override. OnEnable, OnDisable and SetEnabled copy this
 * component's enabled state onto the UITexture.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode()]
public class UITextureDynamic : MonoBehaviour
{
    /// <summary>
    /// The cast in Set and SetTexture converts by underlying number, so the member order here
    /// decides which UIWidget.Pivot each value becomes.
    /// </summary>
    public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

    /// <summary>
    /// When true, Set adds Translations.CurrentLanguage as an extra folder before the file name;
    /// the defaultFile fallback path never includes the language.
    /// </summary>
    public bool localize = false;
    /// <summary>
    /// Fallback file that Set loads when the main path gives no texture; it is skipped when null,
    /// empty or equal to file.
    /// </summary>
    public string defaultFile = null;

    /// <summary>
    /// The cache is keyed by the bare file name, not the full path, so the same name under another
    /// resolution or language reuses one material, and each Set that uses it overwrites its
    /// mainTexture.
    /// </summary>
    static Dictionary<string, Material> sharedMaterials = new Dictionary<string, Material>();

    [SerializeField] string file;
    public string File { get { return file; } 
        set { 
            // Reloads when the name changes, or when a SetTexture override is active even if the
            // name is the same, so assigning the current name drops the override and reloads from
            // Resources.
            if ( (file != value)||(overrideFile!=null) ){ 
                file = value; 
                Set(); 
            } 
            // Cleared on both branches, so after any assignment Set2 uses the file path.
            overrideFile=null;
        } 
    }
    
    UITexture texture;
    public Pivot pivot = Pivot.Center;

    
    string oldFile;
    [SerializeField] Color color = Color.white;

    public Color TextureColor
    {
            get { return color; }
            // Finds or adds the UITexture lazily so a colour can be applied before Set has run;
            // the stored colour is applied again by every later Set or SetTexture.
            set { if (color != value) { color = value; if(texture == null) { texture = gameObject.GetComponent<UITexture>(); if (texture == null) { texture = gameObject.AddComponent<UITexture>(); } } texture.color = color; } }
    }
   
    public UITexture Texture { get { return texture; } }
    [SerializeField] bool isVideo = false;
    public bool IsVideo { get { return isVideo; } set { isVideo = value; } }

    public List<Vector2> uv = new List<Vector2>();
    public bool shareMaterial = true;

    void Awake()
    {
       // The texture reference is null until Set or SetTexture runs, so only a fresh component
       // loads here.
       if (texture == null) 
        {
            Set();
        }
    }

    /// <summary>
    /// Texture last given to SetTexture; non-null means the widget shows it instead of the file,
    /// until File is assigned or SetTexture gets null.
    /// </summary>
    Texture2D overrideFile = null;
   
    public void Set2()
    {
        if (overrideFile != null)
        {
            SetTexture(overrideFile);
        }
        else
            Set();
    }

    public void Set()
    {

        var folder = "theme1";
        // With file "logo" the path becomes "theme1/<resolution>/logo", or
        // "theme1/<resolution>/<language>/logo" when localize is set.
        var resolution = QualityManager.gui_theme_reselution;

        texture = gameObject.GetComponent<UITexture>();
        if (texture == null)
        {
            texture = gameObject.AddComponent<UITexture>();
        }

        // Copies this component's enabled flag, so a disabled component leaves the widget hidden.
        texture.enabled = enabled;
        texture.pivot = (UIWidget.Pivot) pivot;
        texture.color = color;
        // SetUV fills this list with the four corners of one sprite-sheet cell.
        texture.uv = uv;

        var path = folder + "/" + resolution + "/" + file;
        if (localize)
        {
            path = folder + "/" + resolution + "/" + Translations.CurrentLanguage + "/" + file;
        }

        // A missing asset, or one that is not a Texture2D, yields null through the as cast and
        // falls through to the defaultFile branch.
        Texture2D t = Resources.Load(path, typeof(Texture2D)) as Texture2D;

        if (t != null)
        {
            // Also checks the cached entry for null, because a destroyed material compares equal
            // to null in Unity and must be replaced.
            if (shareMaterial && sharedMaterials.ContainsKey(file) && sharedMaterials[file] != null)
            {
                texture.material = sharedMaterials[file];
            }
            else
            {
                Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
                if (shareMaterial)
                {
                    sharedMaterials[file] = material;
                }
                texture.material = material;
            }

            texture.material.mainTexture = t;
        }
        else if (!string.IsNullOrEmpty(defaultFile))
        {
            // If defaultFile also fails to load, the widget keeps whatever material it already
            // had.
            if (defaultFile != file)
            {
                path = folder + "/" + resolution + "/" + defaultFile;
                t = Resources.Load(path, typeof(Texture2D)) as Texture2D;
                if (t != null)
                {
                    if (shareMaterial && sharedMaterials.ContainsKey(defaultFile) && sharedMaterials[defaultFile] != null)
                    {
                        texture.material = sharedMaterials[defaultFile];
                    }
                    else
                    {

                        Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
                        if (shareMaterial)
                        {
                            sharedMaterials[defaultFile] = material;
                        }

                        texture.material = material;
                    }

                    texture.material.mainTexture = t;
                }
            }
        }
        else if (texture)
        {
            // Without a default file, a failed load leaves a fresh material with no texture, so
            // the previous image is not shown.
            texture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        }
        oldFile = file;
    }

    /// <summary>
    /// Keeps the x scale and sets y to match the video's aspect ratio; for x = 2 and 1920×1080, y =
    /// 2 × 1080 / 1920 = 1.125. A zero width returns early to avoid dividing by zero.
    /// </summary>
    public void SetVideoSize(int width, int height)
    {
        if (width == 0) return;

        Vector3 scale  = transform.localScale;
        scale.y = scale.x * height / width;

        transform.localScale = scale;
    }


    /// <summary>
    /// Needs a texture reference from Set or SetTexture; OnDisable sets it back to null.
    /// </summary>
    public void SetMaterial(Material m)
    {
       texture.material = m;
    }

    /// <summary>
    /// Applies enabled, pivot and colour again but not uv; a null t only clears the override and
    /// leaves the current material as it is.
    /// </summary>
    public void SetTexture(Texture2D t)
    {
        overrideFile = t;

        texture = gameObject.GetComponent<UITexture>();
        
        if (texture == null)
        {
            texture = gameObject.AddComponent<UITexture>();
        }

        texture.enabled = enabled;
        texture.pivot = (UIWidget.Pivot)pivot;
        texture.color = color;

       if (t != null)
        {

           
            // Creates a material when none exists or the current one is shared, so only this
            // widget's own material gets its mainTexture replaced.
            if (texture.material == null || sharedMaterials.ContainsValue(texture.material))
            {
                texture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
            }

            texture.material.mainTexture = t;
	    }
        oldFile = file;
    }
    public void MarkAsChanged()
    {
       
        if(texture){
            texture.MarkAsChanged();
        }
    
    }

	// Use this for initialization
	void Start () 
    {
	    
	}

    /// <summary>
    /// Picks one cell of a sheet whose index 0 is the top-left cell, counting left to right and
    /// then downwards. With index 10 and the defaults, column = 2 and row = 15 − 1 = 14; cells are
    /// 0.125 × 0.0625, so u runs 0.25–0.375 and v runs 0.875–0.9375.
    /// </summary>
    public void SetUV( int index, int columns = 8, int rows = 16 )
    {
       
        int _columns = index % columns;
        int _rows = (rows - 1) - (index / columns);

        float x_size = 1.0f / columns;
        float y_size = 1.0f / rows;

        // Corners are added in the order top-right, bottom-right, bottom-left, top-left.
        uv.Clear();
        //1
        uv.Add( new Vector2(_columns * x_size + x_size , _rows * y_size + y_size) );
        //4
        uv.Add(new Vector2(_columns * x_size + x_size, _rows * y_size) );
        //2
        uv.Add(new Vector2(_columns * x_size , _rows * y_size ) );
        //3
        uv.Add(new Vector2(_columns * x_size , _rows * y_size + y_size) );
       

        MarkAsChanged();
       
    }

   

    void OnEnable()
    {
        
        // OnDisable clears the reference, so each re-enable runs Set2 again and either restores
        // the override or reloads the file.
        if (texture == null)
        {
            Set2();
        }
        if(texture){
            texture.enabled = true;
        }
	
        // Also enables a UITexture that the reference did not cover, such as one found after Set2
        // failed to assign it.
        UITexture comp = GetComponent<UITexture>();
        if(comp){
          comp.enabled = true;
        }
	}

    void OnDisable()
    {
            if (texture)
            {
                texture.enabled = false;
           }

            // Forces the next OnEnable to rebuild the widget through Set2.
            texture = null;
        

        UITexture comp = GetComponent<UITexture>();
        if(comp){
           comp.enabled = false;
        }
    }


    void OnDestroy()
    {
        texture = null;
    }

    public void SetEnabled(bool state)
    {
        // Changing enabled makes Unity call OnEnable or OnDisable, and OnDisable nulls texture, so
        // the widget is looked up again below.
        enabled = state;
        if (texture == null)
            texture = gameObject.GetComponent<UITexture>();


        if (texture) 
        { 
            texture.enabled = state; 
        }
    }
   
}

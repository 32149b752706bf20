/*
 * Tracks a player transform along waypoint paths, with one path active at a time. Each enabled
 * frame, pathCheck finds the nearest point on the current segment and advances segment by segment.
 * It starts a timer when the player first comes within pathMaxWidth, restarts progress past
 * failDistance, and grades each segment by distance through wayPointsPath. Running scores go to
 * pathFollowGUI, or to InitializeSystem if there is no GUI, about once per checkProgressDuration.
 * When the path reports it is finished, tracking stops until switchToNextPath activates the next
 * path.
 */
using UnityEngine;

public class playerFollowPath : MonoBehaviour {

    public Transform m_playerTransform;
    public GameObject[] paths;
    public GameObject path;
    private GameObject lastPath;
    /// <summary>
    /// Within pathMinWidth a segment scores 0. pathMaxWidth is both the distance that scores 1 and
    /// the distance needed to begin, and going beyond failDistance resets progress.
    /// </summary>
    public float pathMinWidth = 0.5f;
    public float pathMaxWidth = 1.5F;
    public float failDistance = 2;
    /// <summary>
    /// This is the minimum movement between samples; smaller moves skip the distance checks for
    /// that frame.
    /// </summary>
    public float StepSize = 0.2f;
    public float duration = -1;
    public float pathDuration = -1;
    public bool inEditorDrawPaths = true;
    /// <summary>
    /// Advanced by at most one per sample in pathCheck and set back to 0 by resetPPath.
    /// </summary>
    public int currentPlace = 0;
    public float playerDist = 0;
    public float playerAngle = 0;
    public bool isInsidePath = false;
    public float startPathTime = 0;
    public float checkProgressDuration = 1;
    public GameObject nodeOnPath;

    private Vector3 lastPlayerPos = Vector3.zero;
    private float lastCheckTime = 0;
    private int lastCheckPlace = 0;

    /// <summary>
    /// Set by the first Start to run and by OnDrawGizmos in the editor; any further instance only
    /// logs an error.
    /// </summary>
    public static playerFollowPath currentPlayer;
    private bool isPathFinished = false;
    private bool isEnabled = true;

    private bool errorRaised = false;

    public Transform playerTransform{
        get { 
            return m_playerTransform;
        }
        set {
            if (value != m_playerTransform) {
                m_playerTransform = value;
                // Assigning a different transform restarts progress on the current path, so path
                // must already carry a wayPointsPath.
                resetPPath(path.GetComponent<wayPointsPath>());
            }
        }
    }

    void OnDrawGizmos()
    {
        currentPlayer = this;
    }

    // Use this for initialization
    void Start()
    {
        if (currentPlayer == null) {
            currentPlayer = this;
        }
        else if(currentPlayer != this) {
            Debug.LogError("more than ine player in the scene !!!");
        }
        for (int i = 0; i < paths.Length; i++)
        {
            if (paths[i])
            {
                paths[i].SetActiveRecursively(false);
            }
        }
        if (path)
        {
            this.activatePath(path, true);
            
        }
        else if(paths.Length>0) {
            path = this.getNextPath(-1);
            if (path)
            {
                this.activatePath(path, true);
            } 
        }
    }

    /// <summary>
    /// Clears progress but not startPathTime, which pathFollowGUI uses to tell a failed run from
    /// one that has not started.
    /// </summary>
    private void resetPPath(wayPointsPath wpp)
    {
        this.currentPlace = 0;
        this.playerDist = 0;
        this.isInsidePath = false;
        this.isPathFinished = false;
        this.duration = -1;
        this.lastCheckPlace = 0;
        this.pathDuration = wpp.pathDuration;
        this.lastCheckTime = Time.time;
        wpp.resetLines();
    }

    private GameObject getNextPath(int index)
    {
        // Wraps around: both -1 and the last index give paths[0], so with three paths index 2
        // yields paths[0]. An entry without a wayPointsPath is treated as a group, and its first
        // direct child carrying one is returned instead.
        GameObject nextPath = paths[0];
        if (index != -1 && index < paths.Length - 1)
        {
            nextPath = paths[index + 1];
        }

        if (nextPath == null)
        {
            return null;
        }
        else if (nextPath.GetComponent<wayPointsPath>() != null)
        {
            return nextPath;
        }
        else
        {
            for (int i = 0; i < nextPath.transform.childCount ; i++)
            {
                GameObject childPath = nextPath.transform.GetChild(i).gameObject;
                if (childPath.GetComponent<wayPointsPath>() != null)
                {
                    return childPath;
                }
            }
            return nextPath;
        }
    }


    private void activatePath(GameObject aPath, bool val)
    {
        // A paths entry may be the parent of aPath; in that case the whole entry is toggled. The
        // search stops early when aPath is itself an entry.
        for (int i=0;i<paths.Length;i++)
        {
            if (paths[i] == aPath)
                break;
            if (paths[i] && paths[i].transform == aPath.transform.parent)
               aPath = paths[i];
        }
        aPath.SetActiveRecursively( val);
    }

    private void oldnewPathActivate(GameObject oldPath, GameObject newPath) {
        if(oldPath) {
            activatePath(oldPath, false);
        }
        if(newPath) {
            activatePath(newPath, true);
        }    
    }

    public GameObject switchPath(GameObject crntPath)
    {
        if (crntPath == null)
        {
            return this.getNextPath(-1);
        }
        else {
            for (int i = 0; i < paths.Length; i++)
            {
                // A path matches either its own entry or the group entry that is its parent; if
                // neither exists, null is returned.
                if (paths[i] == crntPath || (paths[i] && paths[i].transform ==  crntPath.transform.parent))
                {
                    return this.getNextPath(i);
                }
            }
        }
        return null;
    }

    public void pathFinished(GameObject fPath)
    {
        if (fPath != path)
        {
            Debug.LogError(fPath + " not the current path! currect is :" + path);
            return;
        }

        Vector2 score = path.GetComponent<wayPointsPath>().score;
        string tempString = string.Format("accuracy : {0:F2}% done : {1:F2}%",
            score.x * 100, score.y * 100);
        InitializeSystem initSystem = GameObject.Find("MAIN").GetComponent<InitializeSystem>();
        GameObject newPath = this.switchPath(path);
        // The path HUD that scores and unlocks is pathFollowGUI; InitializeSystem's versions only log.
        pathFollowGUI gui = FindObjectOfType<pathFollowGUI>();
        if (gui != null)
        {
            // The percent-scaled score goes out together with the next path, which is the first
            // path again after the last one.
            gui.showFinalScore(score*100, path);
            gui.unlockPath(newPath);
        }
        else if (initSystem != null)
        {
            initSystem.showFinalScore(score*100, path);
            initSystem.unlockPath(newPath);
        }
        isPathFinished = true;
        // Update skips pathCheck until setEnabled(true), which switchToNextPath calls.
        isEnabled = false;
    }

    public void switchToNextPath()
    {
        GameObject newPath = this.switchPath(path);
        // After the swap, the next pathCheck sees that lastPath differs from path and resets
        // progress for the new path.
        oldnewPathActivate(path, newPath);
        path = newPath;
        this.setEnabled(true);
    }

    public void setEnabled(bool val) {
        isEnabled = val;
        if (path)
        {
            activatePath(path, val);
        }
    }

    private void checkScore()
    {
        // Throttled: with checkProgressDuration 1, at most one report goes out per second,
        // covering segments from lastCheckPlace to currentPlace.
        if (Time.time < lastCheckTime + checkProgressDuration) {
            return;
        }
        lastCheckTime = Time.time;
        wayPointsPath wpp = path.GetComponent<wayPointsPath>();
        Vector2 result = wpp.getPathScoreRange(lastCheckPlace,currentPlace);
        InitializeSystem initSystem = GameObject.Find("MAIN").GetComponent<InitializeSystem>();
        
        
  
        
        pathFollowGUI gui = FindObjectOfType<pathFollowGUI>();
        if (gui != null)
        {
            result.x = result.x * 100;
            gui.showCurrentScore(result);
        }
        else if (initSystem != null)
        {
            result.x = result.x * 100;
            initSystem.showCurrentScore(result);
        }

        lastCheckPlace = currentPlace;
    }

    private void pathCheck() {
        if (path == null) {
            if (lastPath)
            {  
                lastPath.GetComponent<wayPointsPath>().currentPath = false;
                lastPath = null;
            }
            return;
        }
        wayPointsPath wpp = path.GetComponent<wayPointsPath>();
        if (lastPath != path) {
            if(lastPath) {
                lastPath.GetComponent<wayPointsPath>().currentPath = false;                
            }
            lastPath = path;
            resetPPath(wpp);
        }
        if (this.isInsidePath)
        {
            duration = Time.time - startPathTime;
            playerAngle = wpp.getPanDiff(currentPlace, playerTransform);
            this.checkScore();
        }
        wpp.currentPath = true;

        // lastPlayerPos starts at the origin and moves only when a sample is taken. At StepSize
        // 0.2, a player moving 0.1 per frame is sampled every other frame.
        if (Vector3.Distance(this.lastPlayerPos, playerTransform.position) < StepSize) {
            return;
        }
            

        this.lastPlayerPos = playerTransform.position;
        Vector3 ClosetLine = wpp.GetClosetLine(this.currentPlace, playerTransform);
        Vector3 nextClosetLine;

        
        // Advances only while inside and only if the next segment exists. With 5 waypoints,
        // currentPlace can reach at most 3.
        if (currentPlace+2 < path.transform.childCount && isInsidePath)
        {
            nextClosetLine = wpp.GetClosetLine(this.currentPlace + 1, playerTransform);
            if (Vector3.Distance(nextClosetLine, playerTransform.position) <
                Vector3.Distance(ClosetLine, playerTransform.position))
            {
                currentPlace++;
                ClosetLine = nextClosetLine;
            }
        }

        playerDist = Vector3.Distance(ClosetLine, playerTransform.position);
        
        // Before entry currentPlace is 0, so a run can only begin near the first segment.
        if (!this.isInsidePath)
        {
            if (playerDist <= pathMaxWidth)
            {
                this.isInsidePath = true;
                startPathTime = Time.time;
            }
            else return;
        }
        // Between pathMaxWidth and failDistance the player stays in with the worst segment score;
        // past failDistance all progress restarts.
        if (playerDist > this.failDistance)
        {
            resetPPath(wpp);
            return;
        } 
  
        float lineScore = 0;
        // Rises linearly from 0 at pathMinWidth to 1 at pathMaxWidth and is capped there. With 0.5
        // and 1.5, a distance of 1.0 gives 0.5 and 1.8 gives 1.
        if (playerDist > pathMinWidth) {
            lineScore = Mathf.Min(1, (playerDist - pathMinWidth) / (pathMaxWidth - pathMinWidth));
        }

        wpp.setLineScore(currentPlace, lineScore, this);

        if (nodeOnPath != null)
        {
            // The optional nodeOnPath marker sits on the nearest path point, tinted from blue at
            // score 0 to red at 1.
            nodeOnPath.transform.position = ClosetLine;
            MeshRenderer mRend = (MeshRenderer)nodeOnPath.GetComponent<MeshRenderer>();
            if (mRend!= null)
                mRend.renderer.material.color = Color.Lerp(Color.blue, Color.red, lineScore);
 
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (!isEnabled)
        {
            return;
        }
        if (this.playerTransform == null) {
            return;
        }
        pathCheck();  
    }

}

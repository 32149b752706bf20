/*
 * Draws one support chat message as a bubble that grows to fit its text. setSupportMessage picks
 * the left-to-right or right-to-left item set, with Arabic text going right-to-left. It then
 * measures the text's line count against a one-line "W" and stretches the background image to
 * match. Awake records the original scale and position and collapses the height to zero, and
 * setSupportMessage calls Awake itself if it has not run yet. Each frame, Update refreshes the
 * relative time label, or keeps the icon collapsed while no message is set.
 */
using System;

using UnityEngine;

public class SupportChatIcon : MonoBehaviour
{
    public GameObject backImage;

    /// <summary>
    /// Part of the background's y scale that does not grow with line count. See the height formula
    /// in setSupportMessage.
    /// </summary>
    public float backborder = 0.01f;
    /// <summary>
    /// Line count of the current text, measured again on each setSupportMessage.
    /// </summary>
    public float linesCount = 1.0f;

    [Serializable]
    public class LangeGuiItems
    {
        public void SetActive(bool active)
        {
            messageOut.SetActive(active);
            messageIn.SetActive(active);
            messageText.gameObject.SetActive(active);
            messageTime.gameObject.SetActive(active);
        }

        public GameObject messageOut;
        public GameObject messageIn;
        public UILabel messageText;
        public UILabelDynamic messageTime;
    }
    public LangeGuiItems LeftToRight = new LangeGuiItems();
    public LangeGuiItems RightToLeft = new LangeGuiItems();
    LangeGuiItems currect;
    /// <summary>
    /// The getter falls back to LeftToRight on first use. The setter activates exactly the chosen
    /// set, deactivates the other, and does nothing when the set is unchanged.
    /// </summary>
    private LangeGuiItems Currect
    {
        get
        {
            if(currect == null)
                Currect = LeftToRight;
            return currect;
        }
        set
        {
            if(currect == value)
                return;

            LeftToRight.SetActive(LeftToRight == value);
            RightToLeft.SetActive(RightToLeft == value);
            currect = value;
        }
    }

    Vector3 targetScale;
    Vector3 imageScale;
    Vector3 targetPosition;
    
    SupportChatView.SupportMessage currentSupportmessage;

    bool inited = false;
    
    void Awake()
    {
        // Guarded because setSupportMessage can call Awake before Unity does. A second run would
        // record the collapsed zero height as the target.
        if(inited)
            return;
        inited = true;

        targetScale = transform.localScale;
        imageScale = backImage.transform.localScale;
        targetPosition = transform.localPosition;
        // Height starts at zero, so the icon stays invisible until a message is set.
        transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);

        Currect = LeftToRight;
    }

    void Start()
    {
    }

    string time_elapsed_string(long seconds)
    {
        // Age of the message against the lobby's server clock. A timestamp at or after the current
        // time gives "0 seconds".
        long secondsDif = NetworkLobby.ServerTimeSeconds - seconds;
        if(secondsDif < 1)
            return "0 seconds";

        long[] times = {    31104000,    // 12 months * 30 days = 360 days
                            2592000,    // 30 days          
                            86400,      // 1 day
                            3600,       // 1 hour
                            60,         // 1 minute
                            1          // 1 second
                            };

        string[] names = { "Y",
                            "M",
                            "D",
                            "h",
                            "m",
                            "s"
                            };

        for (int i = 0; i < times.Length; i++)
        {
            // This is integer division on long, so Time is already whole. For 7300 seconds,
            // 7300/86400 is 0, and 7300/3600 is 2, giving "2 h".
            float Time = secondsDif / times[i];
            if (Time >= 1)
            {
                int _Time = Mathf.RoundToInt(Time);
                return _Time + " " + names[i];
            }
        }
        return " not sure ";
    }

    public void setSupportMessage(SupportChatView.SupportMessage Supportmessage, int index, bool newMessage)
    {
        if(!inited)
            Awake();

        currentSupportmessage = Supportmessage;
        if(Supportmessage != null)
        {
            // Arabic text switches to the right-to-left set, and its label has mFixArabic turned
            // on.
            if(utiles.IsArabic(Supportmessage.Message))
            {
                Currect = RightToLeft;// reverse left with right 
                Currect.messageText.mFixArabic = true;
            }
            else
            {
                Currect = LeftToRight;
            }

            // Measures a one-character line first so the real text's height can be expressed in
            // lines. For example, a line height of 20 and a text height of 60 give linesCount 3.
            Currect.messageText.text = "W"; // one line.
            float standardLineHeight = Currect.messageText.relativeSize.y;
            
            Currect.messageText.text = Supportmessage.Message.Replace("\r", "\n");
            linesCount = Currect.messageText.relativeSize.y / standardLineHeight;

            Currect.messageTime.TextKey = time_elapsed_string(Supportmessage.TimeInSeconds);
            // A message with no AdminName shows messageOut. A message with an admin name shows
            // messageIn.
            Currect.messageOut.SetActive(string.IsNullOrEmpty(Supportmessage.AdminName));
            Currect.messageIn.SetActive(!Currect.messageOut.activeSelf);

            if(newMessage)
                transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);

            transform.localScale = targetScale;
            Vector3 s = imageScale;
            // Only the part above backborder scales with lines. With imageScale.y 1, backborder
            // 0.01 and 3 lines, y = 0.99*3 + 0.01 = 2.98.
            s.y = (imageScale.y - backborder) * linesCount + backborder;
            backImage.transform.localScale = s;
            
            // Marks the NGUI widget as changed so it redraws at the new scale.
            backImage.GetComponent<UIWidget>().MarkAsChanged();
        }

        // Runs Update once, so the time label or the collapsed height applies now instead of next
        // frame.
        Update();
    }


    void OnSelectItem()
    {
    }

    void OnUnSelectItem()
    {
    }

    void Update()
    {
        if(currentSupportmessage == null)
            transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);
        else
            Currect.messageTime.TextKey = time_elapsed_string(currentSupportmessage.TimeInSeconds);
    }
}

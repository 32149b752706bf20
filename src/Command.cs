/*
 * Base MonoBehaviour for undoable actions run through a scene Manager. The trigger field picks
 * whether Do fires from Awake, Start, a press, a click or only from code. Awake must run first,
 * because Init sets manager there and Do queues nothing while manager is null. Do hands a Clone to
 * the manager's stack, history and DoingCommand, while UnDo hands over the instance itself. OnDone
 * and OnUndoDone chain further commands, and subclasses override Clone and call CloneBaseFrom to
 * copy the shared fields.
 */
using UnityEngine;
using Gui;
using utils;
using System.Collections.Generic;


public class Command : MonoBehaviour {
    public enum CommandState
    {
        None,
        Do,
        IsDoing,
        Done,
        UnDo,
        IsUndoing,
        UnDoDone
    }

    public enum TriggerType
    {
        None,
        OnAwake,
        OnStart,
        OnPress,
        OnClick,
        OnEnable
    }

    //localization field
    public bool Unlocalized = false;

    /// <summary>
    /// With None, Do runs only when called from code; the OnEnable value is not checked anywhere in
    /// this class.
    /// </summary>
    public TriggerType trigger=TriggerType.None;
    /// <summary>
    /// When true, Do returns before touching state, so the command does nothing.
    /// </summary>
    public bool isEmpty = false;
    public static Command Empty=new Command();

    /// <summary>
    /// Do sets Do, UnDo sets UnDo and OnUndoDone sets UnDoDone; OnDone leaves it unchanged.
    /// </summary>
    public CommandState state = CommandState.None;
    protected Manager _manager=null;
    public Manager manager {
        get {
            return _manager;
        }
        set {
            _manager = value;
        }
    }
    public AudioClip doAudio;
    public AudioClip undoAudio;

    public List<Command> onDoneCommands = new List<Command>();
    public List<Command> onUnDoneCommands = new List<Command>();

    public bool freezUser=false;
    public bool ableToCancel = false;

    public string progress = string.Empty;
    public string data=string.Empty;

    /// <summary>
    /// addToStack and addToHistory decide which manager lists get the clone; DoingCommand is called
    /// either way.
    /// </summary>
    public bool addToStack=true;
    public bool undoOnEscape=true;
    public bool addToHistory = true;

    public AddToPoolProperty addToPoolProperty = new AddToPoolProperty();

    // Use this for initialization
    public virtual void Awake() {
        // Awake and Start both stop here when no Manager instance exists, so neither Init nor the
        // trigger runs.
        if (Manager.Instance == null) {
            Debug.LogError("Please run game from splash");
            return;
        }
        Init();
        
        if (trigger == TriggerType.OnAwake) {
            Do();
        }
    }
    public virtual void Start() {
        if (Manager.Instance == null) {
            Debug.LogError("Please run game from splash");
            return;
        }
        
        if (trigger == TriggerType.OnStart) {
            Do();
        }
    }
    public virtual void Stop() {
    }
    public virtual void Pause() {
    }
    public virtual void Resume() {
    }
    /// <summary>
    /// Uses any Manager already in the scene; if there is none, it instantiates the "manager"
    /// prefab from Resources and takes its Manager component.
    /// </summary>
    private void Init() {
        manager = FindObjectOfType(typeof(Manager)) as Manager;
        if (manager == null) {
            GameObject managerPrefab = Resources.Load("manager", typeof(GameObject)) as GameObject;
            manager = (Instantiate(managerPrefab) as GameObject).GetComponent <Manager>();
        }
    }

    public virtual void Do() {
        if (isEmpty) {
            return;
        }
        // State and progress are reset before the Manager check, so a call that fails there still
        // leaves state at Do.
        state = CommandState.Do;
        progress = string.Empty;

        if (Manager.Instance == null) {
            Debug.LogError("Please run game from splash");
            return;
        }

        // Awake sets the manager; a command made before the manager existed changes its state
        // here but is not queued.
        if (manager) {
            // The manager receives the clone rather than this component, so later changes to this
            // component's value fields do not reach the queued copy.
            Command cmd = Clone();
            if (addToStack) {
                manager.AddCommandToStack(cmd);
            }
            if (addToHistory) {
                manager.AddCommandToHistory(cmd);
            }
            manager.DoingCommand(cmd);
        }
    }

    void OnPress(bool isPressed) {
        if (trigger != TriggerType.OnPress) {
            return;
        }
        if (isPressed) {
            Do();
        }
    }

    void OnClick() {
        if (trigger == TriggerType.OnClick) {
            Do();
        }
    }

    public virtual void Active() {
    }

    public virtual void Cancel() { 
    }

    public virtual void UnDo() {
        // Unlike Do, no clone is made here: the manager gets this very instance.
        state = CommandState.UnDo;
        if (manager) {
            manager.UnDoingCommand(this);
        }
    }

    public virtual void _OnLevelWasLoaded() {

    }

    public virtual void OnDone() {
        for (int i = 0; i < onDoneCommands.Count; i++) {
            onDoneCommands[i].Do();
        }
        
        //localization field
        if(Unlocalized == true)
        {
            // When Unlocalized is set, every UILabelDynamic in the scene gets type None, after the
            // follow-up commands have run.
            UILabelDynamic[] resIDs = (FindObjectsOfType(typeof(UILabelDynamic)) as UILabelDynamic[]);
            foreach (UILabelDynamic resID in resIDs)
           {
              resID.type = UILabelDynamic.Type.None;
           }
        }
    }

    public virtual void OnUndoDone() {
        // UnDoDone is set before the undo follow-ups start, and they are started with Do, not
        // UnDo.
        state = CommandState.UnDoDone;
        for (int i = 0; i < onUnDoneCommands.Count; i++) {
            onUnDoneCommands[i].Do();
        }
    }

    /// <summary>
    /// Fallback for subclasses that do not override Clone: it logs an error and returns a bare
    /// Command on a new "commandClone" object under the shared commandsRoot, which is made on first
    /// use; only manager is copied.
    /// </summary>
    public virtual Command Clone() {
        Debug.LogError("you should override this");
        CommandsRoot root = FindObjectOfType(typeof(CommandsRoot)) as CommandsRoot;
        GameObject cmds;
        if (root == null) {
            cmds = new GameObject();
            cmds.name = "commandsRoot";
            root = cmds.AddComponent<CommandsRoot>();
        }
        GameObject clone = new GameObject();
        clone.name = "commandClone";
        clone.transform.parent = root.transform;
        Command c = clone.AddComponent<Command>();
        c.manager = manager;
        return c;
    }

    //common things to clone for all Command. Called by every clone
    public void CloneBaseFrom(Command c) {
        // The two follow-up lists are assigned by reference, so the clone and its source share
        // them; Unlocalized, isEmpty, freezUser, ableToCancel and addToPoolProperty are not copied
        // here.
        manager = c.manager;
        trigger = c.trigger;
        state = c.state;
        data = c.data;
        progress = c.progress;
        addToStack = c.addToStack;
        addToHistory = c.addToHistory;
        undoOnEscape = c.undoOnEscape;
        doAudio = c.doAudio;
        undoAudio = c.undoAudio;
        onDoneCommands = c.onDoneCommands;
        onUnDoneCommands = c.onUnDoneCommands;
    }
}

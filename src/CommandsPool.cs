/*
 * Keeps a named, ordered list of CreatePrefabCommand entries and a stack of named snapshots of
 * that list. ProcessDo places a command according to its AddType and links it to the previous
 * entry when that entry's first prefab name equals its dependsOn; ProcessUnDo walks that link
 * back. RegisterUndo pushes a copy of the list. Undo restores a copy, stopping commands that leave
 * and running Do again on commands that return. A snapshot copies only the list, so live and saved
 * lists hold the same command objects.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class AddToPoolProperty {
    public enum AddType
    {
        /// <summary>
        /// With None, ProcessDo does nothing and the command never enters the list.
        /// </summary>
        None,
        ReplaceLast,
        ReplaceAll,
        AddStack
    }
    public AddType addType = AddType.None;
    public string poolName = string.Empty;
    public string dependsOn = string.Empty;
}
class CommandsPoolUndo {
    public string undoName;
    public CommandsPool poolState;
}
[System.Serializable]
public class CommandsPool {    
    private bool instanceIsUndo = false;
    List<CommandsPoolUndo> undoList = new List<CommandsPoolUndo>();

    public string name = string.Empty;
    List<CreatePrefabCommand> commands = new List<CreatePrefabCommand>();
    /// <summary>
    /// Private, so only code inside this class can create a pool with new.
    /// </summary>
    CommandsPool() { 
    }

    public bool InstanceIsUndo {
        get {
            return instanceIsUndo;
        }
        set {
            instanceIsUndo=value;
        }
    }
    public List<CreatePrefabCommand> Commands {
        get {
            return commands;
        }
        set {
            commands=value;
        }
    }

    public void ProcessDo(CreatePrefabCommand c) {
        switch (c.addToPoolProperty.addType) {
            case AddToPoolProperty.AddType.ReplaceLast:
                replaceLast(c);
                break;
            case AddToPoolProperty.AddType.ReplaceAll:
                replaceAll(c);
                break;
            case AddToPoolProperty.AddType.AddStack:
                addStack(c);
                break;
        }
    }
    public void ProcessUnDo(CreatePrefabCommand c) {
        // Only the first parent link is undone; once that parent has no dependents left, it is
        // undone too, which can cascade up the chain.
        if (c.dependsOn.Count > 0) {
            CreatePrefabCommand a = c.dependsOn[0];
            a.dependingMe.Remove(c);
            c.dependsOn.Remove(a);
            if (a.dependingMe.Count == 0) {
                a.UnDo();
            }
        }
    }
    /// <summary>
    /// With undo true every entry runs UnDo, otherwise Stop; both the list and the snapshot stack
    /// are emptied afterwards.
    /// </summary>
    public void Clear(bool undo) {
        for (int i = 0; i < commands.Count; i++) {
            CreatePrefabCommand comm = commands[i];
            if (undo) {
                comm.UnDo();
            } else {
                comm.Stop();
            }
        }
        commands.Clear();
        undoList.Clear();
    }
    /// <summary>
    /// Example: list [A] with A.create[0] "menu" and c.dependsOn "menu": A stays alive as c's
    /// parent and c takes A's slot. Otherwise A is stopped, and A's own parent is handed to c if c
    /// depends on that name, else it is stopped too. An empty list just gets c appended.
    /// </summary>
    private void replaceLast(CreatePrefabCommand c) {
        int index = commands.Count - 1;
        if (index >= 0) {
            CreatePrefabCommand c1 = commands[index];
            if (commands[index].create[0] == c.addToPoolProperty.dependsOn) {
                c.dependsOn.Add(commands[index]);
                commands[index].dependingMe.Add(c);
                commands[index] = c;
            } else {
                if (c1.dependsOn.Count > 0) { 
                    CreatePrefabCommand c2 = c1.dependsOn[0];
                    c2.dependingMe.Remove(c1);
                    c1.dependsOn.Remove(c2);
                    if (c.addToPoolProperty.dependsOn == c2.create[0]) { 
                        c2.dependingMe.Add(c);
                        c.dependsOn.Add(c2);
                    }else{
                        c2.Stop();
                    }

                }
                commands[index].Stop();
                commands[index] = c;
            }
        } else {
            commands.Add(c);
        }
    }
    /// <summary>
    /// Stops every entry and leaves c as the only one.
    /// </summary>
    private void replaceAll(CreatePrefabCommand c) {
        for (int i = 0; i < commands.Count; i++) {
            commands[i].Stop();
        }
        commands.Clear();
        commands.Add(c);
    }
    private void addStack(CreatePrefabCommand c) {
        commands.Add(c);
    }
    public void RegisterUndo(string undoName) {
        CommandsPoolUndo undo = new CommandsPoolUndo();
        undo.undoName= undoName;
        // The copy holds a new list of the same command references and has an empty snapshot stack
        // of its own.
        CommandsPool p= new CommandsPool();
        p.InstanceIsUndo = true;
        undo.poolState=p;
        p.name=name;
        List<CreatePrefabCommand> list = new List<CreatePrefabCommand>();
        list.AddRange(commands);
        p.commands = list;

        undoList.Add(undo);
    }
    public void PopLastUndo() {
        if (undoList.Count > 0) {
            undoList.RemoveAt(undoList.Count - 1);
        }
    }
    /// <summary>
    /// Searches newest first. Snapshots newer than the match are dropped with it. Live commands missing
    /// from the snapshot are stopped, and restored commands that were not live run Do again.
    /// </summary>
    public void Undo(string undoName) {
        for (int i = undoList.Count - 1; i >= 0; i--) {
            if (undoList[i].undoName == undoName) {
                if (i < undoList.Count - 1) {
                    // Example: with snapshots named ["", "a", ""], Undo("a") matches index 1, so
                    // RemoveRange(2, 1) drops the newer snapshot before the restore.
                    undoList.RemoveRange(i + 1, undoList.Count - i - 1);
                }

                List<CreatePrefabCommand> restored = undoList[i].poolState.Commands;
                List<CreatePrefabCommand> live = new List<CreatePrefabCommand>(commands);
                for (int j = 0; j < live.Count; j++) {
                    // Contains compares references, so a command counts as kept only if the same
                    // object is in both lists; leaving commands are stopped before the swap.
                    if (!restored.Contains(live[j])) {
                        live[j].Stop();
                    }
                }
                commands.Clear();
                commands.AddRange(restored);
                undoList.RemoveAt(i);
                for (int j = 0; j < commands.Count; j++) {
                    if (!live.Contains(commands[j])) {
                        commands[j].Do();
                    }
                }
                // The search ends at the newest match; if nothing matches, the pool is left
                // unchanged.
                break;
            }
        }
    }
}

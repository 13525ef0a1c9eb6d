/*
 * Keeps an undo/redo history of editor actions in undo_rendo with a cursor, undo_rendo_step:
 * entries below the cursor are applied, and those at or above it can be redone. RegisterUndoRendo
 * drops the redo entries, appends and advances; UndoRendo moves the cursor and replays, with
 * UndoDo and RenDo both acting on the entry at step - 1. Objects are matched by their obj_id
 * string through the history, and recreated objects are written back into the entries with that
 * id. Each change notifies constructor through CheckUndoButtons.
 */
using System.Collections.Generic;

using UnityEngine;
public class undo_redo : MonoBehaviour
{
    public List<UndoRendo> undo_rendo = new List<UndoRendo>();
    /// <summary>
    /// Stays between 0 and undo_rendo.Count and counts the entries currently applied.
    /// </summary>
    public int undo_rendo_step = 0;
    public int list_count;

    constructor cons;
    GameObject root_obj;
    void Awake()
    {
        cons = FindObjectOfType<constructor>();
        root_obj = GameObject.FindGameObjectWithTag("root");
    }

    /// <summary>
    /// The sign of index picks the direction, and index is added to the cursor, so only ±1 keeps it
    /// in range. Redo advances first and undo replays first, so both touch the same entry: from
    /// step 3, undo reverts entry 2 and leaves step 2, and redo then reapplies entry 2. An index of
    /// 0 only notifies.
    /// </summary>
    public void UndoRendo(int index)
    {
        if(index > 0) //REDO
        {
            if (undo_rendo_step < undo_rendo.Count)
            {
                undo_rendo_step += index;
                RenDo();
            }
        }
        if(index < 0) //UNDO
        {
            if (undo_rendo_step > 0)
            {
                UndoDo();
                undo_rendo_step += index;
            }
        }
        cons.SendMessage("CheckUndoButtons", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Reverts the entry at step - 1. Create destroys the object, and delete rebuilds it from the
    /// prefab whose name equals obj_name, with the stored pos, rot, scale and id. Move, rotate and
    /// scale restore the old_ values.
    /// </summary>
    void UndoDo()
    {
        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.create)
        {
            Destroy(GetObjectById(undo_rendo[undo_rendo_step - 1].obj_id));
        }
        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.delete)
        {
            for(int i = 0; i < cons.objs.Length; i++)
            {
                if(cons.objs[i].name == undo_rendo[undo_rendo_step - 1].obj_name)
                {
                    GameObject ob = CreateObject(cons.objs[i], undo_rendo[undo_rendo_step - 1].pos, undo_rendo[undo_rendo_step - 1].rot, undo_rendo[undo_rendo_step - 1].scale, undo_rendo[undo_rendo_step - 1].obj_id);
                    if (!ob.activeInHierarchy)
                    {
                        ob.SetActive(true);
                    }
                    // Every create or delete entry with this id gets the new object, because
                    // entries still pointing at the destroyed one compare as null and
                    // GetObjectById skips them.
                    for (int j = 0; j < undo_rendo.Count; j++) //пытаемся найти созданный объект в истории и поставить ему ногвый объкт вместо удалённого
                    {
                        if (undo_rendo[j].obj_id == undo_rendo[undo_rendo_step - 1].obj_id)
                        {
                            if (undo_rendo[j].action == UndoRedoTupe.create)
                            {
                                undo_rendo[j].obj = ob;
                            }
                            if (undo_rendo[j].action == UndoRedoTupe.delete)
                            {
                                undo_rendo[j].obj = ob;
                            }
                        }
                    }
                }
            }
        }
        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.move)
        {
            // GetObjectById returns null when no entry holds a live object with this id, and the
            // transform access then throws.
            GetObjectById(undo_rendo[undo_rendo_step - 1].obj_id).transform.position = undo_rendo[undo_rendo_step - 1].old_pos;
        }
        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.rotate)
        {
            GetObjectById(undo_rendo[undo_rendo_step - 1].obj_id).transform.rotation = undo_rendo[undo_rendo_step - 1].old_rot;
        }
        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.scale)
        {
            GetObjectById(undo_rendo[undo_rendo_step - 1].obj_id).transform.localScale = undo_rendo[undo_rendo_step - 1].old_scale;
        }
        cons.CheckStateAfterUndo(undo_rendo[undo_rendo_step - 1].action);
    }
    /// <summary>
    /// Reapplies the entry at step - 1: delete destroys, create rebuilds as UndoDo does for delete,
    /// and move, rotate and scale set pos, rot and scale.
    /// </summary>
    void RenDo()
    {
        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.delete)
        {
            Destroy(GetObjectById(undo_rendo[undo_rendo_step - 1].obj_id));
        }
        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.create)
        {
            for (int i = 0; i < cons.objs.Length; i++)
            {
                if (cons.objs[i].name == undo_rendo[undo_rendo_step - 1].obj_name)
                {
                    GameObject ob = CreateObject(cons.objs[i], undo_rendo[undo_rendo_step - 1].pos, undo_rendo[undo_rendo_step - 1].rot, undo_rendo[undo_rendo_step - 1].scale, undo_rendo[undo_rendo_step - 1].obj_id);
                    if (!ob.activeInHierarchy)
                    {
                        ob.SetActive(true);
                    }
                    for (int j = 0; j < undo_rendo.Count; j++) //пытаемся найти созданный объект в истории и поставить ему ногвый объкт вместо удалённого
                    {
                        if (undo_rendo[j].obj_id == undo_rendo[undo_rendo_step - 1].obj_id)
                        {
                            if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.create)
                            {
                                undo_rendo[j].obj = ob;
                            }
                            if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.delete) 
                            {
                                undo_rendo[j].obj = ob;
                            }
                        }
                    }
                }
            }            
        }
        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.move)
        {
            GetObjectById(undo_rendo[undo_rendo_step - 1].obj_id).transform.position = undo_rendo[undo_rendo_step - 1].pos;
        }
        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.rotate)
        {
            GetObjectById(undo_rendo[undo_rendo_step - 1].obj_id).transform.rotation = undo_rendo[undo_rendo_step - 1].rot;
        }
        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.scale)
        {
            GetObjectById(undo_rendo[undo_rendo_step - 1].obj_id).transform.localScale = undo_rendo[undo_rendo_step - 1].scale;
        }
        cons.CheckStateAfterUndo(undo_rendo[undo_rendo_step - 1].action);
    }

    /// <summary>
    /// Returns the object of the first entry with this id whose obj is not null; Unity's == treats
    /// destroyed objects as null, so they are skipped.
    /// </summary>
    GameObject GetObjectById(string id)
    {
        for(int i = 0; i < undo_rendo.Count; i ++)
        {
            if(undo_rendo[i].obj_id == id && undo_rendo[i].obj != null) //первый обьект с заданным id в истории
            {
                return undo_rendo[i].obj;
            }
        }
        return null;
    }

    /// <summary>
    /// Instantiate gives the copy a "(Clone)" suffix, so the prefab's name is set back. A button's
    /// switch list is rebuilt from the entry at step - 1, which is the entry both callers are
    /// replaying.
    /// </summary>
    GameObject CreateObject(GameObject o, Vector3 pos,Quaternion rot, Vector3 scale, string id)
    {
        GameObject ob = Instantiate(o, pos, rot);
        ob.transform.localScale = scale;
        obj_id oi = ob.AddComponent<obj_id>();
        oi.SetID(id);
        ob.name = o.name;
        ob.transform.SetParent(root_obj.transform);
        button bn = ob.GetComponent<button>();
        if(bn != null)
        {
            cons.CreateButtonForSwitch(bn);
            LoadSwith(bn, undo_rendo[undo_rendo_step - 1].switch_info);
        }
        return ob;
    }
    /// <summary>
    /// Adds one SwitchObject per stored id and default state, then GetObjsByIds resolves those ids
    /// to objects.
    /// </summary>
    void LoadSwith(button b, List<SwitchInfo> infos)
    {
        for(int i = 0; i < infos.Count; i++)
        {
            SwitchObject so = new SwitchObject();
            so.id = infos[i].switchsble_id;
            so.is_on = infos[i].switchable_default;
            b.objs.Add(so);
        }
        b.GetObjsByIds();
    }

    public void RegisterUndoRendo(UndoRendo udr)
    {
        // A button's switch list is copied into id and state pairs now, so later edits to the
        // button do not alter this entry.
        if(udr.obj != null) //проверяем настройку свойств у кнопки
        {
            button b = udr.obj.GetComponent<button>();
            if(b != null)
            {
                udr.switch_info = new List<SwitchInfo>();
                for(int i = 0; i < b.objs.Count; i++)
                {
                    SwitchInfo si = new SwitchInfo();
                    si.switchsble_id = b.objs[i].id;
                    si.switchable_default = b.objs[i].is_on;
                    udr.switch_info.Add(si);
                }
            }
        }
        // Records every existing entry for the same object. An object created at entry 0 and moved
        // at entry 2 gives [0, 2], which is stored on those two entries and on the new one.
        if (udr.action == UndoRedoTupe.delete) //создаём лист индексов удалённого обьекта - в обратном порядке пустая ссылка -> обьект
        {
            List<int> del_index = FindDeletedIndex(udr.obj);

            udr.del_index = del_index;
            FindCreateAfterDelete(udr.obj,del_index);
        }
        // Truncates redo entries: with Count 5 and step 3 it removes indices 4 and 3, then the
        // append lands at 3 and step becomes 4.
        for (int i = undo_rendo.Count - 1; i > undo_rendo_step - 1; i--)
        {
            undo_rendo.RemoveAt(i);
        }
        undo_rendo.Add(udr);
        undo_rendo_step++;
        list_count = undo_rendo.Count;
        cons.SendMessage("CheckUndoButtons", SendMessageOptions.DontRequireReceiver);
    }

    List<int> FindDeletedIndex(GameObject o)
    {
        List<int> di = new List<int>();
        for(int i = 0; i < undo_rendo.Count; i++)
        {
            if (undo_rendo[i].obj == o)
            {
                di.Add(i);
            }
        }
        return di;
    }
    void FindCreateAfterDelete(GameObject o, List<int> del_index)
    {
        for (int i = 0; i < undo_rendo.Count; i++)
        {
            if (undo_rendo[i].obj == o)
            {
                undo_rendo[i].del_index = del_index;
            }
        }
    }

    public void ClearUndoRendo()
    {
        undo_rendo.Clear();
        undo_rendo_step = 0;
        list_count = 0;
        cons.SendMessage("CheckUndoButtons", SendMessageOptions.DontRequireReceiver);
    }
}
/// <summary>
/// One history record: pos, rot and scale hold the new values, which are also used to rebuild
/// objects, and the old_ fields hold the values undo restores.
/// </summary>
[System.Serializable]
public class UndoRendo
{
    public UndoRedoTupe action;
    public GameObject obj;
    public string obj_name;
    public string obj_id;

    public Vector3 pos;
    public Vector3 old_pos;

    public Quaternion rot;
    public Quaternion old_rot;

    public Vector3 scale;
    public Vector3 old_scale;

    public List<int> del_index;
    public List<SwitchInfo> switch_info;
}

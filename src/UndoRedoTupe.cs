/*
 * Names the action kinds that each undo_redo history entry records.
 */
using UnityEngine;

public enum UndoRedoTupe { create, delete, move, rotate, scale, use_physics, add_to_swith, remove_from_swith, set_default_obj_swith }

/*
 * Names the gamepad buttons and the stick or pad input sources.
 */
using UnityEngine;

public enum JoysticButtons { Y, B, X, RB, LB, LT, RT }
public enum InputType { LeftStick, RightStick, DPad}

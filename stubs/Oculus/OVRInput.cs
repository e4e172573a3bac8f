// Stand-in for the Oculus input API (a device): the state the host sets.
using System.Collections.Generic;
using UnityEngine;

public static class OVRInput
{
    public enum Button
    {
        PrimaryIndexTrigger,
        PrimaryTouchpad,
        Back
    }

    public enum Touch
    {
        PrimaryTouchpad
    }

    public enum Axis2D
    {
        PrimaryTouchpad
    }

    public enum Controller
    {
        Active,
        LTrackedRemote,
        RTrackedRemote
    }

    static readonly Dictionary<Button, int> _Pressed = new Dictionary<Button, int>();

    // Host-side: the finger on the touchpad, its position, and the connected remotes.
    public static bool touching;
    public static Vector2 touchpad;
    public static readonly HashSet<Controller> connected = new HashSet<Controller>();

    // Host-side: the button goes down in the next frame.
    public static void Press(Button button)
    {
        _Pressed[button] = Time.frameCount + 1;
    }

    public static void Update()
    {
    }

    public static bool Get(Touch touch)
    {
        return touching;
    }

    public static Vector2 Get(Axis2D axis)
    {
        return touchpad;
    }

    public static bool GetDown(Button button)
    {
        return _Pressed.TryGetValue(button, out int frame) && frame == Time.frameCount;
    }

    public static bool GetDown(Button button, Controller controller)
    {
        return GetDown(button);
    }

    public static bool IsControllerConnected(Controller controller)
    {
        return connected.Contains(controller);
    }

    internal static void Reset()
    {
        _Pressed.Clear();
        touching = false;
        touchpad = Vector2.zero;
        connected.Clear();
    }
}

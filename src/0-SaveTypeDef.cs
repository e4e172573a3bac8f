/*
 * Plain serializable records for the state written to and read from save slots. Management fills
 * SaveTypePlayer and SaveTypeGame. The other types each carry a per-object entry keyed by an _ID
 * string.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[System.Serializable]
public class SaveTypeItem
{
    public string _ID;
    public bool _State;
}


[System.Serializable]
public class SaveTypeSwitch
{
    public string _ID;
    public bool _Locked;
}


[System.Serializable]
public class SaveTypePlayer
{
    public Vector3 _PlayerPosition;
    public Vector3 _BodyRotation;
    public Vector3 _HeadRotation;

    public int HP;
    public int Ammunition;
}

[System.Serializable]
public class SaveTypeDoor
{
    public string _ID;
    public Vector3 _Position;
    public Vector3 _Rotation;
    public bool _Locked;
    public int _DoorStatus;
}

[System.Serializable]
public class SaveTypeDrawer
{
    public string _ID;
    public Vector3 _Position;
    public bool _Locked;
    public bool _State;
}

[System.Serializable]
public class SaveTypeEvent
{
    public string _ID;
    public bool _State;
}

[System.Serializable]
public class SaveTypeEnable
{
    public string _ID;
    public bool _State;
}

[System.Serializable]
public class SaveTypeMoving
{
    public string _ID;
    public Vector3 _Position;
    public Vector3 _Rotation;
}

[System.Serializable]
public class SaveTypeEnemy
{
    public string _ID;
    public Vector3 _Position;
    public Vector3 _Rotation;
    public int _HP;
    public bool _Alive;
    public int _FollowRange;
    public int _OriginalFollowRange;
}

[System.Serializable]
public class SaveTypeGame
{
    /// <summary>
    /// _Date and _Time are stored as ready-made strings, which Management.Save writes in the
    /// formats "d.M.yyyy" and "HH:mm", so they can be shown without parsing.
    /// </summary>
    public string _Date;
    public string _Time;
    /// <summary>
    /// Management.Load compares _Scene with the active scene's name and applies a slot only when
    /// they match.
    /// </summary>
    public string _Scene;
    public int _Stage;
    public bool _demoEnd;
}

/*
 * Runs a one-shot event once its trigger conditions hold. The conditions are a raycast flag and a
 * collision flag, set by EventerRaycast and EventerCollision children, plus an optional required
 * stage on the Management object. When it fires, it invokes its UnityEvent and then every Event_
 * component found on this object in Start, advancing the stage first if asked to. A coroutine then
 * waits for this object's audio and any teleport to finish before deactivating the object. The
 * activated flag stops it from firing twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Eventer : MonoBehaviour
{
    /// <summary>
    /// At or below zero the stage is ignored; above zero, the event fires only while Management's
    /// Stage equals this value.
    /// </summary>
    public int atStage;
    public bool goToNextStage;
    public UnityEvent _Action;

    private Management myMan;
    [HideInInspector]
    public bool activated;

    /// <summary>
    /// Set by an EventerRaycast below this object; once set, the matching _Raycast flag must be
    /// true for Action to fire.
    /// </summary>
    [HideInInspector]
    public bool _UseRaycast;
    [HideInInspector]
    public bool _Raycast;

    /// <summary>
    /// Same pairing for EventerCollision; when both are in use, both flags must be true at the same
    /// moment.
    /// </summary>
    [HideInInspector]
    public bool _UseCollision;
    [HideInInspector]
    public bool _Collision;

    private AudioSource _AudioSource;

    private Event_Animation[] _Event_Animations;
    private Event_Audio[] _Event_Audios;

    private Event_Door[] _Event_Doors;

    private Event_GameObject[] _Event_GameObjects;

    private Event_MoveObject[] _Event_MoveObjects;

    private Event_SpawnAmmo[] _Event_Ammo;

    private Event_Teleport _Event_Teleport;

    private void Start()
    {
        myMan = GameObject.Find("Management").GetComponent<Management>();
        if (myMan == null)
        {
            Debug.Log("Component Missing!");
            Destroy(gameObject);
        }

        _AudioSource = GetComponent<AudioSource>();
        _Event_Animations = GetComponents<Event_Animation>();
        _Event_Audios = GetComponents<Event_Audio>();
        _Event_Doors = GetComponents<Event_Door>();
        _Event_GameObjects = GetComponents<Event_GameObject>();
        _Event_MoveObjects = GetComponents<Event_MoveObject>();
        _Event_Ammo = GetComponents<Event_SpawnAmmo>();
        _Event_Teleport = GetComponent<Event_Teleport>();
    }

    public void Action()
    {
        // A condition that is not in use counts as met. With only _UseCollision set and _Collision
        // false, collisionTest becomes false and nothing runs.
        bool collisionTest = true;
        bool raycastTest = true;

        if(_UseCollision)
        {
            if(_Collision)
            {
                collisionTest = true;
            }
            else
            {
                collisionTest = false;
            }
        }

        if (_UseRaycast)
        {
            if (_Raycast)
            {
                raycastTest = true;
            }
            else
            {
                raycastTest = false;
            }
        }

        if (collisionTest && raycastTest)
        {
            if (!activated)
            {
                if (atStage <= 0)
                {
                    RunEvents();
                }
                else
                {
                    if(myMan.Stage == atStage)
                    {
                        if (goToNextStage)
                        {
                            // The stage is advanced before the events run; for example, atStage 2
                            // asks Management for stage 3.
                            myMan.GoToStage(atStage + 1);
                        }
                        RunEvents();
                    }
                }
            }
        }
    }

    private void RunEvents()
    {
        Debug.Log("Event called " + gameObject.name + " Activated");

        // Set before anything is invoked, so a nested call to Action from the UnityEvent cannot
        // run the events a second time.
        activated = true;
        _Action.Invoke();

        if (_Event_Animations != null)
        {
            foreach (Event_Animation anim in _Event_Animations)
            {
                anim.Action();
            }
        }

        if (_Event_Audios != null)
        {
            foreach (Event_Audio aud in _Event_Audios)
            {
                aud.Action();
            }
        }

        if (_Event_Doors != null)
        {
            foreach (Event_Door door in _Event_Doors)
            {
                door.Action();
            }
        }

        if (_Event_GameObjects != null)
        {
            foreach (Event_GameObject obj in _Event_GameObjects)
            {
                obj.Action();
            }
        }

        if (_Event_MoveObjects != null)
        {
            foreach (Event_MoveObject move in _Event_MoveObjects)
            {
                move.Action();
            }
        }

        if (_Event_Ammo != null)
        {
            foreach (Event_SpawnAmmo ammo in _Event_Ammo)
            {
                ammo.Action();
            }
        }
        if (_Event_Teleport)
        {
            _Event_Teleport.Action();
        }

        StartCoroutine(Destroy());
    }

    /// <summary>
    /// Deactivates the object rather than destroying it. It first waits frame by frame for its
    /// AudioSource to stop playing and for the teleport's _Active flag to clear.
    /// </summary>
    IEnumerator Destroy()
    {
        if (_AudioSource)
        {
            while (_AudioSource.isPlaying)
            {
                yield return null;
            }
        }

        if (_Event_Teleport)
        {
            while (_Event_Teleport._Active)
            {
                yield return null;
            }
        }

        gameObject.SetActive(false);
        yield return null;
    }
}

/*
 * Handles use of an object that may be locked behind an item in the item tray, a required stage,
 * or both. Start derives the dependency and lock flags from itemName and stageNumber, and caches
 * the sibling feedback and event components. Action then either plays locked feedback, or unlocks
 * and in the same call runs the action. The action runs animation and audio feedback, the
 * UnityEvent and every cached Event_ component. Afterwards the object can be removed: it first
 * loses its collider and hint, then waits for its audio to finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Interactable : MonoBehaviour
{  
    /// <summary>
    /// When set, a trigger entered by an AvCollider-tagged object calls Action, once per entry.
    /// </summary>
    public bool interactOnCollision;

    public string _Name;

    [HideInInspector]
    public string _UnlockText;

    [HideInInspector]
    public bool locked;

    public bool dependOnItem;
    public string itemName;

    public bool _UseUpItem;

    public bool dependOnStage;
    public int stageNumber;

    /// <summary>
    /// Set after an action when _PermanentUnlock is off, which makes the object usable only once.
    /// </summary>
    bool _used;

    /// <summary>
    /// When on, unlocking clears both dependencies, so later calls skip the item and stage checks
    /// and the action can repeat.
    /// </summary>
    public bool _PermanentUnlock = true;
    public bool _DestroyAfter;

    private AudioSource audSource;
    private Management myMan;

    private Transform myItems;
    private Renderer ren;
    private Collider _Collider;

    private bool avCollision;

    public UnityEvent actionEvent;

    private InteractionHint _InteractionHint;
    private Event_Animation[] _Event_Animations;
    private Event_Audio[] _Event_Audios;
    private Event_Door[] _Event_Doors;
    private Event_GameObject[] _Event_GameObjects;
    private Event_MoveObject[] _Event_MoveObjects;
    private Event_Teleport[] _Event_Teleports;

    private Interactable_Audio[] _Interactable_Audio;
    private Interactable_Animation[] _Interactable_Animation;
    private Interactable_UnlockRemove[] _Interactable_UnlockRemove;

    private FlyToPos _FlyToPosition;

    private void Start()
    {
        gameObject.tag = "Interactable";
        _FlyToPosition = GetComponent<FlyToPos>();

        _InteractionHint = GetComponentInChildren<InteractionHint>();
        if (_Name == string.Empty)
        {
            _Name = gameObject.name;
        }

        _UnlockText = "Unlock " + _Name;

        // Both dependency flags are derived here, replacing any inspector values. For example,
        // itemName "Key" with stageNumber 0 gives an item dependency only.
        if (itemName != string.Empty)
        {
            dependOnItem = true;
        }
        else
        {
            dependOnItem = false;
        }

        if (stageNumber > 0)
        {
            dependOnStage = true;
        }
        else
        {
            dependOnStage = false;
        }

        // Having either dependency forces the object locked. A locked flag that is already set
        // with no dependencies stays set, and Action then only gives locked feedback.
        if (!locked)
        {
            if (dependOnItem || dependOnStage)
            {
                locked = true;
            }
        }
        _Collider = GetComponent<Collider>();

        // Falls back to the collider on the first child; Destroy disables whichever collider is
        // found.
        if(_Collider == null)
        {
            Transform _ChildTransform = transform.GetChild(0);
            _Collider = _ChildTransform.GetComponent<Collider>();

            if (_Collider == null)
            {
                Debug.Log("Cant get collider on" + transform.name);
            }
        }

        ren = GetComponent<Renderer>();
        myMan = GameObject.FindGameObjectWithTag("Management").GetComponent < Management>();
        audSource = GetComponent<AudioSource>();
        myItems = GameObject.FindGameObjectWithTag("ItemTray").transform;
        _Event_Animations = GetComponents<Event_Animation>();
        _Event_Audios = GetComponents<Event_Audio>();
        _Event_Doors = GetComponents<Event_Door>();
        _Event_GameObjects = GetComponents<Event_GameObject>();
        _Event_MoveObjects = GetComponents<Event_MoveObject>();
        _Event_Teleports = GetComponents<Event_Teleport>();
        _Interactable_Audio = GetComponents<Interactable_Audio>();
        _Interactable_Animation = GetComponents<Interactable_Animation>();
        _Interactable_UnlockRemove = GetComponents<Interactable_UnlockRemove>();

        if (myMan == null)
        {
            Debug.Log("Cant Find Management!");
            Destroy(this);
        }
    }

    public void Action()
    {
        // Conditions that are not in use default to available.
        bool itemAvailable = true;
        bool stageAvailable = true;
        Transform itemChk = null;

        if (dependOnItem)
        {
            // The item counts as held when the ItemTray transform has a direct child with exactly
            // that name.
            itemChk = myItems.Find(itemName);

            if (itemChk != null)
            {
                itemAvailable = true;
            }
            else
            {
                itemAvailable = false;
            }
        }

        if (dependOnStage)
        {
            if (myMan.Stage == stageNumber)
            {
                stageAvailable = true;
            }
            else
            {
                stageAvailable = false;
            }
        }

        // Locked branch: with every dependency met, the object unlocks; otherwise it plays locked
        // audio and animation.
        if (locked && !_used)
        {
            if (dependOnItem || dependOnStage)
            {
                if (itemAvailable && stageAvailable)
                {
                    // The item is used up or placed only in the call that unlocks.
                    if (itemChk != null)
                    {
                        if (_UseUpItem)
                        {
                            objItem _item = itemChk.GetComponent<objItem>();
                            if (_item != null)
                            {
                                _item.DestroyThisItem();
                            }
                        }

                        // A placement component takes the item and this component is disabled, but
                        // the current call still carries on to the end.
                        objItemPlacement _placement = GetComponent<objItemPlacement>();
                        if (_placement != null)
                        {
                            _placement.Action(itemChk);
                            enabled = false;
                        }
                    }

                    if (_Interactable_Audio != null)
                    {
                        foreach (Interactable_Audio audio in _Interactable_Audio)
                        {
                            audio.Unlocked();
                        }
                    }

                    if (_PermanentUnlock)
                    {
                        dependOnStage = false;
                        dependOnItem = false;
                    }

                    if (_Interactable_UnlockRemove != null)
                    {
                        foreach (Interactable_UnlockRemove _remove in _Interactable_UnlockRemove)
                        {
                            _remove.Action();
                        }
                    }

                    // Clearing locked here lets the action block below run in this same call, so a
                    // single use both unlocks and acts.
                    locked = false;
                }
                else
                {
                    if (_Interactable_Audio != null)
                    {
                        foreach (Interactable_Audio audio in _Interactable_Audio)
                        {
                            audio.Locked();
                        }
                    }

                    if (_Interactable_Animation != null)
                    {
                        foreach (Interactable_Animation animation in _Interactable_Animation)
                        {
                            animation.Locked();
                        }
                    }
                }
            }
            else
            {
                if (_Interactable_Audio != null)
                {
                    foreach (Interactable_Audio audio in _Interactable_Audio)
                    {
                        audio.Locked();
                    }
                }

                if (_Interactable_Animation != null)
                {
                    foreach (Interactable_Animation animation in _Interactable_Animation)
                    {
                        animation.Locked();
                    }
                }
            }
        }

        // A missing item keeps itemAvailable false and skips this block even on an unlocked
        // object, unless a permanent unlock has cleared the dependency.
        if (itemAvailable && stageAvailable && !locked && !_used)
        {
            Debug.Log("Interactable:Action");

            if (!_PermanentUnlock)
            {
                _used = true;
            }

            if (_Interactable_Animation != null)
            {
                foreach (Interactable_Animation animation in _Interactable_Animation)
                {
                    animation.Action();
                }
            }

            if (_Interactable_Audio != null)
            {
                foreach (Interactable_Audio audio in _Interactable_Audio)
                {
                    audio.Action();
                }
            }

            if (actionEvent != null)
            {
                actionEvent.Invoke();
            }
            else
            {
                Debug.Log("No UnityEvent assigned!");
            }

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

            if (_Event_Teleports != null)
            {
                foreach (Event_Teleport teleport in _Event_Teleports)
                {
                    teleport.Action();
                }
            }
            

            if (_DestroyAfter)
            {
                StartCoroutine(Destroy());
            }
        }
    }

    /// <summary>
    /// Disables the collider first, so no further raycasts or triggers reach the object while it
    /// waits. It then hides the hint and waits frame by frame for its own AudioSource to finish
    /// before destroying the whole object.
    /// </summary>
    IEnumerator Destroy()
    {
        _Collider.enabled = false;

        if (_InteractionHint)
        {
            _InteractionHint.gameObject.SetActive(false);
        }

        while (audSource && audSource.isPlaying)
        {
            yield return null;
        }

        Destroy(this.gameObject);
        yield return null;
    }

    /// <summary>
    /// Only restyles the hint icon; focus has no effect on lock or use state.
    /// </summary>
    public void ReticleFocus()
    {
        if (_InteractionHint)
        {
            _InteractionHint.Visible();
        }
    }

    public void ReticleDeFocus()
    {
        if (_InteractionHint)
        {
            _InteractionHint.Transparent();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // avCollision keeps repeated enters from calling Action again until the collider has left.
        if (other.transform.tag == "AvCollider" && interactOnCollision && !avCollision)
        {
            avCollision = true;
            Action();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.transform.tag == "AvCollider" && interactOnCollision && avCollision)
        {
            avCollision = false;
        }
    }
}

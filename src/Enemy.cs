/*
 * Drives a NavMesh enemy as a set of Unity coroutines: EnemyRoutine runs each frame while alive,
 * measures the distance to the object tagged Playr, and stops and starts IdleRoutine,
 * FollowPlayerRoutine or AttackPlayerRoutine so that one of the three runs at a time, each paired
 * with an is…Routine flag. Movement comes from root motion, which OnAnimatorMove turns into agent
 * velocity, while Move steers the agent along the last complete NavMesh path and opens doors in
 * the way. Until wait is cleared by a sight raycast, AttackPlayer or a hit, the enemy only idles.
 * GetHit pauses the whole machine for a hit reaction or hands over to Death, and LoadDead jumps
 * straight to the dead state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Enemy : MonoBehaviour
{

    /// <summary>
    /// Range that starts a chase; chasing, a hit or AttackPlayer raise it to followAngryDistance,
    /// and IdleRoutine restores it after 15 idle seconds.
    /// </summary>
    public int followDistance = 9;
    public int followAngryDistance = 30;
    /// <summary>
    /// Changed at run time: it is 1 more than its start value while attacking and back to the start
    /// value while following or idling. With a start of 2, an attack begins at 2 units and only
    /// gives way to following once the player is past 3.
    /// </summary>
    public float attackDistance = 2;
    /// <summary>
    /// Share of the remaining turn taken per second in LookAtPlayer; at 60 fps, 6.8 covers about
    /// 11% of the remaining angle each frame.
    /// </summary>
    public float lookSpeed = 6.8f;
    public int HP = 3;
    public int hitStrength = 1;
    /// <summary>
    /// Seconds per attack cycle: the player is hit after 40% of it and the next attack is picked
    /// after the other 60%, so 2.3 gives 0.92 s, then 1.38 s.
    /// </summary>
    public float waitBetweenAttack = 2.3f;
    public string description = "Enemy";

    /// <summary>
    /// While true the enemy only idles and looks for the player by raycast; Awake sets it, and
    /// sight, a hit or AttackPlayer clear it.
    /// </summary>
    [HideInInspector]
    public bool wait = false;

    /// <summary>
    /// Attack range as set in the inspector, restored whenever following or idling starts.
    /// </summary>
    float _InitAttackDistance;
    /// <summary>
    /// When true the body sinks and is deactivated after death; otherwise the object stays and only
    /// its Animator is removed.
    /// </summary>
    public bool destroyAfterDeath = false;

    public AudioClip idleSnd;
    public AudioClip walkSnd;
    public AudioClip attackSnd1;
    public AudioClip attackSnd2;
    public AudioClip attackSnd3;
    public AudioClip damageSnd1;
    public AudioClip damageSnd2;
    public AudioClip deathSnd;
    /// <summary>
    /// Found in Awake by child object names; the FX source plays one-shot sounds, while the walk
    /// and idle sources are started and stopped as the routines change.
    /// </summary>
    AudioSource audSource;
    AudioSource walkSource;
    AudioSource idleSource;

    GameObject _Player;
    Animator myAnim;
    Player myPlayer;

    Coroutine idleCoroutine;
    Coroutine attackPlayerCoroutine;
    Coroutine followPlayerCoroutine;
    Coroutine LookAtPlayerCoroutine;
    Coroutine enemyCoroutine;
    Coroutine getHitCoroutine;
    /// <summary>
    /// Each routine sets its flag true when it starts, and every place that stops it sets the flag
    /// false; starting is decided by the flag because the coroutine handles are never cleared.
    /// </summary>
    bool isAttackRoutine = false;
    bool isFollowRoutine = false;
    bool isIdleRoutine = false;
    bool isLookAtRoutine = false;

    /// <summary>
    /// Spawn point that IdleRoutine walks back to once the enemy calms down.
    /// </summary>
    Vector3 myOrigPos;

    [HideInInspector]
    public bool alive = true;
    Transform avTrans;

    UnityEngine.AI.NavMeshAgent agent;
    int origFollowDistance;
    objDoor _LastDoor;
    Transform _DoorTransform;
    Coroutine _CloseDoorRoutine;
    /// <summary>
    /// Last complete path found by Move and the target it led to; Move falls back to them when a
    /// new path is partial or invalid, and LookAtPlayer faces _LastPosition.
    /// </summary>
    private NavMeshPath _LastPath;
    private Vector3 _LastPosition;
    /// <summary>
    /// Index of the last attack and last hit animation; both start at 0, so the first attack is
    /// never attack1 and the first hit never hit1.
    /// </summary>
    private int _AttackRNG;
    private int _GetHitRNG;
    /// <summary>
    /// True from GetHit until its reaction pause ends; AttackPlayer does nothing meanwhile.
    /// </summary>
    private bool _gotShot = false;
    /// <summary>
    /// False while Move has halted the agent near an unreachable target, so the stop and resume
    /// animations play once each instead of every frame.
    /// </summary>
    private bool move = true;

    // Use this for initialization
    void Awake()
    {
        _Player = GameObject.FindWithTag("Playr");     // find player
        myAnim = GetComponent<Animator>();
        myPlayer = _Player.GetComponent<Player>();

        avTrans = _Player.transform;

        myOrigPos = transform.position;

        // The inspector values are kept so the angry range and the attack extension can be undone
        // later.
        origFollowDistance = followDistance;
        _InitAttackDistance = attackDistance;

        AudioSource[] _AudioSources = GetComponentsInChildren<AudioSource>();

        foreach (AudioSource aud in _AudioSources)
        {
            if (aud.name == "FXAudio")
            {
                audSource = aud;
            }
            if (aud.name == "IdleAudio")
            {
                idleSource = aud;
            }
            if (aud.name == "WalkAudio")
            {
                walkSource = aud;
            }

        }
        // Clips are set once here; the routines only Play and Stop these two sources.
        walkSource.clip = walkSnd;
        idleSource.clip = idleSnd;

        if (_Player == null || myAnim == null || myPlayer == null)   // null check
        {
            Debug.Log("Anim, Player or Avatar Failing! Destroy Enemy.");    //Failing, destroy enemy
            Destroy(this);
        }
        else
        {
            enemyCoroutine = StartCoroutine(EnemyRoutine());    // start routine
        }
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        // The agent halts at the attack range, and with autoBraking off it does not slow down
        // before the end of a path.
        agent.stoppingDistance = attackDistance;
        agent.autoBraking = false;

        // Every enemy starts dormant, idling until it sees the player or is woken.
        wait = true;
    }

    void OnAnimatorMove()
    {
        if (alive && myAnim)
        {
            // Root motion becomes agent velocity: a step of 0.05 units in a 0.02 s frame gives 2.5
            // units/s. Because this method exists, Unity does not apply root motion to the
            // transform itself; the checks stop it once Death has removed the agent or the
            // Animator.
            agent.velocity = myAnim.deltaPosition / Time.deltaTime;
        }
    }

    IEnumerator EnemyRoutine()  //controll which routines start and stop
    {

        while (alive)   // as long as alive
        {
            if (!wait)  // WAIT variable activates or deactivates enemies after begin seen by the player if true player need to be directly in front or if false an moves around
            {
                avTrans = _Player.transform;    // update player transform

                // Bands by distance d: attackDistance < d <= followDistance follows, d <=
                // attackDistance attacks, and anything farther idles; each branch stops the other
                // routines first.
                float distance = Vector3.Distance(transform.position, _Player.transform.position);  // get player distance

                if (distance <= followDistance && distance > attackDistance)   //player in follow distance
                {


                    if (attackPlayerCoroutine != null)  //stop attackroutine
                    {
                        isAttackRoutine = false;
                        StopCoroutine(attackPlayerCoroutine);
                    }
                    if (idleCoroutine != null)      //stop idleroutine
                    {
                        isIdleRoutine = false;
                        StopCoroutine(idleCoroutine);
                        // A walk home may have left the agent steering to the point itself.
                        agent.stoppingDistance = _InitAttackDistance;
                    }
                    if (!isFollowRoutine)   // start followroutine
                    {
                        followPlayerCoroutine = StartCoroutine(FollowPlayerRoutine());

                    }

                }
                else if (distance <= attackDistance)   // player in attackDistance
                {
                    if (idleCoroutine != null)      //stop idleroutine
                    {
                        isIdleRoutine = false;
                        StopCoroutine(idleCoroutine);
                    }
                    if (followPlayerCoroutine != null) //stop followroutine
                    {
                        isFollowRoutine = false;
                        StopCoroutine(followPlayerCoroutine);
                    }

                    if (!isAttackRoutine)   // start attackroutine
                    {
                        attackPlayerCoroutine = StartCoroutine(AttackPlayerRoutine());
                    }
                }
                else   //player out of follow distance
                {
                    if (attackPlayerCoroutine != null) //stop attackroutine
                    {
                        isAttackRoutine = false;
                        StopCoroutine(attackPlayerCoroutine);
                    }
                    if (followPlayerCoroutine != null) //stop followroutine
                    {
                        isFollowRoutine = false;
                        StopCoroutine(followPlayerCoroutine);
                    }

                    if (!isIdleRoutine) //start idleroutine
                    {
                        idleCoroutine = StartCoroutine(IdleRoutine());
                    }
                }
            }
            else        // Wait true
            {
                if (attackPlayerCoroutine != null) //stop attackroutine
                {
                    isAttackRoutine = false;
                    StopCoroutine(attackPlayerCoroutine);
                }
                if (followPlayerCoroutine != null) //stop followroutine
                {
                    isFollowRoutine = false;
                    StopCoroutine(followPlayerCoroutine);
                }

                if (!isIdleRoutine) //start idleroutine
                {
                    idleCoroutine = StartCoroutine(IdleRoutine());
                }
                
                Vector3 _PlayerDirection = _Player.transform.position - transform.position;
                RaycastHit hit;
                // The ray reaches followDistance and ends at the first Player or Default collider,
                // so Default geometry in between blocks sight; the direction needs no normalising.
                LayerMask layerMask = LayerMask.GetMask(new string[] { "Player" , "Default"});

                if (Physics.Raycast(transform.position, _PlayerDirection, out hit, followDistance, layerMask))
                {
                    
                    if (hit.transform.tag == "Playr")
                    {
                        wait = false;
                        Debug.Log("Player in Enemy Sight");
                    }
                }
            }

            yield return null;
        }

        yield return null;
    }

    IEnumerator IdleRoutine()
    {
        isIdleRoutine = true;
        // Undoes the extra unit added while attacking.
        attackDistance = _InitAttackDistance;
        if (walkSource.isPlaying)
        {
            walkSource.Stop();
        }
        if (!idleSource.isPlaying)
        {
            idleSource.Play();
        }

        if (isLookAtRoutine) //stop LookAt
        {
            StopCoroutine(LookAtPlayerCoroutine);
            isLookAtRoutine = false;
        }

        myAnim.CrossFade("idle", 0.3f);
        NewSpeed();

        while (true)
        {
            // Every 15 s, and only while still angry, the enemy drops back to its original range
            // and walks home; the player must then come within that smaller range to start a new
            // chase.
            yield return new WaitForSeconds(15f);
            if (followDistance == followAngryDistance)
            {
                followDistance = origFollowDistance;

                myAnim.CrossFade("walk", 0.2f);
                NewSpeed();
                // Home counts as reached within 0.3 units on x and z; height is ignored. The agent
                // steers all the way home; following the player sets the attack range back.
                agent.stoppingDistance = 0;
                while(Mathf.Abs(myOrigPos.x - transform.position.x) > 0.3 || Mathf.Abs(myOrigPos.z - transform.position.z) > 0.3)
                {
                    // Move runs every frame, so the path home is recalculated each frame.
                    Move(myOrigPos);

                    yield return null;
                }
            
                myAnim.CrossFade("idle", 0.4f);
                NewSpeed();

            }



            yield return null;
        }

    }

    IEnumerator FollowPlayerRoutine()   
    {
        isFollowRoutine = true;
        attackDistance = _InitAttackDistance;
        if (idleSource.isPlaying)
        {
            idleSource.Stop();
        }
        if (!walkSource.isPlaying)
        {
            walkSource.Play();
        }

        // Once chasing, the enemy keeps following until the player is beyond followAngryDistance.
        if (followDistance < followAngryDistance)   //check followdistance and change to angry if it is smaller
        {
            followDistance = followAngryDistance;
        }


        // Choice of starting animation: if the last path was cut short and the enemy already
        // stands within 1 unit of its last reachable target, it idles there; otherwise it walks.
        if (_LastPath != null)
        {

            if (_LastPath.status == NavMeshPathStatus.PathInvalid || _LastPath.status == NavMeshPathStatus.PathPartial)
            {
                float distanceToTarget = Mathf.Abs(Vector3.Distance(transform.position, _LastPosition));
                if (distanceToTarget <= 1)
                {
                    myAnim.CrossFade("idle", 0.2f);
                    NewSpeed();
                }
                else
                {
                    myAnim.CrossFade("walk", 0.2f);
                    NewSpeed();
                }
            }
            else
            {
                myAnim.CrossFade("walk", 0.2f);
                NewSpeed();
            }
        }
        else
        {
            myAnim.CrossFade("walk", 0.2f);
            NewSpeed();
        }

        while (true)
        {
            // Move replans to the player's current position each frame.
            Move(myPlayer.transform.position);

            yield return null;
        } // end whileTrue
    }

    /// <summary>
    /// Plans a path to movePos on every call. A complete path is used and remembered; otherwise the
    /// enemy keeps its last complete path and stops once within 1 unit of where that path led.
    /// Example: the player steps where the NavMesh cannot reach, so the enemy walks to the last
    /// reachable target and idles there until a complete path appears again.
    /// </summary>
    private void Move(Vector3 movePos)
    {

        NavMeshPath _CurrentPath = new NavMeshPath();
        if (agent)
        {
            agent.CalculatePath(movePos, _CurrentPath);
        }

        NavMeshPath _GoPath = new NavMeshPath();

        if (_CurrentPath.status == NavMeshPathStatus.PathInvalid || _CurrentPath.status == NavMeshPathStatus.PathPartial)
        {
            _GoPath = _LastPath;

            float distanceToTarget = Mathf.Abs(Vector3.Distance(transform.position, _LastPosition));

            if (distanceToTarget <= 1 && move)
            {
                move = false;
                agent.isStopped = true;
                myAnim.CrossFade("idle", 0.2f);
                NewSpeed();
            }

        }
        else
        {
            _GoPath = _CurrentPath;
            _LastPath = _GoPath;    //save path
            _LastPosition = movePos;

            if (move == false)
            {
                move = true;
                agent.isStopped = false;
                myAnim.CrossFade("walk", 0.2f);
                NewSpeed();
            }


        }
        // _LastPath is null until a first complete path is found; in that case the agent's current
        // path is left as is.
        if (_GoPath != null)
        {
            agent.path = _GoPath;
        }

        //OpenDoor bei Feind blockiert
        Vector3 _HeightAdderPos = transform.position; // bei enemies fußpunkt also y weiter oben raycasten
        _HeightAdderPos.y = _HeightAdderPos.y + 1.0f;

        RaycastHit hit;
        // The ray starts 1 unit above the pivot and looks 1.7 units ahead for a door.
        if (Physics.Raycast(_HeightAdderPos, transform.forward, out hit, 1.7f))
        {
            if (hit.transform.tag == "Interactable")    // Door
            {
                objDoor _Door = hit.transform.GetComponent<objDoor>();

                // Only the first door seen is remembered; until CloseDoor clears it, other doors
                // hit by the ray are not acted on.
                if (_LastDoor == null)
                {

                    if (_Door)
                    {
                        _LastDoor = _Door;
                    }

                }

                // The remembered door is opened when its doorStatus is 0, and the close watcher is
                // restarted each time this happens.
                if (_LastDoor && _LastDoor.doorStatus == 0)
                {
                    _LastDoor.OpenDoorManual();

                    if (_CloseDoorRoutine != null)
                    {
                        StopCoroutine(_CloseDoorRoutine);
                    }
                    _CloseDoorRoutine = StartCoroutine(CloseDoor());

                }

            }  // End Tag Comparison
        }
    }

    /// <summary>
    /// Waits frame by frame until the enemy is more than 2 units from the remembered door, measured
    /// on the horizontal plane. It then calls the door's Action2 and forgets the door, so the next
    /// door can be remembered.
    /// </summary>
    IEnumerator CloseDoor()
    {
        bool _WaitForDoorDistance = true;

        while (_WaitForDoorDistance)
        {

            if (_LastDoor)
            {
                Vector3 _DoorPos = _LastDoor.transform.position;
                _DoorPos.y = transform.position.y;

                float _DoorDistance = Vector3.Distance(transform.position, _DoorPos);

                if (_DoorDistance > 2.0f)
                {
                    _WaitForDoorDistance = false;

                    _LastDoor.Action2();
                    _LastDoor = null;
                    Debug.Log("CloseDoor");
                }
            }
            yield return null;
        }

        yield return null;
    }


    IEnumerator AttackPlayerRoutine()   //Attack Routine
    {
        isAttackRoutine = true;
        attackDistance = _InitAttackDistance + 1;
        if (idleSource.isPlaying)
        {
            idleSource.Stop();
        }
        if (walkSource.isPlaying)
        {
            walkSource.Stop();
        }

        // LookAtPlayer keeps running during later following; only IdleRoutine and Death stop it.
        if (!isLookAtRoutine) //start LookAt
        {
            LookAtPlayerCoroutine = StartCoroutine(LookAtPlayer());
        }

        while (true)    // infinite loop to not end the routine
        {
            // Range(0, 3) yields 0, 1 or 2; redrawing on a repeat means two attacks in a row never
            // match.
            int _RNG = Random.Range(0, 3);      // random number for attack selection

            while (_RNG == _AttackRNG)      // get new number if random number is the same as the last
            {
                _RNG = Random.Range(0, 3);
            }

            _AttackRNG = _RNG;  //save random number


            if (_RNG == 0)      //play attack1
            {
                myAnim.CrossFade("attack1", 0.2f);
                audSource.PlayOneShot(attackSnd1);
            }
            else if (_RNG == 1)     //play attack2
            {
                myAnim.CrossFade("attack2", 0.2f);
                audSource.PlayOneShot(attackSnd2);
            }
            else    //play attack3
            {
                myAnim.CrossFade("attack3", 0.2f);
                audSource.PlayOneShot(attackSnd3);
            }
            NewSpeed();

            //Attack Code
            yield return new WaitForSeconds(waitBetweenAttack * 0.4f);
            // Damage lands partway through the animation, whatever the distance is at that moment.
            myPlayer.GetHit(hitStrength);       // hit player
            yield return new WaitForSeconds(waitBetweenAttack * 0.6f);

                // One cycle in four (a 0 out of 0 to 3) adds a shout with the first attack sound
                // and 1.3 s more.
                int ran = Random.Range(0, 4);
                if (ran == 0)
                {
                    myAnim.CrossFade("shout", 0.1f);
                    NewSpeed();
                    audSource.PlayOneShot(attackSnd1);
                    yield return new WaitForSeconds(1.3f);
                }

            yield return null; 
        }

    }
    IEnumerator LookAtPlayer()
    {
        isLookAtRoutine = true;

        while (true)    // infinite loop to not end the routine
        {
            // Faces the target of the last complete path Move planned, not the live player; Move
            // is not called while attacking, so this target does not follow the player during
            // attacks. Height is flattened so only yaw changes.
            Vector3 LookAtPosition = _LastPosition;      //target position
            LookAtPosition.y = transform.position.y;

            Quaternion lookRot = Quaternion.LookRotation(LookAtPosition - transform.position);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookRot, Time.deltaTime * lookSpeed);
            yield return null;
        }

    }
    /// <summary>
    /// Restarting the reaction on each hit means that quick repeated hits each subtract HP, and the
    /// pause before EnemyRoutine resumes starts over.
    /// </summary>
    public void GetHit(int strength)
    {
        _gotShot = true;

        if (getHitCoroutine != null)
        {
            StopCoroutine(getHitCoroutine);
        }
        getHitCoroutine = StartCoroutine(GetHitRoutine(strength));
        
    }

    public IEnumerator GetHitRoutine(int strength)
    {
        // Hits after death do nothing.
        if (alive)
        {
            // Hurt Code

            HP = HP - strength;

            // Every behaviour pauses for the reaction; EnemyRoutine is restarted at the end.
            if (enemyCoroutine != null)
            {
                StopCoroutine(enemyCoroutine);
            }
            if (wait)
            {
                wait = false;
            }

            if (attackPlayerCoroutine != null) //stop attackroutine
            {
                isAttackRoutine = false;
                StopCoroutine(attackPlayerCoroutine);
            }
            if (followPlayerCoroutine != null) //stop followroutine
            {
                isFollowRoutine = false;
                StopCoroutine(followPlayerCoroutine);
            }
            if (idleCoroutine != null) //stop idleroutine
            {
                isIdleRoutine = false;
                StopCoroutine(idleCoroutine);
            }

            // A hit makes the enemy angry and also wakes it from wait.
            if (followDistance < followAngryDistance)
            {
                followDistance = followAngryDistance;
            }

            if (HP <= 0)  // Death
            {
                StartCoroutine(Death());
            }
            else // Enemy gets Hurt
            {



                // Same no-repeat draw as the attacks; hit1 and hit2 use damageSnd1, and hit3 uses
                // damageSnd2.
                int _RNG = Random.Range(0, 3);
                while (_RNG == _GetHitRNG)
                {
                    _RNG = Random.Range(0, 3);
                }
                _GetHitRNG = _RNG;

                if (_RNG == 0)
                {
                    myAnim.CrossFade("hit1", 0.2f);
                    NewSpeed();
                }
                else if (_RNG == 1)
                {
                    myAnim.CrossFade("hit2", 0.2f);
                    NewSpeed();
                }
                else
                {
                    myAnim.CrossFade("hit3", 0.2f);
                    NewSpeed();
                }


                audSource.Stop();
                walkSource.Stop();

                if (_RNG <= 1)
                {
                    audSource.PlayOneShot(damageSnd1);
                }
                else
                {
                    audSource.PlayOneShot(damageSnd2);
                }

            }

            // After 0.4 to 0.9 s EnemyRoutine restarts; after a fatal hit alive is already false,
            // so the restarted routine ends at once.
            float _Wait = Random.Range(0.4f, 0.9f);
            yield return new WaitForSeconds(_Wait);
            _gotShot = false;
            enemyCoroutine = StartCoroutine(EnemyRoutine());

            yield return null;
        }
        yield return null;
    }

    IEnumerator Death() // DEATH BEHAVIOUR
    {
        // Clearing alive first ends EnemyRoutine's loop and stops OnAnimatorMove from using the
        // agent destroyed below.
        alive = false;

        if (enemyCoroutine != null)
        {
            StopCoroutine(enemyCoroutine);
        }
        if (LookAtPlayerCoroutine != null)
        {
            StopCoroutine(LookAtPlayerCoroutine);
        }
        if (attackPlayerCoroutine != null) //stop attackroutine
        {
            isAttackRoutine = false;
            StopCoroutine(attackPlayerCoroutine);
        }
        if (followPlayerCoroutine != null) //stop followroutine
        {
            isFollowRoutine = false;
            StopCoroutine(followPlayerCoroutine);
        }
        if (idleCoroutine != null) //stop idleroutine
        {
            isIdleRoutine = false;
            StopCoroutine(idleCoroutine);
        }

        walkSource.Stop();
        idleSource.Stop();
        audSource.PlayOneShot(deathSnd);

        int _RNG = Random.Range(0, 3);
        if (_RNG == 0)
        {
            myAnim.CrossFade("death1", 0.1f);
            NewSpeed();
        }
        else if (_RNG == 1)
        {
            myAnim.CrossFade("death2", 0.1f);
            NewSpeed();
        }
        else
        {
            myAnim.CrossFade("death3", 0.1f);
            NewSpeed();
        }

        agent.isStopped = true;

        Destroy(GetComponent<UnityEngine.AI.NavMeshAgent>());
        // All child colliders are removed, so raycasts and physics no longer meet the body.
        Collider[] _Colliders = GetComponentsInChildren<Collider>();
        foreach (Collider coll in _Colliders)
        {
            Destroy(coll);
        }


        yield return new WaitForSeconds(2f);

        if (destroyAfterDeath)
        {
            yield return new WaitForSeconds(1f);

            Vector3 diePos = new Vector3(transform.position.x, transform.position.y - 2f, transform.position.z);

            // Sinks 2 units: each frame moves Time.fixedDeltaTime of the remaining gap, so with
            // 0.02 it takes about 149 frames to get within 0.1 units. The object is then
            // deactivated.
            while (diePos.y + 0.1f < transform.position.y)
            {
                transform.position = Vector3.Lerp(transform.position, diePos, Time.fixedDeltaTime);

                yield return null;
            }

            gameObject.SetActive(false);

        }
        else    // DEATH REMOVES ANIMATOR
        {
            Destroy(myAnim);
        }

        yield return null;

    }

    /// <summary>
    /// Puts the enemy straight into the dead state, with no death sound or transition: all
    /// coroutines stop and the Animator plays "dead" at once. Unlike Death, it removes only the
    /// collider on this object, not those on its children.
    /// </summary>
    public void LoadDead()
    {
        alive = false;
        StopAllCoroutines();
        walkSource.Stop();
        idleSource.Stop();
        Destroy(GetComponent<UnityEngine.AI.NavMeshAgent>());
        Destroy(GetComponent<Collider>());

        myAnim.Play("dead");
    }

    /// <summary>
    /// Called on every animation change; the random 0.8 to 1.2 playback speed also scales movement,
    /// since OnAnimatorMove feeds root motion to the agent.
    /// </summary>
    void NewSpeed()
    {
        myAnim.speed = Random.Range(0.8f, 1.2f);
    }
    /// <summary>
    /// Wakes a waiting enemy from outside, making it angry and starting a fresh EnemyRoutine; it is
    /// ignored while a hit reaction runs, since that reaction restarts EnemyRoutine itself.
    /// </summary>
    public void AttackPlayer()
    {
        if (!_gotShot)
        {
            if (wait)
            {
                wait = false;

                if (followDistance < followAngryDistance)
                {
                    followDistance = followAngryDistance;
                }

                // The routine started in Awake is stopped first, so one EnemyRoutine runs at a time.
                if (enemyCoroutine != null)
                {
                    StopCoroutine(enemyCoroutine);
                }
                enemyCoroutine = StartCoroutine(EnemyRoutine());
            }
        }
    }
}

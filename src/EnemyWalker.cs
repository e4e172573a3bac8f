/*
 * Walks an object straight toward where targetTrans stood at Start, flattened to the object's
 * height, at walkSpeed units per second while playing walk. Once it is within 0.05 units, it
 * destroys the parent object.
 */
using UnityEngine;

public class EnemyWalker : MonoBehaviour
{

    public Transform targetTrans;
    private Vector3 fixedTargetPos;
    private Animator myAnim;
    public float walkSpeed = 2;

    void Start()
    {
        myAnim = GetComponent<Animator>();
        fixedTargetPos = targetTrans.position;
        fixedTargetPos.y = transform.position.y;
    }

    void FixedUpdate()
    {

        transform.LookAt(fixedTargetPos);
        myAnim.Play("walk");
        transform.position += transform.forward * walkSpeed * Time.deltaTime;

        float distance = Vector3.Distance(transform.position, fixedTargetPos);    // get target distance

        if (distance <= 0.05)
        {
            Destroy( transform.parent.gameObject);

        }

    }
}

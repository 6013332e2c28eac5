/*
 * When its animator state starts, spawns the collider prefab under the acting Actor, turns it
 * clockwise by the Actor's facing angle, and tells its Damager who attacked.
 */
using UnityEngine;

public class AttackBehaviour : StateMachineBehaviour
{
    public GameObject collider;

    private GameObject clone;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Transform parent = animator.transform.parent;
        Actor actor = parent.GetComponent<Actor>();

        clone = Instantiate(collider, parent);
        clone.transform.Rotate(Vector3.back * actor.angle);
        clone.GetComponent<Damager>().parent = actor;
    }
}

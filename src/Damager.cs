/*
 * Short-lived attack hit box. While its trigger overlaps, each Actor other than the attacker, and
 * matching requireTag if one is set, is hit at most once with the attacker's dmg and knockback.
 * The hit sound plays on the first hit only, when sound effects are on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Damager : MonoBehaviour
{
    public string requireTag;
    public AudioSource hit;
    [HideInInspector]
    public Actor parent;

    private bool sfx;

    private List<Actor> hits = new List<Actor>();

    void Start() {
        StartCoroutine(DestroyAfterDelay());
        sfx = PlayerPrefs.GetString("sfx", "ON").Equals("ON");
    }
    private void OnTriggerStay2D(Collider2D collision) {
        Actor collidedActor = collision.GetComponentInParent<Actor>();
        
        if(collidedActor != null) {
            // An empty requireTag lets any Actor be hit.
            if (requireTag.Equals(string.Empty) || collidedActor.tag.Equals(requireTag)) {
                if (parent != collidedActor && !hits.Contains(collidedActor)) {
                    if(hits.Count == 0 && sfx) {
                        hit.Play();
                    }
                    hits.Add(collidedActor);
                    collidedActor.DamageAndKnockback(parent);
                }
            }
        }
    }

    /// <summary>
    /// Keeps the collider live for about two physics steps, then disables it and waits for the
    /// sound to end before destroying.
    /// </summary>
    private IEnumerator DestroyAfterDelay() {
        yield return new WaitForFixedUpdate();
        yield return new WaitForEndOfFrame();
        yield return new WaitForFixedUpdate();
        GetComponent<PolygonCollider2D>().enabled = false;
        while (hit.isPlaying) {
            yield return new WaitForFixedUpdate();
        }
        Destroy(gameObject);
    }
}

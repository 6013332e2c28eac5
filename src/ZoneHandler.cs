/*
 * Shrinking safe zone that moves its parent and rescales the sprite mask and its own trigger
 * through the timings stages. It hurts any player whose collider has left the trigger, and three
 * seconds after the last stage it calls the player's OnWin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZoneHandler : MonoBehaviour
{
    public float damagePerSecond;
    public List<ZoneEntry> timings;
    public Transform spriteMask;

    private float lastTime;
    private Vector3 lastPosition;
    private Vector3 lastScale;

    private bool ended;

    /// <summary>
    /// Players currently outside the zone: added on trigger exit and removed on re-entry.
    /// </summary>
    private List<Actor> outsides = new List<Actor>();

    private void Start() {
        lastTime = Time.time;
        lastPosition = transform.parent.position;
        lastScale = spriteMask.localScale;
    }

    private void Update() {
        if (!ended) {
            // When a stage's duration has passed, its target becomes the new start and the next
            // entry becomes the target.
            if (Time.time > lastTime + timings[0].duration) {
                lastTime = Time.time;
                lastPosition = timings[0].position;
                lastScale = timings[0].scale;
                timings.RemoveAt(0);
            }
            if (timings.Count != 0) {
                // Interpolation is linear within a stage, so 3 s into a 6 s stage puts the zone
                // halfway between start and target.
                transform.parent.position = Vector3.Lerp(lastPosition, timings[0].position, (Time.time - lastTime) / timings[0].duration);
                Vector3 newScale = Vector3.Lerp(lastScale, timings[0].scale, (Time.time - lastTime) / timings[0].duration);
                spriteMask.localScale = newScale;

                // the hard edge is always 1.5 smaller
                transform.localScale = new Vector3(newScale.x - 1.5f, newScale.y - 1.5f, newScale.z);
            } else {
                ended = true;
                StartCoroutine("WinAfterDelay");
            }
        }

        // Damage scales with frame time, so 0.5 per second at 60 fps is about 0.0083 per frame,
        // and it keeps going after the last stage.
        foreach (Actor actor in outsides) {
            actor.Damage(damagePerSecond * Time.deltaTime);
        }
    }

    private void OnTriggerExit2D(Collider2D other) {
        PlayerController player = other.GetComponentInParent<PlayerController>();
        if(player != null && !outsides.Contains(player)) {
            outsides.Add(player);
        }
    }
    private void OnTriggerEnter2D(Collider2D other) {
        PlayerController player = other.GetComponentInParent<PlayerController>();
        if (player != null) {
            outsides.Remove(player);
        }
    }

    private IEnumerator WinAfterDelay() {
        yield return new WaitForSeconds(3);
        FindObjectOfType<PlayerController>().OnWin();
    }

    [System.Serializable]
    public struct ZoneEntry {
        public float duration;
        public Vector3 position;
        public Vector3 scale;
    }
}

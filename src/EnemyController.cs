/*
 * Enemy that chases and faces the single PlayerController and waits spawnTime before moving or
 * attacking. It deals contact damage on a cooldown, is stunned for moveCooldown when hit, and on
 * death fades out in hitColor before destroying itself.
 */
using System.Collections;
using UnityEngine;

public class EnemyController : Actor {
    public float attackDistance;
    public float spawnTime;

    public AudioSource slimeHit;

    private Actor target;
    
    private float deathTime;

    private bool sfx;

    public override void Start() {
        base.Start();
        target = FindObjectOfType<PlayerController>();
        // Both timers start at spawn, so Update can read the fade-in progress from
        // attacklessUntil.
        movelessUntil = Time.time + spawnTime;
        attacklessUntil = Time.time + spawnTime;
        sfx = PlayerPrefs.GetString("sfx", "ON").Equals("ON");
    }

    public override void Update() {
        base.Update();
        if(health > 0) {
            // Fade-in: alpha rises toward 0.5 as attacklessUntil nears, so spawnTime 2 with 1 s
            // left gives 0.25. Lerp clamps at 0.5, and then the sprite turns opaque and can be
            // hurt.
            if(sprite.color.a < 0.5f) {
                sprite.color = new Color(1,1,1, Mathf.Lerp(0.5f, 0, (attacklessUntil - Time.time) / spawnTime));
            } else if(sprite.color.a == 0.5f) {
                sprite.color = Color.white;
            }
        }
    }

    public override void DamageAndKnockback(Actor damager) {
        base.DamageAndKnockback(damager);
        // Stuns only when the hit landed, so a translucent enemy that is spawning or dying keeps
        // its timers.
        if(sprite.color.a == 1) {
            movelessUntil = Time.time + moveCooldown;
        }
    }

    protected override float GetAngle() {
        return Vector2.SignedAngle(target.transform.position - transform.position, Vector2.up);
    }

    protected override Vector2 GetMovement() {
        return target.transform.position - transform.position;
    }

    protected override void OnDeath() {
        deathTime = Time.time;
        StartCoroutine("DieAfterDelay");
    }

    /// <summary>
    /// Alpha falls from 1 to 0 over moveCooldown seconds, so the dying enemy also ignores damage
    /// and stops contact attacks.
    /// </summary>
    private IEnumerator DieAfterDelay() {
        while (Time.time - moveCooldown < deathTime) {
            yield return new WaitForFixedUpdate();
            sprite.color = new Color(hitColor.r, hitColor.g, hitColor.b, Mathf.Lerp(1, 0, (Time.time - deathTime) / moveCooldown));
        }
        Destroy(gameObject);
    }

    private void OnCollisionStay2D(Collision2D collision) {
        PlayerController player = collision.collider.GetComponent<PlayerController>();
        if (player != null) {
            if (attacklessUntil < Time.time) {
                if (sprite.color.a == 1) {
                    target.DamageAndKnockback(this);
                    attacklessUntil = Time.time + attackCooldown;
                    if (sfx) {
                        slimeHit.Play();
                    }
                }
            }
        }
    }
}

/*
 * Shared base for the player and enemies. Update turns the subclass's GetAngle into a four-way
 * animator direction, FixedUpdate turns GetMovement plus any fading knockback into Rigidbody2D
 * velocity, and LateUpdate syncs the optional health bar and depth sorting. Subclasses supply
 * movement, facing and death handling. Attack, Damage and DamageAndKnockback are called by
 * subclasses, by Damager hit boxes and by ZoneHandler. The sprite's alpha also works as a
 * vulnerability flag, because damage lands only while the sprite is fully opaque.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class Actor : MonoBehaviour {
    public float movementSpeed;
    public float health;
    public float dmg;
    public float knockback;
    public float knockbackFactor = 1;
    public Color hitColor;
    public float attackCooldown;
    public float moveCooldown;
    public string healthBarName;

    protected Animator anim;
    protected SpriteRenderer sprite;

    [HideInInspector]
    public float angle;

    /// <summary>
    /// Time.time values before which FixedUpdate zeroes movement and Attack does nothing.
    /// </summary>
    protected float movelessUntil;
    protected float attacklessUntil;

    private Vector2 currentKnockback = Vector2.zero;
    /// <summary>
    /// -999 marks that no knockback is running, and FixedUpdate restores it once the hit flash
    /// ends.
    /// </summary>
    private float knockbackTime = -999;

    private Image healthBar;
    private float initHealth;

    protected abstract Vector2 GetMovement();

    protected abstract float GetAngle();

    protected abstract void OnDeath();

    public virtual void Start() {
        anim = GetComponentInChildren<Animator>();
        sprite = GetComponentInChildren<SpriteRenderer>();

        // An empty name means there is no bar, so healthBar stays null and LateUpdate and Damage
        // skip it.
        if(!healthBarName.Equals(string.Empty)) {
            initHealth = health;
            healthBar = GameObject.Find(healthBarName).GetComponent<Image>();
            healthBar.GetComponentInParent<CanvasGroup>().alpha = 1;
        }
    }

    public virtual void Update () {
        angle = GetAngle();
        // SignedAngle against up gives 0 for up, 90 for right, -90 for left and ±180 for down; for
        // example, an angle of 100 yields direction 2.
        int direction = 0;
        if (angle >= -45 && angle < 45) { // up
            direction = 1;
        } else if (angle >= 45 && angle < 135) { // right
            direction = 2;
        } else if (angle >= -135 && angle < -45) { // left
            direction = 4;
        } else { // down
            direction = 3;
        }

        anim.SetInteger("animDirection", direction);
    }

    void FixedUpdate () {
        Vector2 movement = movelessUntil > Time.time ? Vector2.zero : GetMovement();
        // Clamping to length 1 keeps diagonal or distant input from going faster than
        // movementSpeed, while shorter vectors still move more slowly.
        if (movement.magnitude > 1) {
            movement = movement.normalized;
        }
        movement *= movementSpeed;
        // Knockback fades linearly to zero over 0.5 s, so 0.25 s after a hit half of it remains;
        // Lerp clamps, so under the -999 marker it adds nothing.
        movement += Vector2.Lerp(currentKnockback, Vector2.zero, (Time.time - knockbackTime) / 0.5f);

        // Skipped once health is zero, so colours set while dying are not overwritten here.
        if (health > 0) {
            if ((Time.time - knockbackTime) / 0.5f < 1) {
                sprite.color = hitColor;
            } else if (knockbackTime != -999) {
                knockbackTime = -999;
                sprite.color = Color.white;
            }
        }

        GetComponentInChildren<Rigidbody2D>().velocity = movement;
        anim.SetFloat("animMovementSpeed", movement.magnitude);
    }

    protected virtual void LateUpdate () {
        if(healthBar != null) {
            healthBar.fillAmount = health / initHealth;
        }

        // Lower objects get a higher order and draw in front; for example, y = 2.5 gives -250.
        sprite.sortingOrder = (int)(transform.position.y * -100);
    }

    public virtual void DamageAndKnockback(Actor damager) {
        // While the sprite shows hitColor, another hit lands only if hitColor's alpha is 1.
        if(sprite.color.a == 1) {
            currentKnockback = (transform.position - damager.transform.position).normalized * damager.knockback * knockbackFactor;
            knockbackTime = Time.time;
            Damage(damager.dmg);
        }
    }

    public void Damage(float damage) {
        if (sprite.color.a == 1) {
            health -= damage;
            // Values at or below 0.001 count as zero, which catches small float leftovers from
            // per-frame damage.
            if (health <= 0.001) {
                health = 0;
                if(healthBar != null) {
                    healthBar.GetComponentInParent<CanvasGroup>().alpha = 0;
                }
                OnDeath();
            }
        }
    }
    
    protected void Attack() {
        // The trigger starts the attack animation state, whose AttackBehaviour spawns the hit box.
        if (attacklessUntil < Time.time) {
            anim.SetTrigger("animAttack");
            movelessUntil = Time.time + moveCooldown;
            attacklessUntil = Time.time + attackCooldown;
        }
    }
}

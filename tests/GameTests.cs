/*
 * Checks the game's behaviour by driving the stub engine the same way Program does, with the same
 * Play, Hit, Touch and Outside helpers. Each test's base constructor resets the static input and
 * PlayerPrefs and loads a fresh main_scene. Time.time still carries over between tests, and the
 * engine's state is static and shared, so parallel runs are turned off. The assertions rely on the
 * values set in Scenes, such as health, damage, cooldowns, spawn times and zone stages.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static Program;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh main_scene, built as the program builds it.</summary>
public abstract class SceneTest {
    protected readonly PlayerController player;

    /// <summary>
    /// Input and PlayerPrefs are static and survive between tests, so they are cleared here. Keys
    /// need no reset because each step clears them.
    /// </summary>
    protected SceneTest() {
        Input.axes.Clear();
        Input.mouseButtons.Clear();
        Input.mousePosition = new Vector3(Screen.width, Screen.height / 2);
        PlayerPrefs.DeleteAll();
        Scenes.Register();
        Load("main_scene");
        player = Object.FindObjectOfType<PlayerController>();
    }

    /// <summary>Plays until the slimes of the first spawn have faded in, and returns one.</summary>
    protected static EnemyController Enemy(float seconds = 2.5f) {
        // The first slimes spawn at second 1. The default of 2.5 s is past their fade-in; the
        // tests pass 1.5 s to catch one still fading.
        Play(seconds);
        return Object.FindObjectOfType<EnemyController>();
    }
}

public class JobTests : SceneTest {
    [Fact]
    public void MenuShowsAndTogglesSfxStartsAndExits() {
        PlayerPrefs.SetString("sfx", "OFF");
        Load("main_menu");
        Menu menu = Object.FindObjectOfType<Menu>();
        Assert.Equal("SFX are OFF", menu.sfxText.text);
        menu.ClickSFX();
        Assert.Equal(("SFX are ON", "ON"), (menu.sfxText.text, PlayerPrefs.GetString("sfx", "")));
        menu.ClickStart();
        Play(frame);
        Assert.Equal("main_scene", SceneManager.activeScene);
        menu.ClickExit();
        Assert.True(Application.quitRequested);
    }

    [Theory]
    [InlineData(0, 1, 1)]
    [InlineData(1, 0, 2)]
    [InlineData(0, -1, 3)]
    [InlineData(-1, 0, 4)]
    public void PlayerMovesAtItsSpeedAndFacesTheMouse(int mouseX, int mouseY, int direction) {
        Input.axes["Horizontal"] = Input.axes["Vertical"] = 1;
        Input.mousePosition = new Vector3(Screen.width / 2 + mouseX, Screen.height / 2 + mouseY);
        Play(0.5f);
        // With both axes at 1, the speed is still the movementSpeed of 3, so diagonal input is not
        // faster.
        Assert.Equal(3, player.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
        Assert.Equal(direction, player.GetComponentInChildren<Animator>().GetInteger("animDirection"));
        Assert.Equal(-106, player.GetComponentInChildren<SpriteRenderer>().sortingOrder);
    }

    [Fact]
    public void AttackSpawnsATurnedHitboxThatHurtsOnceWithKnockbackTintAndSound() {
        EnemyController enemy = Enemy();
        Input.axes["Horizontal"] = 1;
        Damager hitbox = Attack();
        Assert.Equal(-90, hitbox.transform.eulerAngles.z, 3);
        Assert.Equal(0, player.GetComponent<Rigidbody2D>().velocity.magnitude);
        Assert.InRange(player.staminaBar.fillAmount, 0, 0.1f);
        Hit(hitbox, enemy);
        Hit(hitbox, enemy);
        // Two contacts give one point of damage and one sound, so the hitbox hurts each target
        // once.
        Assert.Equal((1, 1), (enemy.health, hitbox.hit.plays));
        Play(0.24f);
        Assert.Equal(Scenes.hitColor, enemy.GetComponentInChildren<SpriteRenderer>().color);
        Assert.Equal(-2, enemy.GetComponent<Rigidbody2D>().velocity.x, 0.2f);
        Assert.False(hitbox.GetComponent<PolygonCollider2D>().enabled);
        Play(0.3f);
        Assert.Equal(Color.white, enemy.GetComponentInChildren<SpriteRenderer>().color);
        Assert.Null(Object.FindObjectOfType<Damager>());
    }

    [Fact]
    public void EnemyFadesInChasesHitsOnItsCooldownIsStunnedAndFadesOutAtDeath() {
        EnemyController enemy = Enemy(1.5f);
        SpriteRenderer sprite = enemy.GetComponentInChildren<SpriteRenderer>();
        Rigidbody2D body = enemy.GetComponent<Rigidbody2D>();
        // Halfway through its fade, the slime is partly visible and still.
        Assert.InRange(sprite.color.a, 0.1f, 0.4f);
        Assert.Equal(0, body.velocity.magnitude);
        Play(1);
        Assert.Equal(Color.white, sprite.color);
        Assert.Equal(1, body.velocity.x, 2);
        Assert.Equal(2, enemy.GetComponentInChildren<Animator>().GetInteger("animDirection"));
        Touch(enemy, player);
        Play(0.9f);
        Touch(enemy, player);
        // The touches come 0.9 s apart, inside the slime's attack cooldown of 1, so only one
        // lands: 1 - 0.25 = 0.75, with one sound.
        Assert.Equal((0.75f, 1), (player.health, enemy.slimeHit.plays));
        Hit(Attack(), enemy);
        Play(0.4f);
        Assert.InRange(body.velocity.x, -1, -0.5f);
        Play(0.1f);
        Hit(Attack(), enemy);
        Play(0.2f);
        // Two hits of damage 1 bring health from 2 to 0. The tint is red, and alpha is mid-fade.
        Assert.Equal((0, 1, 0), (sprite.color.g, sprite.color.r, enemy.health));
        Assert.InRange(sprite.color.a, 0.3f, 0.7f);
        Play(0.3f);
        Assert.DoesNotContain(enemy, Object.FindObjectsOfType<EnemyController>());
    }

    [Fact]
    public void SpawnerSpawnsEachEntryAtItsTimeAndPointSeveralInAFrame() {
        while (Object.FindObjectOfType<EnemyController>() == null) {
            Play(frame);
        }
        // The loop steps one frame at a time, so the spawn shows up within a frame or two after
        // second 1.
        Assert.InRange(Time.timeSinceLevelLoad, 1, 1.03f);
        Assert.Equal(new[] { -4f, 4f }, Object.FindObjectsOfType<EnemyController>().Select(enemy => enemy.transform.position.x));
        Play(3);
        // The entry at second 4 spawns last, at y = 4.
        Assert.Equal(4, Object.FindObjectsOfType<EnemyController>().Last().transform.position.y);
    }

    [Fact]
    public void ZoneShrinksHurtsOnlyOutsideAndTheWinComesAfterTheLastStage() {
        ZoneHandler zone = Object.FindObjectOfType<ZoneHandler>();
        Play(2);
        Assert.Equal(0.5f, zone.transform.parent.position.y, 0.1f);
        Assert.Equal(10, zone.spriteMask.localScale.x, 0.1f);
        Assert.Equal(zone.spriteMask.localScale.x - 1.5f, zone.transform.localScale.x, 3);
        Outside(player, true);
        Play(frame);
        Outside(player, false);
        Play(2);
        // One frame outside costs 0.02 × 0.5 = 0.01, and health stays there while the player is
        // inside.
        Assert.Equal(0.99f, player.health, 3);
        Play(6.8f);
        Assert.Equal("", player.resultText.text);
        Play(0.4f);
        // The win text appears between 10.82 and 11.22 s. Health is 0.99 here, so the result is
        // "You Win!", not the perfect run that full health gives.
        Assert.Equal("You Win!", player.resultText.text);
    }

    [Fact]
    public void BarsFollowHealthAndTheFirstResultStaysUntilSpace() {
        Image healthBar = GameObject.Find("HealthBar").GetComponent<Image>();
        // The builder hid this group, but the running scene shows it.
        Assert.Equal(1, healthBar.GetComponentInParent<CanvasGroup>().alpha);
        Touch(Enemy(), player);
        Play(frame);
        // One touch of damage 0.25 leaves 0.75 of a full bar.
        Assert.Equal(0.75f, healthBar.fillAmount);
        Outside(player, true);
        // At 0.5 per second, the remaining 0.75 drains within 1.5 s.
        Play(2);
        Assert.Equal((0, 0, "You are dead!", 1), (player.health, healthBar.GetComponentInParent<CanvasGroup>().alpha, player.resultText.text, player.resultText.GetComponentInParent<CanvasGroup>().alpha));
        Outside(player, false);
        Input.axes["Horizontal"] = 1;
        Play(10);
        // After death, input no longer moves the player and the first result stays.
        Assert.Equal(("You are dead!", 0), (player.resultText.text, player.GetComponent<Rigidbody2D>().velocity.magnitude));
        Input.keysDown.Add(KeyCode.Space);
        Play(frame);
        Assert.Equal("main_menu", SceneManager.activeScene);
    }
}

public class RuleTests : SceneTest {
    [Fact]
    public void HitboxHurtsOnlyItsTagAndNeverItsOwner() {
        EnemyController enemy = Enemy();
        Damager hitbox = Attack();
        Hit(hitbox, player);
        hitbox.requireTag = "";
        Hit(hitbox, player);
        Hit(hitbox, enemy);
        Hit(hitbox, Object.FindObjectsOfType<EnemyController>()[1]);
        // The first hit on the player fails the tag check. The second, with no tag required, still
        // spares the owner. The single sound shows the hit on the second enemy did nothing.
        Assert.Equal((1, 1, 1), (player.health, enemy.health, hitbox.hit.plays));
    }

    [Fact]
    public void FadingInEnemyTakesNoHit() {
        EnemyController enemy = Enemy(1.5f);
        Hit(Attack(), enemy);
        Play(frame);
        // A slime still fading in keeps its full health and gets no knockback.
        Assert.Equal((2, 0), (enemy.health, enemy.GetComponent<Rigidbody2D>().velocity.magnitude));
    }

    [Fact]
    public void WinAtFullHealthIsAPerfectRun() {
        Play(12);
        // Twelve seconds untouched covers both zone stages and ends at full health.
        Assert.Equal("PERFECT RUN!", player.resultText.text);
    }
}

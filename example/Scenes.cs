/*
 * Builds the game's two scenes in code for the stub SceneManager, which calls the matching builder
 * whenever a load completes. MainScene wires the player, slime and hitbox templates, the spawner
 * and the zone by setting the same public fields an inspector would. Objects made with the prefab
 * flag stay out of the scene; the ones under Group start hidden. Actor and Spawn are small
 * factories that keep the builders short.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What the game's two scene files hold: objects, components, inspector values and prefabs.
/// </summary>
public static class Scenes {
    /// <summary>
    /// The tests compare a hit actor's tint against this same value.
    /// </summary>
    public static readonly Color hitColor = new Color(1, 0, 0);

    /// <summary>
    /// Must run before any load: the engine looks up the pending scene name in builders, and a
    /// missing key throws KeyNotFoundException.
    /// </summary>
    public static void Register() {
        SceneManager.builders["main_menu"] = MainMenu;
        SceneManager.builders["main_scene"] = MainScene;
    }

    private static void MainMenu() {
        Menu menu = new GameObject("Menu").AddComponent<Menu>();
        menu.sfxText = new GameObject("SfxText", menu.transform).AddComponent<TextMeshProUGUI>();
        menu.sfxText.text = "SFX are ON";
    }

    private static void MainScene() {
        // The two bars share one group, the result text has its own; both start hidden.
        Transform bars = Group("Bars");
        new GameObject("HealthBar", bars).AddComponent<Image>();

        // The prefab flag keeps this object out of the engine's object list, so its scripts get no
        // Start or Update and lookups never find it. It only serves as a template.
        GameObject hitbox = new GameObject("Hitbox", null, true);
        Damager damager = hitbox.AddComponent<Damager>();
        damager.requireTag = "Enemy";
        damager.hit = hitbox.AddComponent<AudioSource>();
        // isPlaying stays true for 0.3 seconds of game time after each Play.
        damager.hit.clipLength = 0.3f;
        hitbox.AddComponent<PolygonCollider2D>();

        GameObject player = new GameObject("Player") { tag = "Player" };
        // The arguments in order are speed 3, health 1, damage 1, knockback 4, attack cooldown 0.5
        // and move cooldown 0.25. The tests expect a movement speed of exactly 3.
        PlayerController playerController = Actor<PlayerController>(player, 3, 1, 1, 4, 0.5f, 0.25f, Color.white);
        playerController.healthBarName = "HealthBar";
        playerController.staminaBar = new GameObject("StaminaBar", bars).AddComponent<Image>();
        playerController.resultText = new GameObject("ResultText", Group("Result")).AddComponent<TextMeshProUGUI>();
        // SetTrigger("animAttack") on this animator calls OnStateEnter on this AttackBehaviour,
        // which holds the hitbox prefab.
        playerController.GetComponentInChildren<Animator>().states["animAttack"] = new StateMachineBehaviour[] { new AttackBehaviour { collider = hitbox } };

        // The tag matches the damager's requireTag. The sprite's alpha of 0 makes the slime start
        // invisible.
        GameObject slime = new GameObject("Slime", null, true) { tag = "Enemy" };
        EnemyController enemy = Actor<EnemyController>(slime, 1, 2, 0.25f, 2, 1, 0.5f, new Color(1, 1, 1, 0));
        enemy.spawnTime = 1;
        enemy.slimeHit = slime.AddComponent<AudioSource>();

        Spawner spawner = new GameObject("Spawner").AddComponent<Spawner>();
        spawner.toSpawn = slime;
        // Two slimes come at second 1, at x = -4 and x = 4, in that order. A third comes at second
        // 4, at (0, 4).
        spawner.spawnList = new List<Spawner.SpawnEntry> { Spawn(1, -4, 0), Spawn(1, 4, 0), Spawn(4, 0, 4) };

        Transform zone = new GameObject("Zone").transform;
        ZoneHandler zoneHandler = new GameObject("ZoneEdge", zone).AddComponent<ZoneHandler>();
        zoneHandler.gameObject.AddComponent<Collider2D>();
        zoneHandler.transform.localScale = new Vector3(10.5f, 10.5f, 1);
        zoneHandler.spriteMask = new GameObject("SpriteMask", zone).transform;
        // The mask starts 1.5 larger than the edge, and the tests expect that gap to hold while
        // the zone shrinks.
        zoneHandler.spriteMask.localScale = new Vector3(12, 12, 1);
        zoneHandler.damagePerSecond = 0.5f;
        // Two seconds in, the tests find the first stage half done: the zone's y is 0.5 and the
        // mask's scale is 10 (halfway from 12 to 8).
        zoneHandler.timings = new List<ZoneHandler.ZoneEntry> {
            new ZoneHandler.ZoneEntry { duration = 4, position = new Vector3(1, 1), scale = new Vector3(8, 8, 1) },
            new ZoneHandler.ZoneEntry { duration = 4, position = new Vector3(0, 0), scale = new Vector3(4, 4, 1) },
        };
    }

    private static Transform Group(string name) {
        GameObject group = new GameObject(name);
        // An alpha of 0 hides every child. Children reach this group through GetComponentInParent.
        group.AddComponent<CanvasGroup>().alpha = 0;
        return group.transform;
    }

    /// <summary>An actor's body, collider and child sprite with its animator, and its inspector values.</summary>
    private static T Actor<T>(GameObject obj, float movementSpeed, float health, float dmg, float knockback,
            float attackCooldown, float moveCooldown, Color color) where T : Actor, new() {
        T actor = obj.AddComponent<T>();
        (actor.movementSpeed, actor.health, actor.dmg, actor.knockback) = (movementSpeed, health, dmg, knockback);
        (actor.attackCooldown, actor.moveCooldown, actor.hitColor) = (attackCooldown, moveCooldown, hitColor);
        obj.AddComponent<Rigidbody2D>();
        obj.AddComponent<Collider2D>();
        // The animator and sprite sit on a child, so scripts and tests reach them with
        // GetComponentInChildren.
        GameObject body = new GameObject("Body", obj.transform);
        body.AddComponent<Animator>();
        body.AddComponent<SpriteRenderer>().color = color;
        return actor;
    }

    private static Spawner.SpawnEntry Spawn(float time, float x, float y) {
        // The point has no parent and no prefab flag, so it is a live scene object.
        Transform point = new GameObject("SpawnPoint").transform;
        point.position = new Vector3(x, y);
        return new Spawner.SpawnEntry { time = time, spawn = point };
    }
}

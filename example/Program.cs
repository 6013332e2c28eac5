/*
 * Runs one scripted play session on the stub engine and prints what the game's scripts did after
 * each step. Main registers the scene builders and then alternates three things: setting the
 * static Input state, stepping frames with Play, and reading components back through
 * FindObjectOfType. The stub solves no collisions, so Hit, Touch and Outside deliver contacts by
 * hand through SendMessage. Input values stay set until they are cleared, so each one is cleared
 * after the frames that should see it.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using static System.Console;

/// <summary>Plays the engine's part: one short session with set input and the physics' contacts.</summary>
public static class Program {
    public const float frame = 0.02f;

    public static void Main() {
        Scenes.Register();
        Load("main_menu");
        Menu menu = Object.FindObjectOfType<Menu>();
        menu.ClickSFX();
        WriteLine($"menu: SFX toggled: {menu.sfxText.text}");
        menu.ClickStart();
        // The load takes effect at the end of this frame's step, so one frame is enough before the
        // active scene is read.
        Play(frame);
        WriteLine($"start: scene {SceneManager.activeScene}");

        PlayerController player = Object.FindObjectOfType<PlayerController>();
        Input.axes["Horizontal"] = Input.axes["Vertical"] = 1;
        // The mouse is at the right edge, halfway up, so it lies to the right of the screen
        // centre.
        Input.mousePosition = new Vector3(Screen.width, Screen.height / 2);
        Play(0.5f);
        Input.axes.Clear();
        WriteLine($"move and aim right: player at {Show(player.transform.position)}, speed {player.GetComponent<Rigidbody2D>().velocity.magnitude:0.00}, animDirection {player.GetComponentInChildren<Animator>().GetInteger("animDirection")}");

        // Scene time goes from 0.5 to 2.5 here, the time the tests use for the first slimes to
        // have faded in.
        Play(2);
        EnemyController enemy = Object.FindObjectOfType<EnemyController>();
        WriteLine($"spawned: {Object.FindObjectsOfType<EnemyController>().Length} enemies alive, one at {Show(enemy.transform.position)}");
        Hit(Attack(), enemy);
        WriteLine($"attack: enemy health {enemy.health}");
        Touch(enemy, player);
        WriteLine($"contact hit: player health {player.health}");
        Outside(player, true);
        Play(0.5f);
        Outside(player, false);
        WriteLine($"half a second outside the zone: player health {player.health:0.00}");

        // The loop can test against "" because the stub sets null public strings to "" when a
        // component is added.
        while (player.resultText.text == "") {
            Play(frame);
        }
        WriteLine($"zone ended at {Show(Object.FindObjectOfType<ZoneHandler>().transform.parent.position)}: {player.resultText.text}");
        Input.keysDown.Add(KeyCode.Space);
        Play(frame);
        WriteLine($"space: scene {SceneManager.activeScene}");
        Object.FindObjectOfType<Menu>().ClickExit();
        WriteLine($"exit: quit {Application.quitRequested}");
    }

    /// <summary>One frame ends with the load, the next starts the scene's scripts.</summary>
    public static void Load(string scene) {
        SceneManager.LoadScene(scene);
        Play(2 * frame);
    }

    /// <summary>Steps frames for the given seconds of game time.</summary>
    public static void Play(float seconds) {
        // Rounding fixes the step count even when the float quotient lands just off a whole
        // number: 0.5 / 0.02 gives 25 steps.
        for (int i = 0; i < Math.Round(seconds / frame); i++) {
            Engine.Step(frame);
        }
    }

    /// <summary>Clicks for a frame; the next frame starts the hitbox that the attack spawned.</summary>
    public static Damager Attack() {
        Input.mouseButtons.Add(0);
        Play(frame);
        Input.mouseButtons.Clear();
        Play(frame);
        // The search covers only scene objects, so the hitbox prefab, which was never added to
        // them, can't be returned.
        return Object.FindObjectOfType<Damager>();
    }

    public static void Hit(Damager hitbox, Actor actor) => hitbox.gameObject.SendMessage("OnTriggerStay2D", actor.GetComponent<Collider2D>());

    public static void Touch(EnemyController enemy, PlayerController player) =>
        enemy.gameObject.SendMessage("OnCollisionStay2D", new Collision2D { collider = player.GetComponent<Collider2D>() });

    public static void Outside(PlayerController player, bool outside) =>
        Object.FindObjectOfType<ZoneHandler>().gameObject.SendMessage(outside ? "OnTriggerExit2D" : "OnTriggerEnter2D", player.GetComponent<Collider2D>());

    private static string Show(Vector3 position) => $"({position.x:0.00}, {position.y:0.00})";
}

/*
 * Player Actor driven by keyboard axes and the mouse. It faces the cursor, attacks while the left
 * button is held, and shows the attack cooldown on a stamina bar. On death or win it shows a
 * result text once and disables movement and attacks until Space returns to the menu.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerController : Actor {
    public TextMeshProUGUI resultText;
    public Image staminaBar;

    private bool gameEnd;

    protected override float GetAngle() {
        // The angle is measured from the screen centre to the cursor.
        return Vector2.SignedAngle(Input.mousePosition - new Vector3(Screen.width / 2, Screen.height / 2), Vector2.up);
    }

    protected override Vector2 GetMovement() {
        float verticalMovement = Input.GetAxis("Vertical");
        float horizontalMovement = Input.GetAxis("Horizontal");
        return gameEnd ? Vector2.zero : new Vector2(horizontalMovement, verticalMovement);
    }

    public override void Update() {
        base.Update();

        if (!gameEnd && Input.GetMouseButton(0)) {
            Attack();
        }

        if (gameEnd && Input.GetKeyDown(KeyCode.Space)) {
            SceneManager.LoadScene("main_menu");
        }
    }

    protected override void LateUpdate() {
        base.LateUpdate();

        // Fills by the elapsed share of the cooldown, so a 1 s cooldown with 0.25 s left gives
        // 0.75.
        staminaBar.fillAmount = 1 - ((attacklessUntil - Time.time) / attackCooldown);
    }

    protected override void OnDeath() {
        End("You are dead!");
    }

    public void OnWin() {
        if(health == 1) {
            End("PERFECT RUN!");
        } else {
            End("You Win!");
        }
    }

    private void End(string text) {
        // The guard keeps the first result, so later deaths or wins change nothing.
        if (!gameEnd) {
            gameEnd = true;
            resultText.text = text;
            resultText.GetComponentInParent<CanvasGroup>().alpha = 1;
        }
    }
}

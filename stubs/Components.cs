// Stand-in for the Unity engine (not the engine): the built-in components that the game's scripts
// use. Nothing is drawn, heard or collided; each keeps the state that the scripts set and read.
using System.Collections.Generic;

namespace UnityEngine;

public class SpriteRenderer : Component {
    public Color color = Color.white;
    public int sortingOrder;
}

/// <summary>The frame step moves its transform by the velocity; there is no collision solving.</summary>
public class Rigidbody2D : Component {
    public Vector2 velocity;
}

public class Collider2D : Behaviour { }

public class PolygonCollider2D : Collider2D { }

public class Collision2D {
    public Collider2D collider;
}

public class CanvasGroup : Component {
    public float alpha = 1;
}

public class AudioSource : Behaviour {
    /// <summary>The length of the clip, in seconds of game time.</summary>
    public float clipLength = 0.5f;
    private float playedAt = float.NegativeInfinity;

    public int plays { get; private set; }

    public bool isPlaying => Time.time < playedAt + clipLength;

    public void Play() {
        plays++;
        playedAt = Time.time;
    }
}

public class Animator : Behaviour {
    /// <summary>The host's controller: for each trigger, the behaviours of the state that it enters.</summary>
    public Dictionary<string, StateMachineBehaviour[]> states = new();
    private readonly Dictionary<string, float> parameters = new();

    public void SetInteger(string name, int value) => parameters[name] = value;

    public int GetInteger(string name) => (int)parameters.GetValueOrDefault(name);

    public void SetFloat(string name, float value) => parameters[name] = value;

    public void SetTrigger(string name) {
        if (states.TryGetValue(name, out StateMachineBehaviour[] behaviours)) {
            foreach (StateMachineBehaviour behaviour in behaviours) {
                behaviour.OnStateEnter(this, new AnimatorStateInfo(), 0);
            }
        }
    }
}

public class StateMachineBehaviour : Object {
    public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
}

public struct AnimatorStateInfo { }

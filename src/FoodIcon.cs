/*
 * Implements a food pickup whose colliders stay off for 0.4 seconds after spawning. After that,
 * touching the Player makes the pet bigger, turns a Hungry pet back to Normal, destroys the icon
 * and records an eaten amount.
 */
using UnityEngine;

public class FoodIcon : MonoBehaviour {
    float collisiontime;

    void Start() {
        SetAllCollidersStatus(false);
        collisiontime = Time.time + 0.4f;
    }

    // When Collision with Player
    void OnCollisionEnter(Collision other) {
        if (other.gameObject.CompareTag("Player")) {
            MyPet.ai.GetBigger();
            if (MyPet.ai.CheckState(CurrentState.Hungry)) {
                MyPet.ai.SetCurrentState(CurrentState.Normal, false);
            }
            Destroy(gameObject);
            Hungry.instance.setEatAmount();
        }
    }

    void Update() {
        // Once the delay has passed, this re-enables every collider on each frame.
        if (Time.time > collisiontime) {
            SetAllCollidersStatus(true);
        }
    }

    public void SetAllCollidersStatus(bool active) {
        foreach (var col in GetComponents<Collider>()) {
            col.enabled = active;
        }
    }

}

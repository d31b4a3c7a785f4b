/*
 * Implements a draggable food item that spins when it spawns, joins a shared static list, and
 * despawns if it is released outside the camera's view. While it is dragged, physics is suspended
 * so it follows the touch. On release, physics resumes with spin and rotation cleared, and the
 * position is checked against screen edges captured at setup. Despawn takes it out of the list,
 * lowers FoodTube.unconsumedFood and destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class Food : InteractableObject {
    static List<Food> _allFoods = new List<Food>();
    Rigidbody _myRB;
    Collider _myCollider;
    Rect _rectBorder;
    public int foodSize = 1;
    public FoodType foodType = FoodType.Healty;

    protected override void Essentials() {
        base.Essentials();

        _myRB = GetComponent<Rigidbody>();
        _myRB.AddTorque(new Vector3(0, 0, 100));
        _myCollider = GetComponent<Collider>();
        _allFoods.Add(this);

        Vector2 topRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
        Vector2 bottomLeft = Camera.main.ViewportToWorldPoint(Vector3.zero);
        // The Rect's width and height slots hold the right and top edge coordinates rather than
        // sizes, and EndOfDrag compares against them as edges.
        _rectBorder = new Rect(bottomLeft.x, bottomLeft.y, topRight.x, topRight.y);
    }

    public override void GotSelected(Vector3 touchPOs) {
        _myRB.isKinematic = true;
        _myCollider.isTrigger = true;
    }

    public override void Drag(Vector3 touchPos) {
        _myTF.position = touchPos;
    }

    public override void EndOfDrag() {
        _myRB.isKinematic = false;
        _myCollider.isTrigger = false;
        _myRB.angularVelocity = Vector3.zero;
        _myRB.rotation = Quaternion.identity;

        float x = _myTF.position.x;
        float y = _myTF.position.y;

        // A release exactly on an edge also despawns. For example, with visible x from -5 to 5, a
        // release at x = 5 or 5.2 removes the food.
        if ((x <= _rectBorder.x || x >= _rectBorder.width) || (y <= _rectBorder.y || y >= _rectBorder.height)) {
            Despawn();
        }
    }

    public void Despawn() {
        if (_allFoods.Contains(this)) {
            _allFoods.Remove(this);
        }

        FoodTube.unconsumedFood--;
        
        try {
            Destroy(gameObject);
        } catch {
            Debug.Log("Already Despawned");
        }
    }

    public static void DestroyAllFoods() {
        // The loop counts down because each Despawn removes its entry from _allFoods while the
        // loop is still running.
        for (int i = _allFoods.Count - 1; i >= 0;  i--) {
            Food food = _allFoods[i];
            food.Despawn();
        }
    }
}

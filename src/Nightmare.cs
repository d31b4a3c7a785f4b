/*
 * A tappable object that pays one coin and removes itself when selected. It is tracked in a static
 * list so all live instances can be cleared at once.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class Nightmare : InteractableObject
{
    private static List<Nightmare> _nightmares = new List<Nightmare>();

    protected override void Essentials()
    {
        base.Essentials();
        _nightmares.Add(this);
    }

    public override void GotSelected (Vector3 touchPOs)
    {
        MoneyManager.AddCoins (1, false);
        Despawn();
    }

    void OnTriggerEnter(Collider other)
    {
        // Collisions are ignored once the pet is dead or the game has ended.
        if (MyPet.ai.CheckState (CurrentState.Dead) || GameManager.gameEnd) 
            return;

        if (other.transform.tag == "Player") 
        {
        }
    }

    public void Despawn()
    {
        if(_nightmares.Contains(this))
        {
            _nightmares.Remove(this);
        }
        FoodTube.unconsumedFood--;
        Destroy(base.gameObject);
    }

    public static void DestroyAllNightmares()
    {
        // Iterates backwards because Despawn removes the current element from the list.
        for (int i = _nightmares.Count - 1; i >= 0; i--) 
        {
            Nightmare nightmare = _nightmares[i];
            nightmare.Despawn();
        }
    }
}

/*
 * A clutter item that registers with ClutterManager when it spawns, spins, and can be tapped away.
 * Golden ones pay one coin and show a flying popup when collected.
 */
using UnityEngine;
using System.Collections;

public class Poop : InteractableObject
{
    public PoopType poopType;

    private Rigidbody _myRB;
    private int _hp;
    private bool _collected;

    #region Methods

    protected override void Essentials()
    {
        base.Essentials();
        _myRB = GetComponent<Rigidbody>();

        // Torque around Z spins the poop in the play plane.
        _myRB.AddTorque(new Vector3(0, 0, 100));

        _hp = 1;
        if (poopType == PoopType.GoldenPoop)
        {
            _hp = 1;
        }

        ClutterManager.AddActivePoop(this);
        // The collider stays off for the spawn frame and is switched on in the next one.
        GetComponent<Collider>().enabled = false;
        StartCoroutine(EnableColliderCoroutine());
    }

    IEnumerator EnableColliderCoroutine()
    {
        yield return null;
        GetComponent<Collider>().enabled = true;

        // One second after spawning, CollectPoop runs; for golden poop it adds a coin even if it
        // was never tapped. A tap before then collects it at once.
        yield return new WaitForSeconds(1);

        CollectPoop();
    }
    public override void GotSelected (Vector3 touchPOs)
    {
		// At the starting hp of 1, one tap is enough; the poop is then collected and despawned
		// through ClutterManager.
		_hp--;
		if (_hp > 0){
			return;
		}

		CollectPoop();
		ClutterManager.DespawnPoop(this);
    }

    private void CollectPoop ()
    {
		// _collected stops the one-second timer and a tap from each paying a coin.
		if (poopType != PoopType.GoldenPoop || _collected){
			return;
		}

		_collected = true;
		MoneyManager.AddCoins(1, true);
		GameObject child = NGUITools.AddChild(
			UIPopUps.myGO,
			(GameObject)Resources.Load("Text/PoopUpUI")
		);

		if (child == null){
			return;
		}

		PopUpItem item = child.GetComponent<PopUpItem>();
		if (item == null){
			return;
		}
		// Passes the world position, with z dropped, for PopUpItem to place on the UI.
		item.Init(_myTF.position);	
    }

    void OnCollisionEnter(Collision other)
    {
        if (MyPet.ai.CheckState(CurrentState.Dead) || GameManager.gameEnd){
            return;
        }

        if (other.transform.tag != "Player")
        {
            return;
        }
    }

    void Update()
    {
        // Poop that falls to y = -10 is despawned.
        if (_myTF.position.y <= -10)
        {
            ClutterManager.DespawnPoop(this);
        }
    }

    public void Despawn()
    {
        Destroy(gameObject);
    }

    #endregion
}

/*
 * Marks the furthest distance reached. On show it moves to the spawn offset shifted right by that
 * distance and labels itself, and it triggers once the pet's distance reaches its x position.
 */
using UnityEngine;

public class LastProgressMarker : InteractableBox {

    [SerializeField]
    private TextMesh _distanceLabel;
    private Transform _myTF;

    protected override void LoadEssentials() {
        base.LoadEssentials();
        ScoreManager.lastProgressMarker = this;
        _myTF = this.transform;
        Toggle(false);
    }

    public override void Toggle(bool show = true) {
        base.Toggle(show);

        if(show) {
            if(_myTF == null) {
                _myTF = transform;
            }

            Vector3 positionUp = _spawnOffset;
            positionUp.x += ScoreManager.furthestDistanceTravelled;
            _myTF.position = positionUp;

            // Format 0.## keeps at most two decimals, so 12.345 shows as 12.35m and 12 as 12m.
            _distanceLabel.text = string.Format("{0}m", ScoreManager.furthestDistanceTravelled.ToString("0.##"));
            MeshRenderer labelMR = _distanceLabel.GetComponent<MeshRenderer>();
            if(labelMR != null) {
                labelMR.sortingOrder = 11;
            }
        }
    }

    private void Update() {
        if(MyPet.distance >= _myTF.position.x) {
            TriggerBox();
        }
    }
}

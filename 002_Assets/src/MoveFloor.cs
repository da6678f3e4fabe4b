/*
 * Lets a character ride moving floors. The disabled variant reports no floor and zero motion. The
 * enabled variant raycasts down each Update for a floor on the MOVE_FLOOR layer and parents a
 * locator object to it, so the floor's motion carries the locator. Update copies the locator's
 * position and yaw change back onto the character. LateUpdate re-seats the locator at the
 * character and records a new baseline, and OnDestroy removes the locator.
 */
using UnityEngine;

/* 
 * 動く床がない場合はMoveFloorDisable
 * ACTマップなど、動く床なのが分かる場合はMoveFloorEnable
 */

public abstract class MoveFloor {
    public abstract bool onMoveFloor { get; }
    public abstract Vector3 moveDelta { get; }

    public abstract void Update();
    public abstract void LateUpdate();
    public abstract void OnDestroy();

    public abstract void ResetPosition();
}

public class MoveFloorDisable : MoveFloor {
    public MoveFloorDisable() {}

    public override bool onMoveFloor { get { return false; } }
    public override Vector3 moveDelta { get { return Vector3.zero; } }

    public override void Update() {}
    public override void LateUpdate() {}
    public override void OnDestroy() {}

	public override void ResetPosition() { }
}

public class MoveFloorEnable : MoveFloor {
    const float groundNearThreshold = 0.2f;

    protected Transform transform;

    protected RaycastHit moveFloorHit;
    protected Vector3 moveFloorPos;
    protected float moveFloorAngleY;

    protected Transform moveFloorTra { get { return moveFloorHit.transform; } }

    Transform _floorLocator;
    protected Transform floorLocator {
        get {
            // The locator is created on first use as a child of the character, so it follows the
            // character while no floor is under it.
            if (!_floorLocator) {
                _floorLocator = new GameObject("FloorLocator").transform;
                _floorLocator.SetParent(this.transform, false);
            }
            return _floorLocator;
        }
    }

    public MoveFloorEnable(Transform transform):base() {
        this.transform = transform;
    }

    public override bool onMoveFloor { get { return (bool)moveFloorTra; } }
    public override Vector3 moveDelta {
        get {
            // Distance the floor carried the locator since the last baseline; for example, a
            // baseline of (0,0,0) and a locator now at (1,0,0) give (1,0,0).
            return moveFloorTra ? floorLocator.position - moveFloorPos : Vector3.zero;
        }
    }

    public override void Update() {
        var prevTra = this.moveFloorTra;

        var pos = this.transform.position;
        pos.y += groundNearThreshold;
        // The ray starts 0.2 above the character and is 0.4 long, so it finds floors up to 0.2
        // below the character's position.
        if (Physics.Raycast(pos, new Vector3(0, -1, 0), out moveFloorHit, 0.4f, 1<<AvabelLayerMask.inst.MOVE_FLOOR)) {
            // The parent differs on the first frame over a new floor, so the locator is attached
            // and the baseline recorded without moving the character.
            if (floorLocator.parent != this.moveFloorTra) {
                floorLocator.SetParent(this.moveFloorTra);
                moveFloorPos = floorLocator.position = this.transform.position;
                floorLocator.rotation = this.transform.rotation;
            } else {
                transform.position = floorLocator.position;
                var angle = this.transform.eulerAngles;
                // With a baseline yaw of 30 and a locator yaw now of 40, the character turns by
                // 10.
                angle.y += floorLocator.eulerAngles.y - moveFloorAngleY;
                transform.eulerAngles = angle;
            }
        } else if (prevTra) {
            // On leaving a floor, the locator goes back under the character with zero local offset
            // and rotation.
            floorLocator.SetParent(this.transform);
            floorLocator.localPosition = Vector3.zero;
            floorLocator.localRotation = Quaternion.identity;
        }
    }

    public override void LateUpdate() {
        if (moveFloorTra) {
            ResetPosition();
        }
    }

    public override void OnDestroy() {
        if (_floorLocator) GameObject.Destroy(_floorLocator.gameObject);
    }

    // レイキャストする前の床情報にリセットする
    public override void ResetPosition()
    {
        // Runs each LateUpdate while on a floor, so the next Update measures only the floor's
        // motion and not the character's own movement.
        floorLocator.position = this.transform.position;
        moveFloorPos = floorLocator.position;
        moveFloorAngleY = floorLocator.eulerAngles.y;
    }
}

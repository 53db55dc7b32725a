/*
 * Swings an object back and forth, and each fixed update moves the left and right bee company
 * transforms by the same step, so all three keep their relative offsets.
 */
using UnityEngine;

public class FalseQueenSwingState : SwingDicBaseState {

    public Transform LeftBeeCompany;
    public Transform RightBeeCompany;

    protected override void FixedUpdate() {

        if (isPlay) {
            if (hasMobileDistance <= currMoveDic) {
                Vector3 movement = SingleMovingDirection * MovementSpeed * Time.fixedDeltaTime;
                MovingObject.position += movement;
                LeftBeeCompany.position += movement;
                RightBeeCompany.position += movement;
                hasMobileDistance += MovementSpeed * Time.fixedDeltaTime;
            }
            else {
                // Each later leg spans twice MobileDistance before the direction flips again, e.g.
                // 3 gives 6 units.
                hasMobileDistance = 0;
                currMoveDic = 2 * MobileDistance;
                SingleMovingDirection = -SingleMovingDirection;
            }
        }
    }
}

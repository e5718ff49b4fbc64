/*
 * Aims at the object tagged "Player" and fires a Gun at it through a delegate that switches
 * between a tracking state and a one-frame shooting state. Update runs the current state each
 * frame only while Health is above zero, and one cooldown timer decides when tracking hands off to
 * shooting.
 */
using UnityEngine;
[System.Serializable]
[AddComponentMenu("Core/Enemy Turret")]
public class Turret : MonoBehaviour {
    /// <summary>
    /// Holds the current state; Tracking and Shooting reassign it, so each frame runs one of them.
    /// </summary>
    System.Action<float> action;
    Gun gun;
    Transform me;
    Vector3 rot;
    Player player;
    Transform target;
    float coolDown;
    Health health;
    RaycastHit rayHit;
    public bool tracking = true;
    public float trackSpeed = 1;
    public float range = 20;

    public void Start() {
        gun = (Gun)GetComponent(typeof(Gun));
        me = transform;
        target = GameObject.FindGameObjectWithTag("Player").transform;
        action = Tracking;
        health = (Health)GetComponent(typeof(Health));
        // Health is searched on this object first, then its parent, then the root.
        if (health == null) {
            health = (Health)me.parent.GetComponent(typeof(Health));
        }

        if (health == null) {
            health = (Health)me.root.GetComponent(typeof(Health));
        }
    }

    void Tracking(float dt) {
        if (tracking) {
            rot = Quaternion.LookRotation(target.position + Vector3.forward - me.position).eulerAngles;
            // A negative trackSpeed snaps the yaw at once instead of easing it toward the target.
            if (trackSpeed >= 0) {
                Vector3 angles = me.eulerAngles;
                angles.y = Mathf.LerpAngle(me.eulerAngles.y, rot.y, dt * trackSpeed);
                me.eulerAngles = angles;
            }
            else {
                Vector3 angles = me.eulerAngles;
                angles.y = rot.y;
                me.eulerAngles = angles;
            }
            Vector3 current = me.eulerAngles;
            current.x = rot.x;
            me.eulerAngles = current;
            coolDown += dt;
            // A shot needs yaw within 2.5 degrees, the target inside range and over one second of
            // cooldown.
            if (Mathf.Abs(Mathf.DeltaAngle(me.eulerAngles.y, rot.y)) < 2.5f && Vector3.Distance(me.position, target.position) < range && coolDown > 1) {
                Physics.Linecast(me.position + Vector3.up * 0.5f, target.position + Vector3.up * 0.5f, out rayHit);
                // Shooting starts only if the linecast, raised half a unit at both ends, first
                // hits the target itself.
                if (rayHit.transform == target) {
                    coolDown = 0;
                    action = Shooting;
                }
            }
        }
        else {
            print("CoolDown " + coolDown);
            coolDown += dt;
            // With tracking off, it fires every three seconds whatever the aim or line of sight.
            if (coolDown > 3) {
                Physics.Linecast(me.position, target.position, out rayHit);
                coolDown = 0;
                action = Shooting;
            }
        }
    }

    void Shooting(float dt) {
        gun.Fire(rot, Vector3.Distance(transform.position, target.position));
        // Returns to tracking with the cooldown at zero, so the next shot waits a full cooldown
        // again.
        action = Tracking;
        coolDown = 0;
    }

    public void Update() {
        if (health.health > 0) {
            if (action != null) {
                action(Time.deltaTime);
            }
        }
    }
}

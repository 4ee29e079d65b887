/*
 * Shared game-phase enum, plus contracts for objects that react to hits and expose their motion.
 */
using UnityEngine;

public enum GameState
{
    Init, Started, Ended
};

public interface Hittable
{
    void onHit(GameObject hitter);
}

public interface JuiceTarget
{
    Vector3 getVelocity();
    float getMaxSpeed();
    GameObject getModel();
    Rigidbody getRB();
}

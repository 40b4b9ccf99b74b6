/*
 * Places a coin collectable on the wall of a tube segment between two rings, and awards it when a
 * GameCube touches it. SetCollectablePosition sets the transform and marks the collectable alive.
 * CheckCollision does a sphere overlap test, spawns a pooled collect animation on the cube and
 * marks the collectable dead, so each placement pays out once. The RotateCubeAround component runs
 * only while the collectable is enabled and the game is not paused, which it tracks through
 * GameCube's pause listeners.
 */
using UnityEngine;
using MassUnityPurchaseCollection;
using MassEnvironment.Coroutines;
using SolvaVo.Collections;
using CubeTube;

public class GameCollectable: MonoBehaviour
{
   public enum State
    {
        ALIVE,
        DEAD,
    }

    private State state_;

    public enum Type
    {
        COINS,
    }

    public Type type_;
    public int amount_;
    public Vector3 position_;
    public float radius_;

    public GameObject collectPrefab_;

    public RotateCubeAround rotateCubeAround_;

    /// <summary>
    /// Each ring is split into _idMax equal sectors, and the collectable sits in sector _id, so
    /// _idMax must be positive. position_.x (0..1) picks a point across the sector, position_.z
    /// blends from the start ring to the end ring, and position_.y moves the point toward the ring
    /// centre. Example: _idMax 4 and _id 1 give angle π/2 and a sector from π/4 to 3π/4; with
    /// position_.x 0.5 the point lands on up0 at full radius, and the roll is 90 degrees.
    /// </summary>
    public void SetCollectablePosition(int _id, int _idMax,
                                        Vector3 _positionStart, Vector3 _positionEnd,
                                        Quaternion _rotationStart, Quaternion _rotationEnd,
                                        float _radiusStart, float _radiusEnd)
    {
        StartState(State.ALIVE);
        Vector3 left0 = _rotationStart * Vector3.right;
        Vector3 left1 = _rotationEnd * Vector3.right;
        Vector3 up0 = _rotationStart * Vector3.up;
        Vector3 up1 = _rotationEnd * Vector3.up;
        float angle = 2.0f * Mathf.PI * _id / _idMax;
        float delta = Mathf.PI / _idMax;
        float angleMin = angle - delta;
        float cosMin = Mathf.Cos(angleMin);
        float sinMin = Mathf.Sin(angleMin);
        float angleMax = angle + delta;
        float cosMax = Mathf.Cos(angleMax);
        float sinMax = Mathf.Sin(angleMax);
        Vector3 margin0Minus = _positionStart + _radiusStart * left0 * cosMin + _radiusStart * up0 * sinMin;
        Vector3 margin0Plus = _positionStart + _radiusStart * left0 * cosMax + _radiusStart * up0 * sinMax;
        Vector3 margin1Minus = _positionEnd + _radiusEnd * left1 * cosMin + _radiusEnd * up1 * sinMin;
        Vector3 margin1Plus = _positionEnd + _radiusEnd * left1 * cosMax + _radiusEnd * up1 * sinMax;
        float normalRadius;
        Vector3 margin0;
        // Point on the chord between the sector's two edge points, relative to the ring centre;
        // scaling it to the radius below pushes it back onto the circle.
        margin0.x = margin0Minus.x - _positionStart.x + position_.x * (margin0Plus.x - margin0Minus.x);
        margin0.y = margin0Minus.y - _positionStart.y + position_.x * (margin0Plus.y - margin0Minus.y);
        margin0.z = margin0Minus.z - _positionStart.z + position_.x * (margin0Plus.z - margin0Minus.z);
        normalRadius = _radiusStart / margin0.magnitude;
        margin0.x *= normalRadius;
        margin0.y *= normalRadius;
        margin0.z *= normalRadius;
        margin0.x += _positionStart.x;
        margin0.y += _positionStart.y;
        margin0.z += _positionStart.z;
        Vector3 margin1;
        margin1.x = margin1Minus.x - _positionEnd.x + position_.x * (margin1Plus.x - margin1Minus.x);
        margin1.y = margin1Minus.y - _positionEnd.y + position_.x * (margin1Plus.y - margin1Minus.y);
        margin1.z = margin1Minus.z - _positionEnd.z + position_.x * (margin1Plus.z - margin1Minus.z);
        normalRadius = _radiusEnd / margin1.magnitude;
        margin1.x *= normalRadius;
        margin1.y *= normalRadius;
        margin1.z *= normalRadius;
        margin1.x += _positionEnd.x;
        margin1.y += _positionEnd.y;
        margin1.z += _positionEnd.z;
        // Unit vectors from the surface point back to each ring centre, so a positive position_.y
        // moves the collectable inward.
        Vector3 dir0 = (_positionStart - margin0).normalized;
        Vector3 dir1 = (_positionEnd - margin1).normalized;
        Vector3 margin = margin0 + (margin1 - margin0) * position_.z;
        Vector3 dirPosition = (dir0 + (dir1-dir0) * position_.z).normalized;
        margin += dirPosition * position_.y;
        transform.position = margin;

        // Rolls by the same sector angle converted to degrees, then applies the ring rotation
        // blended by position_.z.
        Quaternion rotation = Quaternion.Euler(0.0f, 0.0f, ((angleMin + (angleMax - angleMin) * position_.x) * 180.0f / Mathf.PI));
        Quaternion rotationLocal = Quaternion.Slerp(_rotationStart, _rotationEnd, position_.z);
        transform.rotation = rotationLocal * rotation;
    }

    /// <summary>
    /// ALIVE shows the object and DEAD hides it, so SetCollectablePosition also revives a reused
    /// collectable.
    /// </summary>
    private void StartState(State _state)
    {
        state_ = _state;
        switch (state_)
        {
            case State.ALIVE:
				QuaneRen.SetActive(gameObject, true);
                break;
            case State.DEAD:
				QuaneRen.SetActive(gameObject, false);
                break;
        }
    }

    private bool IsAlive()
    {
        return (state_ == State.ALIVE);
    }

    public bool CheckCollision(GameCube _gameCube)
    {
        if (!IsAlive())
            return false;
            
        // The spheres overlap when the distance between centres is below the sum of the radii;
        // exact contact does not count.
        if ((_gameCube.transform.position - transform.position).magnitude < (_gameCube.radius_ + radius_))
        {
            AddCollectToCube(_gameCube);
            StartState(State.DEAD);
			return true;
        }
		return false;
    }

    /// <summary>
    /// Nothing is added if the prefab is unset, the pool returns null, or the spawned object lacks
    /// a GameCubeCollect.
    /// </summary>
    private void AddCollectToCube(GameCube _gameCube)
    {
        GameCubeCollect gameCubeCollect = null;
        if (null != collectPrefab_)
        {
            GameObject collectObject = PoolManager.SpawnObject(collectPrefab_);
            if (null != collectObject)
            {
                gameCubeCollect = collectObject.GetComponent<GameCubeCollect>();
                if (null != gameCubeCollect)
                {
                    _gameCube.AddCollectAnimation(gameCubeCollect);
                }
            }
        }
    }

    /// <summary>
    /// Listener registration is paired with enable and disable.
    /// </summary>
    private void OnEnable()
    {
		rotateCubeAround_.enabled = true;
        GameCube.AddPauseListener(EventPause);
    }

	private void OnDisable()
    {
		rotateCubeAround_.enabled = false;
        GameCube.RemovePauseListener(EventPause);
    }

    /// <summary>
    /// Stops the rotation while paused and resumes it on unpause.
    /// </summary>
    private void EventPause(bool _pauseStart)
    {
		rotateCubeAround_.enabled = !_pauseStart;
    }
}

/*
 * A pooled collect effect: Play starts it, UpdateAnimation adds the caller's elapsed time until
 * deathAnimationTime_ is reached, and Stop ends it and returns its object to the pool.
 */
using UnityEngine;
using SolvaVo.Collections;

public class GameCubeCollect : MonoBehaviour
{
	private enum State
	{
		ALIVE,
		DEAD
	}

	public float deathAnimationTime_;
	public ParticleSystem particleSystem_;

	// State
	private State state_;
	private float timer_;

	public void Play()
	{
		state_ = State.ALIVE;
		timer_ = 0;
		if (particleSystem_ != null)
		{
			particleSystem_.Play();
		}
	}

	public void UpdateAnimation(float _time)
	{
		timer_ += _time;

		switch (state_)
		{
			case State.ALIVE:
			{
				// With deathAnimationTime_ 0.5 and steps of 0.25, the second update marks it dead.
				if (timer_ >= deathAnimationTime_)
					state_ = State.DEAD;
				break;
			}
		}
	}

	public bool isPlaying()
	{
		return state_ == State.ALIVE;
	}

	public void Stop()
	{
		state_ = State.DEAD;

		PoolManager.ReleaseObject(gameObject);
	}
}

/*
 * Coroutine helpers that play a legacy Animation clip forward or backward on the real-time clock,
 * so the clip keeps moving while Time.timeScale is zero. Each iterator must be driven by
 * StartCoroutine. Every frame it measures the real time since the last frame, turns the total into
 * the clip's normalizedTime, samples the pose and waits for the end of the frame. When the clip
 * ends, the optional onComplete callback runs one frame later.
 */
using System;
using System.Collections;
using UnityEngine;

public static class AnimationExtensions
{
	/// <summary>
	/// With useTimeScale true the clip is only started on the normal scaled player, and onComplete
	/// is never called. Only the false branch drives the clip by hand and reports completion.
	/// </summary>
	public static IEnumerator Play(this Animation animation, string clipName, bool useTimeScale, System.Action onComplete)
	{
		if (!useTimeScale)
		{
			AnimationState _currState = animation[clipName];
			bool isPlaying = true;
			float _startTime = 0;
			float _progressTime = 0;
			float _timeAtLastFrame = 0;
			float _timeAtCurrentFrame = 0;
			float deltaTime = 0;

			animation.Play(clipName);

			//setup current time
			_timeAtLastFrame = Time.realtimeSinceStartup;

			while (isPlaying)
			{
				//compute time
				_timeAtCurrentFrame = Time.realtimeSinceStartup;
				deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
				_timeAtLastFrame = _timeAtCurrentFrame;

				//progress time
				_progressTime += deltaTime;
				// The time so far is mapped onto the clip; 0.5 s into a 2 s clip gives
				// normalizedTime 0.25.
				_currState.normalizedTime = _progressTime / _currState.length;

				//sample animation
				animation.Sample();

				if (_progressTime >= _currState.length)
				{
					// A clip in Loop mode restarts from zero instead of ending, so for it the loop
					// never exits and onComplete never runs.
					if (_currState.wrapMode != WrapMode.Loop)
					{
						isPlaying = false;
					}
					else
					{
						_progressTime = 0.0f;
					}
				}

				yield return new WaitForEndOfFrame();
			}

			yield return null;

			if (onComplete != null)
			{
				onComplete();
			}
		}
		else
		{
			animation.Play(clipName);
		}
	}

	public static IEnumerator ReverseNonTimeScale(this Animation animation, AnimationClip _clip, System.Action onComplete)
	{
		AnimationState _currState = animation[_clip.name];
		bool isPlaying = true;
		float _progressTime = 0;
		float _timeAtLastFrame = 0;
		float _timeAtCurrentFrame = 0;
		float deltaTime = 0;

		animation.clip = _clip;

		//setup current time
		_timeAtLastFrame = Time.realtimeSinceStartup;

		while (isPlaying)
		{
			//compute time
			_timeAtCurrentFrame = Time.realtimeSinceStartup;
			deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
			_timeAtLastFrame = _timeAtCurrentFrame;

			//regress time,come back animation
			_progressTime += deltaTime;

			animation.Play();
			// Play, set the time, Sample, Stop: this poses the clip at the mirrored time without
			// the player advancing it on its own. 0.5 s into a 2 s clip gives 1 - 0.25 = 0.75.
			_currState.normalizedTime = 1 - (_progressTime / _currState.length);
			animation.Sample();
			animation.Stop();

			if (_progressTime >= _clip.length)
			{
				// Snaps to the first frame so the final pose is exactly the start of the clip.
				_currState.normalizedTime = 0;
				isPlaying = false;
			}

			yield return new WaitForEndOfFrame();
		}

		yield return null;

		if (onComplete != null)
		{
			onComplete();
		}
	}
}

/*
 * Moves an enemy with its rigidbody toward one stored point at a time. SetNextMovePoint pushes
 * points onto a stack, up to movePointMemory, and drops any extra ones. Because it is a stack, the
 * newest point is visited first. UpdateMovement pops the next point when the enemy is not moving yet
 * or the current one is within 0.01 units, and stops when none are left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyController : MonoBehaviour {
	public bool fakePhysics;
	public bool canMove;
	public float maxSpeed;
	public float currentMoveSpeed;
	public float acceleration;

	public Stack<Vector3> _currentMovePoints;
	public Vector3 _currentMovePoint;
	public int movePointMemory = 15;

	private bool _isMoving;
	private bool _isDead;
	private HealthController _health;

	private void Awake() {
		_health = GetComponent<HealthController>();
		_currentMovePoints = new Stack<Vector3>();
	}

	public void SetNextMovePoint(Vector3 point) {
		if(_currentMovePoints.Count < movePointMemory) {
			_currentMovePoints.Push(point);
		}
	}

	public void UpdateMovement(float deltaTime) {
		if(!_isMoving || Vector3.Distance(transform.position, _currentMovePoint) < 0.01) {
			if(_currentMovePoints.Count > 0) {
				_currentMovePoint = _currentMovePoints.Pop();
				_isMoving = true;
			} else {
				_isMoving = false;
				return;
			}
		}
		// Speed grows by acceleration on every call, whatever deltaTime is, up to maxSpeed.
		currentMoveSpeed = Mathf.Min(currentMoveSpeed + acceleration, maxSpeed);
		transform.LookAt(_currentMovePoint);
		rigidbody.velocity = transform.forward * currentMoveSpeed;
	}

}

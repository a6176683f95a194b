/*
 * Declares one method that takes a Rigidbody and a GameEngineAnimatedCharacter; implementers
 * decide what it does.
 */
using UnityEngine;

public interface IGameEngineAnimatedCharacter
{
	void EnableRagdollForBody(Rigidbody body, GameEngineAnimatedCharacter character);
}

/*
 * Serializable message pairing a participant with an Action, routed by participantId to that
 * player's opponent unit.
 */
using UnityEngine;

[System.Serializable]
public class InputAction
{
	public ParticipantData pd;
	public Action action;

	public enum Action
	{
		Default,
		Up,
		Right,
		Down,
		Left,
		NUp,
		NRight,
		NDown,
		NLeft
	}
	public InputAction(ParticipantData pd, Action action)
	{
		this.pd = pd;
		this.action = action;
	}
}

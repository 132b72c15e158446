/*
 * Serializable wrapper for the participant ID that identifies a player's unit.
 */
using UnityEngine;

[System.Serializable]
public class ParticipantData
{
	public string participantId;

	public ParticipantData(string participantID)
	{
		participantId = participantID;
	}
}

using UnityEngine;

/// <summary>
/// Serializable so the participant and appearance values can be carried into the game scene.
/// </summary>
[System.Serializable]
public class CharacterData {
    //they carry their participant data into game scene
    public ParticipantData pd;
    
    //they carry the character appearance over
    public string shirtColor;
    public string gender;
    public string hairColor;
    public string styleNumber;

    public CharacterData(ParticipantData pd, string shirtColor, string gender, string hairColor, string styleNumber) {
        this.pd = pd;
        this.shirtColor = shirtColor;
        this.gender = gender;
        this.hairColor = hairColor;
        this.styleNumber = styleNumber;
    }
}

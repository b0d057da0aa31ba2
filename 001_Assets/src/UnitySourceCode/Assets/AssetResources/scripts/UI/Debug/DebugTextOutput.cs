/*
 * Writes a debug readout of the local character's distance, track length, abilities and state.
 * FixedUpdate keeps trying to find the local character until the networking singleton's me exists,
 * then rebuilds the text on every physics step.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugTextOutput : MonoBehaviour {
    [SerializeField]
    Text outputText;

    Character myChar;

    void TryToInitCharacter () {
        // The networking singleton must already exist here; only me may still be null.
        if (Singleton <NetworkingBase>.Instance.me != null)
            myChar = Singleton <NetworkingBase>.Instance.me.GetComponent <Character> ();
    }

    void FixedUpdate () {
        if (myChar == null) {
            TryToInitCharacter ();
            return;
        }

        int distance = myChar.currentDistance;
        int maxDistance = myChar.trackLenght;
        var abilities = myChar.abilityHandler.availableAbilities;
        string abilitiesOutput = string.Empty;
        foreach (var ability in abilities) {
            abilitiesOutput += ability + " ";
        }
        // The next ability is the first one in the list, or None when the list is empty.
        AbilityType nextAbility = AbilityType.None;
        if (abilities.Count > 0) {
            nextAbility = abilities [0];
        }

        var state = myChar.state;
        outputText.text = $"Debug: \n Ping: no ping data \n Distance: {distance}/{maxDistance}  \n NextAbility: {nextAbility} \n AbilityList: {abilitiesOutput} \n State: {state}";
    }
}

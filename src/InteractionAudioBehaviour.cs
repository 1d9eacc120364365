/*
 * Plays a sound for each onInteracted event by looking up the interaction in GameModel and mapping
 * its type string to an InteractionAudioType.
 */
using UnityEngine;

public class InteractionAudioBehaviour : MonoBehaviour
{
    void OnEnable()
    {
        TreasureHuntEvents.onInteracted += onInteraction;
    }

    void OnDisable()
    {
        TreasureHuntEvents.onInteracted -= onInteraction;
    }

    void onInteraction(string interactionId)
    {
        // An unknown interaction id makes this null, and the type check below then throws.
        Interaction interaction = GameModel.getInstance().getInteractionForId(interactionId);
        

        if (interaction.type.Equals("paper"))
        {
            AudioManager.playInteraction(InteractionAudioType.Paper);
        }
        else if (interaction.type.Equals("creak"))
        {
            AudioManager.playInteraction(InteractionAudioType.Creak);
        }
        else if (interaction.type.Equals("water"))
        {
            AudioManager.playInteraction(InteractionAudioType.Water);
        }
        else if (interaction.type.Equals("flush"))
        {
            AudioManager.playInteraction(InteractionAudioType.Flush);
        }
        else
        {
            AudioManager.playInteraction(InteractionAudioType.Poppy);
        }
    }
}

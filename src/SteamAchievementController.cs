/*
 * Records each inspected item id and each triggered interaction id once in GameState, and unlocks
 * Steam achievements when those lists meet a condition. Each new id rechecks only the achievements
 * that depend on its list. Once the user's stats arrive, all four are rechecked, so progress made
 * before the stats loaded still counts. An achievement is set and stored only when GetAchievement
 * reports it as not yet unlocked.
 */
using UnityEngine;
using Steamworks;

public class SteamAchievementController : MonoBehaviour
{
    private Callback<UserStatsReceived_t> _userStatsReceivedCallback;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnEnable()
    {
        if (SteamManager.Initialized)
        {
            // Keeping the callback in a field keeps it alive, so onUserStatsReceived can run when
            // RequestCurrentStats completes.
            _userStatsReceivedCallback = Callback<UserStatsReceived_t>.Create(onUserStatsReceived);
            SteamUserStats.RequestCurrentStats();
        }

        // These subscriptions happen even when Steam is not initialized, so ids are still recorded
        // in GameState.
        TreasureHuntEvents.onInspected += onInspected;
        TreasureHuntEvents.onInteracted += onInteracted;
    }

    void OnDisable()
    {
        TreasureHuntEvents.onInspected -= onInspected;
        TreasureHuntEvents.onInteracted -= onInteracted;
    }

    private void onUserStatsReceived(UserStatsReceived_t callback)
    {
        checkBookAchievement();
        checkWaterWasteAchievement();
        checkAllInspectedAchievement();
        checkAllInteractedAchievement();
    }

    private void onInspected(string itemId)
    {
        GameState gameState = GameState.getInstance();
        // Duplicate ids are ignored, so the list's count is the number of distinct items
        // inspected.
        if (!gameState.inspectedItems.Contains(itemId))
        {
            gameState.inspectedItems.Add(itemId);
            checkAllInspectedAchievement();
        }
    }

    private void onInteracted(string interactionId)
    {
        GameState gameState = GameState.getInstance();
        if (!gameState.interactedItems.Contains(interactionId))
        {
            gameState.interactedItems.Add(interactionId);
            // A new interaction can complete the all-interactions, book or water sets, so all
            // three are checked.
            checkAllInteractedAchievement();
            checkBookAchievement();
            checkWaterWasteAchievement();
        }
        
    }

    private void checkAllInspectedAchievement()
    {
        // Unlocks only when the count equals the GameModel item total minus 4 exactly; a count
        // above that does not unlock it.
        if (GameState.getInstance().inspectedItems.Count == GameModel.getInstance().items.Count - 4)
        {
            Debug.Log("all inspected");
            bool alreadyUnlocked = false;
            SteamUserStats.GetAchievement("inspector_achievement", out alreadyUnlocked);
            if (!alreadyUnlocked)
            {
                SteamUserStats.SetAchievement("inspector_achievement");
                SteamUserStats.StoreStats();
            }
        }
    }

    private void checkAllInteractedAchievement()
    {
        // Compares the number of distinct recorded interaction ids with the number of interactions
        // in GameModel.
        if (GameState.getInstance().interactedItems.Count == GameModel.getInstance().interactions.Count)
        {
            Debug.Log("all interacted");
            bool alreadyUnlocked = false;
            SteamUserStats.GetAchievement("interactor_achievement", out alreadyUnlocked);
            if (!alreadyUnlocked)
            {
                SteamUserStats.SetAchievement("interactor_achievement");
                SteamUserStats.StoreStats();
            }
        }
    }


    private void checkWaterWasteAchievement()
    {
        GameState gameState = GameState.getInstance();
        // All four ids are needed, in any order. The list is saved with GameState, so they may
        // come from earlier sessions.
        if(gameState.interactedItems.Contains("bath1b") && gameState.interactedItems.Contains("bath2a") && gameState.interactedItems.Contains("k9a") && gameState.interactedItems.Contains("bath4a"))
        {
            Debug.Log("water achievement");
            bool alreadyUnlocked = false;
            SteamUserStats.GetAchievement("water_waster_achievement", out alreadyUnlocked);
            if (!alreadyUnlocked)
            {
                SteamUserStats.SetAchievement("water_waster_achievement");
                SteamUserStats.StoreStats();
            }
        }
    }

    private void checkBookAchievement()
    {
        GameState gameState = GameState.getInstance();
        // Follows the same pattern with three required interaction ids.
        if (gameState.interactedItems.Contains("bed7a") && gameState.interactedItems.Contains("bed6a") && gameState.interactedItems.Contains("hall5a"))
        {
            Debug.Log("book achievement");
            bool alreadyUnlocked = false;
            SteamUserStats.GetAchievement("bookworm_achievement", out alreadyUnlocked);
            if (!alreadyUnlocked)
            {
                SteamUserStats.SetAchievement("bookworm_achievement");
                SteamUserStats.StoreStats();
            }
        }
    }
}

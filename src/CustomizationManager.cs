/*
 * Tracks which ball looks are unlocked and which one is worn, through the static instance that
 * Awake sets. CheckForUnlocks unlocks each look whose level has been reached, equips it and sends
 * the worn index to the player. It shows the banner only when asked and only if something was
 * newly unlocked.
 */
using System;
using UnityEngine;

public class CustomizationManager : MonoBehaviour
{
    public static CustomizationManager instance;
    public CustomisationBanner customisationBanner;
    public CustomizationData[] customizationData;

    [Serializable]
    public class CustomizationData
    {
        public int unlockLevel;
        public bool unlocked;
        public bool equipped;
    }

    void Awake()
    {
        instance = this;
    }

    public void CheckForUnlocks(int level, bool showBanner)
    {
        bool newUnlock = false;
        foreach (CustomizationData data in customizationData)
        {
            if (!data.unlocked && level >= data.unlockLevel)
            {
                data.unlocked = true;
                newUnlock = true;
                // Equipping is exclusive, so when one call unlocks two looks, the later entry in
                // the array ends up worn.
                foreach (CustomizationData other in customizationData)
                {
                    other.equipped = other == data;
                }
            }
        }

        if (newUnlock)
        {
            Game.gameInstance.player.ChangePlayerObject(GetEquippedCustomization());
        }

        if (showBanner && newUnlock)
        {
            customisationBanner.ShowBanner();
        }
    }

    public void UnpackCustomizationData(CustomizationData[] savedData)
    {
        // Copies only the overlapping length, so entries beyond the save keep their current flags.
        for (int i = 0; i < savedData.Length && i < customizationData.Length; i++)
        {
            customizationData[i].unlocked = savedData[i].unlocked;
            customizationData[i].equipped = savedData[i].equipped;
        }
    }

    public int GetEquippedCustomization()
    {
        for (int i = 0; i < customizationData.Length; i++)
        {
            if (customizationData[i].equipped)
            {
                return i;
            }
        }
        // -1 when no look is equipped.
        return -1;
    }
}

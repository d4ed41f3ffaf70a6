/*
 * Spawns power-up buttons on a random chance and keeps at most five in a list whose order sets
 * their on-screen slots. Each button's type is drawn from a weighted bag that makes repeats less
 * likely. It also holds the counters and the flag that the PowerUp effects share.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpHandler : MonoBehaviour
{
    List<PowerUp> availablePowerUpList = new List<PowerUp>();
    public Transform powerUpButtonPrefab;
    public List<Sprite> powerUpIconList = new List<Sprite>();
    List<int> powerSelection = new List<int>();
    public Material beamMaterial;
    public Material beamOutlineMaterial;
    public Sprite beamOutlineSprite;
    public Sprite beamSprite;
    public Transform gamePanel;
    int numTriesNoPowerup = 0;
    public bool allowBallRemoval;
    public int removalCount;
    public int noBeamCount;

    void Start()
    {
        // Fills the bag with four entries per icon, so three icons give twelve entries.
        for (int i = 0; i < powerUpIconList.Count; i++)
        {
            for (int x = 0; x < 4; x++)
            {
                powerSelection.Add(i);
            }
        }
    }

    public void spawnPowerUp(Vector2 position)
    {
        // Each call spawns with a 10% chance, and the eighth call since the last spawn always
        // spawns.
        if (Random.value <= 0.9f)
        {
            numTriesNoPowerup++;
            if (numTriesNoPowerup < 8)
            {
                return;
            }
        }

        numTriesNoPowerup = 0;
        // With five buttons present, the first inactive one in the list is freed; if all five are
        // active, nothing spawns.
        if (availablePowerUpList.Count >= 5)
        {
            foreach (PowerUp power in availablePowerUpList)
            {
                if (!power.isActive)
                {
                    removePower(power);
                    break;
                }
            }

            if (availablePowerUpList.Count >= 5)
            {
                return;
            }
        }

        Transform powerUp = Instantiate(powerUpButtonPrefab, position, Quaternion.identity);
        powerUp.SetParent(gamePanel);
        // The world point is converted to screen coordinates because the button lives under a UI
        // panel.
        powerUp.transform.position = Camera.main.WorldToScreenPoint(position);
        getRandomPower(powerUp);
    }

    void getRandomPower(Transform button)
    {
        int selection = powerSelection[Random.Range(0, powerSelection.Count)];

        // Removes two copies of the chosen type, then adds one of every other type while the bag
        // holds fewer than four per icon. With three icons at four each, choosing 1 leaves counts
        // of 5, 2 and 5.
        powerSelection.Remove(selection);
        powerSelection.Remove(selection);
        for (int i = 0; i < powerUpIconList.Count; i++)
        {
            if (i != selection && powerSelection.Count < powerUpIconList.Count * 4)
            {
                powerSelection.Add(i);
            }
        }

        PowerUp power = button.GetComponent<PowerUp>();
        availablePowerUpList.Add(power);
        // Slots run leftward from x -84 in steps of 158, so the second button targets -242.
        power.targetPosition = new Vector3(-84 - 158 * (availablePowerUpList.Count - 1), 79);
        power.powerNumber = selection;
        button.GetChild(0).GetComponent<Image>().sprite = powerUpIconList[selection];
    }

    public void removePower(PowerUp power)
    {
        // The effect is stopped before the button is destroyed; the remaining buttons are then
        // re-slotted to close the gap.
        power.StopPowers();
        availablePowerUpList.Remove(power);
        Destroy(power.gameObject);

        for (int i = 0; i < availablePowerUpList.Count; i++)
        {
            availablePowerUpList[i].targetPosition = new Vector3(-84 - 158 * (i), 79);
        }
    }

    public void ClearAllPowerups()
    {
        // Always removes index 0 because removePower shrinks the list.
        while (availablePowerUpList.Count > 0)
        {
            removePower(availablePowerUpList[0]);
        }
    }

    public void ShowPowerInfoButtons()
    {
        foreach (PowerUp power in availablePowerUpList)
        {
            power.ShowInfoButton();
        }
    }

    public void HidePowerInfoButtons()
    {
        foreach (PowerUp power in availablePowerUpList)
        {
            power.HideInfoButton();
        }
    }
}

using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_WeaponItem : MonoBehaviour
{

	public WeaponName Weapon;
	public float DamageNeedToUnlock;

	public GameObject UnlockPanel;

	public Text NeedDamageText;

	public Text DamageDoneText;

	/// <summary>
	/// Starts true; only CheckUnlock clears it, and OnClick checks it before raising onSelected.
	/// </summary>
	public bool isLocked = true;

	public event EventHandler<EventArgs> onSelected;

	
	public void OnClick()
	{
		if (!isLocked)
			if (onSelected != null)
				onSelected(this, new EventArgs());
	}

	void Start()
	{
		InitPanel();
		CheckUnlock();
	}

	void InitPanel()
	{
		NeedDamageText.text = DamageNeedToUnlock.ToString();

        // The shown value is the saved damage times GameManager.damageMultiplier, rounded to a
        // whole number, so 12.4 × 2 shows 25.
        if (PlayerPrefs.HasKey("damage"))
            DamageDoneText.text = "you have done " + (PlayerPrefs.GetFloat("damage") * GameManager.damageMultiplier).ToString("0");
        else
            DamageDoneText.text = "you have done 0";

	}

	void CheckUnlock()
	{
        // A zero cost unlocks at once; otherwise the scaled damage must strictly exceed the cost,
        // so 50 × 2 against 100 stays locked.
        if (DamageNeedToUnlock == 0)
        {
            UnlockPanel.SetActive(false);
            isLocked = false;
        }
        else if (PlayerPrefs.HasKey("damage") && PlayerPrefs.GetFloat("damage") * GameManager.damageMultiplier > DamageNeedToUnlock)
		{
			UnlockPanel.SetActive(false);
			isLocked = false;
		}

		// A locked item also gets its Button disabled here.
		if (isLocked)
		{
			GetComponent<Button>().interactable = false;
		}
	}

}

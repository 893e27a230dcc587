using UnityEngine;

/// <summary>
/// Drops an ItemBonus where a bonus wave was wiped out. The types follow a fixed order, so every bonus wave
/// of a level gives a different power-up.
/// </summary>
public class BonusItemsManager : MonoBehaviour
{
	public ItemBonus[] itemsPool;
	public float bonusTime = 10f;

	private static readonly BonusType[] bonusOrder = {
		BonusType.increaseWeapon, BonusType.rapidFire, BonusType.addShield, BonusType.megaBomb, BonusType.doubleScore,
		BonusType.changeWeapon, BonusType.restoreHealth, BonusType.extraLife, BonusType.slowFire };

	private WaveManager waveManager;
	private int nextBonus;

	void Awake()
	{
		waveManager = GetComponent<WaveManager>();
	}

	void OnEnable()
	{
		waveManager.E_EvntSpawnItem += SpawnItem;
	}

	void OnDisable()
	{
		waveManager.E_EvntSpawnItem -= SpawnItem;
	}

	/// <summary>
	/// Takes the first item not on screen; with all of them in use the bonus is lost.
	/// </summary>
	void SpawnItem(Vector3 pos, int totalWavesWithBonus)
	{
		for(int i = 0; i < itemsPool.Length; i++)
		{
			if(!itemsPool[i].GetIsAlive())
			{
				itemsPool[i].SpawnItemOnPositionWithType(pos, bonusOrder[nextBonus % bonusOrder.Length], bonusTime);
				nextBonus++;
				return;
			}
		}
	}

	public void ResetPowerUpsForNextLevel()
	{
		nextBonus = 0;
		for(int i = 0; i < itemsPool.Length; i++)
		{
			if(itemsPool[i].GetIsAlive())
			{
				itemsPool[i].RemoveItemFromScreen();
			}
		}
	}
}
